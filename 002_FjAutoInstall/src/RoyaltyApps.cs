namespace FjAutoInstall
{
    // Royalty application: its name and the byte and bit of the order data that select it
    class RoyaltyApps
    {
        private string sName;
        private int iBytePos;
        private int iBitPos;

        public void setname(string name)
        {
            sName = name;
        }

        public string getname()
        {
            return sName;
        }

        public void setbytepos(int pos)
        {
            iBytePos = pos;
        }

        public int getbytepos()
        {
            return iBytePos;
        }

        public void setbitpos(int pos)
        {
            iBitPos = pos;
        }

        public int getbitpos()
        {
            return iBitPos;
        }
    }
}
