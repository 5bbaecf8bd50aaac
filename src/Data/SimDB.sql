-- SimDB: catalogue of simulator models and the paths, file keys and registry data the tool writes.
-- Build: sqlite3 SimDB.db < SimDB.sql

CREATE TABLE Simulator (ID INTEGER PRIMARY KEY, ProductLine TEXT, Model TEXT, Size TEXT, NewDSPOnly TEXT, DefaultVersion TEXT);
-- SELECT * order matters: Form1 reads columns 2..25 by index.
CREATE TABLE SimulatorVersionData (ID INTEGER PRIMARY KEY, Sim_ID INTEGER, WidthIn TEXT, HeightIn TEXT,
  ImageWidth TEXT, ImageHeight TEXT, FrameSpacing TEXT, IonHeight TEXT, Centermount TEXT, TeeToScreen TEXT,
  FolderNewDSP TEXT, FolderOldDSP TEXT, Putting TEXT, ShortPuttDistance TEXT, WidthRemoval TEXT, HeightRemoval TEXT,
  Description TEXT, IonCamOffset TEXT, ProjectorGroup TEXT, ProjectorSpec TEXT, SwingCatalyst TEXT, TrackType TEXT,
  Interface TEXT, TrackSystem TEXT, IonVersion TEXT, GeneralName TEXT, Version TEXT);
CREATE TABLE DropdownOptions (ID INTEGER PRIMARY KEY, DDGroup TEXT, Value TEXT, Comment TEXT DEFAULT '');
CREATE TABLE MiscPaths (ID INTEGER PRIMARY KEY, Name TEXT, Path TEXT, Type TEXT);
CREATE TABLE Versioning (ID INTEGER PRIMARY KEY, Name TEXT, Path TEXT, Type TEXT, Global TEXT, Variable TEXT, Var2 TEXT);
CREATE TABLE DSP_VersionControl (ID INTEGER PRIMARY KEY, VersionMajor TEXT, VersionMinor TEXT, VersionTert TEXT, DefaultType TEXT, SizeName TEXT);
CREATE TABLE DSP_TextControl (ID INTEGER PRIMARY KEY, Version TEXT, Size TEXT, Type TEXT, Text TEXT);
CREATE TABLE DSP_RegistryEntries (ID INTEGER PRIMARY KEY, DSP_Version TEXT, RegistryName TEXT, RegistryValue TEXT, RegistryType TEXT);
CREATE TABLE DSP_TORBENIA_BySize (ID INTEGER PRIMARY KEY, Size TEXT, yaml_FC TEXT, torbenia_FC TEXT);
CREATE TABLE FileDirectory (ID INTEGER PRIMARY KEY, Path TEXT, PW TEXT, Offset INTEGER, Filename TEXT, SaveStep TEXT, Type TEXT);
CREATE TABLE FileSaveLoadList (ID INTEGER PRIMARY KEY, Type TEXT, ValueName TEXT, DefaultVal TEXT, GlobalValName TEXT);
CREATE TABLE File_index (ID INTEGER PRIMARY KEY, Type TEXT, Count INTEGER);
CREATE TABLE MultisportInfo (ID INTEGER PRIMARY KEY, Name TEXT, GameID INTEGER, Active INTEGER, ShowInTool INTEGER, StoreInXML INTEGER);
CREATE TABLE TORBENIASports (ID INTEGER PRIMARY KEY, GameTitle TEXT, FolderMain TEXT, FolderSecond TEXT, GameIniDefault TEXT, ConsetDefault TEXT);
CREATE TABLE ButtonTable (ID INTEGER PRIMARY KEY, ButtonPosition INTEGER, GroupType TEXT, Text TEXT, ExecutablePath TEXT,
  IconPath TEXT, SecondaryExePath TEXT, ApplicationName TEXT, CompetingPathID INTEGER, PreventClickForSeconds INTEGER,
  SecAppName TEXT, IconPathType TEXT, IsDumbProcess INTEGER);

