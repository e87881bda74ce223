using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace FjTests
{
    public class FjAutoInstallTests
    {
        /// <summary>
        /// With this LANG the list is OCI_AutoInstaller.ini; fr_FR gives OCI_AutoInstaller1.ini
        /// instead.
        /// </summary>
        const string English = "en_US.UTF-8";

        static string List(string work)
        {
            // The checks rely on \n line ends and on keys following in a fixed order.
            return File.ReadAllText(work + "/BonusApps/OCI_AutoInstaller.ini");
        }

        // Foo Tool already unpacked with its xml, Bar Tool packed as .7z
        [Fact]
        public void WritesTheInstallerListAndStartsSetup()
        {
            string work = Layout.WorkFolder(Layout.Entry("Foo Tool", "FooTool"), Layout.Entry("Bar Tool", "BarTool"));
            // Packages sit in the readme's folder, one level above the working folder, and the
            // list names them by that path.
            string src = Path.GetDirectoryName(work);
            Layout.Package(work, "FooTool", "<VersionLocation>Uninstall Key</VersionLocation><ActualName>Foo Tool 1.0</ActualName><Timeout>600</Timeout>");
            string pack = Layout.NewFolder();
            File.WriteAllText(Directory.CreateDirectory(pack + "/BarTool").FullName + "/setup.exe", "");
            // Only a .7z of BarTool exists, with BarTool as its top folder; the run must unpack it
            // beside FooTool.
            Process.Start(new ProcessStartInfo("7za", "a \"" + src + "/BarTool.7z\" BarTool") { WorkingDirectory = pack, UseShellExecute = false, RedirectStandardOutput = true }).WaitForExit();

            string output = Layout.Run(work, English);

            string list = List(work);
            Assert.Contains("[Component_1]\nProgramName=" + src + "\\FooTool\\setup.exe\n", list);
            // Without Parms in the xml the readme's silent parameters are used; ExternalName joins
            // name and version.
            Assert.Contains("ProgramCommandLineParameter=/s\nProcessToIgnore=\nExternalName=Foo Tool(Version: 1.0)\n", Layout.Component(list, 1));
            Assert.Contains("Timeout=600\n", Layout.Component(list, 1));
            // An Uninstall Key location makes the check a display name taken from ActualName.
            Assert.Contains("SubSystemidentifierType=DisplayName\nDisplayNames=Foo Tool 1.0\n", Layout.Component(list, 1));
            Assert.Contains("[Component_2]\nProgramName=" + src + "\\BarTool\\setup.exe\n", list);
            Assert.Contains("ExternalName=Bar Tool(Version: 1.0)\n", Layout.Component(list, 2));
            // Only the two readme entries give components.
            Assert.Equal("", Layout.Component(list, 3));
            Assert.True(File.Exists(src + "/BarTool/setup.exe"));
            Assert.Contains("setup stand-in found OCI_AutoInstaller.ini", output);
        }

        static Process Host(string work, string order)
        {
            // OrderHost runs FjAutoInstall.exe in its own process, so the order answer it set is
            // what GetInfo64 returns.
            return Layout.Start(work, English, typeof(OrderHost).Assembly.Location, order + " \"" + work + "/FjAutoInstall.exe\" /i");
        }

        // The factory order data: cancel, restart, and which royalty applications were bought
        [Fact]
        public void OrderDataDecidesTheRun()
        {
            string work = Layout.WorkFolder(Layout.Entry("Foo Tool", "FooTool"), Layout.Entry("Bar Tool", "BarTool"));
            Layout.Package(work, "FooTool", null);
            Layout.Package(work, "BarTool", null);
            // Foo Tool is a royalty application selected by byte 0, bit 1 of the order data.
            Layout.Config(work, "RoyaltyAppNames=Foo Tool;0:1");

            Process cancel = Host(work, "cancel");
            Assert.DoesNotContain("setup stand-in", Layout.Finish(cancel));
            // A cancel answer ends the run with exit code 1 and starts no setup.
            Assert.Equal(1, cancel.ExitCode);

            Process restart = Host(work, "restart");
            Layout.Finish(restart);
            Assert.Equal(0, restart.ExitCode);
            // A restart answer asks for a forced restart in 20 seconds, logged to SHUTDOWN_LOG.
            Assert.Equal("-r -f -t 20", File.ReadAllText(work + "/shutdown.log").Trim());

            // 'B' has bit 1 set, so Foo Tool was bought; '0' at index 9 skips the licence
            Layout.Finish(Host(work, "BBBBBBBBB0BBBBBB"));
            string list = List(work);
            Assert.Contains("SkipEULA=1\n", list);
            // A bought royalty application gets /AI before its silent parameters; other entries
            // keep plain /s.
            Assert.Contains("ProgramCommandLineParameter=/AI /s\nProcessToIgnore=\nExternalName=Foo Tool(", Layout.Component(list, 1));
            Assert.Contains("ProgramCommandLineParameter=/s\nProcessToIgnore=\nExternalName=Bar Tool(", Layout.Component(list, 2));

            // The stand-in's own answer is unpaid: Foo Tool is dropped and the licence is shown
            Layout.Run(work, English, "/i");
            list = List(work);
            Assert.Contains("SkipEULA=0\n", list);
            Assert.Contains("ExternalName=Bar Tool(", Layout.Component(list, 1));
            // With Foo Tool dropped, Bar Tool moves up to Component_1 and the numbering has no
            // gap.
            Assert.Equal("", Layout.Component(list, 2));
        }

        // Foo Tool's values come from its xml, Bar Tool's from the "Software 1" section of Config.ini
        [Fact]
        public void PackageXmlOrConfigSectionFillsTheComponent()
        {
            string work = Layout.WorkFolder(Layout.Entry("Foo Tool", "FooTool"), Layout.Entry("Bar Tool", "BarTool"));
            string src = Path.GetDirectoryName(work);
            string foo = Layout.Package(work, "FooTool", "<VersionLocation>Device Manager</VersionLocation><InfValue>foo.inf</InfValue>"
                + "<OptBatName>check.bat</OptBatName><OptExitCode>3</OptExitCode><Parms>/q</Parms><InstallDispName>Foo Tool</InstallDispName>"
                + "<InstallRegKey>HKLM\\Software\\Foo</InstallRegKey><InstallRegValType>REG_SZ</InstallRegValType><InstallRegValue>1.0</InstallRegValue>"
                + "<InstallFileLoc>C:\\Foo\\foo.exe</InstallFileLoc><RebootImmediate>YES</RebootImmediate><ExclusiveInstall>Yes</ExclusiveInstall>");
            // Hardware IDs come from devinfo.txt: parts split by lines and ';' are trimmed and
            // joined with commas, giving PCI\A,PCI\B,USB\C.
            File.WriteAllText(foo + "/devinfo.txt", " PCI\\A;PCI\\B \nUSB\\C\n");
            Layout.Package(work, "BarTool", null);
            // Bar Tool has no xml, so this section gives its values; Count=1 makes one section be
            // read.
            File.AppendAllText(work + "/Config.ini", "\n[Software 1]\nExternal Name=Bar Tool\nVersion Location=Uninstall Key\nActual Name=Bar Tool 2\nProcess To Ignore=bar.exe\nTime out=0\n");
            Layout.Config(work, "Count=1");

            Layout.Run(work, English, "/i");

            string list = List(work);
            string fooComponent = Layout.Component(list, 1);
            // The batch file line joins the package path with Parms, and the INF name gets the
            // package path too.
            Assert.Contains("Miscellaneous_ExclusiveInstall=1\nAfterInstall=Reboot Immediate\nIsOptionalDevice=Yes\nIsOptDev_installCondition=1\n"
                + "IsOptDev_DeviceID=Script_BatchFile\nIsOptDev_ExitCode=3\nIsOptDev_ScriptBatFilename=" + src + "\\FooTool\\check.bat /q\n"
                + "INFFileName=" + src + "\\FooTool\\foo.inf\nSubSystemidentifierType=Hardware IDs\nHWID=PCI\\A,PCI\\B,USB\\C\n"
                + "CheckInstallDisplayName=Foo Tool\nCheckInstallRegKey=HKLM\\Software\\Foo\nCheckInstallRegValType=REG_SZ\n"
                + "CheckInstallRegistryValue=1.0\nCheckInstallFileLoc=C:\\Foo\\foo.exe\n", fooComponent);
            // No sysinfo.xml is left in the package folder after the run.
            Assert.False(File.Exists(foo + "/sysinfo.xml"));
            string barComponent = Layout.Component(list, 2);
            Assert.Contains("ProcessToIgnore=bar.exe\n", barComponent);
            // A Time out of 0 in Config.ini ends up as Timeout=3.
            Assert.Contains("Timeout=3\n", barComponent);
            // Without RebootImmediate the component still reboots after install, just not at once.
            Assert.Contains("AfterInstall=Reboot\nSubSystemidentifierType=DisplayName\nDisplayNames=Bar Tool 2\n", barComponent);
        }

        [Fact]
        public void DependencyFormLetsSetupGoOnOnlyWithOk()
        {
            string work = Layout.WorkFolder(Layout.Entry("Foo Tool", "FooTool"));
            Layout.Package(work, "FooTool", "<Dependency>Runtime A</Dependency><Dependency>Runtime B</Dependency>");

            Process ok = Layout.Start(work, English, work + "/FjAutoInstall.exe", "/i");
            // Return hits OK, the accept button, so setup starts and the exit code is 0.
            Layout.Press("Return");
            Assert.Contains("setup stand-in started", Layout.Finish(ok));
            Assert.Equal(0, ok.ExitCode);

            Process cancel = Layout.Start(work, English, work + "/FjAutoInstall.exe", "/i");
            // Escape hits Cancel, so setup never starts and the exit code is 1.
            Layout.Press("Escape");
            Assert.DoesNotContain("setup stand-in", Layout.Finish(cancel));
            Assert.Equal(1, cancel.ExitCode);
        }

        [Fact]
        public void OptionalSoftwareIsAppendedWithTheSourceFolder()
        {
            string work = Layout.WorkFolder(Layout.Entry("Foo Tool", "FooTool"));
            Layout.Package(work, "FooTool", null);
            // ProgramName here is relative; the run prefixes it with the source folder.
            File.WriteAllText(work + "/SupSoftOCI.ini", "[Component_2]\nProgramName=\\Extra\\setup.exe\nProgramCommandLineParameter=/x=1\n");

            Layout.Run(work, English, "/i");

            // The optional section is appended last, after Component_1's AfterInstall line.
            Assert.EndsWith("AfterInstall=Reboot\n[Component_2]\nProgramName=" + Path.GetDirectoryName(work) + "\\Extra\\setup.exe\nProgramCommandLineParameter=/x=1\n", List(work));
        }

        [Fact]
        public void CultureChoosesTheListAndAReadmeIsNeeded()
        {
            string work = Layout.WorkFolder(Layout.Entry("Foo Tool", "FooTool"));
            Layout.Package(work, "FooTool", null);
            Layout.Run(work, "fr_FR.UTF-8", "/i");
            Assert.False(File.Exists(work + "/BonusApps/OCI_AutoInstaller.ini"));
            byte[] list = File.ReadAllBytes(work + "/BonusApps/OCI_AutoInstaller1.ini");
            // This list is UTF-16 little endian, starting with the byte order mark FF FE.
            Assert.Equal(new byte[] { 0xFF, 0xFE }, list.Take(2));
            Assert.Contains("[Component_1]\nProgramName=", Encoding.Unicode.GetString(list));

            // Without a readme a message box says so; a key dismisses it
            string none = Layout.WorkFolder(null);
            // WorkFolder(null) writes no readme at all.
            Process noReadme = Layout.Start(none, English, none + "/FjAutoInstall.exe", "/i");
            Layout.Press("Return");
            // With no readme nothing is installed and the exit code is 1.
            Assert.DoesNotContain("setup stand-in", Layout.Finish(noReadme));
            Assert.Equal(1, noReadme.ExitCode);
        }

        // Skip Me is on the Ignore list, Gone Tool has no package, Baz Tool's package name holds
        // Ignore_PackageNameString; Foo Tool and Bar Tool are kept and shaped by the lists
        [Fact]
        public void ConfigListsPickAndShapeTheEntries()
        {
            string work = Layout.WorkFolder(Layout.Entry("Skip Me", "SkipMe"), Layout.Entry("Foo Tool", "FooTool"), Layout.Entry("Gone Tool", "GoneTool"),
                Layout.Entry("Baz Tool", "Baz_DoNotInstall_"), Layout.Entry("Bar Tool", "BarTool"));
            foreach (string dir in new[] { "SkipMe", "FooTool", "Baz_DoNotInstall_", "BarTool" })
                Layout.Package(work, dir, null);
            // Check_the_Software gives Foo Tool RecommendInstall=1, Exclude names Bar Tool's key
            // ProgramName_ZHTWHK, Exclusive marks only Bar Tool, and Software_List times become
            // TimeOverride.
            Layout.Config(work, "Ignore=Skip Me", "Check_the_Software=Yes", "Exclude=Bar Tool", "Exclusive=Bar Tool",
                "Software_List=Foo Tool,900;Bar Tool,60", "PostReboot_Delay_Software_List=Foo Tool,30");

            Layout.Run(work, English, "/i");

            string list = List(work);
            string foo = Layout.Component(list, 1);
            Assert.Contains("RecommendInstall=1\nProgramCommandLineParameter=/s\nProcessToIgnore=\nExternalName=Foo Tool(", foo);
            Assert.Contains("TimeOverride=900\n", foo);
            Assert.Contains("PostDelay=30\n", foo);
            Assert.DoesNotContain("Miscellaneous_ExclusiveInstall", foo);
            string bar = Layout.Component(list, 2);
            Assert.Contains("ProgramName_ZHTWHK=" + Path.GetDirectoryName(work) + "\\BarTool\\setup.exe\nProgramCommandLineParameter=/s\nProcessToIgnore=\nExternalName=Bar Tool(", bar);
            Assert.Contains("TimeOverride=60\n", bar);
            Assert.DoesNotContain("PostDelay", bar);
            Assert.Contains("Miscellaneous_ExclusiveInstall=1\n", bar);
            // Skip Me, Gone Tool and Baz Tool give no component, so only two remain.
            Assert.Equal("", Layout.Component(list, 3));

            // An empty Ignore_PackageNameString ignores no package, and a run with no log still sets up
            Layout.Config(work, "Ignore_PackageNameString=", "Logfile_ON=0");
            Assert.Contains("setup stand-in started", Layout.Run(work, English, "/i"));
            // With the package name filter empty, Baz Tool is kept and lands between Foo Tool and
            // Bar Tool.
            Assert.Contains("ExternalName=Baz Tool(", Layout.Component(List(work), 2));
        }

        [Fact]
        public void WorkingDisplayRunsOnlyWithoutSlashI()
        {
            string work = Layout.WorkFolder(Layout.Entry("Foo Tool", "FooTool"));
            Layout.Package(work, "FooTool", null);
            // Finish fails when the working display still runs after the program has ended
            Assert.Contains("working display stand-in started", Layout.Run(work, English));
            // With /i the working display is never started.
            Assert.DoesNotContain("working display stand-in started", Layout.Run(work, English, "/i"));
        }
    }
}
