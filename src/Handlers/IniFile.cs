/*
 * Reads and writes INI files the way the Windows profile API does, in managed code: sections and
 * keys are matched without regard to case, and lines starting with ';' or '#' are comments. Read
 * gives null when the file, the section or the key is missing and "" for a key with no value; Write
 * replaces the key's value, adds the key at the end of its section, or adds the section.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Systool3
{
    public class IniFile
    {
        string path;

        public IniFile(string iniPath)
        {
            path = iniPath;
        }

        public string FilePath
        {
            get { return path; }
        }

        public string Read(string key, string section)
        {
            if (path == null || !File.Exists(path))
                return null;
            string current = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                    current = line.Substring(1, line.Length - 2).Trim();
                else if (current != null && string.Equals(current, section, StringComparison.OrdinalIgnoreCase) && KeyOf(line) != null
                    && string.Equals(KeyOf(line), key, StringComparison.OrdinalIgnoreCase))
                    return line.Substring(line.IndexOf('=') + 1).Trim();
            }
            return null;
        }

        public void Write(string key, string value, string section)
        {
            List<string> lines = File.Exists(path) ? new List<string>(File.ReadAllLines(path)) : new List<string>();
            string current = null;
            int sectionEnd = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                    if (string.Equals(current, section, StringComparison.OrdinalIgnoreCase))
                        sectionEnd = i + 1;
                }
                else if (string.Equals(current, section, StringComparison.OrdinalIgnoreCase))
                {
                    if (KeyOf(line) != null && string.Equals(KeyOf(line), key, StringComparison.OrdinalIgnoreCase))
                    {
                        lines[i] = key + "=" + value;
                        File.WriteAllLines(path, lines);
                        return;
                    }
                    if (line != "")
                        sectionEnd = i + 1;
                }
            }
            if (sectionEnd == -1)
            {
                lines.Add("[" + section + "]");
                sectionEnd = lines.Count;
            }
            lines.Insert(sectionEnd, key + "=" + value);
            File.WriteAllLines(path, lines);
        }

        private static string KeyOf(string line)
        {
            if (line.StartsWith(";") || line.StartsWith("#") || line.IndexOf('=') < 0)
                return null;
            return line.Substring(0, line.IndexOf('=')).Trim();
        }
    }
}
