using System.Collections.Generic;

namespace FjAutoInstall
{
    static class GlobalVar
    {
        // Dependencies read from the package xml files
        public static List<SoftwarePre> _software = new List<SoftwarePre>();
        // Software sections of Config.ini
        public static List<drvinfo> _drivers = new List<drvinfo>();
    }
}
