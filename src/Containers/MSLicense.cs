/*
 * The multisport games of MultisportInfo (Name, GameID, Active, ShowInTool, StoreInXML). GetLicData
 * lists the games that show in the tool for rtb_MS; GetSCString makes the site code from the active
 * games, one bit per GameID, as hex in groups of four.
 */
using System;
using System.Text;

namespace Systool3
{
    public class MSGame
    {
        public string name;
        public int gameID;
        public bool active, showInTool, storeInXML;
    }

    public class MSLicense
    {
        public MSGame[] games;

        public void setGames(string[][] info)
        {
            games = new MSGame[info.Length];
            for (int i = 0; i < info.Length; i++)
            {
                games[i] = new MSGame
                {
                    name = info[i][0],
                    gameID = Convert.ToInt32(info[i][1]),
                    active = info[i][2] == "1",
                    showInTool = info[i][3] == "1",
                    storeInXML = info[i][4] == "1"
                };
            }
        }

        public string GetLicData()
        {
            StringBuilder sb = new StringBuilder();
            foreach (MSGame game in games)
            {
                if (game.showInTool)
                    sb.AppendLine(game.name + " - " + (game.active ? "Active" : "Inactive"));
            }
            return sb.ToString();
        }

        public string GetSCString()
        {
            ulong mask = 0;
            foreach (MSGame game in games)
            {
                if (game.active && game.gameID >= 0 && game.gameID < 64)
                    mask |= 1UL << game.gameID;
            }
            string hex = mask.ToString("X16");
            return hex.Substring(0, 4) + "-" + hex.Substring(4, 4) + "-" + hex.Substring(8, 4) + "-" + hex.Substring(12, 4);
        }
    }
}
