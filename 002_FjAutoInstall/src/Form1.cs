/*
 * Builds an OCI_AutoInstaller.ini in the BonusApps folder from a localized readme that lists
 * packages, then starts BonusApps\setup.exe and ends the process. All the work runs inside the
 * constructor, which never returns normally. It reads the result of Win32.GetInfo64 to set the
 * license and royalty modes, then calls ReadIniFile to load Config.ini. StartOci_File writes the
 * ini header, and the readme RTF is loaded into the hidden rich text box. ReadValues walks the
 * readme lines, extracting each package with 7za.exe and calling ProcessXML and then
 * FinishOCIEntry to append one [Component_n] section per kept package. The per-package fields, the
 * static values reset by ProcessXML, and the shared OciFile writer tie these steps together, so
 * the order of calls in the constructor matters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Xml;
using System.Xml.XPath;
using System.Globalization;
using System.Threading;
using System.Text.RegularExpressions;

namespace FjAutoInstall
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Static and shared by every package: ProcessXML clears it to an empty string for each
        /// package, and FinishOCIEntry turns a value of "0" into "3" before writing the Timeout
        /// line.
        /// </summary>
        public static string sTimeout = "3";
        private string szCurDir;
        private string szSrcDir;
        private string sIniPath;
        private string sIgnore;
        private string sMsgPackNotFound;
        private string sMsgXMLnotFound;
        private string sReadmeSuffix;
        private string sMsgExtracting;
        private string sReadmeNameTag;
        private string sSilentTag;
        private string sPackNameTag;
        private string sInstallTag;
        private string sVersionTag;
        private string sConfData;
        private string sDirName;
        private string sIgnorePack;
        /// <summary>
        /// True means the readme entry now being read gets no component section. ReadValues starts
        /// with it true, so lines before the first Name tag produce nothing.
        /// </summary>
        private bool bDiscard;
        /// <summary>
        /// Cleared by an exact "/i" command-line argument. It decides whether FjShwWorking.exe is
        /// started and later killed.
        /// </summary>
        private bool bShwWrk = true;
        /// <summary>
        /// When true, StartOci_File writes SkipEULA=0; otherwise it writes SkipEULA=1.
        /// </summary>
        private bool chkLicense;
        /// <summary>
        /// When true, ReadValues checks each readme name against sRoyAppsList and the bits in
        /// sConfData.
        /// </summary>
        private bool bTestFor_RoyApps;

        /// <summary>
        /// The per-package values below are cleared by ProcessXML before each package, so nothing
        /// from an earlier package carries over; FinishOCIEntry reads them to write the component
        /// section.
        /// </summary>
        public static string sInfValue;
        public static string sOptBatName;
        public static string sParms;
        public static string sOptExitCode;
        public static string sActualName;
        public static string sXMLVersion;
        public static string sVersionLocation;
        public static string sExternalName;
        public static bool bRebootImmediate;
        public static string sExclusiveInstall;
        public static string sInstallDispName;
        public static string sInstallRegKey;
        public static string sInstallRegValType;
        public static string sInstallRegValue;
        public static string sInstallFileLoc;
        public static string sXMLDirName;
        public static string sHWIDs;
        string sExlusive, sExcluded, sExLogName, sRoyApps;
        /// <summary>
        /// Built by ReadIniFile from the RoyaltyAppNames key. Each entry holds a name plus the
        /// character position and bit in sConfData that enable it.
        /// </summary>
        static List<RoyaltyApps> sRoyAppsList = new List<RoyaltyApps>();
        /// <summary>
        /// Built by ReadIniFile from the post-reboot delay list. FinishOCIEntry writes a PostDelay
        /// line only for an exact name match.
        /// </summary>
        static List<SoftwareDelayApp> sPostDealyAppList = new List<SoftwareDelayApp>();
        bool bPreSelect;
        /// <summary>
        /// Fields of the current readme entry, filled line by line by ReadValues. Only sRSilent is
        /// reset when a new Name line starts; the other fields keep their previous value until
        /// their own tag line appears.
        /// </summary>
        string sRName, sRPackName, sRInstName, sRSilent, sRVersion;
        string sSkipSoftware;
        string sDelaytime;
        /// <summary>
        /// Component number. It is raised just before each kept entry is written, so the sections
        /// run [Component_1], [Component_2] and so on without gaps.
        /// </summary>
        int SubCatCnt;
        bool bOptDevice;
        string stimeOverideList;
        string sProcessToIgnore;
        string sReboot;
        string sDefaultPostDelay;
        /// <summary>
        /// idx holds the Count of the "Software N" sections in Config.ini, and langid holds the
        /// current culture's LCID, which selects the language sections.
        /// </summary>
        int idx, langid;
        /// <summary>
        /// Opened by StartOci_File and shared by FinishOCIEntry for every component; ReadValues
        /// closes it when the readme is done.
        /// </summary>
        StreamWriter OciFile;
        string sMsgInfError, sMsgNoDevinfo;
        /// <summary>
        /// Passed to FjReadXML.ProcessXml. It is false only when sConfData is at least 16
        /// characters long and its character at index 9 is not "0".
        /// </summary>
        bool bFAI = true;
        string sAILogName;
        /// <summary>
        /// True only when Logfile_ON is "1". tw exists only in that case, which is why every log
        /// write checks this flag first.
        /// </summary>
        bool bLog = false;
        TextWriter tw;
        string sLogPath;
        string sVersion;
        Process wrk;
        /// <summary>
        /// Set when the current readme name matches a royalty list entry. It makes ReadValues
        /// prefix the silent parameters with "/AI ".
        /// </summary>
        bool bAppAI;
        /// <summary>
        /// Runs the whole install flow and always ends through Environment.Exit: 1 on cancel, a
        /// missing readme or a declined dependency dialog; 0 on restart; otherwise 0 or 1 depending
        /// on whether setup.exe could be started.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            sVersion = "0003";

            // Show Working dislpay
            foreach (string arg in Environment.GetCommandLineArgs())
            {
                // The match is exact and case-sensitive, so "/I" still shows the working display.
                if (arg == "/i")
                {
                    bShwWrk = false;
                }
            }

            // Only BadImageFormatException is caught here; any other exception thrown by GetInfo64
            // propagates out of the constructor.
            try
            {
                sConfData = Win32.GetInfo64();
            }
            catch (System.BadImageFormatException)
            {
                
                
            }

            // Captured before the current directory is changed to BonusApps near the end of the
            // constructor; every later path is built from this saved value.
            szCurDir = Directory.GetCurrentDirectory();

            // Test for cancel button depressed
            if (sConfData == "cancel")
            {
                Environment.Exit(1);
            }
            else if (sConfData == "restart")
            {
                // shutdown.exe with -r -f -t 20 forces a restart after 20 seconds, and this
                // process then exits with 0 without building anything.
                ProcessStartInfo RestartSys = new ProcessStartInfo("shutdown.exe", "-r -f -t 20");
                Process.Start(RestartSys);
                Environment.Exit(0);
            }

            // Example: a 20-character string with "1" at index 9 gives bFAI false, the license
            // check on and the royalty test on. The same string with "0" there gives bFAI true,
            // the royalty test on and the license check off. Any string shorter than 16 characters
            // skips the royalty test and keeps the license check.
            if (sConfData.Length < 16)
            {
                chkLicense = true;
                bFAI = true;
                bTestFor_RoyApps = false;
            }
            else if (sConfData.Substring(9, 1) != "0")
            {
                bFAI = false;
                chkLicense = true;
                bTestFor_RoyApps = true;
            }
            else
            {
                bFAI = true;
                bTestFor_RoyApps = true;
                chkLicense = false;
            }

            // Remove bonus apps OCI.ini files from any previous run

            DirectoryInfo folder = new DirectoryInfo(szCurDir + "\\BonusApps");
            // Clears files left by an earlier run, including OCI_AutoInstaller1.ini, which is
            // opened in append mode later. Delete failures are ignored so that a locked file does
            // not stop the run.
            foreach (FileInfo f in folder.GetFiles("OCI*.ini"))
            {
                try
                {
                    f.Delete();
                }
                catch
                {

                }
            }

            // Source directory is the parent of the current directory
            DirectoryInfo di = Directory.GetParent(szCurDir);
            // The readme, the .7z packages and the extracted package folders are all looked up in
            // this parent folder.
            szSrcDir = di.FullName;

            langid = CultureInfo.CurrentCulture.LCID;

            SubCatCnt = 0;
            // Must run before any log write, because it creates tw and sets bLog. It must also run
            // before StartOci_File, which writes sDelaytime and sDefaultPostDelay.
            ReadIniFile();
            if (bLog)
                tw.WriteLine("The version is " + sVersion);

            // Setup environment, Write intial ini file for additional apps
            if (bLog)
                tw.WriteLine("Writing set OCI information");
            if (bShwWrk)
            {
               wrk = new Process();
                wrk.StartInfo.FileName = szCurDir + "\\FjShwWorking.exe";
                wrk.Start();
            }
            // Must come before ReadValues, because FinishOCIEntry writes into the OciFile writer
            // opened here.
            StartOci_File();

            // Get Readme showing tags
            string[] szReadme = Directory.GetFiles(szSrcDir, sReadmeSuffix);
            // sReadmeSuffix is used as a search pattern, and only the first match is loaded.
            if (szReadme.Length != 0)
            {
                richTextBox1.LoadFile(szReadme[0], RichTextBoxStreamType.RichText);
                if (bLog)
                    tw.WriteLine("Saving readme information for " + sReadmeSuffix);
            }
            else
            {

                // The fallback reads an English readme and replaces the localized tags with
                // English literals, so the tags from a localized ini section are not used to parse
                // it.
                szReadme = Directory.GetFiles(szSrcDir, "*EN.rtf");
                if (szReadme.Length != 0)
                {
                    richTextBox1.LoadFile(szReadme[0], RichTextBoxStreamType.RichText);
                    sReadmeNameTag = "Name";
                    sSilentTag = "Silent parameters";
                    sPackNameTag = "Package Name";
                    sInstallTag = "Installer Name";
                    sVersionTag = "Version";
                }
                // With no readme at all, nothing can be parsed, so the process exits with code 1.
                if (szReadme.Length == 0)
                {
                    MessageBox.Show("No Readme File was found");
                    Environment.Exit(1);
                }
            }
            if (bLog)
                tw.WriteLine("Processing readme file");
            // ReadValues closes OciFile when it finishes, which lets the block below append to the
            // same ini file through a separate writer.
            ReadValues();
            if (File.Exists(szCurDir + "\\SupSoftOCI.ini"))
            {
                if (bLog)
                    tw.WriteLine("Optional Software has been found");
                // We have optional software to process

                string szRec;
                TextReader inFile = new StreamReader(szCurDir + "\\SupSoftOCI.ini");
                StreamWriter tFile = File.AppendText(szCurDir + "\\BonusApps\\OCI_AutoInstaller.ini");

                // Copy Optional Software Settings to bonusapp ini file
                // Change the programname to the current path
         
                try
                {
                    while ((szRec = inFile.ReadLine()) != null)
                    {
                        if (szRec.StartsWith("ProgramName"))
                        {
                            // Every "=" in the line gets szSrcDir inserted after it. For example,
                            // "ProgramName=\Tool\setup.exe" becomes "ProgramName=" + szSrcDir +
                            // "\Tool\setup.exe", so the value in SupSoftOCI.ini must begin with a
                            // backslash.
                            szRec = szRec.Replace("=", "=" + szSrcDir);
                        }
                        tFile.WriteLine(szRec);
                    }
                }
                finally
                {
                    inFile.Close();
                    if (tFile != null)
                        tFile.Dispose();
                }
            }


            Hide();
            // Ends the FjShwWorking.exe display started earlier; it runs only when that process
            // was created.
            if (bShwWrk)
                 wrk.Kill();

            // Create and display Dependency Form
            CreateDependency();
            // For any LCID other than 1033, the ini is copied from UTF-8 into
            // OCI_AutoInstaller1.ini written as UTF-16, and the original is deleted, so only the
            // converted file remains.
            if (langid != 1033)
            {
                string oName = szCurDir + "\\BonusApps\\OCI_AutoInstaller1.ini";
                string iniFile = szCurDir + "\\BonusApps\\OCI_AutoInstaller.ini";

                using (StreamWriter outFile = new StreamWriter(oName, true ,Encoding.Unicode))
                {
                    using (StreamReader inFile = new  StreamReader(iniFile, Encoding.UTF8))
                    {
                    string line;
                    while ((line = inFile.ReadLine()) != null)
                    {
                           
                        outFile.WriteLine(line);
        
                    }
                    
                    }
                }
                File.Delete(szCurDir + "\\BonusApps\\OCI_AutoInstaller.ini");
            }

            // Call Setup.
           
            Directory.SetCurrentDirectory(szCurDir + "\\BonusApps");
            if (bLog)
                tw.WriteLine("Executing " + Directory.GetCurrentDirectory() + "\\Setup.exe");
            int exitcode = 0;
            try
            {
                System.Diagnostics.Process.Start(Directory.GetCurrentDirectory() + "\\setup.exe");
                // Waits three seconds after starting setup.exe, then flushes the log and exits.
                // setup.exe itself is not waited on.
                System.Threading.Thread.Sleep(3000);
            }
            catch
            {
                // The exit code is 1 only when Process.Start throws; setup's own result never
                // reaches this process.
                exitcode = 1;
            }
            if (bLog)
            {
                tw.Flush();
                tw.Close();
            }

            Environment.Exit(exitcode);
        }
        // Parse Readme File
        public void ReadValues()
        {
            string[] szReadme = richTextBox1.Lines;
            string szArguments = "";
            string szProgname = "";

            bDiscard = true;

            foreach (string szRec in szReadme)
            {
                try
                {

                    if (szRec.StartsWith(sReadmeNameTag)) //"Name:"
                    {
                        // Process Install directory (Generated for the last entry)
                        if (!bDiscard)
                        {
                            SubCatCnt += 1;
                            if (bLog)
                                tw.WriteLine("Count is " + SubCatCnt);
                            ProcessXML();
                            // ProcessXML has already used sysinfo.xml, so it is deleted here. The
                            // read-only flag is cleared first because FileInfo.Delete fails on
                            // read-only files.
                            FileInfo edFile = new FileInfo(szSrcDir + "\\" + sDirName + "\\sysinfo.xml");
                            if (edFile.Exists)
                            {
                                edFile.IsReadOnly = false;
                                edFile.Delete();
                            }
                            if (bLog)
                                tw.WriteLine("Finish OCI Called");
                            FinishOCIEntry();
                        }
                        if (bLog)
                        tw.WriteLine("-------------------------------------------------------------");


                        // Example: "Name: Foo Tool" has its colon at index 4, and Substring(6)
                        // gives "Foo Tool". Exactly one character after the colon is skipped.
                        sRName = szRec.Trim();
                        sRSilent = "";
                        bDiscard = false;
                        bAppAI = false;
                        int lngDel = sRName.IndexOf(':');
                        if (lngDel != -1)
                        {
                            sRName = sRName.Substring(lngDel + 2);
                        }
                        if (bLog)
                        tw.WriteLine("Processing " + sRName);

                        RoyaltyApps lListItem = null;
                        if (bTestFor_RoyApps)
                        {
                            // The test is the character code & (1 << bit), because << binds
                            // tighter than &. Example: bytepos 12 and bitpos 3, with character '8'
                            // (0x38) at index 12, gives 0x38 & 0x08 = 8, so the entry is kept; a
                            // character with bit 3 clear discards it. bAppAI is set either way.
                            for (int x = 0; x < sRoyAppsList.Count; x++)
                            {
                                lListItem = sRoyAppsList.ElementAt(x);
                                if (lListItem.getname() == sRName)
                                {
                                    bAppAI = true;
                                    // Test to see if application is over ridden by User by order in thier purchase
                                    if ((sConfData.Substring(lListItem.getbytepos(), 1)[0] & 1 << lListItem.getbitpos()) != 0)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        bDiscard = true;
                                        break;
                                    }
                                }
                            }
                        }

                        // Entries are comma-separated and matched as substrings, so an entry
                        // "Tool" discards both "Tool" and "Toolbox". A value of two characters or
                        // fewer disables the list.
                        if (sIgnore.Length > 2)
                        {
                            string[] sIgnoreList = sIgnore.Split(',');
                            foreach (string name in sIgnoreList)
                            {
                                if (sRName.Contains(name))
                                {
                                    if (bLog)
                                        tw.WriteLine("Discarding " + sRName);
                                    if (bLog)
                                        tw.WriteLine("Match found in Ignore List");
                                    bDiscard = true;
                                }
                            }
                        }
                    }
                    else if (szRec.Contains(sVersionTag)) //"Version:"
                    {
                        // The whole trimmed line is kept, tag included. "Version: 1.2" therefore
                        // gives an ExternalName such as "Foo(Version: 1.2)".
                        sRVersion = szRec.Trim();
                    }
                    else if (szRec.Contains(sPackNameTag)) //"Package Name:"
                    {
                        // Example: "Package Name: Foo_1.7z" gives sRPackName "Foo_1.7z" and
                        // sDirName "Foo_1". sDirName changes only when a colon is present.
                        sRPackName = szRec.Trim();
                        int lngDel = sRPackName.IndexOf(':');
                        if (lngDel != -1)
                        {
                            sRPackName = sRPackName.Substring(lngDel + 2);
                            sDirName = sRPackName.Replace(".7z", "");
                        }

                        // sIgnorePack is a single substring, not a list; an empty value disables
                        // it.
                        if (sIgnorePack.Length > 0 && sRPackName.Contains(sIgnorePack))
                        {
                            if (bLog)
                                tw.WriteLine("Match found in Ignore list");
                            if (bLog)
                                tw.WriteLine("Discarding " + sRName);
                            bDiscard = true;
                        }
                        // Search install directory if directory exists do not attempt to extract files
                        int dirctCnt = 0;
                        // Each folder ending in sDirName replaces sDirName with its own leaf name,
                        // and the last match wins. For example, "Foo_1" found as "X_Foo_1" becomes
                        // "X_Foo_1". If any folder exists, extraction is skipped.
                        foreach (string nFile in Directory.GetDirectories(szSrcDir, "*" + sDirName))
                        {
                            if (bLog)
                                tw.WriteLine(nFile);
                            int lastSlashDex = nFile.LastIndexOf(Path.DirectorySeparatorChar);
                            sDirName = nFile.Substring(lastSlashDex + 1);
                            if (bLog)
                                tw.WriteLine("New name = " + sDirName);
                            dirctCnt++;
                        }

                        if (dirctCnt == 0)
                        {
                            // Exactly one archive must match. Zero matches, or several, discard
                            // the entry.
                            string[] szFiles = Directory.GetFiles(szSrcDir, "*" + sRPackName);
                            if (szFiles.Length == 1)
                            {
                                if (bLog)
                                    tw.WriteLine("Zip file found");
                                // 7-Zip's x extracts with full paths, -o sets szSrcDir as the
                                // output folder, and -aos skips files that already exist.
                                // ProcessXML later looks in szSrcDir\sDirName, so the extracted
                                // contents must land there.
                                szArguments = "x " + "\"" + szFiles[0] + "\" " + "-o\"" + szSrcDir + "\"" + " -aos";
                            }
                            else
                            {
                                bDiscard = true;
                                if (bLog)
                                    tw.WriteLine("No matching dataset was found for " + sRName);
                                if (bLog)
                                    tw.WriteLine("Discarding " + sRName);
                            }
                            if (!bDiscard)
                            {

                                szProgname = szCurDir + "\\7za.exe";
                                int exitcode = 0;
                                if (bLog)
                                    tw.WriteLine("Executing " + szProgname);
                                // Process z File
                                if (bLog)
                                    tw.WriteLine("Argument: " + szArguments);
                                // A non-zero result discards the entry. This includes 12, which
                                // InvokeApp returns when 7za.exe is missing.
                                exitcode = InvokeApp(szProgname, szArguments);
                                if (exitcode != 0)
                                {
                                    if (bLog)
                                        tw.WriteLine("return code from zip was " + exitcode);
                                    if (bLog)
                                        tw.WriteLine("Discarding " + sRName);
                                    bDiscard = true;
                                }
                            }
                        }

                    }
                    else if (szRec.Contains(sInstallTag)) // "Installer Name:"
                    {
                        sRInstName = szRec.Trim();
                        int lngDel = sRInstName.IndexOf(':');
                        if (lngDel != -1) sRInstName = sRInstName.Substring(lngDel + 2);
                    }

                    else if (szRec.Contains(sSilentTag))// "Silent Parameters:"
                    {
                        // Example: "Silent parameters: /s" gives "/s", or "/AI /s" for a royalty
                        // entry. A line that ends right at the colon makes Substring throw, and
                        // the inner catch then leaves the whole trimmed line in sRSilent.
                        sRSilent = szRec.Trim();
                        int lngDel = sRSilent.IndexOf(':');
                        try
                        {
                            if (lngDel != -1)
                            {
                                if (bAppAI)
                                {
                                    sRSilent = "/AI " + sRSilent.Substring(lngDel + 2);
                                }
                                else
                                {
                                    sRSilent = sRSilent.Substring(lngDel + 2);
                                }
                            }
                        }
                        catch
                        {

                        }

                    }
                }
                catch
                {


                }
            }
            // Process last entry (Generated for the last entry)
            if (!bDiscard)
            {
                SubCatCnt += 1;
                if (bLog)
                    tw.WriteLine("Count is " + SubCatCnt);
                ProcessXML();
                FileInfo edFile = new FileInfo(szSrcDir + "\\" + sDirName + "\\sysinfo.xml");
                if (edFile.Exists)
                {
                    edFile.IsReadOnly = false;
                    edFile.Delete();
                }
                if (bLog)
                    tw.WriteLine("Finish OCI Called");
                FinishOCIEntry();
            }
            // Closing the writer here is what lets the constructor later append optional software
            // through its own writer.
            if (OciFile != null)
                OciFile.Close();
        }
        // Read Values from ini File
        public void ReadIniFile()
        {
            // Default language is English
            string sMessagesName = "Messages_EN";
            string sReadmeNameTags = "ReadmeTags_EN";
            //Locate ini file in current directory
            sIniPath = FindIniFilePath("Config.ini");
            sDefaultPostDelay = "0";
            // Read Language specific values
            switch (langid)
            {
                case 1033:  //ENU
                    sMessagesName = "Messages_EN";
                    sReadmeNameTags = "ReadmeTags_EN";
                    sReadmeSuffix = IniReadValue("Readme Filenames", "Readme_Filename_EN");
                    break;

                case 1036: //FRA
                case 3084: //FRC
                    sMessagesName = "Messages_FR";
                    sReadmeNameTags = "ReadmeTags_FR";
                    sReadmeSuffix = IniReadValue("Readme Filenames", "Readme_Filename_FR");
                    break;

                case 2052: //CHS
                case 4100: //ZHS
                    sMessagesName = "Messages_ZHCN";
                    sReadmeNameTags = "ReadmeTags_ZHCN";
                    sReadmeSuffix = IniReadValue("Readme Filenames", "Readme_Filename_ZHCN");
                    break;

                case 1028: //CHT
                case 3076:
                case 5124:
                    sMessagesName = "Messages_ZHTWHK";
                    sReadmeNameTags = "ReadmeTags_ZHTWHK";
                    sReadmeSuffix = IniReadValue("Readme Filenames", "Readme_Filename_ZHTWHK");
                    break;

                default:
                    sMessagesName = "Messages_EN";
                    sReadmeNameTags = "ReadmeTags_EN";
                    sReadmeSuffix = IniReadValue("Readme Filenames", "Readme_Filename_EN");
                    break;
            }

            // These tags are what ReadValues matches readme lines against, so they must agree with
            // the text of the readme that is loaded.
            sReadmeNameTag = IniReadValue(sReadmeNameTags, "Name");
            sSilentTag = IniReadValue(sReadmeNameTags, "Silent parameters");
            sPackNameTag = IniReadValue(sReadmeNameTags, "Package Name");
            sInstallTag = IniReadValue(sReadmeNameTags, "Installer Name");
            sVersionTag = IniReadValue(sReadmeNameTags, "Version");

            sMsgPackNotFound = IniReadValue(sMessagesName, "Message_if_Package_Not_Found");
            sMsgXMLnotFound = IniReadValue(sMessagesName, "Message_Info_Missingin_XML_ConfigFile");
            sMsgExtracting = IniReadValue(sMessagesName, "Message_WhileExtracting");
            sMsgInfError = IniReadValue(sMessagesName, "Message_InfError");

            sIgnore = IniReadValue("Ignore", "Ignore");
            sIgnorePack = IniReadValue("Ignore", "Ignore_PackageNameString");
            sExlusive = IniReadValue("Exclusive Install Software", "Exclusive");
            sExcluded = IniReadValue("Not Preselected", "Exclude");
            string sPreCheck = IniReadValue("Not Preselected", "Check_the_Software");
            sSkipSoftware = IniReadValue("Skip Software", "Software");
            sMsgNoDevinfo = IniReadValue(sMessagesName, "Message_NoDevInfo");
            sAILogName = IniReadValue("Log Values", "Logfile_Name_AI");
            sExLogName = IniReadValue("Log Values", "Logfile_Name_EX");
            sRoyApps = IniReadValue("Royalty Application", "RoyaltyAppNames");

            sLogPath = IniReadValue("Log Values", "Logfile_Path");
            string sLogon = IniReadValue("Log Values", "Logfile_ON");

            sDelaytime = IniReadValue("Delay time between each Software installation", "Delay_time");


            // Get Timeout override values for software
            stimeOverideList = IniReadValue("Timeout value for Software", "Software_List");

            // Get default Post Delay Timeout value for installed software
            sDefaultPostDelay = IniReadValue("Default post reboot Delay time value for all software installation", "PostReboot_Delay_time");

            // Get Post Delay Timeout values for installed software
            string sPostDelayList = IniReadValue("Post reboot Delay time value after reboot for software installation", "PostReboot_Delay_Software_List");
            // Expected format is "Name,seconds;Name,seconds". For example, "Foo,60;Bar,120" gives
            // Foo with 60 and Bar with 120. Each item must contain a comma; an item without one
            // makes Substring throw, and nothing here catches it.
            if (sPostDelayList.Length > 3)
            {
                string[] strspostList = sPostDelayList.Split(';');
                foreach (string name in strspostList)
                {
                    SoftwareDelayApp lListItem = new SoftwareDelayApp();
                    sPostDealyAppList.Add(lListItem);
                    int iDel = name.IndexOf(',');

                    lListItem.setname(name.Substring(0, iDel));
                    lListItem.settime(name.Substring(iDel + 1));
                }
            }

            // Load royalty application list
            if (sRoyApps.Length > 3)
            {
                // Expected format is "Name;byte:bit" items separated by commas. For example, "Foo
                // Tool;12:3" gives bytepos 12 and bitpos 3. A missing separator, or a non-numeric
                // position, throws.
                string[] sRoyApp = sRoyApps.Split(',');
                foreach (string name in sRoyApp)
                {
                    RoyaltyApps lListItem = new RoyaltyApps();
                    sRoyAppsList.Add(lListItem);
                    int iDel = name.IndexOf(';');
                    lListItem.setname(name.Substring(0, iDel));
                    string sRoyAppData = name.Substring(iDel + 1);
                    iDel = sRoyAppData.IndexOf(':');
                    string sPos = sRoyAppData.Substring(0, iDel);
                    string sBit = sRoyAppData.Substring(iDel + 1);
                    lListItem.setbytepos(Convert.ToInt32(sPos));
                    lListItem.setbitpos(Convert.ToInt32(sBit));
                }
            }

            // Setup Log File
            if (sLogon == "1")
            {
                // The literal "%Temp%" is replaced with GetTempPath, which ends in a separator.
                // Any other path is joined directly to the log name, so it must end with a
                // backslash.
                if (sLogPath == "%Temp%")
                {
                    bLog = true;
                    string path = System.IO.Path.GetTempPath();

                    tw = new StreamWriter(path + sAILogName);
                    tw.WriteLine("Version = " + sVersion);
                }
                else
                {
                    bLog = true;
                    tw = new StreamWriter(sLogPath + sAILogName);
                    tw.WriteLine("Version = " + sVersion);
                }
            }

            // Parse through dirver sections
            string isCount = IniReadValue("NumOf_Additional_Software", "Count");
            // The Count key must be present and numeric, because Convert.ToInt32 throws on the
            // empty string returned for a missing key.
            idx = Convert.ToInt32(isCount);
         
            for (int nIndex = 0; nIndex < idx; nIndex++)
            {
                // Setup driver list for version checking
                drvinfo _lListItem = new drvinfo();

                int curIndex = nIndex + 1;
                // Sections are numbered from 1. For example, Count=2 reads "Software 1" and
                // "Software 2".
                string sSection = "Software " + curIndex.ToString();
                _lListItem.ExternalName = IniReadValue(sSection, "External Name");
                _lListItem.VersionLocation = IniReadValue(sSection, "Version Location");
                _lListItem.ActualName = IniReadValue(sSection, "Actual Name");
                _lListItem.ProcessToIgnore = IniReadValue(sSection, "Process To Ignore");
                _lListItem.Timeout = IniReadValue(sSection, "Time out");
                _lListItem.HWIDS = IniReadValue(sSection, "HWIDs");
                _lListItem.sInfValue = IniReadValue(sSection, "INF Filename");
          
                // ProcessXML searches this list by exact ExternalName when a package has no
                // *AutoInstaller.xml.
                GlobalVar._drivers.Add(_lListItem);
            }
            // Only the exact string "Yes" turns preselection on.
            if (sPreCheck == "Yes")
                bPreSelect = true;
        }


        /// <summary>
        /// Depends on szCurDir, so it must be called after the constructor sets it.
        /// </summary>
        public string FindIniFilePath(string iniFileName)
        {
            return szCurDir + "\\" + iniFileName;
        }

        // Win32 Section
        public string IniReadValue(string Section, string Key)
        {
            StringBuilder temp = new StringBuilder(512);
            Win32.GetPrivateProfileString(Section, Key, "", temp, 512, sIniPath);
            return temp.ToString();
        }
        /// <summary>
        /// Runs a program hidden in its own folder and blocks until it exits, returning its exit
        /// code. A missing file returns 12. If Start or the wait throws, the exception is swallowed
        /// and 0 is returned.
        /// </summary>
        private int InvokeApp(string szProg, string szArgs)
        {
            int lResult = 0;
            if (!System.IO.File.Exists(szProg))
            {
                System.Console.WriteLine(">> Invoke App : File NOT Found");
                return 12;
            }

            System.Diagnostics.Process procinvoke = new System.Diagnostics.Process();
            procinvoke.StartInfo.FileName = szProg;
            procinvoke.StartInfo.Arguments = szArgs;
            procinvoke.StartInfo.UseShellExecute = false;
            procinvoke.StartInfo.CreateNoWindow = true;
            procinvoke.StartInfo.WorkingDirectory = System.IO.Path.GetDirectoryName(szProg);

            try
            {
                procinvoke.Start();
                procinvoke.WaitForExit();
                lResult = procinvoke.ExitCode;
                procinvoke = null;
            }
            catch
            {

            }
            return lResult;
        }

        // Setup OCI Entry to be made later
        private void StartOci_File()
        {
            string szOCIfileName = szCurDir + "\\BonusApps\\OCI_AutoInstaller.ini";
             OciFile = File.CreateText(szOCIfileName);

            OciFile.WriteLine("[OCI_UI]");
            if (chkLicense)
            {
                OciFile.WriteLine("SkipEULA=0");
            }
            else
            {
                OciFile.WriteLine("SkipEULA=1");
            }
            OciFile.WriteLine("DoNotDisplayInfoPanel=1");
            OciFile.WriteLine("SkipAntiVirMsg=1");
            OciFile.WriteLine("DelayTime=" + sDelaytime);
            OciFile.WriteLine("PostDelayTime=" + sDefaultPostDelay);

            OciFile.WriteLine("[Model]");
            OciFile.WriteLine("Model_LogMode=Verbose");
            OciFile.WriteLine("Model_LogPath=%Temp%");

            OciFile.WriteLine("[Language_1]");
            OciFile.WriteLine("Lang_Name=English");
            OciFile.WriteLine("Lang_PrimaryLangID=0x9");
            OciFile.WriteLine("Lang_Code=en");
            OciFile.WriteLine("Lang_Description=English Language");
            OciFile.WriteLine("Lang_resourceINI=FjInsResEn.ini");
            OciFile.WriteLine("[Language_2]");
            OciFile.WriteLine("Lang_Name=French");
            OciFile.WriteLine("Lang_PrimaryLangID=0xc");
            OciFile.WriteLine("Lang_Code=fr");
            OciFile.WriteLine("Lang_Description=French Language");
            OciFile.WriteLine("Lang_resourceINI=FjInsResFr.ini");
            OciFile.WriteLine("[Language_3]");
            OciFile.WriteLine("Lang_Name=Chinese");
            OciFile.WriteLine("Lang_PrimaryLangID=0x4");
            OciFile.WriteLine("Lang_Code=zh");
            OciFile.WriteLine("Lang_Description=Chinese Language");
            OciFile.WriteLine("Lang_resourceINI=FjInsResZHCN.ini");
            OciFile.WriteLine("Lang_LocalLangID_1=01");
            OciFile.WriteLine("LocalDesc1=HongKong");
            OciFile.WriteLine("LocalCode1=hk");
            OciFile.WriteLine("Lang_LocalresourceINI_1=FjInsResZHTWHK.ini");
            OciFile.WriteLine("Lang_LocalLangID_2=02");
            OciFile.WriteLine("LocalDesc2=Simplified");
            OciFile.WriteLine("LocalCode2=cn");
            OciFile.WriteLine("Lang_LocalresourceINI_2=FjInsResZHCN.ini");
            OciFile.WriteLine("Lang_LocalLangID_3=03");
            OciFile.WriteLine("LocalDesc3=Traditional");
            OciFile.WriteLine("LocalCode3=tw");
            OciFile.WriteLine("Lang_LocalresourceINI_3=FjInsResZHTWHK.ini");


        }

        // Show dependency Form
        private void CreateDependency()
        {
            if (GlobalVar._software.Count == 0)
                return;

            FRMDEP frmdependency = new FRMDEP();
           
                string dString = " ";
            for (int i = 0; i < GlobalVar._software.Count(); i++)
            {
                SoftwarePre lListItem = GlobalVar._software.ElementAt(i);
                if (lListItem.getname() != dString)
                {
                    frmdependency.richTextBox1.AppendText(lListItem.getname() + System.Environment.NewLine);
                }
                dString = lListItem.getname();
            }
            frmdependency.FRMDEP_Load();
            DialogResult dResult = frmdependency.ShowDialog();
            if (dResult != DialogResult.OK) Environment.Exit(1);
        }

        // Final ini file Entry
        private void FinishOCIEntry()
        {


            string szRec;
            string szHwid = " ";
            OciFile.WriteLine("[Component_" + SubCatCnt + "]");
            OciFile.WriteLine("ProgramName=" + szSrcDir + "\\" + sDirName + "\\" + sRInstName);
            OciFile.WriteLine("ProgramName_ZHCN=" + szSrcDir + "\\" + sDirName + "\\" + sRInstName);
            OciFile.WriteLine("ProgramName_ZHTWHK=" + szSrcDir + "\\" + sDirName + "\\" + sRInstName);

            // Substring match against the "Not Preselected" list, which decides whether
            // RecommendInstall is written.
            bool Check_exclued = false;
            if (sExcluded.Length > 2)
            {
                string[] sExcludedList = sExcluded.Split(',');
                foreach (string name in sExcludedList)
                {
                    if (sRName.Contains(name))
                    {
                        Check_exclued = true;
                        break;
                    }
                }
            }

            // RecommendInstall=1 is written only for a non-exclusive entry, with preselection on,
            // that is not on the exclude list. ProcessXML resets sExclusiveInstall to an empty
            // string, so Equals has a string to compare.
            if (!sExclusiveInstall.Equals("Yes", StringComparison.OrdinalIgnoreCase))
            {
                if (bPreSelect)
                {
                    if (!Check_exclued)
                        OciFile.WriteLine("RecommendInstall=1");
                }
            }

            OciFile.WriteLine("ProgramCommandLineParameter=" + sRSilent);
            OciFile.WriteLine("ProcessToIgnore=" + sProcessToIgnore);
            OciFile.WriteLine("ExternalName=" + sRName + "(" + sRVersion + ")");
            OciFile.WriteLine("ExternalName_ZHCN=" + sRName + "(" + sRVersion + ")");
            OciFile.WriteLine("ExternalName_ZHTWHK=" + sRName + "(" + sRVersion + ")");
            if (sTimeout == "0") sTimeout = "3";

            // Example: with "Foo,10;Bar,20" and name "Foo", this writes TimeOverride=10. Each item
            // that contains the name writes its own line, so several matches write several lines.
            if (stimeOverideList.Contains(sRName))
            {
                string[] tOverideList = stimeOverideList.Split(';');
                foreach (string name in tOverideList)
                {
                    if (name.Contains(sRName))
                    {
                        int iDel = name.IndexOf(',');
                        OciFile.WriteLine("TimeOverride=" + name.Substring(iDel + 1));
                    }
                }
            }
            OciFile.WriteLine("Timeout=" + sTimeout);
            OciFile.WriteLine("SubCategory=Application/Uitlity");
            OciFile.WriteLine("Miscellaneous_DelaySec=2");


            // The flag is reused here, reset for the exclusive-install list test below.
            Check_exclued = false;
            for (int i = 0; i < sPostDealyAppList.Count(); i++)
            {
                SoftwareDelayApp lListItem = sPostDealyAppList.ElementAt(i);
                if (lListItem.getname() == sRName)
                {
                    OciFile.WriteLine("PostDelay=" + lListItem.gettime());
                    break;
                }
            }

            // Exclusive install comes from the package's value or, failing that, from a substring
            // match in the Config.ini Exclusive list.
            if (sExclusiveInstall.Equals("Yes", StringComparison.OrdinalIgnoreCase))
            {
                OciFile.WriteLine("Miscellaneous_ExclusiveInstall=1");
            }
            else
            {
                if (sExlusive.Length > 2)
                {
                    string[] sExcluList = sExlusive.Split(',');
                    foreach (string name in sExcluList)
                    {
                        if (sRName.Contains(name))
                        {
                            Check_exclued = true;
                            break;
                        }
                    }
                }
                if (Check_exclued)
                {
                    OciFile.WriteLine("Miscellaneous_ExclusiveInstall=1");
                }
            }
            if (bRebootImmediate)
            {
                OciFile.WriteLine("AfterInstall=Reboot Immediate");
            }
            else
            {
                OciFile.WriteLine("AfterInstall=Reboot");
            }

            // Accepts three spellings of the uninstall-key location; a display name of two
            // characters or fewer is not written.
            if (sVersionLocation == "Uninstall Key" || sVersionLocation == "Unistall Key" || sVersionLocation == "Uninstall key")
            {
                if (sActualName.Length > 2)
                {
                    OciFile.WriteLine("SubSystemidentifierType=DisplayName");
                    OciFile.WriteLine("DisplayNames=" + sActualName);
                }
            }
            // When the values came from Config.ini, sOptBatName holds the HWIDs value.
            // "devinfo.txt" is left out here because the block below reads it as a hardware ID
            // list.
            if ((sOptBatName.Length > 1) && sOptBatName != "devinfo.txt")
            {
                bOptDevice = true;
                OciFile.WriteLine("IsOptionalDevice=Yes");
                OciFile.WriteLine("IsOptDev_installCondition=1");
                OciFile.WriteLine("IsOptDev_DeviceID=Script_BatchFile");
                OciFile.WriteLine("IsOptDev_ExitCode=" + sOptExitCode);
                OciFile.WriteLine("IsOptDev_ScriptBatFilename=" + szSrcDir + "\\" + sDirName + "\\" + sOptBatName + " " + sParms);
            }
            else
            {
                bOptDevice = false;
            }
            if (sVersionLocation == "Device Manager" && sInfValue.Length > 2)
            {
                OciFile.WriteLine("INFFileName=" + szSrcDir + "\\" + sDirName + "\\" + sInfValue);
            }

            // Example: lines "PCI\A;PCI\B" and "USB\C" give "PCI\A,PCI\B,USB\C", since each line
            // is trimmed, ";" becomes ",", and the lines are joined with commas. If reading fails
            // partway, whatever was joined so far is written.
            if ((sOptBatName.Contains("devinfo.txt") || sParms.Contains("devinfo.txt") || (sVersionLocation == "Device Manager")))
            {
                if (File.Exists(szSrcDir + "\\" + sDirName + "\\devinfo.txt"))
                {
                    try
                    {
                        szHwid = "";
                        int lineCnt = 0;
                        TextReader inFile = new StreamReader(szSrcDir + "\\" + sDirName + "\\devinfo.txt");
                        while ((szRec = inFile.ReadLine()) != null)
                        {
                            szRec = szRec.Trim();
                            szRec = szRec.Replace(";", ",");
                            if (lineCnt == 0)
                            {
                                szHwid = szRec;
                            }
                            else
                            {
                                szHwid = szHwid + "," + szRec;
                            }
                            lineCnt++;
                        }
                        inFile.Close();

                    }
                    catch
                    {
                    }

                    if ((sOptBatName != "devinfo.txt") && (sVersionLocation != "Device Manager"))
                    {
                        OciFile.WriteLine("IsOptDev_DeviceID=HWID");
                        OciFile.WriteLine("HWID=" + szHwid);
                    }
                    else
                    {
                        OciFile.WriteLine("SubSystemidentifierType=Hardware IDs");
                        OciFile.WriteLine("HWID=" + szHwid);
                    }
                }
            }

            // This can write a second SubSystemidentifierType and HWID pair after the devinfo.txt
            // block above.
            if (sHWIDs.Length > 2)
            {
                OciFile.WriteLine("DisplayOption=1");
                OciFile.WriteLine("SubSystemidentifierType=Hardware IDs");
                OciFile.WriteLine("HWID=" + sHWIDs);
            }
            if (sInstallDispName.Length > 2)
            {
                OciFile.WriteLine("CheckInstallDisplayName=" + sInstallDispName);
                OciFile.WriteLine("CheckInstallRegKey=" + sInstallRegKey);
                OciFile.WriteLine("CheckInstallRegValType=" + sInstallRegValType);
                OciFile.WriteLine("CheckInstallRegistryValue=" + sInstallRegValue);
            }
            if (sInstallFileLoc.Length > 2)
            {
                OciFile.WriteLine("CheckInstallFileLoc=" + sInstallFileLoc);
            }
        }

        // Process the Xml file

        private void ProcessXML()
        {
            sProcessToIgnore = "";
            sXMLDirName = "";
            sTimeout = "";
            sInfValue = "";
            sActualName = "";
            sXMLVersion = "";
            sParms = "";
            sVersionLocation = "";
            sOptBatName = "";
            sOptExitCode = "";
            sReboot = "";
            sExternalName = "";
            bRebootImmediate = false;
            sExclusiveInstall = "";
            sInstallDispName = "";
            sInstallRegKey = "";
            sInstallRegValType = "";
            sInstallRegValue = "";
            sInstallFileLoc = "";
            sHWIDs = "";

            string[] szXMlfile = Directory.GetFiles(szSrcDir + "\\" + sDirName, "*AutoInstaller.xml");
            if (szXMlfile.Length == 0)
            {
                if (bLog)
                    tw.WriteLine("No xml file was found for " + sRName);
                // Search through config file for matching name
                foreach (drvinfo lListItem in GlobalVar._drivers)
                {
                    if (lListItem.ExternalName == sRName)
                    {
                        if (bLog)
                            tw.WriteLine("Matching entry cound in the config file");
                        if (bLog)
                            tw.WriteLine("Will use it");
                        sTimeout = lListItem.Timeout;
                        sVersionLocation = lListItem.VersionLocation;
                        sActualName = lListItem.ActualName;
                        // The HWIDs value is stored in sOptBatName, which FinishOCIEntry treats as
                        // the optional-device batch file name.
                        sOptBatName = lListItem.HWIDS;
                        sInfValue = lListItem.sInfValue;
                        sProcessToIgnore = lListItem.ProcessToIgnore;
                        break;
                    }
                }
                return;
            }
            string szProgname;
            string szArguments;

            szProgname = szCurDir + "\\fjroyins.exe";
            szArguments = " /d " + "\"" + szXMlfile[0] + "\"" + " " + "\"" + szSrcDir + "\\" + sDirName + "\\" + "sysinfo.xml" + "\"";
            if (bLog)
                tw.WriteLine("prog = " + szProgname);
            if (bLog)
            tw.WriteLine("arg = " + szArguments);
            if (bLog)
                tw.WriteLine("Name = " + szSrcDir + "\\" + sDirName + "\\" + "sysinfo.xml");

            InvokeApp(szProgname, szArguments);

            FjReadXML.ProcessXml(szSrcDir + "\\" + sDirName + "\\" + "sysinfo.xml",bFAI, bLog, tw);
        }


    }
}
