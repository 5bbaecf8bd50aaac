/*
 * Plain data holders for one simulator's saved setup, a per-sim settings record, a login result
 * and a brief server-side sim record. None of these types contains logic beyond default values.
 * FSToolboxSavedData and LoginInfo expose auto-properties, while IM_info and ServerSimInfo use
 * public fields. Callers fill and read every member directly.
 */
namespace Systool3.Containers
{
    /// <summary>
    /// Flat record of everything gathered about one sim: customer and sim identity, hardware,
    /// software versions, tracking and camera geometry, licensing, and a file name and contents.
    /// Every property is a public auto-property with no validation, so string members stay null and
    /// numeric and bool members keep their type defaults until assigned.
    /// </summary>
    public class FSToolboxSavedData
    {
        public string CustomerName { get; set; }
        public string SimName { get; set; }
        public string TeamviewerID { get; set; }
        public string E6SimID { get; set; }
        public int SimID { get; set; }
        public string GeneralSimName { get; set; }
        public string SimModel { get; set; }
        public string SimSizeVersionCB { get; set; }
        public string Computer { get; set; }
        public string Projector { get; set; }
        public string IonVersionInOverview { get; set; }
        public string DSPVersion { get; set; }
        public string E6Version { get; set; }
        public string ShowdownVersion { get; set; }
        public string FSToolboxVersion { get; set; }
        public string SCpackage { get; set; }
        public string LasershotVers { get; set; }
        public string ProductLine { get; set; }
        public string SimModelCB { get; set; }
        public string SimSizeCB { get; set; }
        public bool Centermount { get; set; }
        public string ComputerOther { get; set; }
        public string ProjectorBrand { get; set; }
        public string ProjectorModel { get; set; }
        public string ProjectorOther { get; set; }
        public string TrackingType { get; set; }
        public string Interface { get; set; }
        public double FrameSpacing { get; set; }
        public double ImageWidth { get; set; }
        public double ImageHeight { get; set; }
        public string TrackingSystem { get; set; }
        public double XAdjustment { get; set; }
        public double YAdjustment { get; set; }
        public string IonVersion { get; set; }
        public string PuttingState { get; set; }
        public double PuttingAmount { get; set; }
        public bool UseFsCore { get; set; }
        public double TeeToScreen { get; set; }
        public double IonHeight { get; set; }
        public double IonOffset { get; set; }
        public bool CataEnabled { get; set; }
        public bool CataCheckerEnabled { get; set; }
        public bool IonCamera { get; set; }
        public string IonOrientation { get; set; }
        public double TrackingWidth { get; set; }
        public double TrackingHeight { get; set; }
        public string SiteCode { get; set; }
        public string SystemLicense { get; set; }
        public string GameLicense { get; set; }
        public string SalesForceID { get; set; }
        public string FileName { get; set; }
        /// <summary>
        /// FileContents holds text in memory next to FileName, so the whole file body travels with
        /// the record.
        /// </summary>
        public string FileContents { get; set; }
        public string TechLogEntry { get; set; }
    }

    /// <summary>
    /// Per-sim settings record whose constructor sets each field explicitly, giving empty strings
    /// instead of null for every text field.
    /// </summary>
    class IM_info
    {
        public int SimID;
        public string TrackingDevice;
        public string IonDevice;
        public int IonPuttingMode;
        public double IonPuttingAutoDistance;
        public bool AllowChipOnGreen;
        public string DedicatedNetworkAssignment;
        public bool DualIon;
        public string GCSProcessName;
        public string GCRProcessName;
        public string SimGluePath;
        public bool UseIon3PostShotScreen;
        public IM_info()
        {
            SimID = 0;
            TrackingDevice = "";
            IonDevice = "";
            // Both putting values start at -1, which lies outside the range a count or distance
            // would normally take, so callers can tell that the value was never set.
            IonPuttingMode = -1;
            IonPuttingAutoDistance = -1;
            AllowChipOnGreen = false;
            DedicatedNetworkAssignment = "";
            DualIon = false;
            GCSProcessName = "";
            GCRProcessName = "";
            SimGluePath = "";
            UseIon3PostShotScreen = false;
        }
    }

    class LoginInfo
    {
        /// <summary>
        /// statusCode is a string defaulting to "-1", and userID and orgID default to -1, so a
        /// fresh LoginInfo reads as no successful login.
        /// </summary>
        public string statusCode { get; set; } = "-1";
        public string nameFirst { get; set; } = "";
        public string nameLast { get; set; } = "";
        public string username { get; set; } = "";
        /// <summary>
        /// org defaults to "Local", so a record that was never filled from a login still names an
        /// organisation.
        /// </summary>
        public string org { get; set; } = "Local";
        public int userID { get; set; } = -1;
        public int orgID { get; set; } = -1;
    }

    /// <summary>
    /// The constructor is empty, so all three fields stay null until assigned.
    /// </summary>
    class ServerSimInfo
    {
        public string Name;
        public string TeamviewerID;
        public string SalesforceID;

        public ServerSimInfo()
        {

        }
    }
}
