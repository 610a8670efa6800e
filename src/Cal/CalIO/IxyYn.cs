namespace Cal.CalIO
{
    /// <summary>
    /// Identifies objects that carry the chromaticity coordinates x and y of a colour
    /// </summary>
    public interface IxyYn
    {
        double x { get; }
        double y { get; }
    }
}
