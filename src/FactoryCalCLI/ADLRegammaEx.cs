using System.Runtime.InteropServices;

namespace FactoryCalCLI
{
    public struct ADLRegammaEx
    {
        [MarshalAs(UnmanagedType.I4)]
        public int Feature;

        public ADL_Display_GammaRamp gamma;	// for use with gamma ramp table and new DD6.13 post blend gamma correction on overlay plane
        public ADL_Display_RegammaCoeffEx coefficientsEx;
    }

    public struct ADL_Display_GammaRamp
    {
        /// unsigned short[768]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 768)]
        public ushort[] gamma;
    }

    public struct ADL_Display_RegammaCoeffEx
    {
        /// int[3]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public int[] CoefficientA0;

        /// int[3]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public int[] CoefficientA1;

        /// int[3]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public int[] CoefficientA2;

        /// int[3]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public int[] CoefficientA3;

        /// int[3]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public int[] Gamma;
    }

}
