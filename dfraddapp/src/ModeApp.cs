/*
 * Builds and describes entries for applications that can be listed with a delete button, each
 * holding a name, executable path, window title, icon, icon background brush and delete-button
 * image. One CreateModeApps overload scans running processes that have a titled, visible main
 * window. It tells CoreWindow-class windows apart from desktop windows, resolves a display name
 * and icon for each, and drops this program, the configuration app and duplicate names. The other
 * overload rebuilds entries from HKCU registry subkeys for a row type, filling only name, path and
 * title. DeleteImg stays null until SetModeAppImages is called, because the constructor does not
 * set it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using dfraddapp.Properties;
using KBDMgr;

namespace dfraddapp
{
    /// <summary>
    /// ModeApp
    /// </summary>
    public class ModeApp : INotifyPropertyChanged
    {
        /// <summary>
        /// Process name of the configuration app
        /// </summary>
        private const string dfrcfgappname = "dfrcfg";
        /// <summary>
        /// Metro app Window Class Name
        /// </summary>
        private const string metroclassname = "Windows.UI.Core.CoreWindow";

        /// <summary>
        /// An application's icon.
        /// </summary>
        private BitmapImage appicon;
        /// <summary>
        /// An application's name.
        /// </summary>
        private string appname;
        /// <summary>
        /// An application's path.
        /// </summary>
        private string apppath;
        /// <summary>
        /// An application's title
        /// </summary>
        private string apptitle;
        /// <summary>
        /// An application's icon backgourd color
        /// </summary>
        private SolidColorBrush appiconbackcolor;
        /// <summary>
        /// property changed event handler
        /// </summary>
        private PropertyChangedEventHandler propchg;
        /// <summary>
        /// An image of the delete icon
        /// </summary>
        private BitmapImage deleteimg;

        /// <summary>
        /// App icon
        /// </summary>
        public BitmapImage AppIcon
        {
            get { return appicon; }
            set { appicon = value; }
        } //AppIcon

        /// <summary>
        /// App name
        /// </summary>
        public string AppName
        {
            get { return appname; }
            set { appname = value; }
        } // AppName

        /// <summary>
        /// App path
        /// </summary>
        public string AppPath
        {
            get { return apppath; }
            set { apppath = value; }
        } //AppPath

        /// <summary>
        /// App title
        /// </summary>
        public string AppTitle
        {
            get { return apptitle; }
            set { apptitle = value; }
        } //AppTitle

        /// <summary>
        /// App icon back color
        /// </summary>
        public SolidColorBrush AppBackColor
        {
            get { return appiconbackcolor; }
            set { appiconbackcolor = value; }
        } //AppBackColor

        /// <summary>
        ///ButtonAccessName
        /// </summary>
        public string ButtonAccessName
        {
            // Builds the accessible name of the delete button from the app name: "Notepad" gives
            // "Delete Notepad", and a null name gives "Delete ".
            get { return String.Format("Delete {0}", appname); }
        } //ButtonAccessName

        /// <summary>
        ///AppDeleteName
        /// </summary>
        public string AppDeleteName
        {
            get { return dfraddapp.Properties.Resources.strdelete; }
        } // AppDeleteName

        #region PropertyChanged Event Handler

        /// <summary>
        /// property changed event handler.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // A lock-free add: read the current delegate, combine it with the new handler, and
                // publish the result with CompareExchange only if the field still holds what was
                // read. If another thread changed the field in between, the loop retries with the
                // newer value, so no concurrent subscription is lost.
                PropertyChangedEventHandler prevHandler, newHandler, compareHandlers;
                prevHandler = propchg;
                do
                {
                    compareHandlers = prevHandler;
                    newHandler = (PropertyChangedEventHandler)Delegate.Combine(compareHandlers, value);
                    prevHandler = System.Threading.Interlocked.CompareExchange(ref propchg, newHandler, compareHandlers);
                }
                while (prevHandler != compareHandlers);
            }
            remove
            {
                // Mirrors the add accessor with Delegate.Remove. Removing a handler that was never
                // added leaves the list unchanged, and removing the last one stores null.
                PropertyChangedEventHandler prevHandler, newHandler, compareHandlers;
                prevHandler = propchg;
                do
                {
                    compareHandlers = prevHandler;
                    newHandler = (PropertyChangedEventHandler)Delegate.Remove(compareHandlers, value);
                    prevHandler = System.Threading.Interlocked.CompareExchange(ref propchg, newHandler, compareHandlers);
                }
                while (prevHandler != compareHandlers);
            }
        } // event PropertyChanged

        #endregion

        /// <summary>
        /// Image of DeleteImg
        /// </summary>
        public BitmapImage DeleteImg
        {
            get { return deleteimg; }
            set
            {
                deleteimg = value;

                // Only this setter raises PropertyChanged. The other property setters just store
                // their value.
                if (propchg != null)
                    propchg(this, new PropertyChangedEventArgs("DeleteImg"));
            }
        } //DeleteImg

        /// <summary>
        /// Return a app's name as the string of the app instance
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns null for an entry whose AppName was never set.
            return AppName;
        } //ToString

        /// <summary>
        /// Constructor
        /// </summary>
		public ModeApp()
        {
            apptitle = null;
            apppath = null;
            appname = null;
            appicon = null;
            // "#00FFFFFF" has alpha 00, so the default icon background is fully transparent until
            // a CoreWindow app supplies its own color.
            appiconbackcolor = (SolidColorBrush)(new BrushConverter().ConvertFrom("#00FFFFFF"));
        }//ModeApp

        /// <summary>
        /// Set application images
        /// </summary>
        public void SetModeAppImages()
        {
            if (SystemParameters.HighContrast)
            {
                // Color.ToString yields "#AARRGGBB", so this matches an opaque black control
                // color. That is a high-contrast theme with a dark background, which gets the
                // white icon; every other high-contrast theme gets the black one.
                if (SystemColors.ControlColor.ToString() == "#FF000000")
                {
                    //HC1 World
                    DeleteImg = new BitmapImage(new Uri("/dfraddapp;component/Assets/delete_icon_HC_white.png", UriKind.Relative));
                }
                else
                {
                    //other HC World
                    DeleteImg = new BitmapImage(new Uri("/dfraddapp;component/Assets/delete_icon_HC_black.png", UriKind.Relative));
                }
            }
            else
            {
                //normal World
                DeleteImg = new BitmapImage(new Uri("/dfraddapp;component/Assets/delete_icon.png", UriKind.Relative));
            } //if
        } //SetModeAppImages

        /// <summary>
        /// Get unknown metro app icon
        /// </summary>
        /// <returns>unknown metro app icon</returns>
        public static BitmapImage GetUnknownMetroAppIcon()
        {
            // Chooses the placeholder icon for CoreWindow apps whose own icon can't be resolved,
            // using the same high-contrast test as SetModeAppImages. Because it is static and
            // checks the theme on every call, it reflects the theme at call time.
            BitmapImage retimg = null;

            if (SystemParameters.HighContrast)
            {
                if (SystemColors.ControlColor.ToString() == "#FF000000")
                {
                    retimg = new BitmapImage(new Uri("/dfraddapp;component/Assets/Unknow_metro_app_large_HiC_white.png", UriKind.Relative));
                }
                else
                {
                    retimg = new BitmapImage(new Uri("/dfraddapp;component/Assets/Unknow_metro_app_large_HiC_black.png", UriKind.Relative));
                }
            }
            else
            {
                retimg = new BitmapImage(new Uri("/dfraddapp;component/Assets/Unknow_metro_app_large.png", UriKind.Relative));
            }

            return retimg;
        } //GetUnknownMetroAppIcon

        /// <summary>
        /// Get metro app information
        /// </summary>
        /// <param name="processId">process id</param>
        /// <param name="iconpath">icon path</param>
        /// <param name="backcolor">background color</param>
        /// <returns>ture: get metro app information, false: other</returns>
		private static bool GetMetroAppInfo(int processId, ref string iconpath, ref string backcolor)
        {
            // Resolves icon path and background color for a CoreWindow process. It goes from
            // process id to app user model id, then to install directory, then to the manifest and
            // registry. The ref outputs are left untouched whenever it returns false.
            string appusermodelid = null;

            // Fails both when the lookup itself fails and, in the next check, when it succeeds but
            // yields no id.
            if (false == Utillity.GetAppUserModelId(processId, ref appusermodelid))
            {
                //no app user model id through this process id.
                return false;
            } //if

            if (String.IsNullOrEmpty(appusermodelid))
            {
                //app user model id does not existed
                return false;
            } //if

            string installeddir = null;
            bool retboo = false;

            // The install directory is looked up in HKCU first. HKLM is consulted only when the
            // HKCU lookup reports failure.
            retboo = Utillity.GetInstalledDirectory(RegistryRoot.HKCU, appusermodelid, ref installeddir);

            if (false == retboo)
            {
                retboo = Utillity.GetInstalledDirectory(RegistryRoot.HKLM, appusermodelid, ref installeddir);
            }

            // A successful lookup that returns an empty directory still counts as failure, since
            // the manifest path below needs a directory.
            retboo = retboo && !String.IsNullOrEmpty(installeddir);

            if (true == retboo)
            {
                iconpath = Utillity.GetIconPathFromManifest(installeddir);

                // Background color lookup order is HKCU registry, then HKLM registry, then the
                // manifest. Each later source is used only when the previous one gave null or
                // empty. The method still returns true when all three are empty, leaving backcolor
                // empty.
                backcolor = Utillity.GetBackColorFromRegistry(RegistryRoot.HKCU, appusermodelid);

                if (String.IsNullOrEmpty(backcolor))
                {
                    backcolor = Utillity.GetBackColorFromRegistry(RegistryRoot.HKLM, appusermodelid);
                }

                if (String.IsNullOrEmpty(backcolor))
                {
                    backcolor = Utillity.GetBackColorFromManifest(installeddir);
                }
            }//if (true == retboo)

            return retboo;
        } //GetMetroAppInfo

        /// <summary>
        /// Create ModeApps
        /// </summary>
        /// <returns>ModeApps</returns>
        public static ObservableCollection<ModeApp> CreateModeApps()
        {
            // Only processes with a non-empty main window title and a visible main window are
            // considered.
            ObservableCollection<ModeApp> modeapps = new ObservableCollection<ModeApp>();
            Process[] processlist = Process.GetProcesses();
            ModeApp app;

            foreach (Process process in processlist)
            {
			    if (!String.IsNullOrEmpty(process.MainWindowTitle))
			    {
				    if (true == Utillity.IsVisible(process.MainWindowHandle))
				    {
					    app = new ModeApp();
					    // Any exception while inspecting a process abandons that process only, and
					    // the scan continues with the next one. For example, this happens when its
					    // MainModule can't be read or an icon URI can't be built.
					    try
					    {
						    // we have a wnidow handle, so try and get an image.
						    app.AppPath = process.MainModule.FileName;

                            bool retboo = false;
                            string filedescription = null;
                            bool iscomserver = Utillity.IsCOMServer(app.AppPath);
                            string classname = null;

                            // After these three steps retboo is true only when the window class
                            // name was read, is non-empty, and equals "Windows.UI.Core.CoreWindow"
                            // ignoring case. From here on it marks a CoreWindow app.
                            retboo = Utillity.GetWindowClassName(process.MainWindowHandle, ref classname);

                            retboo = retboo && !String.IsNullOrEmpty(classname);
                            retboo = retboo && (0 == String.Compare(classname, metroclassname, true, CultureInfo.InvariantCulture));
                            
						    // CoreWindow apps, and executables with no file description, are named
						    // by their window title. Only this branch sets AppTitle; the other two
						    // leave it null.
						    if (retboo || process.MainModule.FileVersionInfo.FileDescription == null)
						    {
							    app.AppName = process.MainWindowTitle;
							    app.AppTitle = process.MainWindowTitle;
						    }
                            else if (iscomserver)
						    {
                                // For a COM server host the name comes from the version info of
                                // the image path returned for the process id, not from the host
                                // executable.
                                filedescription = Utillity.GetCOMServerImage(process.Id);

                                FileVersionInfo comversion = FileVersionInfo.GetVersionInfo(filedescription);

                                app.AppName = comversion.FileDescription; 
						    }
						    else
						    {
							    app.AppName = process.MainModule.FileVersionInfo.FileDescription;
						    }//if

                            if (retboo)
                            {
                                BitmapImage metroappicon = null;
                                string metroappbackcolor = null;
                                string metroappiconpath = null;

                                bool boo = GetMetroAppInfo(process.Id, ref metroappiconpath, ref metroappbackcolor);
                                if (boo)
                                {
                                    // The icon path must be absolute, otherwise the Uri
                                    // constructor throws and the outer catch skips the process.
                                    metroappicon = new BitmapImage(new Uri(metroappiconpath, UriKind.Absolute));

                                    if (false == String.IsNullOrEmpty(metroappbackcolor))
                                    {
                                        // BrushConverter accepts strings such as "#FF336699" or
                                        // named colors; anything it cannot parse throws and the
                                        // process is skipped.
                                        app.AppBackColor = (SolidColorBrush)(new BrushConverter().ConvertFrom(metroappbackcolor));
                                    } //if
                                } //if

                                // The placeholder is used whenever GetMetroAppInfo failed, so
                                // metroappicon stayed null.
                                if (null != metroappicon)
                                {
                                    app.AppIcon = metroappicon;
                                }
                                else
                                {
                                    app.AppIcon = GetUnknownMetroAppIcon();
                                } //if
                            }
                            else
                            {
                                // Desktop apps take the large icon of their executable. GetAppIcon
                                // with two zero handles supplies the fallback when that yields
                                // null.
                                BitmapImage tmpicon = Utillity.GetFileIcon(app.AppPath, IconSize.Large);

                                if (null != tmpicon)
                                {
                                    app.AppIcon = tmpicon;
                                }
                                else
                                {
                                    app.AppIcon = Utillity.GetAppIcon(IntPtr.Zero, IntPtr.Zero);
                                } //if
                            }//if

                            retboo = false;
                            Process currentProcess = null;

                            // An entry is kept only if it has a name or a path, is not this
                            // program's own executable, and is not named "dfrcfg" ignoring case.
                            retboo = !String.IsNullOrEmpty(app.AppName) || !String.IsNullOrEmpty(app.AppPath);
                            // currentProcess is assigned inside the && chain, so the next line can
                            // use it. If the first condition fails, short-circuiting skips both
                            // lines and currentProcess is never dereferenced.
                            retboo = retboo && (null != (currentProcess = Process.GetCurrentProcess()));
                            retboo = retboo && (app.AppPath != currentProcess.MainModule.FileName);
                            retboo = retboo && !(0 == String.Compare(app.AppName, dfrcfgappname, true, CultureInfo.InvariantCulture));

                            // Duplicates are detected by exact, case-sensitive AppName only, so
                            // the first process with a given name wins. Two windows of one
                            // executable with the same file description give one entry.
                            foreach (ModeApp ma in modeapps)
						    {
							    if (ma.AppName == app.AppName)
							    {
                                    retboo = false;
                                    break;
							    }//if      
						    }//for

                            if (retboo)
                            {
                                modeapps.Add(app);
                            } //if
					    }
					    catch(Exception)
					    {
					    }// END: try
				    }// END: if( Utillity.IsVisible(process.MainWindowHandle) == true)
			    }// END: if( !String.IsNullOrEmpty(process.MainWindowTitle) == true)
            }// END: foreach( Process process in processlist)

            return modeapps;

        } //CreateModeApps

        /// <summary>
        /// Create resitered ModeApps
        /// </summary>
        /// <param name="rowtype">row type</param>
        /// <returns>resitered ModeApps</returns>
        public static ObservableCollection<ModeApp> CreateModeApps(RowType rowtype)
        {
            ObservableCollection<ModeApp> modeapps = new ObservableCollection<ModeApp>();
            List<string> keylist = new List<string>();
            // Every entry comes from HKCU subkeys under the path returned for this row type. If
            // the subkey list can't be read, an empty collection is returned.
            string subkeypath = Utillity.GetAppRegistryPath(rowtype);

            if (Utillity.GetSubKeyList(RegistryRoot.HKCU, Setting.Row, subkeypath, ref keylist))
            {
                foreach (string s in keylist)
                {
                    ModeApp modeapp = new ModeApp();
                    // The subkey name itself is the AppName. No icon is loaded here, and the
                    // background stays transparent.
                    modeapp.AppName = s;

                    string appsubkeypath = subkeypath + "\\" + s;
                    
                    //AppPath
                    string appath = null;
                    // Path and window title are optional values under each subkey. If a read fails
                    // the property stays null, and the entry is still added.
                    if (Utillity.ReadRegistry(RegistryRoot.HKCU, appsubkeypath, RegPath.apppathname, ref appath))
                    {
                        modeapp.AppPath = appath;
                    } //if
                    
                    //WindowTitle
                    string winTitle = null;
                    if (Utillity.ReadRegistry(RegistryRoot.HKCU, appsubkeypath, RegPath.appwndtitle, ref winTitle))
                    {
                        modeapp.AppTitle = winTitle;
                    } //if

                    modeapps.Add(modeapp);
                } //foreach
            } //if

            return modeapps;
        } //CreateModeApps

    }// end: ModeApp
} //namespace dfraddapp
