/*
 * Lists the indexes of a BitArray's set bits as 16-bit values, lowest first.
 */
using System.Collections;
using System.Collections.Generic;

namespace Cal.CalIO
{
    public static class BitArrayExtensions
    {
        /// <summary>
        /// The positions of the set bits, in order.
        /// </summary>
        public static ushort[] GetActiveBitIndexesAsShorts(this BitArray bits)
        {
            var indexes = new List<ushort>();
            for (int i = 0; i < bits.Length; i++)
            {
                if (bits[i])
                    indexes.Add((ushort)i);
            }
            // With no set bits the result is an empty array.
            return indexes.ToArray();
        }
    }
}
