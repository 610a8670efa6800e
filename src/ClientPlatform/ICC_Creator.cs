/*
 * Builds ICC profile objects from colorimetric data and supplies a ready-made sRGB data set.
 * ICC_FromICC_Data picks the profile class by version and copies the white into the adaptation
 * tag. It then copies the colorants and ramps into their tags, balances the matrix and sets the
 * descriptions. Get_sRGB_ICC_Struct produces input for it from the sRGB primaries, a D65 white and
 * a 1024-point curve.
 */
using System;
using Cal.CalIO;

namespace ClientPlatform
{
    public static class ICC_Creator
    {
        public static ICC_Profile ICC_FromICC_Data(ICC_Matrix_Data cmd)
        {
            // Force ICC V2 for now until ICC V4 compatibility is complete.
            cmd.Version = ICC_Version.ICC_v2;

            // The assignment above changes the caller's object, so its Version reads ICC_v2 after
            // this call.
            ICC_Profile profile = null;
            switch (cmd.Version)
            {
                case ICC_Version.ICC_v4:
                    profile = new ICCV4();
                    break;

                default:
                    profile = new ICCV2();
                    break;
            }

            // Enable (optional) balanced profile calculation.
            profile.chadTag.MeasuredWhite_X = cmd.ICC_Colorants.White_X;
            profile.chadTag.MeasuredWhite_Y = cmd.ICC_Colorants.White_Y;
            profile.chadTag.MeasuredWhite_Z = cmd.ICC_Colorants.White_Z;

            // Generate tags.
            profile.BlackTag.SetXYZ(cmd.ICC_Colorants.Black_X, cmd.ICC_Colorants.Black_Y, cmd.ICC_Colorants.Black_Z);
            profile.RedTag.SetXYZ(cmd.ICC_Colorants.Red_X, cmd.ICC_Colorants.Red_Y, cmd.ICC_Colorants.Red_Z);
            profile.GreenTag.SetXYZ(cmd.ICC_Colorants.Green_X, cmd.ICC_Colorants.Green_Y, cmd.ICC_Colorants.Green_Z);
            profile.BlueTag.SetXYZ(cmd.ICC_Colorants.Blue_X, cmd.ICC_Colorants.Blue_Y, cmd.ICC_Colorants.Blue_Z);
            profile.RedTRC.SetPoints(cmd.ICC_Ramps.RedRamp);
            profile.GreenTRC.SetPoints(cmd.ICC_Ramps.GreenRamp);
            profile.BlueTRC.SetPoints(cmd.ICC_Ramps.BlueRamp);

            // Balance the color matrix (optional)
            profile.BalanceMatrix();

            // Set optional additional tags in the ICC profile.
            profile.ModelDescription = cmd.Model;
            profile.ManufacturerDescription = cmd.Manufacturer;

            return profile;
        }


        public static ICC_Matrix_Data Get_sRGB_ICC_Struct()
        {
            // Defaults to v4, but ICC_FromICC_Data resets the version to v2.
            return Get_sRGB_ICC_Struct(ICC_Version.ICC_v4);
        }
        public static ICC_Matrix_Data Get_sRGB_ICC_Struct(ICC_Version version)
        {
            ICC_Matrix_Data cm = new ICC_Matrix_Data();
            cm.Model = "sRGB";
            cm.Version = version;

            // The gamut gets only chromaticities and a white with Yn = 1; the Xn, Yn, Zn values
            // used below are read after ProcessGamutUpdate.
            CalGamut sRGB_Gamut = new CalGamut("sRGB");
            sRGB_Gamut.White.x = D65.x;
            sRGB_Gamut.White.y = D65.y;
            sRGB_Gamut.White.Yn = 1;
            sRGB_Gamut.Red.x = 0.64;
            sRGB_Gamut.Red.y = 0.33;
            sRGB_Gamut.Green.x = 0.30;
            sRGB_Gamut.Green.y = 0.60;
            sRGB_Gamut.Blue.x = 0.15;
            sRGB_Gamut.Blue.y = 0.06;
            sRGB_Gamut.ProcessGamutUpdate();

            cm.ICC_Colorants.White_X = (float)D65.X;
            cm.ICC_Colorants.White_Y = (float)D65.Y;
            cm.ICC_Colorants.White_Z = (float)D65.Z;

            cm.ICC_Colorants.Red_X = (float)sRGB_Gamut.Red.Xn;
            cm.ICC_Colorants.Red_Y = (float)sRGB_Gamut.Red.Yn;
            cm.ICC_Colorants.Red_Z = (float)sRGB_Gamut.Red.Zn;

            cm.ICC_Colorants.Green_X = (float)sRGB_Gamut.Green.Xn;
            cm.ICC_Colorants.Green_Y = (float)sRGB_Gamut.Green.Yn;
            cm.ICC_Colorants.Green_Z = (float)sRGB_Gamut.Green.Zn;

            cm.ICC_Colorants.Blue_X = (float)sRGB_Gamut.Blue.Xn;
            cm.ICC_Colorants.Blue_Y = (float)sRGB_Gamut.Blue.Yn;
            cm.ICC_Colorants.Blue_Z = (float)sRGB_Gamut.Blue.Zn;

            // Each channel gets its own 1024-entry array, and all three hold the same curve.
            cm.ICC_Ramps.RedRamp = new UInt16[1024];
            cm.ICC_Ramps.GreenRamp = new UInt16[1024];
            cm.ICC_Ramps.BlueRamp = new UInt16[1024];

            double range = UInt16.MaxValue;
            for (int i = 0; i < cm.ICC_Ramps.RedRamp.Length; i++)
            {
                // Dividing by 1023 makes the input run from exactly 0 at i = 0 to 1 at i = 1023;
                // the curve value is then scaled by 65535 and rounded.
                UInt16 valueToSet = (UInt16)Math.Round(Gamma_sRGB.LinearizeGamma(i / 1023D) * range);
                cm.ICC_Ramps.RedRamp[i] = valueToSet;
                cm.ICC_Ramps.GreenRamp[i] = valueToSet;
                cm.ICC_Ramps.BlueRamp[i] = valueToSet;
            }

            return cm;
        }

    }
}
