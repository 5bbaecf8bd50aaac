/*
 * Builds and loads the main settings window of a simulator configuration tool. The constructor
 * first restores any missing saveDB.db and SimDB.db files from a Backups folder under the working
 * directory. It then fills the window from several sources: the sim database handler, the save
 * database handler, ini files, the registry and a JSON file of saved data.
 * InitializeGlobalVariables must run before the other loaders, because it creates the handlers,
 * calibration info and choice objects they all use. LoadSaveFile runs last. It fills
 * currentChoice, copies it into savedChoice, and finishes by writing the JSON file back out.
 * Failures during startup are passed to LogError.
 */
using System;
using System.Collections.Generic;
using Systool3.Containers;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Xml;
using System.Runtime.InteropServices;
using Systool3.Handlers;

namespace Systool3
{
    public partial class Form1 : Form
    {
        XmlDocument doc = new XmlDocument();
        FSToolboxSavedData fstsd = new FSToolboxSavedData();
        /// <summary>
        /// Root for every relative path that the sim database returns; the ini and extension file
        /// paths below are combined with it.
        /// </summary>
        string sysDrive = FileHelper.GetSystemDrive();
        string yamlDefaultPath = "";
        string registryDefaultPath = "";
        string imageDefaultPath = "";
        string defaultTeeToScreen = "";
        string defaultOffset = "21";
        List<string> dspXMLres = new List<string>();
        SaveData holderSD;
        InputMonitorMessenger inputMonitor;
        Systool3.Handlers.simDBHandler Sim_Handler;
        Systool3.Handlers.saveDBHandler Save_Handler;
        /// <summary>
        /// currentChoice is filled from the DSP version and registry lookups in LoadSaveFile;
        /// savedChoice is then overwritten from it, so both start out matching after startup.
        /// </summary>
        SaveInfo currentChoice; SaveInfo savedChoice;
        CalibrationInfo CBInfo;
        /// <summary>
        /// sportCalIni and g3lsSportsCalIni are built from database directory entries.
        /// fsGolfConfigIni is only assigned when its config file exists on disk, so it can stay
        /// null.
        /// </summary>
        IniFile sportCalIni, sportsCalIniTemp, g3lsSportsCalIni, torbeniaSettings, fsGolfConfigIni;
        MSLicense multisportLicenses;
        TextLogger logger;

        String iniFileText;
        string registryPath;
        string[] defaultResults;
        List<List<int>> oldSavePos;
        List<int> oldCalPos;
        /// <summary>
        /// Second-level projector options. The outer index matches the item index of CBoxProjGroup,
        /// because both are built from the same projector type list in the same order.
        /// </summary>
        List<List<BoxOptions>> ProjectorOptions;
        List<BoxOptions> SwingCataOptions;
        List<string> iniPaths, sizeIDs;
        /// <summary>
        /// The firstRun flags start true, while every other flag here starts false until code sets
        /// it.
        /// </summary>
        bool canBeAccessed, mightBypass, firstRunIon = true, firstRunTracks = true, firstRunSim = true, boxIsLocked,
        impendingSave, runSim, probablyChanged, downloadComplete, isHiding;
        /// <summary>
        /// True only once LoadSaveFile has found the JSON file and populated the window from it;
        /// the constructor resets it to false before loading.
        /// </summary>
        bool loadedFromJSON;
        int DisButTimer, DisButTimeCap;
        /// <summary>
        /// Absolute path of the JSON file of saved data under the machine-wide application data
        /// folder; LoadSaveFile reads it if present and always writes it.
        /// </summary>
        public string fsToolBoxSavedData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Full Swing Golf\\Sim Settings\\fsToolBoxSavedData.json";
        Color InitialColor = Color.Red;

        #region DLLImports
        /// <summary>
        /// Win32 window functions from user32.dll, declared for use by code in the rest of the
        /// class.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);
        [DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr hWnd);
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();
        [DllImport("user32.dll")]
        private static extern int HideCaret(IntPtr hwnd);
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        #endregion

