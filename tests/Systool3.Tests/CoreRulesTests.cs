/*
 * Checks three rules the rest of the program relies on: how IniFile reads and writes values, that
 * Form1.LogError lines land in the shared log folder in call order, and that SaveInfo copies and
 * compares only the values of the group it is given. Each test builds its own temp file or
 * Sandbox, so the tests do not depend on one another.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Systool3.Tests
{
    // The rules the jobs rest on: how INI values read back, and which values belong to a save group.
    public class CoreRulesTests
    {
        [Fact]
        public void IniReadTellsMissingFromEmptyAndWriteKeepsTheRest()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");
            File.WriteAllText(file, "; comment\n[Extras]\nSwingCatalyst=\n[Other]\nkey=1\n");
            var ini = new IniFile(file);
            // Key and section match without regard to case, and a key written as "SwingCatalyst="
            // reads back as "" rather than null.
            Assert.Equal("", ini.Read("swingcatalyst", "EXTRAS"));
            Assert.Null(ini.Read("SwingCatalystPrompt", "Extras"));
            // The key exists only under [Other], so asking for it in Extras gives null.
            Assert.Null(ini.Read("key", "Extras"));
            Assert.Null(new IniFile(file + ".missing").Read("key", "Other"));

            // SwingCatalystPrompt goes straight after SwingCatalyst=, the last non-blank line of
            // [Extras]. The lower-case "other" still finds [Other] and keeps its header as
            // written. [Added] does not exist, so it is appended at the end.
            ini.Write("SwingCatalystPrompt", "True", "Extras");
            ini.Write("key", "2", "other");
            ini.Write("new", "x", "Added");
            Assert.Equal("; comment\n[Extras]\nSwingCatalyst=\nSwingCatalystPrompt=True\n[Other]\nkey=2\n[Added]\nnew=x\n",
                File.ReadAllText(file).Replace("\r", ""));
            File.Delete(file);
        }

        [Fact]
        public void ErrorLinesReachTheLogInTheOrderTheyWereLogged()
        {
            string tag = Guid.NewGuid().ToString("N");
            using (var sb = new Sandbox())
            {
                // Each call is expected to log two lines, its message and its stack, so 20 calls
                // give 40 tagged lines.
                for (int i = 0; i < 20; i++) sb.Form.LogError(tag + " message " + i, tag + " stack " + i, "1-204");
                string logs = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/Northwind Simulation/Logs";
                Func<string[]> lines = () => Directory.GetFiles(logs).SelectMany(file =>
                {
                    // FileShare.ReadWrite lets the test read a log file that is still open for
                    // writing.
                    using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                        return reader.ReadToEnd().Split('\n');
                }).Where(line => line.Contains(tag)).ToArray();
                // Polls until all 40 tagged lines are present instead of reading the logs only
                // once.
                FormAccess.WaitFor(() => lines().Length == 40);
                // The expected order alternates message and stack for each call. n / 2 is integer
                // division, so n = 5 gives " stack 2". The text up to the tag is cut off and a
                // trailing '\r' is removed.
                Assert.Equal(Enumerable.Range(0, 40).Select(n => (n % 2 == 0 ? " message " : " stack ") + n / 2), lines().Select(line => line.Substring(line.IndexOf(tag) + tag.Length).TrimEnd('\r')));
            }
        }

        [Fact]
        public void SaveGroupsCopyAndCompareOnlyTheirOwnValues()
        {
            var saved = new SaveInfo();
            var current = new SaveInfo();
            current.cData.modelPos = "S405";
            current.cData.frameSpacing = "2.5";
            current.cData.ionOffset = "30";
            current.MSSysLic = "SYS";
            current.cData.saveNameSim = "name";

            saved.getOverwrittenBy(current, "sim");
            Assert.True(current.compare(saved, "sim"));
            Assert.False(current.compare(saved, "tracks"));
            saved.getOverwrittenBy(current, "All");
            Assert.True(current.compare(saved, "All"));
            Assert.False(current.compare(saved, "license"));
            // The copy must give saved its own cData object, so later edits to current do not show
            // up in saved.
            Assert.NotSame(current.cData, saved.cData);

            current.cData.saveNameSim = "other";
            // saveNameSim is expected to be left out of the sim comparison.
            Assert.True(current.compare(saved, "sim"));
            current.cData.ionOffset = "26";
            // ionOffset counts under All but not under sim, so changing it fails only the All
            // comparison.
            Assert.False(current.compare(saved, "All"));
            Assert.True(current.compare(saved, "sim"));
        }
    }
}
