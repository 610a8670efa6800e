namespace Cal.CalIO
{
    public static class Colorspace
    {
        /// <summary>
        /// One key for a colour: the red, green and blue positions as three 16-bit fields, red
        /// highest.
        /// </summary>
        public static ulong EncodeRGB_Index(ushort red, ushort green, ushort blue)
        {
            return ((ulong)red << 32) | ((ulong)green << 16) | blue;
        }
    }
}
