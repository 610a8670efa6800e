namespace Cal.CalIO
{
    /// <summary>
    /// Tristimulus values relative to a white of luminance 1.
    /// </summary>
    public interface IXnYnZn
    {
        double Xn { get; }
        double Yn { get; }
        double Zn { get; }
    }
}
