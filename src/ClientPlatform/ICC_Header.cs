/*
 * Abstract base for the fixed profile header. It holds the header fields, with defaults for an RGB
 * display profile that uses the XYZ connection space, and leaves the byte layout to subclasses
 * through GetBytes.
 */
using System;
using System.Security.Cryptography;

namespace ClientPlatform
{
    public abstract class ICC_Header
    {
        /// <summary>
        /// Starts at 0; ICC_Profile.GetBytes overwrites the first four bytes of the finished
        /// profile with its real total length.
        /// </summary>
        protected uint _ProfileSize;
        protected uint _ProfileVersion;
        protected DeviceAndProfileClasses _DeviceClassSig;
        protected ColorSpaceSignatures _DataColorSpace;
        protected ProfileConnectionSpaces _ProfileConnectionSpace;
        protected ICC_DateTime _CreationDate;
        protected PrimaryPlatformSignatures _PrimaryPlatform;
        protected uint _CMM_Flags;
        protected uint _DeviceManufacturer;
        protected uint _DeviceModel;
        protected ulong _MediaFlags;
        protected uint _CMM_TypeSig = 0x41444245u;
        protected RenderingIntents _RenderingIntent;
        protected uint acspSignature = 0x61637370u;
        protected ICC_XYZ _D50 = new ICC_XYZ() { X = 0.9642f, Y = 1f, Z = 0.8249f };
        protected uint _ProfileCreator = 0x5350434Cu;
        protected byte[] _Padding;

        public abstract byte[] GetBytes();

        public ICC_Header()
        {
            _ProfileSize = 0;
            _DeviceClassSig = DeviceAndProfileClasses.DisplayDevice;
            _DataColorSpace = ColorSpaceSignatures.rgbData;
            _ProfileConnectionSpace = ProfileConnectionSpaces.XYZData;
            // Uses local time, taken once when the header object is built.
            _CreationDate = new ICC_DateTime(DateTime.Now);
            _PrimaryPlatform = PrimaryPlatformSignatures.Microsoft;
            _RenderingIntent = RenderingIntents.ICC_Absolute;
        }

        public RenderingIntents RenderingIntent { get { return _RenderingIntent; } set { _RenderingIntent = value; } }
    }
}
