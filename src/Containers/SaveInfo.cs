/*
 * The choices of one configuration as the tabs hold them. SaveData carries the fields that the save
 * tables store (save_sim, save_tracking, save_ion); SaveInfo wraps it with the values that come from
 * SimDB and the licence tab. currentChoice follows the fields, savedChoice is the last save, and
 * getOverwrittenBy and compare work on one group at a time: "sim", "tracks", "ion", "license" or
 * "All" (sim, tracks and ion).
 */
using System.Linq;

namespace Systool3
{
    public class SaveData
    {
        public string saveNameSim = "", saveNameTracks = "", saveNameIon = "";
        // sim
        public string modelPos = "", sizePos = "", versPos = "", productLine = "";
        public string simComp = "", simProj1 = "", simProj2 = "", simSC = "";
        // tracks
        public string trackType = "", trackInterface = "", trackSystemType = "";
        public string frameSpacing = "", imageWidth = "", imageHeight = "";
        // ion
        public string ionVersion = "", teeToScreen = "", ionHeight = "", ionOffset = "", ionOrientation = "";
        public string puttingPos = "", puttingAmt = "";
        public bool cataEnabled, cataCheckerEnabled, ionEnabled, useFsCore;
    }

    public class SaveInfo
    {
        public SaveData cData = new SaveData();
        public string[] DSPVers;
        public string DSPType = "";
        public bool isTORBENIA;
        public string trackingSize = "", custFolderName = "";
        public string trackSizeW = "0", trackSizeH = "0", trackWRemoval = "0", trackHRemoval = "0";
        public string dsp_wall = "", dsp_ceil = "";
        public string ionPutt = "", ionShortPutt = "";
        public string MSSysLic = "", MSGameLic = "", SimNameLic = "", TVIDLic = "", SFIDLic = "", simIDLic = "xxxxx";

        static readonly string[] simFields = { "saveNameSim", "modelPos", "sizePos", "versPos", "productLine", "simComp", "simProj1", "simProj2", "simSC" };
        static readonly string[] simInfo = { "DSPVers", "DSPType", "isTORBENIA", "trackingSize", "custFolderName", "trackSizeW", "trackSizeH", "trackWRemoval", "trackHRemoval" };
        static readonly string[] tracksFields = { "saveNameTracks", "trackType", "trackInterface", "trackSystemType", "frameSpacing", "imageWidth", "imageHeight" };
        static readonly string[] tracksInfo = { "dsp_wall", "dsp_ceil" };
        static readonly string[] ionFields = { "saveNameIon", "ionVersion", "teeToScreen", "ionHeight", "ionOffset", "ionOrientation", "puttingPos", "puttingAmt", "cataEnabled", "cataCheckerEnabled", "ionEnabled", "useFsCore" };
        static readonly string[] ionInfo = { "ionPutt", "ionShortPutt" };
        static readonly string[] licenseInfo = { "MSSysLic", "MSGameLic", "SimNameLic", "TVIDLic", "SFIDLic", "simIDLic" };

        // The field names of SaveData and of SaveInfo that belong to a group.
        private static void Group(string group, out string[] data, out string[] info)
        {
            switch (group)
            {
                case "sim": data = simFields; info = simInfo; break;
                case "tracks": data = tracksFields; info = tracksInfo; break;
                case "ion": data = ionFields; info = ionInfo; break;
                case "license": data = new string[0]; info = licenseInfo; break;
                default:
                    data = simFields.Concat(tracksFields).Concat(ionFields).ToArray();
                    info = simInfo.Concat(tracksInfo).Concat(ionInfo).ToArray();
                    break;
            }
        }

        /// <summary>
        /// Copies the group's values of other into this one; the SaveData stays this object's own.
        /// </summary>
        public void getOverwrittenBy(SaveInfo other, string group)
        {
            Group(group, out string[] data, out string[] info);
            foreach (string name in data)
                typeof(SaveData).GetField(name).SetValue(cData, typeof(SaveData).GetField(name).GetValue(other.cData));
            foreach (string name in info)
                typeof(SaveInfo).GetField(name).SetValue(this, typeof(SaveInfo).GetField(name).GetValue(other));
        }

        /// <summary>
        /// True when every value of the group, save names and SimDB values aside, equals other's.
        /// </summary>
        public bool compare(SaveInfo other, string group)
        {
            Group(group, out string[] data, out string[] info);
            foreach (string name in data.Where(n => !n.StartsWith("saveName")))
                if (!Equals(typeof(SaveData).GetField(name).GetValue(cData), typeof(SaveData).GetField(name).GetValue(other.cData)))
                    return false;
            foreach (string name in info.Intersect(tracksInfo.Concat(ionInfo).Concat(licenseInfo)))
                if (!Equals(typeof(SaveInfo).GetField(name).GetValue(this), typeof(SaveInfo).GetField(name).GetValue(other)))
                    return false;
            return true;
        }
    }

    public class CalibrationInfo
    {
        public string LS_W, LS_H, LS_Framespacing, LS_Screenspacing, image_W, image_H, content;
    }

    public class BoxOptions
    {
        public string id, name, comment;
    }
}
