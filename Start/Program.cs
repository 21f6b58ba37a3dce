/*
 * Entry point on an STA thread: sets up error handling, then RunFramework with a splash screen and
 * args.
 */
using System;
using IxvoTia.OfficeKit;

namespace IxvoTia.Wo5
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Startup.InitGlobalErrorHandling();
            Startup.RunFramework(new SplashScreenBase(), args);
        }
    }
}
