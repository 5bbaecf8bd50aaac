/*
 * Stores and reloads saved configurations in a SQLite database file. Saved items are simulator,
 * tracking and ion settings, calibration files, licence values and tech-support notes. The
 * constructor picks which file the connection string points to. Three private helpers open a fresh
 * connection for each call and return, in turn, all cells flattened into one list, one list per
 * row, or a single cell. Insert and update methods build parameterised commands from SaveData or
 * CalibrationInfo fields. The Get methods read rows back by ID, or take the newest row when no ID
 * is given. No state is shared between calls except the connection string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data.SQLite;

namespace Systool3.Handlers
{
    class saveDBHandler
    {
        /// <summary>
        /// Starts as a relative path. The constructor always replaces it.
        /// </summary>
        string source = "Data Source=saveDB.db;Version=3;";

        public saveDBHandler() {
            // The shared ProgramData database is the default.
            string scriptDir = @"C:\ProgramData\Northwind Simulation\Sim Settings\saveDB.db";
            source = "Data Source=" + scriptDir + "; Version=3;";
            // A saveDB.db in the current working directory takes precedence over the shared file.
            if (File.Exists(Path.Combine(Environment.CurrentDirectory, @"saveDB.db")) == true) {
                source = "Data Source=saveDB.db;Version=3;";
            }
        }

        //**** MAIN QUERIES ************************************//
        private List<string> executeQuery_SRow(string query, params SQLiteParameter[] parameters) {
            List<string> outputList = new List<string>();

            using (SQLiteConnection conn = new SQLiteConnection(source)) {
                using (SQLiteCommand cmd = new SQLiteCommand(query, conn)) {
                    cmd.Parameters.AddRange(parameters);
                    conn.Open();
                    using (SQLiteDataReader rdr = cmd.ExecuteReader()) {
                        while (rdr.Read()) {
                            for (int i = 0; i < rdr.FieldCount; i++) {
                                outputList.Add(rdr.GetValue(i) == null ? null : rdr.GetValue(i).ToString());
                            }
                        }
                        return outputList;
                    }
                }
            }
        }
        /// <summary>
        /// Keeps one inner list per row, in the order the query returns them. It takes no
        /// parameters, so it runs only fixed or concatenated SQL.
        /// </summary>
        private List<List<string>> executeQuery_MRow(string query) {
            List<List<string>> mainList = new List<List<string>>();

            using (SQLiteConnection conn = new SQLiteConnection(source)) {
                using (SQLiteCommand cmd = new SQLiteCommand(query, conn)) {
                    conn.Open();
                    using (SQLiteDataReader rdr = cmd.ExecuteReader()) {
                        while (rdr.Read()) {
                            List<string> outputList = new List<string>();
                            for (int i = 0; i < rdr.FieldCount; i++) {
                                outputList.Add(rdr.GetValue(i) == null ? null : rdr.GetValue(i).ToString());
                            }
                            mainList.Add(outputList);
                        }
                        return mainList;
                    }
                }
            }
        }
        private string executeQuery_SCell(string query) {
            using (SQLiteConnection conn = new SQLiteConnection(source)) {
                conn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(query, conn)) {
                    // ExecuteScalar gives the first column of the first row, or null when there
                    // are no rows. That makes the method return null for an empty result and ""
                    // for a NULL cell.
                    object result = cmd.ExecuteScalar();
                    return result == null ? null : result.ToString();
                }
            }
        }


        // ********* Save the Simulator, Tracking, or Ion Cannon ********************
        public void SaveTheSimulator(SaveData sd) {
            // Parameter-to-column pairs: simComp goes to CompPos, simProj1 and simProj2 go to
            // ProjPos1 and ProjPos2, and simSC goes to SwingPos.
            string query = "INSERT INTO save_sim (SaveName, ModelPos, SizePos, VersPos, ProductLine, CompPos, ProjPos1, ProjPos2, SwingPos) ";
            query += "VALUES (@saveName, @modelPos, @sizePos, @versPos, @productLine, @simComp, @simProj1, @simProj2, @simSC)";
            using (SQLiteConnection conn = new SQLiteConnection(source)) {
                using (SQLiteCommand cmd = new SQLiteCommand(query, conn)) {
                    cmd.Parameters.AddWithValue("@saveName", sd.saveNameSim);
                    cmd.Parameters.AddWithValue("@modelPos", sd.modelPos);
                    cmd.Parameters.AddWithValue("@sizePos", sd.sizePos);
                    cmd.Parameters.AddWithValue("@versPos", sd.versPos);
                    cmd.Parameters.AddWithValue("@productLine", sd.productLine);
                    cmd.Parameters.AddWithValue("@simComp", sd.simComp);
                    cmd.Parameters.AddWithValue("@simProj1", sd.simProj1);
                    cmd.Parameters.AddWithValue("@simProj2", sd.simProj2);
                    cmd.Parameters.AddWithValue("@simSC", sd.simSC);
                    // A failure while opening propagates unchanged. Only execution errors are
                    // rethrown as a plain Exception that carries the message alone, without the
                    // original type or stack trace.
                    conn.Open();
                    try {
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception ex) {
                        throw new Exception(ex.Message);
                    }
                }
            }
        }
        /// <summary>
        /// Stores the tracking part of SaveData under saveNameTracks. Each field goes to the column
        /// of the same position in the column list.
        /// </summary>
        public void SaveTheTracking(SaveData sd) {
            string query = "INSERT INTO save_tracking (SaveName, TrackType, Interface, TrackSys, FrameSpacing, ImageWidth, ImageHeight) ";
            query += "VALUES (@saveName, @trackType, @trackInterface, @trackSystemType, @frameSpacing, @imageWidth, @imageHeight)";
            using (SQLiteConnection conn = new SQLiteConnection(source)) {
                using (SQLiteCommand cmd = new SQLiteCommand(query, conn)) {
                    cmd.Parameters.AddWithValue("@saveName", sd.saveNameTracks);
                    cmd.Parameters.AddWithValue("@trackType", sd.trackType);
                    cmd.Parameters.AddWithValue("@trackInterface", sd.trackInterface);
                    cmd.Parameters.AddWithValue("@trackSystemType", sd.trackSystemType);
                    cmd.Parameters.AddWithValue("@frameSpacing", sd.frameSpacing);
                    cmd.Parameters.AddWithValue("@imageWidth", sd.imageWidth);
                    cmd.Parameters.AddWithValue("@imageHeight", sd.imageHeight);
                    conn.Open();
                    try {
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception ex) {
                        throw new Exception(ex.Message);
                    }
                }
            }
        }
        /// <summary>
        /// Stores the ion part of SaveData under saveNameIon.
        /// </summary>
        public void SaveTheIon(SaveData sd) {
            string query = "INSERT INTO save_ion (SaveName, IonVersion, TeeToScreen, IonHeight, IonOffset, CataEnabled, CataCheckerEnabled, IonEnabled, IonOrientation, PuttingState, PuttingAmount)";
            query += "VALUES (@saveName, @ionVersion, @teeToScreen, @ionHeight, @ionOffset, @cataEnabled, @cataCheckerEnabled, @ionEnabled, @ionOrientation, @puttingPos, @puttingAmt)";
            using (SQLiteConnection conn = new SQLiteConnection(source)) {
                using (SQLiteCommand cmd = new SQLiteCommand(query, conn)) {
                    cmd.Parameters.AddWithValue("@saveName", sd.saveNameIon);
                    cmd.Parameters.AddWithValue("@ionVersion", sd.ionVersion);
                    cmd.Parameters.AddWithValue("@teeToScreen", sd.teeToScreen);
                    cmd.Parameters.AddWithValue("@ionHeight", sd.ionHeight);
                    cmd.Parameters.AddWithValue("@ionOffset", sd.ionOffset);
                    // The three flags are stored as the text "True" or "False". GetIonSave turns
                    // that text back into bool with Convert.ToBoolean.
                    cmd.Parameters.AddWithValue("@cataEnabled", Convert.ToString(sd.cataEnabled));
                    cmd.Parameters.AddWithValue("@cataCheckerEnabled", Convert.ToString(sd.cataCheckerEnabled));
                    cmd.Parameters.AddWithValue("@ionEnabled", Convert.ToString(sd.ionEnabled));
                    cmd.Parameters.AddWithValue("@ionOrientation", sd.ionOrientation);
                    // puttingPos is written to the PuttingState column, and puttingAmt to
                    // PuttingAmount.
                    cmd.Parameters.AddWithValue("@puttingPos", sd.puttingPos);
                    cmd.Parameters.AddWithValue("@puttingAmt", sd.puttingAmt);
                    conn.Open();
                    try {
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception ex) {
                        throw new Exception(ex.Message);
                    }
                }
            }
        }
        public void SaveComment(string comment) {
            // The local time, formatted in the current culture, is prefixed to the note as "<time>
            // - <comment>". Notes carry no separate date column.
            string temp = DateTime.Now.ToString();
            string query = "INSERT INTO TechSupportNotes (Content) ";
            query += "VALUES (@content)";
            using (SQLiteConnection conn = new SQLiteConnection(source)) {
                using (SQLiteCommand cmd = new SQLiteCommand(query, conn)) {
                    cmd.Parameters.AddWithValue("@content", temp + " - " + comment);
                    conn.Open();
                    try {
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception ex) {
                        throw new Exception(ex.Message);
                    }
                }
            }
        }
        /// <summary>
        /// Rows come back newest first, and each entry starts with its ID. A row with ID 7 and an
        /// empty HiddenBy gives "7- &lt;content&gt;". If HiddenBy holds a name, the content is
        /// replaced by "7- Comment hidden by &lt;name&gt;".
        /// </summary>
        public string[] LoadComments() {
            string query = "SELECT Content, HiddenBy, ID FROM TechSupportNotes ORDER BY ID DESC";
            List<List<string>>mainList = executeQuery_MRow(query);
            string[] outputArray = new string[mainList.Count];
            if (mainList == null)
                return null;

            for (int i = 0; i < mainList.Count; i++) {
                if (mainList[i][1] != "")
                    outputArray[i] = mainList[i][2] + "- Comment hidden by " + mainList[i][1];
                else
                    outputArray[i] = mainList[i][2] + "- " + mainList[i][0];
            }
            return outputArray;
        }
        public string[] GetLicenses() {
            string query = "SELECT Value FROM licenses";
            // Only one column is selected, so the flat list holds one value per licence row, empty
            // values included.
            List<string> list = executeQuery_SRow(query);
            string[] array = new string[list.Count];
            if (list == null)
                return null;

            for (int i = 0; i < list.Count; i++) {
                array[i] = list[i];
            }

            return array;
        }
        public Boolean HasLicenses() { 
            // NULL values fail the != '' test as well, so only rows with real text count.
            string query = "SELECT * FROM licenses WHERE Value != '' LIMIT 1"; 
            var list = executeQuery_SRow(query); 
            return list.Count > 0;
        }
        public bool CommentIsHidden(string id) {
            string query = "SELECT HiddenBy FROM TechSupportNotes WHERE ID = @id";
            // The ID must exist: with no matching row the list is empty and indexing [0] throws
            // ArgumentOutOfRangeException. A NULL HiddenBy reads as "" and counts as not hidden.
            return executeQuery_SRow(query, new SQLiteParameter("@id", id))[0] != "";
        }
        //*******************************Get Updated Save Info***************************
        public bool HasData(string table) {
            // The table name goes into the SQL text as is, so it must be an existing table that
            // has an ID column.
            string query = "SELECT * FROM " + table + " ORDER BY ID DESC LIMIT 1";
            var list = executeQuery_SRow(query);
            return list.Count > 0;
        }
        public string GetLatestSaveFromColumn() {
            string query = "SELECT * FROM save_sim ORDER BY ID DESC LIMIT 1";
            // Returns whatever sits at column index 6 of the newest save_sim row under SELECT *,
            // so the result depends on the table's column order. It throws if the table is empty.
            return executeQuery_SRow(query)[6];
        }


        //************* Get Existing ID's in Save Ref Sheet Table (Current ID Names)        
        public SaveData GetSimSave(string ID, SaveData sd) {
            string query;
            // An empty ID selects the newest row. Otherwise the given row is selected.
            if (ID != "")
                query = "SELECT ModelPos, SizePos, VersPos, ProductLine, CompPos, ProjPos1, ProjPos2, SwingPos FROM save_sim WHERE ID = @id";
            else
                query = "SELECT ModelPos, SizePos, VersPos, ProductLine, CompPos, ProjPos1, ProjPos2, SwingPos FROM save_sim ORDER BY ID DESC LIMIT 1";

            // The indices below follow the select list. The passed SaveData is filled in place and
            // returned. If no row matches, list[0] throws.
            List<string> list = executeQuery_SRow(query, new SQLiteParameter("@id", ID));
            sd.modelPos = list[0];
            sd.sizePos = list[1];
            sd.versPos = list[2];
            sd.productLine = list[3];
            sd.simComp = list[4];
            sd.simProj1 = list[5];
            sd.simProj2 = list[6];
            sd.simSC = list[7];

            return sd;
        }
        public SaveData GetIonSave(string ID, SaveData sd) {
            string query;
            if (ID != "")
                query = "SELECT IonVersion, TeeToScreen, IonHeight, IonOffset, CataEnabled, CataCheckerEnabled,IonEnabled, IonOrientation, PuttingState, PuttingAmount FROM save_ion WHERE ID = @id";
            else
                query = "SELECT IonVersion, TeeToScreen, IonHeight, IonOffset, CataEnabled, CataCheckerEnabled,IonEnabled, IonOrientation, PuttingState, PuttingAmount FROM save_ion ORDER BY ID DESC LIMIT 1";

            List<string> list = executeQuery_SRow(query, new SQLiteParameter("@id", ID));
            sd.ionVersion = list[0];
            sd.teeToScreen = list[1];
            sd.ionHeight = list[2];
            sd.ionOffset = list[3];
            // Reads the "True"/"False" text written by SaveTheIon. Any other text, including an
            // empty cell, throws FormatException.
            sd.cataEnabled = Convert.ToBoolean(list[4]);
            sd.cataCheckerEnabled = Convert.ToBoolean(list[5]);
            sd.ionEnabled = Convert.ToBoolean(list[6]);
            sd.ionOrientation = list[7];
            sd.puttingPos = list[8];
            sd.puttingAmt = list[9];

            return sd;

        }
        public SaveData GetTracksSave(string ID, SaveData sd) {
            string query;
            if (ID != "")
                query = "SELECT Tracktype, Interface, TrackSys, FrameSpacing, ImageWidth, ImageHeight FROM save_tracking WHERE ID = @id";
            else
                query = "SELECT Tracktype, Interface, TrackSys, FrameSpacing, ImageWidth, ImageHeight FROM save_tracking ORDER BY ID DESC LIMIT 1";

            // Fills only the tracking fields of sd. The other fields keep whatever values they
            // already hold.
            List<string> list = executeQuery_SRow(query, new SQLiteParameter("@id", ID));
            sd.trackType = list[0];
            sd.trackInterface = list[1];
            sd.trackSystemType = list[2];
            sd.frameSpacing = list[3];
            sd.imageWidth = list[4];
            sd.imageHeight = list[5];

            return sd;

        }
        public string GetCurrentID(string column) {
            // The column name is inserted into the SQL text as is. Only the first SaveRefSheet row
            // is read, and null comes back when the table is empty.
            string query = "SELECT " + column + " FROM SaveRefSheet LIMIT 1";
            return executeQuery_SCell(query);
        }

        //************* Load Saves from Save Ref Sheet table   ********************
        public string[][] GetOldSaves(string table) {
            // Each inner array is an [ID, SaveName] pair, newest first. The table name must name a
            // table with both columns.
            string query = "SELECT ID, SaveName FROM " + table + " ORDER BY ID DESC";
            List<List<string>> saveList = executeQuery_MRow(query);
            string[][] outputArray = new string[saveList.Count][];

            if (saveList == null)
                return null;

            for (int i = 0; i < saveList.Count; i++) {
                outputArray[i] = new string[saveList[i].Count];
                for (int j = 0; j < saveList[i].Count; j++) {
                    outputArray[i][j] = saveList[i][j];
                }
            }

            return outputArray;
        }
        public string[][] GetOldCalFiles() {
            // Each inner array is an [ID, DateEntered] pair, newest first. DateEntered is the text
            // written by SaveMSData.
            string query = "SELECT ID, DateEntered FROM MS_Data ORDER BY ID DESC";
            List<List<string>> saveList = executeQuery_MRow(query);
            string[][] outputArray = new string[saveList.Count][];

            if (saveList == null)
                return null;

            for (int i = 0; i < saveList.Count; i++) {
                outputArray[i] = new string[saveList[i].Count];
                for (int j = 0; j < saveList[i].Count; j++) {
                    outputArray[i][j] = saveList[i][j];
                }
            }
            return outputArray;
        }
        public CalibrationInfo GetMSData(string id) {
            // Column-to-field pairs: LS_Width, LS_Height and LS_FrameSpacing map to the LS_
            // fields, and ScreenWidth and ScreenHeight map to image_W and image_H. An unknown id
            // throws at val[0].
            string query = "SELECT LS_Width, LS_Height, LS_FrameSpacing, ScreenWidth, ScreenHeight, FileContent FROM MS_Data WHERE ID = @id";
            List<string> val = executeQuery_SRow(query, new SQLiteParameter("@id", id));
            CalibrationInfo cd = new CalibrationInfo {
                LS_W = val[0],
                LS_H = val[1],
                LS_Framespacing = val[2],
                image_W = val[3],
                image_H = val[4],
                content = val[5]
            };
            return cd;
        }
        public void SaveMSData(CalibrationInfo cd) {
            // DateEntered is stored as local time text in the current culture's format. It is what
            // GetOldCalFiles lists.
            string temp = DateTime.Now.ToString();
            string query = "INSERT INTO MS_Data (DateEntered, LS_Width, LS_Height, LS_FrameSpacing, ScreenWidth, ScreenHeight, FileContent) ";
            query += "VALUES (@dateEntered, @lsWidth, @lsHeight, @lsFrameSpacing, @screenWidth, @screenHeight, @fileContent)";
            using (SQLiteConnection conn = new SQLiteConnection(source)) {
                using (SQLiteCommand cmd = new SQLiteCommand(query, conn)) {
                    cmd.Parameters.AddWithValue("@dateEntered", temp);
                    cmd.Parameters.AddWithValue("@lsWidth", cd.LS_W);
                    cmd.Parameters.AddWithValue("@lsHeight", cd.LS_H);
                    cmd.Parameters.AddWithValue("@lsFrameSpacing", cd.LS_Framespacing);
                    cmd.Parameters.AddWithValue("@screenWidth", cd.image_W);
                    cmd.Parameters.AddWithValue("@screenHeight", cd.image_H);
                    cmd.Parameters.AddWithValue("@fileContent", cd.content);
                    conn.Open();
                    try {
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception ex) {
                        throw new Exception(ex.Message);
                    }
                }
            }
        }

        //*************************** Toggle Comment ********************************
        public void UpdateLicense(string row, string value) {
            // Single quotes are stripped from the value before it is bound.
            value = value.Replace("'", "");
            // Every licence whose Name contains row as a substring is updated. SQLite LIKE ignores
            // ASCII case, and % or _ inside row act as wildcards. So row "x" also updates a name
            // such as "AXB".
            string query = "UPDATE licenses SET Value = @value WHERE Name LIKE '%' || @row || '%'";  
            using (SQLiteConnection conn = new SQLiteConnection(source)) {
                using (SQLiteCommand cmd = new SQLiteCommand(query, conn)) {
                    cmd.Parameters.AddWithValue("@value", value);
                    cmd.Parameters.AddWithValue("@row", row);
                    conn.Open();
                    try {
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception ex) {
                        throw new Exception(ex.Message);
                    }

                }
            }
        }
        public void ToggleComment(string action, string value, string id) {
            string query;
            // Only the exact action "hide" stores value in HiddenBy. Any other action clears it to
            // '' and ignores value.
            if (action == "hide") {
                query = "UPDATE TechSupportNotes SET HiddenBy = @value WHERE ID = @id";
            } else {
                query = "UPDATE TechSupportNotes SET HiddenBy = '' WHERE ID = @id";
            }
            using (SQLiteConnection conn = new SQLiteConnection(source)) {
                using (SQLiteCommand cmd = new SQLiteCommand(query, conn)) {
                    cmd.Parameters.AddWithValue("@value", value);
                    cmd.Parameters.AddWithValue("@id", id);
                    conn.Open();
                    try {
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception ex) {
                        throw new Exception(ex.Message);
                    }

                }
            }
        }



        //*************************** Save Button Pressed ********************************
        public void UpdateMetaFile(string column, int value) {
            // There is no WHERE clause, so every SaveRefSheet row gets the new value. The column
            // name is inserted into the SQL text as is.
            string query = "UPDATE SaveRefSheet SET " + column + " = " + value;
            using (SQLiteConnection conn = new SQLiteConnection(source)) {
                using (SQLiteCommand cmd = new SQLiteCommand(query, conn)) {
                    conn.Open();
                    try {
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception ex) {
                        throw new Exception(ex.Message);
                    }
                }
            }
        }


       /// <summary>
       /// Returns the named column from the first SaveRefSheet row. Unlike GetCurrentID, it throws
       /// rather than returning null when the table is empty.
       /// </summary>
       public string GetMetaID(string column) {
            string query = "SELECT " + column + " FROM SaveRefSheet";
            List<string> list = executeQuery_SRow(query);
            return list[0];
        }
        public string GetLatestID(string table) {
            // Gives the highest ID in the table. It throws if the table has no rows.
            string query = "SELECT ID FROM " + table + " ORDER BY ID DESC LIMIT 1";
            List<string> val = executeQuery_SRow(query);
            return val[0];
        }
        public string GetCalibrationFile(string ID) {
            string query = "SELECT FileContent FROM MS_Data WHERE ID = @id";
            // Returns the stored FileContent text for that ID. It throws if the ID is not present.
            List<string> val = executeQuery_SRow(query, new SQLiteParameter("@id", ID));
            return val[0];
        }
    }
}
