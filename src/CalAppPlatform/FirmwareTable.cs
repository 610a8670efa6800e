using System.IO;
using System.Linq;

namespace CalAppPlatform
{
    /// <summary>
    /// Reads the firmware's tables where this platform exposes them as files: ACPI table id is
    /// Root/acpi/tables/id, and the SMBIOS table (provider RSMB, one table) is Root/dmi/tables/DMI.
    /// </summary>
    public static class FirmwareTable
    {
        public enum Provider
        {
            ACPI,
            RSMB,
        }

        private const string smbiosId = "\0\0\0\0";

        public static string Root { get; set; } = "/sys/firmware";

        /// <summary>
        /// The table's bytes, or null where there is none.
        /// </summary>
        public static byte[] GetTable(Provider provider, string id)
        {
            string path = provider == Provider.ACPI ? Path.Combine(Root, "acpi", "tables", id) : Path.Combine(Root, "dmi", "tables", "DMI");
            if (!File.Exists(path))
                return null;
            return File.ReadAllBytes(path);
        }

        /// <summary>
        /// The ids of the provider's tables.
        /// </summary>
        public static string[] EnumerateTables(Provider provider)
        {
            if (provider == Provider.RSMB)
                return File.Exists(Path.Combine(Root, "dmi", "tables", "DMI")) ? new[] { smbiosId } : new string[0];

            string folder = Path.Combine(Root, "acpi", "tables");
            if (!Directory.Exists(folder))
                return new string[0];
            return Directory.GetFiles(folder).Select(path => Path.GetFileName(path)).ToArray();
        }
    }
}
