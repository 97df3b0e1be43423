/*
 * Enumerations for the keyboard-manager contract: the supported layouts, the machine kind, the
 * modifier a user-defined key uses, and the action it performs.
 */
namespace Evritra.Modern.Contracts.KBDManager
{
  public enum SupportedKeyboardLayout
  {
    Standered,
    Belgium,
    French,
    French_Canadian,
    German,
    Italian,
    Spanish,
    Turkish_F,
  }

  public enum KBDMachineType
  {
    GrafEvo,
    Other,
  }

  public enum UserDefinedKeyTypeEnum
  {
    USER_DEFINED_KEY,
    USER_DEFINED_KEY_CTRL,
    USER_DEFINED_KEY_ALT,
    USER_DEFINED_KEY_SHIFT,
    /// <summary>
    /// MAX follows the four implicit values 0 to 3, so its value, 4, equals the count of key types.
    /// </summary>
    MAX,
  }

  public enum UserDefinedKeyOptionEnum
  {
    /// <summary>
    /// NONE is set to -1 so that the real options run from 0 to 3, which leaves MAX, at 4, equal to
    /// their count.
    /// </summary>
    NONE = -1,
    LAUNCH_APPLICATION_FILE = 0,
    OPEN_WEB = 1,
    SEND_KEY_SEQUENCE = 2,
    INPUT_TEXT = 3,
    MAX = 4,
  }
}