        /// <summary>
        /// Standard Win32 values: the minimize box window style, the class style that enables
        /// double-click messages, the non-client left button down message and the caption hit-test
        /// code.
        /// </summary>
        const int WS_MINIMIZEBOX = 131072;
        const int CS_DBLCLKS = 8;
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;

        string buttonName = "mainButton";
        string buttonGroup = "Pro";
        int countSID = 0;
        int whichOne;

        LoginInfo loggedUser = new LoginInfo();
        /// <summary>
        /// Records whether a button is active along with its position and size.
        /// </summary>
        private struct ButtonInfo { public bool isActive; public int x; public int y; public int height; public int width; };
        ButtonInfo[] bInfo;

        #region Controls
        private System.ComponentModel.IContainer components;
        private TabControl TabControl_Main;
        private TabPage tabPage1;
        private Label offsetLabel;
        private GroupBox Sim_OutsideDim_GB;
        private Label Sim_OutMetric_Lbl;
        private Label Sim_OutImperial_Lbl;
        private Label labelTeeToScreen;
        private TextBox TextTee2Screen;
        private Label label_changesSaved1;
        private Button cancelButtonSim;
        private Button applyButtonSim;
        private Button quitButton1;
        private Label Sim_Size_Lbl;
        private ComboBox Sim_Size_CB;
        private Label Sim_Model_Lbl;
        private ComboBox Sim_Model_CB;
        private GroupBox groupBox5;
        private Button mainButton5;
        private Button mainButton2;
        private Button mainButton7;
        private Button mainButton8;
        private Button mainButton3;
        private Button mainButton6;
        private Button mainButton4;
        private Button mainButton1;
        private GroupBox Overview_VersionInfo_GroupBox;
        private Label VersInfo_E6Vers_Lbl;
        private Label ShowdownVers_Result_Lbl;
        private Label VersInfo_ShowDVers_Lbl;
        private Label E6Vers_Result_Lbl;
        private Label VersInfo_IonVers_Lbl;
        private Label VersInfo_DSPVers_Lbl;
        private Label IonVers_Result_Lbl;
        private Label SystoolVers_Result_Lbl;
        private Label VersInfo_SystoolVers_Lbl;
        private Label DSPVers_Result_Lbl;
        private GroupBox gBox_SwingCata;
        private RadioButton cataDisableRadioButton;
        private RadioButton cataEnableRadioButton;
        private CheckBox cataCheckBox;
        private GroupBox Sim_ProductLine_GB;
        private RadioButton Sim_Sport_RB;
        private RadioButton Sim_Pro_RB;
        private RadioButton Sim_Legacy_RB;
        private GroupBox gBox_IonCamera;
        private RadioButton ionDisableRadioButton;
        private RadioButton ionEnableRadioButton;
        private Label labelIWidth;
        private TextBox TextImageW;
        private Label labelIHeight;
        private TextBox TextImageH;
        private Label labelIonHeight;
        private TextBox TextIonHeight;
        private Label labelClineOffset;
        private TextBox TextClineOffset;
        private TabPage tabPage2;
        private ComboBox CBoxIniEdit;
        private Label labelFrameSpacing;
        private TextBox TextFrameSpacing;
        private PictureBox BrandPictureBox;
        private Label labelIniFileContents;
        private Label labelIniFileName;
        private System.Windows.Forms.Timer DisableButtons;
        private RichTextBox richTextBox1;
        private System.Windows.Forms.Timer FadeSaveChanges;
        private Label label_changesSaved5;
        private Button cancelButtonOtherFile;
        private Button applyButtonOtherFile;
        private Button quitButton5;
        private TabPage tabPage4;
        private TabPage tabPage5;
        private Button addEntryButton;
        private RichTextBox richTextBox4;
        private RichTextBox richTextBox3;
        private Button clearEntryButton;
        private Label label_tech_history;
        private Label label_tech_entry;
        private Button LSCalButton;
        private Label label_TemplateSC;
        private PictureBox ISC_Left;
        private PictureBox ISC_Right;
        private PictureBox ISC_Mid;
        private Label label_TemplateIon;
        private PictureBox Ion_Left;
        private PictureBox Ion_Right;
        private PictureBox Ion_Mid;
        private Label labelLock;
        private PictureBox pictureLock;
        private GroupBox groupBox7;
        private Panel panelLock;
        private TabPage tabPage6;
        private Button buttonOldSaveslinescanCal;
        private Button buttonOldSavesSim;
        private Label labelCamCal;
        private ComboBox CBoxLSSaves;
        private Label labelSimSave;
        private ComboBox CBoxOldSavesSim;
        private Label labelCamID;
        private Label label_currID_Cam;
        private Label labelSimSaveID;
        private Label label_currID_Sim;
        private Button quitButton7;
        private Panel panelCamOldSave;
        private Label label_ion_putting;
        private ComboBox CBoxPutting;
        private Label Sim_SimDesc_Lbl;
        private Label Sim_Description_Lbl;
        private GroupBox gBox_IonOffset;
        private Panel RL_Panel;
        private RadioButton Radio_Left;
        private RadioButton Radio_Right;
        private RadioButton Radio_Single;
        private RadioButton Radio_Dual;
        private RadioButton Radio_Center;
        private TabPage tabPage7;
        private Button button_Unlock;
        private TextBox textBox_Access;
        private Label PW_Login_Lbl;
        private TabPage tabPage8;
        private GroupBox groupBox9;
        private TabPage tabPage9;
        private GroupBox groupBox10;
        private RadioButton radio_ion25;
        private RadioButton radio_ion2;
        private RadioButton radio_ion1;
        private Button activatorButton;
        private Button cancelButtonTracks;
        private Button quitButton2;
        private Button applyButtonTracks;
        private Button mainButton9;
        private PictureBox AccessGranted_Icon;
        private PictureBox AccessDenied_Icon;
        private GroupBox groupBoxIonSystemTrack;
        private Button cancelButtonIon;
        private Button quitButton3;
        private Button applyButtonIon;
        private Button cancelButtonLicense;
        private Button quitButton4;
        private Button applyButtonLicense;
        private Label label3;
        private TextBox textBox_sysLic;
        private Label label2;
        private TextBox textBox_gameLic;
        private Label label1;
        private RadioButton radio_ion3;
        private Label label6;
        private TextBox text_Autodistance;
        private Label label5;
        private Label labelIonSaveID;
        private Label label11;
        private Button buttonOldSavesIon;
        private Label label12;
        private ComboBox CBoxOldSavesIon;
        private Label labelTracksSaveID;
        private Label label8;
        private Button buttonOldSavesTracks;
        private Label label9;
        private ComboBox CBoxOldSavesTracks;
        private Label label_changesSaved2;
        private Label label_changesSaved3;
        private Label label_changesSaved4;
        private Panel IonTemplatePanel;
        private Button hideEntryButton;
        private TextBox textBoxTargetComment;
        private Button unhideEntryButton;
        private Button Teamviewer_Btn;
        private GroupBox Overview_ContactInfo_GroupBox;
        private Label TSCI_Website_Lbl;
        private Label WebsiteLink_Lbl;
        private Label TSCI_Support_Lbl;
        private Label TSCI_Main_Lbl;
        private Label MainNum_Lbl;
        private Label SupportNum_Lbl;
        private Label TSCI_Email_Lbl;
        private Label SupportEmail_Lbl;
        private Label UserLogin_Lbl;
        private TextBox textBoxTSInitials;
        private RichTextBox rtb_MS;
        private Button buttonApplyAll;
        private Label saveApplied3;
        private Label saveApplied2;
        private Label saveApplied1;
        private Label saveApplied4;
        private Label labelSiteCode;
        private TextBox textBoxSiteCode;
        private Button buttonGenerateSC;
        private GroupBox Sim_TrackDim_GB;
        private Label Sim_InsideMetric_Lbl;
        private Label Sim_InsideImperial_Lbl;
        private GroupBox groupBox14;
        private Label TrackingSimLabel;
        private Label labelInMet2;
        private Label labelInImp2;
        private GroupBox groupBox13;
        private GroupBox Sim_Simulator_GB;
        private GroupBox groupBox15;
        private GroupBox Sim_SwingCat_GB;
        private ComboBox CBoxSwingCata;
        private GroupBox Sim_Projector_GB;
        private ComboBox CBoxProjSpec;
        private ComboBox CBoxProjGroup;
        private GroupBox Sim_Computer_GB;
        private ComboBox CBoxComputer;
        private TextBox Overview_E6SimID_TxBx;
        private Label Overview_E6SimID_Lbl;
        private TextBox textTVID2;
        private Label Overview_TeamviewID_Lbl;
        private TextBox textSimName2;
        private Label Overview_SimName_Lbl;
        private TextBox Overview_CustomName_TxBx;
        private Label Overview_CustomName_Lbl;
        private GroupBox Overview_Projector_GroupBox;
        private Label labelProj;
        private GroupBox Overview_Comp_GroupBox;
        private Label labelComputer;
        private GroupBox Overview_Sim_GroupBox;
        private Label labelSimGeneral;
        private Label OVSimLabel;
        private Label SCPackage_Result_Lbl;
        private Label VersInfo_SCPackage_Lbl;
        private Label Lasershot_Result_Lbl;
        private Label VersInfo_Lasershot_Lbl;
        private ComboBox CBoxTrackSys;
        private ComboBox CBoxInterface;
        private ComboBox CBoxTrackType;
        private Label labelProjOther;
        private TextBox textProjOther;
        private Label Comp_Other_Lbl;
        private TextBox Sim_Computer_TxBx;
        private CheckBox Sim_Centermount_ChBx;
        private Label labelSCField;
        private Label labelSCNoWrite;
        private TextBox textSFID;
        private Label label14;
        private TextBox textTVID;
        private Label label13;
        private TextBox textSimName;
        private Label label4;
        private TextBox textSimIDOver;
        private Label Overview_SimID_Lbl;
        private Button buttonGenerateSID;
        private Label labelSimID;
        private Label labelSimIDNoWrite;
        private Panel panel2;
        private GroupBox gBox_IonPrimVar;
        private Label label23;
        private Label labelIonPuttingDesc;
        private Label labelIonPuttingTag;
        private Button buttonGrabLocalInfo;
        private Label saveApplied6;
        private Label saveApplied5;
        private System.Windows.Forms.Timer DisableSID;
        private Label loginErrorLabel;
        private GroupBox dsp_settings_box;
        private TextBox text_posY;
        private Label label22;
        private Label label24;
        private TextBox text_posX;
        private Label label25;
        private Button hideShowTemplatesButton;
        private Label labelOfflineMode1;
        private Label labelOfflineMode2;
        private Button Sim_ShowYaml_Btn;
        private RadioButton radio_ionNone;
        private Panel gPanel_IonPutting;
        private Button mainButton10;
        private Button mainButton11;
        private ComboBox CBoxVersion;
        private Label labelVersion;
        private Button button1;
        private Button buttonResync;
        private Label label7;
        private Label label10;
        private Button button2;
        private Label test_lbl;
        private Label Height_Inch_Lbl;
        private Label Width_Inch_Lbl;
        private Label TrackingHeight_Lbl;
        private Label TrackingWidth_Lbl;
        private Label Height_Inch_Lbl2;
        private Label Width_Inch_Lbl2;
        private Label TrackingHeight_Lbl2;
        private Label TrackingWidth_Lbl2;
        private Label label16;
        private Label label15;
        private Label label19;
        private Label label18;
        private Label label17;
        private Label Overview_FsUpdater_Lbl;
        private Label Overview_FsTopGolf_Lbl;
        private Label Overview_FsGolf_Lbl;
        private Label Overview_FsCore_Lbl;
        private Label Overview_FSOS_Lbl;
        private CheckBox simParams_FScore_ChBx;
        #endregion

