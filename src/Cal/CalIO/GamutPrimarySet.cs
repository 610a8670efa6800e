/*
 * Holds the red, green and blue chromaticities of a gamut under a name, with presets. It converts
 * to and from GamutPrimarySet_XML for XmlSerializer. The CalGamut Primaries setter copies only x
 * and y from a set, so the primaries' Yn here stays at 0 and goes nowhere.
 */
namespace Cal.CalIO
{
    /// <summary>
    /// The chromaticities of a gamut's red, green and blue primaries.
    /// </summary>
    public class GamutPrimarySet
    {
        public GamutPrimarySet(string name, double redX, double redY, double greenX, double greenY, double blueX, double blueY)
        {
            this.Name = name;
            this.Red = new CalGamutPrimary() { x = redX, y = redY };
            this.Green = new CalGamutPrimary() { x = greenX, y = greenY };
            this.Blue = new CalGamutPrimary() { x = blueX, y = blueY };
        }

        /// <summary>
        /// Each preset getter builds a new set on every read, so changing a returned set never
        /// alters later reads.
        /// </summary>
        public static GamutPrimarySet Rec709_sRGB { get { return new GamutPrimarySet("Rec709_sRGB", 0.64, 0.33, 0.30, 0.60, 0.15, 0.06); } }
        public static GamutPrimarySet Adobe { get { return new GamutPrimarySet("Adobe", 0.64, 0.33, 0.21, 0.71, 0.15, 0.06); } }
        public static GamutPrimarySet DCI_P3 { get { return new GamutPrimarySet("DCI_P3", 0.680, 0.320, 0.265, 0.690, 0.150, 0.060); } }

        public string Name { get; private set; }
        public CalGamutPrimary Red { get; private set; }
        public CalGamutPrimary Green { get; private set; }
        public CalGamutPrimary Blue { get; private set; }

        /// <summary>
        /// Only the name and the six coordinates are written; GetResoteredGamutSet turns such an
        /// object back into a new set with the same values.
        /// </summary>
        public GamutPrimarySet_XML GetXML()
        {
            return new GamutPrimarySet_XML()
            {
                Name = Name,
                RedX = Red.x,
                RedY = Red.y,
                GreenX = Green.x,
                GreenY = Green.y,
                BlueX = Blue.x,
                BlueY = Blue.y,
            };
        }

        public static GamutPrimarySet GetResoteredGamutSet(GamutPrimarySet_XML xml)
        {
            return new GamutPrimarySet(xml.Name, xml.RedX, xml.RedY, xml.GreenX, xml.GreenY, xml.BlueX, xml.BlueY);
        }
    }
}
