/*
 * Holds one XYZ reading and the packed key of the colour it was measured at. The XYZ getter builds
 * a new object from the three stored values on each read.
 */
namespace Cal.CalIO
{
    /// <summary>
    /// One reading: the XYZ measured at the colour whose EncodeRGB_Index key is Index.
    /// </summary>
    public class XML_DataSet_XYZData
    {
        public XML_DataSet_XYZData()
        {
        }

        public XML_DataSet_XYZData(XYZ xyz, byte red, byte green, byte blue)
        {
            this.IsColorspaceIndex = true;
            this.Index = Colorspace.EncodeRGB_Index(red, green, blue);
            this.X = xyz.X;
            this.Y = xyz.Y;
            this.Z = xyz.Z;
        }

        public bool IsColorspaceIndex { get; set; }
        public ulong Index { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        /// <summary>
        /// Red is bits 32–47 of Index, green bits 16–31 and blue bits 0–15. Each cast keeps only
        /// the low 16 bits after the shift.
        /// </summary>
        public ushort RedIndex { get { return (ushort)(Index >> 32); } }
        public ushort GreenIndex { get { return (ushort)(Index >> 16); } }
        public ushort BlueIndex { get { return (ushort)Index; } }
        public XYZ XYZ { get { return new XYZ(X, Y, Z); } }
    }
}
