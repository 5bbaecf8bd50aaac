/*
 * Exercises the tracking tab. Each test starts a sandbox, or first writes a calibration INI, picks
 * a product line, model, size and optional version on the sim tab, and presses the tracking Apply,
 * Cancel or calibrate button. It then checks the sim-settings INI, the two calibration INIs, the
 * customer .reg and YAML, the per-user registry store and the saveDB tables save_tracking, MS_Data
 * and SaveRefSheet. Linescan and Gen3 applies raise a confirmation box that FormAccess.Answer
 * closes with OK or Cancel.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Systool3.Tests
{
    public class TrackingTests
    {
        const string SimSettings = @"ProgramData\Teebox Simworks\Sim Settings\torbenia_sim_settings.ini";
        const string MSLS = @"ProgramData\Teebox Simworks\Linescan\MSLS_calibration.ini";
        const string G3LS = @"ProgramData\Teebox Simworks\Linescan\G3LS_calibration.ini";

        /// <summary>
        /// Unlike the simulator tests' helper, this takes one key and puts it before its section.
        /// </summary>
        static string Ini(Sandbox sb, string file, string key, string section) => new IniFile(sb.File_(file)).Read(key, section);

        static Sandbox New(bool start = true) => new Sandbox(start);

        /// <summary>
        /// This uses sb.Form, so the sandbox must already be started; line names the radio, for
        /// example "Sport" gives Sim_Sport_RB.
        /// </summary>
        static Form1 Choose(Sandbox sb, string line, string model, string size, string version = null)
        {
            Form1 f = sb.Form;
            f.C<RadioButton>("Sim_" + line + "_RB").Checked = true;
            f.Pick("Sim_Model_CB", model);
            f.Pick("Sim_Size_CB", size);
            if (version != null) f.Pick("CBoxVersion", version);
            return f;
        }

        // A calibration INI the calibration tool has already written (user tech2).
        static void Calibrated(Sandbox sb, string imageHeight)
        {
            // The INI uses CRLF line ends and user tech2; the image height is a parameter so one
            // test can pass 0.
            File.WriteAllText(sb.File_(MSLS), "[SYSTEM SETUP]\r\nuser name=tech2\r\n[CALIBRATION]\r\nls width=130.04\r\nls height=100.96\r\n" +
                "frame spacing=2.6\r\nscreen spacing=12.25\r\nimage width=126\r\nimage height=" + imageHeight + "\r\n");
        }

        [Fact]
        public void ApplyWritesTrackingFilesRegistryYamlAndSave()
        {
            using (var sb = New())
            {
                Form1 f = Choose(sb, "Pro", "S405", "B");
                // The sim Apply runs first, so the tracking Apply starts from a saved simulator
                // choice.
                f.Press("applyButtonSim");
                f.C<TextBox>("TextFrameSpacing").Text = "3.5";
                f.C<TextBox>("text_posX").Text = "3";
                f.C<TextBox>("text_posY").Text = "4";
                f.Press("applyButtonTracks");

                Assert.Equal("3.5", Ini(sb, SimSettings, "Frame Spacing", "TORBENIA Sim Settings"));
                Assert.Equal("3.5", Ini(sb, SimSettings, "Frame Spacing", "Tracking"));
                Assert.Equal("192", Ini(sb, SimSettings, "Tracking Width", "TORBENIA Sim Settings"));
                Assert.Equal("114", Ini(sb, SimSettings, "Tracking Height", "TORBENIA Sim Settings"));
                Assert.Equal("192", Ini(sb, @"ProgramData\Teebox Simworks\Showdown Golf\SimParams.ini", "SimScreenWidth", "SimParameters"));
                Assert.Equal("fsglib.dll", Ini(sb, @"ProgramData\Teebox Simworks\Sim Settings\Ion_vDLL\local_torbenia_config.ini", "dllname", "TORBENIATrackMaster"));
                Assert.Contains("<ScreenWidth Value=\"16\" />", File.ReadAllText(sb.File_(@"ProgramData\Teebox Simworks\Showdown Golf\SimSettings.xml")));
                string reg = File.ReadAllText(sb.File_(@"TORBENIA\Custom\N405B\N405B.reg"));
                // The saved adjustments are the typed positions with their sign flipped: posX 3
                // becomes AdjustX -3, and posY 4 becomes AdjustY -4.
                Assert.Contains("\"AdjustX\"=\"-3\"", reg);
                Assert.Contains("\"AdjustY\"=\"-4\"", reg);
                string values = File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("HOME"), ".mono/registry/CurrentUser/software/teebox simworks/dsp/values.xml"));
                Assert.Contains("-4", values);
                Assert.Contains("frame_spacing: 3.5", File.ReadAllText(sb.File_(@"TORBENIA\Custom\N405B\N405B.yaml")));
                // save_tracking keeps the typed frame spacing of 3.5 next to the image size of
                // 192×108.
                Assert.Equal("1|DSP|DSP 2.5|Gen 2, Black|3.5|192|108", sb.Sql("saveDB.db", "select ID,TrackType,Interface,TrackSys,FrameSpacing,ImageWidth,ImageHeight from save_tracking"));
                Assert.Equal("1", sb.Sql("saveDB.db", "select ID_CurrentTracksSave from SaveRefSheet"));
            }
        }

        [Fact]
        public void FirstTrackingApplyKeepsTheCustomPathBesideTheAdjustment()
        {
            using (var sb = New())
            {
                // There is no sim Apply first, yet the tracking Apply still writes SizeName into
                // the .reg file and the registry.
                Form1 f = Choose(sb, "Pro", "S405", "B");
                f.C<TextBox>("text_posX").Text = "3";
                f.Press("applyButtonTracks");
                string reg = File.ReadAllText(sb.File_(@"TORBENIA\Custom\N405B\N405B.reg"));
                Assert.Contains("\"AdjustX\"=\"-3\"", reg);
                Assert.Contains("\"SizeName\"=\"S405B\"", reg);
                Assert.Contains("S405B", File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("HOME"), ".mono/registry/CurrentUser/software/teebox simworks/dsp/values.xml")));
            }
        }

        [Fact]
        public void LinescanApplyAsksForCalibrationCancelLeavesOkCalibrates()
        {
            using (var sb = New())
            {
                Form1 f = Choose(sb, "Sport", "S105", "A");
                Assert.Equal("Linescan", f.Current().cData.trackType);
                // Cancel on the calibration prompt leaves the copied MSLS file untouched, with
                // user "demo".
                string text = FormAccess.Answer(DialogResult.Cancel, () => f.Press("applyButtonTracks"));
                Assert.Contains("line scan calibration", text);
                Assert.Equal("demo", Ini(sb, MSLS, "user name", "SYSTEM SETUP"));

                // OK runs the calibration: the user becomes tech1, MS_Data gains row 1, and the
                // boxes take the image size 120×98 and frame spacing 2.75. No save_tracking row is
                // written.
                FormAccess.Answer(DialogResult.OK, () => f.Press("applyButtonTracks"));
                Assert.Equal("tech1", Ini(sb, MSLS, "user name", "SYSTEM SETUP"));
                Assert.Equal("1|118.5|96.2|2.75|120|98", sb.Sql("saveDB.db", "select ID,LS_Width,LS_Height,LS_FrameSpacing,ScreenWidth,ScreenHeight from MS_Data"));
                Assert.Equal("1", sb.Sql("saveDB.db", "select ID_CurrentCalFile from SaveRefSheet"));
                Assert.Equal(new[] { "120", "98", "2.75" }, new[] { f.C<TextBox>("TextImageW").Text, f.C<TextBox>("TextImageH").Text, f.C<TextBox>("TextFrameSpacing").Text });
                Assert.Equal("0", sb.Sql("saveDB.db", "select count(*) from save_tracking"));
            }
        }

        [Fact]
        public void Gen3ApplyCalibratesTheG3Ini()
        {
            using (var sb = New())
            {
                // Version Gen3 turns the track type into Gen3 Linescan, so calibration writes the
                // G3LS file and leaves MSLS alone.
                Form1 f = Choose(sb, "Pro", "S405", "A", "Gen3");
                Assert.Equal("Gen3 Linescan", f.Current().cData.trackType);
                string text = FormAccess.Answer(DialogResult.OK, () => f.Press("applyButtonTracks"));
                Assert.Contains("Gen 3 Linescan calibration", text);
                Assert.Equal("tech1", Ini(sb, G3LS, "user name", "SYSTEM SETUP"));
                Assert.Equal("demo", Ini(sb, MSLS, "user name", "SYSTEM SETUP"));
                Assert.Equal("118.5|98", sb.Sql("saveDB.db", "select LS_Width,ScreenHeight from MS_Data"));
            }
        }

        [Fact]
        public void CalibratedGen3KeepsItsCalibrationAtTheNextStart()
        {
            using (var sb = New())
            {
                Form1 f = Choose(sb, "Pro", "S405", "A", "Gen3");
                f.Press("applyButtonSim");
                FormAccess.Answer(DialogResult.OK, () => f.Press("applyButtonTracks"));
                // After a restart with no new calibration, the tracking Apply still writes the
                // stored 118.5×96.2 and a screen spacing of 14.5.
                f = sb.Start();
                f.Press("applyButtonTracks");
                Assert.Equal("118.5|96.2|14.5", string.Join("|", new[] { "Tracking Width", "Tracking Height", "Screen Spacing" }.Select(k => Ini(sb, SimSettings, k, "TORBENIA Sim Settings"))));
            }
        }

        [Fact]
        public void CalibrateButtonRunsCalibrationAndStoresIt()
        {
            using (var sb = New())
            {
                Form1 f = Choose(sb, "Sport", "S105", "A");
                // The calibrate button runs the calibration with no prompt, so no Answer is
                // needed.
                f.Press("LSCalButton");
                Assert.True(f.C<Button>("LSCalButton").Visible);
                Assert.Equal("tech1", Ini(sb, MSLS, "user name", "SYSTEM SETUP"));
                Assert.Equal("118.5|96.2|2.75", sb.Sql("saveDB.db", "select LS_Width,LS_Height,LS_FrameSpacing from MS_Data"));
                Assert.Equal("98", f.C<TextBox>("TextImageH").Text);
            }
        }

        [Fact]
        public void StoredCalibrationFillsBoxesAndTrackingFiles()
        {
            using (var sb = New(false))
            {
                Calibrated(sb, "99");
                // Start-up reads the calibration INI into MS_Data and the boxes.
                sb.Start();
                Form1 f = Choose(sb, "Sport", "S105", "A");
                Assert.Equal("130.04|100.96|2.6|126|99", sb.Sql("saveDB.db", "select LS_Width,LS_Height,LS_FrameSpacing,ScreenWidth,ScreenHeight from MS_Data"));
                Assert.Equal(new[] { "126", "99", "2.6" }, new[] { f.C<TextBox>("TextImageW").Text, f.C<TextBox>("TextImageH").Text, f.C<TextBox>("TextFrameSpacing").Text });
                f.Press("applyButtonTracks");
                // Values are written with one decimal: 130.04 becomes 130.0, 100.96 becomes 101.0
                // and 12.25 becomes 12.2.
                Assert.Equal("130.0", Ini(sb, SimSettings, "Tracking Width", "TORBENIA Sim Settings"));
                Assert.Equal("101.0", Ini(sb, SimSettings, "Tracking Height", "TORBENIA Sim Settings"));
                Assert.Equal("12.2", Ini(sb, SimSettings, "Screen Spacing", "TORBENIA Sim Settings"));
                Assert.Equal("2.6", Ini(sb, SimSettings, "Frame Spacing", "Tracking"));
                // A linescan tracking apply also switches the tracking DLL.
                Assert.Equal("fsglibLinescan.dll", Ini(sb, @"ProgramData\Teebox Simworks\Sim Settings\Ion_vDLL\local_torbenia_config.ini", "dllname", "TORBENIATrackMaster"));
                Assert.Equal("1", sb.Sql("saveDB.db", "select count(*) from save_tracking"));
            }
        }

        [Fact]
        public void CancelPutsTrackingFieldsBackToTheSave()
        {
            using (var sb = New())
            {
                Form1 f = Choose(sb, "Pro", "S405", "A");
                f.C<TextBox>("TextFrameSpacing").Text = "3.5";
                f.C<TextBox>("text_posX").Text = "2";
                // This apply becomes the save that Cancel restores.
                f.Press("applyButtonTracks");
                f.C<TextBox>("TextFrameSpacing").Text = "2.0";
                f.C<TextBox>("text_posX").Text = "9";
                f.C<TextBox>("TextImageW").Text = "150";
                f.Pick("CBoxTrackSys", "Gen 2, Silver");
                f.Press("cancelButtonTracks");
                Assert.Equal("3.5", f.C<TextBox>("TextFrameSpacing").Text);
                // The image width returns to the seeded value for S405 size A, 168, not the typed
                // 150.
                Assert.Equal("168", f.C<TextBox>("TextImageW").Text);
                Assert.Equal("Gen 2, Black", f.C<ComboBox>("CBoxTrackSys").Text);
                Assert.Equal("2", f.C<TextBox>("text_posX").Text);
                // After Cancel, the current choice matches the saved one for the tracks part.
                Assert.True(f.Current().compare(f.Saved(), "tracks"));
            }
        }

        [Fact]
        public void LinescanLocksBoxesAndZeroImageHeightDisablesSimApply()
        {
            using (var sb = New(false))
            {
                // A calibrated image height of 0 is written before Start.
                Calibrated(sb, "0");
                sb.Start();
                Form1 f = Choose(sb, "Sport", "S105", "A");
                Assert.False(f.C<ComboBox>("CBoxInterface").Enabled);
                Assert.False(f.C<ComboBox>("CBoxTrackSys").Enabled);
                Assert.False(f.C<TextBox>("TextImageH").Enabled);
                Assert.False(f.C<TextBox>("TextFrameSpacing").Enabled);
                // The image width box shows 0 rather than the INI's 126.
                Assert.Equal("0", f.C<TextBox>("TextImageW").Text);
                // A linescan type locks the interface, system and image boxes, and the zero height
                // disables the sim Apply.
                Assert.False(f.C<Button>("applyButtonSim").Enabled);

                // Switching back to DSP unlocks the boxes and enables the sim Apply again.
                f.Pick("CBoxTrackType", "DSP");
                Assert.True(f.C<ComboBox>("CBoxInterface").Enabled);
                Assert.True(f.C<TextBox>("TextImageH").Enabled);
                Assert.True(f.C<Button>("applyButtonSim").Enabled);
            }
        }
    }
}
