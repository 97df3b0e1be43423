/*
 * The behavior of the top-row keys: hotkey function, F1–F12 function, or none.
 */
namespace KBDMgr.View
{
  internal enum TopRowFunction
  {
    HotKeyFunction,
    F1F12Function,
    None,
  }
}
