/*
 * Enforces a single running instance and hands command-line arguments to the main window. On
 * startup it checks for .NET Framework 4 and copies the arguments into CmdArgs, which MainWindow
 * reads in its constructor. It then creates a named mutex. If another instance already holds the
 * mutex, this instance restores and focuses the other window and shuts itself down. On exit, only
 * the instance that created the mutex releases it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;

namespace KBDMgr
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private const string KeyboardManagerAppName = "KBDMgr";
        private static string mutexname = "97F8D7E9-0E8D-46C3-BBA0-AEAB4ED098A0";
        private System.Threading.Mutex applicationProtect;
        private bool ismutexnewinstance;
        List<string> _cmdArgs = new List<string>();
        public List<string> CmdArgs
        {
            get { return _cmdArgs; }
            set { _cmdArgs = value; }
        }

        /// <summary>
        /// OnStartup
        /// </summary>
        /// <param name="e"></param>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            if (!Utillity.IsDotNetVersionInstalled())
            {
                Current.Shutdown();
            }

            if (e.Args.Length > 0)
            {
                foreach (string arg in e.Args)
                {
                    _cmdArgs.Add(arg);
                }
            }

            bool tnewinstance = false;
            // Passing true requests initial ownership. The out flag is false when a mutex with
            // this name already exists, and in that case this thread does not own it.
            this.applicationProtect = new System.Threading.Mutex(true, mutexname, out tnewinstance);
            if (!tnewinstance)
            {
                try
                {
                    Process[] kbdmgr_processes = Process.GetProcessesByName(KeyboardManagerAppName);

                    int currentProcessId = Process.GetCurrentProcess().Id;
                    // GetProcessesByName also returns the current process, so its id is excluded.
                    // The result is some other process with the same name, if any.
                    Process firstOrDefault = kbdmgr_processes.Where(process => process.Id != currentProcessId).FirstOrDefault();

                    if (firstOrDefault != null)
                    {
                        IntPtr hwnd = firstOrDefault.MainWindowHandle;

                        // A minimized window must be restored first, or bringing it to the
                        // foreground would leave it iconic.
                        if (APInvoke.IsIconic(hwnd))
                        {
                            APInvoke.ShowWindow(hwnd, APInvoke.SW_RESTORE);
                        }

                        APInvoke.SetForegroundWindow(hwnd);
                    }
                }
                catch (Exception)
                {
                    // Ignore if any exception
                }
                Current.Shutdown();
            }
            // The flag is kept so that OnExit calls ReleaseMutex only on a mutex this thread owns,
            // because releasing an unowned mutex throws.
            this.ismutexnewinstance = tnewinstance;
        }

        /// <summary>
        /// OnExit
        /// </summary>
        /// <param name="e"></param>
        protected override void OnExit(ExitEventArgs e)
        {
            if (this.applicationProtect != null && this.ismutexnewinstance)
            {
                this.applicationProtect.ReleaseMutex();
            }
        }
    }
}
