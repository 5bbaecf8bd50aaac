/*
 * Takes the values from the tabs and from currentChoice and applies them to the machine, and also
 * stores them in a JSON file and reads them back. SaveTheProject first sets fsgonly in
 * gameconsole.vss. It then builds or updates the customer .reg file and imports it, fills
 * dspXMLres, patches the YAML file, and, when createNewEntry is set, stores new save rows. After
 * that it calls CompileData once for each save-limit key of each group. CompileData writes values
 * into INI files, calling GenerateFile to create any that are missing, or into XML files through
 * the shared doc. dspXMLres must be filled before CompileData("XML2") runs, because that case
 * copies the list in order. SavetoJSON and LoadandPopulatewithJSONFile are a matched pair over
 * fsToolBoxSavedData, and the fade timer dims the "changes saved" labels after a save.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

namespace Systool3
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Creates the folder of fsToolBoxSavedData if it is missing, copies control and
        /// currentChoice values into fstsd, and serializes fstsd with indentation, skipping null
        /// members. It then replaces the whole file with the result.
        /// </summary>
        private void SavetoJSON()
        {
            //Define File Path
            Directory.CreateDirectory(Path.GetDirectoryName(fsToolBoxSavedData));

            //Get current licenses
            string[] currentlicense = Save_Handler.GetLicenses();

            // When fstsd is null, none of these assignments run, but the serialize-and-write step
            // below still runs.
            if (fstsd != null)
            {
                //Overview Data
                fstsd.CustomerName = NoEmptyStrings(Overview_CustomName_TxBx.Text);
                // SimName and TeamviewerID come from currentChoice's licence fields, not from the
                // text boxes. LoadandPopulatewithJSONFile writes them back into both
                // textSimName/textSimName2 and textTVID/textTVID2.
                fstsd.SimName = NoEmptyStrings(currentChoice.SimNameLic);
                fstsd.TeamviewerID = NoEmptyStrings(currentChoice.TVIDLic);
                fstsd.E6SimID = NoEmptyStrings(Overview_E6SimID_TxBx.Text);
                // Index 5 of the licence array is parsed as the sim ID. Text that is not a whole
                // number, such as "xxxxx", is stored as 0.
                fstsd.SimID = GrabandParseInt(currentlicense[5]);
                fstsd.GeneralSimName = NoEmptyStrings(labelSimGeneral.Text);
                fstsd.Projector = NoEmptyStrings(labelProj.Text);
                fstsd.IonVersionInOverview = NoEmptyStrings(IonVers_Result_Lbl.Text);
                fstsd.DSPVersion = NoEmptyStrings(DSPVers_Result_Lbl.Text);
                fstsd.E6Version = NoEmptyStrings(E6Vers_Result_Lbl.Text);
                fstsd.ShowdownVersion = NoEmptyStrings(ShowdownVers_Result_Lbl.Text);
                fstsd.FSToolboxVersion = NoEmptyStrings(SystoolVers_Result_Lbl.Text);
                fstsd.SCpackage = NoEmptyStrings(SCPackage_Result_Lbl.Text);
                fstsd.LasershotVers = NoEmptyStrings(Lasershot_Result_Lbl.Text);
                fstsd.SimSizeVersionCB = NoEmptyStrings(CBoxVersion.Text);
                // Model and size are joined with a hyphen, so "A" and "B" give "A-B". When both
                // are empty, the stored value is "-".
                fstsd.SimModel = NoEmptyStrings(currentChoice.cData.modelPos + "-" + currentChoice.cData.sizePos);
                fstsd.ProductLine = NoEmptyStrings(currentChoice.cData.productLine);
                fstsd.SimModelCB = NoEmptyStrings(Sim_Model_CB.Text);
                fstsd.SimSizeCB = NoEmptyStrings(Sim_Size_CB.Text);
                fstsd.Centermount = Sim_Centermount_ChBx.Checked;
                fstsd.Computer = NoEmptyStrings(CBoxComputer.Text);
                fstsd.ComputerOther = NoEmptyStrings(Sim_Computer_TxBx.Text);
                fstsd.ProjectorModel = NoEmptyStrings(CBoxProjSpec.Text);
                fstsd.ProjectorBrand = NoEmptyStrings(CBoxProjGroup.Text);
                fstsd.ProjectorOther = NoEmptyStrings(textProjOther.Text);
                // The width is entry 2 minus entry 14 of defaultResults, so "120" and "6" give
                // 114. When defaultResults is null, ?[] yields null, both parses give 0, and the
                // width is 0. The height uses entries 3 and 15.
                fstsd.TrackingWidth = GrabandParseDouble(defaultResults?[2]) - GrabandParseDouble(defaultResults?[14]);
                fstsd.TrackingHeight = GrabandParseDouble(defaultResults?[3]) - GrabandParseDouble(defaultResults?[15]);
                fstsd.TrackingType = NoEmptyStrings(CBoxTrackType.Text);
                fstsd.Interface = NoEmptyStrings(CBoxInterface.Text);
                fstsd.TrackingSystem = NoEmptyStrings(CBoxTrackSys.Text);
                // Numeric boxes go through GrabandParseDouble, so empty or non-numeric text is
                // saved as 0 and loads back as "0".
                fstsd.FrameSpacing = GrabandParseDouble(TextFrameSpacing.Text);
                fstsd.ImageWidth = GrabandParseDouble(TextImageW.Text);
                fstsd.ImageHeight = GrabandParseDouble(TextImageH.Text);
                fstsd.XAdjustment = GrabandParseDouble(text_posX.Text);
                fstsd.YAdjustment = GrabandParseDouble(text_posY.Text);
                fstsd.IonVersion = NoEmptyStrings(currentChoice.cData.ionVersion);
                fstsd.IonHeight = GrabandParseDouble(TextIonHeight.Text);
                fstsd.IonOrientation = NoEmptyStrings(currentChoice.cData.ionOrientation);
                fstsd.UseFsCore = simParams_FScore_ChBx.Checked;
                fstsd.PuttingState = NoEmptyStrings(CBoxPutting.Text);
                fstsd.PuttingAmount = GrabandParseDouble(text_Autodistance.Text);
                fstsd.TeeToScreen = GrabandParseDouble(TextTee2Screen.Text);
                fstsd.IonOffset = GrabandParseDouble(TextClineOffset.Text);
                // CataEnabled is read from currentChoice, while CataCheckerEnabled and IonCamera
                // are read straight from their controls.
                fstsd.CataEnabled = currentChoice.cData.cataEnabled;
                fstsd.CataCheckerEnabled = cataCheckBox.Checked;
                fstsd.IonCamera = ionEnableRadioButton.Checked;
                fstsd.SiteCode = NoEmptyStrings(textBoxSiteCode.Text);
                fstsd.SystemLicense = NoEmptyStrings(textBox_sysLic.Text);
                fstsd.GameLicense = NoEmptyStrings(textBox_gameLic.Text);
                fstsd.SalesForceID = NoEmptyStrings(currentChoice.SFIDLic);
                fstsd.FileName = NoEmptyStrings(CBoxIniEdit.Text);
                fstsd.FileContents = NoEmptyStrings(richTextBox1.Text);
                fstsd.TechLogEntry = NoEmptyStrings(richTextBox3.Text);
            }

            //Serializing and Writing
            string output = Newtonsoft.Json.JsonConvert.SerializeObject(fstsd, Newtonsoft.Json.Formatting.Indented,
                new Newtonsoft.Json.JsonSerializerSettings
                {
                    NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore
                });

            // For debugging: Output the serialized JSON string
            Console.WriteLine("JSON Output: " + output);

            // Overwrites the previous saved-data file completely; nothing from the old JSON is
            // merged in.
            File.WriteAllText(fsToolBoxSavedData, output);

        }
        /// <summary>
        /// Applies the current choice to files, the registry and the save tables. type selects the
        /// group, and createNewEntry controls whether new save rows are stored.
        /// </summary>
        private void SaveTheProject(string type = "All", bool createNewEntry = true)
        {
            // Any other value, including "license", is treated as "All".
            if (type != "All" && type != "tracks" && type != "ion" && type != "sim")
            {
                type = "All";
            }

            // These are read before any new IDs are recorded below, so they reflect the saves that
            // existed before this call. They are used only in the YAML condition.
            bool hasTracksSave = Save_Handler.GetCurrentID("ID_CurrentTracksSave") != "";
            bool hasSimSave = Save_Handler.GetCurrentID("ID_CurrentSimSave") != "";

            // With "All" every flag is set. With a single group, only that group's flag is set and
            // allIO is false.
            bool tracksIO = (type == "tracks" || type == "All");
            bool simIO = (type == "sim" || type == "All");
            bool ionIO = (type == "ion" || type == "All");
            bool allIO = (type == "All");

            //Setting the sims gameconsole.vss file.
            string gameConsoleVssPath = Path.GetFullPath(Path.Combine(sysDrive, "ProgramData\\Visual Sports\\gameconsole.vss"));
            // Runs only when gameconsole.vss exists. fsgonly is set to "True" for every trackType
            // except exactly "Linescan", and the element is created under parms if it is missing.
            // The file is saved even when parms is not found.
            if (File.Exists(gameConsoleVssPath))
            {
                doc.Load(gameConsoleVssPath);
                XmlElement parmsNode = (XmlElement)doc.SelectSingleNode("/visualsports/global/parms");
                if (parmsNode != null)
                {

                    XmlElement torbeniaOnlyNode;

                    if (doc.SelectSingleNode("/visualsports/global/parms/fsgonly") == null)
                    {
                        torbeniaOnlyNode = doc.CreateElement("fsgonly");
                        torbeniaOnlyNode.InnerText = (currentChoice.cData.trackType != "Linescan").ToString();
                        parmsNode.AppendChild(torbeniaOnlyNode);
                    }
                    else
                    {
                        ((XmlElement)doc.SelectSingleNode("/visualsports/global/parms/fsgonly")).InnerText = (currentChoice.cData.trackType != "Linescan").ToString();
                    }
                }
                doc.Save(gameConsoleVssPath);
            }


            // The customer folder name is appended directly to yamlDefaultPath, and the folder is
            // created when absent.
            string yamlFolder = yamlDefaultPath + currentChoice.custFolderName;
            if (!Directory.Exists(yamlFolder) && yamlFolder.Length > 1)
            {
                Directory.CreateDirectory(yamlFolder);

            }
            //First Setup the content
            string customRegLoc = yamlFolder + "\\" + currentChoice.custFolderName + ".reg";
            // TORBENIA sizes get a .torbenia file and all others a .yaml file, both named after
            // custFolderName inside its own folder.
            string finalYamlLoc = yamlFolder + "\\" + currentChoice.custFolderName + (currentChoice.isTORBENIA ? ".torbenia" : ".yaml");


            //now attempt to set the custom path if it does not exist
            bool customYaml = false;
            // fileExists is set to true after the .reg file is written below, so the adjust and
            // import steps treat a newly made file the same as an existing one.
            bool fileExists = File.Exists(customRegLoc);


            // The "Sport" folder skips .reg creation here, and customYaml stays false, so the
            // import below is also skipped.
            if (currentChoice.custFolderName != "Sport")
            {
                //now attempt to set the custom path if it does not exist
                if (!fileExists)
                {
                    // Each [name, value] row becomes a registry value line; for example, Foo and
                    // Bar give "Foo"="Bar".
                    string[][] dirData = Sim_Handler.GetRegData(currentChoice.custFolderName, currentChoice.isTORBENIA);
                    string[] regValueLines = new string[dirData.Length];


                    for (int i = 0; i < regValueLines.Length; i++)
                    {
                        regValueLines[i] = ("\"" + dirData[i][0] + "\"" + "=" + "\"" + dirData[i][1] + "\"");
                    }
                    // Template 0 is written first and read back as lines. The file is then
                    // rewritten with the template lines followed by the value lines built above.
                    string data = Sim_Handler.GetRegFile(0);
                    File.WriteAllText(customRegLoc, data);
                    string[] lines = File.ReadAllLines(customRegLoc);
                    string[] combinedLines = new string[lines.Length + regValueLines.Length];
                    for (int i = 0; i < lines.Length; i++)
                    {
                        // The template's lines first,
                        combinedLines[i] = lines[i];
                    }
                    for (int i = 0; i < regValueLines.Length; i++)
                    {
                        // then the size's values.
                        combinedLines[i + lines.Length] = regValueLines[i];
                    }
                    using (StreamWriter writer = new StreamWriter(customRegLoc))
                    {
                        foreach (string line in combinedLines)
                        {
                            writer.WriteLine(line);
                        }
                    }
                    fileExists = true;
                }
                // Set for every non-Sport folder, whether the .reg file was just made or already
                // existed, so the import runs on every save.
                customYaml = true;
            }


            //Change the context in the adjusted pos to better our customers
            if (tracksIO & fileExists & dsp_settings_box.Visible)
            {
                // Template 1 replaces the file. The custom path lines (those starting with a
                // quote, excluding AdjustX/AdjustY) must be read before WriteAllText wipes them.
                string data = Sim_Handler.GetRegFile(1);
                // The custom path values already in the file are written again after the adjust lines.
                List<string> customPathLines = new List<string>(File.ReadAllLines(customRegLoc)).FindAll(line => line.StartsWith("\"") && !line.Contains("AdjustX") && !line.Contains("AdjustY"));
                File.WriteAllText(customRegLoc, data);
                string[] lines = File.ReadAllLines(customRegLoc);
                string[] combinedLines = new string[lines.Length];
                for (int i = 0; i < lines.Length; i++)
                {
                    // The box text is appended as a negated quoted string. A template line ending
                    // in = with text_posX "12" becomes ...="-12".
                    if (lines[i].Contains("AdjustX"))
                    {
                        combinedLines[i] = lines[i] + "\"-" + text_posX.Text + "\"";
                    }
                    else if (lines[i].Contains("AdjustY"))
                    {
                        combinedLines[i] = lines[i] + "\"-" + text_posY.Text + "\"";
                    }
                    else
                    {
                        combinedLines[i] = lines[i];
                    }
                }
                using (StreamWriter writer = new StreamWriter(customRegLoc))
                {
                    foreach (string line in combinedLines)
                    {
                        writer.WriteLine(line);
                    }
                    // The preserved custom path lines are written after the template lines, so
                    // they stay in the file once it is imported.
                    customPathLines.ForEach(writer.WriteLine);
                }
            }
            //now finish off by adding the custom path if it doesnt exist

            if (fileExists & customYaml)
            {
                // regedit /s imports the file without prompts. WaitForExit blocks until the import
                // finishes, before any later step runs.
                Process.Start("regedit.exe", "/s \"" + customRegLoc + "\"").WaitForExit();
            }


            // The XML2 target is resolved against sysDrive. Only when that file exists is
            // dspXMLres rebuilt and written.
            if (File.Exists(Path.GetFullPath(Path.Combine(sysDrive, Sim_Handler.GetDirectoryInfo("Main", "XML2")[0][0]))))
            {
                 // initialize the list of strings
                dspXMLres.Clear();
                // The list is cleared and refilled in a fixed order, because CompileData pairs
                // entry j with location row j of "XML2". These eleven entries need at least eleven
                // location rows.
                dspXMLres.Add("8889");
                dspXMLres.Add(finalYamlLoc);
                dspXMLres.Add("3110");
                dspXMLres.Add("7777");
                // TORBENIA sizes take their payload from the registry info for DSPVers[0], and
                // other sizes use a fixed archive path. DSPVers[1] is read in every case below, so
                // DSPVers needs at least two entries.
                if (currentChoice.isTORBENIA)
                {
                    dspXMLres.Add(Sim_Handler.GetRegInfo(currentChoice.DSPVers[0], currentChoice.custFolderName, "Payload"));
                }
                else
                {
                    dspXMLres.Add("C:\\TORBENIA\\Tools\\Custom\\fsgapps.tar.gz");
                }
                dspXMLres.Add("192.168.100.100");
                // format the size name property
                dspXMLres.Add(Sim_Handler.GetRegInfo(currentChoice.DSPVers[1], currentChoice.custFolderName, "SizeName"));

                dspXMLres.Add("8888");
                dspXMLres.Add("0");
                dspXMLres.Add("1");
                dspXMLres.Add("0");
                // An empty field makes the switch key exactly "XML2".
                CompileData("XML2", "");
            }

            // The YAML file is rewritten for a tracks save when a sim save exists, for a sim save
            // when a tracks save exists, or for "All", and never for "Sport". For example, a
            // "tracks" save with no sim save skips this step, and an "ion" save alone always skips
            // it.
            if ((((tracksIO & hasSimSave) | (simIO & hasTracksSave)) | allIO) && currentChoice.custFolderName != "Sport")
            {
                // The template is fetched each time but written only when the file is missing, so
                // an existing file keeps its other lines.
                string data = Sim_Handler.GetTORBENIA_Yaml(currentChoice.custFolderName, currentChoice.isTORBENIA);
                if (!File.Exists(finalYamlLoc))
                {
                    File.WriteAllText(finalYamlLoc, data);
                }
                string[] lines = File.ReadAllLines(finalYamlLoc);
                // When no line contains "frame_spacing", the index stays 0 and the first line is
                // the one edited below.
                int frameSpacingLine = 0;

                int lineIndex = 0;
                foreach (string line in lines)
                {
                    if (line.IndexOf("frame_spacing") > -1)
                    {
                        frameSpacingLine = lineIndex;
                        break;
                    }
                    lineIndex++;
                }
                if (!currentChoice.isTORBENIA)
                {
                    // Every digit and dot is stripped from the line before frameSpacing is
                    // appended. For example, "frame_spacing: 0.75" with "1.2" becomes
                    // "frame_spacing: 1.2". TORBENIA files are written back unchanged.
                    lines[frameSpacingLine] = Regex.Replace(lines[frameSpacingLine], "[0-9.]", "") + currentChoice.cData.frameSpacing;
                }

                using (StreamWriter writer = new StreamWriter(finalYamlLoc))
                {
                    foreach (string line in lines)
                    {
                        writer.WriteLine(line);
                    }
                }
            }

            // For each selected group, the data is stored as a new row, the newest ID is read from
            // that table and shown, and the ID is recorded in the meta file. The group is then
            // copied into savedChoice so a later compare sees it as saved. Convert.ToInt32 expects
            // each latest ID to be numeric text.
            if (createNewEntry)
            {
                if (tracksIO)
                {
                    Save_Handler.SaveTheTracking(currentChoice.cData);
                    string latestid = Save_Handler.GetLatestID("save_tracking");
                    labelTracksSaveID.Text = latestid;
                    Save_Handler.UpdateMetaFile("ID_CurrentTracksSave", Convert.ToInt32(latestid));
                    savedChoice.getOverwrittenBy(currentChoice, "tracks");
                }

                if (simIO)
                {
                    Save_Handler.SaveTheSimulator(currentChoice.cData);
                    string latestid = Save_Handler.GetLatestID("save_sim");
                    labelSimSaveID.Text = latestid;
                    Save_Handler.UpdateMetaFile("ID_CurrentSimSave", Convert.ToInt32(latestid));
                    savedChoice.getOverwrittenBy(currentChoice, "sim");
                }

                if (ionIO)
                {
                    Save_Handler.SaveTheIon(currentChoice.cData);
                    string latestid = Save_Handler.GetLatestID("save_ion");
                    labelIonSaveID.Text = latestid;
                    Save_Handler.UpdateMetaFile("ID_CurrentIonSave", Convert.ToInt32(latestid));
                    savedChoice.getOverwrittenBy(currentChoice, "ion");
                    SetFSGolfSwingCatValue(currentChoice.cData.cataEnabled);
                }
                // The list of old saves is refreshed only after all of the selected groups have
                // been stored.
                PopulateOldSaves();
                // "xxxxx" is the same text as simIDLic's default. While labelSimID still holds it,
                // nothing is sent and impendingSave is set instead. After a JSON load, labelSimID
                // holds a number, which is "0" when the saved ID was not a number.
                if (labelSimID.Text != "xxxxx") new regsimid(this).SendSaveData(savedChoice, labelSimID.Text, loggedUser.userID.ToString());
                else impendingSave = true;
            }


            // A single group gets one pass with its own type. "All" gets three passes: type is
            // forced to "tracks" here, becomes "ion" after pass 0, and becomes "sim" after pass 1.
            int fileIters = 1;

            if (allIO)
            {
                fileIters = fileIters + 2;
                type = "tracks";
            }

            // Each row holds a key prefix and a count. A row such as ["Ini", "3"] with type "ion"
            // calls CompileData with Ini1, Ini2 and Ini3, each with "_ion".
            string[][] dirLimits = Sim_Handler.GetSaveLimits();

            for (int x = 0; x < fileIters; x++)
            {
                for (int y = 0; y < dirLimits.Length; y++)
                {
                    // z is read once per row, and d runs from 1 up to and including z. A count of
                    // 0 makes no calls.
                    for (int z = Convert.ToInt32(dirLimits[y][1]), d = 1; d <= z; d++)
                    {
                        CompileData(dirLimits[y][0] + d, "_" + type);
                    }
                }

                if (x == 0)
                {
                    type = "ion";
                }
                else
                {
                    type = "sim";
                }
            }

            // Signals the sync only after every file of every pass has been written.
            inputMonitor.PingSync("fsgsyncconfigfiles", "", "");
        }

        /// <summary>
        /// Creates an empty file at path and fills it with the defaults of all three groups for the
        /// key's prefix. This happens whichever group triggered the call, so the file holds sim,
        /// ion and tracks defaults together.
        /// </summary>
        private void GenerateFile(string path, string area)
        {
            // File.Create truncates or creates the file, and Dispose releases the handle so
            // IniFile can write to it.
            File.Create(path).Dispose();
            IniFile ini = new IniFile(path);
            // The area is cut after the first underscore, so "Ini1_sim" becomes "Ini1_". With no
            // underscore, IndexOf gives -1, the prefix is "", and the sections are plain "sim",
            // "ion" and "tracks".
            area = area.Substring(0, area.IndexOf('_') + 1);
            string areaSection = "";
            for (int x = 0; x < 3; x++)
            {
                switch (x)
                {
                    case 0:
                        areaSection = area + "sim";
                        break;
                    case 1:
                        areaSection = area + "ion";
                        break;
                    case 2:
                        areaSection = area + "tracks";
                        break;
                }
                string[][] areas = Sim_Handler.GetSaveDefaults(areaSection);
                for (int i = 0; i < areas.Length; i++)
                {
                    // The three entries of each default row are passed in order to ini.Write.
                    ini.Write(areas[i][0], areas[i][1], areas[i][2]);
                }
            }
        }

        /// <summary>
        /// For each target file of key, checks that its folder exists and builds the value set for
        /// key + field. For INI keys it writes each value between the two entries of a location
        /// row. For XML keys it collects values and then sets them on matching elements, and a key
        /// + field that matches no case writes nothing.
        /// </summary>
        private void CompileData(string key, string field)
        {
            var xmlValues = new List<string>();
            string[][] directoryData = Sim_Handler.GetDirectoryInfo("Main", key);
            string[][] getLocations = Sim_Handler.GetPathLocations(key + field);
            int v;
            string path;

            for (int i = 0; i < directoryData.Length; i++)
            {
                // The parent folder is the text up to the last backslash, prefixed with sysDrive.
                // When it is absent, the row is skipped without any message.
                if (Directory.Exists(sysDrive + directoryData[i][0].Substring(0, directoryData[i][0].LastIndexOf('\\'))))
                {
                    v = 0;
                    directoryData[i][0] = Path.GetFullPath(Path.Combine(sysDrive, directoryData[i][0]));
                    // XML targets must already exist. INI targets go on and are generated if
                    // missing.
                    if ((key.Contains("XML") && File.Exists(directoryData[i][0])) || !key.Contains("XML"))
                    {
                        // The width and height subtract the removals from the sizes; for example,
                        // "120" and "6" give 114. The defaults "0" and "0" give 0.
                        decimal trackW = Convert.ToDecimal(currentChoice.trackSizeW) - Convert.ToDecimal(currentChoice.trackWRemoval);
                        decimal trackH = Convert.ToDecimal(currentChoice.trackSizeH) - Convert.ToDecimal(currentChoice.trackHRemoval);
                        string trackSS = "13.5";
                        // Sport and both Linescan types take their sizes from CBInfo, rounded to
                        // one place, so LS_W "119.96" gives 120.0. Ini3_tracks tests only "Sport"
                        // and "Linescan", not "Gen3 Linescan".
                        if (currentChoice.cData.productLine == "Sport" || currentChoice.cData.trackType == "Linescan" || currentChoice.cData.trackType == "Gen3 Linescan")
                        {
                            trackW = Math.Round(Convert.ToDecimal(CBInfo.LS_W), 1);
                            trackH = Math.Round(Convert.ToDecimal(CBInfo.LS_H), 1);
                            trackSS = Math.Round(Convert.ToDecimal(CBInfo.LS_Screenspacing), 1).ToString();
                        }
                        // The cases are matched on key + field together, so "Ini1" with "_sim"
                        // selects "Ini1_sim".
                        switch (key + field)
                        {
                            //These are all designated single file stuff. field is used as _x, so need append full name.
                            case "Ini1_sim":


                                // Each INI case generates the file with defaults when it is
                                // missing, then overwrites only the listed locations.
                                if (!File.Exists(directoryData[i][0]))
                                {
                                    GenerateFile(directoryData[i][0], key + field);
                                }
                                IniFile iniData = new IniFile(directoryData[i][0]);
                                iniData.Write(getLocations[0][0], currentChoice.trackingSize, getLocations[0][1]);
                                // The model and size written here come from the combo boxes' text,
                                // not from currentChoice.
                                iniData.Write(getLocations[1][0], Sim_Model_CB.Text + "-" + Sim_Size_CB.Text, getLocations[1][1]);
                                iniData.Write(getLocations[2][0], trackW.ToString(), getLocations[2][1]);
                                iniData.Write(getLocations[3][0], trackH.ToString(), getLocations[3][1]);
                                iniData.Write(getLocations[4][0], currentChoice.cData.imageWidth, getLocations[4][1]);
                                iniData.Write(getLocations[5][0], currentChoice.cData.imageHeight, getLocations[5][1]);
                                iniData.Write(getLocations[6][0], trackSS, getLocations[6][1]);
                                break;
                            case "Ini1_tracks":
                                if (!File.Exists(directoryData[i][0]))
                                {
                                    GenerateFile(directoryData[i][0], key + field);
                                }
                                IniFile iniData2 = new IniFile(directoryData[i][0]);
                                iniData2.Write(getLocations[0][0], currentChoice.cData.frameSpacing, getLocations[0][1]);
                                iniData2.Write(getLocations[1][0], trackW.ToString(), getLocations[1][1]);
                                iniData2.Write(getLocations[2][0], trackH.ToString(), getLocations[2][1]);
                                iniData2.Write(getLocations[3][0], currentChoice.cData.imageWidth, getLocations[3][1]);
                                iniData2.Write(getLocations[4][0], currentChoice.cData.imageHeight, getLocations[4][1]);
                                iniData2.Write(getLocations[5][0], trackSS, getLocations[5][1]);
                                iniData2.Write(getLocations[6][0], currentChoice.cData.frameSpacing, getLocations[6][1]);
                                break;
                            case "Ini1_ion":


                                if (!File.Exists(directoryData[i][0]))
                                {
                                    GenerateFile(directoryData[i][0], key + field);
                                }
                                IniFile iniData4 = new IniFile(directoryData[i][0]);
                                // The booleans are written as "True" or "False".
                                iniData4.Write(getLocations[0][0], currentChoice.cData.ionEnabled.ToString(), getLocations[0][1]);
                                iniData4.Write(getLocations[1][0], currentChoice.cData.cataEnabled.ToString(), getLocations[1][1]);
                                iniData4.Write(getLocations[2][0], currentChoice.cData.cataCheckerEnabled.ToString(), getLocations[2][1]);
                                iniData4.Write(getLocations[3][0], currentChoice.cData.ionOffset, getLocations[3][1]);
                                iniData4.Write(getLocations[4][0], currentChoice.ionPutt, getLocations[4][1]);
                                break;
                            case "Ini2_sim":

                                //type is sim and active simulator
                                if (!File.Exists(directoryData[i][0]))
                                {
                                    GenerateFile(directoryData[i][0], key + field);
                                }

                                IniFile iniData5 = new IniFile(directoryData[i][0]);
                                iniData5.Write(getLocations[0][0], trackW.ToString(), getLocations[0][1]);
                                iniData5.Write(getLocations[1][0], trackH.ToString(), getLocations[1][1]);
                                break;
                            case "Ini2_tracks":


                                if (!File.Exists(directoryData[i][0]))
                                {
                                    GenerateFile(directoryData[i][0], key + field);
                                }
                                IniFile iniData6 = new IniFile(directoryData[i][0]);
                                iniData6.Write(getLocations[0][0], trackW.ToString(), getLocations[0][1]);
                                iniData6.Write(getLocations[1][0], trackH.ToString(), getLocations[1][1]);
                                break;
                            case "Ini2_ion":


                                if (!File.Exists(directoryData[i][0]))
                                {
                                    GenerateFile(directoryData[i][0], key + field);
                                }
                                IniFile iniData7 = new IniFile(directoryData[i][0]);
                                iniData7.Write(getLocations[0][0], currentChoice.cData.teeToScreen, getLocations[0][1]);
                                iniData7.Write(getLocations[1][0], currentChoice.cData.ionOffset, getLocations[1][1]);
                                Version showdownVers = new Version(ShowdownVers_Result_Lbl.Text != "-" ? ShowdownVers_Result_Lbl.Text : "0.0.0.0");
                                Version minimumCoreTrackVers = new Version("1.0.1.2");
                                // useFsCore chooses which shot detector name is written to
                                // location row 2.
                                string shotDetector = currentChoice.cData.useFsCore ? "TORBENIA_INPUT_MONITOR" : "TORBENIA_ION";
                                iniData7.Write(getLocations[2][0], shotDetector, getLocations[2][1]);
                                break;

                            case "Ini3_tracks":

                                if (!File.Exists(directoryData[i][0]))
                                {
                                    GenerateFile(directoryData[i][0], key + field);
                                }
                                IniFile iniData8 = new IniFile(directoryData[i][0]);
                                // The DLL name depends on product line and track type.
                                iniData8.Write(getLocations[0][0], currentChoice.cData.productLine == "Sport" || currentChoice.cData.trackType == "Linescan" ? "fsglibLinescan.dll" : "fsglib.dll", getLocations[0][1]);
                                break;
                            case "XML1_sim":

                                // A key containing "E" gives v = 2, which sends the file through
                                // XML_Coder below; otherwise v is 1.
                                v = key.Contains("E") ? 2 : 1;
                                // Values are divided by 12 and formatted with at most two
                                // decimals, so 114 gives "9.5" and 100 gives "8.33".
                                xmlValues.Add((trackW / 12).ToString("0.##"));
                                xmlValues.Add((trackH / 12).ToString("0.##"));
                                xmlValues.Add((Convert.ToDecimal(currentChoice.cData.imageWidth) / 12).ToString("0.##"));
                                xmlValues.Add((Convert.ToDecimal(currentChoice.cData.imageHeight) / 12).ToString("0.##"));
                                break;
                            case "XML1_tracks":

                                v = key.Contains("E") ? 2 : 1;
                                xmlValues.Add((trackW / 12).ToString("0.##"));
                                xmlValues.Add((trackH / 12).ToString("0.##"));
                                xmlValues.Add((Convert.ToDecimal(currentChoice.cData.imageWidth) / 12).ToString("0.##"));
                                xmlValues.Add((Convert.ToDecimal(currentChoice.cData.imageHeight) / 12).ToString("0.##"));
                                break;
                            case "XML1_ion":

                                v = key.Contains("E") ? 2 : 1;
                                // ionEnabled is added twice so that it fills location rows 1 and
                                // 2.
                                xmlValues.Add((Convert.ToDouble(currentChoice.cData.ionOffset) / 12).ToString("0.##"));
                                xmlValues.Add(currentChoice.cData.ionEnabled.ToString());
                                xmlValues.Add(currentChoice.cData.ionEnabled.ToString());
                                xmlValues.Add(currentChoice.ionPutt);
                                xmlValues.Add(currentChoice.ionShortPutt);
                                break;
                            case "XML2":

                                // The values come from dspXMLres as SaveTheProject filled it, in
                                // the same order.
                                v = 1;
                                for (int q = 0; q < dspXMLres.Count; q++)
                                {
                                    xmlValues.Add(dspXMLres[q]);
                                }
                                break;
                        }
                        // v stays 0 for INI cases, so only XML cases reach this block.
                        if (v > 0)
                        {
                            path = directoryData[i][0];
                            if (v == 2)
                            {
                                // When v is 2, the file's text is passed through XML_Coder with
                                // the row's entries 1 and 2, and the result is held in
                                // Britetix.xml.
                                string encryptedFile = XML_Coder(File.ReadAllText(path), directoryData[i][1], Convert.ToInt32(directoryData[i][2]));
                                path = Path.GetFullPath(Path.Combine(sysDrive, @"ProgramData\Full Swing Golf\Sim Settings\Britetix.xml"));
                                File.WriteAllText(path, encryptedFile);
                            }

                            // doc is a shared field, and Load replaces whatever it held before.
                            doc.Load(directoryData[i][0]);

                            for (int j = 0; j < xmlValues.Count; j++)
                            {
                                // Existence is checked anywhere in the document. A missing element
                                // is appended to the root with a Value attribute, and an existing
                                // one is looked up among the root's children and has its first
                                // attribute set.
                                if (doc.SelectSingleNode("//" + getLocations[j][0]) == null)
                                {
                                    XmlElement root = doc.DocumentElement;
                                    XmlElement newElement = doc.CreateElement(getLocations[j][0]);
                                    newElement.SetAttribute("Value", xmlValues[j]);
                                    root.AppendChild(newElement);
                                }
                                else doc.DocumentElement.SelectSingleNode(getLocations[j][0]).Attributes[0].Value = xmlValues[j];
                            }
                            doc.Save(directoryData[i][0]);
                            if (v == 2)
                            {
                                // When v is 2, the held file is passed through XML_Coder again,
                                // deleted, and its result is written over the original path.
                                string encryptedFile = XML_Coder(File.ReadAllText(path), directoryData[i][1], Convert.ToInt32(directoryData[i][2]));
                                File.Delete(path);
                                path = directoryData[i][0];
                                File.WriteAllText(path, encryptedFile);
                            }

                            // Cleared so the next directory row starts with an empty value list.
                            xmlValues.Clear();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the controls from the saved-data JSON. Only JsonException is caught and logged, so
        /// file errors such as a missing file reach the caller.
        /// </summary>
        private void LoadandPopulatewithJSONFile()
        {
            try
            {
                // Read and parse the JSON file
                Containers.FSToolboxSavedData jsonData = Newtonsoft.Json.JsonConvert.DeserializeObject<Containers.FSToolboxSavedData>(File.ReadAllText(fsToolBoxSavedData));

                //Populating the labels and text values with the loaded json data
                Overview_CustomName_TxBx.Text = jsonData.CustomerName;
                textSimName2.Text = jsonData.SimName;
                textTVID2.Text = jsonData.TeamviewerID.ToString();
                Overview_E6SimID_TxBx.Text = jsonData.E6SimID;
                // SimID is stored as a number, so a saved 0 shows as "0".
                textSimIDOver.Text = jsonData.SimID.ToString();
                labelSimGeneral.Text = jsonData.GeneralSimName;
                // The saved SimModel text goes into both labels.
                OVSimLabel.Text = Sim_Description_Lbl.Text = jsonData.SimModel;
                labelComputer.Text = jsonData.Computer;
                labelProj.Text = jsonData.Projector;

                // Only "Legacy", "Pro" and "Sport" select a radio button; any other value leaves
                // the current selection unchanged.
                switch (jsonData.ProductLine)
                {
                    case "Legacy":
                        Sim_Legacy_RB.Select();
                        break;
                    case "Pro":
                        Sim_Pro_RB.Select();
                        break;
                    case "Sport":
                        Sim_Sport_RB.Select();
                        break;
                }

                // Text not found in the items gives an index of -1, and setting SelectedIndex to
                // -1 clears the selection.
                Sim_Model_CB.SelectedIndex = Sim_Model_CB.Items.IndexOf(jsonData.SimModelCB);
                Sim_Size_CB.SelectedIndex = Sim_Size_CB.Items.IndexOf(jsonData.SimSizeCB);
                Sim_Centermount_ChBx.Checked = jsonData.Centermount;
                CBoxComputer.SelectedIndex = CBoxComputer.Items.IndexOf(jsonData.Computer);
                Sim_Computer_TxBx.Text = jsonData.ComputerOther;
                CBoxProjGroup.SelectedIndex = CBoxProjGroup.Items.IndexOf(jsonData.ProjectorBrand);
                CBoxProjSpec.SelectedIndex = CBoxProjSpec.Items.IndexOf(jsonData.ProjectorModel);
                textProjOther.Text = jsonData.ProjectorOther;
                // These labels show the width and height stored by SavetoJSON, which already had
                // the removals subtracted.
                TrackingWidth_Lbl.Text = jsonData.TrackingWidth.ToString();
                TrackingHeight_Lbl.Text = jsonData.TrackingHeight.ToString();
                CBoxTrackType.SelectedIndex = CBoxTrackType.Items.IndexOf(jsonData.TrackingType);
                CBoxInterface.SelectedIndex = CBoxInterface.Items.IndexOf(jsonData.Interface);
                CBoxTrackSys.SelectedIndex = CBoxTrackSys.Items.IndexOf(jsonData.TrackingSystem);
                TextFrameSpacing.Text = jsonData.FrameSpacing.ToString();
                TextImageW.Text = jsonData.ImageWidth.ToString();
                TextImageH.Text = jsonData.ImageHeight.ToString();
                text_posX.Text = jsonData.XAdjustment.ToString();
                text_posY.Text = jsonData.YAdjustment.ToString();

                // Unlisted versions leave the ion radio buttons as they are.
                switch (jsonData.IonVersion)
                {
                    case "None":
                        radio_ionNone.Select();
                        break;
                    case "1.0":
                        radio_ion1.Select();
                        break;
                    case "2.0":
                        radio_ion2.Select();
                        break;
                    case "2.5":
                        radio_ion25.Select();
                        break;
                    case "3.0":
                        radio_ion3.Select();
                        break;
                }

                TextIonHeight.Text = jsonData.IonHeight.ToString();

                // This switch matches the lower-case values. The single_right and single_left
                // cases select Single before the side.
                switch (jsonData.IonOrientation)
                {
                    case "center":
                        Radio_Center.Select();
                        break;
                    case "dual":
                        Radio_Dual.Select();
                        break;
                    case "single_unknown":
                        Radio_Single.Select();
                        break;
                    case "single_right":
                        Radio_Single.Select();
                        Radio_Right.Select();
                        break;
                    case "single_left":
                        Radio_Single.Select();
                        Radio_Left.Select();
                        break;
                }

                simParams_FScore_ChBx.Checked = jsonData.UseFsCore;
                CBoxPutting.SelectedIndex = CBoxPutting.Items.IndexOf(jsonData.PuttingState);
                text_Autodistance.Text = jsonData.PuttingAmount.ToString();
                TextTee2Screen.Text = jsonData.TeeToScreen.ToString();
                TextClineOffset.Text = jsonData.IonOffset.ToString();

                // Exactly one of the two catapult radio buttons is always selected.
                if (jsonData.CataEnabled)
                {
                    cataEnableRadioButton.Select();
                }
                else
                {
                    cataDisableRadioButton.Select();
                }

                cataCheckBox.Checked = jsonData.CataCheckerEnabled;
                ionEnableRadioButton.Checked = jsonData.IonCamera;

                // This second switch matches the capitalised values, so a stored value matches at
                // most one of the two switches. "Single Right" here selects only Radio_Right.
                switch (jsonData.IonOrientation)
                {
                    case "Center":
                        Radio_Center.Select();
                        break;
                    case "Dual":
                        Radio_Dual.Select();
                        break;
                    case "Single":
                        Radio_Single.Select();
                        break;
                    case "Single Right":
                        Radio_Right.Select();
                        break;
                    case "Single Left":
                        Radio_Left.Select();
                        break;
                }

                textBoxSiteCode.Text = jsonData.SiteCode;
                textBox_sysLic.Text = jsonData.SystemLicense;
                textBox_gameLic.Text = jsonData.GameLicense;
                textSimName.Text = jsonData.SimName;
                textTVID.Text = jsonData.TeamviewerID;
                textSFID.Text = jsonData.SalesForceID;
                labelSimID.Text = jsonData.SimID.ToString();
                CBoxIniEdit.SelectedIndex = CBoxIniEdit.Items.IndexOf(jsonData.FileName);
                richTextBox1.Text = jsonData.FileContents;
                richTextBox3.Text=jsonData.TechLogEntry;
            }
            catch (Newtonsoft.Json.JsonException jEx)
            {
                // Logs the parse error under code 1-204 with its stack trace; the fields already
                // set stay as they are.
                LogError("Exception thrown at LoadandPopulateFromJSON " + jEx.Message, jEx.StackTrace, "1-204", false);
            }
        }
        // Text for the saved-data JSON is never null: LoadandPopulatewithJSONFile looks it up in the boxes.
        private static string NoEmptyStrings(string text)
        {
            // Empty strings pass through unchanged, so NullValueHandling.Ignore never drops the
            // string fields filled through this method.
            return text ?? "";
        }
        private static double GrabandParseDouble(string text)
        {
            // Parses with the current culture; empty or non-numeric text such as "abc" gives 0.
            return double.TryParse(text, out double value) ? value : 0;
        }
        private static int GrabandParseInt(string text)
        {
            // Only whole-number text parses, so "12.0" gives 0.
            return int.TryParse(text, out int value) ? value : 0;
        }

        /// <summary>
        /// Colours the "changes saved" labels; saveApplied5 (resync) and saveApplied6 (grab local)
        /// take the colour only while whichOne names them, and stay the background colour otherwise.
        /// </summary>
        private void ModifySCLabelsThisWay(Color color)
        {
            // Every listed label gets the same colour, so the fade tick can read
            // label_changesSaved1 as the shade of all of them.
            label_changesSaved1.ForeColor = label_changesSaved2.ForeColor = label_changesSaved3.ForeColor = color;
            label_changesSaved4.ForeColor = label_changesSaved5.ForeColor = loginErrorLabel.ForeColor = color;
            saveApplied1.ForeColor = saveApplied2.ForeColor = saveApplied3.ForeColor = saveApplied4.ForeColor = color;
            saveApplied5.ForeColor = whichOne == 5 ? color : BackColor;
            saveApplied6.ForeColor = whichOne == 6 ? color : BackColor;
        }
        // Each tick moves the labels' colour a step towards the background; at the background the fade ends.
        private void FadeSaveChanges_Tick(object sender, EventArgs e)
        {
            // The current shade is read from one label and applied to all of them by
            // ModifySCLabelsThisWay.
            Color now = label_changesSaved1.ForeColor;
            // Each RGB channel moves by at most 10, so a red of 200 heading to 240 becomes 210,
            // and one at 235 becomes 240.
            Color next = Color.FromArgb(FadeStep(now.R, BackColor.R), FadeStep(now.G, BackColor.G), FadeStep(now.B, BackColor.B));
            ModifySCLabelsThisWay(next);
            if (next.ToArgb() == BackColor.ToArgb())
            {
                // Stops the timer once the colour matches the background, and resets whichOne so
                // labels 5 and 6 stay at the background colour next time.
                FadeSaveChanges.Stop();
                whichOne = 0;
            }
        }
        private static int FadeStep(int from, int to)
        {
            // The difference is clamped to ±10, so going from 0 to 25 gives 10, then 20, then 25.
            return from + Math.Max(-10, Math.Min(10, to - from));
        }

        private static string GetSoftwareVersion(string softwareKey)
        {
            string returnValue = "";

            if (softwareKey.Length > 1)
            {

                var regData = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + softwareKey, "DisplayVersion", null)
                    ?? Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + softwareKey, "DisplayVersion", null);
                string stringCheck = regData != null ? Convert.ToString(regData) : "0.0.0.0";
                // The " - Input Monitor" text is removed, so "1.2.3 - Input Monitor" gives
                // "1.2.3".
                returnValue = stringCheck.Length > 0 ? stringCheck.Replace(" - Input Monitor", "") : "0.0.0.0";
            }

            return returnValue;
        }
    }
}
