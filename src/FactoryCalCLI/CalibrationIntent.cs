/*
 * Lists calibration intents by use; OfficeUse is the default, zero value.
 */
namespace FactoryCalCLI
{
    public enum CalibrationIntent
    {
        OfficeUse,
        PhotoEditing,
        VideoEditing,
        PrePress,
        Movies,
        Games,
        DCI
    }
}
