/*
 * Keeps one instance running through a named system mutex: a later launch broadcasts a custom
 * window message and shuts down, while the owning instance releases the mutex on exit and calls
 * Utillity.ActivateApp with "dfrcfg".
 */
using System;
using System.Threading;
using System.Windows;
using KBDMgr;

namespace dfraddapp
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        private static string mutexname = "0F3D09F5-67DC-48AC-9C6C-2CA9C5C48592";
        private Mutex applicationProtect = null;
        private bool ismutexnewinstance = false;
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            if (!Utillity.IsDotNetVersionInstalled()) Current.Shutdown();
            bool createdNew = false;
            // The calling thread asks to own the mutex at once; createdNew comes back false when
            // the name already exists.
            applicationProtect = new Mutex(true, mutexname, out createdNew);
            if (!createdNew)
            {
                APInvoke.PostMessage((IntPtr)APInvoke.HWND_BROADCAST,
                    APInvoke.WM_SMART_KEY_ADDAPP,
                    new IntPtr(0xcdcd),
                    new IntPtr(0xefef));
                Current.Shutdown();
            }
            // Only the first instance owns the mutex, and ReleaseMutex throws for a non-owner, so
            // OnExit checks this flag.
            ismutexnewinstance = createdNew;
        }
        protected override void OnExit(ExitEventArgs e)
        {
            if (applicationProtect != null && ismutexnewinstance) applicationProtect.ReleaseMutex();
            Utillity.ActivateApp(@"dfrcfg");
        }
    }
}
