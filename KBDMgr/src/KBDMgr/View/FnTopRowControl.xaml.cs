/*
 * Fills the top-row settings panel with localized text and keeps two mutually exclusive buttons
 * (hot keys vs. F1-F12) in step with the shared KBDManagerViewModel. The constructor sets the text
 * and hands the view model actions it can call later to refresh the buttons, disable them, clear
 * the option radios or show a "not available" state. The button styles are looked up only in the
 * Loaded handler, so any style change made before the control loads applies null styles. Clicking
 * a button updates the styles first and then writes FnLockEnableButton (0 for hot keys, 1 for
 * F1-F12), which ModifyFnLockUI reads back.
 */
using KBDMgr.Properties;
using KBDMgr.ViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace KBDMgr.View
{
    public partial class FnTopRowControl : UserControl
    {
        /// <summary>
        /// Null until FnTopRowControl_Loaded looks them up; DisableFnLockUI checks HotkeyOffStyle
        /// as the sign that all four are ready.
        /// </summary>
        Style HotkeyOffStyle = null;
        Style HotkeyOnStyle = null;
        Style F1F12OffStyle = null;
        Style F1F12OnStyle = null;

        //Initialize the UI Content and Assign the binding datacontext to fill the content.
        public FnTopRowControl()
        {
            InitializeComponent();
            TopRow_FnLock_Desc.Text = KBDMgr.Properties.Resources.TopRow_FnLock_Desc;
            TopRow_FnLock_HotKeys.Text = KBDMgr.Properties.Resources.TopRow_Primary_SpecialFn;
            TopRow_FnLock_F1F12.Text = KBDMgr.Properties.Resources.TopRow_Primary_F1F12;
            TopRow_FnLock_HotKeys_Desc.Text = KBDMgr.Properties.Resources.TopRow_FnLock_HotKeys_Desc;
            TopRow_Primary_Desc1.Text = KBDMgr.Properties.Resources.TopRow_Primary_Desc1;
            TopRow_Primary_Desc2.Text = KBDMgr.Properties.Resources.TopRow_Primary_Desc2;
            TopRow_Primary_F1F12OptionDesc.Text = KBDMgr.Properties.Resources.TopRow_Primary_F1F12OptionDesc;
            TopRow_Primary_SpecialFnOptionDesc.Text = KBDMgr.Properties.Resources.TopRow_Primary_SpecialFnOptionDesc;
            TopRow_Primary_Desc3.Text = KBDMgr.Properties.Resources.TopRow_Primary_Desc3;
            TopRow_StickKey_Desc1.Text = KBDMgr.Properties.Resources.TopRow_StickKey_Desc1;
            TopRow_StickKey_NormalOptionDesc.Text = KBDMgr.Properties.Resources.TopRow_StickKey_NormalOptionDesc;
            TopRow_StickKey_StickyOptionDesc.Text = KBDMgr.Properties.Resources.TopRow_StickKey_StickyOptionDesc;
            TopRow_StickKey_NormalDesc.Text = KBDMgr.Properties.Resources.TopRow_StickKey_NormalDesc;
            TopRow_StickKey_StickyDesc.Text = KBDMgr.Properties.Resources.TopRow_StickKey_StickyDesc;
            AdvancedSettings_StickKey_Text.Text = KBDMgr.Properties.Resources.AdvancedSettings_StickKey_Text;
            AdvancedSettings_Feature_Not_Available_Text.Text = KBDMgr.Properties.Resources.AdvancedSettings_Feature_NotAvailableText;
            Loaded += FnTopRowControl_Loaded;
            DataContext = KBDManagerViewModel.GetInstance();

            // These actions let the view model drive this control after its state changes; the
            // control does not poll the view model.
            KBDManagerViewModel.GetInstance().ModifyFnLockDialogAction = new Action(() =>
            {
                this.ModifyFnLockUI();
            });

            KBDManagerViewModel.GetInstance().RefreshFnLockDialogAction = new Action(() =>
            {
                this.ModifyFnLockUI(true);
            });

            KBDManagerViewModel.GetInstance().DisableFnLockDialogAction = new Action(() =>
            {
                this.DisableFnLockUI();
            });
            KBDManagerViewModel.GetInstance().TopRowFeatureNotAvailableAction = new Action(() => 
            {
                this.UpdateFeatureNotAvailable();
            });

            //To handle Normal to enable/disable intermediate state.
            KBDManagerViewModel.GetInstance().IntermediateStateAction = new Action(() => 
            {
                // Clears both options so neither appears selected while the setting is between
                // enabled and disabled.
                TopRow_Primary_F1F12OptionDescc.IsChecked = false;
                TopRow_Primary_SpecialFnOptionDescc.IsChecked = false;
            });
        }

        //Event triggers when UI loaded completely, we are initializing the toogle button content and Advanced settings stack to collapsed state.
        private void FnTopRowControl_Loaded(object sender, RoutedEventArgs e)
        {
            AdvancedSettingsBtn.Content = KBDMgr.Properties.Resources.TopRow_NormalAdvancedSettingsBtnText;
            // IsChecked is a nullable bool, so only an explicit false collapses the stack; true or
            // null falls to the expanded text.
            if (AdvancedSettingsBtn.IsChecked == false)
            {
                AdvancedSettings_Stack.Visibility = Visibility.Collapsed;
            }
            else
            {
                AdvancedSettingsBtn.Content = KBDMgr.Properties.Resources.TopRow_ExpandedAdvancedSettingsBtnText;
            }
            // FindResource throws when a key is missing, so a renamed style in XAML stops the rest
            // of this handler, including the initial ModifyFnLockUI call.
            HotkeyOffStyle = this.FindResource("HotKeyOffStyle") as Style;
            HotkeyOnStyle = this.FindResource("HotKeyOnStyle") as Style;
            F1F12OffStyle = this.FindResource("F1F12OffStyle") as Style;
            F1F12OnStyle = this.FindResource("F1F12OnStyle") as Style;
            // Passing true applies button styles even when FnLockEnableButton is 0, which a
            // non-initial refresh would skip.
            ModifyFnLockUI(true);
        }

        //Show the FnLock HotKeys and Fn+FnLock HotKeys in the list when value changed.
        private void FnLock_Function_List_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var list = sender as ListView;
            // The "as" cast gives null for any sender that is not a ListView, so the index is only
            // read from a real list.
            if (list == null)
                return;
            UpdateFnLockList(list.SelectedIndex);
        }

        private void UpdateFnLockList(int selectedIndex)
        {
        }

        //If "Feature not available" is comes from backend then update the  Advanced setting UI
        private void UpdateFeatureNotAvailable()
        {
            // Hides the sticky-key notice and locks the toggle, so the user cannot reopen the
            // advanced settings once the backend reports the feature as missing.
            AdvancedSettings_Collapsed_Stack.Visibility = Visibility.Collapsed;
            AdvancedSettingsBtn.IsEnabled = false;
            AdvancedSettings_Feature_NotAvailable_Stack.Visibility = Visibility.Visible;
        }

        //Function to enable and disable the content when we set sticky key.
        private void DisableFnLockUI()
        {
            // With sticky keys on, both top-row buttons are shown off and disabled; any other mode
            // re-enables them and hides the notice.
            if (KBDManagerViewModel.GetInstance().SelectedStickKeyFunction == StickKeyFunction.StickKey)
            {
                // Skips restyling before Loaded has fetched the styles, which would otherwise set
                // both buttons' Style to null.
                if (HotkeyOffStyle != null)
                {
                    SetMode(TopRowFunction.None);
                }
                HotKeyButton.IsEnabled = false;
                F1F12Button.IsEnabled = false;
                // The collapsed notice is only shown while the advanced section is closed,
                // matching AdvancedSettingsBtn_Unchecked.
                if (AdvancedSettingsBtn.IsChecked == false)
                {
                    AdvancedSettings_Collapsed_Stack.Visibility = Visibility.Visible;
                }
            }
            else
            {
                HotKeyButton.IsEnabled = true;
                F1F12Button.IsEnabled = true;
                AdvancedSettings_Collapsed_Stack.Visibility = Visibility.Collapsed;
            }
        }

        //Change button property when we set sticy key.
        private void ModifyFnLockUI(bool initial = false)
        {
            // Example: FnLockEnableButton 1 with no sticky key gives the F1-F12 description and
            // F1F12OnStyle/HotkeyOffStyle; with sticky keys, both buttons get their off styles.
            // For 0, only the initial call restyles, because HotKeyButton_Click has already set
            // the styles before writing 0.
            if (KBDManagerViewModel.GetInstance().FnLockEnableButton == 0) 
            {
                TopRow_FnLock_HotKeys_Desc.Text = KBDMgr.Properties.Resources.TopRow_FnLock_HotKeys_Desc;
                if (initial)
                {
                    if (KBDManagerViewModel.GetInstance().SelectedStickKeyFunction == StickKeyFunction.StickKey) 
                    {  SetMode(TopRowFunction.None); }
                    else { SetMode(TopRowFunction.HotKeyFunction); }
                }
            }
            else
            {
                TopRow_FnLock_HotKeys_Desc.Text = KBDMgr.Properties.Resources.TopRow_FnLockF1F12Description;
                if (KBDManagerViewModel.GetInstance().SelectedStickKeyFunction == StickKeyFunction.StickKey) 
                {  SetMode(TopRowFunction.None); }
                else { SetMode(TopRowFunction.F1F12Function); }
            }
        }

        //Change text on Advanced setting toggle button text when it checked and unchecked.
        #region AdvancedSettingsButtonCheckedChanged
        private void AdvancedSettingsBtn_Checked(object sender, RoutedEventArgs e)
        {
            // The full stack now shows the advanced options, so the collapsed notice is hidden to
            // avoid showing both.
            AdvancedSettingsBtn.Content = KBDMgr.Properties.Resources.TopRow_ExpandedAdvancedSettingsBtnText;
            AdvancedSettings_Stack.Visibility = Visibility.Visible;
            AdvancedSettings_Collapsed_Stack.Visibility = Visibility.Collapsed;
        }

        private void AdvancedSettingsBtn_Unchecked(object sender, RoutedEventArgs e)
        {
            AdvancedSettingsBtn.Content = KBDMgr.Properties.Resources.TopRow_NormalAdvancedSettingsBtnText;
            AdvancedSettings_Stack.Visibility = Visibility.Collapsed;
            // Reopens the notice only when sticky keys are active, the same rule DisableFnLockUI
            // keeps.
            if (KBDManagerViewModel.GetInstance().SelectedStickKeyFunction == StickKeyFunction.StickKey)
            {
                AdvancedSettings_Collapsed_Stack.Visibility = Visibility.Visible;
            }
        }
        #endregion

        //Assign style to the hot key and F1-F12 buttons.
        private void SetMode(TopRowFunction function)
        {
            try
            {
                // None and any other value fall to default, which turns both buttons off.
                switch (function)
                {
                    case TopRowFunction.HotKeyFunction:
                        HotKeyButton.Style = HotkeyOnStyle;
                        F1F12Button.Style = F1F12OffStyle;
                        break;
                    case TopRowFunction.F1F12Function:
                        HotKeyButton.Style = HotkeyOffStyle;
                        F1F12Button.Style = F1F12OnStyle;
                        break;
                    default:
                        HotKeyButton.Style = HotkeyOffStyle;
                        F1F12Button.Style = F1F12OffStyle;
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        //Change button property when hot key button clicked.
        private void HotKeyButton_Click(object sender, RoutedEventArgs e)
        {
            SetMode(TopRowFunction.HotKeyFunction);
            // The style is set before the value is written, so a refresh the view model triggers
            // from this write finds the buttons already styled.
            KBDManagerViewModel.GetInstance().FnLockEnableButton = 0;
        }

        //Change button property when FnF12 button clicked.
        private void F1F12Button_Click(object sender, RoutedEventArgs e)
        {
            SetMode(TopRowFunction.F1F12Function);
            KBDManagerViewModel.GetInstance().FnLockEnableButton = 1;
        }
    }
}
