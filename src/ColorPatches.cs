/// <summary>
/// Names colour patches: RGBCMYW adds secondaries, and RGBW adds Luminance; both start at White.
/// </summary>
public enum RGBCMYW { White, Red, Green, Blue, Cyan, Magenta, Yellow, Black }
public enum RGBW { White, Red, Green, Blue, Black, Luminance }
