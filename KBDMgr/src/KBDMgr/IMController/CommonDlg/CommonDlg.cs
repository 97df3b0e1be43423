/*
 * Shows either a WinForms file-open dialog or a WPF application selector, and records what the
 * user picked in a SelectFileInfo. Invoke dispatches on the dialog type and returns the dialog's
 * result. GetSelectedFileInfo then hands out the record built during that same call. WindowWrapper
 * lets a raw window handle act as the owner of a WinForms dialog.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.ComponentModel;
using System.IO;

using KBDMgr.IMController.Agents;
using AppSelDlg;

namespace KBDMgr.IMController.CommonDlg
{
    /// <summary>
    /// Wraps a native window handle in IWin32Window so it can be passed to ShowDialog as the owner.
    /// </summary>
    public class WindowWrapper :
        System.Windows.Forms.IWin32Window
    {

        public WindowWrapper(IntPtr handle)
        {
            _hwnd = handle;
        }
        public IntPtr Handle
        {
            get { return _hwnd; }
        }

        private IntPtr _hwnd;
    }

    /// <summary>
    /// Holds the selection from the most recent Invoke. Call Invoke before GetSelectedFileInfo,
    /// which returns null until a dialog has been shown.
    /// </summary>
    public class DialogInvoker
    {

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr GetForegroundWindow();

        const string FileFilter = "All files (*.*)|*.*";

        SelectFileInfo _selectedFileInfo = null;
        public DialogInvoker()
        {
        }
        /// <summary>
        /// Only CommonFileOpen and AppSelector open a dialog; any other type returns
        /// DialogResult.None without touching the stored selection.
        /// </summary>
        public System.Windows.Forms.DialogResult Invoke(DialogType type)
        {
            System.Windows.Forms.DialogResult retDialogResult = System.Windows.Forms.DialogResult.None;
            if (type == DialogType.CommonFileOpen)
            {
                retDialogResult = InvokeFileOpenDialog();
            }
            else if (type == DialogType.AppSelector)
            {
                retDialogResult = InvokeAppSelectorDialog();
            }

            return retDialogResult;
        }

        public SelectFileInfo GetSelectedFileInfo()
        {
            return _selectedFileInfo;
        }

        private System.Windows.Forms.DialogResult InvokeFileOpenDialog()
        {
            System.Windows.Forms.DialogResult retDialogResult = System.Windows.Forms.DialogResult.None;

            System.Windows.Forms.OpenFileDialog objDlg
                = new System.Windows.Forms.OpenFileDialog();
            objDlg.Filter = FileFilter;
            objDlg.FilterIndex = 2;
            objDlg.RestoreDirectory = true;
            objDlg.Multiselect = false;

            // The foreground window becomes the owner so the dialog stays above it. With no
            // foreground window, the dialog is shown without an owner.
            IntPtr hwnd = GetForegroundWindow();

            if (hwnd != IntPtr.Zero)
            {
                WindowWrapper wrapWindow = new WindowWrapper(hwnd);
                retDialogResult = objDlg.ShowDialog(wrapWindow);
            }
            else
            {
                retDialogResult = objDlg.ShowDialog();

            }

            // The record is replaced on every call, so a cancelled dialog leaves an empty
            // SelectFileInfo rather than the previous selection.
            _selectedFileInfo = new SelectFileInfo();

            if (retDialogResult == System.Windows.Forms.DialogResult.OK)
            {
                FileInfo dlgFileInfo = new FileInfo(objDlg.FileName);
                string displayName = string.Empty;
                BaseUtilityAgent baseUtilAgent = new BaseUtilityAgent();
                // Check if the selected file is an Executable
                // In case of Executable, mark it as Application
                if (baseUtilAgent.IsExecutable(dlgFileInfo.FullName))
                {
                    // FileDescription can be empty, in which case the file name is used; only
                    // executables are marked IsApplication.
                    displayName = FileVersionInfo.GetVersionInfo(dlgFileInfo.FullName).FileDescription;
                    _selectedFileInfo.IsApplication = true;
                    if (String.IsNullOrEmpty(displayName))
                    {
                        displayName = dlgFileInfo.Name;
                    }
                }
                else
                {
                    displayName = dlgFileInfo.Name;
                }

                _selectedFileInfo.DisplayName = displayName;
                _selectedFileInfo.FilePath = dlgFileInfo.FullName;
            }

            // The dialog is disposed after its FileName has been read, as the record above needs
            // it.
            objDlg.Dispose();
            return retDialogResult;
        }

        private System.Windows.Forms.DialogResult InvokeAppSelectorDialog()
        {
            System.Windows.Forms.DialogResult result = System.Windows.Forms.DialogResult.None;

            try
            {
                // Reset before the dialog opens, so a cancel or an exception still leaves an empty
                // record.
                _selectedFileInfo = new SelectFileInfo();
                SelectApplicationDlg appSelDlg = new SelectApplicationDlg();
                appSelDlg.ShowInTaskbar = false;
                appSelDlg.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                // Owned by the WPF main window and centred on it.
                appSelDlg.Owner = System.Windows.Application.Current.MainWindow;
                appSelDlg.ShowDialog();
                // The selector's result is converted to DialogResult by its underlying integer
                // value.
                result = (System.Windows.Forms.DialogResult)appSelDlg.SelectApplicationResult;

                if (appSelDlg.SelectApplicationResult == AppSelectInterface.SelectAppDlgResult.Ok)
                {
                    _selectedFileInfo.DisplayName = appSelDlg.AppDisplayName;
                    _selectedFileInfo.FilePath = appSelDlg.AppPath;
                    _selectedFileInfo.FullName = appSelDlg.FullName;
                    _selectedFileInfo.Type = appSelDlg.SelectedAppType;
                    // IsApplication is set only for desktop-type selections whose path
                    // BaseUtilityAgent reports as executable.
                    if ((_selectedFileInfo.Type == AppType.Desktop) && ((new BaseUtilityAgent()).IsExecutable(_selectedFileInfo.FilePath)))
                    {
                        _selectedFileInfo.IsApplication = true;
                    }

                }
            }
            catch (Exception)
            {

            }

            // If an exception was swallowed, the result is whatever was assigned before it was
            // thrown, often None.
            return result;
        }
    }
}
