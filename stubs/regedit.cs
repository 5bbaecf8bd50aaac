// Stands in for regedit.exe: "regedit.exe /s file.reg" imports the .reg file's keys and values
// (strings, dwords, @ defaults) into the registry through Microsoft.Win32.Registry.
using System;
using System.IO;
using System.Text;
using Microsoft.Win32;

class RegEdit
{
    static int Main(string[] args)
    {
        string file = null;
        foreach (string a in args)
            if (!(a.Length == 2 && (a[0] == '/' || a[0] == '-'))) file = file == null ? a : file + " " + a;
        if (file == null || !File.Exists(file))
        {
            Console.Error.WriteLine("regedit: cannot open " + file);
            return 1;
        }
        RegistryKey key = null;
        foreach (string raw in File.ReadAllLines(file))
        {
            string line = raw.Trim();
            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                if (key != null) key.Close();
                // A deletion header like [-HKEY_CURRENT_USER\Software\X] reaches OpenKey with a
                // leading '-' and gets null, so its values are skipped. regedit deletes that key
                // instead.
                key = OpenKey(line.Substring(1, line.Length - 2));
            }
            else if (key != null && (line.StartsWith("\"") || line.StartsWith("@=")))
                SetValue(key, line);
        }
        if (key != null) key.Close();
        return 0;
    }

    static RegistryKey OpenKey(string path)
    {
        int cut = path.IndexOf('\\');
        string hive = cut < 0 ? path : path.Substring(0, cut);
        string sub = cut < 0 ? "" : path.Substring(cut + 1);
        RegistryKey root;
        switch (hive.ToUpperInvariant())
        {
            case "HKEY_CURRENT_USER": root = Registry.CurrentUser; break;
            case "HKEY_LOCAL_MACHINE": root = Registry.LocalMachine; break;
            case "HKEY_CLASSES_ROOT": root = Registry.ClassesRoot; break;
            case "HKEY_USERS": root = Registry.Users; break;
            case "HKEY_CURRENT_CONFIG": root = Registry.CurrentConfig; break;
            default: return null;
        }
        return sub == "" ? root : root.CreateSubKey(sub);
    }

    /// <summary>
    /// Only quoted strings and dword: data are set. hex: data and "name"=- deletions are ignored
    /// here, whereas regedit imports or deletes them.
    /// </summary>
    static void SetValue(RegistryKey key, string line)
    {
        string name = "";
        int pos = 1;
        if (line[0] == '"')
        {
            name = ReadQuoted(line, ref pos);
            if (name == null) return;
        }
        if (pos >= line.Length || line[pos] != '=') return;
        string data = line.Substring(pos + 1).Trim();
        if (data.StartsWith("\""))
        {
            pos = 1;
            string s = ReadQuoted(data, ref pos);
            if (s != null && pos == data.Length) key.SetValue(name, s, RegistryValueKind.String);
        }
        else if (data.StartsWith("dword:", StringComparison.OrdinalIgnoreCase))
        {
            uint n;
            if (uint.TryParse(data.Substring(6), System.Globalization.NumberStyles.HexNumber, null, out n))
                key.SetValue(name, unchecked((int)n), RegistryValueKind.DWord);
        }
    }

    // Reads a quoted .reg string starting after its opening quote; \\ and \" are escapes.
    static string ReadQuoted(string s, ref int pos)
    {
        StringBuilder sb = new StringBuilder();
        for (; pos < s.Length; pos++)
        {
            char c = s[pos];
            if (c == '"') { pos++; return sb.ToString(); }
            if (c == '\\' && pos + 1 < s.Length && (s[pos + 1] == '\\' || s[pos + 1] == '"')) c = s[++pos];
            sb.Append(c);
        }
        return null;
    }
}
