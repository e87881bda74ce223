using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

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

        // Readme lines of one entry whose package is dir.7z
        public static string[] Entry(string name, string dir)
        {
            return new[] { "Name: " + name, "Version: 1.0", "Package Name: " + dir + ".7z", "Installer Name: setup.exe", "Silent parameters: /s" };
        }

        // A new source folder holding a readme of the entries (none at all for null) and, inside
        // it, the working folder with FjAutoInstall.exe, Config.ini and the stand-ins. Returns the
        // working folder.
        public static string WorkFolder(params string[][] entries)
        {
            string src = NewFolder();
            string work = Path.Combine(src, "work");
            Directory.CreateDirectory(Path.Combine(work, "BonusApps"));
            string bin = Bin("002_FjAutoInstall");
            foreach (string file in Directory.GetFiles(bin, "*", SearchOption.AllDirectories))
                File.Copy(file, work + file.Substring(bin.Length));
            if (entries != null)
                File.WriteAllText(Path.Combine(src, "ReadmeEN.rtf"), "{\\rtf1\\ansi\n" + string.Join("\\par\n", Array.ConvertAll(entries, e => string.Join("\\par\n", e))) + "\\par\n}");
            return work;
        }

        // An unpacked package folder beside the working folder, with its xml unless that is null
        public static string Package(string work, string dir, string xml)
        {
            string folder = Directory.CreateDirectory(Path.Combine(work, "..", dir)).FullName;
            if (xml != null)
                File.WriteAllText(Path.Combine(folder, dir + "_AutoInstaller.xml"), "<AutoInstaller>" + xml + "</AutoInstaller>");
            return folder;
        }

        // Sets keys of the working folder's Config.ini, each given as "Key=Value"
        public static void Config(string work, params string[] settings)
        {
            string ini = File.ReadAllText(Path.Combine(work, "Config.ini"));
            foreach (string setting in settings)
                ini = Regex.Replace(ini, "^" + Regex.Escape(setting.Substring(0, setting.IndexOf('=') + 1)) + ".*$", setting.Replace("$", "$$"), RegexOptions.Multiline);
            File.WriteAllText(Path.Combine(work, "Config.ini"), ini);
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

        // Output of the program and of all it started; fails when one of them still runs
        public static string Finish(Process process)
        {
            Task<string> output = process.StandardOutput.ReadToEndAsync();
            Assert.True(process.WaitForExit(120000), "the program still runs");
            Assert.True(output.Wait(20000), "a program it started still runs");
            return output.Result;
        }

        // FjAutoInstall.exe started from the working folder and run to its end
        public static string Run(string work, string lang, string args = "")
        {
            return Finish(Start(work, lang, Path.Combine(work, "FjAutoInstall.exe"), args));
        }

        // Presses a key in the dialog on the display (the dependency form or a message box)
        public static void Press(string key)
        {
            Process xdotool = Process.Start("timeout", "60 xdotool search --sync --onlyvisible --name ^OK$ windowfocus --sync key " + key);
            xdotool.WaitForExit();
            Assert.Equal(0, xdotool.ExitCode);
        }

        // Lines of [Component_n] in the installer list, "" when it has none
        public static string Component(string list, int n)
        {
            Match m = Regex.Match(list, @"\[Component_" + n + @"\]\n([^\[]*)");
            return m.Success ? m.Groups[1].Value : "";
        }
    }
}
