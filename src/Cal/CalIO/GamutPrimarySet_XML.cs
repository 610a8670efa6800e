using System.Xml.Serialization;

namespace Cal.CalIO
{
    /// <summary>
    /// A GamutPrimarySet in the form XmlSerializer writes: its name and the x, y of each primary.
    /// </summary>
    public class GamutPrimarySet_XML
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public double RedX { get; set; }

        [XmlAttribute]
        public double RedY { get; set; }

        [XmlAttribute]
        public double GreenX { get; set; }

        [XmlAttribute]
        public double GreenY { get; set; }

        [XmlAttribute]
        public double BlueX { get; set; }

        [XmlAttribute]
        public double BlueY { get; set; }
    }
}
