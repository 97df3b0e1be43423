/*
 * Picks the keyboard map image and the hidden-key description texts from the machine type and
 * layout name held by the shared view model. The view model calls LoadKeyboardMap through
 * LoadKeyboardMapAction whenever the map should be redrawn. Any exception stops the remaining
 * updates and is swallowed, so whatever image and text were set before stay on screen.
 */
using KBDMgr.Properties;
using KBDMgr.ViewModel;
using Evritra.Modern.Contracts.KBDManager;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace KBDMgr.View
{
    public partial class KeyboardMapControl : UserControl
    {
        /// <summary>
        /// Pack URI path into this assembly's resources; the machine type subfolder and the layout
        /// file name are appended to it.
        /// </summary>
        private const string kbdMapImagePathPrefix = "/KBDMgr;component/Assets/KeyboardMap/";
        private KBDManagerViewModel m_viewModel;

        //Initialize the UI Content and Assign the binding datacontext to fill the content.
        public KeyboardMapControl()
        {
            InitializeComponent();
            m_viewModel = KBDManagerViewModel.GetInstance();
            FnKeyHiddenFns_DescText.Text = KBDMgr.Properties.Resources.FnKeyHiddenFns_DescText;
            KbdBacklightRow_DescText.Text = KBDMgr.Properties.Resources.KbdMapHiddenKey_Kbdbacklight_Standered;
            ZoomAppRow_DescText.Text = KBDMgr.Properties.Resources.KbdMapHiddenKey_ZoomApp_Standered;
            DataContext = m_viewModel;

            // The map is only loaded when the view model invokes this action, not in the
            // constructor.
            KBDManagerViewModel.GetInstance().LoadKeyboardMapAction = new Action(() => 
            {
                LoadKeyboardMap();
            });
        }

        //This function loads the keyboard layout base on keyboard type
        private void LoadKeyboardMap()
        {
            try             
            {
                string kbdImagePath = kbdMapImagePathPrefix;
                // Example: machine type "A" and layout "B" give ".../KeyboardMap/A/B.png". An
                // empty type or the name of KBDMachineType.Other gives ".../KeyboardMap/B.png".
                if (!string.IsNullOrEmpty(m_viewModel.KeyboardMachineType)) 
                {
                    if (!m_viewModel.KeyboardMachineType.Equals(KBDMachineType.Other.ToString()))
                    {
                        kbdImagePath = kbdImagePath + m_viewModel.KeyboardMachineType + "/";
                    }
                }

                BitmapImage kbdLayoutImage = new BitmapImage(new Uri((kbdImagePath + m_viewModel.KeyboardLayoutName + ".png"), UriKind.Relative));
                if (kbdLayoutImage != null)
                {
                    keyboardMapImage.Source = kbdLayoutImage;
                }

                // When the flag is false the privacy text is left as it was and is not reset.
                if (m_viewModel.KbdHiddenKeyPrivacyFilterControl) 
                {
                    if (m_viewModel.KeyboardLayoutName.Equals(SupportedKeyboardLayout.Turkish_F.ToString()))
                    {
                        PrivacyGuardRow_DescText.Text = KBDMgr.Properties.Resources.KbdMapHiddenKey_PrivacyGuard_Turkish;
                    }
                    else 
                    {
                        PrivacyGuardRow_DescText.Text = KBDMgr.Properties.Resources.KbdMapHiddenKey_PrivacyGuard_Standerd;
                    }
                }

                if (m_viewModel.KbdHiddenKeyPerfModeControl) 
                {
                    // Belgium and French share one text, Turkish_F has its own, and every other
                    // layout gets the standard text.
                    if (m_viewModel.KeyboardLayoutName.Equals(SupportedKeyboardLayout.Belgium.ToString()) ||
                        m_viewModel.KeyboardLayoutName.Equals(SupportedKeyboardLayout.French.ToString()))
                    {
                        PerformanceModeRow_DescText.Text = KBDMgr.Properties.Resources.KbdMapHiddenKey_PerfMode_Belgium_French;
                    }
                    else if (m_viewModel.KeyboardLayoutName.Equals(SupportedKeyboardLayout.Turkish_F.ToString()))
                    {
                        PerformanceModeRow_DescText.Text = KBDMgr.Properties.Resources.KbdMapHiddenKey_PerfMode_Turkish;
                    }
                    else
                    {
                        PerformanceModeRow_DescText.Text = KBDMgr.Properties.Resources.KbdMapHiddenKey_PerfMode_Standered;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

    }
}
