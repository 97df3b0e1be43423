using KBDMgr.Properties;
using KBDMgr.ViewModel;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace KBDMgr.View
{
    /// <summary>
    /// Interaction logic for ContentDialog.xaml
    /// </summary>
    public partial class ContentDialog : Window
    {
        // Window style constants used to adjust the title bar buttons.
        private const int GWL_STYLE = -16;              //hex constant for style changing
        /// <summary>
        /// These are window style bits read and written through GWL_STYLE; clearing one removes
        /// that title-bar element.
        /// </summary>
        private const int WS_MAXIMIZEBOX = 0x10000;     //hex constant for maximize button
        private const int WS_MINIMIZEBOX = 0x20000;     //hex constant for minimize button
        private const int WS_SYSMENU = 0x00080000;      //hex constant for close button

        // Imports are needed to make the style changing above work
        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        /// <summary>
        /// SetWindowLong and GetWindowLong work on 32-bit values, which is enough for the style
        /// bits changed here.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        private ContentDialogType _type;
        private Button secondryButton;
        private bool bAfterLoaded = false;

        //Initialize the dialog content and set the view model as data context
        public ContentDialog(ContentDialogType type, string message, string primaryBtnTitle, string seconderyBtnTitle, string title = null)
        {
            InitializeComponent();
            // Both buttons start enabled; the dialog has no close button, so one of them is the
            // only way to dismiss it.
            SeconderyButton.IsEnabled = true;
            PrimaryButton.IsEnabled = true;

            _type = type;
            DataContext = KBDManagerViewModel.GetInstance();
            this.Loaded += ContentDialog_Loaded;
            if (string.IsNullOrEmpty(title))
            {
                // An empty title is replaced by a single space, so the title bar never shows a
                // blank default.
                Title = " ";
            }
            else
            {
                Title = title;
            }
            
            SeconderyButton.Content = seconderyBtnTitle;
            PrimaryButton.Content = primaryBtnTitle;
            TopRow_RebootDialogDescText.Text = message;

            // Remove the maximize button once the window handle exists.
            SourceInitialized += Window_SourceInitialized;

            //Use to close the Dailog from where we are calling this method
            KBDManagerViewModel.GetInstance().HideContentDialogAction = new Action(() => 
            {
                // Each new dialog replaces this shared action, so it always closes the dialog
                // opened last.
                Close();
                return;
            });
        }

        //focused to secondery button then apply the changes
        private void ContentDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // In the swap confirmation, keyboard focus starts on the secondary button, so Enter
            // triggers that button and not the primary one.
            if (_type == ContentDialogType.SwapFnCtrlConfirmDialog)
            {
                SeconderyButton.Focus();
            }

            // Remove the system menu (close button) from the title bar.
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            // Clearing WS_SYSMENU removes the close button and system menu, so the user must
            // answer through the dialog buttons.
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);
        }

        //To remove the maximized option of the window for the content dialog and other minor UI Changes.
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            var window = (Window)sender;
            var hwnd = new WindowInteropHelper(window).Handle;
            var value = GetWindowLong(hwnd, GWL_STYLE);
            // This runs in SourceInitialized, the first point at which the window handle exists,
            // so the style change applies before the window is shown.
            SetWindowLong(hwnd, GWL_STYLE, value & ~WS_MAXIMIZEBOX);  // Disables Maximize Button
            if (_type == ContentDialogType.SwapFnCtrlConfirmDialog)
            {
                // Focus is also set in Loaded, because focus set here may not stay once the window
                // is shown.
                SeconderyButton.Focus();
            }
        }
    }
}
