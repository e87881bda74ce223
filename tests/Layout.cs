using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace FjTests
{
    // Lays out the folders a user has and runs the programs as a user does, stubs first on PATH
    static class Layout
    {
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        static readonly string Configuration = typeof(Layout).Assembly.GetCustomAttribute<AssemblyMetadataAttribute>().Value;

        public static string Bin(string project)
        {
            return Path.Combine(Root, project, "bin", Configuration, "net48");
        }

        public static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "fjtest-" + Guid.NewGuid().ToString("N"))).FullName;
        }

        // A new source folder holding the readme (its lines, unless null) and, inside it, the
        // working folder with FjAutoInstall.exe, Config.ini and the stand-ins. Returns the working folder.
        public static string WorkFolder(params string[] readme)
        {
            string src = NewFolder();
            string work = Path.Combine(src, "work");
            Directory.CreateDirectory(Path.Combine(work, "BonusApps"));
            string bin = Bin("002_FjAutoInstall");
            foreach (string file in Directory.GetFiles(bin, "*", SearchOption.AllDirectories))
                File.Copy(file, work + file.Substring(bin.Length));
            if (readme != null)
                File.WriteAllText(Path.Combine(src, "ReadmeEN.rtf"), "{\\rtf1\\ansi\n" + string.Join("\\par\n", readme) + "\\par\n}");
            return work;
        }

        // Starts a program in the folder with the environment of the start command and LANG
        public static Process Start(string folder, string lang, string program, string args = "")
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + program + "\" " + args);
            info.WorkingDirectory = folder;
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.EnvironmentVariables["PATH"] = Path.Combine(Root, "stubs") + ":" + Environment.GetEnvironmentVariable("PATH");
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["LANG"] = lang;
            info.EnvironmentVariables["TMPDIR"] = folder;
            info.EnvironmentVariables["LD_LIBRARY_PATH"] = folder;
            info.EnvironmentVariables["SHUTDOWN_LOG"] = Path.Combine(folder, "shutdown.log");
            return Process.Start(info);
        }

        // Output of the program and of all it started, once they have all ended
        public static string Finish(Process process)
        {
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
    }
}
