using KBDMgr.Properties;
using KBDMgr.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace KBDMgr.View
{
    /// <summary>
    /// Fn And Ctrl Swap UI control
    /// </summary>
    public partial class FnCtrlSwapControl : UserControl
    {
        //Initialize the UI Content and Assign the binding datacontext to fill the content.
        public FnCtrlSwapControl()
        {
            // Text comes from Resources at run time, so the XAML leaves these elements empty and
            // the shown strings follow the current UI culture.
            InitializeComponent();
            FnCtrlSwap_Desc1.Text = KBDMgr.Properties.Resources.FnCtrlSwap_Desc1;
            FnCtrlSwap_Desc2.Text = KBDMgr.Properties.Resources.FnCtrlSwap_Desc2;
            FnCtrlSwap_SwapFnTitle.Text = KBDMgr.Properties.Resources.FnCtrlSwap_SwapFnTitle;
            FnCtrlSwap_SwapFn_On.Content = KBDMgr.Properties.Resources.FnCtrlSwap_SwapFn_On;
            FnCtrlSwap_SwapFn_Off.Content = KBDMgr.Properties.Resources.FnCtrlSwap_SwapFn_Off;
            //KBDManagerViewModel is singleton we instantiate this and pass data context
            DataContext = KBDManagerViewModel.GetInstance();
        }
    }
}
