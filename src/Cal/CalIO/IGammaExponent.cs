namespace Cal.CalIO
{
    /// <summary>
    /// A tone curve set by an exponent, the gamma.
    /// </summary>
    public interface IGammaExponent
    {
        double Exponent { get; }
    }
}
