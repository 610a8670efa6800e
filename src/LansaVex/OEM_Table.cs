namespace LansaVex
{
    /// <summary>
    /// The OEM1 ACPI table, as the firmware gives it.
    /// </summary>
    public class OEM_Table
    {
        public OEM_Table(byte[] tableBytes)
        {
            this.TableBytes = tableBytes;
        }

        public byte[] TableBytes { get; private set; }
    }
}
