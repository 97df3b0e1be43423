/*
 * Enumerations for the agents layer: keyboard kind, security type, app type and Fn key method.
 */
namespace KBDMgr.IMController.Agents
{
  public enum KeyboardType
  {
    CS16,
    Retro,
    Other,
  }

  public enum SecurtityType
  {
    None,
    DigitalSignature,
    TrustedInstaller,
    Others,
    UAP,
  }

  public enum AppType
  {
    Desktop,
    UAP,
    None,
  }

  internal enum FNMethod
  {
    FNPrimaryKey,
    FNStickKey,
    FNLock,
    None,
  }
}
