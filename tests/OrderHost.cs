using System;
using System.Runtime.InteropServices;

namespace FjTests
{
    // The tests' own host: gives the order data stand-in a test's answer (args[0]), then runs
    // FjAutoInstall.exe (args[1]) in this process, so that the same loaded stand-in answers it.
    static class OrderHost
    {
        [DllImport("FjOrderInfo")]
        static extern void SetInfo64(string value);

        static int Main(string[] args)
        {
            SetInfo64(args[0]);
            return AppDomain.CurrentDomain.ExecuteAssembly(args[1]);
        }
    }
}
