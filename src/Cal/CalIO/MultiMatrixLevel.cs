/*
 * The XYZ of each primary at one drive level, either all zeros or scaled from a gamut.
 */
namespace Cal.CalIO
{
    /// <summary>
    /// The XYZ of the red, green and blue primaries at one drive level.
    /// </summary>
    public class MultiMatrixLevel
    {
        public MultiMatrixLevel()
        {
            this.Red = new XYZ(0, 0, 0);
            this.Green = new XYZ(0, 0, 0);
            this.Blue = new XYZ(0, 0, 0);
        }

        /// <summary>
        /// Scales each primary's white-relative Xn, Yn, Zn by whiteY. After ProcessGamutUpdate with
        /// CalculateYn, the three Yn add up to White.Yn, which defaults to 1, so a whiteY of 100
        /// gives primaries whose Y sum to 100.
        /// </summary>
        public MultiMatrixLevel(CalGamut gamut, double whiteY)
        {
            this.Red = new XYZ(gamut.Red.Xn * whiteY, gamut.Red.Yn * whiteY, gamut.Red.Zn * whiteY);
            this.Green = new XYZ(gamut.Green.Xn * whiteY, gamut.Green.Yn * whiteY, gamut.Green.Zn * whiteY);
            this.Blue = new XYZ(gamut.Blue.Xn * whiteY, gamut.Blue.Yn * whiteY, gamut.Blue.Zn * whiteY);
        }

        public XYZ Red { get; private set; }
        public XYZ Green { get; private set; }
        public XYZ Blue { get; private set; }
    }
}
