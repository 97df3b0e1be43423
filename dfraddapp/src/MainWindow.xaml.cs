using KBDMgr;
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace dfraddapp
{
    /// <summary>
    /// Edits one smart-key row: lists its apps and the running apps, adds the running app chosen
    /// and deletes an app from the row.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The row edited, stored as the default value of RegPath.rowdefaultpath (HKCU).
        /// </summary>
        private RowType m_row = RowType.Home;

        public MainWindow()
        {
            InitializeComponent();
            string row = null;
            if (Utillity.ReadRegistry(RegistryRoot.HKCU, RegPath.rowdefaultpath, RegPath.rowdefaultname, ref row))
            {
                Enum.TryParse(row, out m_row);
            }
            Title = m_row.ToString();
            SourceInitialized += MainWindow_SourceInitialized;
            RunningApps.ItemsSource = ModeApp.CreateModeApps();
            RefreshRowApps();
        }

        private void RefreshRowApps()
        {
            var apps = ModeApp.CreateModeApps(m_row);
            foreach (ModeApp app in apps)
            {
                app.SetModeAppImages();
            }
            RowApps.ItemsSource = apps;
        }

        /// <summary>
        /// Writes the app under the row's key as CreateModeApps(RowType) reads it back.
        /// </summary>
        private void RunningApps_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ModeApp app = RunningApps.SelectedItem as ModeApp;
            if (app == null || String.IsNullOrEmpty(app.AppName))
            {
                return;
            }
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Utillity.GetAppRegistryPath(m_row) + "\\" + app.AppName))
            {
                key.SetValue(RegPath.apppathname, app.AppPath ?? String.Empty);
                key.SetValue(RegPath.appwndtitle, app.AppTitle ?? String.Empty);
            }
            RunningApps.SelectedItem = null;
            RefreshRowApps();
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            ModeApp app = (ModeApp)((Button)sender).DataContext;
            Registry.CurrentUser.DeleteSubKeyTree(Utillity.GetAppRegistryPath(m_row) + "\\" + app.AppName, false);
            RefreshRowApps();
        }

        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            HwndSource.FromHwnd(new WindowInteropHelper(this).Handle).AddHook(WndProc);
        }

        /// <summary>
        /// A second start broadcasts WM_SMART_KEY_ADDAPP (0xcdcd, 0xefef) and exits; this window
        /// comes forward instead.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if ((uint)msg == APInvoke.WM_SMART_KEY_ADDAPP && wParam == new IntPtr(0xcdcd) && lParam == new IntPtr(0xefef))
            {
                if (WindowState == WindowState.Minimized)
                {
                    WindowState = WindowState.Normal;
                }
                Activate();
                handled = true;
            }
            return IntPtr.Zero;
        }
    }
}
