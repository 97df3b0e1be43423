/*
 * Shows a confirmation window with a message, two button captions and a title from the caller,
 * bound to the shared view model. It registers a hide action on that view model so the view model
 * can close the window.
 */
using System;
using System.Windows;
using KBDMgr.ViewModel;

namespace KBDMgr.View
{
    /// <summary>
    /// UDKFileDeleteConfirmDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class UDKFileDeleteConfirmDialog : Window
    {
        public UDKFileDeleteConfirmDialog(String message, String primaryBtnTitle, String seconderyBtnTitle, String title = null )
        {
            InitializeComponent();
            DataContext = KBDManagerViewModel.GetInstance();

            if (string.IsNullOrEmpty(title))
            {
                this.Title = " ";
            }
            else
            {
                this.Title = title;
            }
            this.SeconderyButton.Content = seconderyBtnTitle;
            this.PrimaryButton.Content = primaryBtnTitle;
            UDKFileDelete_DescText.Text = message;

            // Assigning replaces any action an earlier dialog registered, so only the newest
            // dialog gets hidden.
            KBDManagerViewModel.GetInstance().HideUDKFileDeleteDialogAction = () => 
            {
                this.Hide();
            };
        }
    }
}
