// Stands in for the linescan calibration program: started with the full path of the calibration
// INI, it writes the measured values (given in measured.ini beside this exe) into that INI,
// replacing existing keys and keeping the rest of the file, comments included.
using System;
using System.Collections.Generic;
using System.IO;

class LsCal
{
    static int Main(string[] args)
    {
        string target = string.Join(" ", args).Trim('"');
        string measured = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "measured.ini");
        if (target == "" || !File.Exists(measured))
        {
            Console.Error.WriteLine("lscal: usage lscal.exe <calibration ini>, with measured.ini beside lscal.exe");
            return 1;
        }
        List<string> lines = new List<string>(File.Exists(target) ? File.ReadAllLines(target) : new string[0]);
        string newline = File.Exists(target) && !File.ReadAllText(target).Contains("\r\n") ? "\n" : "\r\n";
        string section = null;
        foreach (string raw in File.ReadAllLines(measured))
        {
            string line = raw.Trim();
            if (line == "" || line[0] == ';' || line[0] == '#') continue;
            if (line[0] == '[' && line.EndsWith("]"))
                section = line.Substring(1, line.Length - 2).Trim();
            else if (section != null && line.IndexOf('=') > 0)
            {
                int eq = line.IndexOf('=');
                Set(lines, section, line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim());
            }
        }
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(target)));
        File.WriteAllText(target, string.Join(newline, lines) + newline);
        Console.WriteLine("calibration written to " + target);
        return 0;
    }

    static bool IsSection(string line, out string name)
    {
        line = line.Trim();
        name = line.StartsWith("[") && line.EndsWith("]") ? line.Substring(1, line.Length - 2).Trim() : null;
        return name != null;
    }

    // Replaces key's value in section, or adds the key (and the section) when missing.
    static void Set(List<string> lines, string section, string key, string value)
    {
        int start = -1, end = lines.Count;
        string name;
        for (int i = 0; i < lines.Count; i++)
        {
            if (!IsSection(lines[i], out name)) continue;
            if (start >= 0) { end = i; break; }
            if (string.Equals(name, section, StringComparison.OrdinalIgnoreCase)) start = i;
        }
        if (start < 0)
        {
            if (lines.Count > 0 && lines[lines.Count - 1].Trim() != "") lines.Add("");
            lines.Add("[" + section + "]");
            lines.Add(key + "=" + value);
            return;
        }
        int last = start;
        for (int i = start + 1; i < end; i++)
        {
            string t = lines[i].Trim();
            if (t == "" || t[0] == ';' || t[0] == '#') continue;
            last = i;
            int eq = t.IndexOf('=');
            if (eq > 0 && string.Equals(t.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
            {
                lines[i] = lines[i].Substring(0, lines[i].IndexOf('=') + 1) + value;
                return;
            }
        }
        lines.Insert(last + 1, key + "=" + value);
    }
}
