/*
 * Checks that a DCD stored by WriteDCD_ToBIOS and read back with /dcd gives the same program
 * output as passing the file directly. Also checks that OEM1 and SMBIOS tables are read from
 * FirmwareTable.Root, pointed first at prepared files and then at an empty folder.
 */
using System;
using System.IO;
using CalAppPlatform;
using LansaVex;
using Xunit;

namespace FactoryCalCLI.Tests
{
    public class FactoryDataTests
    {
        [Fact]
        public void DcdWrittenToTheDcdFolderIsAnInputOfTheProgram()
        {
            var data = TestDisplay.Make(gamma: 2.4, blueGain: 1.1);
            string folder = TestDisplay.NewFolder();
            string direct = Path.Combine(folder, "direct.txt");
            // The direct run is the reference output, which the folder run must match line for
            // line.
            TestDisplay.RunMain("/input", TestDisplay.WriteDcd(folder, data), "/output", direct);

            Assert.True(DCD_BIOS_IO.WriteDCD_ToBIOS(data));

            string written = Path.Combine(DCD_BIOS_IO.GetDCD_Folder(), "DCD.bin");
            string fromFolder = Path.Combine(folder, "folder.txt");
            TestDisplay.RunMain("/input", written, "/output", fromFolder, "/dcd");
            Assert.Equal(File.ReadAllLines(direct), File.ReadAllLines(fromFolder));
            File.Delete(written);
        }

        [Fact]
        public void FirmwareTablesAreReadWhereThePlatformHasThem()
        {
            string stubs = TestDisplay.StubsFolder();
            // Console.Out and FirmwareTable.Root are process-wide, so both are put back in finally
            // even when an assertion fails.
            var console = Console.Out;
            var printed = new StringWriter();
            try
            {
                Console.SetOut(printed);
                FirmwareTable.Root = Path.Combine(stubs, "firmware");
                var oem = DCD_BIOS_IO.GetOEM_Table();
                Assert.Equal(File.ReadAllBytes(Path.Combine(stubs, "DCD.bin")), oem.TableBytes);
                Assert.Contains("OEM1 Table Found", printed.ToString());
                var smbios = DCD_BIOS_IO.GetSMBIOS_Table();
                Assert.Equal(new byte[] { 0, 0x12 }, new[] { smbios[0], smbios[1] });

                // An empty folder has neither table, and both getters report this with null.
                FirmwareTable.Root = TestDisplay.NewFolder();
                Assert.Null(DCD_BIOS_IO.GetOEM_Table());
                Assert.Null(DCD_BIOS_IO.GetSMBIOS_Table());
            }
            finally
            {
                Console.SetOut(console);
                FirmwareTable.Root = "/sys/firmware";
            }
        }
    }
}
