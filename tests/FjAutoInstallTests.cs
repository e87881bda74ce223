using System.Diagnostics;
using System.IO;
using Xunit;

namespace FjTests
{
    public class FjAutoInstallTests
    {
        const string English = "en_US.UTF-8";

        // Two readme entries: Foo Tool already unpacked with its xml, Bar Tool packed as .7z
        [Fact]
        public void WritesTheInstallerListAndStartsSetup()
        {
            string work = Layout.WorkFolder(
                "Name: Foo Tool", "Version: 1.2", "Package Name: FooTool.7z", "Installer Name: setup.exe", "Silent parameters: /s",
                "Name: Bar Tool", "Version: 2.0", "Package Name: BarTool.7z", "Installer Name: install.bat", "Silent parameters: -q");
            string src = Path.GetDirectoryName(work);
            Directory.CreateDirectory(src + "/FooTool");
            File.WriteAllText(src + "/FooTool/Foo_AutoInstaller.xml",
                "<AutoInstaller><VersionLocation>Uninstall Key</VersionLocation><ActualName>Foo Tool 1.2</ActualName><Timeout>600</Timeout></AutoInstaller>");
            string pack = Layout.NewFolder();
            Directory.CreateDirectory(pack + "/BarTool");
            File.WriteAllText(pack + "/BarTool/install.bat", "echo");
            Process.Start(new ProcessStartInfo("7za", "a \"" + src + "/BarTool.7z\" BarTool") { WorkingDirectory = pack, UseShellExecute = false, RedirectStandardOutput = true }).WaitForExit();

            string output = Layout.Finish(Layout.Start(work, English, work + "/FjAutoInstall.exe"));

            string ini = File.ReadAllText(work + "/BonusApps/OCI_AutoInstaller.ini");
            Assert.Contains("[Component_1]\nProgramName=" + src + "\\FooTool\\setup.exe\n", ini);
            Assert.Contains("ProgramCommandLineParameter=/s\nProcessToIgnore=\nExternalName=Foo Tool(Version: 1.2)\n", ini);
            Assert.Contains("Timeout=600\n", ini);
            Assert.Contains("SubSystemidentifierType=DisplayName\nDisplayNames=Foo Tool 1.2\n", ini);
            Assert.Contains("[Component_2]\nProgramName=" + src + "\\BarTool\\install.bat\n", ini);
            Assert.Contains("ProgramCommandLineParameter=-q\nProcessToIgnore=\nExternalName=Bar Tool(Version: 2.0)\n", ini);
            Assert.DoesNotContain("[Component_3]", ini);
            Assert.True(File.Exists(src + "/BarTool/install.bat"));
            Assert.Contains("setup stand-in found OCI_AutoInstaller.ini", output);
        }
    }
}
