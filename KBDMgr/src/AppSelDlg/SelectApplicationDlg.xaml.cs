using AppSelDlg.Model;
using KBDMgr.IMController.Agents;
using System.Windows;

namespace AppSelDlg
{
    /// <summary>
    /// Lists the programs that DesktopAppSelectorModel loaded and returns the one chosen. Closing
    /// it any other way than OK leaves SelectApplicationResult at Cancel.
    /// </summary>
    public partial class SelectApplicationDlg : Window
    {
        private AppSelectInterface.SelectAppDlgResult m_result = AppSelectInterface.SelectAppDlgResult.Cancel;
        private string m_appDisplayName;
        private string m_appPath;

        public SelectApplicationDlg()
        {
            InitializeComponent();
            Title = KBDMgr.Properties.Resources.Uid_AppSelector_SelectApp_Label;
            AppList.ItemsSource = DesktopAppSelectorModel.Instance.Apps;
        }

        public AppSelectInterface.SelectAppDlgResult SelectApplicationResult
        {
            get { return m_result; }
        }

        public string AppDisplayName
        {
            get { return m_appDisplayName; }
        }

        public string AppPath
        {
            get { return m_appPath; }
        }

        /// <summary>
        /// A desktop program is known by its path.
        /// </summary>
        public string FullName
        {
            get { return m_appPath; }
        }

        public AppType SelectedAppType
        {
            get { return AppType.Desktop; }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DesktopAppInfo app = AppList.SelectedItem as DesktopAppInfo;
            if (app == null)
            {
                return;
            }
            m_appDisplayName = app.DisplayName;
            m_appPath = app.AppPath;
            m_result = AppSelectInterface.SelectAppDlgResult.Ok;
            Close();
        }
    }
}
