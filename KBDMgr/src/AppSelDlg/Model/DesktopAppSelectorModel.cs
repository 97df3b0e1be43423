using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace AppSelDlg.Model
{
    /// <summary>
    /// One installed desktop program as the app selector lists it.
    /// </summary>
    public class DesktopAppInfo
    {
        public string DisplayName { get; set; }

        public string AppPath { get; set; }
    }

    /// <summary>
    /// The installed desktop programs, read from the App Paths keys of HKLM and HKCU, where the
    /// default value of each program's subkey is its path.
    /// </summary>
    public class DesktopAppSelectorModel
    {
        private const string AppPathsRegistryNode = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths";

        private static DesktopAppSelectorModel m_instance;

        private List<DesktopAppInfo> m_apps = new List<DesktopAppInfo>();

        public static DesktopAppSelectorModel Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new DesktopAppSelectorModel();
                }
                return m_instance;
            }
        }

        /// <summary>
        /// Sorted by display name; empty until LoadApps runs.
        /// </summary>
        public List<DesktopAppInfo> Apps
        {
            get { return m_apps; }
        }

        /// <summary>
        /// Rebuilds Apps. A program whose file is missing, or whose path is already listed, is
        /// skipped. Each is named by its file description, else by its file name.
        /// </summary>
        public void LoadApps()
        {
            List<DesktopAppInfo> apps = new List<DesktopAppInfo>();
            foreach (RegistryKey root in new RegistryKey[] { Registry.LocalMachine, Registry.CurrentUser })
            {
                using (RegistryKey appPaths = root.OpenSubKey(AppPathsRegistryNode))
                {
                    if (appPaths == null)
                    {
                        continue;
                    }
                    foreach (string name in appPaths.GetSubKeyNames())
                    {
                        string path = null;
                        using (RegistryKey app = appPaths.OpenSubKey(name))
                        {
                            path = (app == null) ? null : app.GetValue(string.Empty) as string;
                        }
                        if (string.IsNullOrEmpty(path))
                        {
                            continue;
                        }
                        path = Environment.ExpandEnvironmentVariables(path.Trim().Trim('"'));
                        if (File.Exists(path) && !apps.Any(i => string.Equals(i.AppPath, path, StringComparison.OrdinalIgnoreCase)))
                        {
                            apps.Add(new DesktopAppInfo() { DisplayName = GetDisplayName(path), AppPath = path });
                        }
                    }
                }
            }
            m_apps = apps.OrderBy(i => i.DisplayName, StringComparer.CurrentCultureIgnoreCase).ToList();
        }

        private static string GetDisplayName(string path)
        {
            string description = null;
            try
            {
                description = FileVersionInfo.GetVersionInfo(path).FileDescription;
            }
            catch (Exception)
            {
            }
            return string.IsNullOrWhiteSpace(description) ? Path.GetFileName(path) : description.Trim();
        }
    }
}
