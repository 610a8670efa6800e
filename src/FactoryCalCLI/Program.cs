/*
 * Command-line entry point that reads a measurement file, applies target settings taken from the
 * arguments and writes correction data. Options start at a D65 white, full-range 8-bit levels and
 * the matrix-ramp type. Each recognized switch consumes the values after it and adjusts the
 * options, while unrecognized ones are skipped. The input goes through PELBENEX_BinToProfile and,
 * with the options, to CalibrationAgent.CreateCorrectionData, after which the final targets are
 * printed.
 */
using System;

using System.Globalization;

using Cal.CalIO;
using CalAppPlatform;

namespace FactoryCalCLI
{
    class Program
    {
        static void Main(string[] args)
        {
            // The options object is disposed when the run ends.
            using (var options = new OptionsMaster("Retarget Log Options"))
            {
                options.GamutCoordinates = new CalGamut("tempTargets", true, true);
                options.GamutCoordinates.White.WhitePointType = WhitePointTargets.D65;
                options.IsVideoLevels = false;
                options.Is8Bit = true;

                string input = null;
                string output = null;
                string creator = "Display";
                bool nativeGamut = false;
                bool useDcd = false;
                bool useBios = false;
                CalType type = CalType.MatrixRamp;

                for (int i = 0; i < args.Length; i++)
                {
                    // Switch names match case-insensitively, but the values after them keep their
                    // case.
                    var arg = args[i].ToLower();
                    try
                    {
                        switch (arg)
                        {
                            case "/dcd": // unused, for now just check for it
                                useDcd = true;
                                break;
                            case "/bios": // unused, for now just check for it
                                useBios = true;
                                break;
                            case "/input":
                                // A switch at the end with no value reads past args; the catch
                                // below reports it and ends the run.
                                input = args[i + 1];
                                // Embedded double quotes are removed from the path.
                                input = input.Replace("\"", "");
                                i += 1;
                                break;
                            case "/output":
                                output = args[i + 1];
                                output = output.Replace("\"", "");
                                i += 1;
                                break;
                            case "/type":
                                // An unrecognized type name keeps the default but still skips its
                                // value.
                                if (AppUtility.EnumTryParse<CalType>(args[i + 1], out var result))
                                    type = result;
                                i += 1;
                                break;
                            case "/white":
                                // Each coordinate switch takes an x and a y, parsed with a fixed
                                // culture rather than the machine's.
                                var x = Convert.ToDouble(args[i + 1], new CultureInfo(0x0409));
                                var y = Convert.ToDouble(args[i + 2], new CultureInfo(0x0409));
                                i += 2;
                                options.GamutCoordinates.White.x = x;
                                options.GamutCoordinates.White.y = y;
                                break;
                            case "/red":
                                x = Convert.ToDouble(args[i + 1], new CultureInfo(0x0409));
                                y = Convert.ToDouble(args[i + 2], new CultureInfo(0x0409));
                                i += 2;
                                options.GamutCoordinates.Red.x = x;
                                options.GamutCoordinates.Red.y = y;
                                break;
                            case "/green":
                                x = Convert.ToDouble(args[i + 1], new CultureInfo(0x0409));
                                y = Convert.ToDouble(args[i + 2], new CultureInfo(0x0409));
                                i += 2;
                                options.GamutCoordinates.Green.x = x;
                                options.GamutCoordinates.Green.y = y;
                                break;
                            case "/blue":
                                x = Convert.ToDouble(args[i + 1], new CultureInfo(0x0409));
                                y = Convert.ToDouble(args[i + 2], new CultureInfo(0x0409));
                                i += 2;
                                options.GamutCoordinates.Blue.x = x;
                                options.GamutCoordinates.Blue.y = y;
                                break;
                            case "/eotf":
                                var eotf = args[i + 1];
                                GammaFormulas gammaFormula;
                                // sRGB is matched exactly; any other name goes to Enum.Parse,
                                // which is case-sensitive and throws on an unknown name, ending
                                // the run through the catch.
                                if (eotf == "sRGB")
                                    gammaFormula = GammaFormulas.sRGB;
                                else
                                    gammaFormula = (GammaFormulas)Enum.Parse(typeof(GammaFormulas), eotf);

                                options.GammaFormula = gammaFormula;
                                i += 1;
                                // The exponent is consumed only when the new formula's controller
                                // takes one, so how many values follow /eotf depends on the
                                // formula. The check must come after GammaFormula is set.
                                if (options.GammaController is IGammaExponent)
                                {
                                    var exponent = Convert.ToDouble(args[i + 1], new CultureInfo(0x0409));
                                    options.Gamma = exponent;
                                    i += 1;
                                }

                                // Measured black is used for every formula except sRGB.
                                if (gammaFormula == GammaFormulas.sRGB)
                                    options.UseMeasuredBlack = false;
                                else
                                    options.UseMeasuredBlack = true;

                                break;
                            case "/nativegamut":
                                nativeGamut = true;
                                break;
                            case "/icc_model":
                                creator = args[i + 1];
                                // Both double and single quotes are removed from the model name.
                                creator = creator.Replace("\"", "").Replace("\'", "");
                                i += 1;
                                break;
                        }
                    }
                    catch
                    {
                        // Any exception while parsing a switch stops the run before anything is
                        // written.
                        Console.WriteLine("Error parsing argument: " + arg);
                        return;
                    }
                }

                // Both paths are required; without them only the usage text is printed.
                if (input == null || output == null)
                {
                    Console.Write(Properties.Resources.CommandArguments);
                    return;
                }

                DisplayCharacterization dc;
                // Both branches read the input the same way; the switch only adds a console
                // notice.
                if (useDcd | useBios)
                {
                    // this reads .dcd.bin files
                    Console.WriteLine("Reading DCD.bin or OEM1 tables is currently not supported");
                    dc = PELBENEX_BinToProfile.GetDisplayCharacterization(input);
                }
                else
                {
                    dc = PELBENEX_BinToProfile.GetDisplayCharacterization(input);
                }

                // Writes the correction data to the output path from the characterization,
                // options, type, native-gamut choice and creator name.
                CalibrationAgent.CreateCorrectionData(dc, options, type, nativeGamut, creator, output);
                Console.WriteLine(string.Format("\"{0}\" successfully writen.", output));
                // Targets are read back from options after the write and printed with two to four
                // decimals.
                Console.WriteLine(string.Format("White: {0}, {1}", options.GamutCoordinates.White.x.ToString("0.00##"), options.GamutCoordinates.White.y.ToString("0.00##")));
                Console.WriteLine(string.Format("Red: {0}, {1}", options.GamutCoordinates.Red.x.ToString("0.00##"), options.GamutCoordinates.Red.y.ToString("0.00##")));
                Console.WriteLine(string.Format("Green: {0}, {1}", options.GamutCoordinates.Green.x.ToString("0.00##"), options.GamutCoordinates.Green.y.ToString("0.00##")));
                Console.WriteLine(string.Format("Blue: {0}, {1}", options.GamutCoordinates.Blue.x.ToString("0.00##"), options.GamutCoordinates.Blue.y.ToString("0.00##")));
                // sRGB is printed by name, and the exponent appears only for formulas whose
                // controller takes one.
                var gamma = options.GammaFormula.ToString();
                if (options.GammaFormula == GammaFormulas.sRGB)
                    gamma = "sRGB";
                if (options.GammaController is IGammaExponent)
                    Console.WriteLine(string.Format("EOTF: {0}, {1}", gamma, options.Gamma.ToString("0.00#")));
                else
                    Console.WriteLine(string.Format("EOTF: {0}", gamma));
            }
        }
    }
}
