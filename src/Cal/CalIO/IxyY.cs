namespace Cal.CalIO
{
    /// <summary>
    /// A reading given as chromaticity x, y and luminance Y, with the tristimulus X and Z it implies.
    /// </summary>
    public interface IxyY
    {
        double x { get; }
        double y { get; }
        double Y { get; }
        double X { get; }
        double Z { get; }
    }
}
