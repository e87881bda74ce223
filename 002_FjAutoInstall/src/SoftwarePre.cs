namespace FjAutoInstall
{
    // Software that a package depends on
    class SoftwarePre
    {
        private string sName;

        public void setname(string name)
        {
            sName = name;
        }

        public string getname()
        {
            return sName;
        }
    }
}
