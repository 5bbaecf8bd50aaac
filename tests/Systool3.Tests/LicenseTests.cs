/*
 * Tests the licence tab: licence fields mirrored into the current state and the fstsd object, the
 * sim-ID requirement before Apply, sim-ID generation, login, site-code generation and the upload
 * of saves. A SimServer built from the sandbox directory stands in for the remote service, and its
 * Sims list is inspected directly. LogIn and GenerateSimId press a button and then poll with
 * FormAccess.WaitFor until a control changes, because these tests never read the result straight
 * after the press. Save uploads are awaited the same way, by polling the length of the server's
 * saves list.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Systool3.Containers;
using Xunit;

namespace Systool3.Tests
{
    public class LicenseTests
    {
        // Saving needs a simulator's default values.
        static void PickSim(Form1 f)
        {
            f.C<RadioButton>("Sim_Pro_RB").Checked = true;
            f.Pick("Sim_Model_CB", "S405");
            f.Pick("Sim_Size_CB", "A");
        }

        static void LogIn(Form1 f, string password)
        {
            f.C<TextBox>("textBoxTSInitials").Text = "tech1";
            f.C<TextBox>("textBox_Access").Text = password;
            f.Press("button_Unlock");
            // Waits for either outcome: the unlock button disabling on success, or the error label
            // filling on failure. That lets the same helper serve the good-password,
            // wrong-password and offline tests.
            FormAccess.WaitFor(() => !f.C<Button>("button_Unlock").Enabled || f.C<Label>("loginErrorLabel").Text != "");
        }

        static void GenerateSimId(Form1 f, string name)
        {
            f.C<TextBox>("textSimName").Text = name;
            // Ticks the timer up to 30 times to re-enable the generate button, which
            // GenerateSimIdRegistersTheSimAndStoresIt shows stays disabled for 29 ticks after a
            // generation.
            for (int i = 0; i < 30 && !f.C<Button>("buttonGenerateSID").Enabled; i++) f.Call("DisableSID_Tick", null, EventArgs.Empty);
            string before = f.C<Label>("labelSimID").Text;
            f.Press("buttonGenerateSID");
            // Completion is detected only as a change of the label, so an outcome that leaves the
            // text the same goes unnoticed. This is why the error test expects err1, err2 and err3
            // in turn.
            FormAccess.WaitFor(() => f.C<Label>("labelSimID").Text != before);
        }

        static bool Shown(Form1 f, string name)
        {
            // Selects the control's tab page before reading Visible, since controls on a hidden
            // page report false. A control on no tab page makes the loop throw a
            // NullReferenceException.
            Control c = f.C<Control>(name), page = c;
            while (!(page is TabPage)) page = page.Parent;
            f.C<TabControl>("TabControl_Main").SelectedTab = (TabPage)page;
            Application.DoEvents();
            return c.Visible;
        }

        [Fact]
        public void LicenceFieldsKeepChoiceAndSavedDataInStep()
        {
            using (var sb = new Sandbox())
            {
                Form1 f = sb.Form;
                f.C<TextBox>("textBox_sysLic").Text = "SYS-1";
                f.C<TextBox>("textBox_gameLic").Text = "GAME-2";
                f.C<TextBox>("textSFID").Text = "SF9";
                var fstsd = f.Get<FSToolboxSavedData>("fstsd");
                // The text boxes update both the current state and fstsd synchronously, with no
                // Apply and no wait.
                Assert.Equal(new[] { "SYS-1", "GAME-2", "SF9" }, new[] { f.Current().MSSysLic, f.Current().MSGameLic, f.Current().SFIDLic });
                Assert.Equal(new[] { "SYS-1", "GAME-2", "SF9" }, new[] { fstsd.SystemLicense, fstsd.GameLicense, fstsd.SalesForceID });
            }
        }

        [Fact]
        public void ApplyAsksForSimIdFirstThenWritesLicIniAndUploads()
        {
            using (var sb = new Sandbox())
            using (var server = new SimServer(sb.Dir))
            {
                Form1 f = sb.Form;
                PickSim(f);
                f.C<TextBox>("textBox_sysLic").Text = "SYS-1";
                f.C<TextBox>("textBox_gameLic").Text = "GAME-2";
                // Without a sim ID, Apply only shows this dialog and leaves lic.ini unchanged.
                Assert.Equal("Please generate a sim ID before applying on this page.", FormAccess.Answer(DialogResult.OK, () => f.Press("applyButtonLicense")));
                Assert.DoesNotContain("SYS-1", File.ReadAllText(sb.File_(@"ProgramData\Visual Sports\lic.ini")));

                LogIn(f, "putt4birdie");
                GenerateSimId(f, "Bay 3");
                // Generating the sim ID uploads one save on its own, so the licence Apply that
                // follows is the second save.
                FormAccess.WaitFor(() => server.Sims[0]["saves"].Count() == 1);
                f.Press("applyButtonLicense");
                FormAccess.WaitFor(() => server.Sims[0]["saves"].Count() == 2);

                var ini = new IniFile(sb.File_(@"ProgramData\Visual Sports\lic.ini"));
                Assert.Equal("SYS-1", ini.Read("lic", "parms"));
                Assert.Equal("GAME-2", ini.Read("Games license", "parms"));
                // The licences table holds the game licence, system licence, sim name, two zero
                // IDs and the generated sim ID 1.
                Assert.Equal("GAME-2|SYS-1|Bay 3|0|0|1", sb.Sql("saveDB.db", "SELECT group_concat(Value, '|') FROM licenses"));
                JToken save = server.Sims[0]["saves"][1];
                // The user ID 7 matches the userID the server stores for the sim when it is
                // generated.
                Assert.Equal("7", (string)save["userID"]);
                Assert.Equal("SYS-1", (string)save["save"]["MSSysLic"]);
            }
        }

        [Fact]
        public void CancelPutsLicenceFieldsBackToTheLastSave()
        {
            using (var sb = new Sandbox())
            {
                Form1 f = sb.Form;
                f.Saved().MSSysLic = "SYS-OLD";
                f.Saved().SimNameLic = "Bay 1";
                f.C<TextBox>("textBox_sysLic").Text = "SYS-NEW";
                f.C<TextBox>("textSimName").Text = "Bay 2";
                f.Press("cancelButtonLicense");
                Assert.Equal("SYS-OLD", f.C<TextBox>("textBox_sysLic").Text);
                Assert.Equal("Bay 1", f.C<TextBox>("textSimName").Text);
                // After Cancel the sim ID label reads xxxxx.
                Assert.Equal("xxxxx", f.C<Label>("labelSimID").Text);
            }
        }

        [Fact]
        public void GenerateSimIdRegistersTheSimAndStoresIt()
        {
            using (var sb = new Sandbox())
            using (var server = new SimServer(sb.Dir))
            {
                Form1 f = sb.Form;
                // A blank sim name is refused before any request, so the server registers no sim.
                Assert.Equal("Please enter a sim name to generate a sim ID.", FormAccess.Answer(DialogResult.OK, () => f.Press("buttonGenerateSID")));
                Assert.Empty(server.Sims);

                LogIn(f, "putt4birdie");
                GenerateSimId(f, "Bay 3");
                // The first sim on an empty server gets ID 1. The generate button then disables
                // and the site-code button enables.
                Assert.Equal("1", f.C<Label>("labelSimID").Text);
                Assert.False(f.C<Button>("buttonGenerateSID").Enabled);
                Assert.True(f.C<Button>("buttonGenerateSC").Enabled);
                JToken sim = server.Sims.Single();
                Assert.Equal(new[] { "Bay 3", "0", "0", "7", "3" }, new[] { "Name", "TeamviewerID", "SalesforceID", "userID", "orgID" }.Select(k => (string)sim[k]));
                // Rows with ID above 2 follow the two licence rows: sim name, the two zero IDs,
                // then the sim ID.
                Assert.Equal("Bay 3|0|0|1", sb.Sql("saveDB.db", "SELECT group_concat(Value, '|') FROM licenses WHERE ID > 2"));
                FormAccess.WaitFor(() => server.Sims[0]["saves"].Any());
                Assert.Single(server.Sims[0]["saves"]);

                // 29 ticks keep the generate button disabled, and the 30th tick re-enables it.
                for (int i = 1; i < 30; i++) f.Call("DisableSID_Tick", null, EventArgs.Empty);
                Assert.False(f.C<Button>("buttonGenerateSID").Enabled);
                f.Call("DisableSID_Tick", null, EventArgs.Empty);
                Assert.True(f.C<Button>("buttonGenerateSID").Enabled);
            }
        }

        [Fact]
        public void GenerateSimIdErrorsLeaveSimIdZero()
        {
            using (var sb = new Sandbox())
            {
                Form1 f = sb.Form;
                using (var server = new SimServer(sb.Dir))
                {
                    GenerateSimId(f, "Bay 3");          // nobody logged in: refused
                    Assert.Equal("err1", f.C<Label>("labelSimID").Text);
                    Assert.Equal("0", f.Current().simIDLic);
                    // Overwriting the server's data file with invalid content produces the second
                    // error.
                    File.WriteAllText(server.Data, "broken");
                    GenerateSimId(f, "Bay 3");
                    Assert.Equal("err2", f.C<Label>("labelSimID").Text);
                }
                // By this point the server has been disposed, so there is no server to reach, and
                // the label shows err3.
                GenerateSimId(f, "Bay 3");
                Assert.Equal("err3", f.C<Label>("labelSimID").Text);
                Assert.Equal("0", f.Current().simIDLic);
                // No sim ID is stored after any of the three failures.
                Assert.Equal("", sb.Sql("saveDB.db", "SELECT Value FROM licenses WHERE Name = 'Sim ID'"));
            }
        }

        [Fact]
        public void StartFillsSimNamesFromTheServer()
        {
            // The form is not started yet, so the database can be seeded before startup reads it.
            using (var sb = new Sandbox(start: false))
            using (var server = new SimServer(sb.Dir, "{\"technicians\": [], \"sims\": [{\"simID\": 4, \"Name\": \"Bay 9\", \"TeamviewerID\": \"123\", \"SalesforceID\": \"SF4\", \"saves\": []}]}"))
            {
                // Seeds the stored sim ID 4 and a stale name "Old", and blanks every other licence
                // value.
                sb.Sql("saveDB.db", "UPDATE licenses SET Value = CASE Name WHEN 'Sim ID' THEN '4' WHEN 'Sim Name' THEN 'Old' ELSE '' END");
                Form1 f = sb.Start();
                FormAccess.WaitFor(() => f.C<TextBox>("textSimName").Text == "Bay 9");
                Assert.Equal("Bay 9", f.C<TextBox>("textSimName").Text);
                Assert.Equal("123", f.C<TextBox>("textTVID").Text);
                // At startup the form fetches sim 4 from the server, overwrites the stale name,
                // fills the second ID box and writes those values back to the licences table.
                Assert.Equal("Bay 9|123|SF4|4", sb.Sql("saveDB.db", "SELECT group_concat(Value, '|') FROM licenses WHERE ID > 2"));
            }
        }

        [Fact]
        public void SiteCodeComesFromTheActiveGames()
        {
            using (var sb = new Sandbox())
            using (var server = new SimServer(sb.Dir))
            {
                Form1 f = sb.Form;
                // The game list is filled before any login. The \r is stripped so the comparison
                // holds whatever line endings the box uses.
                Assert.Equal("Baseball Batting - Active\nSoccer Goalie - Active\nFootball Passing - Inactive\n", f.C<RichTextBox>("rtb_MS").Text.Replace("\r", ""));
                LogIn(f, "putt4birdie");
                GenerateSimId(f, "Bay 3");
                f.Press("buttonGenerateSC");
                Assert.Equal("0000-0000-0000-0422", f.C<TextBox>("textBoxSiteCode").Text);
                Assert.True(f.C<TextBox>("textBoxSiteCode").Enabled);
            }
        }

        [Fact]
        public void LoginChecksTheTechnician()
        {
            using (var sb = new Sandbox())
            using (var server = new SimServer(sb.Dir))
            {
                Form1 f = sb.Form;
                LogIn(f, "wrong");
                Assert.Equal("Incorrect username/password", f.C<Label>("loginErrorLabel").Text);
                Assert.False(Shown(f, "AccessGranted_Icon"));
                Assert.False(Shown(f, "labelOfflineMode2"));

                f.C<TextBox>("textBox_Access").Text = "putt4birdie";
                // Pressing Return in the password box logs in just as the unlock button does.
                f.Call("textBox_Access_KeyDown", f.C<TextBox>("textBox_Access"), new KeyEventArgs(Keys.Return));
                FormAccess.WaitFor(() => !f.C<Button>("button_Unlock").Enabled);
                Assert.True(Shown(f, "AccessGranted_Icon"));
                // loggedUser is read as object and its name through reflection, so the test names
                // no user type.
                object user = f.Get<object>("loggedUser");
                Assert.Equal("Terry Tee", user.GetType().GetProperty("nameFirst").GetValue(user));
            }
        }

        [Fact]
        public void LoginWithoutServerShowsOfflineMode()
        {
            using (var sb = new Sandbox())
            {
                Form1 f = sb.Form;
                LogIn(f, "putt4birdie");
                // With no SimServer running, login reports a connection error, shows both offline
                // labels and leaves sim-ID generation disabled.
                Assert.Equal("Limited/Missing Internet Connection", f.C<Label>("loginErrorLabel").Text);
                Assert.True(Shown(f, "labelOfflineMode2"));
                Assert.True(Shown(f, "labelOfflineMode1"));
                Assert.False(f.C<Button>("buttonGenerateSID").Enabled);
            }
        }

        [Fact]
        public void SavesUploadForAKnownSimIdElseWait()
        {
            using (var sb = new Sandbox())
            using (var server = new SimServer(sb.Dir))
            {
                Form1 f = sb.Form;
                PickSim(f);
                FormAccess.Answer(DialogResult.OK, () => f.Press("applyButtonIon"));
                // An Apply made before any sim ID exists leaves a save waiting to upload.
                Assert.True(f.Get<bool>("impendingSave"));

                LogIn(f, "putt4birdie");
                GenerateSimId(f, "Bay 3");
                // Generating the sim ID clears the pending flag, and the server then receives that
                // one save.
                Assert.False(f.Get<bool>("impendingSave"));
                FormAccess.WaitFor(() => server.Sims[0]["saves"].Count() == 1);
                FormAccess.Answer(DialogResult.OK, () => f.Press("applyButtonIon"));
                FormAccess.WaitFor(() => server.Sims[0]["saves"].Count() == 2);
                JToken save = server.Sims[0]["saves"][1]["save"];
                // The uploaded save carries the same name as the newest ion row in the database.
                Assert.Equal(sb.Sql("saveDB.db", "SELECT SaveName FROM save_ion ORDER BY ID DESC LIMIT 1"), (string)save["cData"]["saveNameIon"]);
            }
        }
    }
}
