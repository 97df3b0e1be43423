using KBDMgr.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Forms = System.Windows.Forms;
using System.Threading;

namespace KBDMgr.View
{
    /// <summary>
    /// Interaction logic for UserDefinedKeyControl.xaml
    /// </summary>
    public partial class UserDefinedKeyControl : UserControl
    {
        /// <summary>
        /// Event name which used to check whether one of special key being pressed. Special key must be the one that user defined key doesn't support, like the key with shift modifier.
        /// </summary>
        readonly private string HotKeyPressedEventName = "SpecialKeyPressed_38B75D20-C133-4368-8860-51AD2F0F9C69";
        public UserDefinedKeyControl()
        {
            InitializeComponent();
            UserDefinedKeyDesc.Text = Properties.Resources.UserDefinedKey_Desc;
            UserDefinedKeyActionType_Label.Text = Properties.Resources.UserDefinedKeyActionType_Label;
            Advanced_SelectAppFile_Label.Text = Properties.Resources.Uid_SelectAppFile_Label;
            Default_SelectAppFile_Label.Text = Properties.Resources.Uid_SelectAppFile_Label;
            Default_AppSelector_SelectApp_Label.Text = Properties.Resources.Uid_AppSelector_SelectApp_Label;
            Default_ApplicationFileLaunch_Label.Text = Properties.Resources.Uid_ApplicationFileLaunch_Label;
            Default_EnterKey_Desc.Text = Properties.Resources.Uid_EnterKey_Desc;
            Default_Remove_Label.Text = Properties.Resources.Uid_Remove_Label;
            Default_OpenWeb_Desc.Text = Properties.Resources.Uid_OpenWeb_Desc;
            Default_InvokeKeyCombination_Desc.Text = Properties.Resources.Uid_InvokeKeyCombination_Desc;
            Default_EnterKey_Desc.Text = Properties.Resources.Uid_EnterKey_Desc;
            Default_EnterKey_Label.Text = Properties.Resources.Uid_EnterKey_Label;
            Advanced_ApplicationFileLaunch_Label.Text = Properties.Resources.Uid_ApplicationFileLaunch_Label;
            Advanced_EnterKey_Desc.Text = Properties.Resources.Uid_EnterKey_Desc;
            Advanced_Remove_Label.Text = Properties.Resources.Uid_Remove_Label;
            Advanced_OpenWeb_Desc.Text = Properties.Resources.Uid_OpenWeb_Desc;
            Advanced_EnterKey_Desc.Text = Properties.Resources.Uid_EnterKey_Desc;
            Advanced_EnterKey_Label.Text = Properties.Resources.Uid_EnterKey_Label;
            Advanced_AppSelector_SelectApp_Label.Text = Properties.Resources.Uid_AppSelector_SelectApp_Label;
            Advanced_SelectAppFile_Label.Text = Properties.Resources.Uid_SelectAppFile_Label;
            UserDefinedKeyActionTypeComboText.Text = Properties.Resources.PleaseSelectSelection;
            UserDefinedKeyActionTypeCombo.Items.Add(Properties.Resources.LaunchApplicationSelection);
            UserDefinedKeyActionTypeCombo.Items.Add(Properties.Resources.OpenWebSiteSelection);
            UserDefinedKeyActionTypeCombo.Items.Add(Properties.Resources.InvokeKeySequenceSelection);
            UserDefinedKeyActionTypeCombo.Items.Add(Properties.Resources.EnterTextSelection);

            AdvancedUserDefinedKey_Label.Text = Properties.Resources.AdvancedUserDefinedKey_Label;
            AdvancedUserDefinedKey_Desc.Text = Properties.Resources.AdvancedUserDefinedKey_Desc;
            AdvancedUserDefinedKeyType_Label.Text = Properties.Resources.AdvancedUserDefinedKeyType_Label;
            AdvancedUserDefinedKeyActionType_Label.Text = Properties.Resources.AdvancedUserDefinedKeyActionType_Label;

            AdvancedUserDefinedKeyVisibilityButton.Text = Properties.Resources.Show;
            AdvancedArea.Visibility = System.Windows.Visibility.Collapsed;

            AdvancedUserDefinedKeyTypeCombo.Items.Add(Properties.Resources.UserDefinedKey_Ctrl);
            AdvancedUserDefinedKeyTypeCombo.Items.Add(Properties.Resources.UserDefinedKey_Alt);
            AdvancedUserDefinedKeyTypeCombo.Items.Add(Properties.Resources.USerDefinedKey_Shift);

            // The raw key handler is attached only after the view model reports that the keys are
            // loaded; passing true makes it fire even for key events already marked handled.
            KBDManagerViewModel.GetInstance().LoadUserDefinedKeyFinished = () =>
            {
                InvokeText.AddHandler(TextBox.KeyDownEvent, new KeyEventHandler(TextBox_KeyDownHandler), true);
            };

            DataContext = KBDManagerViewModel.GetInstance();
        }
        /// <summary>
        /// This Handle Advanced User Defined Key's show/hide button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AdcandedUDKVisibilityButton_Click(object sender, RoutedEventArgs e)
        {
            // The current state is read from the button caption, so the Show and Hide resources
            // must stay different strings or the area can never be hidden again.
            if (AdvancedUserDefinedKeyVisibilityButton.Text == Properties.Resources.Show)
            {
                AdvancedUserDefinedKeyVisibilityButton.Text = Properties.Resources.Hide;
                AdvancedArea.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                AdvancedUserDefinedKeyVisibilityButton.Text = Properties.Resources.Show;
                AdvancedArea.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Shows only the area of the action chosen for the default key, and none while no action
        /// is chosen.
        /// </summary>
        private void UserDefinedKeyActionTypeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = UserDefinedKeyActionTypeCombo.SelectedIndex;
            LaunchApplicationArea.Visibility = index == 0 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            OpenWebArea.Visibility = index == 1 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            InvokeKeyCombinationArea.Visibility = index == 2 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            EnterTextArea.Visibility = index == 3 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }
        /// <summary>
        /// The same for the Ctrl, Alt and Shift keys, whose first entry keeps the key's own function
        /// and has no area; Alt's list ends before the text entry.
        /// </summary>
        private void AdvancedUserDefinedKeyActionTypeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = AdvancedUserDefinedKeyActionTypeCombo.SelectedIndex;
            AddApplication.Visibility = index == 1 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            AdvancedUDKOpenWebArea.Visibility = index == 2 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            AdvancedUDKEnterTextArea.Visibility = index == 3 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }
        private void GetCtrlHandles(DependencyObject parent, ref List<DependencyObject> objects)
        {
            // When the element tree is walked, the element named InvokeText is captured as the
            // key-combination box.
            if ((parent.GetValue(FrameworkElement.NameProperty) ?? "").Equals("InvokeText")) // get the value of the property
            {
                InvokeText = (TextBox)parent;
            }

            if (parent is null)
            {
                return;
            }
            // Every descendant in the visual tree is appended to objects depth first, the parent
            // before its children.
            var childCntr = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childCntr; i++)
            {
                var child = System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
                objects.Add(child);
                GetCtrlHandles(child, ref objects);
            }
        }
        /// <summary>
        /// Check key value whether "," 
        /// </summary>
        /// <param name="virtualKey"></param>
        /// <returns></returns>
        private bool IsSpecialKey(int virtualKey)
        {
            // refusal the key value: '("'") '("-") '("[") '("]") '("'") '("'") '("'") '("'") '("'") '("'") '("'")
            if (virtualKey == /* QUOTE */ 222 || virtualKey == /* MINUS */ 189 ||
                virtualKey == /* OPENSQAREBRACKET */ 219 || virtualKey == /* CLOSESQUAREBRACKET */ 221 ||
                virtualKey == /* SEMICOLON */ 186 || virtualKey == /* COMMA */ 188 ||
                virtualKey == /* PERIOD */ 190 || virtualKey == /* FORWARDSLASH */ 191 ||
                virtualKey == /* BACKSLASH */ 220 || virtualKey == /* EQUAL symbol */ 187 ||
                virtualKey == /* LEFT and RIGHT square quote symbol */ 192)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Check specialKeyPressed instance.
        /// </summary>
        /// <returns>true means at least one key was pressed at same time.</returns>
        public bool WasSpecialKeyPressed()
        {
            // A named event that another process signals marks a modifier combination that the
            // keys cannot store; waiting up to 10 ms both tests it and, for an auto-reset event,
            // consumes the signal.
            bool exists = false;
            try
            {
                using (EventWaitHandle pressedEvent = EventWaitHandle.OpenExisting(this.HotKeyPressedEventName))
                {
                    exists = pressedEvent.WaitOne(10, true);
                }
            }
            catch (WaitHandleCannotBeOpenedException ex)
            {
                exists = false;
            }
            catch (UnauthorizedAccessException ex)
            {
                exists = false;
            }
            catch (Exception ex)
            {
                exists = false;
            }
            return exists;
        }
        /// <summary>
        /// Handle KeyDown event of text box.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // This XAML-wired handler does work only until InvokeText is set; after that the
            // handler added with handledEventsToo takes every key, so it is never attached twice.
            if (InvokeText is null)
            {
                InvokeText = (sender as TextBox);
                InvokeText.AddHandler(TextBox.KeyDownEvent, new KeyEventHandler(TextBox_KeyDownHandler), true);
                // When Alt is held, WPF reports Key.System and puts the real key in SystemKey.
                Key key = e.Key == Key.System ? e.SystemKey : e.Key;
                Forms.Keys forms_key = (Forms.Keys)KeyInterop.VirtualKeyFromKey(key);
                AddKey(forms_key);
                e.Handled = true;
            }
        }
        /// <summary>
        /// Append key-text-value to textbox and key value to UDK instance
        /// </summary>
        /// <param name="key"></param>
        private void AddKey(Forms.Keys key)
        {
            string text = InvokeText.Text;
            //TextBox combination used in AdvancedUDK and DefaultUDK, if one of the two key combination is more than 4 keys, we don't allow to add other key value to it. 
            if (text.Count(f => f == '+') >= 4 && key != Forms.Keys.Back)
            {
                return;
            }
            int key_value = (int)key;
            string key_text = key.ToString();
            // refusal the key value: '0xFF' '0xAF' '0xAE' '0xAD'
            if (key_value == 0xFF || key_value == 0xAF || key_value == 0xAE || key_value == 0xAD)
            {
                return;
            }
            if (IsSpecialKey(key_value))
            {
                return;
            }
            if (!WasSpecialKeyPressed())
            {
                // The box's Tag holds the key ID used to find its entry; the cast throws if Tag is
                // not an int, and keyInfo is null when no entry matches.
                UserDefinedKeyInfoViewModel keyInfo = KBDManagerViewModel.GetInstance().UDKList.FirstOrDefault(i => i.UserDefinedKey == (int)InvokeText.Tag);
                // Backspace drops the last key from both stores: the display text split on '+',
                // and KeySequenceByID, a space-separated list of virtual-key codes.
                if (key == Forms.Keys.Back)
                {
                    int lastIndex = InvokeText.Text.LastIndexOf('+');
                    if (lastIndex == -1)
                    {
                        InvokeText.Text = keyInfo.KeySequenceByID = string.Empty;
                    }
                    else
                    {
                        InvokeText.Text = InvokeText.Text.Substring(0, lastIndex);
                        // For example "Control+Menu+A" with "17 18 65" becomes "Control+Menu" with
                        // "17 18".
                        lastIndex = keyInfo.KeySequenceByID.LastIndexOf(' ');
                        if (lastIndex != -1)
                        {
                            keyInfo.KeySequenceByID = keyInfo.KeySequenceByID.Substring(0, lastIndex);
                        }
                    }
                }
                else if (text == string.Empty)
                {
                    InvokeText.Text = key_text;
                    keyInfo.KeySequenceByID = key_value.ToString();
                }
                else
                {
                    // For example, pressing A after "ControlKey" gives "ControlKey+A" and "17"
                    // gives "17 65".
                    InvokeText.Text += "+" + key_text;
                    keyInfo.KeySequenceByID = keyInfo.KeySequenceByID + " " + key_value.ToString();
                }
            }
            // A second check clears any signal that arrived while this key was being handled, so
            // it does not block the next key.
            WasSpecialKeyPressed();
        }
        /// <summary>
        /// Call back for the textbox instance was created.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        private void TextBox_KeyDownHandler(object obj, KeyEventArgs args)
        {
            // Every key, Backspace included, is marked handled, so the TextBox never edits its own
            // text; AddKey alone sets it.
            Key key = args.Key == Key.System ? args.SystemKey : args.Key;
            Forms.Keys forms_key = (Forms.Keys)KeyInterop.VirtualKeyFromKey(key);
            AddKey(forms_key);
            args.Handled = true;
        }
        /// <summary>
        /// Call back for clear button was clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the displayed text clears the bound KeySequence, which empties the entry's
            // KeySequenceByID as well. Without InvokeText yet, it is first found in the tree.
            if (InvokeText != null)
            {
                InvokeText.Text = string.Empty;
            }
            else
            {
                List<DependencyObject> objects = new List<DependencyObject>();
                GetCtrlHandles(this, ref objects);
                InvokeText.Text = string.Empty;
                InvokeText.AddHandler(TextBox.KeyDownEvent, new KeyEventHandler(TextBox_KeyDownHandler), true);
            }
        }
        private void InvokeText_SelectionChanged(object sender, RoutedEventArgs e)
        {
            TextBox FromText = (e.Source as TextBox);
            // Any selection is collapsed at once, because editing assumes the text is only ever
            // changed at its end.
            if (FromText != null) { if (FromText.SelectionLength != 0) { FromText.SelectionLength = 0; } }
        }
    }
}
