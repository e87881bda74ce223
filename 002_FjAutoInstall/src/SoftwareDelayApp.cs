namespace FjAutoInstall
{
    // Software with its own post reboot delay time
    class SoftwareDelayApp
    {
        private string sName;
        /// <summary>
        /// Kept as text, e.g. "30" from "Foo Tool,30"; it is not parsed here.
        /// </summary>
        private string sTime;

        public void setname(string name)
        {
            sName = name;
        }

        public string getname()
        {
            return sName;
        }

        public void settime(string time)
        {
            sTime = time;
        }

        public string gettime()
        {
            return sTime;
        }
    }
}
