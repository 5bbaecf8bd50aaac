-- saveDB: the tool's saves, calibrations, licence values and tech-support notes. Starts with no saves.
-- Build: sqlite3 saveDB.db < saveDB.sql

-- SELECT * order matters: column 6 is CompPos.
CREATE TABLE save_sim (ID INTEGER PRIMARY KEY AUTOINCREMENT, SaveName TEXT, ModelPos TEXT, SizePos TEXT, VersPos TEXT,
  ProductLine TEXT, CompPos TEXT, ProjPos1 TEXT, ProjPos2 TEXT, SwingPos TEXT);
CREATE TABLE save_tracking (ID INTEGER PRIMARY KEY AUTOINCREMENT, SaveName TEXT, TrackType TEXT, Interface TEXT,
  TrackSys TEXT, FrameSpacing TEXT, ImageWidth TEXT, ImageHeight TEXT);
CREATE TABLE save_ion (ID INTEGER PRIMARY KEY AUTOINCREMENT, SaveName TEXT, IonVersion TEXT, TeeToScreen TEXT,
  IonHeight TEXT, IonOffset TEXT, CataEnabled TEXT, CataCheckerEnabled TEXT, IonEnabled TEXT, IonOrientation TEXT,
  PuttingState TEXT, PuttingAmount TEXT);
CREATE TABLE MS_Data (ID INTEGER PRIMARY KEY AUTOINCREMENT, DateEntered TEXT, LS_Width TEXT, LS_Height TEXT,
  LS_FrameSpacing TEXT, ScreenWidth TEXT, ScreenHeight TEXT, FileContent TEXT);
CREATE TABLE TechSupportNotes (ID INTEGER PRIMARY KEY AUTOINCREMENT, Content TEXT, HiddenBy TEXT DEFAULT '');
CREATE TABLE licenses (ID INTEGER PRIMARY KEY, Name TEXT, Value TEXT DEFAULT '');
-- One row: IDs of the current saves; '' until the first save.
CREATE TABLE SaveRefSheet (ID_CurrentSimSave TEXT DEFAULT '', ID_CurrentTracksSave TEXT DEFAULT '',
  ID_CurrentIonSave TEXT DEFAULT '', ID_CurrentCalFile TEXT DEFAULT '');

INSERT INTO SaveRefSheet DEFAULT VALUES;

-- Read in this order (GetLicenses); names are matched with LIKE by UpdateLicense.
INSERT INTO licenses (ID, Name, Value) VALUES
(1, 'MS game lic', ''),
(2, 'MS sys lic', ''),
(3, 'Sim Name', ''),
(4, 'TV ID', ''),
(5, 'SF ID', ''),
(6, 'Sim ID', '');
