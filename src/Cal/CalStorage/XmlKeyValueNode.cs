using System.Xml.Serialization;

namespace Cal.CalStorage
{
    /// <summary>
    /// A key and its value as text, in a form XmlSerializer writes and reads.
    /// </summary>
    public class XmlKeyValueNode
    {
        public XmlKeyValueNode()
        {
        }

        public XmlKeyValueNode(string key, string value)
        {
            this.Key = key;
            this.Value = value;
        }

        [XmlAttribute]
        public string Key { get; set; }

        [XmlAttribute]
        public string Value { get; set; }
    }
}
