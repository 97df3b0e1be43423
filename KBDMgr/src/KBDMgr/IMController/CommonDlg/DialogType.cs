/*
 * The kind of dialog: app selector, common file-open, or none.
 */
namespace KBDMgr.IMController.CommonDlg
{
  public enum DialogType
  {
    AppSelector,
    CommonFileOpen,
    None,
  }
}
