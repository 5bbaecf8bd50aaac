// Stands in for notepad.exe: prints the file it is given to stdout and, when NOTEPAD_LOG is set,
// appends "opened <path>" to that file.
using System;
using System.IO;

class Notepad
{
    static int Main(string[] args)
    {
        string path = string.Join(" ", args).Trim('"');
        string log = Environment.GetEnvironmentVariable("NOTEPAD_LOG");
        if (!string.IsNullOrEmpty(log))
            File.AppendAllText(log, "opened " + path + Environment.NewLine);
        if (!File.Exists(path))
        {
            Console.Error.WriteLine("notepad: cannot find " + path);
            return 1;
        }
        Console.Write(File.ReadAllText(path));
        return 0;
    }
}
