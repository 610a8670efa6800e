/*
 * Writes a calibration cube as a text 3D LUT: comment header lines, a line listing the active
 * input grid values, then one line of three integer outputs per grid node. Nodes are visited red
 * outermost and blue innermost, and each is looked up in cube.LUT by the encoded colorspace index
 * of its three grid values.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using CalAppPlatform;
using Cal.CalIO;

namespace FactoryCalCLI
{
    public class Lut_3DL
    {
        public static void SerialCube(CubeLUT_Control cube, string path, int outputDepth)
        {
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            string dateString = DateTime.Now.ToShortDateString() + ' ' + DateTime.Now.ToShortTimeString();

            var activeBitIndexes = cube.ActiveLUTPoints.GetActiveBitIndexesAsShorts();
            int lutSize = activeBitIndexes.Length;
            // Largest output code for the requested depth, for example 1023 at 10 bits.
            int maxValue = (int)(Math.Pow(2, outputDepth) - 1);

            var fileInfo = new FileInfo(path);
            if (fileInfo.Exists) fileInfo.Delete();

            using (var stream = new StreamWriter(path, false, Encoding.ASCII))
            {
                stream.WriteLine($"#filename:  {fileInfo.Name}");
                stream.WriteLine($"#created:   {dateString}");
                stream.WriteLine($"#owner:     CalMAN 5 ({ version }, { dateString }, { "Factory CLI" })");
                stream.WriteLine($"#title:     {lutSize}x{lutSize}x{lutSize} 3D LUT");
                // The grid line lists the active points in order; their count is also the cube
                // edge used in the title.
                stream.WriteLine(string.Join(" ", activeBitIndexes.Select(x => x.ToString()).ToArray()));

                for (int red = 0; red < activeBitIndexes.Length; red++)
                {
                    ushort redPoint = activeBitIndexes[red];
                    for (int green = 0; green < activeBitIndexes.Length; green++)
                    {
                        ushort greenPoint = activeBitIndexes[green];
                        for (int blue = 0; blue < activeBitIndexes.Length; blue++)
                        {
                            ushort bluePoint = activeBitIndexes[blue];

                            ulong colorspaceIndex = Colorspace.EncodeRGB_Index(redPoint, greenPoint, bluePoint);
                            var point = cube.LUT[colorspaceIndex];
                            // LUT entries are percentages scaled to the output range: 50 at 10
                            // bits gives Math.Round(511.5), which rounds to the even 512.
                            stream.WriteLine($"{(int)Math.Round(point.Red / 100d * maxValue)} {(int)Math.Round(point.Green / 100d * maxValue)} {(int)Math.Round(point.Blue / 100d * maxValue)}");
                        }
                    }
                }
            }
        }
    }
}
