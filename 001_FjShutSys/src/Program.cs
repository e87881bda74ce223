namespace FjShutSys
{
    class Program
    {
        static void Main(string[] args)
        {
            // "/r" restarts instead of shutting down; "/t 0" means no delay.
            System.Diagnostics.Process.Start("shutdown", "/r /t 0");
        }
    }
}
