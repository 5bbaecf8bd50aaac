/*
 * Builds an isolated temp folder for each test, holding a copy of the repo's drive tree and two
 * SQLite databases built from the SQL scripts in src/Data. It then points SystemDrive, USERPROFILE
 * and the current directory at that folder and clears the saved-data JSON and registry key, which
 * live outside it, before building the form. FormAccess lets tests reach Form1's private fields
 * and methods through reflection, click buttons on their own tab, pick combo items and answer
 * modal message boxes. SimServer writes a data file and runs a Python script on the port taken
 * from App.config.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Systool3.Tests
{
    /// <summary>
    /// A fresh start for the program: new databases from src/Data, a copy of the stub drive as the
    /// system drive, no saved-data JSON and no simulator registry key. The form is built as Program builds it.
    /// </summary>
    public sealed class Sandbox : IDisposable
    {
        /// <summary>
        /// Found once per run by walking up from the test binaries' folder.
        /// </summary>
        public static readonly string Repo = FindRepo();
        /// <summary>
        /// Dir is a fresh temp folder; Drive is the copied drive tree inside it, which the process
        /// sees as its system drive.
        /// </summary>
        public readonly string Dir, Drive;
        public Form1 Form;

        /// <summary>
        /// With start false, a test can seed files, database rows or the registry before the form
        /// reads them, then call Start itself.
        /// </summary>
        public Sandbox(bool start = true)
        {
            // The first eight hex digits of a GUID give each sandbox its own folder, such as
            // systool3-1a2b3c4d.
            Dir = Path.Combine(Path.GetTempPath(), "systool3-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Drive = Path.Combine(Dir, "drive");
            Directory.CreateDirectory(Dir);
            // Drive does not exist yet, so cp -r creates it as a copy of the folder rather than a
            // subfolder inside it.
            Sh("cp -r '" + Path.Combine(Repo, "stubs", "drive") + "' '" + Drive + "'");
            Sh("sqlite3 '" + Path.Combine(Dir, "SimDB.db") + "' < '" + Path.Combine(Repo, "src", "Data", "SimDB.sql") + "'");
            Sh("sqlite3 '" + Path.Combine(Dir, "saveDB.db") + "' < '" + Path.Combine(Repo, "src", "Data", "saveDB.sql") + "'");
            // These variables stay set after Dispose and are only replaced when the next Sandbox
            // is created.
            Environment.SetEnvironmentVariable("SystemDrive", Drive);
            Environment.SetEnvironmentVariable("USERPROFILE", Path.Combine(Drive, "Users", "tech"));
            // Relative paths opened by the process now resolve inside Dir, where both databases
            // sit.
            Environment.CurrentDirectory = Dir;
            // Runs before Start so the form finds nothing left over from an earlier test.
            ResetMachineState();
            if (start) Start();
        }

        /// <summary>
        /// Public so a test can clear this state part-way through, before a second Start.
        /// </summary>
        public static void ResetMachineState()
        {
            string json = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/Full Swing Golf/Sim Settings/fsToolBoxSavedData.json";
            if (File.Exists(json)) File.Delete(json);
            // The false argument turns a missing key into a no-op instead of an exception.
            Registry.CurrentUser.DeleteSubKeyTree(RegKey, false);
        }

        public const string RegKey = @"Software\Teebox Simworks\DSP";

        public Form1 Start()
        {
            // A new form over the same files and databases is how tests check what the next
            // program start reads back.
            Form?.Dispose();
            Form = new Form1();
            Form.Show();
            Application.DoEvents();
            return Form;
        }

        /// <summary>
        /// For example, @"TORBENIA\DSP\dsp_config.xml" becomes Drive +
        /// "/TORBENIA/DSP/dsp_config.xml".
        /// </summary>
        public string File_(string relative) => Path.Combine(Drive, relative.Replace('\\', '/'));

        /// <summary>
        /// The query sits inside double quotes, so SQL string literals need single quotes; several
        /// columns come back joined by '|', such as "1|DSP".
        /// </summary>
        public string Sql(string db, string query) => Sh("sqlite3 '" + Path.Combine(Dir, db) + "' \"" + query + "\"").Trim();

        public void Dispose()
        {
            Form?.Dispose();
            // Deletion errors are swallowed so teardown never fails a test.
            try { Directory.Delete(Dir, true); } catch { }
        }

        /// <summary>
        /// Backslashes and double quotes are escaped so the command survives being wrapped in bash
        /// -c "...". Output is read to the end before WaitForExit so a full pipe cannot stall the
        /// child, and any nonzero exit throws with the command text.
        /// </summary>
        public static string Sh(string command)
        {
            var p = Process.Start(new ProcessStartInfo("bash", "-c \"" + command.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"")
            { RedirectStandardOutput = true, UseShellExecute = false });
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            if (p.ExitCode != 0) throw new Exception("failed: " + command);
            return output;
        }

        static string FindRepo()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs", "drive"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }
    }

    /// <summary>Reaches the form's private controls, fields and methods the way its handlers do.</summary>
    public static class FormAccess
    {
        /// <summary>
        /// Covers public and non-public instance members, so designer fields and private handlers
        /// are both reachable; static members are not.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>
        /// GetField returns null for an unknown name, so a misspelt field fails here with a
        /// NullReferenceException.
        /// </summary>
        public static T Get<T>(this Form1 form, string name) => (T)typeof(Form1).GetField(name, Any).GetValue(form);
        public static void Set(this Form1 form, string name, object value) => typeof(Form1).GetField(name, Any).SetValue(form, value);
        /// <summary>
        /// Exceptions thrown inside the method arrive wrapped in a TargetInvocationException.
        /// </summary>
        public static object Call(this Form1 form, string name, params object[] args) => typeof(Form1).GetMethod(name, Any).Invoke(form, args);
        public static T C<T>(this Form1 form, string name) where T : Control => form.Get<T>(name);
        /// <summary>
        /// Tests compare Current against Saved after Apply or Cancel.
        /// </summary>
        public static SaveInfo Current(this Form1 form) => form.Get<SaveInfo>("currentChoice");
        public static SaveInfo Saved(this Form1 form) => form.Get<SaveInfo>("savedChoice");

        /// <summary>Clicks a button as a user does: on its own tab.</summary>
        public static void Press(this Form1 form, string button)
        {
            // This walks up from the button to the tab page that holds it.
            Control page = form.C<Button>(button);
            while (!(page is TabPage)) page = page.Parent;
            // PerformClick only clicks a button that can be selected, which needs it to be
            // visible, so its tab is brought to the front and DoEvents lets that take effect
            // first.
            form.C<TabControl>("TabControl_Main").SelectedTab = (TabPage)page;
            Application.DoEvents();
            form.C<Button>(button).PerformClick();
        }
        public static void Pick(this Form1 form, string combo, string item)
        {
            ComboBox box = form.C<ComboBox>(combo);
            // The exact item is selected by index, so SelectedIndexChanged handlers run as they do
            // for a user; a missing item gives -1, and the assert names the combo.
            box.SelectedIndex = box.Items.IndexOf(item);
            Assert.True(box.SelectedIndex >= 0, item + " is not in " + combo);
        }

        /// <summary>Answers the next message box with result and gives back its text.</summary>
        public static string Answer(DialogResult result, Action action)
        {
            string text = null;
            // A modal box blocks inside action, but its message loop still fires this 50 ms timer
            // on the same thread, and the tick closes the box.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                // Ticks that come before the box opens return and try again.
                if (box == null) return;
                text = (string)box.GetType().GetField("msgbox_text", Any).GetValue(box);
                // Stopping before DialogResult is set means only the first box is answered; text
                // stays null if no box appeared.
                timer.Stop();
                box.DialogResult = result;
            };
            timer.Start();
            action();
            timer.Stop();
            return text;
        }

        public static void WaitFor(Func<bool> condition, int seconds = 10)
        {
            var watch = Stopwatch.StartNew();
            // Messages are pumped while polling so form timers and handlers keep running; on
            // timeout it returns without failing and leaves the check to the caller's asserts.
            while (!condition() && watch.Elapsed.TotalSeconds < seconds) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
        }
    }

    // The Sim ID stand-in on a copy of its data file, at the port of the test App.config.
    sealed class SimServer : IDisposable
    {
        public readonly string Data;
        Process process;

        public SimServer(string dir, string data = null)
        {
            // The data file is copied into the sandbox folder, so the repo's copy is never
            // changed; the data argument replaces its contents.
            Data = Path.Combine(dir, "simid_data.json");
            File.WriteAllText(Data, data ?? File.ReadAllText(Path.Combine(Sandbox.Repo, "stubs", "simid_data.json")));
            // Only the port of the configured URL is used.
            int port = new Uri(ConfigurationManager.AppSettings["SimIdServerUrl"]).Port;
            process = Process.Start(new ProcessStartInfo("python3", "'" + Path.Combine(Sandbox.Repo, "stubs", "simid_server.py") + "' " + port + " '" + Data + "'") { UseShellExecute = false });
            // This blocks until a TCP connect to that port succeeds or 10 seconds pass; each probe
            // closes its client at once.
            FormAccess.WaitFor(() => { try { new TcpClient("127.0.0.1", port).Close(); return true; } catch { return false; } });
        }

        /// <summary>
        /// The file is read again on every call, so the result matches its contents at that moment.
        /// </summary>
        public JArray Sims => (JArray)JObject.Parse(File.ReadAllText(Data))["sims"];

        /// <summary>
        /// Waiting after Kill makes sure the process has ended before the next test starts.
        /// </summary>
        public void Dispose() { if (!process.HasExited) { process.Kill(); process.WaitForExit(); } }
    }
}
