using Newtonsoft.Json;
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using Systool3.Containers;


namespace Systool3
{
    public partial class Form1 : Form
    {

        private void Apply_Click(object sender, EventArgs e)
        {
            String senderName = ((Button)sender).Name;
            switch (senderName)
            {
                case ("applyButtonSim"):
                    if (((CBoxVersion.Text != "") && (Sim_Size_CB.Text != "")))
                    {
                        setEmptyDefaults("sim");
                        firstRunSim = false;
                        
                        ModifySCLabelsThisWay(InitialColor);

                        SaveTheProject("sim");
                        FadeSaveChanges.Start();
                    }
                    else
                    {
                        Console.WriteLine("Inputs were empty");
                    }
                    break;
                case ("applyButtonTracks"):
                    if (currentChoice.cData.trackType == "Gen3 Linescan")
                    {
                        if (TextImageH.Text == "0" || sportCalIni.Read("user name", "SYSTEM SETUP") == "demo")
                        {
                            DialogResult dialogResult = MessageBox.Show("You must run Gen 3 Linescan calibration before applying changes.  Press OK to run now.", "", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                            if (dialogResult != DialogResult.OK)
                            {
                                break;
                            }
                            else
                            {
                                RunLSCalibration(true);
                                if (sportCalIni.Read("user name", "SYSTEM SETUP") != "demo" && sportCalIni.Read("user name", "SYSTEM SETUP") != null)
                                {
                                    StoreLSCalibration("ApplyClick() - \"applyButtonTracks\"");
                                    break;
                                }
                                else
                                {
                                    break; 
                                }
                            }
                        }
                    }
                    if (currentChoice.cData.trackType == "Linescan") {
                        if (TextImageH.Text == "0" || sportCalIni.Read("user name", "SYSTEM SETUP") == "demo")
                        {
                            DialogResult dialogResult = MessageBox.Show("You must run line scan calibration before applying changes.  Press OK to run now.", "", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                            if (dialogResult != DialogResult.OK)
                            {
                                break;
                            }
                            else
                            {
                                RunLSCalibration(false);
                                if (sportCalIni.Read("user name", "SYSTEM SETUP") != "demo" && sportCalIni.Read("user name", "SYSTEM SETUP") != null)
                                {
                                    StoreLSCalibration("ApplyClick() - \"applyButtonTracks\"");
                                    break;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }                       
                    }

                    setEmptyDefaults("tracks");
                    firstRunTracks = false;
                    
                    ModifySCLabelsThisWay(InitialColor);
                    SaveTheProject("tracks");
                    FadeSaveChanges.Start();
                    break;

                case ("applyButtonIon"):
                    setEmptyDefaults("ion");
                    if (Radio_Single.Checked == true && Radio_Left.Checked == false && Radio_Right.Checked == false)
                    {
                        MessageBox.Show("Please confirm with customer if ion is left or right, then fill in the appropriate field to save.");
                    }
                    
                    firstRunIon = false;
                    ModifySCLabelsThisWay(InitialColor);
                    
                    SaveTheProject("ion");
                    FadeSaveChanges.Start();
                    break;

                case ("applyButtonLicense"):
                    if (isOnline() && labelSimID.Text == "xxxxx")
                    {
                        MessageBox.Show("Please generate a sim ID before applying on this page.");
                        break;
                    }
                    bool gameLicChanged = (textBox_gameLic.Text != "" || textBox_gameLic.Text != currentChoice.MSGameLic);
                    bool sysLicChanged = (textBox_sysLic.Text != "" || textBox_sysLic.Text != currentChoice.MSSysLic);
                    if (gameLicChanged && sysLicChanged)
                    {
                        string[][] IniPaths = Sim_Handler.GetDirectoryInfo("License", "IniMS2");
                        string[][] types = Sim_Handler.GetPathLocations("IniMS2");                    

                        for (int i = 0; i < IniPaths.Length; i++)
                        {
                            IniPaths[i][0] = Path.GetFullPath(Path.Combine(sysDrive, IniPaths[i][0]));
                            if (File.Exists(IniPaths[i][0]))
                            {
                                IniFile iniF = new IniFile(IniPaths[i][0]);
                                iniF.Write(types[0][0], textBox_sysLic.Text, types[0][1]);
                                iniF.Write(types[1][0], textBox_gameLic.Text, types[1][1]);
                            }
                        }
                    }
                    if (gameLicChanged && sysLicChanged)
                    {
                        Save_Handler.UpdateLicense("MS sys lic", currentChoice.MSSysLic);
                        Save_Handler.UpdateLicense("MS game lic", currentChoice.MSGameLic);
                    }
                    Save_Handler.UpdateLicense("Sim Name", currentChoice.SimNameLic);
                    Save_Handler.UpdateLicense("TV ID", currentChoice.TVIDLic);
                    Save_Handler.UpdateLicense("SF ID", currentChoice.SFIDLic);
                    Save_Handler.UpdateLicense("Sim ID", currentChoice.simIDLic);
                    savedChoice.getOverwrittenBy(currentChoice, "license");

                    ModifySCLabelsThisWay(InitialColor);
                    if (labelSimID.Text != "xxxxx")
                    {
                        if(labelSimID.Text != "0")
                        {
                            inputMonitor.PingSync("fsgsyncconfigfiles");
                        }
                        (new regsimid(this)).SendSaveData(savedChoice, labelSimID.Text, loggedUser.userID.ToString());
                    }
                    else 
                    {
                        impendingSave = true;
                    }

                    FadeSaveChanges.Start();
                    break;

                case ("applyButtonOtherFile"):
                    if (probablyChanged)
                    {
                        ModifySCLabelsThisWay(InitialColor);
                        FadeSaveChanges.Start();
                        using (StreamWriter outputFile = new StreamWriter(iniPaths[CBoxIniEdit.SelectedIndex]))
                        {
                            foreach (string line in richTextBox1.Lines) { outputFile.WriteLine(line);}
                        }
                        iniFileText = richTextBox1.Text;
                        probablyChanged = false;
                    }
                    break;

                default:
                    break;
            }
            inputMonitor.PingSync("fsgsyncconfigfiles");
            SavetoJSON();
        }

        private bool isOnline()
        {
            try
            {
                using (Ping ping = new Ping())
                {
                    var reply = ping.Send(System.Configuration.ConfigurationManager.AppSettings["OnlineCheckAddress"]);
                    return reply.Status == IPStatus.Success;
                }
            }
            catch
            {
                return false;
            }
        }

        private void setEmptyDefaults(string group = "All")
        {
            string timeStamp = DateTime.Now.ToString("MM/dd/yyyy-HH:mm");
            int doCount = 1;

            if (group == "All")
            {
                doCount += 2; // doing the others as well
                group = "sim";
            }
            for (int i = 0; i < doCount; i++)
            {
                switch (group)
                {
                    case "sim":
                        currentChoice.cData.saveNameSim = Sim_Model_CB.Text + "-" + Sim_Size_CB.Text + "-" + timeStamp;
                        group = "tracks"; // doing the others as well
                        continue;

                    case "tracks":
                        currentChoice.cData.saveNameTracks = (Sim_Model_CB.Text.Contains("Place") ? Sim_Model_CB.Text : "") + "-" + timeStamp;
                        TextFrameSpacing.Text = (TextFrameSpacing.Text == "") ? defaultResults[6] : TextFrameSpacing.Text;
                        TextImageW.Text = (TextImageW.Text == "") ? defaultResults[4] : TextImageW.Text;
                        TextImageH.Text = (TextImageH.Text == "") ? defaultResults[5] : TextImageH.Text;
                        group = "ion"; // doing the others as well
                        continue;

                    case "ion":
                        currentChoice.cData.saveNameIon = (Sim_Model_CB.Text.Contains("Place ") ? Sim_Model_CB.Text : "") + "-" + timeStamp;
                        TextIonHeight.Text = (TextIonHeight.Text == "") ? defaultResults[7] : TextIonHeight.Text;
                        TextClineOffset.Text = (TextClineOffset.Text == "") ? (Sim_Centermount_ChBx.Checked ? "0.0" : defaultOffset) : TextClineOffset.Text;
                        TextTee2Screen.Text = (TextTee2Screen.Text == "") ? defaultResults[9] : TextTee2Screen.Text;
                        continue;

                    default:
                        continue;
                }
            }
        }

        private void buttonApplyAll_Click(object sender, EventArgs e)
        {
            setEmptyDefaults();
            if (Radio_Single.Checked == true && Radio_Left.Checked == false && Radio_Right.Checked == false)
            {
                MessageBox.Show("Please confirm with customer if ion is left or right, then fill in the appropriate field in Ion tab to save.");
                return;
            }
            if (firstRunIon || firstRunTracks || firstRunSim || !currentChoice.compare(savedChoice, "All"))
            {
                firstRunIon = firstRunTracks = firstRunSim = false;
                ModifySCLabelsThisWay(InitialColor);
                SaveTheProject("All");
                FadeSaveChanges.Start();
            }
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            String senderName = ((Button)sender).Name;
            switch (senderName)
            {
                case ("cancelButtonSim"):
                    OverwriteVisibleFields(savedChoice.cData, "sim");
                    currentChoice.getOverwrittenBy(savedChoice, "sim");
                    return;

                case ("cancelButtonTracks"):
                    OverwriteVisibleFields(savedChoice.cData, "tracks");
                    text_posX.Text = savedChoice.dsp_wall;
                    text_posY.Text = savedChoice.dsp_ceil;
                    currentChoice.getOverwrittenBy(savedChoice, "tracks");
                    return;

                case ("cancelButtonIon"):
                    OverwriteVisibleFields(savedChoice.cData, "ion");
                    simParams_FScore_ChBx.Checked = savedChoice.cData.useFsCore;
                    currentChoice.getOverwrittenBy(savedChoice, "ion");
                    return;

                case ("cancelButtonLicense"):
                    textBox_gameLic.Text = savedChoice.MSGameLic;
                    textBox_sysLic.Text = savedChoice.MSSysLic;
                    textSimName.Text = savedChoice.SimNameLic;
                    textTVID.Text = savedChoice.TVIDLic;
                    textSFID.Text = savedChoice.SFIDLic;
                    labelSimID.Text = savedChoice.simIDLic;
                    currentChoice.getOverwrittenBy(savedChoice, "license");
                    return;

                case ("cancelButtonOtherFile"):
                    richTextBox1.Text = iniFileText;
                    probablyChanged = false;
                    return;

                default:
                    return;
            }
        }

        /// <summary>
        /// Shows a save's values of one group ("sim", "tracks" or "ion") in that tab's fields; their
        /// handlers then carry the values into currentChoice.
        /// </summary>
        private void OverwriteVisibleFields(SaveData sd, string group)
        {
            switch (group)
            {
                case ("sim"):
                    if (sd.productLine == "Legacy") { Sim_Legacy_RB.Checked = true; }
                    else if (sd.productLine == "Pro") { Sim_Pro_RB.Checked = true; }
                    else if (sd.productLine == "Sport") { Sim_Sport_RB.Checked = true; }
                    Sim_Model_CB.SelectedIndex = Sim_Model_CB.Items.IndexOf(sd.modelPos);
                    Sim_Size_CB.SelectedIndex = Sim_Size_CB.Items.IndexOf(sd.sizePos);
                    CBoxVersion.SelectedIndex = CBoxVersion.Items.IndexOf(sd.versPos);
                    if (sd.simComp.StartsWith("Other"))
                    {
                        CBoxComputer.SelectedIndex = CBoxComputer.Items.IndexOf("Other");
                        Sim_Computer_TxBx.Text = sd.simComp.Replace("Other - ", "");
                    }
                    else
                    {
                        CBoxComputer.SelectedIndex = CBoxComputer.Items.IndexOf(sd.simComp);
                    }
                    labelComputer.Text = sd.simComp;
                    CBoxProjGroup.SelectedIndex = CBoxProjGroup.Items.IndexOf(sd.simProj1);
                    if (sd.simProj1 == "Other") { textProjOther.Text = sd.simProj2; }
                    else { CBoxProjSpec.SelectedIndex = CBoxProjSpec.Items.IndexOf(sd.simProj2); }
                    CBoxSwingCata.SelectedIndex = CBoxSwingCata.Items.IndexOf(sd.simSC);
                    break;

                case ("tracks"):
                    CBoxTrackType.SelectedIndex = CBoxTrackType.Items.IndexOf(sd.trackType);
                    CBoxInterface.SelectedIndex = CBoxInterface.Items.IndexOf(sd.trackInterface);
                    CBoxTrackSys.SelectedIndex = CBoxTrackSys.Items.IndexOf(sd.trackSystemType);
                    TextFrameSpacing.Text = sd.frameSpacing;
                    TextImageW.Text = sd.imageWidth;
                    TextImageH.Text = sd.imageHeight;
                    break;

                case ("ion"):
                    RadioButton ionRadio = sd.ionVersion == "ION1" ? radio_ion1 : sd.ionVersion == "ION2" ? radio_ion2 :
                        sd.ionVersion == "ION2.5" ? radio_ion25 : sd.ionVersion == "ION3" ? radio_ion3 : radio_ionNone;
                    ionRadio.Checked = true;
                    TextTee2Screen.Text = sd.teeToScreen;
                    TextIonHeight.Text = sd.ionHeight;
                    if (sd.ionOrientation == "center") { Radio_Center.Checked = true; }
                    else if (sd.ionOrientation == "dual") { Radio_Dual.Checked = true; }
                    else if (sd.ionOrientation.StartsWith("single"))
                    {
                        Radio_Single.Checked = true;
                        Radio_Left.Checked = sd.ionOrientation == "single_left";
                        Radio_Right.Checked = sd.ionOrientation == "single_right";
                    }
                    TextClineOffset.Text = sd.ionOffset;
                    (sd.cataEnabled ? cataEnableRadioButton : cataDisableRadioButton).Checked = true;
                    cataCheckBox.Checked = sd.cataCheckerEnabled;
                    (sd.ionEnabled ? ionEnableRadioButton : ionDisableRadioButton).Checked = true;
                    CBoxPutting.SelectedIndex = CBoxPutting.Items.IndexOf(sd.puttingPos);
                    text_Autodistance.Text = sd.puttingAmt;
                    break;
            }
        }

        private void quitButton_Click(object sender, EventArgs e)
        {
            Button owner = sender as Button;

            string tabNumber = owner.Name[owner.Name.Length - 1].ToString();

            if (tabNumber == "0")
            {
                string tabName = TabControl_Main.SelectedTab.Name;
                tabNumber = tabName[tabName.Length - 1].ToString();
            }

            bool isSaved = true;
            switch (tabNumber)
            {
                case ("1"):
                    isSaved = currentChoice.compare(savedChoice, "sim");
                    break;

                case ("2"):
                    isSaved = currentChoice.compare(savedChoice, "tracks");
                    break;

                case ("3"):
                    isSaved = currentChoice.compare(savedChoice, "ion");
                    break;

                case ("4"):
                    isSaved = currentChoice.compare(savedChoice, "license");
                    break;

                case ("5"):
                    isSaved = !probablyChanged;
                    break;

                case ("6"):
                    isSaved = true;
                    break;

                case ("7"):
                    isSaved = true;
                    break;
                default:
                    Application.Exit();
                    break;
            }

            if (isSaved)
            {
                Application.Exit();
            }
            else
            {
                DialogResult dialogResult = MessageBox.Show("Unsaved changes will be lost.  Are you sure you want to quit?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dialogResult == DialogResult.Yes)
                {
                    Application.Exit();
                }
            }
        }

        private void SimRadButtonSet_CheckedChanged(object sender, EventArgs e)
        {
            String senderName = ((RadioButton)sender).Name;
            switch (senderName)
            {
                case ("Sim_Legacy_RB"):
                    
                    currentChoice.cData.productLine = "Legacy";
                    fstsd.ProductLine = "Legacy";
                    break;
                case ("Sim_Sport_RB"):
                    currentChoice.cData.productLine = "Sport";
                    fstsd.ProductLine = "Sport";
                    break;
                case ("Sim_Pro_RB"):
                    currentChoice.cData.productLine = "Pro";
                    fstsd.ProductLine = "Pro";
                    break;
                default:
                    break;
            }
            Sim_Model_CB.Enabled = true;
            RefreshSim_Model_CB();
        }



        private void SimTextFields_TextChanged(object sender, EventArgs e)
        {
            String senderName = ((TextBox)sender).Name;
            switch (senderName)
            {
                case ("TextImageW"):
                    currentChoice.cData.imageWidth = TextImageW.Text;
                    break;
                case ("TextImageH"):
                    currentChoice.cData.imageHeight = TextImageH.Text;
                    break;
                case ("TextFrameSpacing"):
                    currentChoice.cData.frameSpacing = TextFrameSpacing.Text;
                    break;
                case ("text_posX"):
                    currentChoice.dsp_wall = text_posX.Text;
                    break;
                case ("text_posY"):
                    currentChoice.dsp_ceil = text_posY.Text;
                    break;
                default:
                    break;
            }
        }


        private void IonVers_CheckedChanged(object sender, EventArgs e)
        {
            switch (((RadioButton)sender).Name)
            {
                case ("radio_ionNone"):
                    currentChoice.cData.ionVersion = "NONE";
                    fstsd.IonVersion = "None";
                    if (!currentChoice.cData.modelPos.Contains("30") && !currentChoice.cData.modelPos.Contains("32"))
                    {
                        updateOffset("21");
                    }
                    else
                    {
                        updateOffset("26");
                    }
                    IonTemplatePanel.Visible = false;
                    DisableIonPage();
                    break;
                case ("radio_ion1"):
                    currentChoice.cData.ionVersion = "ION1";
                    fstsd.IonVersion = "1.0";
                    updateOffset("21");
                    IonTemplatePanel.Visible = true;
                    EnableIonPage();
                    break;
                case ("radio_ion2"):
                    currentChoice.cData.ionVersion = "ION2";
                    fstsd.IonVersion = "2.0";
                    updateOffset("21");
                    IonTemplatePanel.Visible = true;
                    EnableIonPage();
                    break;
                case ("radio_ion25"):
                    currentChoice.cData.ionVersion = "ION2.5";
                    fstsd.IonVersion = "2.5";
                    updateOffset("21");
                    IonTemplatePanel.Visible = false;
                    EnableIonPage();
                    break;
                case ("radio_ion3"):
                    currentChoice.cData.ionVersion = "ION3";
                    fstsd.IonVersion = "3.0";
                    updateOffset("26");
                    IonTemplatePanel.Visible = false;
                    EnableIonPage(false);
                    break;
                default:
                    break;
            }
            if (currentChoice.cData.productLine == "Sport")
            {
                LoadButtons("Sport");
            }
            else
            {
                LoadButtons("Pro");
            }
        }
        private void DisableIonPage()
        {
            if (currentChoice.cData.modelPos.Contains("25"))
            {
                TextClineOffset.Text = "0.0";
            }
            TextTee2Screen.Text = defaultTeeToScreen;
            gBox_IonCamera.Enabled = false;
            gBox_IonOffset.Enabled = false;
            gBox_IonPrimVar.Enabled = false;
            gBox_SwingCata.Enabled = false;
            gPanel_IonPutting.Enabled = false;
            mainButton2.Visible = false;
            mainButton3.Visible = false;
            mainButton4.Visible = false;
        }
        private void EnableIonPage(bool button3Val = true)
        {
            gBox_IonCamera.Enabled = true;
            gBox_IonOffset.Enabled = true;
            gBox_IonPrimVar.Enabled = true;
            gBox_SwingCata.Enabled = true;
            gPanel_IonPutting.Enabled = true;
            mainButton2.Visible = true;
            mainButton3.Visible = button3Val;
            mainButton4.Visible = true;
        }

        private void updateOffset(string newOffset)
        {
            if (defaultOffset != newOffset && !currentChoice.cData.modelPos.Contains("25"))
            {
                TextClineOffset.Text = newOffset;
            }
            defaultOffset = newOffset;
        }

        private void CBoxPutting_SelectedIndexChanged(object sender, EventArgs e)
        {
            currentChoice.ionPutt = CBoxPutting.Text;
            currentChoice.cData.puttingPos = CBoxPutting.Text;

            switch (CBoxPutting.Text)
            {
                case ("Off"):
                    labelIonPuttingDesc.Text = "No putts use ion camera tracking.";
                    break;

                case ("Short"):
                    labelIonPuttingDesc.Text = "All putts within above distance use ion camera tracking.";
                    break;

                case ("All"):
                    labelIonPuttingDesc.Text = "All putts use ion camera tracking.";
                    break;
            }
        }


        private void IonTextFields_TextChanged(object sender, EventArgs e)
        {
            String senderName = ((TextBox)sender).Name;
            switch (senderName)
            {
                case ("TextIonHeight"):
                    currentChoice.cData.ionHeight = TextIonHeight.Text;
                    break;
                case ("TextTee2Screen"):
                    currentChoice.cData.teeToScreen = TextTee2Screen.Text;
                    break;
                case ("TextClineOffset"):
                    currentChoice.cData.ionOffset = TextClineOffset.Text;
                    if (TextClineOffset.Text != "")
                    {
                        if (TextClineOffset.Text == "0" || TextClineOffset.Text == "0.0")
                        {
                            if (!Radio_Center.Checked)
                            {
                                Radio_Dual.Checked = false;
                                Radio_Center.Checked = true;
                            }
                        }
                        else if (TextClineOffset.Text != "0" && TextClineOffset.Text != "0.0" && Radio_Center.Checked)
                        {
                            Radio_Center.Checked = false;
                            Radio_Dual.Checked = true;
                        }
                    }
                    break;
                case ("text_Autodistance"):
                    currentChoice.cData.puttingAmt = text_Autodistance.Text;
                    break;
                default:
                    break;
            }
        }


        private void IonSwingCata_CheckedChanged(object sender, EventArgs e)
        {
            switch (((RadioButton)sender).Name)
            {
                case ("cataEnableRadioButton"):
                    currentChoice.cData.cataEnabled = true;
                    fstsd.CataEnabled = true;
                    SetFSGolfSwingCatValue(true);
                    break;
                case ("cataDisableRadioButton"):
                    currentChoice.cData.cataEnabled = false;
                    fstsd.CataEnabled = false;
                    SetFSGolfSwingCatValue(false);
                    if (currentChoice.cData.cataCheckerEnabled)
                    {
                        currentChoice.cData.cataCheckerEnabled = false;
                        cataCheckBox.Checked = false;
                    }
                    break;
                default:
                    break;
            }
        }

        private void cataCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            
            if (currentChoice.cData.cataEnabled)
            {
                currentChoice.cData.cataCheckerEnabled = cataCheckBox.Checked;
            }
            else
            {
                cataCheckBox.Checked = false;
                currentChoice.cData.cataCheckerEnabled = false;
            }
        }

        private void IonIonEnable_CheckedChanged(object sender, EventArgs e)
        {
            switch (((RadioButton)sender).Name)
            {
                case ("ionEnableRadioButton"):
                    currentChoice.cData.ionEnabled = true;
                    break;
                case ("ionDisableRadioButton"):
                    currentChoice.cData.ionEnabled = false;
                    break;
                default:
                    break;
            }
        }

        private void IonIonOffset_CheckedChanged(object sender, EventArgs e)
        {
            if (!((RadioButton)sender).Checked) { return; }
            switch (((RadioButton)sender).Name)
            {
                case ("Radio_Center"):
                    Radio_Left.Checked = false;
                    Radio_Right.Checked = false;
                    RL_Panel.Visible = false;
                    currentChoice.cData.ionOrientation = "center";
                    fstsd.IonOrientation = "center";
                    Sim_Centermount_ChBx.Checked = true;
                    if (currentChoice.cData.ionOffset != "0" && currentChoice.cData.ionOffset != "0.0") {
                        TextClineOffset.Text = "0.0";
                    }
                    break;
                case ("Radio_Dual"):
                    Radio_Left.Checked = false;
                    Radio_Right.Checked = false;
                    RL_Panel.Visible = false;
                    currentChoice.cData.ionOrientation = "dual";
                    fstsd.IonOrientation = "dual";
                    Sim_Centermount_ChBx.Checked = false;
                    if (currentChoice.cData.ionOffset == "0" || currentChoice.cData.ionOffset == "0.0" || currentChoice.cData.ionOffset == "") {
                        TextClineOffset.Text = this.radio_ion3.Checked ? "26" : "21";
                    }
                    break;
                case ("Radio_Single"):
                    RL_Panel.Visible = true;
                    currentChoice.cData.ionOrientation = "single_unknown";
                    fstsd.IonOrientation = "single_unknown";
                    Sim_Centermount_ChBx.Checked = false;
                    if (currentChoice.cData.ionOffset == "0" || currentChoice.cData.ionOffset == "0.0" || currentChoice.cData.ionOffset == "") {
                        TextClineOffset.Text = this.radio_ion3.Checked ? "26" : "21";
                    }
                    break;
                case ("Radio_Right"):
                    currentChoice.cData.ionOrientation = "single_right";
                    fstsd.IonOrientation = "single_right";
                    break;
                case ("Radio_Left"):
                    currentChoice.cData.ionOrientation = "single_left";
                    fstsd.IonOrientation = "single_left";
                    break;
                default:
                    break;
            }
        }

        private void SimParams_FScore_ChBx_CheckedChanged(object sender, EventArgs e)
        {
            currentChoice.cData.useFsCore = simParams_FScore_ChBx.Checked;
            fstsd.UseFsCore = simParams_FScore_ChBx.Checked;
        }

        private void textBox_Access_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode.Equals(Keys.Return))
            {
                button_Unlock.PerformClick();
            }
        }

        private void textBoxTSInitials_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode.Equals(Keys.Return))
            {
                textBox_Access.Select();
            }
        }