-- Sizes of models; NewDSPOnly 'Yes' hides the size on an old DSP.
INSERT INTO Simulator (ID, ProductLine, Model, Size, NewDSPOnly, DefaultVersion) VALUES
(1, 'Legacy', 'S805', 'A', 'No', 'Classic'),
(2, 'Legacy', 'S805', 'B', 'No', 'Classic'),
(3, 'Legacy', 'S825', 'A', 'No', 'Classic'),
(4, 'Pro', 'S205', 'A', 'Yes', 'Infrared'),
(5, 'Pro', 'S405', 'A', 'Yes', 'Infrared'),
(6, 'Pro', 'S405', 'B', 'Yes', 'Infrared'),
(7, 'Pro', 'S425', 'A', 'Yes', 'Infrared'),
(8, 'Sport', 'S101', 'A', 'Yes', 'Linescan'),
(9, 'Sport', 'S105', 'A', 'Yes', 'Linescan'),
(10, 'Sport', 'S105', 'B', 'Yes', 'Linescan'),
(11, 'Sport', 'S125', 'A', 'Yes', 'Linescan');

INSERT INTO SimulatorVersionData VALUES
(1, 1, 168, 120, 156, 108, '2.0', '96', 'No', '126', 'N805A', 'T805A', 'Off', '6', 12, 6, 'Legacy S805 size A, classic DSP tracking, ion 1.0', '21', 'Lumina', 'LX-4000 1080p', 'None', 'DSP', 'DSP 2.5', 'Gen 2, Black', '1.0', 'Legacy S805-A', 'Classic'),
(2, 1, 168, 120, 156, 108, '2.0', '96', 'No', '126', 'N805A', 'T805A', 'Short', '6', 12, 6, 'Legacy S805 size A, DSP tracking with ion 2.5 retrofit', '21', 'Lumina', 'LX-4000 1080p', 'None', 'DSP', 'DSP 2.5', 'Gen 2, Black', '2.5', 'Legacy S805-A', 'Ion Retrofit'),
(3, 2, 192, 120, 180, 108, '2.0', '96', 'No', '132', 'N805B', 'T805B', 'Off', '6', 12, 6, 'Legacy S805 size B, classic DSP tracking, ion 1.0', '21', 'Lumina', 'LX-4000 1080p', 'None', 'DSP', 'DSP 2.5', 'Gen 2, Black', '1.0', 'Legacy S805-B', 'Classic'),
(4, 2, 192, 120, 180, 108, '2.0', '96', 'No', '132', 'N805B', 'T805B', 'Short', '6', 12, 6, 'Legacy S805 size B, DSP tracking with ion 2.5 retrofit', '21', 'Lumina', 'LX-4000 1080p', 'None', 'DSP', 'DSP 2.5', 'Gen 2, Black', '2.5', 'Legacy S805-B', 'Ion Retrofit'),
(5, 3, 216, 120, 204, 108, '2.0', '96', 'Yes', '132', 'N825A', 'T825A', 'Off', '6', 12, 6, 'Legacy S825 size A, classic DSP tracking, ion 1.0', '0.0', 'Lumina', 'LX-5200 WUXGA', '1 Camera', 'DSP', 'DSP 2.5', 'Gen 2, Black', '1.0', 'Legacy S825-A', 'Classic'),
(6, 3, 216, 120, 204, 108, '2.0', '96', 'Yes', '132', 'N825A', 'T825A', 'Short', '6', 12, 6, 'Legacy S825 size A, DSP tracking with ion 2.5 retrofit', '0.0', 'Lumina', 'LX-5200 WUXGA', '1 Camera', 'DSP', 'DSP 2.5', 'Gen 2, Black', '2.5', 'Legacy S825-A', 'Ion Retrofit'),
(7, 4, 144, 108, 132, 96, '2.5', '102', 'No', '120', 'N205A', 'N205A', 'All', '8', 12, 6, 'Pro S205 size A, infrared DSP tracking, ion 2.5', '21', 'Optivex', 'OV-300 Short Throw', 'None', 'DSP', 'DSP 2.5', 'Gen 2, Black', '2.5', 'Pro S205-A', 'Infrared'),
(8, 4, 144, 108, 132, 96, '3.0', '102', 'No', '120', 'N205A', 'N205A', 'All', '8', 12, 6, 'Pro S205 size A, Gen3 linescan tracking, ion 3.0', '26', 'Optivex', 'OV-300 Short Throw', 'None', 'Gen3 Linescan', 'g3ls', 'None', '3.0', 'Pro S205-A', 'Gen3'),
(9, 5, 180, 120, 168, 108, '2.5', '102', 'No', '132', 'N405A', 'N405A', 'All', '8', 12, 6, 'Pro S405 size A, infrared DSP tracking, ion 2.5', '21', 'Optivex', 'OV-450 4K', '1 Camera', 'DSP', 'DSP 2.5', 'Gen 2, Black', '2.5', 'Pro S405-A', 'Infrared'),
(10, 5, 180, 120, 168, 108, '3.0', '102', 'No', '132', 'N405A', 'N405A', 'All', '8', 12, 6, 'Pro S405 size A, Gen3 linescan tracking, ion 3.0', '26', 'Optivex', 'OV-450 4K', '1 Camera', 'Gen3 Linescan', 'g3ls', 'None', '3.0', 'Pro S405-A', 'Gen3'),
(11, 6, 204, 120, 192, 108, '2.5', '102', 'No', '144', 'N405B', 'N405B', 'All', '8', 12, 6, 'Pro S405 size B, infrared DSP tracking, ion 2.5', '21', 'Optivex', 'OV-450 4K', '1 Camera', 'DSP', 'DSP 2.5', 'Gen 2, Black', '2.5', 'Pro S405-B', 'Infrared'),
(12, 6, 204, 120, 192, 108, '3.0', '102', 'No', '144', 'N405B', 'N405B', 'All', '8', 12, 6, 'Pro S405 size B, Gen3 linescan tracking, ion 3.0', '26', 'Optivex', 'OV-450 4K', '1 Camera', 'Gen3 Linescan', 'g3ls', 'None', '3.0', 'Pro S405-B', 'Gen3'),
(13, 7, 240, 126, 228, 114, '2.5', '102', 'Yes', '144', 'N425A', 'N425A', 'All', '8', 12, 6, 'Pro S425 size A, infrared DSP tracking, ion 2.5', '0.0', 'Optivex', 'OV-450 4K', '2 Cameras', 'DSP', 'DSP 2.5', 'Gen 2, Black', '2.5', 'Pro S425-A', 'Infrared'),
(14, 7, 240, 126, 228, 114, '3.0', '102', 'Yes', '144', 'N425A', 'N425A', 'All', '8', 12, 6, 'Pro S425 size A, Gen3 linescan tracking, ion 3.0', '0.0', 'Optivex', 'OV-450 4K', '2 Cameras', 'Gen3 Linescan', 'g3ls', 'None', '3.0', 'Pro S425-A', 'Gen3'),
(15, 8, 132, 96, 120, 84, '2.5', '96', 'No', '120', 'Sport', 'Sport', 'Short', '6', 6, 6, 'Sport S101 size A, linescan tracking, ion 2.0', '21', 'Other', 'Customer supplied', 'None', 'Linescan', 'Hub', 'None', '2.0', 'Sport S101-A', 'Linescan'),
(16, 8, 132, 96, 120, 84, '3.0', '96', 'No', '120', 'Sport', 'Sport', 'All', '8', 6, 6, 'Sport S101 size A, Gen3 linescan tracking, ion 3.0', '26', 'Other', 'Customer supplied', 'None', 'Gen3 Linescan', 'g3ls', 'None', '3.0', 'Sport S101-A', 'Gen3'),
(17, 9, 168, 108, 156, 96, '2.5', '96', 'No', '126', 'Sport', 'Sport', 'Short', '6', 6, 6, 'Sport S105 size A, linescan tracking, ion 2.0', '21', 'Lumina', 'LX-5200 WUXGA', 'None', 'Linescan', 'Hub', 'None', '2.0', 'Sport S105-A', 'Linescan'),
(18, 9, 168, 108, 156, 96, '3.0', '96', 'No', '126', 'Sport', 'Sport', 'All', '8', 6, 6, 'Sport S105 size A, Gen3 linescan tracking, ion 3.0', '26', 'Lumina', 'LX-5200 WUXGA', 'None', 'Gen3 Linescan', 'g3ls', 'None', '3.0', 'Sport S105-A', 'Gen3'),
(19, 10, 192, 108, 180, 96, '2.5', '96', 'No', '132', 'Sport', 'Sport', 'Short', '6', 6, 6, 'Sport S105 size B, linescan tracking, ion 2.0', '21', 'Lumina', 'LX-5200 WUXGA', '1 Camera', 'Linescan', 'Hub', 'None', '2.0', 'Sport S105-B', 'Linescan'),
(20, 10, 192, 108, 180, 96, '3.0', '96', 'No', '132', 'Sport', 'Sport', 'All', '8', 6, 6, 'Sport S105 size B, Gen3 linescan tracking, ion 3.0', '26', 'Lumina', 'LX-5200 WUXGA', '1 Camera', 'Gen3 Linescan', 'g3ls', 'None', '3.0', 'Sport S105-B', 'Gen3'),
(21, 11, 228, 114, 216, 102, '2.5', '96', 'Yes', '132', 'Sport', 'Sport', 'Short', '6', 6, 6, 'Sport S125 size A, linescan tracking, ion 2.0', '0.0', 'Lumina', 'LX-5200 WUXGA', '1 Camera', 'Linescan', 'Hub', 'None', '2.0', 'Sport S125-A', 'Linescan'),
(22, 11, 228, 114, 216, 102, '3.0', '96', 'Yes', '132', 'Sport', 'Sport', 'All', '8', 6, 6, 'Sport S125 size A, Gen3 linescan tracking, ion 3.0', '0.0', 'Lumina', 'LX-5200 WUXGA', '1 Camera', 'Gen3 Linescan', 'g3ls', 'None', '3.0', 'Sport S125-A', 'Gen3');

