using System;
using System.Linq;

namespace FactoryCalCLI
{
    [Flags]
    public enum ADL_Regamma_Feature
    {
        ADL_EDID_REGAMMA_COEFFICIENTS = 0x00000001,	/// When set regamma from EDID coefficients will be used.
        ADL_USE_GAMMA_RAMP = 0x00000010, /// When set gamma ramp values will be used.
        ADL_APPLY_DEGAMMA = 0x00000020	/// When set DeGamma values will be used.
    }
}
