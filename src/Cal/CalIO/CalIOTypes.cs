/*
 * Enumerations of the colour library: the primaries of a gamut, the named whites, the tone curves a
 * target can follow, and how a LUT is targeted.
 */
namespace Cal.CalIO
{
    public enum GamutColor
    {
        RED,
        GREEN,
        BLUE,
    }

    public enum WhitePointTargets
    {
        D65,
        D65_6504k,
        D50_5003k,
        DCI_Cinema,
        Custom,
    }

    /// <summary>
    /// sRGB is the IEC 61966-2-1 decode, Gamma a power law on the measured black, BT709 the inverse of
    /// the BT.709 camera curve and Rec709 the BT.1886 display curve.
    /// </summary>
    public enum GammaFormulas
    {
        sRGB,
        Gamma,
        BT709,
        Rec709,
    }

    public enum TargetingMode
    {
        Web,
        Ramp,
    }
}
