/*
 * Checks the calibration-preset storage types against their expected behavior. It covers XML round
 * trips of a full data store and of a lightweight set, merging one store into another, the targets
 * each intent sets, and the monitor store wrapper. Each test builds its objects in memory through
 * MakePreset. RoundTrip then passes them through XML text, so the assertions see only what the
 * serializer writes and reads back. One test feeds a preset's targets into a real calibration of a
 * synthetic display from TestDisplay and reads the matrix/ramp file it writes.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Cal.CalIO;
using Cal.CalStorage;
using Xunit;

namespace FactoryCalCLI.Tests
{
    public class PresetStoreTests
    {
        /// <summary>
        /// Serializes into an in-memory string and deserializes a fresh object with the same
        /// serializer, so any member the XML does not carry comes back at its default.
        /// </summary>
        private static T RoundTrip<T>(T value)
        {
            var serializer = new XmlSerializer(typeof(T));
            var text = new StringWriter();
            serializer.Serialize(text, value);
            return (T)serializer.Deserialize(new StringReader(text.ToString()));
        }

        /// <summary>
        /// For example, MakePreset(2, CalibrationIntent.DCI) gives a preset named "Preset 2" with
        /// ProfileID 2, IsCalibrated true, and the DCI row of targets listed in the intents test.
        /// </summary>
        private static XML_CalibrationSet MakePreset(int profileID, CalibrationIntent intent)
        {
            var preset = new XML_CalibrationSet() { Name = "Preset " + profileID, ProfileID = profileID, IsCalibrated = true };
            preset.SetTargetByIntent(intent);
            return preset;
        }

        [Fact]
        public void StoreAndLightweightSetSurviveXml()
        {
            var preset = MakePreset(2, CalibrationIntent.DCI);
            // Replaces the white the intent set (DCI_Cinema) with a custom point, so the 0.31/0.33
            // read back can only come from the stored coordinates.
            preset.White = new WhiteTarget() { WhitePoint = WhitePointTargets.Custom, x = 0.31, y = 0.33 };
            preset.Matrix = new MatrixCMS(new double[,] { { 0.9, 0.1, 0 }, { 0, 1, 0 }, { 0.05, 0, 0.95 } });
            var ramp = RAMP.GetDefaultRamp();
            // Changes one entry of the default ramp, so the ramp comparison after reading cannot
            // pass on two default ramps.
            ramp.Blue[255] = 60000;
            preset.PostRamp = ramp;
            // The controls are stored as string key/value nodes, and the assertions expect them
            // back as the int-keyed DDC_Controls.
            preset.DDC_ControlStore_XML = new[] { new XmlKeyValueNode("16", "50"), new XmlKeyValueNode("18", "70") };
            preset.ICC_Data = new byte[] { 1, 2, 3, 250 };
            var monitor = new XML_Monitor() { Name = "Panel", MonitorID = 7, SelectedProfileID = 2, BacklightMinutes = 90 };
            monitor.CalibrationPresets.Add(MakePreset(1, CalibrationIntent.OfficeUse));
            monitor.CalibrationPresets.Add(preset);
            var store = new XML_DataStore() { Stamp = 42 };
            store.Monitors.Add(monitor);

            var read = RoundTrip(store);

            Assert.Equal(42ul, read.Stamp);
            var readMonitor = Assert.Single(read.Monitors);
            Assert.Equal(("Panel", 7, 2, 90u), (readMonitor.Name, readMonitor.MonitorID, readMonitor.SelectedProfileID, readMonitor.BacklightMinutes));
            Assert.Equal(2, readMonitor.CalibrationPresets.Count);
            // The first preset was made for OfficeUse, whose EOTF is BT709, so this checks that
            // the intent's EOTF survives the XML.
            Assert.Equal(GammaFormulas.BT709, readMonitor.CalibrationPresets[0].EOTF);
            var readPreset = readMonitor.CalibrationPresets[1];
            Assert.Equal(("Preset 2", 2, CalibrationIntent.DCI, GammaFormulas.Gamma, 2.6), (readPreset.Name, readPreset.ProfileID, readPreset.Intent, readPreset.EOTF, readPreset.Gamma));
            Assert.Equal((WhitePointTargets.Custom, 0.31, 0.33), (readPreset.White.WhitePoint, readPreset.White.x, readPreset.White.y));
            // These are DCI_P3 coordinates that the intent set: red x 0.68, green x 0.265 and blue
            // y 0.06.
            Assert.Equal(("DCI_P3", 0.68, 0.265, 0.06), (readPreset.GamutTarget.Name, readPreset.GamutTarget.Red.x, readPreset.GamutTarget.Green.x, readPreset.GamutTarget.Blue.y));
            Assert.Equal(preset.Matrix.Matrix, readPreset.Matrix.Matrix);
            // The read-back matrix must also report the stored values as its original matrix.
            Assert.Equal(preset.Matrix.Matrix, readPreset.Matrix.GetOrigMatix());
            // The deserialized ramp is a separate object, so this passes only because == on RAMP
            // compares the ramps by value.
            Assert.True(ramp == readPreset.PostRamp);
            // The keys come back as numbers, in the order 16 then 18 in which they were stored.
            Assert.Equal(new[] { 16, 18 }, readPreset.DDC_Controls.Keys);
            Assert.Equal(70, readPreset.DDC_Controls[18]);
            Assert.Equal(preset.ICC_Data, readPreset.ICC_Data);

            // XML_LWSet wraps a single preset; the custom white, the gamut and the ICC bytes must
            // survive this container too.
            var lightweight = RoundTrip(new XML_LWSet() { CalData = preset });
            Assert.Equal(0.31, lightweight.CalData.White.x);
            Assert.Equal(0.265, lightweight.CalData.GamutTarget.Green.x);
            Assert.Equal(preset.ICC_Data, lightweight.CalData.ICC_Data);
        }

        [Fact]
        public void CopyFromMergesByMonitorIdAndPresetsByPosition()
        {
            var kept = new XML_Monitor() { MonitorID = 1, Name = "Kept" };
            var updated = new XML_Monitor() { MonitorID = 2, Name = "Old" };
            var firstPreset = MakePreset(1, CalibrationIntent.OfficeUse);
            updated.CalibrationPresets.AddRange(new[] { firstPreset, MakePreset(2, CalibrationIntent.Games), MakePreset(3, CalibrationIntent.Movies) });
            var store = new XML_DataStore();
            store.Monitors.AddRange(new[] { kept, updated });

            var incoming = new XML_Monitor() { MonitorID = 2, Name = "New", BacklightMinutes = 5, SelectedProfileID = 8 };
            incoming.CalibrationPresets.AddRange(new[] { MakePreset(9, CalibrationIntent.PrePress), MakePreset(8, CalibrationIntent.DCI) });
            var added = new XML_Monitor() { MonitorID = 5, Name = "Added" };
            var data = new XML_DataStore() { Stamp = 3 };
            data.Monitors.AddRange(new[] { incoming, added });

            // Monitor 2 exists in both stores, monitor 1 only in the target, and monitor 5 only in
            // the incoming data.
            store.CopyFrom(data);

            // The monitors are the same instances as before, in the order kept, updated, added: a
            // matched monitor is updated in place and an unmatched incoming one is appended.
            Assert.Equal(new[] { kept, updated, added }, store.Monitors);
            Assert.Equal(("Kept", "New", 5u, 8), (kept.Name, updated.Name, updated.BacklightMinutes, updated.SelectedProfileID));
            // Monitor 2 had three presets and the incoming data two; afterwards it has exactly
            // two, with profile IDs 9 and 8 in the incoming order.
            Assert.Equal(new[] { 9, 8 }, updated.CalibrationPresets.Select(preset => preset.ProfileID));
            // Position 0 keeps the original preset object, now holding the incoming PrePress data,
            // whose white is D50.
            Assert.Same(firstPreset, updated.CalibrationPresets[0]);
            Assert.Equal(WhitePointTargets.D50_5003k, firstPreset.White.WhitePoint);
        }

        [Fact]
        public void PresetTargetsIntentsAndOptions()
        {
            // One row per intent: white point, gamut name, EOTF and Gamma. The rows using BT709 or
            // Rec709 expect Gamma 0.0.
            var expected = new[]
            {
                (CalibrationIntent.OfficeUse, WhitePointTargets.D65_6504k, "Rec709_sRGB", GammaFormulas.BT709, 0.0),
                (CalibrationIntent.PhotoEditing, WhitePointTargets.D65_6504k, "Adobe", GammaFormulas.Gamma, 2.19921875),
                (CalibrationIntent.VideoEditing, WhitePointTargets.D65_6504k, "Rec709_sRGB", GammaFormulas.Rec709, 0.0),
                (CalibrationIntent.PrePress, WhitePointTargets.D50_5003k, "Rec709_sRGB", GammaFormulas.Gamma, 2.2),
                (CalibrationIntent.Movies, WhitePointTargets.D65_6504k, "Rec709_sRGB", GammaFormulas.Rec709, 0.0),
                (CalibrationIntent.Games, WhitePointTargets.D65_6504k, "Rec709_sRGB", GammaFormulas.BT709, 0.0),
                (CalibrationIntent.DCI, WhitePointTargets.DCI_Cinema, "DCI_P3", GammaFormulas.Gamma, 2.6),
            };
            // The count check makes the table fail as soon as an intent is added without a row
            // here.
            Assert.Equal(Enum.GetValues(typeof(CalibrationIntent)).Length, expected.Length);
            foreach (var intent in expected)
            {
                var preset = new XML_CalibrationSet();
                preset.SetTargetByIntent(intent.Item1);
                Assert.Equal(intent, (preset.Intent, preset.White.WhitePoint, preset.GamutTarget.Name, preset.EOTF, preset.Gamma));
            }

            var prePress = MakePreset(4, CalibrationIntent.PrePress);
            // An undefined intent value throws and leaves the earlier PrePress targets in place.
            Assert.Throws<ArgumentOutOfRangeException>(() => prePress.SetTargetByIntent((CalibrationIntent)99));
            Assert.Equal(CalibrationIntent.PrePress, prePress.Intent);
            prePress.SetBacklightTime(90);
            Assert.Equal(90u, prePress.BacklightCalibrationTime);

            var copy = new XML_CalibrationSet() { ProfileID = 11 };
            // CopyTargetsFrom takes the name, white and backlight time but keeps the receiver's
            // ProfileID 11 and its default IsCalibrated false.
            copy.CopyTargetsFrom(prePress);
            Assert.Equal(("Preset 4", 11, false, 0.3457, 90u), (copy.Name, copy.ProfileID, copy.IsCalibrated, copy.White.x, copy.BacklightCalibrationTime));
            // The white target is copied, not shared, so a later change to one preset's white
            // leaves the other alone.
            Assert.NotSame(prePress.White, copy.White);

            // the preset's targets drive a calibration
            var options = new OptionsMaster("preset") { GamutCoordinates = new CalGamut("preset", true, true) };
            // SetOptions writes the preset's D50 white (0.3457, 0.3585), its Gamma formula and 2.2
            // into the options used by the calibration.
            copy.SetOptions(options);
            Assert.Equal((0.3457, 0.3585, GammaFormulas.Gamma, 2.2), (options.GamutCoordinates.White.x, options.GamutCoordinates.White.y, options.GammaFormula, options.Gamma));
            string output = Path.Combine(TestDisplay.NewFolder(), "prepress.txt");
            var display = PELBENEX_BinToProfile.GetProfile(TestDisplay.Make().GetBytes());
            // Writes a matrix/ramp correction for the synthetic D65 display into output.
            CalibrationAgent.CreateCorrectionData(display, options, CalType.MatrixRamp, copy.UseNativeGamut, "Panel", output);
            TestDisplay.ReadMatrixRamp(output, out var matrix, out var ramps);
            // Ramp 2 is blue and ramp 0 is red: moving the D65 display to a D50 target lowers the
            // blue peak by more than 5000 below red.
            Assert.True(ramps[2][255] < ramps[0][255] - 5000, "D50 takes blue down");

            // with the native gamut the primaries already in the options stay
            var native = MakePreset(5, CalibrationIntent.DCI);
            native.UseNativeGamut = true;
            native.SetOptions(options);
            // With UseNativeGamut the earlier red x of 0.64 stays, while the white still changes
            // to the DCI preset's x of 0.314.
            Assert.Equal((0.64, 0.314), (options.GamutCoordinates.Red.x, options.GamutCoordinates.White.x));
        }

        [Fact]
        public void MonitorStoreCountsBacklightAndDeletesTheSelectedPreset()
        {
            var monitor = new XML_Monitor() { MonitorID = 4, BacklightMinutes = 10, SelectedProfileID = 2 };
            monitor.CalibrationPresets.AddRange(new[] { MakePreset(1, CalibrationIntent.OfficeUse), MakePreset(2, CalibrationIntent.Games) });
            // The store wraps the monitor object itself, so the deletion below shows up in
            // monitor.CalibrationPresets.
            var store = new XML_MonitorDBStore(monitor);

            // The count is added to the existing minutes: 10 + 30 gives 40.
            store.IncrementBacklight(30);

            Assert.Equal((4, 40u), (store.MonitorID, store.BacklightMinutes));
            // This deletes the preset whose ProfileID equals SelectedProfileID 2; a second call
            // finds no such preset and returns false.
            Assert.True(store.DeleteCurrentProfile());
            Assert.Equal(1, Assert.Single(monitor.CalibrationPresets).ProfileID);
            Assert.False(store.DeleteCurrentProfile());
        }

        [Fact]
        public void ControlsAndProfileTextAreParsedAsDocumented()
        {
            var preset = new XML_CalibrationSet();
            preset.DDC_ControlStore_XML = new[] { new XmlKeyValueNode("16", "50"), new XmlKeyValueNode("16", "70"), new XmlKeyValueNode("x", "1") };
            // Of the two entries with key 16 only the first value, 50, is kept, and the key "x",
            // which is not a number, is dropped.
            Assert.Equal(50, Assert.Single(preset.DDC_Controls).Value);
            preset.DDC_ControlStore_XML = null;
            Assert.Empty(preset.DDC_Controls);

            // With no ICC data the string form is empty, not null.
            Assert.Equal(string.Empty, preset.ICC_Data_String);
            preset.ICC_Data_String = "AQID";
            Assert.Equal(new byte[] { 1, 2, 3 }, preset.ICC_Data);
            // Text that is not valid base64 is ignored, so the bytes set from "AQID" stay.
            preset.ICC_Data_String = "not base64!";
            Assert.Equal("AQID", preset.ICC_Data_String);
        }
    }
}