INSERT INTO DropdownOptions (DDGroup, Value, Comment) VALUES
('Computer', 'Standard Tower', ''), ('Computer', 'Performance Tower', ''), ('Computer', 'Other', ''),
('Swing Catalyst', 'None', ''), ('Swing Catalyst', '1 Camera', 'Side view camera only'),
('Swing Catalyst', '2 Cameras', 'Side and face-on cameras'),
('Projector', 'Lumina', ''), ('Projector', 'Optivex', ''), ('Projector', 'Other', ''),
('Lumina', 'LX-4000 1080p', ''), ('Lumina', 'LX-5200 WUXGA', ''),
('Optivex', 'OV-300 Short Throw', ''), ('Optivex', 'OV-450 4K', ''),
('Interface', 'DSP 2.0', ''), ('Interface', 'DSP 2.5', ''), ('Interface', 'Hub', ''), ('Interface', 'g3ls', ''),
('Track System', 'None', ''), ('Track System', 'Gen 2, Black', ''), ('Track System', 'Gen 2, Silver', ''),
('Track Type', 'DSP', ''), ('Track Type', 'Linescan', ''), ('Track Type', 'Gen3 Linescan', '');

-- Image paths use forward slashes (Image.FromFile); file paths are relative to the system drive.
INSERT INTO MiscPaths (ID, Name, Path, Type) VALUES
(1, 'ErrorImage', 'TORBENIA/Images/error.png', 'Image'),
(2, 'Yaml', 'TORBENIA\Custom\', 'Folder'),
(3, 'Registry', 'TORBENIA\Custom\', 'Folder'),
(4, 'L1', 'TORBENIA/Templates/ISC_Left.png', 'Image'),
(5, 'M1', 'TORBENIA/Templates/ISC_Mid.png', 'Image'),
(6, 'R1', 'TORBENIA/Templates/ISC_Right.png', 'Image'),
(7, 'L2', 'TORBENIA/Templates/Ion_Left.png', 'Image'),
(8, 'M2', 'TORBENIA/Templates/Ion_Mid.png', 'Image'),
(9, 'R2', 'TORBENIA/Templates/Ion_Right.png', 'Image'),
(10, 'RegEndpoint', 'HKEY_CURRENT_USER\Software\Teebox Simworks\DSP', 'RegEndpoint'),
(11, 'LSCalibration', 'Program Files\Teebox Simworks\Linescan\LSCalibrate.exe', 'Program'),
(12, 'G3LSCalibration', 'Program Files\Teebox Simworks\Linescan\G3LSCalibrate.exe', 'Program'),
(13, 'GolfSuite', 'Program Files\Teebox Simworks\Golf Suite\GolfSuite.exe', 'Program'),
(14, 'SportsArena', 'Program Files\Teebox Simworks\Sports Arena\SportsArena.exe', 'Program');

-- Lasershot reads Path, Type and Global as three candidate folders.
INSERT INTO Versioning (ID, Name, Path, Type, Global, Variable, Var2) VALUES
(1, 'Ion', 'ProgramData\Teebox Simworks\Sim Settings\Ion_vDLL\local_torbenia_config.ini', 'ini', 'Version', 'IonVersion', ''),
(2, 'SysTool', '', 'Assembly', '', '', ''),
(3, 'DSP', 'TORBENIA\DSP\version.ini', 'ini', 'Version', 'DSPVersion', ''),
(4, 'E6', 'HKEY_CURRENT_USER\Software\Teebox Simworks\E6', 'Registry', '', 'Version', ''),
(5, 'Showdown', '', 'Registry', '', 'DisplayVersion', ''),
(6, 'Lasershot', 'Program Files\Lasershot', 'Program Files (x86)\Lasershot', 'Lasershot', '', '');

-- DefaultType with "N" = new DSP; SizeName with "ld" = old DSP (.torbenia files). Third part is always matched as 'x'.
INSERT INTO DSP_VersionControl (VersionMajor, VersionMinor, VersionTert, DefaultType, SizeName) VALUES
('2', '5', 'x', 'New', 'DSP2 New'),
('2', '0', 'x', 'New', 'DSP2 New'),
('1', '8', 'x', 'Old', 'DSP1 Old'),
('default', 'default', 'default', 'New', 'DSP2 New');

-- Registry values written into each customer folder's .reg file (Size = folder name).
INSERT INTO DSP_TextControl (Version, Size, Type, Text) VALUES
('DSP2 New', 'N805A', 'SizeName', 'Size805A'),
('DSP2 New', 'N805B', 'SizeName', 'Size805B'),
('DSP2 New', 'N825A', 'SizeName', 'Size825W'),
('DSP1 Old', 'T805A', 'SizeName', 'Size805A'),
('DSP1 Old', 'T805A', 'Payload', 'TORBENIA/Tools/Custom/T805A.tar.gz'),
('DSP1 Old', 'T805B', 'SizeName', 'Size805B'),
('DSP1 Old', 'T805B', 'Payload', 'TORBENIA/Tools/Custom/T805B.tar.gz'),
('DSP1 Old', 'T825A', 'SizeName', 'Size825W'),
('DSP1 Old', 'T825A', 'Payload', 'TORBENIA/Tools/Custom/T825A.tar.gz'),
('DSP2 New', 'N205A', 'SizeName', 'S205A'),
('DSP2 New', 'N405A', 'SizeName', 'S405A'),
('DSP2 New', 'N405B', 'SizeName', 'S405B'),
('DSP2 New', 'N425A', 'SizeName', 'S425W'),
('DSP2 New', 'new_only', 'ProtocolVersion', '2');

INSERT INTO DSP_RegistryEntries (DSP_Version, RegistryName, RegistryValue, RegistryType) VALUES
('REG', 'RegFile', 'Windows Registry Editor Version 5.00

[HKEY_CURRENT_USER\Software\Teebox Simworks\DSP]', 'Windows Registry Editor Version 5.00

[HKEY_CURRENT_USER\Software\Teebox Simworks\DSP]
"AdjustX"=
"AdjustY"='),
('All', 'AdjustX', '0', 'String'),
('All', 'AdjustY', '0', 'String'),
('DSP2 New', 'ProtocolVersion', '2', 'String');

INSERT INTO DSP_TORBENIA_BySize (ID, Size, yaml_FC, torbenia_FC) VALUES
(1, 'N805A', 'size_name: Size805A
tracking_width: 156
tracking_height: 114
frame_spacing: 2.0', '[tracking]
size_name=Size805A
frame_spacing=2.0'),
(2, 'N805B', 'size_name: Size805B
tracking_width: 180
tracking_height: 114
frame_spacing: 2.0', '[tracking]
size_name=Size805B
frame_spacing=2.0'),
(3, 'N825A', 'size_name: Size825W
tracking_width: 204
tracking_height: 114
frame_spacing: 2.0', '[tracking]
size_name=Size825W
frame_spacing=2.0'),
(4, 'T805A', 'size_name: Size805A
tracking_width: 156
tracking_height: 114
frame_spacing: 2.0', '[tracking]
size_name=Size805A
frame_spacing=2.0'),
(5, 'T805B', 'size_name: Size805B
tracking_width: 180
tracking_height: 114
frame_spacing: 2.0', '[tracking]
size_name=Size805B
frame_spacing=2.0'),
(6, 'T825A', 'size_name: Size825W
tracking_width: 204
tracking_height: 114
frame_spacing: 2.0', '[tracking]
size_name=Size825W
frame_spacing=2.0'),
(7, 'N205A', 'size_name: S205A
tracking_width: 132
tracking_height: 102
frame_spacing: 2.5', '[tracking]
size_name=S205A
frame_spacing=2.5'),
(8, 'N405A', 'size_name: S405A
tracking_width: 168
tracking_height: 114
frame_spacing: 2.5', '[tracking]
size_name=S405A
frame_spacing=2.5'),
(9, 'N405B', 'size_name: S405B
tracking_width: 192
tracking_height: 114
frame_spacing: 2.5', '[tracking]
size_name=S405B
frame_spacing=2.5'),
(10, 'N425A', 'size_name: S425W
tracking_width: 228
tracking_height: 120
frame_spacing: 2.5', '[tracking]
size_name=S425W
frame_spacing=2.5');

-- Paths are relative to the system drive. Main rows: Ini1..Ini3 and XML1 per File_index, XML2 the DSP XML.
INSERT INTO FileDirectory (ID, Path, PW, Offset, Filename, SaveStep, Type) VALUES
(1, 'ProgramData\Teebox Simworks\Sim Settings\torbenia_sim_settings.ini', '', 0, 'torbenia_sim_settings.ini', 'Main', 'Ini1'),
(2, 'ProgramData\Teebox Simworks\Showdown Golf\SimParams.ini', '', 0, 'SimParams.ini', 'Main', 'Ini2'),
(3, 'ProgramData\Teebox Simworks\Sim Settings\Ion_vDLL\local_torbenia_config.ini', '', 0, 'local_torbenia_config.ini', 'Main', 'Ini3'),
(4, 'ProgramData\Teebox Simworks\Showdown Golf\SimSettings.xml', '', 0, 'SimSettings.xml', 'Main', 'XML1'),
(5, 'TORBENIA\DSP\dsp_config.xml', '', 0, 'dsp_config.xml', 'Main', 'XML2'),
(6, 'ProgramData\Visual Sports\lic.ini', '', 0, 'lic.ini', 'License', 'IniMS2'),
(7, 'ProgramData\Teebox Simworks\Linescan\MSLS_calibration.ini', '', 0, 'MSLS_calibration.ini', 'Cal', 'LSCal'),
(8, 'ProgramData\Teebox Simworks\Linescan\G3LS_calibration.ini', '', 0, 'G3LS_calibration.ini', 'Cal', 'LSCal'),
(9, 'ProgramData\Teebox Simworks\Sim Settings\Ion_vDLL\local_torbenia_config.ini', '', 0, 'local_torbenia_config.ini', 'Ext', 'Ext'),
(10, 'ProgramData\Teebox Simworks\Showdown Golf\SimParams.ini', '', 0, 'SimParams.ini', 'Ext', 'Ext'),
(11, 'ProgramData\Visual Sports\gameconsole.vss', '', 0, 'gameconsole.vss', 'Ext', 'Ext');

-- Keys per file and field, read by position in this order (ValueName = key or XML element, GlobalValName = section).
INSERT INTO FileSaveLoadList (Type, ValueName, DefaultVal, GlobalValName) VALUES
('Ini1_sim', 'Size Name', '', 'TORBENIA Sim Settings'),
('Ini1_sim', 'Sim Model', '', 'TORBENIA Sim Settings'),
('Ini1_sim', 'Tracking Width', '168', 'TORBENIA Sim Settings'),
('Ini1_sim', 'Tracking Height', '114', 'TORBENIA Sim Settings'),
('Ini1_sim', 'Image Width', '168', 'TORBENIA Sim Settings'),
('Ini1_sim', 'Image Height', '108', 'TORBENIA Sim Settings'),
('Ini1_sim', 'Screen Spacing', '13.5', 'TORBENIA Sim Settings'),
('Ini1_tracks', 'Frame Spacing', '2.5', 'TORBENIA Sim Settings'),
('Ini1_tracks', 'Tracking Width', '168', 'TORBENIA Sim Settings'),
('Ini1_tracks', 'Tracking Height', '114', 'TORBENIA Sim Settings'),
('Ini1_tracks', 'Image Width', '168', 'TORBENIA Sim Settings'),
('Ini1_tracks', 'Image Height', '108', 'TORBENIA Sim Settings'),
('Ini1_tracks', 'Screen Spacing', '13.5', 'TORBENIA Sim Settings'),
('Ini1_tracks', 'Frame Spacing', '2.5', 'Tracking'),
('Ini1_ion', 'Ion Enabled', 'False', 'TORBENIA Sim Settings'),
('Ini1_ion', 'SwingCatalyst', 'False', 'Extras'),
('Ini1_ion', 'SwingCatalystPrompt', 'False', 'Extras'),
('Ini1_ion', 'Centerline Offset', '21', 'TORBENIA Sim Settings'),
('Ini1_ion', 'Putting', 'All', 'TORBENIA Sim Settings'),
('Ini2_sim', 'SimScreenWidth', '168', 'SimParameters'),
('Ini2_sim', 'SimScreenHeight', '114', 'SimParameters'),
('Ini2_tracks', 'SimScreenWidth', '168', 'SimParameters'),
('Ini2_tracks', 'SimScreenHeight', '114', 'SimParameters'),
('Ini2_ion', 'SimDistanceToHittingArea', '132', 'SimParameters'),
('Ini2_ion', 'SimCenterlineOffset', '21', 'SimParameters'),
('Ini2_ion', 'ShotDetector', 'TORBENIA_ION', 'SimParameters'),
('Ini3_tracks', 'dllname', 'fsglib.dll', 'TORBENIATrackMaster'),
('XML1_sim', 'ScreenWidth', '', ''),
('XML1_sim', 'ScreenHeight', '', ''),
('XML1_sim', 'ImageWidth', '', ''),
('XML1_sim', 'ImageHeight', '', ''),
('XML1_tracks', 'ScreenWidth', '', ''),
('XML1_tracks', 'ScreenHeight', '', ''),
('XML1_tracks', 'ImageWidth', '', ''),
('XML1_tracks', 'ImageHeight', '', ''),
('XML1_ion', 'IonOffset', '', ''),
('XML1_ion', 'IonEnabled', '', ''),
('XML1_ion', 'IonTracking', '', ''),
('XML1_ion', 'PuttingMode', '', ''),
('XML1_ion', 'ShortPuttDistance', '', ''),
('XML2', 'CommandPort', '', ''),
('XML2', 'ConfigPath', '', ''),
('XML2', 'VideoPort', '', ''),
('XML2', 'DataPort', '', ''),
('XML2', 'PayloadPath', '', ''),
('XML2', 'DeviceAddress', '', ''),
('XML2', 'SizeName', '', ''),
('XML2', 'StatusPort', '', ''),
('XML2', 'Mirror', '', ''),
('XML2', 'Enabled', '', ''),
('XML2', 'Debug', '', ''),
('IniMS2', 'lic', '', 'parms'),
('IniMS2', 'Games license', '', 'parms'),
('LSCal', 'ls width', '0', 'CALIBRATION'),
('LSCal', 'ls height', '0', 'CALIBRATION'),
('LSCal', 'frame spacing', '0', 'CALIBRATION'),
('LSCal', 'screen spacing', '0', 'CALIBRATION'),
('LSCal', 'image width', '0', 'CALIBRATION'),
('LSCal', 'image height', '0', 'CALIBRATION');

-- SaveTheProject writes Ini1..Ini<Count> and XML1..XML<Count>.
INSERT INTO File_index (Type, Count) VALUES ('Ini', 3), ('XML', 1);

INSERT INTO MultisportInfo (Name, GameID, Active, ShowInTool, StoreInXML) VALUES
('Baseball Batting', 1, 1, 1, 1),
('Soccer Goalie', 5, 1, 1, 0),
('Hockey Shooter', 10, 1, 0, 0),
('Football Passing', 2, 0, 1, 1);

INSERT INTO TORBENIASports (ID, GameTitle, FolderMain, FolderSecond, GameIniDefault, ConsetDefault) VALUES
(1, 'Baseball Batting', 'Sports\Baseball', 'Data', 'difficulty=normal', 'pitch'),
(2, 'Soccer Goalie', 'Sports\Soccer', 'Data', 'difficulty=normal', 'kick');

-- Launch buttons by position; GroupType 'All' rows show for every group.
INSERT INTO ButtonTable (ButtonPosition, GroupType, Text, ExecutablePath, IconPath, SecondaryExePath, ApplicationName, CompetingPathID, PreventClickForSeconds, SecAppName, IconPathType, IsDumbProcess) VALUES
(1, 'Pro', 'Golf Suite', 'Program Files\Teebox Simworks\Golf Suite\GolfSuite.exe', 'Program Files/Teebox Simworks/Icons/golf.png', 'Program Files\Teebox Simworks\Input Monitor\InputMonitor.exe', 'GolfSuite', 14, 10, 'InputMonitor', 'drive', 0),
(5, 'Pro', 'Tracking Test', 'Program Files\Teebox Simworks\DSP Tools\TrackTest.exe', 'Program Files/Teebox Simworks/Icons/tool.png', '', 'TrackTest', 0, 5, '', 'drive', 0),
(6, 'Pro', 'DSP Restart', 'Program Files\Teebox Simworks\DSP Tools\DSPRestart.exe', 'Program Files/Teebox Simworks/Icons/tool.png', '', 'DSPRestart', 0, 15, '', 'drive', 1),
(8, 'Pro', 'Screen Align', 'Program Files\Teebox Simworks\DSP Tools\ScreenAlign.exe', 'Program Files/Teebox Simworks/Icons/tool.png', '', 'ScreenAlign', 0, 5, '', 'drive', 0),
(1, 'Sport', 'Sports Arena', 'Program Files\Teebox Simworks\Sports Arena\SportsArena.exe', 'Program Files/Teebox Simworks/Icons/sports.png', 'Program Files\Teebox Simworks\Input Monitor\InputMonitor.exe', 'SportsArena', 13, 10, 'InputMonitor', 'drive', 0),
(5, 'Sport', 'Linescan Test', 'Program Files\Teebox Simworks\Linescan\LSTest.exe', 'Program Files/Teebox Simworks/Icons/tool.png', '', 'LSTest', 0, 5, '', 'drive', 0),
(6, 'Sport', 'Hub Restart', 'Program Files\Teebox Simworks\Linescan\HubRestart.exe', 'Program Files/Teebox Simworks/Icons/tool.png', '', 'HubRestart', 0, 15, '', 'drive', 1),
(8, 'Sport', 'Sensor Check', 'Program Files\Teebox Simworks\Linescan\SensorCheck.exe', 'Program Files/Teebox Simworks/Icons/tool.png', '', 'SensorCheck', 0, 5, '', 'drive', 0),
(1, 'Gen3 Linescan', 'Golf Suite', 'Program Files\Teebox Simworks\Golf Suite\GolfSuite.exe', 'Program Files/Teebox Simworks/Icons/golf.png', 'Program Files\Teebox Simworks\Input Monitor\InputMonitor.exe', 'GolfSuite', 14, 10, 'InputMonitor', 'drive', 0),
(5, 'Gen3 Linescan', 'G3 Linescan Test', 'Program Files\Teebox Simworks\Linescan\G3Test.exe', 'Program Files/Teebox Simworks/Icons/tool.png', '', 'G3Test', 0, 5, '', 'drive', 0),
(6, 'Gen3 Linescan', 'G3 Restart', 'Program Files\Teebox Simworks\Linescan\G3Restart.exe', 'Program Files/Teebox Simworks/Icons/tool.png', '', 'G3Restart', 0, 15, '', 'drive', 1),
(2, 'All', 'Ion Camera', 'Program Files\Teebox Simworks\Ion\IonViewer.exe', 'Program Files/Teebox Simworks/Icons/ion.png', '', 'IonViewer', 0, 5, '', 'drive', 0),
(3, 'All', 'Ion Templates', 'Program Files\Teebox Simworks\Ion\IonTemplates.exe', 'Program Files/Teebox Simworks/Icons/ion.png', '', 'IonTemplates', 0, 5, '', 'drive', 0),
(4, 'All', 'Ion Setup', 'Program Files\Teebox Simworks\Ion\IonSetup.exe', 'Program Files/Teebox Simworks/Icons/ion.png', '', 'IonSetup', 0, 5, '', 'drive', 0),
(7, 'All', 'Input Monitor', 'Program Files\Teebox Simworks\Input Monitor\InputMonitor.exe', 'Program Files/Teebox Simworks/Icons/tool.png', '', 'InputMonitor', 0, 5, '', 'drive', 0),
(9, 'All', 'Tracking Monitor', 'Program Files\Teebox Simworks\DSP Tools\TrackMonitor.exe', 'Program Files/Teebox Simworks/Icons/tool.png', '', 'TrackMonitor', 0, 5, '', 'drive', 0),
(10, 'All', 'Remote Support', 'Program Files\Remote Support\RemoteSupport.exe', 'Program Files/Teebox Simworks/Icons/tool.png', '', 'RemoteSupport', 0, 5, '', 'drive', 0),
(11, 'All', 'Sim Restart', 'Program Files\Teebox Simworks\Tools\SimRestart.exe', 'Program Files/Teebox Simworks/Icons/tool.png', '', 'SimRestart', 0, 20, '', 'drive', 1);
