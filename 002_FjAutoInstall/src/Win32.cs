using System.Runtime.InteropServices;
using System.Text;

namespace FjAutoInstall
{
    class Win32
    {
        // Reads one value of an ini file
        [DllImport("kernel32")]
        public static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        // Factory order data of the machine
        [DllImport("FjOrderInfo")]
        public static extern string GetInfo64();
    }
}
