/*
 * Builds the main window around the shared KBDManagerViewModel singleton. The constructor sets the
 * localized tab titles, installs the view model's completion callback and reads the requested
 * start view from the command line. Once the native window exists, the maximize button is removed.
 * On Loaded the view model's Init runs, and when it invokes InitFinishedAction, InitFinished hides
 * the unsupported tabs and selects one. If no tab is supported, the window closes instead. On
 * close it awaits ending the special-key monitor.
 */
using KBDMgr.ViewModel;
using Sections.KeyboardManager.Model;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace KBDMgr
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        const int GWL_STYLE = -16;
        const int WS_MAXIMIZEBOX = 0x10000;
        KBDMgr.ViewModel.KBDManagerViewModel m_viewModel;
        private KBDMgrView _initialView;
        public MainWindow()
        {
            InitializeComponent();
            this.Loaded += MainWindow_Loaded;
            this.Title = Properties.Resources.AppTitle;

            KeyboardMapTabText.Text = Properties.Resources.IP_FnHiddenFns_Title1.Trim();
            UserDefinedKeyTabText.Text = Properties.Resources.IP_UserDefinedKey_Title.Trim();
            TopRowTabText.Text = Properties.Resources.IP_FnTopRow_Title1.Trim();
            FnCtrlTabText.Text = Properties.Resources.IP_FnCtrlSwap_Title1.Trim();

            this.BtnClose.Content = "_" + Properties.Resources.AppCloseText;

            m_viewModel = KBDManagerViewModel.GetInstance();
            // The callback is set here so that it is in place before Init runs in
            // MainWindow_Loaded.
            m_viewModel.InitFinishedAction = () =>
            {
                this.InitFinished();
            };


            this.DataContext = KBDManagerViewModel.GetInstance();
            this.SourceInitialized += new EventHandler(MainWindow_SourceInitialized);
            this.Closed += MainWindow_Closed;

            // This depends on App.OnStartup having filled CmdArgs, and on Application.Current
            // being an App.
            List<string> cmdargs = (Application.Current as App).CmdArgs;
            KBDMgrCmdLineParser cmdLineParser = new KBDMgrCmdLineParser();
            cmdLineParser.Parse(cmdargs);
            _initialView = cmdLineParser.View;
        }

        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            // SourceInitialized is the first point where the HWND exists. Clearing the
            // WS_MAXIMIZEBOX bit removes the maximize button, for example turning style 0x16CF0000
            // into 0x16CE0000.
            var hwnd = new WindowInteropHelper((Window)sender).Handle;
            var value = GetWindowLong(hwnd, GWL_STYLE);
            SetWindowLong(hwnd, GWL_STYLE, value & ~WS_MAXIMIZEBOX);
        }

        /// <summary>
        /// MainForm Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            m_viewModel.Init(this, false, this.Dispatcher);

            BtnClose.Focus();
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Ends the special-key helper that Init started.
        /// </summary>
        private async void MainWindow_Closed(object sender, EventArgs e)
        {
            // The handler is async void, so the window finishes closing without waiting for the
            // monitor to end.
            await KBDManagerDataModel.Instance.EndSpecialKeyMonitor();
        }

        /// <summary>
        /// Tab indices 0 to 3 are fixed per tab. Collapsing a tab hides it but does not shift the
        /// other tabs' indices.
        /// </summary>
        private void InitFinished()
        {
            // activeTabIndex is the tab requested on the command line if that tab is supported.
            // firstActiveTabIndex is the lowest supported tab. For example, with /T, where only
            // tabs 1 and 2 are supported, first becomes 1 and active becomes 2, so tab 2 is
            // selected. If tab 2 were not supported, tab 1 would be selected.
            int activeTabIndex = -1;
            int firstActiveTabIndex = -1;
            if (m_viewModel.KeyboardMpControl)
            {
                if (_initialView == KBDMgrView.FnKeyHiddenFn)
                {
                    activeTabIndex = 0;
                }
                firstActiveTabIndex = 0;
            }
            else
            {
                KeyboardMapTab.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (m_viewModel.UserDefinedKeyControl)
            {
                firstActiveTabIndex = (firstActiveTabIndex == -1) ? 1 : firstActiveTabIndex;
                if (_initialView == KBDMgrView.UserDefinedKey)
                {
                    activeTabIndex = 1;
                }
            }
            else
            {
                UserDefinedKeyTab.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (KBDManagerDataModel.Instance.TopRowFunctionControl)
            {
                firstActiveTabIndex = (firstActiveTabIndex == -1) ? 2 : firstActiveTabIndex;
                if (_initialView == KBDMgrView.KbdTopRow)
                {
                    activeTabIndex = 2;
                }
            }
            else
            {
                TopRowTab.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (KBDManagerDataModel.Instance.FnSwapFunctionControl)
            {
                firstActiveTabIndex = (firstActiveTabIndex == -1) ? 3 : firstActiveTabIndex;
                if (_initialView == KBDMgrView.FnKeyAndCtrlKeySwap)
                {
                    activeTabIndex = 3;
                }
            }
            else
            {
                FnKeyCtrlSwapTab.Visibility = System.Windows.Visibility.Collapsed;
            }
            // activeTabIndex is only set alongside firstActiveTabIndex, so this branch means no
            // tab is supported.
            if (activeTabIndex == -1 && firstActiveTabIndex == -1)
            {
                Close();
            }
            else
            {
                KbdMgrTabControl.SelectedIndex = activeTabIndex != -1 ? activeTabIndex : firstActiveTabIndex;
            }
        }

    }
}
