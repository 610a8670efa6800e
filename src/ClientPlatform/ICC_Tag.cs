/*
 * Base class for every tag. Subclasses set _TagSignature and build their bytes in RawTagData, and
 * TagData and TagDataSize expose those bytes padded and unpadded.
 */
namespace ClientPlatform
{
    // http://www.color.org/v4spec/ICC.1-2010-12.pdf Section 9.2 Tags and tag data for the definition of a tagTable
    public abstract class ICC_Tag
    {
        protected uint _TagSignature;

        public uint TagSingature { get { return _TagSignature; } }

        protected abstract byte[] RawTagData();

        /// <summary>
        /// Rebuilds the bytes on each read and adds zero bytes up to the next multiple of four;
        /// e.g. 11 raw bytes leave remainder 3, so one pad byte gives 12.
        /// </summary>
        public virtual byte[] TagData
        {
            get
            {
                byte[] RawArray = RawTagData();
                int TagDataSize = RawArray.Length;
                int Remainder = TagDataSize % 4;
                int PadBytes = Remainder == 0 ? 0 : 4 - Remainder;

                byte[] DataArray = new byte[TagDataSize + PadBytes];
                for (int ttt = 0; ttt < RawArray.Length; ttt++)
                {
                    DataArray[ttt] = RawArray[ttt];
                }
                return DataArray;
            }
        }

        /// <summary>
        /// Unpadded length, rebuilt by calling RawTagData again, so it can be up to three less than
        /// TagData.Length.
        /// </summary>
        public virtual uint TagDataSize
        {
            get
            {
                return (uint)RawTagData().Length;
            }
        }
    }
}
