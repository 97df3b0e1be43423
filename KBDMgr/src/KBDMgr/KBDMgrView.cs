/*
 * Names the keyboard-manager view sections, with None for no section.
 */
namespace KBDMgr
{
  public enum KBDMgrView
  {
    FnKeyHiddenFn,
    UserDefinedKey,
    KbdTopRow,
    FnKeyAndCtrlKeySwap,
    None,
  }
}
