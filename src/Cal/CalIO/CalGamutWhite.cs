/*
 * Holds a gamut's white. Setting a named WhitePointType copies that white's chromaticity from
 * WhitePoints. Custom keeps whatever x and y were given through the setters or SetAll.
 */
using Cal.CalCore;

namespace Cal.CalIO
{
    /// <summary>
    /// The white of a gamut: a named white sets x and y, Custom keeps the coordinates given.
    /// </summary>
    public class CalGamutWhite : IxyYn
    {
        private WhitePointTargets _WhitePointType = WhitePointTargets.Custom;

        public CalGamutWhite()
        {
            // Yn starts at 1, the luminance that the primaries' Yn are solved against.
            this.Yn = 1;
        }

        public WhitePointTargets WhitePointType
        {
            get { return _WhitePointType; }
            set
            {
                // Custom is skipped because GetWhitePoint throws for it; since the type is stored
                // last, a throw leaves it unchanged.
                if (value != WhitePointTargets.Custom)
                {
                    WhitePoints whitePoint = WhitePoints.GetWhitePoint(value);
                    this.x = whitePoint.x;
                    this.y = whitePoint.y;
                }
                _WhitePointType = value;
            }
        }

        public double x { get; set; }
        public double y { get; set; }
        public double Yn { get; set; }

        public void SetAll(double x, double y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
