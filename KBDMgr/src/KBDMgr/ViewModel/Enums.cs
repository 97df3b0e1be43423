/*
 * View-model enumerations for the primary function, the stick key, the Fn/Ctrl swap and the
 * content dialog type; each of them ends with a None member.
 */
namespace KBDMgr.ViewModel
{
  public enum PrimaryFunction
  {
    F1F12Function,
    IconFunction,
    None,
  }

  public enum StickKeyFunction
  {
    Normal,
    StickKey,
    None,
  }

  public enum SwapFunction
  {
    On,
    Off,
    None,
  }

  public enum ContentDialogType
  {
    PrimaryFnRestartDlg,
    SwapFnCtrlConfirmDialog,
    SwapFnCtrlRestartDialog,
    None,
  }
}
