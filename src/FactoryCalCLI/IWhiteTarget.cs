/*
 * Extends a chromaticity target with a named white point choice.
 */
using Cal.CalIO;

namespace FactoryCalCLI
{
    public interface IWhiteTarget : IChromaticityTarget
    {
        WhitePointTargets WhitePoint { get; set; }
    }
}
