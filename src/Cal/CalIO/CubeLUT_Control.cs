using System.Collections;
using System.Collections.Generic;

namespace Cal.CalIO
{
    /// <summary>
    /// A 3D LUT: its points by EncodeRGB_Index key of their positions. ActiveLUTPoints marks the
    /// grid positions in use; its length, 2^bits, fixes the depth of the positions.
    /// </summary>
    public class CubeLUT_Control
    {
        public CubeLUT_Control(BitArray activeLUTPoints)
        {
            this.ActiveLUTPoints = activeLUTPoints;
            this.LUT = new Dictionary<ulong, CubeLUT_Point>();
        }

        public BitArray ActiveLUTPoints { get; private set; }
        public Dictionary<ulong, CubeLUT_Point> LUT { get; private set; }
    }
}
