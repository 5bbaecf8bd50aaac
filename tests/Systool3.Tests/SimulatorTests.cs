/*
 * Drives the simulator tab as a user would. Each test builds an unstarted Sandbox, optionally
 * seeds files, saveDB rows or the registry, then starts the form and picks product line, model,
 * size and hardware. It then presses Apply or Cancel and checks controls, the current and saved
 * choices, the INI, XML, YAML and .reg files under the sandbox drive, saveDB rows and the
 * saved-data JSON. Tests that call Start a second time check what a fresh form reads back from
 * what the first one saved. Expected numbers come from the seeded SimDB and the copied drive tree.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Systool3.Tests
{
    public class SimulatorTests
    {
        /// <summary>
        /// The path is relative to the sandbox drive and becomes a real path through File_.
        /// </summary>
        const string Ini1 = @"ProgramData\Teebox Simworks\Sim Settings\torbenia_sim_settings.ini";
        /// <summary>
        /// N405B is the customer folder the tests expect as custFolderName for Pro S405 size B.
        /// </summary>
        const string Yaml = @"TORBENIA\Custom\N405B\N405B.yaml";

        // An earlier tracking save: the sim tab's Apply writes the YAML only when one exists.
        static void TrackingSaved(Sandbox sb) => sb.Sql("saveDB.db", "INSERT INTO save_tracking (SaveName) VALUES ('t'); UPDATE SaveRefSheet SET ID_CurrentTracksSave = '1'");

        static Form1 Start(Sandbox sb) => sb.Start();

        /// <summary>
        /// Pro must be set before the model is picked because the model list follows the product
        /// line: Pro offers S205, S405 and S425, Legacy only S805 and S825.
        /// </summary>
        static Form1 Choose(Form1 f, string model, string size = null)
        {
            f.C<TabControl>("TabControl_Main").SelectedTab = f.C<TabPage>("tabPage1");
            f.C<RadioButton>("Sim_Pro_RB").Checked = true;
            f.Pick("Sim_Model_CB", model);
            if (size != null) f.Pick("Sim_Size_CB", size);
            return f;
        }

        /// <summary>
        /// Picking Other shows the free-text box, so the computer is stored as "Other - Lab PC".
        /// The projector group is picked before the spec because the spec list depends on the
        /// group.
        /// </summary>
        static void ChooseHardware(Form1 f)
        {
            f.Pick("CBoxComputer", "Other");
            f.C<TextBox>("Sim_Computer_TxBx").Text = "Lab PC";
            f.Pick("CBoxProjGroup", "Lumina");
            f.Pick("CBoxProjSpec", "LX-5200 WUXGA");
        }

        /// <summary>
        /// PictureBox and Label have no PerformClick, so the protected OnClick is invoked directly
        /// and raises Click without any visibility check.
        /// </summary>
        static void Click(Control c) => typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { EventArgs.Empty });
        /// <summary>
        /// Control texts are joined with '|', for example "192|108" for TextImageW and TextImageH.
        /// </summary>
        static string Text(Form1 f, params string[] names) => string.Join("|", names.Select(n => f.C<Control>(n).Text));
        /// <summary>
        /// Every key is read from the same section of one drive file, and the results are joined
        /// with '|'.
        /// </summary>
        static string Ini(Sandbox sb, string file, string section, params string[] keys) => string.Join("|", keys.Select(k => new IniFile(sb.File_(file)).Read(k, section)));
        static string Read(Sandbox sb, string file) => File.ReadAllText(sb.File_(file));
        static string Items(Form1 f, string combo) => string.Join(",", f.C<ComboBox>(combo).Items.Cast<object>());

        [Fact]
        public void ChoosingProductLineModelSizeAndVersionFillsTheTab()
        {
            using (var sb = new Sandbox(false))
            {
                // Choose leaves the size empty here; S405 is picked under Pro.
                Form1 f = Choose(Start(sb), "S405");
                Assert.Equal("S205,S405,S425", Items(f, "Sim_Model_CB"));
                f.C<RadioButton>("Sim_Legacy_RB").Checked = true;
                Assert.Equal("S805,S825", Items(f, "Sim_Model_CB"));
                Choose(f, "S405");
                Assert.Equal("A,B", Items(f, "Sim_Size_CB"));
                f.Pick("Sim_Size_CB", "B");
                // Picking size B offers Infrared and Gen3 and selects Infrared.
                Assert.Equal("Infrared,Gen3|Infrared", Items(f, "CBoxVersion") + "|" + Text(f, "CBoxVersion"));
                // The metric labels are the imperial sizes in metres to two places, for example
                // 17'0" = 17 × 0.3048 = 5.1816, shown as 5.18, and 9'6" = 9.5 × 0.3048 = 2.8956,
                // shown as 2.9.
                Assert.Equal("17'0\" W x 10'0\" H|5.18 m W x 3.05 m H|16'0\" W x 9'6\" H|4.88 m W x 2.9 m H",
                    Text(f, "Sim_OutImperial_Lbl", "Sim_OutMetric_Lbl", "Sim_InsideImperial_Lbl", "Sim_InsideMetric_Lbl"));
                Assert.True(f.C<Label>("Sim_InsideImperial_Lbl").Visible);
                Assert.Equal("Pro S405 size B, infrared DSP tracking, ion 2.5|Pro S405-B", Text(f, "Sim_Description_Lbl", "labelSimGeneral"));
                // Image size, frame spacing, ion height, centreline offset and tee-to-screen are
                // filled from SimDB for Pro S405-B.
                Assert.Equal("192|108|2.5|102|21|144", Text(f, "TextImageW", "TextImageH", "TextFrameSpacing", "TextIonHeight", "TextClineOffset", "TextTee2Screen"));
                Assert.Equal("All|Optivex|OV-450 4K|1 Camera|DSP 2.5|Gen 2, Black|DSP",
                    Text(f, "CBoxPutting", "CBoxProjGroup", "CBoxProjSpec", "CBoxSwingCata", "CBoxInterface", "CBoxTrackSys", "CBoxTrackType"));
                Assert.Equal("N405B|B|Infrared", f.Current().custFolderName + "|" + f.Current().cData.sizePos + "|" + f.Current().cData.versPos);
                // A version ticks its own ion version, which Apply keeps in the saved-data JSON.
                f.Pick("CBoxVersion", "Gen3");
                // Gen3 moves the ion radio to ion 3 and the centreline offset from 21 to 26.
                Assert.Equal("True|26", f.C<RadioButton>("radio_ion3").Checked + "|" + Text(f, "TextClineOffset"));
                f.C<RadioButton>("Sim_Legacy_RB").Checked = true;
                f.Pick("Sim_Model_CB", "S825");
                // Switching to Legacy S825 selects Classic and moves the ion radio back to ion 1.
                Assert.Equal("Classic|True", Text(f, "CBoxVersion") + "|" + f.C<RadioButton>("radio_ion1").Checked);
                f.Pick("CBoxComputer", "Performance Tower");
                Assert.Equal("Performance Tower", Text(f, "labelComputer"));
                f.Press("applyButtonSim");
                // The JSON holds the ion version of the last choice, S825 Classic, rather than the
                // earlier Gen3 pick.
                Assert.Contains("\"IonVersion\": \"ION1\"", File.ReadAllText(f.fsToolBoxSavedData));
            }
        }

        [Fact]
        public void AnOldDspDisablesSportAndProAndApplyWritesTheTorbeniaFileAndAMissingIni()
        {
            using (var sb = new Sandbox(false))
            {
                // An older DSP version file is written before Start; the stock drive reports
                // 2.5.1.
                File.WriteAllText(sb.File_(@"TORBENIA\DSP\version.ini"), "[Version]\nDSPVersion=1.8.4\n");
                TrackingSaved(sb);
                // The settings INI is removed so Apply has to create it; the assert reads Sim
                // Model, Putting and Frame Spacing from the new file.
                File.Delete(sb.File_(Ini1));
                Form1 f = Start(sb);
                Assert.False(f.C<RadioButton>("Sim_Pro_RB").Enabled || f.C<RadioButton>("Sim_Sport_RB").Enabled);
                f.C<RadioButton>("Sim_Legacy_RB").Checked = true;
                f.Pick("Sim_Model_CB", "S805");
                f.Pick("Sim_Size_CB", "A");
                f.Press("applyButtonSim");
                // Legacy S805 size A maps to the customer folder T805A.
                Assert.Contains("size_name=Size805A", Read(sb, @"TORBENIA\Custom\T805A\T805A.torbenia"));
                // The payload path in dsp_config.xml uses forward slashes.
                Assert.Contains("<PayloadPath Value=\"TORBENIA/Tools/Custom/T805A.tar.gz\" />", Read(sb, @"TORBENIA\DSP\dsp_config.xml"));
                Assert.Equal("S805-A|All|2.5", Ini(sb, Ini1, "TORBENIA Sim Settings", "Sim Model", "Putting") + "|" + Ini(sb, Ini1, "Tracking", "Frame Spacing"));
            }
        }

        [Fact]
        public void HardwareBoxesShowTheirExtrasAndRefuseMisfits()
        {
            using (var sb = new Sandbox(false))
            {
                Form1 f = Choose(Start(sb), "S405", "B");
                ChooseHardware(f);
                Assert.True(f.C<TextBox>("Sim_Computer_TxBx").Visible && f.C<Label>("Comp_Other_Lbl").Visible);
                // Only Lumina's two specs are offered once that group is picked.
                Assert.Equal("LX-4000 1080p,LX-5200 WUXGA", Items(f, "CBoxProjSpec"));
                Assert.Equal("Other - Lab PC|LX-5200 WUXGA", f.Current().cData.simComp + "|" + f.Current().cData.simProj2);
                // With group Other, the spec list is disabled and the free-text box fills
                // simProj2, while simProj1 stays "Other".
                f.Pick("CBoxProjGroup", "Other");
                Assert.False(f.C<ComboBox>("CBoxProjSpec").Enabled);
                f.C<TextBox>("textProjOther").Text = "Beamer 9";
                Assert.Equal("Other/Beamer 9", f.Current().cData.simProj1 + "/" + f.Current().cData.simProj2);
                f.Pick("CBoxSwingCata", "2 Cameras");
                Assert.Equal("Side and face-on cameras", Text(f, "labelSCField"));

                // Hub does not fit the DSP track type, so the pick is undone and the box falls
                // back to DSP 2.5.
                f.Pick("CBoxInterface", "Hub");
                Assert.Equal("DSP 2.5", Text(f, "CBoxInterface"));
                // None is refused in the same way: both the box and cData keep "Gen 2, Black".
                f.Pick("CBoxTrackSys", "None");
                Assert.Equal("Gen 2, Black|Gen 2, Black", f.Current().cData.trackSystemType + "|" + Text(f, "CBoxTrackSys"));
                // Picking Linescan sets the interface to Hub and the system to None itself, and
                // then locks both boxes.
                f.Pick("CBoxTrackType", "Linescan");
                Assert.Equal("Hub/None", f.Current().cData.trackInterface + "/" + f.Current().cData.trackSystemType);
                Assert.False(f.C<ComboBox>("CBoxInterface").Enabled || f.C<ComboBox>("CBoxTrackSys").Enabled);
                Assert.Equal("Sports Arena", Text(f, "mainButton1"));
            }
        }

        [Fact]
        public void ApplyWritesTheSimulatorFilesRegistrySaveAndJson()
        {
            using (var sb = new Sandbox(false))
            {
                TrackingSaved(sb);
                Form1 f = Choose(Start(sb), "S405");
                f.Press("applyButtonSim");
                // With no size picked yet, Apply stores no save_sim row.
                Assert.Equal("0", sb.Sql("saveDB.db", "SELECT COUNT(*) FROM save_sim"));
                f.Pick("Sim_Size_CB", "B");
                ChooseHardware(f);
                f.C<TextBox>("TextFrameSpacing").Text = "2.75";
                f.Press("applyButtonSim");
                // Red marks a fresh save; the label then fades to the form's background, which is
                // checked at the end.
                Assert.Equal(System.Drawing.Color.Red, f.C<Label>("label_changesSaved1").ForeColor);

                // For S405-B, tracking height 114 differs from image height 108, while both widths
                // are 192.
                Assert.Equal("S405-B|192|114|192|108", Ini(sb, Ini1, "TORBENIA Sim Settings", "Sim Model", "Tracking Width", "Tracking Height", "Image Width", "Image Height"));
                Assert.Equal("192|114", Ini(sb, @"ProgramData\Teebox Simworks\Showdown Golf\SimParams.ini", "SimParameters", "SimScreenWidth", "SimScreenHeight"));
                Assert.Contains("<ScreenWidth Value=\"16\" />", Read(sb, @"ProgramData\Teebox Simworks\Showdown Golf\SimSettings.xml"));
                Assert.Contains("<fsgonly>True</fsgonly>", Read(sb, @"ProgramData\Visual Sports\gameconsole.vss"));
                Assert.Contains("\"SizeName\"=\"S405B\"", Read(sb, @"TORBENIA\Custom\N405B\N405B.reg"));
                // Under Mono, current-user registry values are kept in this values.xml under HOME.
                Assert.Contains("S405B", File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("HOME"), ".mono/registry/CurrentUser/software/teebox simworks/dsp/values.xml")));
                Assert.Contains("N405B.yaml\" />", Read(sb, @"TORBENIA\DSP\dsp_config.xml"));
                Assert.Contains("<SizeName Value=\"S405B\" />", Read(sb, @"TORBENIA\DSP\dsp_config.xml"));
                // The typed frame spacing of 2.75 reaches the customer YAML.
                Assert.Contains("frame_spacing: 2.75", Read(sb, Yaml));
                // CompPos stores the combined computer text "Other - Lab PC", not just the combo
                // item.
                Assert.Equal("1|S405|B|Infrared|Pro|Other - Lab PC|Lumina|LX-5200 WUXGA|1 Camera",
                    sb.Sql("saveDB.db", "SELECT ID, ModelPos, SizePos, VersPos, ProductLine, CompPos, ProjPos1, ProjPos2, SwingPos FROM save_sim"));
                Assert.Equal("1", sb.Sql("saveDB.db", "SELECT ID_CurrentSimSave FROM SaveRefSheet"));
                Assert.Contains("\"SimModel\": \"S405-B\"", File.ReadAllText(f.fsToolBoxSavedData));

                // Waits up to five seconds for the FadeSaveChanges timer to finish before checking
                // the label colour.
                FormAccess.WaitFor(() => !f.Get<Timer>("FadeSaveChanges").Enabled, 5);
                Assert.Equal(f.BackColor.ToArgb(), f.C<Label>("label_changesSaved1").ForeColor.ToArgb());
            }
        }

        [Fact]
        public void CancelBringsTheLastSaveBack()
        {
            using (var sb = new Sandbox(false))
            {
                Form1 f = Choose(Start(sb), "S405", "B");
                ChooseHardware(f);
                // This first Apply creates the save that Cancel later restores.
                f.Press("applyButtonSim");
                f.Pick("Sim_Model_CB", "S205");
                f.Pick("CBoxComputer", "Standard Tower");
                f.Press("cancelButtonSim");
                // Cancel restores every box, including the free-text computer name, and the
                // current choice again points at folder N405B.
                Assert.Equal("S405|B|Infrared|Other|Lab PC|LX-5200 WUXGA", Text(f, "Sim_Model_CB", "Sim_Size_CB", "CBoxVersion", "CBoxComputer", "Sim_Computer_TxBx", "CBoxProjSpec"));
                Assert.Equal("S405|Other - Lab PC|N405B", f.Current().cData.modelPos + "|" + f.Current().cData.simComp + "|" + f.Current().custFolderName);
            }
        }

        [Fact]
        public void TheLockKeepsTypedValuesWhenTheModelChanges()
        {
            using (var sb = new Sandbox(false))
            {
                Form1 f = Choose(Start(sb), "S405", "B");
                // Clicking the lock picture turns the lock on, which the label confirms.
                Click(f.C<PictureBox>("pictureLock"));
                Assert.Equal("Locked", Text(f, "labelLock"));
                f.C<TextBox>("TextImageW").Text = "200";
                f.C<TextBox>("TextClineOffset").Text = "30";
                f.C<TextBox>("TextTee2Screen").Text = "150";
                f.Pick("Sim_Model_CB", "S205");
                // While the lock is on, a model change still updates the description but keeps the
                // typed values.
                Assert.Equal("Pro S205 size A, infrared DSP tracking, ion 2.5", Text(f, "Sim_Description_Lbl"));
                Assert.Equal("200|30|150", Text(f, "TextImageW", "TextClineOffset", "TextTee2Screen"));

                // Clicking the label turns the lock off, so the next model change overwrites the
                // typed values with S425's 228 and 144.
                Click(f.C<Label>("labelLock"));
                f.Pick("Sim_Model_CB", "S425");
                Assert.Equal("228|144", Text(f, "TextImageW", "TextTee2Screen"));
            }
        }

        [Fact]
        public void ShowYamlOpensTheCustomersYamlInNotepad()
        {
            using (var sb = new Sandbox(false))
            {
                TrackingSaved(sb);
                string log = Path.Combine(sb.Dir, "notepad.log");
                // The variable is set before Start and cleared after the wait, so later tests do
                // not inherit it.
                Environment.SetEnvironmentVariable("NOTEPAD_LOG", log);
                Form1 f = Choose(Start(sb), "S405", "B");
                // Before any Apply there is no YAML, so a message box reports it; it is answered
                // OK and its text is returned.
                Assert.Contains("yaml file does not exist", FormAccess.Answer(DialogResult.OK, () => f.Press("Sim_ShowYaml_Btn")));
                f.Press("applyButtonSim");
                f.Press("Sim_ShowYaml_Btn");
                // The wait ends once the log holds a complete line, meaning it ends with a
                // newline.
                FormAccess.WaitFor(() => File.Exists(log) && File.ReadAllText(log).EndsWith("\n"));
                Environment.SetEnvironmentVariable("NOTEPAD_LOG", null);
                // Backslashes are turned into slashes so the logged path matches File_'s form.
                Assert.Equal("opened " + sb.File_(Yaml), File.ReadAllText(log).Trim().Replace('\\', '/'));
            }
        }

        [Fact]
        public void NextStartShowsTheLastSaveAndTheSavedJson()
        {
            using (var sb = new Sandbox(false))
            {
                Form1 f = Choose(Start(sb), "S405", "B");
                ChooseHardware(f);
                f.C<TextBox>("Overview_CustomName_TxBx").Text = "Hole 19 Bar";
                f.Press("applyButtonSim");
                // The second form starts from the saved data; Choose picks S405 again, and the
                // size stays B from the save.
                f = Choose(Start(sb), "S405");
                Assert.True(f.C<Label>("TrackingWidth_Lbl").Visible);
                // The saved custom name and a tracking width label of 192 come back with the
                // hardware choices.
                Assert.Equal("S405|B|Infrared|Other|Lab PC|Lumina|LX-5200 WUXGA|Hole 19 Bar|192", Text(f, "Sim_Model_CB", "Sim_Size_CB", "CBoxVersion",
                    "CBoxComputer", "Sim_Computer_TxBx", "CBoxProjGroup", "CBoxProjSpec", "Overview_CustomName_TxBx", "TrackingWidth_Lbl"));
                Assert.Equal("Pro|S405", f.Saved().cData.productLine + "|" + f.Saved().cData.modelPos);
            }
        }

        [Fact]
        public void NextStartWithoutSaveTakesTheSizeNameFromTheRegistry()
        {
            using (var sb = new Sandbox(false))
            {
                // A SizeName value is seeded with no save, so start-up must derive the whole
                // choice from it: S405B gives Pro S405 size B and folder N405B.
                Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Sandbox.RegKey).SetValue("SizeName", "S405B");
                Form1 f = Start(sb);
                Assert.Equal("Pro|S405|B|Infrared", f.Current().cData.productLine + "|" + Text(f, "Sim_Model_CB", "Sim_Size_CB", "CBoxVersion"));
                Assert.Equal("S405B|N405B", f.Current().trackingSize + "|" + f.Current().custFolderName);
                // The linescan library makes it a Sport system.
                Sandbox.ResetMachineState();
                Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Sandbox.RegKey).SetValue("SizeName", "S105B");
                string dll = sb.File_(@"ProgramData\Teebox Simworks\Sim Settings\Ion_vDLL\local_torbenia_config.ini");
                // Swapping the tracking DLL name for the linescan one turns size S105B into a
                // Sport system.
                File.WriteAllText(dll, File.ReadAllText(dll).Replace("fsglib.dll", "fsglibLinescan.dll"));
                f = Start(sb);
                Assert.Equal("Sport|S105|B", f.Current().cData.productLine + "|" + Text(f, "Sim_Model_CB", "Sim_Size_CB"));
            }
        }
    }
}
