/*
 * Read-only lookup layer over a local SQLite settings database that describes sims, file
 * locations, buttons, registry entries and dropdown contents. Each public method builds a SQL
 * string with positional parameters @p0, @p1 and so on, and passes the values to one of three
 * private executors. executeQuery_SCell returns a single value, executeQuery_SRow flattens every
 * matching row into one list, and executeQuery_MRow keeps one list per row. Each executor opens
 * and disposes its own connection, so no connection state survives between calls. The public
 * methods mostly copy those lists into arrays for callers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data.SQLite;

namespace Systool3.Handlers
{
    /// <summary>
    /// The only shared state is the connection string chosen once in the constructor.
    /// </summary>
    class simDBHandler
    {
        string source = "Data Source=SimDB.db;Version=3;";

        /// <summary>
        /// A SimDB.db file in the current working directory takes priority over the fixed
        /// ProgramData copy. Because the check runs only here, a file that appears after
        /// construction is ignored.
        /// </summary>
        public simDBHandler()
        {
            source = @"Data Source=C:\ProgramData\Northwind Sims\Sim Settings\SimDB.db;Version=3;";

            if (File.Exists(Path.Combine(Environment.CurrentDirectory, "SimDB.db")))
            {
                source = "Data Source=SimDB.db;Version=3;";
            }
        }

        /// <summary>
        /// Matches Filename as a substring, so "cfg" matches any name containing it. Row flattening
        /// means two hits give four entries: path, type, path, type.
        /// </summary>
        public string[] GetDirectoryPath(string name)
        {
            string query = "SELECT Path, Type FROM FileDirectory WHERE Filename LIKE @p0";
            List<string> result = executeQuery_SRow(query, "%" + name + "%");
            string[] vals = new string[result.Count];
            if (result == null)
                return null;

            for (int i = 0; i < result.Count; i++)
                vals[i] = result[i];

            return vals;
        }

        public string GetTORBENIA_Yaml(string name, bool isOld)
        {
            // isOld picks which column to read. Only the leading text of Size must match, because
            // the wildcard is appended only. If no row matches, the result is null.
            string query = "SELECT " + (isOld ? "torbenia_FC" : "yaml_FC") + " FROM DSP_TORBENIA_BySize WHERE Size LIKE @p0";
            return executeQuery_SCell(query, name + "%");
        }

        public string GetRegInfo(string version, string size, string type)
        {
            string query = "SELECT Text FROM DSP_TextControl WHERE Version LIKE @p0 AND Size LIKE @p1 AND Type LIKE @p2";
            // Every filter is a substring match. If several rows match, only the Text of the first
            // row returned comes back.
            return executeQuery_SCell(query, "%" + version + "%", "%" + size + "%", "%" + type + "%");
        }

        /// <summary>
        /// Returns one two-element array of Type and Count per File_index row, with Count converted
        /// to text.
        /// </summary>
        public string[][] GetSaveLimits()
        {
            string query = "SELECT Type, Count FROM File_index";
            List<List<string>> result = executeQuery_MRow(query);
            string[][] vals = new string[result.Count][];
            if (result == null)
                return null;

            for (int i = 0; i < result.Count; i++)
            {
                vals[i] = new string[result[i].Count];
                for (int j = 0; j < result[i].Count; j++)
                    vals[i][j] = result[i][j];
            }

            return vals;
        }

        public string[][] GetSaveDefaults(string type)
        {
            string query = "SELECT ValueName, DefaultVal, GlobalValName FROM FileSaveLoadList WHERE Type LIKE @p0";
            List<List<string>> result = executeQuery_MRow(query, "%" + type + "%");
            string[][] vals = new string[result.Count][];
            if (result == null)
                return null;

            for (int i = 0; i < result.Count; i++)
            {
                vals[i] = new string[result[i].Count];
                for (int j = 0; j < result[i].Count; j++)
                    vals[i][j] = result[i][j];
            }

            return vals;
        }


        /// <summary>
        /// Rows come back as four-element arrays in column order: Path, PW, Offset, Filename.
        /// </summary>
        public string[][] GetDirectoryInfo(string group, string type)
        {
            string query = "SELECT Path, PW, Offset, Filename FROM FileDirectory WHERE SaveStep LIKE @p0 AND Type LIKE @p1";
            List<List<string>> result = executeQuery_MRow(query, "%" + group + "%", "%" + type + "%");
            string[][] vals = new string[result.Count][];
            if (result == null)
                return null;

            for (int i = 0; i < result.Count; i++)
            {
                vals[i] = new string[result[i].Count];
                for (int j = 0; j < result[i].Count; j++)
                    vals[i][j] = result[i][j];
            }

            return vals;
        }

        public string[][] GetPathLocations(string type)
        {
            string query = "SELECT ValueName, GlobalValName FROM FileSaveLoadList WHERE Type LIKE @p0";
            List<List<string>> result = executeQuery_MRow(query, "%" + type + "%");
            string[][] vals = new string[result.Count][];
            if (result == null)
                return null;

            for (int i = 0; i < result.Count; i++)
            {
                vals[i] = new string[result[i].Count];
                for (int j = 0; j < result[i].Count; j++)
                    vals[i][j] = result[i][j];
            }

            return vals;
        }

        public string[] GetButtonInfo(string num, string simType, bool grabAllGroup = true)
        {
            string query = "SELECT Text, ExecutablePath, IconPath, SecondaryExePath, ApplicationName, CompetingPathID, PreventClickForSeconds, SecAppName, IconPathType, IsDumbProcess" +
                " FROM ButtonTable WHERE ButtonPosition = @p0 AND (GroupType LIKE @p1";

            // With grabAllGroup set, rows whose GroupType is exactly 'All' also match. The
            // parenthesis opened in the base query is closed on both branches, so the OR stays
            // bound to the GroupType test.
            if (grabAllGroup)
                query += " OR GroupType='All')";
            else
                query += ")";
            // When several rows match, their ten columns are appended one after another. The
            // caller gets a multiple of ten entries, and the first ten belong to the first row the
            // database returns.
            List<string> result = executeQuery_SRow(query, num, "%" + simType + "%");
            string[] vals = new string[result.Count];
            if (result == null)
                return null;

            for (int i = 0; i < result.Count; i++)
                vals[i] = result[i];

            return vals;
        }

        /// <summary>
        /// Reads only the highest ButtonPosition and returns it as a string. An empty table gives
        /// null.
        /// </summary>
        public string GetButtonCount()
        {
            string query = "SELECT ButtonPosition FROM ButtonTable ORDER BY ButtonPosition DESC LIMIT 1";
            return executeQuery_SCell(query);
        }

        /// <summary>
        /// The ID is bound as a parameter and compared with '=', so it is not a substring match.
        /// </summary>
        public string GetSportConset(string num)
        {
            string query = "SELECT ConsetDefault FROM TORBENIASports WHERE ID = @p0";
            return executeQuery_SCell(query, num);
        }

        /// <summary>
        /// Returns GameTitle, FolderMain, FolderSecond and GameIniDefault, in that order, for the
        /// sport with this ID.
        /// </summary>
        public string[] GetSportInfo(string num)
        {
            string query = "SELECT GameTitle, FolderMain, FolderSecond, GameIniDefault FROM TORBENIASports" +
                " WHERE ID = @p0";
            List<string> result = executeQuery_SRow(query, num);
            string[] vals = new string[result.Count];
            if (result == null)
                return null;

            for (int i = 0; i < result.Count; i++)
                vals[i] = result[i];

            return vals;
        }

        public string[] GetMiscInfo(string num)
        {
            string query = "SELECT Name, Path FROM MiscPaths" +
                " WHERE ID = @p0";
            List<string> result = executeQuery_SRow(query, num);
            string[] vals = new string[result.Count];
            if (result == null)
                return null;

            for (int i = 0; i < result.Count; i++)
                vals[i] = result[i];

            return vals;
        }

        public string[][] GetAllMiscInfo()
        {
            string query = "SELECT Name, Path FROM MiscPaths";
            List<List<string>> result = executeQuery_MRow(query);
            string[][] vals = new string[result.Count][];
            if (result == null)
                return null;

            for (int i = 0; i < result.Count; i++)
            {
                vals[i] = new string[result[i].Count];
                for (int j = 0; j < result[i].Count; j++)
                    vals[i][j] = result[i][j];
            }

            return vals;
        }

        /// <summary>
        /// The filter is written into the SQL, so this returns the Path of the first MiscPaths row
        /// whose Type contains RegEndpoint, or null when none does.
        /// </summary>
        public string GetRegPath()
        {
            string query = "SELECT Path FROM MiscPaths WHERE Type LIKE '%RegEndpoint%'";
            return executeQuery_SCell(query);
        }

        /// <summary>
        /// vers must hold at least three entries: major, minor and third version parts. Fewer
        /// entries make the indexing throw.
        /// </summary>
        public string[] GetTypes(List<string> vers)
        {
            string query = "SELECT DefaultType, SizeName FROM DSP_VersionControl WHERE VersionMajor" +
                " LIKE @p0 AND VersionMinor LIKE @p1 AND VersionTert LIKE @p2";

            List<string> result = executeQuery_SRow(query, "%" + vers[0] + "%", "%" + vers[1] + "%", "%" + vers[2] + "%");
            // When no exact version row exists, this falls back to rows whose VersionMajor
            // contains 'default'. For example, versions 9, 9 and 9 with no table entry return the
            // default row's DefaultType and SizeName.
            if(result.Count == 0)
            {
                query = "SELECT DefaultType, SizeName FROM DSP_VersionControl WHERE VersionMajor" +
                " LIKE '%default%'";
                result = executeQuery_SRow(query);
            }
            string[] vals = new string[result.Count];
            if (result == null)
                return null;

            for (int i = 0; i < result.Count; i++)
                vals[i] = result[i];

            return vals;
        }

        public string[] GetVersionInfo(string num)
        {
            string query = "SELECT Name, Path, Type, Global, Variable, Var2 FROM Versioning" +
                " WHERE ID = @p0";
            List<string> result = executeQuery_SRow(query, num);
            string[] vals = new string[result.Count];
            if (result == null)
                return null;

            for (int i = 0; i < result.Count; i++)
                vals[i] = result[i];

            return vals;
        }

        /// <summary>
        /// The query returns only one column, so each row's first cell becomes one entry in the
        /// sorted model list.
        /// </summary>
        public string[] GetModelOptions(string name)
        {
            string query = "SELECT Model FROM Simulator WHERE ProductLine LIKE @p0 ORDER BY Model ASC";
            List<List<string>> result = executeQuery_MRow(query, "%" + name + "%");
            string[] vals = new string[result.Count];
            if (result == null)
                return null;

            for (int i = 0; i < result.Count; i++)
                vals[i] = result[i][0];

            return vals;
        }

        public string[][] GetSizeOptions(string num, string name, string vers)
        {
            string query = "SELECT Size, ID FROM Simulator WHERE Model LIKE @p0 AND ProductLine LIKE @p1";

            // The string "Yes" turns off the NewDSPOnly filter. Any other value is itself used as
            // the NewDSPOnly substring.
            query += (vers != "Yes") ? " AND NewDSPOnly LIKE @p2" + " ORDER BY Size ASC" : " ORDER BY Size ASC";

            // The argument arrays must line up with the SQL chosen just above: three values when
            // @p2 is present, two when it is not. num gets only a leading wildcard, so Model must
            // end with num.
            object[] args = (vers != "Yes")
                ? new object[] { "%" + num, "%" + name + "%", "%" + vers + "%" }
                : new object[] { "%" + num, "%" + name + "%" };

            List<List<string>> result = executeQuery_MRow(query, args);
            string[][] vals = new string[result.Count][];
            if (result == null)
                return null;

            for (int i = 0; i < result.Count; i++)
            {
                vals[i] = new string[result[i].Count];
                for (int j = 0; j < result[i].Count; j++)
                    vals[i][j] = result[i][j];
            }

            return vals;
        }

        /// <summary>
        /// Each row becomes a BoxOptions holding id, name and comment from the ID, Value and
        /// Comment columns, ordered by Value.
        /// </summary>
        public List<BoxOptions> GetCBoxOptions(string group)
        {
            string query = "SELECT ID, Value, Comment FROM DropdownOptions WHERE DDGroup LIKE @p0 ORDER BY Value ASC";
            List<List<string>> result = executeQuery_MRow(query, "%" + group + "%");
            List<BoxOptions> vals = new List<BoxOptions>();
            if (result == null)
                return null;

            for (int i = 0; i < result.Count; i++)
            {
                BoxOptions bo = new BoxOptions();
                bo.id = result[i][0];
                bo.name = result[i][1];
                bo.comment = result[i][2];
                vals.Add(bo);
            }

            return vals;
        }
        /// <summary>
        /// Each row becomes a pair of the Version text and its position in the result. For example,
        /// rows "1.0" and "2.0" give {"1.0","0"} and {"2.0","1"}. The inner loop fills only slot 0
        /// because one column is selected.
        /// </summary>
        public string[][] GetVersionOptions(string num)
        {
            string query = "SELECT Version FROM SimulatorVersionData WHERE Sim_ID = @p0";
            List<List<string>> result = executeQuery_MRow(query, num);
            string[][] vals = new string[result.Count][];
            if (result == null)
                return null;

            int index = 0;
            for (int i = 0; i < result.Count; i++)
            {
                vals[i] = new string[2];
                for (int j = 0; j < result[i].Count; j++)
                    vals[i][j] = result[i][j];
                vals[i][1] = index.ToString();
                index++;
            }

            return vals;
        }

        public string GetDefaultVersion(string num)
        {
            string query = "SELECT DefaultVersion FROM Simulator WHERE ID = @p0";
            return executeQuery_SCell(query, num);
        }

        /// <summary>
        /// SELECT * returns columns in table order, so callers that index into the result depend on
        /// the SimulatorVersionData schema. Multiple matching versions are appended one after
        /// another in the same array.
        /// </summary>
        public string[] GetDefaultVals(string version, string ID)
        {
            string query = "SELECT * FROM SimulatorVersionData WHERE Sim_ID = @p0 AND Version LIKE @p1";
            List<string> result = executeQuery_SRow(query, ID, "%" + version + "%");
            string[] vals = new string[result.Count];
            if (result == null)
                return null;

            for (int i = 0; i < result.Count; i++)
                vals[i] = result[i];

            return vals;
        }

        public string GetIonCamOffset(string version, string ID)
        {
            string query = "SELECT IonCamOffset FROM SimulatorVersionData WHERE Sim_ID = @p0 AND Version LIKE @p1";
            return executeQuery_SCell(query, ID, "%" + version + "%");
        }

        /// <summary>
        /// Counts rows by reading them all, and returns -1 only when the executor reports no result
        /// list.
        /// </summary>
        public int GetsportGamesCount()
        {
            string query = "SELECT ID FROM MultisportInfo";
            List<List<string>> result = executeQuery_MRow(query);
            if (result == null)
                return -1;

            return result.Count;
        }
        public string[][] GetsportGameInfo()
        {
            string query = "SELECT Name, GameID, Active, ShowInTool, StoreInXML FROM MultisportInfo";
            List<List<string>> result = executeQuery_MRow(query);
            string[][] vals = new string[result.Count][];
            if (result == null)
                return null;

            for (int i = 0; i < result.Count; i++)
            {
                vals[i] = new string[result[i].Count];
                for (int j = 0; j < result[i].Count; j++)
                    vals[i][j] = result[i][j];
            }

            return vals;
        }

        /// <summary>
        /// Reverse lookup that finds the sizes whose Text contains name for versions containing SN.
        /// </summary>
        public string[][] GetRegResult(string name, string SN)
        {
            string query = "SELECT Size FROM DSP_TextControl WHERE Text LIKE @p0 AND Version LIKE @p1";
            List<List<string>> result = executeQuery_MRow(query, "%" + name + "%", "%" + SN + "%");
            string[][] vals = new string[result.Count][];
            if (result == null)
                return null;

            for (int i = 0; i < result.Count; i++)
            {
                vals[i] = new string[result[i].Count];
                for (int j = 0; j < result[i].Count; j++)
                    vals[i][j] = result[i][j];
            }

            return vals;
        }

        /// <summary>
        /// Rows tagged with the given version and rows tagged 'All' are both returned, each as
        /// name, value and type.
        /// </summary>
        public string[][] GetRegNames(string general)
        {
            string query = "SELECT RegistryName, RegistryValue, RegistryType FROM DSP_RegistryEntries" +
                " WHERE DSP_Version LIKE @p0 OR DSP_Version LIKE '%All%'";
            List<List<string>> result = executeQuery_MRow(query, "%" + general + "%");
            string[][] vals = new string[result.Count][];
            if (result == null)
                return null;

            for (int i = 0; i < result.Count; i++)
            {
                vals[i] = new string[result[i].Count];
                for (int j = 0; j < result[i].Count; j++)
                    vals[i][j] = result[i][j];
            }

            return vals;
        }

        public string GetRegFile(int pos = 0)
        {
            string col;
            // 0 selects RegistryValue and 1 selects RegistryType. Every other number also falls
            // back to RegistryValue.
            switch (pos)
            {
                case 0:
                    col = "RegistryValue";
                    break;
                case 1:
                    col = "RegistryType";
                    break;
                default:
                    col = "RegistryValue";
                    break;
            }
            string query = "SELECT " + col + " FROM DSP_RegistryEntries" +
                " WHERE DSP_Version LIKE '%REG%'";
            return executeQuery_SCell(query);
        }

        public string[][] GetRegData(string size, bool isOld)
        {
            string query = "SELECT Type, Text FROM DSP_TextControl WHERE Size LIKE @p0";
            // For new versions, rows whose Size contains new_only are added to the size match. For
            // old versions, only the size match applies.
            query += isOld ? "" : " OR Size LIKE '%new_only%'";
            List<List<string>> result = executeQuery_MRow(query, "%" + size + "%");
            string[][] vals = new string[result.Count][];
            if (result == null)
                return null;

            for (int i = 0; i < result.Count; i++)
            {
                vals[i] = new string[result[i].Count];
                for (int j = 0; j < result[i].Count; j++)
                    vals[i][j] = result[i][j];
            }

            return vals;
        }

        /// <summary>
        /// Candidate paths are stored relative to the system drive. The first one that exists as a
        /// file is returned, in database row order. If none exists, the result is an empty string
        /// rather than null.
        /// </summary>
        public string FindValidPath(string type)
        {
            string query = "SELECT Path FROM FileDirectory WHERE Type LIKE @p0";
            List<List<string>> result = executeQuery_MRow(query, "%" + type + "%");

            string pathRoot = FileHelper.GetSystemDrive();
            for(int i = 0; i < result.Count; i++)
            {
                string fullPath = Path.Combine(pathRoot, result[i][0]);
                if(File.Exists(fullPath))
                {
                    return fullPath;
                }
            }

            return "";
        }

        public string PrepRegInfo(string name, string vers, string size)
        {
            string query = "SELECT Text FROM DSP_TextControl WHERE Version LIKE @p0" +
                " AND Type LIKE @p1 AND Size LIKE @p2";
            // Parameters are bound by position, so here @p0 is vers, @p1 is name and @p2 is size.
            // This is the same lookup as GetRegInfo with the filter values passed in a different
            // order.
            return executeQuery_SCell(query, "%" + vers + "%", "%" + name + "%", "%" + size + "%");
        }

        private static void addParameters(SQLiteCommand cmd, object[] args)
        {
            if (args == null)
                return;

            for (int i = 0; i < args.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, args[i]);
        }

        /// <summary>
        /// ExecuteScalar gives the first column of the first row, or null when no row matches. A
        /// database NULL is DBNull, which ToString turns into an empty string.
        /// </summary>
        private string executeQuery_SCell(string query, params object[] args)
        {
            using (SQLiteConnection con = new SQLiteConnection(source))
            {
                con.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(query, con))
                {
                    addParameters(cmd, args);
                    var val = cmd.ExecuteScalar();
                    return (val != null) ? val.ToString() : null;
                }
            }
        }

        /// <summary>
        /// Cells of all rows go into one flat list, so the row boundaries are lost. A database NULL
        /// comes through GetValue as DBNull and ends up as an empty string.
        /// </summary>
        private List<string> executeQuery_SRow(string query, params object[] args)
        {
            List<string> results = new List<string>();
            using (SQLiteConnection con = new SQLiteConnection(source))
            {
                using (SQLiteCommand cmd = new SQLiteCommand(query, con))
                {
                    addParameters(cmd, args);
                    con.Open();
                    using (SQLiteDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                results.Add(reader.GetValue(i) != null ? reader.GetValue(i).ToString() : null);
                            }
                        }
                        return results;
                    }
                }
            }
        }

        /// <summary>
        /// Same reading loop as executeQuery_SRow, but each row keeps its own list of cells in
        /// column order. No matching rows gives an empty outer list.
        /// </summary>
        private List<List<string>> executeQuery_MRow(string query, params object[] args)
        {
            List<List<string>> results = new List<List<string>>();
            using (SQLiteConnection con = new SQLiteConnection(source))
            {
                using (SQLiteCommand cmd = new SQLiteCommand(query, con))
                {
                    addParameters(cmd, args);
                    con.Open();
                    using (SQLiteDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            List<string> row = new List<string>();
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                row.Add(reader.GetValue(i) != null ? reader.GetValue(i).ToString() : null);
                            }
                            results.Add(row);
                        }
                        return results;
                    }
                }
            }
        }
    }
}
