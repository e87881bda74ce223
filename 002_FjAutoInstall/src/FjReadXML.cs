using System;
using System.IO;
using System.Xml.XPath;

namespace FjAutoInstall
{
    class FjReadXML
    {
        // Read the sysinfo.xml written by fjroyins.exe into the per entry fields of Form1.
        // The root is <AutoInstaller> with one element per value and any number of <Dependency>.
        public static void ProcessXml(string sPath, bool bFAI, bool bLog, TextWriter tw)
        {
            // Without the file the fields stay as ProcessXML cleared them
            if (!File.Exists(sPath))
            {
                // The writer is used only when bLog is true, so tw may be null when logging is
                // off.
                if (bLog)
                    tw.WriteLine("No xml file " + sPath);
                return;
            }
            if (bLog)
                tw.WriteLine("Reading " + sPath + " FAI = " + bFAI);

            // Each value below keeps Form1's current value when its element is absent.
            XPathNavigator nav = new XPathDocument(sPath).CreateNavigator();
            Form1.sExternalName = ReadValue(nav, "ExternalName", Form1.sExternalName, bLog, tw);
            Form1.sXMLDirName = ReadValue(nav, "DirName", Form1.sXMLDirName, bLog, tw);
            Form1.sXMLVersion = ReadValue(nav, "Version", Form1.sXMLVersion, bLog, tw);
            Form1.sVersionLocation = ReadValue(nav, "VersionLocation", Form1.sVersionLocation, bLog, tw);
            Form1.sActualName = ReadValue(nav, "ActualName", Form1.sActualName, bLog, tw);
            Form1.sInfValue = ReadValue(nav, "InfValue", Form1.sInfValue, bLog, tw);
            Form1.sOptBatName = ReadValue(nav, "OptBatName", Form1.sOptBatName, bLog, tw);
            Form1.sParms = ReadValue(nav, "Parms", Form1.sParms, bLog, tw);
            Form1.sOptExitCode = ReadValue(nav, "OptExitCode", Form1.sOptExitCode, bLog, tw);
            Form1.sHWIDs = ReadValue(nav, "HWIDs", Form1.sHWIDs, bLog, tw);
            Form1.sTimeout = ReadValue(nav, "Timeout", Form1.sTimeout, bLog, tw);
            // Defaults to false when absent, not to the earlier value; any case matches, so "YES"
            // counts too.
            Form1.bRebootImmediate = ReadValue(nav, "RebootImmediate", "", bLog, tw).Equals("Yes", StringComparison.OrdinalIgnoreCase);
            Form1.sExclusiveInstall = ReadValue(nav, "ExclusiveInstall", Form1.sExclusiveInstall, bLog, tw);
            Form1.sInstallDispName = ReadValue(nav, "InstallDispName", Form1.sInstallDispName, bLog, tw);
            Form1.sInstallRegKey = ReadValue(nav, "InstallRegKey", Form1.sInstallRegKey, bLog, tw);
            Form1.sInstallRegValType = ReadValue(nav, "InstallRegValType", Form1.sInstallRegValType, bLog, tw);
            Form1.sInstallRegValue = ReadValue(nav, "InstallRegValue", Form1.sInstallRegValue, bLog, tw);
            Form1.sInstallFileLoc = ReadValue(nav, "InstallFileLoc", Form1.sInstallFileLoc, bLog, tw);

            // Each dependency is shown in the dependency form
            foreach (XPathNavigator dep in nav.Select("/AutoInstaller/Dependency"))
            {
                // Dependencies are appended and never cleared here, so they add up across every
                // package read in one run.
                SoftwarePre lListItem = new SoftwarePre();
                lListItem.setname(dep.Value.Trim());
                GlobalVar._software.Add(lListItem);
                if (bLog)
                    tw.WriteLine("Dependency = " + lListItem.getname());
            }
        }

        // Value of one element, or sDefault when the element is absent
        private static string ReadValue(XPathNavigator nav, string sName, string sDefault, bool bLog, TextWriter tw)
        {
            // Only a direct child of the root counts; with duplicate elements the first one wins.
            XPathNavigator node = nav.SelectSingleNode("/AutoInstaller/" + sName);
            if (node == null)
                return sDefault;
            if (bLog)
                tw.WriteLine(sName + " = " + node.Value.Trim());
            // Trimmed, so an element holding only spaces gives "" rather than the default.
            return node.Value.Trim();
        }
    }
}
