// Stand-in for the crash reporter: unhandled exceptions are written to Trace.
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace BugSlayerUtil
{
    public static class CrashTrace
    {
        public static void Report(object exception)
        {
            Trace.TraceError("Unhandled exception: {0}", exception);
            Trace.Flush();
        }
    }
}

namespace BugSlayerClientNET
{
    public static class BSClientNET
    {
        static bool active;

        /// <summary>Hooks the application's unhandled exceptions (UI thread and any other thread); once per process.</summary>
        public static void ActivateMain()
        {
            if (active) return;
            active = true;
            AppDomain.CurrentDomain.UnhandledException += (s, e) => BugSlayerUtil.CrashTrace.Report(e.ExceptionObject);
            Application.ThreadException += (s, e) => BugSlayerUtil.CrashTrace.Report(e.Exception);
        }
    }
}
