namespace LansaVex
{
    /// <summary>
    /// Identifies the vendor of the Meter as a means of parsing commands
    /// </summary>
    public enum MeterVendors : ushort
    {
        XRite = 0x0000, Klien, IXVEVO, SpectraCal, Unknown = 0xffff
    }
}
