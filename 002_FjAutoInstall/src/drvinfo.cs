namespace FjAutoInstall
{
    // One "Software N" section of Config.ini
    class drvinfo
    {
        public string ExternalName;
        public string VersionLocation;
        public string ActualName;
        public string ProcessToIgnore;
        /// <summary>
        /// Kept as text; a configured 0 ends up as Timeout=3.
        /// </summary>
        public string Timeout;
        public string HWIDS;
        public string sInfValue;
    }
}
