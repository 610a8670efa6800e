/*
 * Lists the calibration kinds; MatrixRamp is the default, zero value.
 */
namespace FactoryCalCLI
{
    public enum CalType
    {
        MatrixRamp,
        AMD,
        Cube
    }
}