        private void rtb_MS_Enter(object sender, EventArgs e)
        {
            Form1.HideCaret(this.Handle);
        }

        private void rtb_MS_Click(object sender, EventArgs e)
        {
            Form1.HideCaret(this.Handle);
        }

        private void buttonGenerateSC_Click(object sender, EventArgs e)
        {

            textBoxSiteCode.Text = multisportLicenses.GetSCString();
            labelSiteCode.Visible = true;
            textBoxSiteCode.Enabled = true;
        }

        private void buttonGenerateSID_Click(object sender, EventArgs e)
        {
            if (textSimName.Text == "")
            {
                MessageBox.Show("Please enter a sim name to generate a sim ID.");
                return;
            }
            buttonGenerateSID.Enabled = false;
            countSID = 0;
            DisableSID.Start();
            regsimid simIDGenerator = new regsimid(this);
            textTVID.Text = textTVID.Text == "" ? "0" : textTVID.Text;
            textSFID.Text = textSFID.Text == "" ? "0" : textSFID.Text;

            simIDGenerator.RegisterNewSimId(currentChoice.SimNameLic, currentChoice.TVIDLic, currentChoice.SFIDLic, loggedUser.userID, 
                loggedUser.orgID);
        }

        private void DisableSID_Tick(object sender, EventArgs e)
        {
            countSID += 1;
            if (countSID >= 30)
            {
                buttonGenerateSID.Enabled = true;
                DisableSID.Stop();
            }
        }

