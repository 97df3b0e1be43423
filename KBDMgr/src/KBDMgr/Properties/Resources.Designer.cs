namespace KBDMgr.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("KBDMgr.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AdvancedSettings_Feature_NotAvailableText {
            get {
                return ResourceManager.GetString("AdvancedSettings_Feature_NotAvailableText", resourceCulture);
            }
        }
        
        internal static string AdvancedSettings_StickKey_Text {
            get {
                return ResourceManager.GetString("AdvancedSettings_StickKey_Text", resourceCulture);
            }
        }
        
        internal static string AdvancedUserDefinedKey_Desc {
            get {
                return ResourceManager.GetString("AdvancedUserDefinedKey_Desc", resourceCulture);
            }
        }
        
        internal static string AdvancedUserDefinedKey_Label {
            get {
                return ResourceManager.GetString("AdvancedUserDefinedKey_Label", resourceCulture);
            }
        }
        
        internal static string AdvancedUserDefinedKeyActionType_Label {
            get {
                return ResourceManager.GetString("AdvancedUserDefinedKeyActionType_Label", resourceCulture);
            }
        }
        
        internal static string AdvancedUserDefinedKeyType_Label {
            get {
                return ResourceManager.GetString("AdvancedUserDefinedKeyType_Label", resourceCulture);
            }
        }
        
        internal static string AlreadySelectedApplicationAdded {
            get {
                return ResourceManager.GetString("AlreadySelectedApplicationAdded", resourceCulture);
            }
        }
        
        internal static string AppCloseText {
            get {
                return ResourceManager.GetString("AppCloseText", resourceCulture);
            }
        }
        
        internal static string AppTitle {
            get {
                return ResourceManager.GetString("AppTitle", resourceCulture);
            }
        }
        
        internal static string EnterTextSelection {
            get {
                return ResourceManager.GetString("EnterTextSelection", resourceCulture);
            }
        }
        
        internal static string FnCtrlSwap_ConfirmDialogDescText {
            get {
                return ResourceManager.GetString("FnCtrlSwap_ConfirmDialogDescText", resourceCulture);
            }
        }
        
        internal static string FnCtrlSwap_ConfirmDialogPrimaryButtonText {
            get {
                return ResourceManager.GetString("FnCtrlSwap_ConfirmDialogPrimaryButtonText", resourceCulture);
            }
        }
        
        internal static string FnCtrlSwap_ConfirmDialogSecondaryButtonText {
            get {
                return ResourceManager.GetString("FnCtrlSwap_ConfirmDialogSecondaryButtonText", resourceCulture);
            }
        }
        
        internal static string FnCtrlSwap_Desc1 {
            get {
                return ResourceManager.GetString("FnCtrlSwap_Desc1", resourceCulture);
            }
        }
        
        internal static string FnCtrlSwap_Desc2 {
            get {
                return ResourceManager.GetString("FnCtrlSwap_Desc2", resourceCulture);
            }
        }
        
        internal static string FnCtrlSwap_RebootDialogDescText {
            get {
                return ResourceManager.GetString("FnCtrlSwap_RebootDialogDescText", resourceCulture);
            }
        }
        
        internal static string FnCtrlSwap_SwapFn_Off {
            get {
                return ResourceManager.GetString("FnCtrlSwap_SwapFn_Off", resourceCulture);
            }
        }
        
        internal static string FnCtrlSwap_SwapFn_On {
            get {
                return ResourceManager.GetString("FnCtrlSwap_SwapFn_On", resourceCulture);
            }
        }
        
        internal static string FnCtrlSwap_SwapFnTitle {
            get {
                return ResourceManager.GetString("FnCtrlSwap_SwapFnTitle", resourceCulture);
            }
        }
        
        internal static string FnKeyHiddenFns_DescText {
            get {
                return ResourceManager.GetString("FnKeyHiddenFns_DescText", resourceCulture);
            }
        }
        
        internal static string Hide {
            get {
                return ResourceManager.GetString("Hide", resourceCulture);
            }
        }
        
        internal static string InvokeKeyClearCommandAccessName {
            get {
                return ResourceManager.GetString("InvokeKeyClearCommandAccessName", resourceCulture);
            }
        }
        
        internal static string InvokeKeySequenceSelection {
            get {
                return ResourceManager.GetString("InvokeKeySequenceSelection", resourceCulture);
            }
        }
        
        internal static string IP_FnCtrlSwap_Title1 {
            get {
                return ResourceManager.GetString("IP_FnCtrlSwap_Title1", resourceCulture);
            }
        }
        
        internal static string IP_FnHiddenFns_Title1 {
            get {
                return ResourceManager.GetString("IP_FnHiddenFns_Title1", resourceCulture);
            }
        }
        
        internal static string IP_FnTopRow_Title1 {
            get {
                return ResourceManager.GetString("IP_FnTopRow_Title1", resourceCulture);
            }
        }
        
        internal static string IP_UserDefinedKey_Title {
            get {
                return ResourceManager.GetString("IP_UserDefinedKey_Title", resourceCulture);
            }
        }
        
        internal static string KbdMapHiddenKey_Kbdbacklight_Standered {
            get {
                return ResourceManager.GetString("KbdMapHiddenKey_Kbdbacklight_Standered", resourceCulture);
            }
        }
        
        internal static string KbdMapHiddenKey_PerfMode_Belgium_French {
            get {
                return ResourceManager.GetString("KbdMapHiddenKey_PerfMode_Belgium_French", resourceCulture);
            }
        }
        
        internal static string KbdMapHiddenKey_PerfMode_Standered {
            get {
                return ResourceManager.GetString("KbdMapHiddenKey_PerfMode_Standered", resourceCulture);
            }
        }
        
        internal static string KbdMapHiddenKey_PerfMode_Turkish {
            get {
                return ResourceManager.GetString("KbdMapHiddenKey_PerfMode_Turkish", resourceCulture);
            }
        }
        
        internal static string KbdMapHiddenKey_PrivacyGuard_Standerd {
            get {
                return ResourceManager.GetString("KbdMapHiddenKey_PrivacyGuard_Standerd", resourceCulture);
            }
        }
        
        internal static string KbdMapHiddenKey_PrivacyGuard_Turkish {
            get {
                return ResourceManager.GetString("KbdMapHiddenKey_PrivacyGuard_Turkish", resourceCulture);
            }
        }
        
        internal static string KbdMapHiddenKey_ZoomApp_Standered {
            get {
                return ResourceManager.GetString("KbdMapHiddenKey_ZoomApp_Standered", resourceCulture);
            }
        }
        
        internal static string KBDMgr_ContentDialog_Title {
            get {
                return ResourceManager.GetString("KBDMgr_ContentDialog_Title", resourceCulture);
            }
        }
        
        internal static string LaunchApplicationSelection {
            get {
                return ResourceManager.GetString("LaunchApplicationSelection", resourceCulture);
            }
        }
        
        internal static string OpenWebSiteSelection {
            get {
                return ResourceManager.GetString("OpenWebSiteSelection", resourceCulture);
            }
        }
        
        internal static string PleaseSelectSelection {
            get {
                return ResourceManager.GetString("PleaseSelectSelection", resourceCulture);
            }
        }
        
        internal static string Show {
            get {
                return ResourceManager.GetString("Show", resourceCulture);
            }
        }
        
        internal static string TopRow_ExpandedAdvancedSettingsBtnText {
            get {
                return ResourceManager.GetString("TopRow_ExpandedAdvancedSettingsBtnText", resourceCulture);
            }
        }
        
        internal static string TopRow_FnLock_Desc {
            get {
                return ResourceManager.GetString("TopRow_FnLock_Desc", resourceCulture);
            }
        }
        
        internal static string TopRow_FnLock_HotKeys_Desc {
            get {
                return ResourceManager.GetString("TopRow_FnLock_HotKeys_Desc", resourceCulture);
            }
        }
        
        internal static string TopRow_FnLockF1F12Description {
            get {
                return ResourceManager.GetString("TopRow_FnLockF1F12Description", resourceCulture);
            }
        }
        
        internal static string TopRow_NormalAdvancedSettingsBtnText {
            get {
                return ResourceManager.GetString("TopRow_NormalAdvancedSettingsBtnText", resourceCulture);
            }
        }
        
        internal static string TopRow_Primary_Desc1 {
            get {
                return ResourceManager.GetString("TopRow_Primary_Desc1", resourceCulture);
            }
        }
        
        internal static string TopRow_Primary_Desc2 {
            get {
                return ResourceManager.GetString("TopRow_Primary_Desc2", resourceCulture);
            }
        }
        
        internal static string TopRow_Primary_Desc3 {
            get {
                return ResourceManager.GetString("TopRow_Primary_Desc3", resourceCulture);
            }
        }
        
        internal static string TopRow_Primary_F1F12 {
            get {
                return ResourceManager.GetString("TopRow_Primary_F1F12", resourceCulture);
            }
        }
        
        internal static string TopRow_Primary_F1F12OptionDesc {
            get {
                return ResourceManager.GetString("TopRow_Primary_F1F12OptionDesc", resourceCulture);
            }
        }
        
        internal static string TopRow_Primary_SpecialFn {
            get {
                return ResourceManager.GetString("TopRow_Primary_SpecialFn", resourceCulture);
            }
        }
        
        internal static string TopRow_Primary_SpecialFnOptionDesc {
            get {
                return ResourceManager.GetString("TopRow_Primary_SpecialFnOptionDesc", resourceCulture);
            }
        }
        
        internal static string TopRow_RebootDialogDescText {
            get {
                return ResourceManager.GetString("TopRow_RebootDialogDescText", resourceCulture);
            }
        }
        
        internal static string TopRow_RebootDialogPrimaryButtonText {
            get {
                return ResourceManager.GetString("TopRow_RebootDialogPrimaryButtonText", resourceCulture);
            }
        }
        
        internal static string TopRow_RebootDialogSecondaryButtonText {
            get {
                return ResourceManager.GetString("TopRow_RebootDialogSecondaryButtonText", resourceCulture);
            }
        }
        
        internal static string TopRow_StickKey_Desc1 {
            get {
                return ResourceManager.GetString("TopRow_StickKey_Desc1", resourceCulture);
            }
        }
        
        internal static string TopRow_StickKey_NormalDesc {
            get {
                return ResourceManager.GetString("TopRow_StickKey_NormalDesc", resourceCulture);
            }
        }
        
        internal static string TopRow_StickKey_NormalOptionDesc {
            get {
                return ResourceManager.GetString("TopRow_StickKey_NormalOptionDesc", resourceCulture);
            }
        }
        
        internal static string TopRow_StickKey_StickyDesc {
            get {
                return ResourceManager.GetString("TopRow_StickKey_StickyDesc", resourceCulture);
            }
        }
        
        internal static string TopRow_StickKey_StickyOptionDesc {
            get {
                return ResourceManager.GetString("TopRow_StickKey_StickyOptionDesc", resourceCulture);
            }
        }
        
        internal static string UDK_NoApplicationOrFilesSelected {
            get {
                return ResourceManager.GetString("UDK_NoApplicationOrFilesSelected", resourceCulture);
            }
        }
        
        internal static string UDKFileDelete_DescText {
            get {
                return ResourceManager.GetString("UDKFileDelete_DescText", resourceCulture);
            }
        }
        
        internal static string UDKFileDelete_PrimaryButtonText {
            get {
                return ResourceManager.GetString("UDKFileDelete_PrimaryButtonText", resourceCulture);
            }
        }
        
        internal static string UDKFileDelete_SeconderyButtonText {
            get {
                return ResourceManager.GetString("UDKFileDelete_SeconderyButtonText", resourceCulture);
            }
        }
        
        internal static string Uid_ApplicationFileLaunch_Label {
            get {
                return ResourceManager.GetString("Uid_ApplicationFileLaunch_Label", resourceCulture);
            }
        }
        
        internal static string Uid_AppSelector_SelectApp_Label {
            get {
                return ResourceManager.GetString("Uid_AppSelector_SelectApp_Label", resourceCulture);
            }
        }
        
        internal static string Uid_EnterKey_Desc {
            get {
                return ResourceManager.GetString("Uid_EnterKey_Desc", resourceCulture);
            }
        }
        
        internal static string Uid_EnterKey_Label {
            get {
                return ResourceManager.GetString("Uid_EnterKey_Label", resourceCulture);
            }
        }
        
        internal static string Uid_InvokeKeyCombination_Desc {
            get {
                return ResourceManager.GetString("Uid_InvokeKeyCombination_Desc", resourceCulture);
            }
        }
        
        internal static string Uid_OpenWeb_Desc {
            get {
                return ResourceManager.GetString("Uid_OpenWeb_Desc", resourceCulture);
            }
        }
        
        internal static string Uid_Remove_Label {
            get {
                return ResourceManager.GetString("Uid_Remove_Label", resourceCulture);
            }
        }
        
        internal static string Uid_SelectAppFile_Label {
            get {
                return ResourceManager.GetString("Uid_SelectAppFile_Label", resourceCulture);
            }
        }
        
        internal static string UserDefinedKey_Alt {
            get {
                return ResourceManager.GetString("UserDefinedKey_Alt", resourceCulture);
            }
        }
        
        internal static string UserDefinedKey_Alt_F12 {
            get {
                return ResourceManager.GetString("UserDefinedKey_Alt_F12", resourceCulture);
            }
        }
        
        internal static string UserDefinedKey_Ctrl {
            get {
                return ResourceManager.GetString("UserDefinedKey_Ctrl", resourceCulture);
            }
        }
        
        internal static string UserDefinedKey_Ctrl_F12 {
            get {
                return ResourceManager.GetString("UserDefinedKey_Ctrl_F12", resourceCulture);
            }
        }
        
        internal static string UserDefinedKey_Default {
            get {
                return ResourceManager.GetString("UserDefinedKey_Default", resourceCulture);
            }
        }
        
        internal static string UserDefinedKey_Desc {
            get {
                return ResourceManager.GetString("UserDefinedKey_Desc", resourceCulture);
            }
        }
        
        internal static string UserDefinedKey_InvalidURL {
            get {
                return ResourceManager.GetString("UserDefinedKey_InvalidURL", resourceCulture);
            }
        }
        
        internal static string USerDefinedKey_Shift {
            get {
                return ResourceManager.GetString("USerDefinedKey_Shift", resourceCulture);
            }
        }
        
        internal static string USerDefinedKey_Shift_F12 {
            get {
                return ResourceManager.GetString("USerDefinedKey_Shift_F12", resourceCulture);
            }
        }
        
        internal static string UserDefinedKeyActionType_Label {
            get {
                return ResourceManager.GetString("UserDefinedKeyActionType_Label", resourceCulture);
            }
        }
    }
}
