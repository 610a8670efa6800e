/*
 * Runs the command-line program end to end on synthetic displays. Each test writes factory data
 * from TestDisplay as DCD.bin in a fresh temp folder and invokes Main with switches through
 * RunMain. It then checks the printed text and the files written. The tests cover the default
 * matrix/ramp output, the amd and Cube types, the white, primary, EOTF, native-gamut and ICC-model
 * switches, switches that take no value, and the usage and error messages. Each job also writes an
 * .icm file next to its output, using the output's base name.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace FactoryCalCLI.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void MatrixRampJobLeavesADisplayThatMeetsTheTargetAlone()
        {
            string folder = TestDisplay.NewFolder();
            string input = TestDisplay.WriteDcd(folder, TestDisplay.Make());
            string output = Path.Combine(folder, "matrix.txt");

            // No /type is given, so the default matrix/ramp output is written.
            string printed = TestDisplay.RunMain("/input", input, "/output", output, "/eotf", "Gamma", "2.2");

            // "writen" is spelled as the program prints it.
            Assert.Contains("successfully writen", printed);
            Assert.Contains("White: 0.3127, 0.329", printed);
            Assert.Contains("Red: 0.64, 0.33", printed);
            Assert.Contains("Green: 0.30, 0.60", printed);
            Assert.Contains("Blue: 0.15, 0.06", printed);
            Assert.Contains("EOTF: Gamma, 2.20", printed);
            Assert.True(File.Exists(Path.Combine(folder, "matrix.icm")));
            // Three matrix rows, one line that ReadMatrixRamp skips, then 256 ramp rows.
            Assert.Equal(3 + 1 + 256, File.ReadAllLines(output).Length);

            TestDisplay.ReadMatrixRamp(output, out var matrix, out var ramps);
            // The display already has Rec.709 primaries, a D65 white and gamma 2.2, so every
            // matrix entry lies within 0.02 of the identity.
            for (int row = 0; row < 3; row++)
                for (int column = 0; column < 3; column++)
                    Assert.InRange(matrix[row][column], (row == column ? 1 : 0) - 0.02, (row == column ? 1 : 0) + 0.02);
            foreach (var ramp in ramps)
                for (int i = 0; i < 256; i++)
                    Assert.InRange(Math.Abs(ramp[i] - i * 257), 0, (i < 64 ? 0.03 : 0.01) * 65535);
        }

        [Fact]
        public void MatrixRampJobCorrectsWhiteAndTone()
        {
            string folder = TestDisplay.NewFolder();
            // A blue gain of 1.2 makes the white too blue, so the corrected blue peak must fall at
            // least 1000 below both the red and the green peak.
            string blueInput = TestDisplay.WriteDcd(folder, TestDisplay.Make(blueGain: 1.2));
            string blueOutput = Path.Combine(folder, "blue.txt");
            TestDisplay.RunMain("/input", blueInput, "/output", blueOutput, "/eotf", "Gamma", "2.2");
            TestDisplay.ReadMatrixRamp(blueOutput, out var matrix, out var ramps);
            Assert.True(ramps[2][255] < ramps[0][255] - 1000 && ramps[2][255] < ramps[1][255] - 1000);

            // A 2.4 display is darker in the mid-tones than the 2.2 target, so every channel must
            // be raised above identity over steps 64 to 192.
            string darkInput = TestDisplay.WriteDcd(folder, TestDisplay.Make(gamma: 2.4));
            string darkOutput = Path.Combine(folder, "dark.txt");
            TestDisplay.RunMain("/input", darkInput, "/output", darkOutput, "/eotf", "Gamma", "2.2");
            TestDisplay.ReadMatrixRamp(darkOutput, out matrix, out ramps);
            foreach (var ramp in ramps)
                for (int i = 64; i <= 192; i++)
                    Assert.True(ramp[i] > i * 257, "step " + i);

            // a red that stops rising at 60 % drive: the smoothed ramp ends stay within 0..65535
            string clippedInput = TestDisplay.WriteDcd(folder, TestDisplay.Make(redClip: 0.6));
            string clippedOutput = Path.Combine(folder, "clipped.txt");
            TestDisplay.RunMain("/input", clippedInput, "/output", clippedOutput, "/eotf", "Gamma", "2.2");
            TestDisplay.ReadMatrixRamp(clippedOutput, out matrix, out ramps);
            // Near both ends the red ramp still rises with the step.
            Assert.True(ramps[0][253] > ramps[0][250] && ramps[0][2] < ramps[0][5], "red ramp ends");
        }

        [Fact]
        public void AmdJobWritesGamutPointsAndRegamma()
        {
            string folder = TestDisplay.NewFolder();
            string input = TestDisplay.WriteDcd(folder, TestDisplay.Make());
            string output = Path.Combine(folder, "amd.txt");

            TestDisplay.RunMain("/input", input, "/output", output, "/type", "amd", "/eotf", "Gamma", "2.2");

            var lines = File.ReadAllLines(output);
            // The first four lines give each primary and the white as x and y times 10000, e.g.
            // 0.64 becomes 6400, followed by one empty line.
            Assert.Equal(new[] { "Red 6400 3300", "Green 3000 6000", "Blue 1500 600", "White 3127 3290", "" }, lines.Take(5));
            // The remaining lines are 768 integers: 256 per channel, red then green then blue.
            var regamma = lines.Skip(5).Select(int.Parse).ToArray();
            Assert.Equal(768, regamma.Length);
            // each channel's curve runs from 0 to full, rising, the sRGB-encoded input read off the ramp
            for (int channel = 0; channel < 3; channel++)
            {
                var curve = regamma.Skip(channel * 256).Take(256).ToArray();
                Assert.Equal(0, curve[0]);
                Assert.InRange(curve[255], 65000, 65535);
                // Step 128 is 128/255 ≈ 0.502, which sRGB encoding turns into about 0.737 of full,
                // or roughly 48300 out of 65535.
                Assert.InRange(curve[128], 0.73 * 65535, 0.74 * 65535);
                // Each value is compared with the next, so the curve may stay level but must never
                // fall.
                Assert.True(curve.Zip(curve.Skip(1), (a, b) => b >= a).All(rising => rising));
            }
            Assert.True(File.Exists(Path.Combine(folder, "amd.icm")));
        }

        [Fact]
        public void CubeJobWritesANearIdentityLutForADisplayThatMeetsTheTarget()
        {
            string folder = TestDisplay.NewFolder();
            string input = TestDisplay.WriteDcd(folder, TestDisplay.Make());
            string output = Path.Combine(folder, "cube.3dl");

            TestDisplay.RunMain("/input", input, "/output", output, "/type", "Cube", "/eotf", "Gamma", "2.2");

            var lines = File.ReadAllLines(output);
            var positions = lines[4].Split(' ').Select(int.Parse).ToArray();
            Assert.Equal(17, positions.Length);
            Assert.Equal(new[] { 0, 64, 128 }, positions.Take(3));
            Assert.Equal(1023, positions[16]);
            var points = lines.Skip(5).Select(line => line.Split(' ').Select(int.Parse).ToArray()).ToArray();
            // 17 × 17 × 17 points, with blue changing fastest, then green, then red, which is the
            // order the loops below walk them in.
            Assert.Equal(17 * 17 * 17, points.Length);
            int n = 0;
            for (int red = 0; red < 17; red++)
                for (int green = 0; green < 17; green++)
                    for (int blue = 0; blue < 17; blue++, n++)
                    {
                        // Outputs are on a 0..4095 scale, so position 64 expects about 64 × 4095 /
                        // 1023 ≈ 256.2, within 3 % of full; only red and blue are checked.
                        Assert.InRange(points[n][0] - positions[red] * 4095 / 1023.0, -0.03 * 4095, 0.03 * 4095);
                        Assert.InRange(points[n][2] - positions[blue] * 4095 / 1023.0, -0.03 * 4095, 0.03 * 4095);
                    }
            // The last point, every input at 1023, must map to full output on all three channels.
            Assert.Equal(new[] { 4095, 4095, 4095 }, points[n - 1]);
            Assert.True(File.Exists(Path.Combine(folder, "cube.icm")));
        }

        [Fact]
        public void TargetSwitchesMoveTheTargetAndTheOutputs()
        {
            string folder = TestDisplay.NewFolder();
            string input = TestDisplay.WriteDcd(folder, TestDisplay.Make());

            string d50 = Path.Combine(folder, "d50.txt");
            // /white takes two numbers, x and y.
            string printed = TestDisplay.RunMain("/input", input, "/output", d50, "/white", "0.3457", "0.3585", "/eotf", "Rec709");
            Assert.Contains("White: 0.3457, 0.3585", printed);
            // The newline right after the name shows that no gamma number follows Rec709.
            Assert.Contains("EOTF: Rec709" + Environment.NewLine, printed);
            TestDisplay.ReadMatrixRamp(d50, out var matrix, out var ramps);
            Assert.True(ramps[2][255] < ramps[0][255] - 5000, "a warmer white takes blue down");

            string narrow = Path.Combine(folder, "narrow.txt");
            // Narrower primaries than the display's own, plus a quoted model name for the ICC
            // profile.
            printed = TestDisplay.RunMain("/input", input, "/output", narrow, "/red", "0.60", "0.34", "/green", "0.31", "0.56", "/blue", "0.16", "0.08", "/eotf", "sRGB", "/icc_model", "'Panel 7'");
            Assert.Contains("Green: 0.31, 0.56", printed);
            Assert.Contains("EOTF: sRGB" + Environment.NewLine, printed);
            TestDisplay.ReadMatrixRamp(narrow, out matrix, out ramps);
            // Mapping to narrower primaries needs off-diagonal matrix terms above 0.02.
            Assert.True(matrix[0][1] > 0.02 && matrix[1][0] > 0.02, "a narrower target mixes the primaries");
            Assert.Contains("Panel 7", Encoding.ASCII.GetString(File.ReadAllBytes(Path.Combine(folder, "narrow.icm"))));

            string native = Path.Combine(folder, "native.txt");
            printed = TestDisplay.RunMain("/input", input, "/output", native, "/red", "0.60", "0.34", "/nativegamut", "/eotf", "BT709");
            Assert.Contains("Red: 0.6385, 0.33", printed); // the display's own red, over its black
            Assert.Contains("EOTF: BT709", printed);
            TestDisplay.ReadMatrixRamp(native, out matrix, out ramps);
            // With the native gamut the matrix is exactly the identity, and the requested /red is
            // not used.
            Assert.Equal(new[] { new double[] { 1, 0, 0 }, new double[] { 0, 1, 0 }, new double[] { 0, 0, 1 } }, matrix);
        }

        [Fact]
        public void DcdAndBiosSwitchesLeaveTheSwitchesAfterThem()
        {
            string folder = TestDisplay.NewFolder();
            string input = TestDisplay.WriteDcd(folder, TestDisplay.Make());
            string output = Path.Combine(folder, "cube.3dl");

            // /bios and /dcd take no values, so the /type Cube after them still takes effect and a
            // 3dl file is written.
            TestDisplay.RunMain("/input", input, "/output", output, "/bios", "/dcd", "/type", "Cube");

            Assert.StartsWith("#filename:", File.ReadAllLines(output)[0]);
        }

        [Fact]
        public void MissingOrBadArgumentsAreReported()
        {
            // Without /output the program prints its usage, which must name every switch.
            string printed = TestDisplay.RunMain("/input", "DCD.bin");
            Assert.Contains("Usage: FactoryCalCLI /input", printed);
            foreach (var name in new[] { "/output", "/type", "/white", "/red", "/green", "/blue", "/eotf", "/nativegamut", "/icc_model", "/dcd", "/bios" })
                Assert.Contains(name, printed);

            printed = TestDisplay.RunMain("/input", "DCD.bin", "/output", "out.txt", "/white", "0.31", "warm");
            // A non-number after /white prints only this one error line.
            Assert.Equal("Error parsing argument: /white", printed.Trim());
        }
    }
}