        public void SendInfo(string info)
        {
            if (tabPage4.InvokeRequired)
            {
                tabPage4.BeginInvoke(new MethodInvoker(() =>
                {
                    DoSendInfo(info);
                }
                ));
            }
            else 
            {
                DoSendInfo(info);
            }
        }

        private void DoSendInfo(string info) 
        {
            labelSimID.Text = info;
            currentChoice.simIDLic = info;
            int simID;
            fstsd.SimID = int.TryParse(info, out simID) ? simID : 0;
            if (info == "err1" || info == "err2" || info == "err3")
            {
                currentChoice.simIDLic = "0";
            }
            labelSimIDNoWrite.Visible = true;
            labelSimID.Visible = true;
            buttonGenerateSC.Enabled = true;
            if (currentChoice.simIDLic != "0")
            {
                impendingSave = false;
                Save_Handler.UpdateLicense("Sim Name", currentChoice.SimNameLic);
                Save_Handler.UpdateLicense("TV ID", currentChoice.TVIDLic);
                Save_Handler.UpdateLicense("SF ID", currentChoice.SFIDLic);
                Save_Handler.UpdateLicense("Sim ID", currentChoice.simIDLic);

                (new regsimid(this)).SendSaveData(savedChoice, labelSimID.Text, loggedUser.userID.ToString());
            }
        }

