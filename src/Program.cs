/*
 * Starts the application as a single instance guarded by two machine-wide named events. It opens
 * or creates each event, signals it and closes it, keeping only whether this process created it.
 * When both events were new, it checks through tsServerShutdownGuard that no other instance is
 * running. It then sets up visual styles and a message filter and runs MainForm until it closes,
 * writing any exception to Trace. When either event already existed, it shows an error message box
 * and exits.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DormeMex.Properties;
using ProductPathInfo;
using PMAdapterInterface;
using PMAdapterInterface.common;
using PMAdapterInterface.data;
using PMAdapterInterface.environment;
using PMAdapterInterface.launch;
using PMAdapterInterface.log.UI;
using tsServerShutdownGuard;

using BugSlayerClientNET;

namespace DormeMex
{
    static class Program
    {
        public static Font GlobalFont = SystemFonts.DefaultFont;

        [STAThread]
        static void Main()
        {
            bool createdNew = true;
            bool createdShutdown = true;
            
            // The Global\ prefix puts the event in the machine-wide namespace, so it is shared
            // across sessions. Set signals any other process already holding the same event, and
            // the handle is closed at once because only createdNew is kept.
            EventWaitHandle restore = new EventWaitHandle(false, EventResetMode.ManualReset, String.Format(@"Global\{0}", "{7b3d0de6-51b4-4772-9161-e9b4a81eaf7a}"), out createdNew);
            restore.Set();
            restore.Dispose();
            EventWaitHandle shutdown = new EventWaitHandle(false, EventResetMode.ManualReset, String.Format(@"Global\{0}", "{916e6cd9-c0f6-4410-8900-99f710980265}"), out createdShutdown);
            shutdown.Set();
            shutdown.Dispose();


            // Both flags must be true; if either event was already held by another process, the
            // error branch below runs instead of startup.
            if (createdNew && createdShutdown)
            {
                try
                {
                    // A false result means the other process's event was found and signaled, so
                    // this instance exits without showing anything.
                    if (!tsServerShutdownGuard.tsServerShutdownGuard.CheckTsServerIsDown())
                    {
                        return;
                    }


                    BugSlayerClientNET.BSClientNET.ActivateMain(); // hook application
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    
                    Application.AddMessageFilter(new AppMessageFilter());

                    Application.Run(new MainForm());
                   
                }
                catch (Exception e)
                {
                    // Startup and run failures are only traced; Main then returns and the process
                    // ends.
                    Trace.TraceError(e.ToString());
                }
            }
            else
            {
                // The second title part is TitleBackup when the first event already existed and
                // TitleRestore otherwise. Resources.MainFormPortfolio_Backtester has its dashes
                // removed and is trimmed before it is used in both the text and the caption.
                MessageBox.Show(string.Format(Resources.MessageErrorRun, string.Format("{0} {1}", ProductPathInfo.ProductPathInfo.ProductName, Resources.MainFormPortfolio_Backtester.Replace("-", "").Trim()), string.Format("{0} {1}", ProductPathInfo.ProductPathInfo.ProductName, !createdNew ? Resources.TitleBackup : Resources.TitleRestore)), string.Format("{0} {1}", ProductPathInfo.ProductPathInfo.ProductName, Resources.MainFormPortfolio_Backtester.Replace("-", "").Trim()), MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
        }

    }
}
