/*
 * Produces and reads the files the CLI tests use. Make computes a full set of factory readings
 * from a few display parameters, and WriteDcd stores them as DCD.bin. RunMain runs the program's
 * entry point while capturing what it prints. NewFolder gives each test its own temp folder, and
 * ReadMatrixRamp splits a matrix/ramp output back into numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cal.CalIO;
using LansaVex;

namespace FactoryCalCLI.Tests
{
    /// <summary>
    /// Factory data of made-up displays: Rec.709 primaries and a D65 white at full drive, black at
    /// D65, and each channel following a power law over the black.
    /// </summary>
    internal static class TestDisplay
    {
        public static FactoryCalData Make(double gamma = 2.2, double blueGain = 1, double peakY = 200, double blackY = 0.2, double redClip = 1)
        {
            var gamut = CalGamut.GetD65();
            // The black has the D65 chromaticity at luminance blackY: X = x / y · Y and Z = (1 − x
            // − y) / y · Y.
            var black = new XYZ(gamut.White.x / gamut.White.y * blackY, blackY, (1 - gamut.White.x - gamut.White.y) / gamut.White.y * blackY);
            Func<double, double, double, double, XYZ> reading = (r, g, b, level) =>
            {
                // For example, level 0.5 with gamma 2.2 and peak 200 gives 200 · 0.5^2.2 ≈ 43.5.
                double scale = peakY * Math.Pow(level, gamma);
                // Above redClip the red factor (clip / level)^gamma cancels the rise of scale, so
                // red stops brightening. At level 1 with clip 0.6 it is 0.6^2.2 ≈ 0.325. Blue is
                // multiplied by blueGain.
                var full = gamut.GetXYZ(new LinearRGB(r * Math.Pow(Math.Min(level, redClip) / level, gamma), g, b * blueGain));
                return new XYZ(black.X + full.Xn * scale, black.Y + full.Yn * scale, black.Z + full.Zn * scale);
            };
            Func<double, double, double, IxyY[]> ramp = (r, g, b) =>
                Enumerable.Range(1, FactoryCalData.StepCount).Select(i => (IxyY)reading(r, g, b, i / (double)FactoryCalData.StepCount)).ToArray();

            // The arguments are the red, green, blue and white ramps, then the black reading.
            return new FactoryCalData(ramp(1, 0, 0), ramp(0, 1, 0), ramp(0, 0, 1), ramp(1, 1, 1), black);
        }

        public static string WriteDcd(string folder, FactoryCalData data)
        {
            string path = Path.Combine(folder, "DCD.bin");
            File.WriteAllBytes(path, data.GetBytes());
            return path;
        }

        /// <summary>
        /// Runs the program's Main as the program runs it and gives what it printed.
        /// </summary>
        public static string RunMain(params string[] args)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                // Calls the entry point of the assembly that defines CalType, passing the switches
                // as its single string[] argument.
                typeof(CalType).Assembly.EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                // Restored in finally so that a throwing Main does not leave later tests writing
                // into this test's buffer.
                Console.SetOut(console);
            }
            return output.ToString();
        }

        public static string NewFolder()
        {
            // A new GUID per call keeps each test's DCD.bin and outputs apart from other tests.
            string folder = Path.Combine(Path.GetTempPath(), "FactoryCalCLI.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// The matrix rows and the red, green and blue ramps of a matrix/ramp output.
        /// </summary>
        public static void ReadMatrixRamp(string path, out double[][] matrix, out int[][] ramps)
        {
            var lines = File.ReadAllLines(path);
            // The first three lines are the matrix rows; the fourth is skipped, and each later
            // line holds one step's red, green and blue values.
            matrix = lines.Take(3).Select(line => line.Split(' ').Select(double.Parse).ToArray()).ToArray();
            var rows = lines.Skip(4).Select(line => line.Split(' ').Select(int.Parse).ToArray()).ToArray();
            // Turns the per-step rows into one array per channel: 0 red, 1 green, 2 blue.
            ramps = Enumerable.Range(0, 3).Select(channel => rows.Select(row => row[channel]).ToArray()).ToArray();
        }

        public static string StubsFolder()
        {
            var folder = new DirectoryInfo(AppContext.BaseDirectory);
            // Climbs from the test binaries' folder to the nearest ancestor that contains a stubs
            // folder.
            while (!Directory.Exists(Path.Combine(folder.FullName, "stubs")))
                folder = folder.Parent;
            return Path.Combine(folder.FullName, "stubs");
        }
    }
}