        public void ReceiveSimInfo(string info)
        {
            try
            {
                if (tabPage7.InvokeRequired)
                {
                    tabPage7.BeginInvoke(new MethodInvoker(() =>
                    {
                        DoReceiveSimInfo(info);
                    }
                    ));
                }
                else
                {
                    DoReceiveSimInfo(info);
                }
            }
            catch (Exception e) 
            {
                Console.WriteLine(e);
            }
        }

        private void DoReceiveSimInfo(string info)
        {
            if (info != "err1" && info != "err2" && info != "err3")
            {
                ServerSimInfo simInfo = JsonConvert.DeserializeObject<ServerSimInfo>(info);

                // This is put before the textBoxes are refilled so the text changed function doesn't bork up the info.
                fstsd.SalesForceID = textSFID.Text = currentChoice.SFIDLic = simInfo.SalesforceID;
                fstsd.SimName = textSimName.Text = textSimName2.Text = currentChoice.SimNameLic = simInfo.Name;
                fstsd.TeamviewerID = textTVID.Text = textTVID2.Text = currentChoice.TVIDLic = simInfo.TeamviewerID;

                Save_Handler.UpdateLicense("Sim Name", currentChoice.SimNameLic);
                Save_Handler.UpdateLicense("TV ID", currentChoice.TVIDLic);
                Save_Handler.UpdateLicense("SF ID", currentChoice.SFIDLic);
            }
        }

