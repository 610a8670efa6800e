/*
 * Describes a named set of calibration targets (white, gamut, EOTF, gamma, luminance and intent)
 * whose changes implementers report through INotifyPropertyChanged.
 */
using Cal.CalIO;
using System.ComponentModel;

namespace FactoryCalCLI
{
    public interface ICalibrationTargetSet : INotifyPropertyChanged
    {
        string Name { get; set; }
        IWhiteTarget White { get; set; }
        GamutPrimarySet GamutTarget { get; set; }
        GammaFormulas EOTF { get; set; }
        double Gamma { get; set; }
        double TargetNits { get; set; }
        CalibrationIntent Intent { get; set; }
        int ProfileID { get; set; }
        bool UseNativeGamut { get; set; }
        /// <summary>
        /// Has no setter here, so callers change it through SetBacklightTime.
        /// </summary>
        uint BacklightCalibrationTime { get; }

        void CopyTargetsFrom(ICalibrationTargetSet sourceSet);
        void SetTargetByIntent(CalibrationIntent intent);
        void SetOptions(IOptions options);
        void SetBacklightTime(uint backlightTime);
    }
}
