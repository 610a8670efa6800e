/*
 * Exposes red, green and blue ushort ramp tables and a byte form.
 */
namespace FactoryCalCLI
{
    public interface IRamp
    {
        ushort[] Red { get; }
        ushort[] Green { get; }
        ushort[] Blue { get; }
        byte[] ToBytes();
    }
}