        public void ReceiveLoginInfo(string info, string statusCode = "") 
        {
            try
            {
                if (tabPage7.InvokeRequired)
                {
                    tabPage7.BeginInvoke(new MethodInvoker(() =>
                    {
                        DoReceiveLoginInfo(info, statusCode);
                    }
                    ));
                }
                else
                {
                    DoReceiveLoginInfo(info, statusCode);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        private void DoReceiveLoginInfo(string info, string statusCode) 
        {
            bool passed = true; 
            switch(info) 
            {
                case "err1":
                    passed = false;
                    loginErrorLabel.Text = "Incorrect username/password";
                    break;                
                case "err2":
                    passed = false;
                    loginErrorLabel.Text = "Server Error";
                    break;
                case "err3":
                    passed = false;
                    loginErrorLabel.Text = "Connection failed. Error: " + statusCode;
                    break;
                case "err4":
                    passed = false;
                    loginErrorLabel.Text = "Limited/Missing Internet Connection";
                    break;
            }

            if(passed) 
            {
                loggedUser = JsonConvert.DeserializeObject<LoginInfo>(info);
                loggedUser.nameFirst = loggedUser.nameFirst + " " + loggedUser.nameLast;

                textBoxTSInitials.Enabled = false;
                textBox_Access.Enabled = false;
                AccessDenied_Icon.Visible = false;
                AccessGranted_Icon.Visible = true;
                button_Unlock.Enabled = false;
                canBeAccessed = true;
            } else if(info != "err1" && mightBypass) {
                loggedUser = new LoginInfo();
                loggedUser.nameFirst = "Local-" + textBoxTSInitials.Text;
                textBoxTSInitials.Enabled = false;
                textBox_Access.Enabled = false;
                AccessDenied_Icon.Visible = false;
                AccessGranted_Icon.Visible = true;
                button_Unlock.Enabled = false;
                canBeAccessed = true;
            } else {
                if (info != "err1") {
                    labelOfflineMode1.Visible = true;
                    labelOfflineMode2.Visible = true;
                    buttonGenerateSID.Enabled = false;
                }
                ModifySCLabelsThisWay(InitialColor);
                FadeSaveChanges.Start();
                return;
            }
        }

        private void button_Unlock_Click(object sender, EventArgs e)
        {
            loginErrorLabel.Text = "";
            (new regsimid(this)).Login(textBoxTSInitials.Text, textBox_Access.Text);
        }

        private void LSCalButton_Click(object sender, EventArgs e)
        {
            RunLSCalibration(currentChoice.cData.trackType == "Gen3 Linescan");
            if (sportCalIni.Read("user name", "SYSTEM SETUP") != "demo" && sportCalIni.Read("user name", "SYSTEM SETUP") != null)
            {
                StoreLSCalibration("LSCalButton_Click()");
            }
        }

        private void LockToggle_Click(object sender, EventArgs e)
        {
            boxIsLocked = !boxIsLocked;
            pictureLock.Image = boxIsLocked ? Properties.Resources.locked : Properties.Resources.locked2;
            labelLock.Text = boxIsLocked ? "Locked" : "Unlocked";
        }

        /// <summary>
        /// Starts the program of a control-panel button from ButtonTable. A program that already runs
        /// is brought to the front instead, and nothing starts while the competing program (MiscPaths)
        /// runs. The buttons then stay disabled for PreventClickForSeconds.
        /// </summary>
        private void mainButton_Click(object sender, EventArgs e)
        {
            string[] info = Sim_Handler.GetButtonInfo(((Button)sender).Name.Replace(buttonName, ""), buttonGroup);
            if (info.Length == 0) { return; }
            string exePath = Path.GetFullPath(Path.Combine(sysDrive, info[1]));
            bool trackable = info[9] != "1";
            if (info[5] != "" && info[5] != "0")
            {
                string[] competing = Sim_Handler.GetMiscInfo(info[5]);
                if (competing.Length > 0 && processIsRunning(Path.GetDirectoryName(Path.GetFullPath(Path.Combine(sysDrive, competing[1]))), competing[0]))
                {
                    MessageBox.Show("Please close " + competing[0] + " before starting " + info[0] + ".");
                    return;
                }
            }
            if (trackable && processIsRunning(Path.GetDirectoryName(exePath), info[4]))
            {
                IntPtr handle = findProcess(Path.GetDirectoryName(exePath), info[4]).MainWindowHandle;
                if (IsIconic(handle)) { ShowWindowAsync(handle, 9); }
                SetForegroundWindow(handle);
                return;
            }
            Process.Start(new ProcessStartInfo(exePath) { WorkingDirectory = Path.GetDirectoryName(exePath) });
            if (info[3] != "")
            {
                string secondPath = Path.GetFullPath(Path.Combine(sysDrive, info[3]));
                if (!processIsRunning(Path.GetDirectoryName(secondPath), info[7]))
                {
                    Process.Start(new ProcessStartInfo(secondPath) { WorkingDirectory = Path.GetDirectoryName(secondPath) });
                }
            }
            DisButTimeCap = GrabandParseInt(info[6]);
            if (DisButTimeCap > 0)
            {
                EnablePanelButtons(false);
                DisButTimer = 0;
                DisableButtons.Start();
            }
        }

        private void CBoxIniEdit_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (CBoxIniEdit.SelectedIndex < 0) { return; }
            string file = iniPaths[CBoxIniEdit.SelectedIndex];
            iniFileText = File.Exists(file) ? File.ReadAllText(file) : "";
            richTextBox1.Text = iniFileText;
            probablyChanged = false;
        }

        private void richTextBox1_TextChanged(object sender, EventArgs e)
        {
            probablyChanged = CBoxIniEdit.SelectedIndex >= 0 && richTextBox1.Text != iniFileText;
        }

        /// <summary>
        /// Lists the saves of each save table and the stored calibrations, newest first, keeping
        /// their IDs in oldSavePos (sim, tracks, ion) and oldCalPos.
        /// </summary>
        private void PopulateOldSaves()
        {
            ComboBox[] boxes = { CBoxOldSavesSim, CBoxOldSavesTracks, CBoxOldSavesIon };
            string[] tables = { "save_sim", "save_tracking", "save_ion" };
            oldSavePos = new List<List<int>>();
            for (int t = 0; t < boxes.Length; t++)
            {
                boxes[t].Items.Clear();
                List<int> ids = new List<int>();
                foreach (string[] save in Save_Handler.GetOldSaves(tables[t]))
                {
                    boxes[t].Items.Add(save[0] + " - " + save[1]);
                    ids.Add(Convert.ToInt32(save[0]));
                }
                oldSavePos.Add(ids);
            }
            CBoxLSSaves.Items.Clear();
            oldCalPos = new List<int>();
            foreach (string[] cal in Save_Handler.GetOldCalFiles())
            {
                CBoxLSSaves.Items.Add(cal[0] + " - " + cal[1]);
                oldCalPos.Add(Convert.ToInt32(cal[0]));
            }
        }

        private void OldSaves_Click(object sender, EventArgs e)
        {
            switch (((Button)sender).Name)
            {
                case ("buttonOldSavesSim"):
                    if (CBoxOldSavesSim.SelectedIndex < 0) { return; }
                    RestoreOldSave(oldSavePos[0][CBoxOldSavesSim.SelectedIndex], "sim", "ID_CurrentSimSave", labelSimSaveID);
                    break;
                case ("buttonOldSavesTracks"):
                    if (CBoxOldSavesTracks.SelectedIndex < 0) { return; }
                    RestoreOldSave(oldSavePos[1][CBoxOldSavesTracks.SelectedIndex], "tracks", "ID_CurrentTracksSave", labelTracksSaveID);
                    break;
                case ("buttonOldSavesIon"):
                    if (CBoxOldSavesIon.SelectedIndex < 0) { return; }
                    RestoreOldSave(oldSavePos[2][CBoxOldSavesIon.SelectedIndex], "ion", "ID_CurrentIonSave", labelIonSaveID);
                    break;
                case ("buttonOldSaveslinescanCal"):
                    if (CBoxLSSaves.SelectedIndex < 0) { return; }
                    int calID = oldCalPos[CBoxLSSaves.SelectedIndex];
                    File.WriteAllText(sportCalIni.FilePath, Save_Handler.GetCalibrationFile(calID.ToString()));
                    CBInfo = Save_Handler.GetMSData(calID.ToString());
                    string[][] keys = Sim_Handler.GetPathLocations("LSCal");
                    CBInfo.LS_Screenspacing = sportCalIni.Read(keys[3][0], keys[3][1]);
                    TextImageW.Text = CBInfo.image_W;
                    TextImageH.Text = CBInfo.image_H;
                    TextFrameSpacing.Text = CBInfo.LS_Framespacing;
                    Save_Handler.UpdateMetaFile("ID_CurrentCalFile", calID);
                    labelCamID.Text = calID.ToString();
                    break;
            }
        }

        private void RestoreOldSave(int id, string group, string metaColumn, Label idLabel)
        {
            SaveData sd = new SaveData();
            if (group == "sim") { sd = Save_Handler.GetSimSave(id.ToString(), sd); }
            else if (group == "tracks") { sd = Save_Handler.GetTracksSave(id.ToString(), sd); }
            else { sd = Save_Handler.GetIonSave(id.ToString(), sd); }
            OverwriteVisibleFields(sd, group);
            Save_Handler.UpdateMetaFile(metaColumn, id);
            idLabel.Text = id.ToString();
            savedChoice.getOverwrittenBy(currentChoice, group);
            SavetoJSON();
        }

        private void TechNotes_Click(object sender, EventArgs e)
        {
            // Hide and Unhide act only on a note the history lists ("<ID>- ...").
            if (((Button)sender).Name.Contains("hideEntry") && !richTextBox4.Lines.Any(line => line.StartsWith(textBoxTargetComment.Text + "- "))) { return; }
            switch (((Button)sender).Name)
            {
                case ("addEntryButton"):
                    if (richTextBox3.Text == "") { return; }
                    Save_Handler.SaveComment(richTextBox3.Text);
                    richTextBox3.Text = "";
                    break;
                case ("clearEntryButton"):
                    richTextBox3.Text = "";
                    return;
                case ("hideEntryButton"):
                    if (!Save_Handler.CommentIsHidden(textBoxTargetComment.Text))
                    {
                        Save_Handler.ToggleComment("hide", loggedUser.nameFirst, textBoxTargetComment.Text);
                    }
                    break;
                case ("unhideEntryButton"):
                    if (Save_Handler.CommentIsHidden(textBoxTargetComment.Text))
                    {
                        Save_Handler.ToggleComment("unhide", "", textBoxTargetComment.Text);
                    }
                    break;
            }
            PopulateTSComments();
        }

        private void LicenseTextFields_TextChanged(object sender, EventArgs e)
        {
            TextBox tempTextBox = (TextBox)sender;
            String senderName = tempTextBox.Name;
            switch (senderName)
            {
                case ("textBox_sysLic"):
                    currentChoice.MSSysLic = tempTextBox.Text;
                    fstsd.SystemLicense = tempTextBox.Text;
                    break;
                case ("textBox_gameLic"):
                    currentChoice.MSGameLic = tempTextBox.Text;
                    fstsd.GameLicense = tempTextBox.Text;
                    break;
                case ("textSimName"):
                    currentChoice.SimNameLic = tempTextBox.Text;
                    fstsd.SimName = tempTextBox.Text;
                    break;
                case ("textTVID"):
                    currentChoice.TVIDLic = tempTextBox.Text;
                    fstsd.TeamviewerID = tempTextBox.Text;
                    break;
                case ("textSFID"):
                    currentChoice.SFIDLic = tempTextBox.Text;
                    fstsd.SalesForceID = tempTextBox.Text;
                    break;
                default:
                    break;
            }
        }
    }
}
