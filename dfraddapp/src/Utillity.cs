using dfraddapp;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace KBDMgr
{
    /// <summary>
    /// dfraddapp's part of the class shared with KBDMgr (Utillity.cs there): windows, processes,
    /// store apps, icons and the smart-key rows in the registry.
    /// </summary>
    partial class Utillity
    {
        private const uint PROCESS_QUERY_LIMITED_INFORMATION = 0x1000;
        private const int APPMODEL_ERROR_NO_APPLICATION = 15703;
        private const uint SHGFI_ICON = 0x100;
        private const uint SHGFI_LARGEICON = 0x0;
        private const uint SHGFI_SMALLICON = 0x1;
        private static readonly IntPtr IDI_APPLICATION = new IntPtr(32512);
        private const string ComSurrogateName = "dllhost.exe";
        private const string ComSurrogateSwitch = "/Processid:";
        private const string ManifestName = "AppxManifest.xml";

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("user32.dll")]
        private static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        [DllImport("user32.dll")]
        private static extern IntPtr LoadIcon(IntPtr hInstance, IntPtr lpIconName);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("kernel32.dll")]
        private static extern IntPtr OpenProcess(uint dwDesiredAccess, bool bInheritHandle, int dwProcessId);

        [DllImport("kernel32.dll")]
        private static extern bool CloseHandle(IntPtr hObject);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetApplicationUserModelId(IntPtr hProcess, ref uint applicationUserModelIdLength, StringBuilder applicationUserModelId);

        /// <summary>
        /// Brings forward the main window of the first process of this name that has one.
        /// </summary>
        public static void ActivateApp(string processName)
        {
            try
            {
                Process process = Process.GetProcessesByName(processName).FirstOrDefault(p => p.MainWindowHandle != IntPtr.Zero);
                if (process != null)
                {
                    if (APInvoke.IsIconic(process.MainWindowHandle))
                    {
                        APInvoke.ShowWindow(process.MainWindowHandle, APInvoke.SW_RESTORE);
                    }
                    APInvoke.SetForegroundWindow(process.MainWindowHandle);
                }
            }
            catch (Exception)
            {
            }
        }

        public static bool IsVisible(IntPtr hwnd)
        {
            return IsWindowVisible(hwnd);
        }

        public static bool GetWindowClassName(IntPtr hwnd, ref string name)
        {
            StringBuilder sb = new StringBuilder(256);
            if (GetClassName(hwnd, sb, sb.Capacity) == 0)
            {
                return false;
            }
            name = sb.ToString();
            return true;
        }

        /// <summary>
        /// True for the COM surrogate, the process that hosts a COM class's InProcServer32 file.
        /// </summary>
        public static bool IsCOMServer(string path)
        {
            return string.Equals(Path.GetFileName(path), ComSurrogateName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The InProcServer32 file of the COM class that a surrogate process hosts, named by the
        /// /Processid:{CLSID} switch of its command line; null when there is none.
        /// </summary>
        public static string GetCOMServerImage(int processId)
        {
            string commandLine = null;
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT CommandLine FROM Win32_Process WHERE ProcessId = " + processId))
            {
                foreach (ManagementBaseObject process in searcher.Get())
                {
                    commandLine = process["CommandLine"] as string;
                }
            }
            int start = (commandLine == null) ? -1 : commandLine.IndexOf(ComSurrogateSwitch, StringComparison.OrdinalIgnoreCase);
            if (start < 0)
            {
                return null;
            }
            string clsid = commandLine.Substring(start + ComSurrogateSwitch.Length).Trim().Split(' ')[0];
            string image = null;
            if (ReadRegistry(RegistryRoot.HKCR, string.Format(RegPath.comserverregpath, clsid).TrimStart('\\'), RegPath.comserverpathname, ref image))
            {
                return Environment.ExpandEnvironmentVariables(image);
            }
            return null;
        }

        /// <summary>
        /// False for a process that is not a packaged (store) app.
        /// </summary>
        public static bool GetAppUserModelId(int processId, ref string id)
        {
            IntPtr process = OpenProcess(PROCESS_QUERY_LIMITED_INFORMATION, false, processId);
            if (process == IntPtr.Zero)
            {
                return false;
            }
            try
            {
                uint length = 0;
                if (GetApplicationUserModelId(process, ref length, null) == APPMODEL_ERROR_NO_APPLICATION)
                {
                    return false;
                }
                StringBuilder sb = new StringBuilder((int)length);
                if (GetApplicationUserModelId(process, ref length, sb) != 0)
                {
                    return false;
                }
                id = sb.ToString();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                CloseHandle(process);
            }
        }

        /// <summary>
        /// The PackageRootFolder of the package whose application has this AppUserModelId, from
        /// the AppModel repository under root.
        /// </summary>
        public static bool GetInstalledDirectory(RegistryRoot root, string appUserModelId, ref string dir)
        {
            string packagePath = null;
            if (FindRepositoryApp(root, appUserModelId, ref packagePath) == null)
            {
                return false;
            }
            return ReadRegistry(root, packagePath, RegPath.metroinstalledpathname, ref dir);
        }

        /// <summary>
        /// The BackgroundColor stored for this application in the AppModel repository; null when
        /// there is none.
        /// </summary>
        public static string GetBackColorFromRegistry(RegistryRoot root, string appUserModelId)
        {
            string packagePath = null;
            string appPath = FindRepositoryApp(root, appUserModelId, ref packagePath);
            string color = null;
            if (appPath != null)
            {
                ReadRegistry(root, appPath, RegPath.metrobackgroundcolorname, ref color);
            }
            return color;
        }

        /// <summary>
        /// The path under root of the repository key of the application with this AppUserModelId
        /// (a subkey of its package's key, whose path comes back in packagePath); null when none.
        /// </summary>
        private static string FindRepositoryApp(RegistryRoot root, string appUserModelId, ref string packagePath)
        {
            List<string> packages = new List<string>();
            if (!GetSubKeyList(root, Setting.Row, RegPath.metroapprepositorypath, ref packages))
            {
                return null;
            }
            foreach (string package in packages)
            {
                string path = RegPath.metroapprepositorypath + package;
                List<string> apps = new List<string>();
                GetSubKeyList(root, Setting.Row, path, ref apps);
                foreach (string app in apps)
                {
                    string id = null;
                    if (ReadRegistry(root, path + "\\" + app, RegPath.metroappusermodelidname, ref id) &&
                        string.Equals(id, appUserModelId, StringComparison.OrdinalIgnoreCase))
                    {
                        packagePath = path;
                        return path + "\\" + app;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The logo of the package's application, from the VisualElements of its AppxManifest.xml,
        /// as an absolute path. A logo stored only in scaled forms (Logo.scale-100.png) gives the
        /// first of them. Null when the manifest names none.
        /// </summary>
        public static string GetIconPathFromManifest(string dir)
        {
            XElement visual = GetManifestVisualElements(dir);
            XAttribute logo = (visual == null) ? null :
                (visual.Attribute("Square150x150Logo") ?? visual.Attribute("Logo") ?? visual.Attribute("Square44x44Logo"));
            if (logo == null)
            {
                return null;
            }
            string path = Path.Combine(dir, logo.Value);
            if (!File.Exists(path) && Directory.Exists(Path.GetDirectoryName(path)))
            {
                string scaled = Directory.GetFiles(Path.GetDirectoryName(path),
                    Path.GetFileNameWithoutExtension(path) + ".*" + Path.GetExtension(path)).OrderBy(f => f).FirstOrDefault();
                path = scaled ?? path;
            }
            return path;
        }

        /// <summary>
        /// The BackgroundColor of the package's application from its AppxManifest.xml; null when
        /// there is none.
        /// </summary>
        public static string GetBackColorFromManifest(string dir)
        {
            XElement visual = GetManifestVisualElements(dir);
            XAttribute color = (visual == null) ? null : visual.Attribute("BackgroundColor");
            return (color == null) ? null : color.Value;
        }

        private static XElement GetManifestVisualElements(string dir)
        {
            try
            {
                return XDocument.Load(Path.Combine(dir, ManifestName)).Descendants()
                    .FirstOrDefault(e => e.Name.LocalName == "VisualElements");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The shell's icon for the file; null when it has none.
        /// </summary>
        public static BitmapImage GetFileIcon(string path, IconSize size)
        {
            SHFILEINFO info = new SHFILEINFO();
            uint flags = SHGFI_ICON | (size == IconSize.Large ? SHGFI_LARGEICON : SHGFI_SMALLICON);
            if (SHGetFileInfo(path, 0, ref info, (uint)Marshal.SizeOf(info), flags) == IntPtr.Zero || info.hIcon == IntPtr.Zero)
            {
                return null;
            }
            try
            {
                return ToBitmapImage(info.hIcon);
            }
            finally
            {
                DestroyIcon(info.hIcon);
            }
        }

        /// <summary>
        /// The icon named by iconName in the module hInstance; both zero give Windows' generic
        /// application icon.
        /// </summary>
        public static BitmapImage GetAppIcon(IntPtr hInstance, IntPtr iconName)
        {
            IntPtr icon = LoadIcon(hInstance, (hInstance == IntPtr.Zero && iconName == IntPtr.Zero) ? IDI_APPLICATION : iconName);
            return (icon == IntPtr.Zero) ? null : ToBitmapImage(icon);
        }

        private static BitmapImage ToBitmapImage(IntPtr hIcon)
        {
            using (Bitmap bitmap = Icon.FromHandle(hIcon).ToBitmap())
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                image.Freeze();
                return image;
            }
        }

        /// <summary>
        /// The registry key (HKCU) that holds a row's apps, one subkey an app.
        /// </summary>
        public static string GetAppRegistryPath(RowType row)
        {
            switch (row)
            {
                case RowType.Home:
                    return RegPath.rowhomeapppath;
                case RowType.Function:
                    return RegPath.rowfunctionapppath;
                case RowType.WebBrowser:
                    return RegPath.rowwebbrowserapppath;
                case RowType.WebConference:
                    return RegPath.rowwebconferenceapppath;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The names of the subkeys of path; false when the key is missing.
        /// </summary>
        public static bool GetSubKeyList(RegistryRoot root, Setting setting, string path, ref List<string> list)
        {
            try
            {
                using (RegistryKey key = GetRootKey(root).OpenSubKey(path))
                {
                    if (key == null)
                    {
                        return false;
                    }
                    list = key.GetSubKeyNames().ToList();
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A value as text (null name: the key's default value); false when the key or value is
        /// missing, and value is then left as passed in.
        /// </summary>
        public static bool ReadRegistry(RegistryRoot root, string path, string name, ref string value)
        {
            try
            {
                using (RegistryKey key = GetRootKey(root).OpenSubKey(path))
                {
                    object read = (key == null) ? null : key.GetValue(name);
                    if (read == null)
                    {
                        return false;
                    }
                    value = Convert.ToString(read);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static RegistryKey GetRootKey(RegistryRoot root)
        {
            switch (root)
            {
                case RegistryRoot.HKLM:
                    return Registry.LocalMachine;
                case RegistryRoot.HKCR:
                    return Registry.ClassesRoot;
                default:
                    return Registry.CurrentUser;
            }
        }
    }
}
