/*
 * Maps a named white to its fixed x, y chromaticity. CalGamutWhite calls this when its
 * WhitePointType is set to any value except Custom.
 */
using System;
using Cal.CalIO;

namespace Cal.CalCore
{
    /// <summary>
    /// The chromaticity of a named white.
    /// </summary>
    public class WhitePoints
    {
        private WhitePoints(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public double x { get; private set; }
        public double y { get; private set; }

        public static WhitePoints GetWhitePoint(WhitePointTargets target)
        {
            switch (target)
            {
                case WhitePointTargets.D65:
                // D65 and D65_6504k share one chromaticity.
                case WhitePointTargets.D65_6504k:
                    return new WhitePoints(0.3127, 0.3290);
                case WhitePointTargets.D50_5003k:
                    return new WhitePoints(0.3457, 0.3585);
                case WhitePointTargets.DCI_Cinema:
                    return new WhitePoints(0.314, 0.351);
                // Custom, and any value not listed, throws, so callers must test for Custom first,
                // as the CalGamutWhite setter does.
                default:
                    throw new ArgumentOutOfRangeException("target", target.ToString() + " has no fixed white point.");
            }
        }
    }
}
