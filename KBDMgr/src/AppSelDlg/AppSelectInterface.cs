namespace AppSelDlg
{
    public static class AppSelectInterface
    {
        /// <summary>
        /// Numbered as WinForms DialogResult (None 0, OK 1, Cancel 2), since callers cast one to the
        /// other.
        /// </summary>
        public enum SelectAppDlgResult
        {
            None = 0,
            Ok = 1,
            Cancel = 2,
        }
    }
}
