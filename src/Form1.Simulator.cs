/*
 * Loads saved or on-disk settings into the simulator setup form, reports installed component
 * versions, and drives the cascading model, size and version pickers that fill the form with
 * defaults. ConstructSaveData takes licenses and each saved section from Save_Handler, and falls
 * back to GenerateData, which reads the settings INIs directly. Choosing a model fills the sizes,
 * choosing a size fills the versions and selects the default, and the version change writes every
 * default into the text boxes and then calls ControlPanelVisibility, which picks a button group
 * through LoadButtons. Form fields such as currentChoice, fstsd, sizeIDs, defaultResults, CBInfo
 * and bInfo carry state between these handlers. Smaller helpers resize icons, find processes,
 * filter key presses, let the window be dragged and format track sizes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using System.Reflection;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;


namespace Systool3
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Fills the license boxes and then the sim, ion and tracks sections, each from its saved
        /// record when one exists and otherwise from GenerateData for that one section. holderSD is
        /// passed into each Get*Save call and replaced by its result, so later sections build on
        /// the object returned by earlier ones.
        /// </summary>
        public void ConstructSaveData()
        {
            holderSD = new SaveData();
            // True once any of the three saved sections loads; if none does, holderSD ends as
            // null.
            bool hasData = false;

            if (Save_Handler.HasLicenses())
            {
                string[] holder = Save_Handler.GetLicenses();
                textBox_gameLic.Text = holder[0];
                textBox_sysLic.Text = holder[1];
                textSimName.Text = textSimName2.Text = holder[2];
                textTVID.Text = textTVID2.Text = holder[3];
                textSFID.Text = holder[4];
                // Index 5 holds the sim ID override; an empty value leaves the sim ID labels and
                // currentChoice.simIDLic untouched.
                if (holder[5] != "")
                {
                    textSimIDOver.Text = holder[5];
                    labelSimIDNoWrite.Visible = labelSimID.Visible = true;
                    labelSimID.Text = holder[5];
                    currentChoice.simIDLic = holder[5];
                    // The sim ID is sent on only when it is neither "xxxxx" nor "0".
                    if (holder[5] != "xxxxx" && holder[5] != "0")
                    {
                        regsimid simIDSender = new regsimid(this);
                        simIDSender.SendSimID(holder[5]);
                    }
                }
            }
            else
            {
                // No stored licenses, so they are read from the license INI, if present, and saved
                // through Save_Handler.
                GenerateData("license");
            }

            // Each section loads the record whose ID the meta file holds under its own key, then
            // clears its firstRun flag so the form knows saved values exist.
            if (Save_Handler.HasData("save_sim"))
            {
                holderSD = Save_Handler.GetSimSave(Save_Handler.GetMetaID("ID_CurrentSimSave"), holderSD);
                hasData = true;
                firstRunSim = false;
                OverwriteVisibleFields(holderSD, "sim");
            }
            else
            {
                // runSim is set only in the sim fallback; the ion and tracks fallbacks leave it
                // unchanged.
                runSim = true;
                GenerateData("sim");
            }

            if (Save_Handler.HasData("save_ion"))
            {
                holderSD = Save_Handler.GetIonSave(Save_Handler.GetMetaID("ID_CurrentIonSave"), holderSD);
                hasData = true;
                firstRunIon = false;
                OverwriteVisibleFields(holderSD, "ion");
            }
            else
            {
                GenerateData("ion");
            }

            if (Save_Handler.HasData("save_tracking"))
            {
                holderSD = Save_Handler.GetTracksSave(Save_Handler.GetMetaID("ID_CurrentTracksSave"), holderSD);
                hasData = true;
                firstRunTracks = false;
                OverwriteVisibleFields(holderSD, "tracks");
            }
            else
            {
                GenerateData("tracks");
            }

            if (!hasData)
            {
                holderSD = null;
            }
        }

        /// <summary>
        /// With "All" the loop runs three times and walks sim, then tracks, then ion, because each
        /// case sets field to the next one; any other value runs its single case once. "license" is
        /// reached only when passed explicitly. Values from the sim settings INI replace a box only
        /// when Read gives non-null, so otherwise the current text stays.
        /// </summary>
        public void GenerateData(string field = "All")
        {
            bool hasTORBENIASimSettings = File.Exists(Path.Combine(sysDrive, "ProgramData", "Teebox Simworks", "Sim Settings", "torbenia_sim_settings.ini"));
            // Starts as an INI with a null path so the variable is assigned even when the settings
            // file is absent; every read from it is guarded by hasTORBENIASimSettings.
            IniFile TORBENIASimSet = new IniFile(null);
            if (hasTORBENIASimSettings)
            {
                TORBENIASimSet = new IniFile(Path.Combine(sysDrive, "ProgramData", "Teebox Simworks", "Sim Settings", "torbenia_sim_settings.ini"));
            }

            // One pass per call, or three for "All" (1 + 2).
            int fieldControl = 1;
            if (field == "All")
            {
                field = "sim";
                fieldControl += 2;
            }

            for (int i = 0; i < fieldControl; i++)
            {
                switch (field)
                {
                    case ("sim"):
                        // Without the settings file this case only moves on to "tracks"; in a
                        // single "sim" call the loop then ends and nothing is changed.
                        if (!hasTORBENIASimSettings) { field = "tracks"; break; }
                        TextImageW.Text = TORBENIASimSet.Read("Image Width", "TORBENIA Sim Settings") == null ? TextImageW.Text : TORBENIASimSet.Read("Image Width", "TORBENIA Sim Settings");
                        TextImageH.Text = TORBENIASimSet.Read("Image Height", "TORBENIA Sim Settings") == null ? TextImageH.Text : TORBENIASimSet.Read("Image Height", "TORBENIA Sim Settings");
                        field = "tracks";
                        break;
                    case ("tracks"):
                        // Sport systems take image size and frame spacing from the linescan
                        // calibration; other systems read frame spacing from the settings INI.
                        if (currentChoice.cData.productLine == "Sport")
                        {
                            StoreLSCalibration("GenerateData() - \"tracks\"");
                        }
                        else if (hasTORBENIASimSettings)
                        {
                            TextFrameSpacing.Text = TORBENIASimSet.Read("Frame Spacing", "TORBENIA Sim Settings") == null ? TextFrameSpacing.Text : TORBENIASimSet.Read("Frame Spacing", "TORBENIA Sim Settings");
                        }
                        field = "ion";
                        break;
                    case ("ion"):
                        string SPPath;
                        // If no SimParams INI is found, a copy is made from the Backups folder
                        // beside the working directory into common application data before the
                        // path is looked up again.
                        if (!File.Exists(Sim_Handler.FindValidPath("Ini2")))
                        {
                            string CommonPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Teebox Simworks\\Showdown Golf\\SimParams.ini";
                            Directory.CreateDirectory(Path.GetDirectoryName(CommonPath));
                            File.Copy("Backups\\SimParams.ini", CommonPath);
                        }
                        SPPath = Sim_Handler.FindValidPath("Ini2");
                        IniFile SimParms = new IniFile(SPPath);
                        TextTee2Screen.Text = SimParms.Read("SimDistanceToHittingArea", "SimParameters") == null ? TextTee2Screen.Text : SimParms.Read("SimDistanceToHittingArea", "SimParameters");

                        // Tee-to-screen distance comes from SimParams alone; everything after this
                        // needs the settings INI.
                        if (!hasTORBENIASimSettings) { break; }
                        TextClineOffset.Text = TORBENIASimSet.Read("Centerline Offset", "TORBENIA Sim Settings") == null ? TextClineOffset.Text : TORBENIASimSet.Read("Centerline Offset", "TORBENIA Sim Settings");
                        // A non-empty "Ion Enabled" value sets both radio buttons from it; an
                        // empty value selects disabled.
                        if (TORBENIASimSet.Read("Ion Enabled", "TORBENIA Sim Settings") != "")
                        {
                            ionEnableRadioButton.Checked = Convert.ToBoolean(TORBENIASimSet.Read("Ion Enabled", "TORBENIA Sim Settings"));
                            ionDisableRadioButton.Checked = !Convert.ToBoolean(TORBENIASimSet.Read("Ion Enabled", "TORBENIA Sim Settings"));
                        }
                        else
                        {
                            ionDisableRadioButton.Checked = true;
                        }
                        cataEnableRadioButton.Checked = Convert.ToBoolean(TORBENIASimSet.Read("SwingCatalyst", "Extras"));
                        cataDisableRadioButton.Checked = !Convert.ToBoolean(TORBENIASimSet.Read("SwingCatalyst", "Extras"));
                        cataCheckBox.Checked = Convert.ToBoolean(TORBENIASimSet.Read("SwingCatalystPrompt", "Extras"));
                        // The checkbox is ticked only when the shot detector value is exactly
                        // TORBENIA_INPUT_MONITOR.
                        simParams_FScore_ChBx.Checked = SimParms.Read("ShotDetector", "SimParameters") == "TORBENIA_INPUT_MONITOR";
                        break;
                    case ("license"):
                        string MSDataPath = Path.Combine(sysDrive, "ProgramData", "Visual Sports", "lic.ini");
                        if (File.Exists(MSDataPath))
                        {
                            IniFile MSINI = new IniFile(MSDataPath);
                            textBox_sysLic.Text = MSINI.Read("lic", "parms");
                            textBox_gameLic.Text = MSINI.Read("Games license", "parms");
                            Save_Handler.UpdateLicense("MS sys lic", textBox_sysLic.Text);
                            Save_Handler.UpdateLicense("MS game lic", textBox_gameLic.Text);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Checks the specific path in the registry to see if it exists. If it does not exist, it will create it.
        /// </summary>
        public bool CheckRegistryPath(string path)
        {
            try
            {
                // Registry.GetValue gives null when the key or the SizeName value is missing, so
                // ToString throws and control goes to the catch.
                Registry.GetValue(path, "SizeName", null).ToString();
                return true;
            }
            catch
            {
                // CreateSubKey works relative to HKEY_CURRENT_USER, so the hive prefix is stripped
                // first; the method then returns false to say the path was just created.
                path = path.Replace("HKEY_CURRENT_USER\\", "");
                Registry.CurrentUser.CreateSubKey(path);
                return false;
            }
        }

        /// <summary>
        /// Picks the product line radio button and model from text such as a size name. The
        /// linescan DLL check comes first and wins over everything else; after that the tests run
        /// in the order Size, S2, S4, S8, so text containing both "Size" and "S2" is treated as
        /// Legacy. FindString does a case-insensitive prefix match and gives -1 when nothing
        /// matches, which clears the selection.
        /// </summary>
        private void DetermineSystem(string input)
        {
            IniFile inf = new IniFile(Path.Combine(sysDrive, "ProgramData", "Teebox Simworks", "Sim Settings", "Ion_vDLL", "local_torbenia_config.ini"));
            // Legacy is the default; the S8 branch and the no-match case rely on this, since they
            // set no radio button themselves.
            Sim_Legacy_RB.Checked = true;
            if (inf.Read("dllname", "TORBENIATrackMaster") == "fsglibLinescan.dll")
            {
                Sim_Sport_RB.Checked = true;
                if (input.Contains("S2"))
                {
                    Sim_Model_CB.SelectedIndex = Sim_Model_CB.FindString("S101");
                }
                /// Find Wide
                else if (input.Contains("W"))
                {
                    Sim_Model_CB.SelectedIndex = Sim_Model_CB.FindString("S125");
                }
                /// Base to S105
                else
                {
                    Sim_Model_CB.SelectedIndex = Sim_Model_CB.FindString("S105");
                }
                return;
            }
            if (input.Contains("Size"))
            {
                Sim_Legacy_RB.Checked = true;
                if (input.Contains("W"))
                {
                    Sim_Model_CB.SelectedIndex = Sim_Model_CB.FindString("S825");
                }
                else
                {
                    Sim_Model_CB.SelectedIndex = Sim_Model_CB.FindString("S805");
                }
                return;
            }
            /// Check for S2, 
            if (input.Contains("S2"))
            {
                Sim_Pro_RB.Checked = true;
                Sim_Model_CB.SelectedIndex = Sim_Model_CB.FindString("S205");
                return;
            }
            /// Check for S4
            if (input.Contains("S4"))
            {
                Sim_Pro_RB.Checked = true;
                if (input.Contains("W"))
                {
                    Sim_Model_CB.SelectedIndex = Sim_Model_CB.FindString("S425");
                }
                else
                {
                    Sim_Model_CB.SelectedIndex = Sim_Model_CB.FindString("S405");
                }
                return;
            }
            /// Check for S8
            if (input.Contains("S8"))
            {
                if (input.Contains("W"))
                {
                    Sim_Model_CB.SelectedIndex = Sim_Model_CB.FindString("S825");
                    return;
                }
                Sim_Model_CB.SelectedIndex = Sim_Model_CB.FindString("S805");
            }
        }

        /// <summary>
        /// Symmetric XOR transform: each char is XORed with (key char at (i + offset) mod key
        /// length, plus i + offset) mod 255, so running the output through again with the same key
        /// and offset restores the input. For key "ab", offset 0 and input "A": 65 ^ ((97 + 0) %
        /// 255) = 65 ^ 97 = 32. An empty key throws DivideByZeroException from the modulo.
        /// </summary>
        private string XML_Coder(string A, string key, int offset)
        {
            char[] B = new char[A.Length];
            for (int i = 0; i < A.Length; i++)
            {
                B[i] = Convert.ToChar(A[i] ^ (key[(i + offset) % key.Length] + (i + offset)) % 255);
            }
            return new string(B);
        }

        /// <summary>
        /// Applies the misc-info rows (name, path) to default paths and header images, then fills
        /// the version labels from six fixed version slots, numbered 1 to 6.
        /// </summary>
        private void LoadBackgroundInfo()
        {
            string[][] versInfo = Sim_Handler.GetAllMiscInfo();
            for (int i = 0; i < versInfo.Length; i++)
            {
                switch (versInfo[i][0])
                {
                    case ("Logo"):
                        continue;
                    case ("Icon"):
                        continue;
                    case ("ErrorImage"):
                        // imageDefaultPath is set only when this row is reached, so image rows
                        // listed before it fall back through GetImagePath with the value it held
                        // before.
                        imageDefaultPath = versInfo[i][1];
                        continue;
                    case ("Yaml"):
                        // The Yaml and Registry paths are stored as full paths under sysDrive; the
                        // ErrorImage path stays relative and GetImagePath combines it later.
                        yamlDefaultPath = Path.GetFullPath(Path.Combine(sysDrive, versInfo[i][1]));
                        continue;
                    case ("Registry"):
                        registryDefaultPath = Path.GetFullPath(Path.Combine(sysDrive, versInfo[i][1]));
                        continue;
                    case ("L1"):
                        ISC_Left.Image = Image.FromFile(GetImagePath(versInfo[i][1]));
                        continue;
                    case ("M1"):
                        ISC_Mid.Image = Image.FromFile(GetImagePath(versInfo[i][1]));
                        continue;
                    case ("R1"):
                        ISC_Right.Image = Image.FromFile(GetImagePath(versInfo[i][1]));
                        continue;
                    case ("L2"):
                        Ion_Left.Image = Image.FromFile(GetImagePath(versInfo[i][1]));
                        continue;
                    case ("M2"):
                        Ion_Mid.Image = Image.FromFile(GetImagePath(versInfo[i][1]));
                        continue;
                    case ("R2"):
                        Ion_Right.Image = Image.FromFile(GetImagePath(versInfo[i][1]));
                        continue;
                }
            }

            // Each slot's first field names the component; names not matched by a case are
            // ignored.
            for (int i = 0; i < 6; i++)
            {
                string[] versionEntry = Sim_Handler.GetVersionInfo((i + 1).ToString());
                switch (versionEntry[0])
                {
                    case ("Ion"):
                        IonVers_Result_Lbl.Text = DetermineType(versionEntry);
                        continue;
                    case ("SysTool"):
                        FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                        SystoolVers_Result_Lbl.Text = fvi.FileVersion;
                        continue;
                    case ("DSP"):
                        DSPVers_Result_Lbl.Text = DetermineType(versionEntry);
                        continue;
                    case ("E6"):
                        E6Vers_Result_Lbl.Text = DetermineType(versionEntry);
                        continue;
                    case ("Showdown"):
                        // Reads the installed version by its uninstall key name through
                        // GetSoftwareVersion.
                        ShowdownVers_Result_Lbl.Text = GetSoftwareVersion("{523F7B2B-77DB-4020-BB61-A146D0E13D75}_is1");
                        continue;
                    case ("Lasershot"):
                        string LSVers = "-";
                        // Three candidate folders, each relative to sysDrive.
                        string[] SeekPath = new string[]
                            {
                                    Path.GetFullPath(Path.Combine(sysDrive, versionEntry[1])),
                                    Path.GetFullPath(Path.Combine(sysDrive, versionEntry[2])),
                                    Path.GetFullPath(Path.Combine(sysDrive, versionEntry[3])),
                            };

                        int pathThatExist = -1;

                        // The loop does not stop at a match, so the last existing folder wins; if
                        // none exists the index stays -1, the lookup below throws, and the catch
                        // leaves the label at "-".
                        for (int c = 0; c < SeekPath.Length; c++)
                        {
                            if (Directory.Exists(SeekPath[c]))
                            {
                                pathThatExist = c;
                            }
                        }
                        try
                        {
                            foreach (string file in Directory.GetFiles(SeekPath[pathThatExist]))
                            {
                                if (file.Contains("SimRange"))
                                {
                                    // Takes the text between the last underscore and ".exe", e.g.
                                    // "...\SimRange_2.1.exe" gives "2.1"; the first file whose
                                    // path contains "SimRange" is used.
                                    string clipText = file.Substring(file.LastIndexOf('_') + 1);
                                    LSVers = clipText.Substring(0, clipText.IndexOf(".exe"));
                                    break;
                                }
                            }
                        } catch { }
                        Lasershot_Result_Lbl.Text = LSVers;
                        continue;
                }
            }
        }

        /// <summary>
        /// Reads one version from a slot laid out as name, location, kind, then kind-specific
        /// fields in 3 to 5. Each kind gives "-" when its source is missing; an unknown kind
        /// returns an empty string.
        /// </summary>
        private string DetermineType(string[] holder)
        {
            string versionFound = "";
            string pathHolder;
            switch (holder[2])
            {
                case ("ini"):
                    pathHolder = Path.GetFullPath(Path.Combine(sysDrive, holder[1]));
                    if (File.Exists(pathHolder))
                    {
                        IniFile inf = new IniFile(pathHolder);
                        // Key holder[4] in section holder[3]; every lowercase "v" is removed, so
                        // "v1.2.3" becomes "1.2.3".
                        versionFound = Regex.Replace(inf.Read(holder[4], holder[3]), "[v]", "");
                        if (string.IsNullOrEmpty(versionFound)) { versionFound = "-"; }
                    }
                    else
                    {
                        versionFound = "-";
                    }
                    break;
                case ("Registry"):
                    // holder[1] is the full key path including the hive and holder[4] the value
                    // name.
                    pathHolder = (string)Registry.GetValue(holder[1], holder[4], null);
                    versionFound = pathHolder == null ? "-" : pathHolder;
                    break;
                case ("VersionInfo"):
                    pathHolder = Path.GetFullPath(Path.Combine(sysDrive, holder[1]));
                    if (File.Exists(pathHolder))
                    {
                        FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(pathHolder);
                        versionFound = string.Format("{0}.{1}.{2}.{3}", fvi.FileMajorPart, fvi.FileMinorPart, fvi.FileBuildPart, fvi.FilePrivatePart);
                    }
                    else
                    {
                        versionFound = "-";
                    }
                    break;
                case ("Directory"):
                    pathHolder = Path.GetFullPath(Path.Combine(sysDrive, holder[1]));
                        {
                        try
                        {
                            // Each file whose path contains holder[3] overwrites the result, so
                            // the last match wins; with no match the result stays empty instead of
                            // "-".
                            foreach (string file in Directory.GetFiles(pathHolder))
                            {
                                if (file.Contains(holder[3]))
                                {
                                    // Starts one character after the first occurrence of holder[4]
                                    // and ends before holder[5]; e.g. "App_3.4.exe" with "_" and
                                    // ".exe" gives "3.4". A missing end marker throws and the
                                    // catch gives "-".
                                    string clipText = file.Substring(file.IndexOf(holder[4]) + 1);
                                    versionFound = clipText.Substring(0, clipText.IndexOf(holder[5]));
                                }
                            }
                        } catch
                        {
                            versionFound = "-";
                        }
                    }
                    break;
            }
            return versionFound;
        }

        /// <summary>
        /// local resolves against the program folder with no existence check; otherwise the path is
        /// relative to sysDrive, and a missing file falls back to the ErrorImage file and then to
        /// default.ico in the program folder.
        /// </summary>
        private string GetImagePath(string loc, bool local = false)
        {
            if (local)
            {
                return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, loc));
            }
            string holder = Path.GetFullPath(Path.Combine(sysDrive, loc));
            if (!File.Exists(holder))
            {
                if (File.Exists(Path.Combine(sysDrive, imageDefaultPath)))
                {
                    return Path.GetFullPath(Path.Combine(sysDrive, imageDefaultPath));
                }
                return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "default.ico"));
            }
            return holder;
        }

        /// <summary>
        /// Stretches the image to exactly width by height with no aspect-ratio correction and
        /// returns a new Bitmap owned by the caller; the source image is not disposed here.
        /// </summary>
        public static Bitmap ResizeImage(Image image, int width, int height)
        {
            Rectangle destRect = new Rectangle(0, 0, width, height);
            Bitmap destImage = new Bitmap(width, height);
            // Keeps the source DPI so the result is not rescaled again when drawn.
            destImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);
            using (Graphics grf = Graphics.FromImage(destImage))
            {
                grf.CompositingMode = CompositingMode.SourceCopy;
                grf.CompositingQuality = CompositingQuality.HighQuality;
                grf.InterpolationMode = InterpolationMode.HighQualityBicubic;
                grf.SmoothingMode = SmoothingMode.HighQuality;
                grf.PixelOffsetMode = PixelOffsetMode.HighQuality;
                using (var wrapMode = new ImageAttributes())
                {
                    // Mirrored edge wrapping keeps the bicubic filter from blending transparent
                    // pixels from outside the image into the border.
                    wrapMode.SetWrapMode(WrapMode.TileFlipXY);
                    grf.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, wrapMode);
                }
            }
            return destImage;
        }

        /// <summary>
        /// GetProcessesByName takes the process name without ".exe". The match is a
        /// case-insensitive prefix test on the main module path, so a folder path matches any
        /// process started from under it; the first match or null is returned.
        /// </summary>
        private Process findProcess(string path, string exe)
        {
            Process[] Processes = Process.GetProcessesByName(exe);
            Process eqFile = Processes.FirstOrDefault(p => p.MainModule.FileName.StartsWith(path, StringComparison.InvariantCultureIgnoreCase));
            return eqFile;
        }

        private bool processIsRunning(string path, string exe) //Used to track if a manual reset process is running if user double clicks or pushes restart a second time during initial process
        {
            Process[] Processes = Process.GetProcessesByName(exe);
            Process eqFile = Processes.FirstOrDefault(p => p.MainModule.FileName.StartsWith(path, StringComparison.InvariantCultureIgnoreCase));
            return eqFile != null;
        }

        /// <summary>
        /// Adds window styles before the native window is created, so they take effect only through
        /// this override.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams p = base.CreateParams;
                // The constants are defined elsewhere in the class; they are ORed in so the base
                // styles are kept.
                p.Style = p.Style | WS_MINIMIZEBOX;
                p.ClassStyle = p.ClassStyle | CS_DBLCLKS; //needed for the double click check
                return p;
            }
        }

        /// <summary>
        /// A left press on the bar is handed to Windows as a press on the caption, which starts the
        /// native window drag.
        /// </summary>
        private void MobilityBar_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Mouse capture must be released first or the control keeps the mouse and Windows
                // does not start the move.
                ReleaseCapture();
                SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
        }
        /// <summary>
        /// Key filter for numeric boxes: digits, "." and backspace only, one decimal separator, and
        /// at most 6 chars. With "12.5" in the box a second "." is rejected, and with "123.45"
        /// typed only backspace passes.
        /// </summary>
        private void PreventLetters(object sender, KeyPressEventArgs e)
        {
            Regex RE = new Regex("[^0-9.\b]");
            // The separator comes from the current culture, while the pattern above accepts only
            // "."; where they differ, the pattern decides.
            char decSep = Convert.ToChar(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            int maxLength = 6;
            if (RE.IsMatch(e.KeyChar.ToString()))
            {
                e.Handled = true;
                return;
            }
            if (e.KeyChar == decSep && (sender as TextBox).Text.IndexOf(decSep) > -1)
            {
                e.Handled = true;
                return;
            }
            // Length is measured on the text before the key, so selected text being replaced still
            // counts.
            if (((sender as TextBox).Text.Length >= maxLength) && e.KeyChar != (char)Keys.Back)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Blocks the single-quote key in the boxes it is attached to; pasted text is not filtered
        /// by this handler.
        /// </summary>
        private void PreventSQLBreakers(object sender, KeyPressEventArgs e)
        {
            char sqlSafe = '\'';
            if (e.KeyChar == sqlSafe) { e.Handled = true; }
        }

        private void Form1_Activated(object sender, EventArgs e)
        {
            // Brings this process's main window to the front and repaints it each time the form
            // becomes active.
            SetForegroundWindow(Process.GetCurrentProcess().MainWindowHandle);
            Refresh();
        }

        /// <summary>
        /// Counts ticks while panel buttons are disabled; reaching DisButTimeCap re-enables them,
        /// resets the counter and stops the timer so the next disable starts from zero.
        /// </summary>
        private void DisableButtons_Tick(object sender, EventArgs e)
        {
            DisButTimer++;
            //If the countdown ever gets high enough for the installtion process, it means the buttons never got reenabled again and it will err out. Also anticipates a software crash, but that should never happen.
            if (DisButTimer >= DisButTimeCap)
            {
                ReenableButtons();
                DisButTimer = 0;
                DisableButtons.Stop();
            }
        }

        /// <summary>
        /// Picks the button group and field state from the track type: both linescan types lock
        /// image size and frame spacing, which then come from defaults or calibration, and only
        /// plain Linescan shows the calibration button. An image height of "0" shows width 0 and
        /// disables Apply.
        /// </summary>
        private void ControlPanelVisibility()
        {
            groupBox5.Enabled = true;
            if (currentChoice.cData.trackType == "Linescan")
            {
                LoadButtons("Sport");
                TextImageH.Enabled = false;
                TextImageW.Enabled = false;
                TextFrameSpacing.Enabled = false;
                applyButtonSim.Enabled = true;
                LSCalButton.Visible = true;
                if (currentChoice.cData.imageHeight == "0")
                {
                    TextImageW.Text = "0";
                    applyButtonSim.Enabled = false;
                }
            }
            else if (currentChoice.cData.trackType == "Gen3 Linescan")
            {
                LoadButtons("Gen3 Linescan");
                TextImageH.Enabled = false;
                TextImageW.Enabled = false;
                TextFrameSpacing.Enabled = false;
                applyButtonSim.Enabled = true;
                LSCalButton.Visible = false;
                if (currentChoice.cData.imageHeight == "0")
                {
                    TextImageW.Text = "0";
                    applyButtonSim.Enabled = false;
                }
            }
            else
            {
                LoadButtons("Pro");
                TextImageH.Enabled = true;
                TextImageW.Enabled = true;
                TextFrameSpacing.Enabled = true;
                applyButtonSim.Enabled = true;
                LSCalButton.Visible = false;
            }
        }
        /// <summary>
        /// Shows the control-panel buttons that ButtonTable holds for the group (or for "All") with
        /// their text and icon, and keeps which are active in bInfo. The ion page's buttons 2 to 4
        /// (3 too with ion 3) and Gen3's button 9 stay hidden.
        /// </summary>
        private void LoadButtons(string type)
        {
            buttonGroup = type;
            int count = Convert.ToInt32(Sim_Handler.GetButtonCount());
            // One slot per button plus an unused index 0, so bInfo[i] matches button number i.
            bInfo = new ButtonInfo[count + 1];
            for (int i = 1; i <= count; i++)
            {
                // Buttons are found by buttonName plus their number; a missing control leaves its
                // bInfo slot null.
                Button button = groupBox5.Controls[buttonName + i] as Button;
                if (button == null) { continue; }
                string[] info = Sim_Handler.GetButtonInfo(i.ToString(), type);
                // Buttons 2 to 4 are hidden while the ion camera group is disabled, 3 also with
                // ion 3.0, and 9 on Gen3 linescan.
                bool hiddenByCode = (i >= 2 && i <= 4 && !gBox_IonCamera.Enabled) || (i == 3 && radio_ion3.Checked)
                    || (i == 9 && currentChoice.cData.trackType == "Gen3 Linescan");
                bInfo[i] = new ButtonInfo { isActive = info.Length > 0 && !hiddenByCode, x = button.Left, y = button.Top, height = button.Height, width = button.Width };
                button.Visible = bInfo[i].isActive;
                if (info.Length == 0) { continue; }
                button.Text = info[0];
                // info[0] is the caption, info[2] the icon path and info[8] "local" for a path
                // under the program folder; a non-empty row must have at least nine fields.
                string icon = GetImagePath(info[2], info[8] == "local");
                if (File.Exists(icon))
                {
                    // The loaded file is disposed right after resizing so it is not locked; only
                    // the 24 by 24 copy stays on the button.
                    using (Image iconImage = Image.FromFile(icon))
                    {
                        button.Image = ResizeImage(iconImage, 24, 24);
                    }
                    button.ImageAlign = ContentAlignment.MiddleLeft;
                }
            }
        }
        private void ReenableButtons()
        {
            EnablePanelButtons(true);
        }
        /// <summary>
        /// Enables or disables every numbered button that exists, hidden ones included; with bInfo
        /// null nothing changes.
        /// </summary>
        private void EnablePanelButtons(bool enabled)
        {
            for (int i = 1; bInfo != null && i < bInfo.Length; i++)
            {
                Control button = groupBox5.Controls[buttonName + i];
                if (button != null) { button.Enabled = enabled; }
            }
        }

        /// <summary>
        /// Reads the active calibration INI into CBInfo (keys from FileSaveLoadList 'LSCal'), stores
        /// it as the current MS_Data row and shows its image size and frame spacing.
        /// </summary>
        private void StoreLSCalibration(string caller)
        {
            logger.LogText("StoreLSCalibration - " + caller);
            // Each row holds a key and its section; at most six are read, and fewer rows leave the
            // later values null.
            string[][] keys = Sim_Handler.GetPathLocations("LSCal");
            string[] values = new string[6];
            for (int i = 0; i < keys.Length && i < values.Length; i++)
            {
                values[i] = sportCalIni.Read(keys[i][0], keys[i][1]);
            }
            CBInfo = new CalibrationInfo
            {
                LS_W = values[0],
                LS_H = values[1],
                LS_Framespacing = values[2],
                LS_Screenspacing = values[3],
                image_W = values[4],
                image_H = values[5],
                content = File.Exists(sportCalIni.FilePath) ? File.ReadAllText(sportCalIni.FilePath) : ""
            };
            // Must run before GetLatestID, which then returns this new row's ID for the meta file
            // and label.
            Save_Handler.SaveMSData(CBInfo);
            string latestid = Save_Handler.GetLatestID("MS_Data");
            Save_Handler.UpdateMetaFile("ID_CurrentCalFile", Convert.ToInt32(latestid));
            labelCamID.Text = latestid;
            TextImageW.Text = CBInfo.image_W;
            TextImageH.Text = CBInfo.image_H;
            TextFrameSpacing.Text = CBInfo.LS_Framespacing;
            // Refreshes the saved-records list so the new calibration row shows up.
            PopulateOldSaves();
        }
        /// <summary>
        /// Runs the linescan calibration program (MiscPaths LSCalibration, or G3LSCalibration for Gen3)
        /// on its calibration INI and waits until it has written it.
        /// </summary>
        private void RunLSCalibration(bool gen3)
        {
            string program = gen3 ? "G3LSCalibration" : "LSCalibration";
            // The INI path is passed quoted so spaces in it survive as a single argument.
            IniFile calIni = gen3 ? g3lsSportsCalIni : sportsCalIniTemp;
            foreach (string[] misc in Sim_Handler.GetAllMiscInfo())
            {
                if (misc[0] == program)
                {
                    // WaitForExit blocks the UI thread until the calibration program closes; each
                    // misc row with this name starts one run.
                    Process.Start(Path.GetFullPath(Path.Combine(sysDrive, misc[1])), "\"" + calIni.FilePath + "\"").WaitForExit();
                }
            }
        }
        /// <summary>
        /// Resets the model, size and version pickers and their stored choices, then lists the
        /// models for the current product line with no selection.
        /// </summary>
        private void RefreshSim_Model_CB()
        {
            Sim_ShowYaml_Btn.Visible = false;
            groupBox5.Enabled = false;
            CBoxVersion.Items.Clear();
            ClearMainData();
            Sim_Size_CB.Items.Clear();
            Sim_Size_CB.Enabled = false;
            CBoxVersion.Enabled = false;
            LSCalButton.Enabled = false;
            Sim_Centermount_ChBx.Checked = false;
            Sim_Centermount_ChBx.Visible = false;
            currentChoice.cData.modelPos = "";
            // Clearing the stored model lets the next model choice pass the guard in
            // Sim_Model_CB_SelectedIndexChanged even when it is the same model as before.
            fstsd.SimModelCB = "";
            currentChoice.cData.sizePos = "";
            currentChoice.cData.versPos = "";
            Sim_Model_CB.Items.Clear();

            //Find out all possible models available to the user, and add them to the drop down.
            string[] simModels = Sim_Handler.GetModelOptions(currentChoice.cData.productLine);
            for (int i = 0; i < simModels.Length; i++)
            {
                // Duplicate model names from the handler are added once.
                if (!Sim_Model_CB.Items.Contains(simModels[i])) { Sim_Model_CB.Items.Add(simModels[i]); }
            }
            Sim_Model_CB.SelectedIndex = -1;
            Sim_Size_CB.SelectedIndex = -1;
            CBoxVersion.SelectedIndex = -1;
        }
        private void Sim_Model_CB_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs only for a real selection that differs from the stored one, so reselecting the
            // same model does nothing.
            if (Sim_Model_CB.SelectedIndex > -1 && fstsd.SimModelCB != Sim_Model_CB.SelectedItem.ToString())
            {
                fstsd.SimModelCB = Sim_Model_CB.SelectedItem.ToString();
                currentChoice.cData.modelPos = Sim_Model_CB.SelectedItem.ToString();
                ClearMainData();
                Sim_Size_CB.Enabled = true;
                CBoxVersion.Enabled = false;
                LSCalButton.Enabled = false;
                Sim_Centermount_ChBx.Checked = false;
                Sim_Centermount_ChBx.Visible = false;
                CBoxVersion.Items.Clear();
                Sim_Size_CB.Items.Clear();

                string[][] sizes = Sim_Handler.GetSizeOptions(Sim_Model_CB.SelectedItem.ToString(), currentChoice.cData.productLine, currentChoice.DSPType);
                // Kept parallel to Sim_Size_CB items, so a size's index also finds its ID here.
                sizeIDs = new List<string>();
                for (int i = 0; i < sizes.Length; i++)
                {
                    Sim_Size_CB.Items.Add(sizes[i][0]);
                    sizeIDs.Add(sizes[i][1]);
                }

                // One size is selected at once, which fires the size handler; with several, the
                // user must choose.
                if (sizes.Length == 0)
                {
                    Sim_Size_CB.SelectedIndex = -1;
                }
                else if (sizes.Length < 2)
                {
                    Sim_Size_CB.SelectedIndex = 0;
                }
            }
        }
        private void ClearMainData()
        {
            ToggleSimDesc(false);
            Sim_ShowYaml_Btn.Visible = false;
            Sim_OutImperial_Lbl.Text = "";
            Sim_OutMetric_Lbl.Text = "";
            Sim_InsideMetric_Lbl.Text = "";
            Sim_InsideImperial_Lbl.Text = "";
            labelInImp2.Text = "";
            labelInMet2.Text = "";

            //If the box IS locked, we want to preserve the entered value as the new default, so we don't clear it out in this instance
            if (!boxIsLocked)
            {
                TextImageW.Text = "";
                TextImageH.Text = "";
                TextFrameSpacing.Text = "";
                TextIonHeight.Text = "";
                TextClineOffset.Text = "";
                TextTee2Screen.Text = "";
            }
        }

        private void Sim_Size_CB_SelectedIndexChanged(object sender, EventArgs e)
        {
            Sim_ShowYaml_Btn.Visible = false;
            CBoxVersion.Items.Clear();
            if (Sim_Size_CB.SelectedIndex > -1)
            {
                fstsd.SimSizeCB = Sim_Size_CB.SelectedItem.ToString();
                currentChoice.cData.sizePos = Sim_Size_CB.SelectedItem.ToString();
                CBoxVersion.Enabled = true;
                LSCalButton.Enabled = true;
                Sim_Centermount_ChBx.Visible = true;
                // SelectedIndex is already above -1 here, so SI is the selected index and picks
                // the matching ID in sizeIDs.
                int SI = Sim_Size_CB.SelectedIndex > Sim_Size_CB.Items.Count ? 0 : Sim_Size_CB.SelectedIndex;
                string[][] versions = Sim_Handler.GetVersionOptions(sizeIDs[SI]);
                for (int i = 0; i < versions.Length; i++)
                {
                    CBoxVersion.Items.Add(versions[i][0]);
                }
                string defaultVers = Sim_Handler.GetDefaultVersion(sizeIDs[SI]);
                // IndexOf gives -1 when the default is not in the list, leaving no version
                // selected; otherwise the selection fires the version handler.
                CBoxVersion.SelectedIndex = CBoxVersion.Items.IndexOf(defaultVers);
            }
        }


        /// <summary>
        /// Fills the form from defaultResults for the chosen version. Fields 2 and 3 are the track
        /// width and height in inches and 14 and 15 the amounts taken off for the inside size; 4 to
        /// 9 are image width, height, frame spacing, ion height, centre-mount flag and tee
        /// distance; 16 to 25 cover the description, projector, extras, interface, tracking and ion
        /// version. Finishes by storing the version and calling ControlPanelVisibility.
        /// </summary>
        private void CBoxVersion_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Sim_Size_CB.SelectedIndex > -1)
            {
                Sim_ShowYaml_Btn.Visible = true;
                int SI = Sim_Size_CB.SelectedIndex > Sim_Size_CB.Items.Count ? 0 : Sim_Size_CB.SelectedIndex;
                defaultResults = Sim_Handler.GetDefaultVals(CBoxVersion.SelectedItem.ToString(), sizeIDs[SI]);
                currentChoice.trackSizeW = defaultResults[2];
                currentChoice.trackSizeH = defaultResults[3];
                Sim_OutImperial_Lbl.Text = GetImpMeasure(defaultResults[2], defaultResults[3]);
                Sim_OutMetric_Lbl.Text = GetMetMeasure(defaultResults[2], defaultResults[3]);
                labelInImp2.Text = Sim_InsideImperial_Lbl.Text = GetImpMeasure(defaultResults[2], defaultResults[3], defaultResults[14], defaultResults[15]);
                labelInMet2.Text = Sim_InsideMetric_Lbl.Text = GetMetMeasure(defaultResults[2], defaultResults[3], defaultResults[14], defaultResults[15]);
                if (!boxIsLocked)
                {
                    // For Sport systems with a calibration user other than "demo", the stored
                    // calibration replaces the image size and frame spacing defaults.
                    if (currentChoice.cData.productLine == "Sport" && sportCalIni.Read("user name", "SYSTEM SETUP") != "demo" && sportCalIni.Read("user name", "SYSTEM SETUP") != null)
                    {
                        StoreLSCalibration("CBoxVersion_SelectedIndexChanges() - Setting is \"Sport\"");
                        defaultResults[4] = CBInfo.image_W;
                        defaultResults[5] = CBInfo.image_H;
                        defaultResults[6] = CBInfo.LS_Framespacing;
                    }
                    TextImageW.Text = defaultResults[4];
                    TextImageH.Text = defaultResults[5];
                    TextFrameSpacing.Text = defaultResults[6];
                    TextIonHeight.Text = defaultResults[7];
                    // Ion version strings not listed leave the radio buttons as they were.
                    switch (defaultResults[24])
                    {
                        case ("3.0"):
                            radio_ion3.Checked = true;
                            break;
                        case ("2.5"):
                            radio_ion25.Checked = true;
                            break;
                        case ("2.0"):
                            radio_ion2.Checked = true;
                            break;
                        case ("1.0"):
                            radio_ion1.Checked = true;
                            break;
                    }
                    // Only "Yes" counts as centre-mounted. An empty centerline offset defaults to
                    // 0.0 for centre mount, otherwise to 26 with ion 3.0 or 21.
                    Sim_Centermount_ChBx.Checked = defaultResults[8] == "Yes";
                    if (Sim_Centermount_ChBx.Checked)
                    {
                        Radio_Center.Checked = true;
                        if (TextClineOffset.Text == "") { TextClineOffset.Text = "0.0"; }
                    }
                    else
                    {
                        Radio_Dual.Checked = true;
                        if (TextClineOffset.Text == "") { TextClineOffset.Text = radio_ion3.Checked ? "26" : "21"; }
                    }
                    TextTee2Screen.Text = defaultResults[9];
                    defaultTeeToScreen = defaultResults[9];
                }

                // A DSP version whose first entry contains "N" uses folder field 10, any other
                // uses field 11; with no DSP version the folder name is left as it is.
                if (currentChoice.DSPVers != null)
                {
                    currentChoice.custFolderName = currentChoice.DSPVers[0].Contains("N") ? defaultResults[10] : defaultResults[11];
                }
                // "All" selects 0, "Short" 1, and every other value 2.
                switch(defaultResults[12])
                {
                    case ("All"):
                        CBoxPutting.SelectedIndex = 0;
                        break;
                    case ("Short"):
                        CBoxPutting.SelectedIndex = 1;
                        break;
                    default:
                        CBoxPutting.SelectedIndex = 2;
                        break;
                }
                currentChoice.ionShortPutt = defaultResults[13];
                currentChoice.trackWRemoval = defaultResults[14];
                currentChoice.trackHRemoval = defaultResults[15];
                ToggleSimDesc(true);
                OVSimLabel.Text = TrackingSimLabel.Text = Sim_Description_Lbl.Text = defaultResults[16];
                // A projector group or spec not in its list gives IndexOf -1, which clears that
                // box; "Other" groups show the spec only as label text.
                CBoxProjGroup.SelectedIndex = CBoxProjGroup.Items.IndexOf(defaultResults[18]);
                if (defaultResults[18].Contains("Other"))
                {
                    labelProjOther.Text = defaultResults[19];
                    labelProj.Text = defaultResults[19];
                }
                else
                {
                    CBoxProjSpec.SelectedIndex = CBoxProjSpec.Items.IndexOf(defaultResults[19]);
                    labelProj.Text = defaultResults[19];
                }
                CBoxSwingCata.SelectedIndex = CBoxSwingCata.Items.IndexOf(defaultResults[20]);
                CBoxInterface.SelectedIndex = CBoxInterface.Items.IndexOf(defaultResults[22]);
                CBoxTrackSys.SelectedIndex = CBoxTrackSys.Items.IndexOf(defaultResults[23]);
                CBoxTrackType.SelectedIndex = CBoxTrackType.Items.IndexOf(defaultResults[21]);

                labelSimGeneral.Text = defaultResults[25];

                currentChoice.cData.versPos = CBoxVersion.SelectedItem.ToString();
                ControlPanelVisibility();
            }
        }

        private void ToggleSimDesc(bool state)
        {
            Sim_SimDesc_Lbl.Visible = state;
            Sim_Description_Lbl.Visible = state;
        }

        /// <summary>
        /// Converts whole inches, less the inside removal, to feet and inches with integer
        /// division; e.g. width "150" and insW "6" give 144, 12'0", and height "100" gives 8'4".
        /// Values must be whole-number strings or Convert.ToInt32 throws.
        /// </summary>
        private string GetImpMeasure(string width, string height, string insW = "0", string insH = "0")
        {
            int WidthFeet = (Convert.ToInt32(width) - Convert.ToInt32(insW)) / 12;
            int WidthInches = (Convert.ToInt32(width) - Convert.ToInt32(insW)) % 12;
            int HeightFeet = (Convert.ToInt32(height) - Convert.ToInt32(insH)) / 12;
            int HeightInches = (Convert.ToInt32(height) - Convert.ToInt32(insH)) % 12;
            return WidthFeet.ToString() + "'" + WidthInches.ToString() + "\" W x " + HeightFeet.ToString() + "'" + HeightInches.ToString() + "\" H";
        }
        /// <summary>
        /// Converts whole inches, less the inside removal, to metres at 0.0254 per inch, rounded to
        /// two places; 144 inches gives 3.6576, shown as 3.66. The number is formatted with the
        /// current culture's decimal separator.
        /// </summary>
        private string GetMetMeasure(string width, string height, string insW = "0", string insH = "0")
        {
            double WidthMeters = Math.Round((Convert.ToInt32(width) - Convert.ToInt32(insW)) * 0.0254, 2);
            double HeightMeters = Math.Round((Convert.ToInt32(height) - Convert.ToInt32(insH)) * 0.0254, 2);
            return WidthMeters.ToString() + " m W x " + HeightMeters.ToString() + " m H";
        }
    }
}
