/*
 * Checks the main-panel buttons that start external programs under the sandbox, the sync message
 * sent after a sim save, and the quit button's confirmation. Launched programs write a started.log
 * in their folder, which Started reads back. Every launch test kills those processes in finally,
 * limited to executables on sb.Drive. The DisableButtons and DisableSID timers are driven by
 * calling their Tick handlers directly instead of waiting real time.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace Systool3.Tests
{
    /// <summary>Control-panel launch buttons, input-monitor sync after saves, the quit buttons.</summary>
    public class PanelSyncQuitTests
    {
        /// <summary>
        /// Folders are relative to the sandbox, each with a trailing separator so that Started can
        /// append the log file name.
        /// </summary>
        const string Golf = @"Program Files\Teebox Simworks\Golf Suite\", Monitor = @"Program Files\Teebox Simworks\Input Monitor\",
            Arena = @"Program Files\Teebox Simworks\Sports Arena\";

        static void Choose(Form1 f, string line, string model, string size, string version)
        {
            f.C<RadioButton>("Sim_" + line + "_RB").Checked = true;
            f.Pick("Sim_Model_CB", model);
            f.Pick("Sim_Size_CB", size);
            f.Pick("CBoxVersion", version);
            Application.DoEvents();
        }

        static string[] Started(Sandbox sb, string folder)
        {
            string log = sb.File_(folder + "started.log");
            // A missing log yields an empty array, so Length and Empty checks work before a
            // program has started.
            return File.Exists(log) ? File.ReadAllLines(log) : new string[0];
        }

        static void KillLaunched(Sandbox sb)
        {
            foreach (string name in new[] { "GolfSuite", "InputMonitor", "SportsArena" })
                foreach (Process p in Process.GetProcessesByName(name))
                    try { if (p.MainModule.FileName.StartsWith(sb.Drive)) p.Kill(); } catch { }
        }

        /// <summary>
        /// True only when every one of the eleven main buttons is disabled.
        /// </summary>
        static bool Greyed(Form1 f) => Enumerable.Range(1, 11).All(i => !f.C<Button>("mainButton" + i).Enabled);

        [Fact]
        public void LaunchButtonStartsItsProgramOnceAndGreysButtonsUntilTimerEnds()
        {
            // Set before the Sandbox is built; both launch tests use the same value.
            Environment.SetEnvironmentVariable("LAUNCHER_SECONDS", "20");
            using (var sb = new Sandbox())
            {
                Form1 f = sb.Form;
                try
                {
                    Choose(f, "Pro", "S405", "A", "Infrared");
                    Assert.Equal(new[] { "Golf Suite", "Ion Camera", "Ion Templates", "Ion Setup", "Tracking Test", "DSP Restart", "Input Monitor",
                        "Screen Align", "Tracking Monitor", "Remote Support", "Sim Restart" }, Enumerable.Range(1, 11).Select(i => f.C<Button>("mainButton" + i).Text));
                    Assert.NotNull(f.C<Button>("mainButton1").Image);

                    f.Press("mainButton1");
                    // One press starts both the golf program and the input monitor.
                    FormAccess.WaitFor(() => Started(sb, Golf).Length > 0 && Started(sb, Monitor).Length > 0);
                    Assert.Equal(new[] { sb.File_(Golf + "GolfSuite.exe") }, Started(sb, Golf));
                    Assert.Single(Started(sb, Monitor));
                    Assert.True(Greyed(f) && f.Get<Timer>("DisableButtons").Enabled);

                    // Nine timer ticks keep every button greyed, and the tenth re-enables them and
                    // stops the timer.
                    for (int tick = 1; tick < 10; tick++) f.Call("DisableButtons_Tick", null, EventArgs.Empty);
                    Assert.True(Greyed(f));
                    f.Call("DisableButtons_Tick", null, EventArgs.Empty);
                    Assert.True(f.C<Button>("mainButton1").Enabled && f.C<Button>("mainButton11").Enabled);
                    Assert.False(f.Get<Timer>("DisableButtons").Enabled);

                    f.Press("mainButton1");
                    // Gives a second launch time to write its log line before the checks that each
                    // program was started only once.
                    System.Threading.Thread.Sleep(300);
                    Assert.Single(Started(sb, Golf));
                    Assert.Single(Started(sb, Monitor));

                    // Switching to a Sport model relabels the buttons, so mainButton1 now targets
                    // a different program.
                    Choose(f, "Sport", "S105", "A", "Linescan");
                    Assert.Equal("Sports Arena", f.C<Button>("mainButton1").Text);
                    Assert.Equal("Linescan Test", f.C<Button>("mainButton5").Text);
                }
                finally { KillLaunched(sb); }
            }
        }

        [Fact]
        public void LaunchButtonWaitsWhileItsCompetingProgramRuns()
        {
            Environment.SetEnvironmentVariable("LAUNCHER_SECONDS", "20");
            using (var sb = new Sandbox())
            {
                Form1 f = sb.Form;
                try
                {
                    Choose(f, "Pro", "S405", "A", "Infrared");
                    f.Press("mainButton1");
                    FormAccess.WaitFor(() => Started(sb, Golf).Length > 0);
                    Choose(f, "Sport", "S105", "A", "Linescan");
                    // Re-enables the buttons directly instead of running ten timer ticks.
                    f.Call("ReenableButtons");
                    string text = FormAccess.Answer(DialogResult.OK, () => f.Press("mainButton1"));
                    Assert.Equal("Please close GolfSuite before starting Sports Arena.", text);
                    // The refused launch writes nothing to the arena log.
                    Assert.Empty(Started(sb, Arena));
                }
                finally { KillLaunched(sb); }
            }
        }

        [Fact]
        public void ApplyTellsInputMonitorToSyncAndSavesWithoutIt()
        {
            using (var sb = new Sandbox())
            {
                Form1 f = sb.Form;
                Choose(f, "Pro", "S405", "A", "Infrared");
                var listener = new TcpListener(IPAddress.Loopback, 12214);
                listener.Start();
                var got = new StringBuilder();
                try
                {
                    f.Press("applyButtonSim");
                    // Pending does not block, so only connections already queued when Press
                    // returns are read; one arriving later would be missed.
                    while (listener.Pending())
                        using (TcpClient c = listener.AcceptTcpClient())
                            got.Append(new StreamReader(c.GetStream()).ReadToEnd());
                }
                finally { listener.Stop(); }
                Assert.Contains("Systool 3|fsgsyncconfigfiles||\n", got.ToString());
                string saves = sb.Sql("saveDB.db", "SELECT COUNT(*) FROM save_sim");

                // The listener has stopped, so nothing receives the sync message, yet the save
                // still adds exactly one row.
                f.Press("applyButtonSim");
                Assert.Equal(int.Parse(saves) + 1, int.Parse(sb.Sql("saveDB.db", "SELECT COUNT(*) FROM save_sim")));
            }
        }

        [Fact]
        public void QuitAsksFirstOnlyWhenTheTabHasUnsavedChanges()
        {
            using (var sb = new Sandbox())
            {
                Form1 f = sb.Form;
                // Removes the delegate registered under Form's FormClosing key in Component's
                // private Events list, so closing the form runs none of those handlers.
                object key = typeof(Form).GetField("FormClosingEvent", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                var events = (EventHandlerList)typeof(Component).GetProperty("Events", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f);
                events.RemoveHandler(key, events[key]);
                Choose(f, "Pro", "S405", "A", "Infrared");

                // Answering No to the confirmation leaves the form open.
                string asked = FormAccess.Answer(DialogResult.No, () => f.Press("quitButton1"));
                Assert.Equal("Unsaved changes will be lost.  Are you sure you want to quit?", asked);
                Assert.False(f.IsDisposed);

                f.Press("applyButtonSim");
                // After Apply the tab has no unsaved changes, so quitting shows no dialog (null)
                // and the form is disposed once queued messages are processed.
                asked = FormAccess.Answer(DialogResult.No, () => f.Press("quitButton1"));
                Application.DoEvents();
                Assert.Null(asked);
                Assert.True(f.IsDisposed);
            }
        }
    }
}
