/*
 * Drives Form1 end to end inside a Sandbox. The tests cover editing other INI files, restoring old
 * sim and linescan calibration saves recorded in saveDB.db, and adding, hiding and showing
 * tech-support notes. Each test reaches controls by name through C, Press, Pick, Call and Get.
 * Each then checks both what the form shows and the file or database row behind it.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Systool3.Tests
{
    public class FilesSavesNotesTests
    {
        /// <summary>
        /// These paths are relative to the sandbox and are resolved through sb.File_. Measured is
        /// the file the calibration run reads its values from.
        /// </summary>
        const string SimParams = @"ProgramData\Teebox Simworks\Showdown Golf\SimParams.ini";
        const string MSLS = @"ProgramData\Teebox Simworks\Linescan\MSLS_calibration.ini";
        const string Measured = @"Program Files\Teebox Simworks\Linescan\measured.ini";


        /// <summary>
        /// Selecting the Pro radio button before the combo boxes lets the model and size be picked.
        /// </summary>
        static void ChooseSim(Form1 f, string model, string size)
        {
            f.C<RadioButton>("Sim_Pro_RB").Checked = true;
            f.Pick("Sim_Model_CB", model);
            f.Pick("Sim_Size_CB", size);
        }

        [Fact]
        public void OtherFilesApplyWritesCancelRestoresQuitAsks()
        {
            using (var sb = new Sandbox())
            {
                Form1 f = sb.Form;
                ChooseSim(f, "S405", "B"); // Apply ends in SavetoJSON, which needs a chosen version (defaultResults)
                RichTextBox box = f.C<RichTextBox>("richTextBox1");
                box.Text = "typed before choosing a file";
                // With no file chosen, Apply is expected not to mark the box as changed. Picking a
                // file then replaces the typed text with the file's contents.
                f.Press("applyButtonOtherFile");
                Assert.False(f.Get<bool>("probablyChanged"));
                f.Pick("CBoxIniEdit", "SimParams.ini");
                Assert.Contains("SimScreenHeight=114", box.Text);

                box.Text = box.Text.Replace("SimScreenHeight=114", "SimScreenHeight=120");
                // Apply writes the edited box text back into SimParams.ini.
                f.Press("applyButtonOtherFile");
                Assert.Contains("SimScreenHeight=120", File.ReadAllText(sb.File_(SimParams)));

                box.Text = box.Text.Replace("SimScreenWidth=168", "SimScreenWidth=999");
                // The width edit has not been applied, so quitting asks about unsaved changes.
                // Answer replies No and returns the prompt text, and the test goes on with the
                // same form.
                string asked = FormAccess.Answer(DialogResult.No, () => f.Press("quitButton5"));
                Assert.Contains("Unsaved changes", asked);
                // Cancel reloads the box from the file. The unapplied width edit is lost, while
                // the applied height of 120 stays.
                f.Press("cancelButtonOtherFile");
                Assert.Contains("SimScreenWidth=168", box.Text);
                Assert.Contains("SimScreenHeight=120", box.Text);
                Assert.Contains("SimScreenWidth=168", File.ReadAllText(sb.File_(SimParams)));
                Assert.False(f.Get<bool>("probablyChanged"));
            }
        }

        [Fact]
        public void OldSimSaveComesBackAsCurrent()
        {
            using (var sb = new Sandbox())
            {
                Form1 f = sb.Form;
                ChooseSim(f, "S405", "B");
                // Two applies create sim saves 1 and 2. The list shows the newest first, so "2 - "
                // is at index 0 and index 1 is the S405/B save.
                f.Press("applyButtonSim");
                ChooseSim(f, "S425", "A");
                f.Press("applyButtonSim");

                ComboBox saves = f.C<ComboBox>("CBoxOldSavesSim");
                Assert.Equal(2, saves.Items.Count);
                Assert.StartsWith("2 - ", (string)saves.Items[0]);
                saves.SelectedIndex = 1;
                f.Press("buttonOldSavesSim");

                Assert.Equal("S405", f.C<ComboBox>("Sim_Model_CB").Text);
                Assert.Equal("S405", f.Current().cData.modelPos);
                Assert.Equal("1", f.C<Label>("labelSimSaveID").Text);
                // Restoring also moves the current-save pointer in SaveRefSheet to ID 1.
                Assert.Equal("1", sb.Sql("saveDB.db", "SELECT ID_CurrentSimSave FROM SaveRefSheet"));
                // Starting again from the same sandbox checks that the restored choice survives a
                // restart.
                f = sb.Start();
                Assert.Equal("S405|B", f.C<ComboBox>("Sim_Model_CB").Text + "|" + f.C<ComboBox>("Sim_Size_CB").Text);
            }
        }

        [Fact]
        public void OldCalibrationIsWrittenBackIntoTheIni()
        {
            using (var sb = new Sandbox())
            {
                Form1 f = sb.Form;
                Button calibrate = f.C<Button>("LSCalButton");
                // The first run calibrates with frame spacing 2.75. measured.ini is then edited so
                // that the second run writes 3.1, which leaves two calibration saves.
                f.Call("LSCalButton_Click", calibrate, EventArgs.Empty);
                File.WriteAllText(sb.File_(Measured), File.ReadAllText(sb.File_(Measured)).Replace("frame spacing=2.75", "frame spacing=3.1"));
                f.Call("LSCalButton_Click", calibrate, EventArgs.Empty);
                Assert.Equal("3.1", new IniFile(sb.File_(MSLS)).Read("frame spacing", "CALIBRATION"));

                ComboBox cals = f.C<ComboBox>("CBoxLSSaves");
                Assert.Equal(2, cals.Items.Count);
                // Index 1 is the older save, the one holding 2.75. Restoring it writes that value
                // back into the INI and the text box.
                cals.SelectedIndex = 1;
                f.Press("buttonOldSaveslinescanCal");

                Assert.Equal("2.75", new IniFile(sb.File_(MSLS)).Read("frame spacing", "CALIBRATION"));
                Assert.Equal("2.75", f.C<TextBox>("TextFrameSpacing").Text);
                Assert.Equal("1", f.C<Label>("labelCamID").Text);
                Assert.Equal("1", sb.Sql("saveDB.db", "SELECT ID_CurrentCalFile FROM SaveRefSheet"));
            }
        }

        [Fact]
        public void NotesAreAddedClearedHiddenAndUnhidden()
        {
            using (var sb = new Sandbox())
            {
                Form1 f = sb.Form;
                // The sim server is needed for the unlock login, which answers in the background,
                // so the test waits until the unlock button is disabled.
                using (new SimServer(sb.Dir))
                {
                    f.C<TextBox>("textBoxTSInitials").Text = "tech1";
                    f.C<TextBox>("textBox_Access").Text = "putt4birdie";
                    f.Press("button_Unlock");
                    FormAccess.WaitFor(() => !f.C<Button>("button_Unlock").Enabled);

                    RichTextBox entry = f.C<RichTextBox>("richTextBox3"), history = f.C<RichTextBox>("richTextBox4");
                    entry.Text = "replaced projector bulb";
                    f.Press("addEntryButton");
                    Assert.Equal("", entry.Text);
                    // A new note appears as "<id>- <timestamp> - <text>" on the first history
                    // line.
                    Assert.Matches(@"^1- .+ - replaced projector bulb$", history.Lines[0]);

                    entry.Text = "draft";
                    f.Press("clearEntryButton");
                    Assert.Equal("", entry.Text);

                    f.C<TextBox>("textBoxTargetComment").Text = "1";
                    f.Press("hideEntryButton");
                    // Hiding note 1 shows the name of the technician returned at login in place of
                    // the text and stores that name in HiddenBy.
                    Assert.Equal("1- Comment hidden by Terry Tee", history.Lines[0]);
                    Assert.Equal("Terry Tee", sb.Sql("saveDB.db", "SELECT HiddenBy FROM TechSupportNotes WHERE ID = 1"));

                    f.Press("unhideEntryButton");
                    Assert.EndsWith("replaced projector bulb", history.Lines[0]);
                }
            }
        }

        [Fact]
        public void StoredNotesShowAtStartAndUnknownIdHidesNothing()
        {
            // The note is inserted before Start so that the form finds it while loading.
            using (var sb = new Sandbox(false))
            {
                sb.Sql("saveDB.db", "INSERT INTO TechSupportNotes (Content) VALUES ('01/02/2026 10:00:00 - cleaned sensor')");
                Form1 f = sb.Start();
                RichTextBox history = f.C<RichTextBox>("richTextBox4");
                Assert.Equal("1- 01/02/2026 10:00:00 - cleaned sensor", history.Lines[0]);

                // An empty ID and an ID with no note ("9") are both expected to change nothing
                // when hiding or unhiding.
                foreach (string id in new[] { "", "9" })
                {
                    f.C<TextBox>("textBoxTargetComment").Text = id;
                    f.Press("hideEntryButton");
                    f.Press("unhideEntryButton");
                }
                Assert.Equal("1- 01/02/2026 10:00:00 - cleaned sensor", history.Lines[0]);
            }
        }
    }
}