        #region Startup

        public Form1()
        {
            // Runs before anything else because every later startup step reads or sets controls on
            // the form.
            InitializeComponent();
            logger = new TextLogger();
            string currentDir = Environment.CurrentDirectory;
            // Killing the current process as the form begins to close ends the whole program at
            // once. It does not wait for other threads or for the normal shutdown path.
            FormClosing += (sender, e) =>
            {
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            };

            // restore the databases from the backups folder if they are missing
            if (!File.Exists(Path.Combine(currentDir, "saveDB.db")) && !File.Exists("C:\\ProgramData\\Full Swing Golf\\Sim Settings\\saveDB.db"))
            {
                // The backup is copied to the fixed ProgramData target only when neither the
                // working directory nor that target already has the file. File.Copy therefore
                // never has to overwrite, and a missing backup is silently skipped.
                string saveDBTarget = "C:\\ProgramData\\Full Swing Golf\\Sim Settings\\saveDB.db";
                string saveDBBackup = Path.Combine(currentDir, "Backups\\saveDB.db");
                if (File.Exists(saveDBBackup))
                    File.Copy(saveDBBackup, saveDBTarget);
            }
            // Same restore rule as above, applied to the sim database.
            if (!File.Exists(Path.Combine(currentDir, "SimDB.db")) && !File.Exists("C:\\ProgramData\\Full Swing Golf\\Sim Settings\\SimDB.db"))
            {
                string simDBTarget = "C:\\ProgramData\\Full Swing Golf\\Sim Settings\\SimDB.db";
                string simDBBackup = Path.Combine(currentDir, "Backups\\SimDB.db");
                if (File.Exists(simDBBackup))
                    File.Copy(simDBBackup, simDBTarget);
            }

            // The order matters. Global setup creates the handlers, and comments and old saves
            // load before LoadSaveFile fills the current choice. An exception at any step skips
            // every step after it.
            try
            {
                InitializeGlobalVariables();
                LoadBackgroundInfo();
                PopulateTSComments();
                PopulateOldSaves();
                // Reset here so the flag reflects only whether this load came from the JSON file.
                loadedFromJSON = false;
                LoadSaveFile();
                // Shown unconditionally after loading so the inside imperial dimension labels are
                // visible.
                labelInImp2.Visible = true;
                Sim_InsideImperial_Lbl.Visible = true;
            }
            catch (Exception ex)
            {
                // Only the stack trace and a fixed message reach the log under code 1-204. No
                // popup is shown, so the form still opens with whatever loaded before the failure.
                LogError("Failed to load componenets.", ex.StackTrace, "1-204");
            }
        }
        /// <summary>
        /// Always writes to the text logger. A message box with the error code and message appears
        /// only when displayPopup is true, as the missing FS Golf config case requests.
        /// </summary>
        public void LogError(string message, string stackTrace, string errorCode, bool displayPopup = false)
        {
            logger.LogError(message, stackTrace, errorCode);
            if (displayPopup)
                MessageBox.Show("ERROR\nError Code [" + errorCode + "]\nMessage: " + message);
        }
        /// <summary>
        /// Sets fixed form style, creates the database handlers and choice objects, fills the combo
        /// boxes and license text, and opens the calibration ini files. Everything later in startup
        /// depends on these objects existing.
        /// </summary>
        private void InitializeGlobalVariables()
        {
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.StartPosition = FormStartPosition.CenterScreen;

            // The messenger is created with a window name, the loopback address and a fixed port.
            inputMonitor = new InputMonitorMessenger("Systool 3", "127.0.0.1", 12214);

            Sim_Handler = new Systool3.Handlers.simDBHandler();
            Save_Handler = new Systool3.Handlers.saveDBHandler();
            CBInfo = new CalibrationInfo();
            savedChoice = new SaveInfo();
            currentChoice = new SaveInfo();

            oldSavePos = new List<List<int>>();
            oldCalPos = new List<int>();

            LSCalButton.Visible = false;
            textBoxSiteCode.Text = "";
            Lasershot_Result_Lbl.Text = "";
            // Recolors the site code labels against the form's current background color.
            ModifySCLabelsThisWay(this.BackColor);

            // Putting options are added in this fixed order, so index 0 is All, 1 is Short and 2
            // is Off.
            CBoxPutting.Items.Add("All");
            CBoxPutting.Items.Add("Short");
            CBoxPutting.Items.Add("Off");

            // Needs Sim_Handler, which is created just above.
            GenerateBoxes();

            multisportLicenses = new MSLicense();
            // The games array is sized from the database count before setGames receives the game
            // info. If the two queries disagree, the count is what decides the array length.
            int games = Sim_Handler.GetsportGamesCount();
            multisportLicenses.games = new MSGame[games];

            multisportLicenses.setGames(Sim_Handler.GetsportGameInfo());
            rtb_MS.Text = multisportLicenses.GetLicData();

            IonTemplatePanel.Visible = false;
            AccessGranted_Icon.Visible = false;

            // Only the first element of the directory entry is used, as a path relative to the
            // system drive. Path.Combine ignores sysDrive if that element is already rooted.
            var msLsEntry = Sim_Handler.GetDirectoryPath("MSLS");

            sportCalIni = new IniFile(Path.GetFullPath(Path.Combine(sysDrive, msLsEntry[0])));
            sportsCalIniTemp = sportCalIni;

            var g3LsEntry = Sim_Handler.GetDirectoryPath("G3LS");

            g3lsSportsCalIni = new IniFile(Path.GetFullPath(Path.Combine(sysDrive, g3LsEntry[0])));

            // Built from the user's LocalLow folder, not the system drive.
            string torbeniaConfigIniPath = FileHelper.GetLocalLowDirectory() + "\\Full Swing\\FS Golf\\FSGolf_config.ini";

            // When the file is missing, fsGolfConfigIni stays null and the user sees a popup
            // saying the Swing Catalyst toggle will not be saved.
            if (File.Exists(torbeniaConfigIniPath))
                fsGolfConfigIni = new IniFile(torbeniaConfigIniPath);
            else
                LogError("FS Golf config file does not exist. FS Golf specific settings (Swing Catalyst Toggle) will not be saved.", "No stacktrace", "1-268", displayPopup: true);
        }
        /// <summary>
        /// Reads each option category from the sim database and loads the names into the matching
        /// combo boxes. The list of projector types doubles as the list of keys for each type's own
        /// options.
        /// </summary>
        private void GenerateBoxes()
        {
            List<BoxOptions> compOptions = Sim_Handler.GetCBoxOptions("Computer");
            SwingCataOptions = Sim_Handler.GetCBoxOptions("Swing Catalyst");

            // we have to make this expandable so that if we missed any set ups, we can still add them later
            List<BoxOptions> projectorType = Sim_Handler.GetCBoxOptions("Projector");       // combo box 1
            // Filled in the same order as projectorType, so ProjectorOptions[i] holds the options
            // for the i-th entry shown in CBoxProjGroup.
            ProjectorOptions = new List<List<BoxOptions>>();                                // combo box 2
            for (int x = 0; x < projectorType.Count; x++)
            {
                List<BoxOptions> projectorOptions = new List<BoxOptions>();
                // Each projector type's name is itself used as a category key, so adding a type
                // row in the database adds a new group without code changes.
                projectorOptions = Sim_Handler.GetCBoxOptions(projectorType[x].name);
                ProjectorOptions.Add(projectorOptions);
            }

            List<BoxOptions> interfaceOptions = Sim_Handler.GetCBoxOptions("Interface");
            List<BoxOptions> trackSysOptions = Sim_Handler.GetCBoxOptions("Track System");
            List<BoxOptions> trackTypeOptions = Sim_Handler.GetCBoxOptions("Track Type");

            // Only the names go into the combo boxes, so a selected index maps back to the
            // BoxOptions at the same index in the source list.
            FillThisCBox(CBoxComputer, compOptions);
            FillThisCBox(CBoxSwingCata, SwingCataOptions);
            FillThisCBox(CBoxProjGroup, projectorType);
            FillThisCBox(CBoxInterface, interfaceOptions);
            FillThisCBox(CBoxTrackSys, trackSysOptions);
            FillThisCBox(CBoxTrackType, trackTypeOptions);
        }
        /// <summary>
        /// Clearing first makes repeated calls replace the items instead of appending duplicates.
        /// An empty list leaves the box empty.
        /// </summary>
        private void FillThisCBox(ComboBox cBox, List<BoxOptions> list)
        {
            cBox.Items.Clear();
            for (int x = 0; x < list.Count; x++)
            {
                cBox.Items.Add(list[x].name);
            }
        }
        /// <summary>
        /// Reads the registry path, the extension ini list, the DSP type, the camera calibration
        /// ID, the tracking size and the computer name into currentChoice and the controls. It then
        /// copies currentChoice into savedChoice, loads the JSON data if present and saves it
        /// again.
        /// </summary>
        private void LoadSaveFile()
        {
            // this is the current path of the registry for this sim.
            registryPath = Sim_Handler.GetRegPath();

            // iniPaths is kept parallel to CBoxIniEdit. Entry x of each comes from row x of
            // dirArr, with column 3 as the display name and column 0 as the path relative to the
            // system drive.
            iniPaths = new List<string>();
            // this section populates the combo box in the calibration tab.
            string[][] dirArr = Sim_Handler.GetDirectoryInfo("Ext", "Ext");
            for (int x = 0; x < dirArr.Length; x++)
            {
                CBoxIniEdit.Items.Add(dirArr[x][3]);
                iniPaths.Add(Path.GetFullPath(Path.Combine(sysDrive, dirArr[x][0])));
            }

            var dspVersionParts = DSPVers_Result_Lbl.Text.Split('.');
            List<String> versionParts = new List<string>();
            for (int x = 0; x < 3; x++)
            {
                if (dspVersionParts.Length > x)
                {
                    versionParts.Add((x == 2) ? "x" : dspVersionParts[x]);
                }
                else
                {
                    versionParts.Add("-1");
                }
            }

            // This is where we pull the DSP software information.
            String[] dspType = Sim_Handler.GetTypes(versionParts);
            currentChoice.DSPVers = dspType;
            // Tests the first returned type string for "N" to set DSPType to Yes or No, and the
            // second for "ld" to set isTORBENIA. Both strings must be non-null.
            currentChoice.DSPType = (dspType[0].Contains("N") ? "Yes" : "No");
            currentChoice.isTORBENIA = dspType[1].Contains("ld");

            // Without that DSP type, only the Legacy product line radio button stays selectable.
            if (currentChoice.DSPType == "No")
            {
                Sim_Sport_RB.Enabled = Sim_Pro_RB.Enabled = false;
            }

            string camCalID = Save_Handler.GetMetaID("ID_CurrentCalFile");
            // Both null and empty IDs show as N/A.
            if(camCalID == "" || camCalID == null) { camCalID = "N/A"; }
            labelCamID.Text = camCalID;



            // now we want to check whether or not the system is in "Sim" mode.

            // This checks to see if the classic EZ is setup as HOTLINK.
            IniFile simSettingsIni = new IniFile(Path.Combine(sysDrive, "ProgramData\\Full Swing Golf\\Sim Settings\\torbenia_sim_settings.ini"));
            bool isEz = (simSettingsIni.Read("Tracking Device", "TORBENIA Sim Settings") == "HOTLINK");

            // The tracking size lookup below runs only when runSim is true after this call.
            ConstructSaveData();
            if (runSim)
            {
                // If the registry path check fails, trackSize becomes empty. If the SizeName value
                // is absent, the null-conditional leaves it null. The next condition skips both
                // cases.
                string trackSize = (CheckRegistryPath(registryPath) ? Registry.GetValue(registryPath, "SizeName", null)?.ToString() : "");
                if (trackSize != null && trackSize != "")
                {
                    // Strips every double-quote character, so a stored value written with quotes
                    // becomes the bare size name.
                    var sizeName = Regex.Replace(trackSize, "\"", "");
                    currentChoice.trackingSize = sizeName;
                    DetermineSystem(sizeName);
                    // Used only when DetermineSystem left no size selected. The last character of
                    // the size name is used as a prefix search, and W is treated as A. For
                    // example, a name ending in W searches for A. If nothing matches, FindString
                    // returns -1 and no size stays selected.
                    if (Sim_Size_CB.SelectedIndex == -1)
                    {
                        var convSize = sizeName[sizeName.Length - 1].ToString();
                        if (convSize == "W") { convSize = "A"; }
                        Sim_Size_CB.SelectedIndex = Sim_Size_CB.FindString(convSize);
                    }

                    // A custom folder name is looked up only for non-Sport product lines. The
                    // first column of the first result row is used, and when there are no rows a
                    // fixed default name is used instead.
                    if (!Sim_Sport_RB.Checked)
                    {
                        var customName = Sim_Handler.GetRegResult(sizeName, dspType[1]);
                        if (customName.Length == 0) { currentChoice.custFolderName = "A120950"; }
                        else { currentChoice.custFolderName = customName[0][0]; }
                    }



                }
            }

            // Copies the loaded state into savedChoice in two passes, first the All group and then
            // the license group.
            savedChoice.getOverwrittenBy(currentChoice, "All");
            savedChoice.getOverwrittenBy(currentChoice, "license");

            // The latest saved computer name decides the computer combo box selection and the
            // overview label.
            string compName = Save_Handler.GetLatestSaveFromColumn();
            // Any name containing Other selects the Other item. The "Other - " prefix is removed
            // for the free-text box, so "Other - Tower" puts "Tower" in Sim_Computer_TxBx, while
            // the label keeps the full name.
            if (compName.Contains("Other"))
            {
                CBoxComputer.SelectedIndex = CBoxComputer.Items.IndexOf("Other");

                Sim_Computer_TxBx.Text = compName.Replace("Other - ", "");
                labelComputer.Text = compName;
            }
            else
            {
                CBoxComputer.SelectedItem = compName;
                labelComputer.Text = compName;
            }

            // Only an existing JSON file marks the load as JSON-based and reveals the tracking
            // width and height labels. Otherwise those labels keep their current visibility.
            if(File.Exists(fsToolBoxSavedData))
            {
                loadedFromJSON = true;
                LoadandPopulatewithJSONFile();
                TrackingWidth_Lbl.Visible = Width_Inch_Lbl.Visible = TrackingHeight_Lbl.Visible = Height_Inch_Lbl.Visible = true;
                TrackingWidth_Lbl2.Visible = Width_Inch_Lbl2.Visible = TrackingHeight_Lbl2.Visible = Height_Inch_Lbl2.Visible = true;
            }
            // Runs whether or not the file existed, so the first startup without a JSON file
            // writes one from the state just loaded.
            SavetoJSON();
        }
        /// <summary>
        /// Each line from the save database's stored comments becomes one line of the history box.
        /// </summary>
        private void PopulateTSComments()
        {
            richTextBox4.Lines = Save_Handler.LoadComments();
        }

        #endregion
    }
}
