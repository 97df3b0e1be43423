/*
 * Holds the fixed strings of the keyboard-manager contract: its name and version, the command
 * names a caller sends, the data-type names of the payloads, and the setting keys used inside
 * them. One instance is built lazily by the static Get property, which assigns the strings in a
 * single pass and then caches the object. Every property has a private setter, so these strings
 * can only be assigned inside this class, and each read through Get returns the stored instance
 * once it exists.
 */
using System;

namespace Evritra.Modern.Contracts.KBDManager
{
  /// <summary>
  /// An instance made directly with new has all its properties null, because only Get assigns them.
  /// </summary>
  public class KBDManagerContractConstants
  {
    /// <summary>
    /// Cache for the instance built by Get; it is null until the first read of Get completes.
    /// </summary>
    private static KBDManagerContractConstants _contractConstants;

    /// <summary>
    /// This is a lazy accessor: the first read builds and stores the object, and later reads return
    /// that stored object, so the strings are created only once.
    /// </summary>
    public static KBDManagerContractConstants Get
    {
      get
      {
        // Once the cache is set, this branch returns it and no new object is built.
        if (_contractConstants != null)
          return _contractConstants;
        // The new object is filled first and stored in the field only at the end of this getter.
        KBDManagerContractConstants managerContractConstants = new KBDManagerContractConstants();
        managerContractConstants.ContractName = "SystemManagement.KBDManager";
        managerContractConstants.ContractVersion = "1.0.0.0";
        managerContractConstants.CommandNameGetCapabilities = "Get-Capability";
        managerContractConstants.CommandNameSetKBDManagerSettings = "Set-KBDManagerSettings";
        managerContractConstants.CommandNameSetKBDManagerSettingsLong = "Set-KBDManagerSettingsLong";
        managerContractConstants.CommandNameSetKBDManagerSettingsIM = "Get-KBDManagerSettingsIM";
        managerContractConstants.CommandNameGetKBDManagerSettings = "Get-KBDManagerSettings";
        managerContractConstants.CommandNameDeleteUserDefinedKeyApplication = "Delete-UserDefinedKeyApplication";
        managerContractConstants.CommandNameRestartMachine = "RestartMachine";
        managerContractConstants.CommandNameInitialize = "Initialize";
        managerContractConstants.CommandNameStartSpecialKeyMonitor = "StartSpecialKeyMonitor";
        managerContractConstants.CommandNameEndSpecialKeyMonitor = "EndSpecialKeyMonitor";
        // The request and response data-type strings equal the class names
        // KBDManagerSettingsRequest and KBDManagerSettingsResponse. Those classes declare XmlRoot
        // without an ElementName, so their serialized root elements carry the same names.
        managerContractConstants.DataTypeCapabilityResponse = "CapabilityResponse";
        managerContractConstants.DataTypeKBDManagerRequest = "KBDManagerSettingsRequest";
        managerContractConstants.DataTypeKBDManagerResponse = "KBDManagerSettingsResponse";
        managerContractConstants.DataTypeCommonResponse = "CommonResponse";
        managerContractConstants.PrimaryFunction = "PrimaryFunction";
        managerContractConstants.KBDLayoutName = "KBDLayoutName";
        managerContractConstants.KBDMachineType = "KBDMachineType ";
        managerContractConstants.FnStickKey = "FnStickKey";
        managerContractConstants.FnLock = "FnLock";
        managerContractConstants.FnCtrlSwap = "FnCtrlSwap";
        managerContractConstants.KeyboardMap = "KeyboardMap";
        managerContractConstants.Type = "Type";
        managerContractConstants.KbdHiddenKeyBackLight = "KbdHiddenKeyBackLight";
        managerContractConstants.KbdHiddenKeyMagnifier = "KbdHiddenKeyMagnifier";
        managerContractConstants.KbdHiddenKeyPrivacyFilter = "KbdHiddenKeyPrivacyFilter";
        managerContractConstants.KbdHiddenKeyPerformanceMode = "KbdHiddenKeyPerformanceMode";
        managerContractConstants.WindowHandle = "WindowHandle";
        managerContractConstants.UserDefinedKey = "UserDefinedKey";
        managerContractConstants.UserDefinedKeyType = "UserDefinedKeyType";
        managerContractConstants.UserDefinedKeyActionType = "UserDefinedKeyActionType";
        // These four keys equal the member names of UserDefinedKeyOptionEnum, so calling ToString
        // on an option such as OPEN_WEB gives its key string. The file ID key is the file-name key
        // with "_ID" added.
        managerContractConstants.UserDefinedKeyApplicationFileName = "LAUNCH_APPLICATION_FILE";
        managerContractConstants.UserDefinedKeyApplicationFileID = "LAUNCH_APPLICATION_FILE_ID";
        managerContractConstants.UserDefinedKeyWebURL = "OPEN_WEB";
        managerContractConstants.UserDefinedKeyKeySequence = "SEND_KEY_SEQUENCE";
        managerContractConstants.UserDefinedKeyText = "INPUT_TEXT";
        managerContractConstants.IntermediateDuration = "IntermediateResponseDuration";
        managerContractConstants.Select = "Select";
        managerContractConstants.UnSelect = "UnSelect";
        // The cache is set only after all the assignments above, so a later read of Get takes the
        // early return.
        _contractConstants = managerContractConstants;
        return managerContractConstants;
      }
    }

    public string ContractName { get; private set; }

    public string ContractVersion { get; private set; }

    public string CommandNameGetCapabilities { get; private set; }

    public string CommandNameGetKBDManagerSettings { get; private set; }

    public string CommandNameSetKBDManagerSettings { get; private set; }

    public string CommandNameSetKBDManagerSettingsLong { get; private set; }

    public string CommandNameSetKBDManagerSettingsIM { get; private set; }

    public string CommandNameDeleteUserDefinedKeyApplication { get; private set; }

    public string CommandNameRestartMachine { get; private set; }

    public string CommandNameInitialize { get; private set; }

    public string CommandNameStartSpecialKeyMonitor { get; private set; }

    public string CommandNameEndSpecialKeyMonitor { get; private set; }

    public string CommandNameWasSpecialKeyPressed { get; private set; }

    public string DataTypeCommonResponse { get; private set; }

    public string DataTypeKBDManagerRequest { get; private set; }

    public string DataTypeKBDManagerResponse { get; private set; }

    public string DataTypeCapabilityResponse { get; private set; }

    public string PrimaryFunction { get; private set; }

    public string KBDLayoutName { get; private set; }

    public string KBDMachineType { get; private set; }

    public string KbdHiddenKeyBackLight { get; private set; }

    public string KbdHiddenKeyMagnifier { get; private set; }

    public string KbdHiddenKeyPrivacyFilter { get; private set; }

    public string KbdHiddenKeyPerformanceMode { get; private set; }

    public string FnStickKey { get; private set; }

    public string FnLock { get; private set; }

    public string FnCtrlSwap { get; private set; }

    public string Type { get; private set; }

    public string KeyboardMap { get; private set; }

    public string UserDefinedKey { get; private set; }

    public string UserDefinedKeyType { get; private set; }

    public string UserDefinedKeyActionType { get; private set; }

    public string UserDefinedKeyApplicationFileName { get; private set; }

    public string UserDefinedKeyApplicationFileID { get; private set; }

    public string UserDefinedKeyWebURL { get; private set; }

    public string UserDefinedKeyKeySequence { get; private set; }

    public string UserDefinedKeyText { get; private set; }

    public string WindowHandle { get; private set; }

    public string IntermediateDuration { get; private set; }

    public string Select { get; private set; }

    public string UnSelect { get; private set; }
  }
}
