/*
 * Exercises the ion-camera tab of a Form1 hosted in a Sandbox, asserting on control state, the
 * current save data, INI and XML files under the sandbox, and rows in saveDB.db. Each fact builds
 * its own Sandbox in a using block and calls Pro first, so every test starts from the same
 * simulator and the ion tab. From there the small static helpers look controls up by name and set
 * or read them. Apply presses are checked three ways: by a loopback TcpListener that receives the
 * sync line, by file contents read back through Read, and by row counts from Rows.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Xunit;

namespace Systool3.Tests
{
    public class IonTests
    {
        /// <summary>
        /// Paths are relative to the sandbox and are resolved through sb.File_ by Read and Edit.
        /// ApplyWritesTheFilesSaveRowAndPing builds its XML path from SimParams by replacing the
        /// "Params.ini" suffix, so renaming this file also moves that check.
        /// </summary>
        const string SimParams = "ProgramData/Teebox Simworks/Showdown Golf/SimParams.ini";
        const string SimSettings = "ProgramData/Teebox Simworks/Sim Settings/torbenia_sim_settings.ini";
        const string FsGolf = "Users/tech/AppData/LocalLow/Full Swing/FS Golf/FSGolf_config.ini";


        // Pro S405 A: ion 2.5, offset 21, tee-to-screen 132, putting All.
        static Form1 Pro(Sandbox sb)
        {
            Form1 f = sb.Form;
            f.C<RadioButton>("Sim_Pro_RB").Checked = true;
            f.Pick("Sim_Model_CB", "S405");
            f.Pick("Sim_Size_CB", "A");
            // Selecting the tab that holds radio_ion3 matters because Shown reads Visible, and
            // controls on a tab page that is not selected report false.
            Tab(f, "radio_ion3");
            return f;
        }
        static void Tab(Form1 f, string control)
        {
            // Walks up the Parent chain to the enclosing TabPage. A control that sits on no tab
            // page ends with page null, and the loop then throws a NullReferenceException.
            Control page = f.C<Control>(control);
            while (!(page is TabPage)) page = page.Parent;
            f.C<TabControl>("TabControl_Main").SelectedTab = (TabPage)page;
            // Pumps the message queue so the tab switch and any layout changes have taken effect
            // before a test reads Visible or Enabled.
            Application.DoEvents();
        }
        static void Check(Form1 f, params string[] radios) { foreach (string r in radios) f.C<RadioButton>(r).Checked = true; }
        static void Type(Form1 f, string box, string text) => f.C<TextBox>(box).Text = text;
        static string Text(Form1 f, string box) => f.C<TextBox>(box).Text;
        static string Offset(Form1 f) => f.C<TextBox>("TextClineOffset").Text;
        static bool Is(Form1 f, string radio) => f.C<RadioButton>(radio).Checked;
        static bool Shown(Form1 f, string control) => f.C<Control>(control).Visible;
        static void Tick(Form1 f, string box) => f.C<CheckBox>(box).Checked = true;
        static bool Ticked(Form1 f, string box) => f.C<CheckBox>(box).Checked;
        /// <summary>
        /// Reads cData from the form's current, unsaved state rather than from the last save, so
        /// its values change as soon as a control changes.
        /// </summary>
        static SaveData D(Form1 f) => f.Current().cData;
        static string Read(Sandbox sb, string file) => File.ReadAllText(sb.File_(file));
        /// <summary>
        /// Rewrites the whole file, replacing every occurrence of from. If from is absent the file
        /// stays as it was, and only a later assertion reveals that.
        /// </summary>
        static void Edit(Sandbox sb, string file, string from, string to) => File.WriteAllText(sb.File_(file), Read(sb, file).Replace(from, to));
        /// <summary>
        /// Yields the sim, tracking and ion save counts joined by '|', in that order; for example,
        /// "0|0|0" means no save row in any of the three tables.
        /// </summary>
        static string Rows(Sandbox sb) => sb.Sql("saveDB.db", "SELECT (SELECT COUNT(*) FROM save_sim), (SELECT COUNT(*) FROM save_tracking), (SELECT COUNT(*) FROM save_ion)");

        [Fact]
        public void VersionRadiosSetOffsetTemplatesAndIonPage()
        {
            using (var sb = new Sandbox())
            {
                Form1 f = Pro(sb);
                Check(f, "radio_ion1");
                Assert.Equal("ION1", D(f).ionVersion);
                Assert.True(Shown(f, "IonTemplatePanel"));
                Check(f, "radio_ion3");
                // Version 3 changes the centerline offset to 26 and hides the template panel,
                // which version 1 had shown.
                Assert.Equal(("ION3", "26", false), (D(f).ionVersion, Offset(f), Shown(f, "IonTemplatePanel")));
                Check(f, "radio_ionNone");
                // With no ion version the offset falls back to 21, the Pro default, and the camera
                // group is disabled.
                Assert.Equal(("NONE", "21", false), (D(f).ionVersion, Offset(f), f.C<Control>("gBox_IonCamera").Enabled));
                // Switches to the main tab because mainButton2 lives there, and Shown needs its
                // page selected to report a true visibility.
                Tab(f, "mainButton1");
                Assert.False(Shown(f, "mainButton2"));
                Check(f, "radio_ion3");
                Assert.Equal((true, false, true), (Shown(f, "mainButton2"), Shown(f, "mainButton3"), f.C<Control>("gBox_IonCamera").Enabled));
            }
        }

        [Fact]
        public void OrientationSetsOffsetCentermountAndSides()
        {
            using (var sb = new Sandbox())
            {
                Form1 f = Pro(sb);
                Check(f, "radio_ion3", "Radio_Center");
                // Center orientation forces the offset to "0.0" and ticks the centermount box.
                Assert.Equal(("0.0", true, "center"), (Offset(f), Ticked(f, "Sim_Centermount_ChBx"), D(f).ionOrientation));
                Check(f, "Radio_Single");
                // Single without a side selected restores the version 3 offset, unticks
                // centermount and records the side as unknown.
                Assert.Equal(("26", false, "single_unknown"), (Offset(f), Ticked(f, "Sim_Centermount_ChBx"), D(f).ionOrientation));
                Assert.True(Shown(f, "RL_Panel"));
                Check(f, "Radio_Left");
                Assert.Equal("single_left", D(f).ionOrientation);
                // The offset text drives the orientation radios in reverse: typing 0 selects
                // Center, and a nonzero value such as 30 selects Dual.
                Type(f, "TextClineOffset", "0");
                Assert.True(Is(f, "Radio_Center"));
                Type(f, "TextClineOffset", "30");
                Assert.Equal(("30", true, "dual"), (Offset(f), Is(f, "Radio_Dual"), D(f).ionOrientation));
            }
        }

        [Fact]
        public void PuttingShowsDescriptionAndAutoDistance()
        {
            using (var sb = new Sandbox())
            {
                Form1 f = Pro(sb);
                f.Pick("CBoxPutting", "Short");
                Type(f, "text_Autodistance", "8");
                // The combo text lands both in ionPutt on the current state and in puttingPos in
                // cData, and the auto distance is kept as the string "8".
                Assert.Equal(("Short", "Short", "8"), (f.Current().ionPutt, D(f).puttingPos, D(f).puttingAmt));
                Assert.StartsWith("All putts within", f.C<Label>("labelIonPuttingDesc").Text);
                f.Pick("CBoxPutting", "Off");
                Assert.StartsWith("No putts", f.C<Label>("labelIonPuttingDesc").Text);
            }
        }

        [Fact]
        public void CameraCatalystPromptAndFsCore()
        {
            using (var sb = new Sandbox())
            {
                Form1 f = Pro(sb);
                Check(f, "ionDisableRadioButton");
                Assert.False(D(f).ionEnabled);
                // Enabling the catalyst writes the FsGolf file at once, with no Apply press
                // needed.
                Check(f, "cataEnableRadioButton");
                Assert.Contains("SwingCatalystEnabled=1", Read(sb, FsGolf));
                Tick(f, "cataCheckBox");
                Assert.True(D(f).cataCheckerEnabled);
                Check(f, "cataDisableRadioButton");
                Assert.Contains("SwingCatalystEnabled=0", Read(sb, FsGolf));
                // Disabling the catalyst also clears the checker box.
                Assert.False(Ticked(f, "cataCheckBox"));
                // While the catalyst is disabled, ticking the checker is undone, and neither the
                // box nor cData keeps the value.
                Tick(f, "cataCheckBox");
                Assert.False(Ticked(f, "cataCheckBox") || D(f).cataCheckerEnabled);
                Tick(f, "simParams_FScore_ChBx");
                Assert.True(D(f).useFsCore);
            }
        }

        [Fact]
        public void ApplyWritesTheFilesSaveRowAndPing()
        {
            using (var sb = new Sandbox())
            {
                Form1 f = Pro(sb);
                Check(f, "radio_ion3", "Radio_Dual");
                Type(f, "TextClineOffset", "30");
                Type(f, "TextTee2Screen", "120");
                f.Pick("CBoxPutting", "Short");
                Type(f, "text_Autodistance", "8");
                Check(f, "cataEnableRadioButton");
                Tick(f, "simParams_FScore_ChBx");
                // The listener must already be listening before Apply is pressed. AcceptTcpClient
                // then blocks until the form connects, and ReadToEnd waits for the form to close
                // the stream, so a form that never sends would hang this test.
                var listener = new TcpListener(IPAddress.Loopback, 12214);
                listener.Start();
                try { f.Press("applyButtonIon"); using (TcpClient c = listener.AcceptTcpClient()) Assert.Equal("Systool 3|fsgsyncconfigfiles||\n", new StreamReader(c.GetStream()).ReadToEnd()); }
                finally { listener.Stop(); }
                // The lines in SimParams must appear in exactly this order, separated by "\n".
                Assert.Contains("SimDistanceToHittingArea=120\nSimCenterlineOffset=30\nShotDetector=TORBENIA_INPUT_MONITOR", Read(sb, SimParams));
                // The (.|\n)* part lets any number of lines sit between the putting line and the
                // catalyst line.
                Assert.Matches("Centerline Offset=30\nIon Enabled=True\nPutting=Short(.|\n)*SwingCatalyst=True", Read(sb, SimSettings));
                Assert.Contains("SwingCatalystEnabled=1", Read(sb, FsGolf));
                Assert.Contains("<IonOffset Value=\"2.5\" />", Read(sb, SimParams.Replace("Params.ini", "Settings.xml")));
                // Checks only the tail of the row, so the leading ID and name columns can take any
                // value.
                Assert.EndsWith("|ION3|120|102|30|True|False|True|dual|Short|8", sb.Sql("saveDB.db", "SELECT * FROM save_ion"));
                // The first ion save becomes row 1, and SaveRefSheet points at it.
                Assert.Equal("1", sb.Sql("saveDB.db", "SELECT ID_CurrentIonSave FROM SaveRefSheet"));
                // The saved-data path is stored with backslashes, which are changed to forward
                // slashes before reading. The offset is serialized as the number 30.0.
                Assert.Contains("\"IonOffset\": 30.0", File.ReadAllText(f.fsToolBoxSavedData.Replace('\\', '/')));
            }
        }

        [Fact]
        public void SingleWithNoSideWarnsApplyButStopsApplyAll()
        {
            using (var sb = new Sandbox())
            {
                Form1 f = Pro(sb);
                Check(f, "Radio_Single");
                // FormAccess.Answer returns the text of the dialog it dismisses. Here Apply All
                // warns and then writes no row to any of the three tables.
                Assert.Contains("left or right", FormAccess.Answer(DialogResult.OK, () => f.Press("buttonApplyAll")));
                Assert.Equal("0|0|0", Rows(sb));
                // The ion Apply shows the same warning, but unlike Apply All it still saves,
                // keeping the unknown side.
                Assert.Contains("left or right", FormAccess.Answer(DialogResult.OK, () => f.Press("applyButtonIon")));
                Assert.Equal("single_unknown", sb.Sql("saveDB.db", "SELECT IonOrientation FROM save_ion"));
            }
        }

        [Fact]
        public void CancelPutsTheIonFieldsBackToTheLastSave()
        {
            using (var sb = new Sandbox())
            {
                Form1 f = Pro(sb);
                Check(f, "cataEnableRadioButton");
                // This first Apply creates the saved state that Cancel must return to, with the
                // catalyst enabled.
                f.Press("applyButtonIon");
                Check(f, "radio_ionNone", "Radio_Center");
                Type(f, "TextTee2Screen", "111");
                f.Pick("CBoxPutting", "Off");
                Check(f, "cataDisableRadioButton");
                f.C<CheckBox>("simParams_FScore_ChBx").Checked = true;
                f.Press("cancelButtonIon");
                Assert.False(f.C<CheckBox>("simParams_FScore_ChBx").Checked);
                // Cancel restores the Pro defaults that were in place when Apply ran: version 2.5,
                // dual, offset 21, tee-to-screen 132, putting All.
                Assert.Equal((true, true, "21", "132", "All", true), (Is(f, "radio_ion25"), Is(f, "Radio_Dual"),
                    Offset(f), Text(f, "TextTee2Screen"), f.C<ComboBox>("CBoxPutting").Text, Is(f, "cataEnableRadioButton")));
                // After Cancel, the current state must equal the last save in every ion field.
                Assert.True(f.Current().compare(f.Saved(), "ion"));
            }
        }

        [Fact]
        public void ApplyAllSavesEveryTabOnceWhenSomethingChanged()
        {
            using (var sb = new Sandbox())
            {
                Form1 f = Pro(sb);
                f.Press("buttonApplyAll");
                // The first press saves one row per table. The second press finds nothing changed
                // and adds none, so each count stays at 1.
                f.Press("buttonApplyAll");
                Assert.Equal("1|1|1", Rows(sb));
                f.Pick("CBoxComputer", "Performance Tower");
                // Changing a field on each of the three tabs makes the next Apply All add exactly
                // one row to every table.
                Type(f, "TextFrameSpacing", "3.0");
                Type(f, "TextTee2Screen", "125");
                f.Press("buttonApplyAll");
                Assert.Equal("2|2|2", Rows(sb));
                Assert.Contains("SimDistanceToHittingArea=125", Read(sb, SimParams));
            }
        }

        [Fact]
        public void ResyncRestoresSimAndRewritesFilesWithoutRows()
        {
            using (var sb = new Sandbox())
            {
                Form1 f = Pro(sb);
                f.Pick("CBoxComputer", "Standard Tower");
                f.Press("buttonApplyAll");
                f.Pick("CBoxComputer", "Performance Tower");
                // Both the combo and the file are changed away from the saved values, so Resync
                // has to restore each of them.
                Edit(sb, SimParams, "Area=132", "Area=999");
                f.Press("buttonResync");
                Assert.Equal("Standard Tower", f.C<ComboBox>("CBoxComputer").Text);
                Assert.Contains("SimDistanceToHittingArea=132", Read(sb, SimParams));
                // Resync adds no save rows; the counts stay at one per table from the single Apply
                // All.
                Assert.Equal("1|1|1", Rows(sb));
                Assert.Equal(Color.Red, f.C<Label>("saveApplied5").ForeColor);
            }
        }

        [Fact]
        public void GrabLocalInfoReadsTheInisBack()
        {
            using (var sb = new Sandbox())
            {
                Form1 f = Pro(sb);
                Edit(sb, SimParams, "Area=132", "Area=140");
                // Replaces every "=False" in the file, not only the catalyst keys.
                Edit(sb, SimSettings, "=False", "=True");
                f.Press("buttonGrabLocalInfo");
                Assert.Equal("140", Text(f, "TextTee2Screen"));
                Assert.True(Is(f, "cataEnableRadioButton") && Ticked(f, "cataCheckBox"));
                Assert.Equal(Color.Red, f.C<Label>("saveApplied6").ForeColor);
                // Grabbing marks the tab as changed in red and starts the fade timer.
                Assert.True(f.Get<Timer>("FadeSaveChanges").Enabled);
            }
        }

        [Fact]
        public void HideShowTemplatesWithFallbackImages()
        {
            using (var sb = new Sandbox())
            {
                Form1 f = Pro(sb);
                // Version 1 is chosen so that the template panel, and with it the six picture
                // boxes, is in use.
                Check(f, "radio_ion1");
                string[] boxes = { "ISC_Left", "ISC_Mid", "ISC_Right", "Ion_Left", "Ion_Mid", "Ion_Right" };
                f.Press("hideShowTemplatesButton");
                foreach (string box in boxes) Assert.Null(f.C<PictureBox>(box).Image);
                Assert.Equal("Show", f.C<Button>("hideShowTemplatesButton").Text);
                File.Delete(sb.File_("TORBENIA/Templates/Ion_Mid.png"));
                // Ion_Mid.png is removed and a 5-by-3 error.png is written, so a width of 5 shows
                // that the fallback image was loaded.
                using (var error = new Bitmap(5, 3)) error.Save(sb.File_("TORBENIA/Images/error.png"), ImageFormat.Png);
                f.Press("hideShowTemplatesButton");
                foreach (string box in boxes) Assert.NotNull(f.C<PictureBox>(box).Image);
                Assert.Equal(5, f.C<PictureBox>("Ion_Mid").Image.Width);
                Assert.Equal("Hide", f.C<Button>("hideShowTemplatesButton").Text);
                File.Delete(sb.File_("TORBENIA/Images/error.png"));
                // Even with both files gone, a hide-and-show cycle still leaves Ion_Mid with an
                // image.
                f.Press("hideShowTemplatesButton");
                f.Press("hideShowTemplatesButton");
                Assert.NotNull(f.C<PictureBox>("Ion_Mid").Image);
            }
        }
    }
}
