/*
 * Reads firmware tables and stores calibration data as a file. WriteDCD_ToBIOS writes the bytes of
 * a FactoryCalData to DCD.bin in a directoryName folder on the first ready FAT32 drive.
 * GetOEM_Table and GetSMBIOS_Table fetch the ACPI OEM1 table and the RSMB table through
 * FirmwareTable. Both return null when the table is absent or on error, logging any exception.
 */
using System;
using System.Text;
using System.IO;
using CalAppPlatform;

namespace LansaVex
{
    public class DCD_BIOS_IO
    {
        private const string directoryName = "RalteRen";
        private const string linuxOEM_Path = @"/sys/firmware/acpi/tables/OEM1";
        /// <summary>
        /// Any exception, from locating the drive through writing the file, returns false; true
        /// comes only after WriteAllBytes completes.
        /// </summary>
        public static bool WriteDCD_ToBIOS(FactoryCalData data)
        {
            try
            {
                string DirPath = GetDCD_Folder();
                if (!Directory.Exists(DirPath))
                {
                    Directory.CreateDirectory(DirPath);
                }

                string FilePath = Path.Combine(DirPath, "DCD.bin");
                byte[] rawData = data.GetBytes();
                // An existing DCD.bin is deleted and then written again in full with the new
                // bytes.
                if (File.Exists(FilePath))
                {
                    File.Delete(FilePath);
                }
                File.WriteAllBytes(FilePath, rawData);

            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Falls back to C:\ when no ready FAT32 drive exists.
        /// </summary>
        public static string GetDCD_Folder()
        {
            return Path.Combine(GetFirstFatDrive(), directoryName);
        }

        public static OEM_Table GetOEM_Table()
        {
            try
            {
                // Null from GetTable means the table was not found; an exception is logged and
                // also gives null.
                byte[] oemTable = FirmwareTable.GetTable(FirmwareTable.Provider.ACPI, "OEM1");
                if (oemTable != null)
                {
                    AppLogger.WriteDebugMessage(UI_IO_DebugDevice.Terminal, "OEM1 Table Found");
                    return new OEM_Table(oemTable);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception exp)
            {
                AppLogger.WriteExceptionMessage(exp);
                return null;
            }
        }

        public static byte[] GetSMBIOS_Table()
        {
            try
            {
                FirmwareTable.EnumerateTables(FirmwareTable.Provider.RSMB);
                // The RSMB provider is queried with an identifier of four NUL characters.
                byte[] smbiosTable = FirmwareTable.GetTable(FirmwareTable.Provider.RSMB, "\0\0\0\0");
                if (smbiosTable != null)
                {
                    return smbiosTable;
                }
                return null;
            }
            catch (Exception exp)
            {
                AppLogger.WriteExceptionMessage(exp);
                return null;
            }
        }



        /// <summary>
        /// Drives are tried in the order DriveInfo.GetDrives returns them. IsReady is checked first
        /// because reading DriveFormat on a drive that is not ready throws. The result is the
        /// drive's root name, e.g. "E:\".
        /// </summary>
        private static string GetFirstFatDrive()
        {
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if (drive.IsReady && drive.DriveFormat == "FAT32")
                {
                    return drive.Name;
                }
            }
            return "C:\\";
        }
    }
}
