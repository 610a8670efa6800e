namespace Cal.CalIO
{
    /// <summary>
    /// A gamut: a white and three primaries, and the matrix from linear RGB to XYZ that they give.
    /// </summary>
    public class CalGamut
    {
        public CalGamut(string name)
            : this(name, true)
        {
        }

        public CalGamut(string name, bool calculateYn)
            : this(name, calculateYn, false)
        {
        }

        /// <summary>
        /// With startAtRec709D65 the gamut starts at the Rec.709 primaries and the D65 white.
        /// </summary>
        public CalGamut(string name, bool calculateYn, bool startAtRec709D65)
        {
            this.Name = name;
            this.CalculateYn = calculateYn;
            this.White = new CalGamutWhite();
            this.Red = new CalGamutPrimary();
            this.Green = new CalGamutPrimary();
            this.Blue = new CalGamutPrimary();
            if (startAtRec709D65)
            {
                this.Primaries = GamutPrimarySet.Rec709_sRGB;
                this.White.WhitePointType = WhitePointTargets.D65;
                ProcessGamutUpdate();
            }
        }

        public string Name { get; private set; }

        /// <summary>
        /// When set, ProcessGamutUpdate solves the primaries' Yn from the chromaticities.
        /// </summary>
        public bool CalculateYn { get; set; }

        public CalGamutWhite White { get; private set; }
        public CalGamutPrimary Red { get; private set; }
        public CalGamutPrimary Green { get; private set; }
        public CalGamutPrimary Blue { get; private set; }

        public GamutPrimarySet Primaries
        {
            set
            {
                Red.x = value.Red.x;
                Red.y = value.Red.y;
                Green.x = value.Green.x;
                Green.y = value.Green.y;
                Blue.x = value.Blue.x;
                Blue.y = value.Blue.y;
            }
        }

        /// <summary>
        /// With CalculateYn, gives each primary the luminance that makes red + green + blue the
        /// white at White.Yn; without it the Yn already set stay.
        /// </summary>
        public void ProcessGamutUpdate()
        {
            if (!CalculateYn)
                return;

            Formulas.XZ(White.x, White.y, White.Yn, out var whiteX, out var whiteZ);
            GamutCalculator.SolveForXYZ(whiteX, Red.x / Red.y, Green.x / Green.y, Blue.x / Blue.y,
                                        White.Yn, 1, 1, 1,
                                        whiteZ, (1 - Red.x - Red.y) / Red.y, (1 - Green.x - Green.y) / Green.y, (1 - Blue.x - Blue.y) / Blue.y,
                                        out var redY, out var greenY, out var blueY);
            Red.Yn = redY;
            Green.Yn = greenY;
            Blue.Yn = blueY;
        }

        public xyYnPoint GetXYZ(LinearRGB rgb)
        {
            return new xyYnPoint(rgb.Red * Red.Xn + rgb.Green * Green.Xn + rgb.Blue * Blue.Xn,
                                 rgb.Red * Red.Yn + rgb.Green * Green.Yn + rgb.Blue * Blue.Yn,
                                 rgb.Red * Red.Zn + rgb.Green * Green.Zn + rgb.Blue * Blue.Zn);
        }

        public static CalGamut GetD65()
        {
            return new CalGamut("D65", true, true);
        }
    }
}
