/*
 * Root element LightweightSet wraps one calibration set, which the constructor fills with an empty
 * instance.
 */
using System.Xml.Serialization;

namespace FactoryCalCLI
{
    [XmlRoot("LightweightSet")]
    public class XML_LWSet
    {
        public XML_LWSet()
        {
            CalData = new XML_CalibrationSet();
        }

        [XmlElement]
        public XML_CalibrationSet CalData { get; set; }
    }
}
