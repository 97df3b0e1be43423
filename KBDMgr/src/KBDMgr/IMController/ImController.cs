/*
 * Serves the keyboard manager's contract requests by turning them into agent calls and wrapping
 * the outcomes in response objects. Reads gather Fn state, layout name, machine type, Fn/Ctrl swap
 * and user-defined key data into setting lists. Writes walk a request's settings and pass them to
 * BaseUtilityAgent, carrying one shared reboot flag through the calls. User-defined key requests
 * go through the UserDefinedKeyAgent singleton. Its ActionType, CurrentUDKType and
 * UpdatedSelectFileInfo carry state between SetKBDManagerSettingsLong, the static dialog procedure
 * and the response built afterwards.
 */
using KBDMgr.IMController;
using KBDMgr.IMController.Agents;
using KBDMgr.IMController.CommonDlg;
using Evritra.Modern.Contracts.KBDManager;
using System;
using System.Linq;

namespace KBDMgr.IMController
{
    /// <summary>
    /// External interface to provide functionalities of KBD manager
    /// </summary>
    class ImController
    {
        /// <summary>
        /// returns status of execution
        /// </summary>
        const int FailStatus = 1;
        /// <summary>
        /// returns status of execution
        /// </summary>
        const int SuccessStatus = 0;


        /// <summary>
        /// Each controller builds its own agents, except the user-defined key agent, which is the
        /// shared singleton instance.
        /// </summary>
        CapabilityAgent _capabilityAgent;
        FnStateAgent _fnStateAgent;
        FnCtrlSwapAgent _fnCtrlSwapAgent;
        KeyboardMapAgent _keyboardMapAgent;
        UserDefinedKeyAgent _userDefinedKeyAgent;
        BaseUtilityAgent _baseUtilityAgent;
        /// <summary>
        /// constructor
        /// </summary>
        public ImController()
        {
            _capabilityAgent = new CapabilityAgent();
            _fnStateAgent = new FnStateAgent();
            _fnCtrlSwapAgent = new FnCtrlSwapAgent();
            _keyboardMapAgent = new KeyboardMapAgent();
            _userDefinedKeyAgent = UserDefinedKeyAgent.Instance;
            _baseUtilityAgent = new BaseUtilityAgent();
        }

        /// <summary>
        /// Fetch kbd primary/fnsticky/fn lock capabilities
        /// </summary>
        /// <returns></returns>
        public CapabilityResponse GetCapability()
        {
            // Both agents are passed by ref, so the capability agent can replace the controller's
            // own instances.
            return _capabilityAgent.GetCapability(ref _fnStateAgent, ref _keyboardMapAgent);
        }

        /// <summary>
        /// Get KBD manager settings
        /// </summary>
        /// <returns></returns>
        public KBDManagerSettingsResponse GetKBDManagerSettings()
        {
            // Items are added in this order: the three Fn state entries (only when GetFnState
            // succeeds), layout name, machine type, then Fn/Ctrl swap. User-defined key data goes
            // in its own list.
            var response = new KBDManagerSettingsResponse();

            var settingsList = new SettingList();
            var UDKTypeList = new UDKTypeList();

            AddFnState(ref settingsList);
            settingsList.Items.Add(GetKBDMapSettings());
            settingsList.Items.Add(GetKBDMachineType());
            settingsList.Items.Add(GetFnCtrlSwapSetting());
            
            AddUDKSetting(ref UDKTypeList);
            response.UDKTypeList = UDKTypeList; 
            response.List = settingsList;
            return response;
        }

        /// <summary>
        /// Set KBD manager settings
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public CommonResponse SetKBDManagerSettings(KBDManagerSettingsRequest request)
        {
            // Never changed below, so the response always reports success. Only the reboot flag
            // carries information back from the setters.
            int setResult = SuccessStatus;
            bool bRebootRequired = false;

            // A null request or list still gets a success response, with no reboot.
            if (request != null && request.List != null)
            {
                // Items are handled in request order; unknown keys and empty values are skipped.
                foreach (var element in request.List.Items)
                {
                    if (element.key == KBDManagerContractConstants.Get.PrimaryFunction)
                    {
                        if (!String.IsNullOrEmpty(element.value))
                        {
                            // The primary function and Fn/Ctrl swap setters set the shared reboot
                            // flag from the library; Fn sticky and Fn lock leave it as it is.
                            SetPrimaryFunction(element.value, ref bRebootRequired);
                        }
                    }
                    else if (element.key == KBDManagerContractConstants.Get.FnStickKey)
                    {
                        if (!String.IsNullOrEmpty(element.value))
                        {
                            SetFnStickKey(element.value, ref bRebootRequired);
                        }
                    }
                    else if (element.key == KBDManagerContractConstants.Get.FnLock)
                    {
                        if (!String.IsNullOrEmpty(element.value))
                        {
                            SetFnLock(element.value, ref bRebootRequired);
                        }
                    }
                    else if (element.key == KBDManagerContractConstants.Get.FnCtrlSwap)
                    {
                        if (!String.IsNullOrEmpty(element.value))
                        {
                            SetFnKeyLocation(element.value, ref bRebootRequired);
                        }
                    }
                }

                // User-defined key changes are applied after the Fn settings, and only when the
                // list has items.
                if ((request.UDKTypeList != null) && (request.UDKTypeList.Items.Count > 0))
                {
                    SetUDKTypeList(request.UDKTypeList);
                }
            }
            
            return CreateSetResponse(setResult, bRebootRequired, string.Empty);             
        }

        /// <summary>
        /// Restart the machine
        /// </summary>
        /// <returns></returns>
        public CommonResponse RestartMachine()
        {
            // A true result from the agent maps to SuccessStatus, and a false one to FailStatus.
            bool result = _fnStateAgent.RestartMachine();
            return CreateSetResponse(result ? SuccessStatus : FailStatus, false, string.Empty);
        }

        public CommonResponse StartSpecialKeyMonitor()
        {
            // Any non-zero number from the agent counts as success and is also returned in Result.
            // Example: 1234 gives ErrorCode "0" and Result "1234", while 0 gives ErrorCode "1" and
            // Result "0".
            int result = _userDefinedKeyAgent.StartSpecialKeyMonitor();
            return CreateSetResponse(result != 0 ? SuccessStatus : FailStatus, false, result.ToString());
        }

        /// <summary>
        /// Insert settings which needs to be unchanged for change response
        /// </summary>
        public KBDManagerSettingsResponse CreateResponseOnSettingsChange()
        {
            // Carries only the Fn state entries and an empty user-defined key list.
            var response = new KBDManagerSettingsResponse();
            var settingsList = new SettingList();
            var UDKTypeList = new UDKTypeList();

            AddFnState(ref settingsList);
                        
            response.List = settingsList;
            response.UDKTypeList = UDKTypeList;

            return response;
        }

        public CommonResponse EndSpecialKeyMonitor(EndSpecialKeyMonitorRequest request)
        {
            int result = FailStatus;
            // Without a request or process ID the result is FailStatus. A non-numeric ID makes
            // Convert.ToInt32 throw, and nothing here catches it.
            if ((request != null) && !String.IsNullOrEmpty(request.ProcessID))
            {
                // The mapping is inverted relative to RestartMachine: a false return from the
                // agent yields SuccessStatus.
                result = !_userDefinedKeyAgent.EndSpecialKeyMonitor(Convert.ToInt32(request.ProcessID)) ? SuccessStatus : FailStatus;
            }

            return CreateSetResponse(result, false, string.Empty);
        }


        public CommonResponse Initialize()
        {
            // Reports the agent's boolean initialization result as a status code.
            return CreateSetResponse(_userDefinedKeyAgent.Initialize() ? SuccessStatus : FailStatus, false, string.Empty);
        }

        public CommonResponse DeleteUserDefinedKeyApplication(KBDManagerSettingsRequest request)
        {
            if ((request != null) && (request.UDKTypeList != null) && (request.UDKTypeList.Items != null))
            {
                // Only the first user-defined key type in the request is used; without its type
                // setting, nothing is deleted.
                var type = request.UDKTypeList.Items.FirstOrDefault();
                if (type != null)
                {
                    var udkTypeSetting = type.UDKSettingsList.Items.Find(x => x.key == KBDManagerContractConstants.Get.UserDefinedKeyType);
                    if (udkTypeSetting != null)
                    {
                        foreach (var udkFileInfo in type.UDKFileList.Items)
                        {
                            // Each entry's key is passed as the file to delete.
                            UserDefinedKeyAgent.Instance.DeleteLaunchAppFile(udkTypeSetting.value, udkFileInfo.key);
                        }
                        // If no apps remain, clear the key's profile as well
                        FileList fileList = new FileList();
                        // The list is read again after the deletions, so the emptiness check sees
                        // the remaining files.
                        UserDefinedKeyAgent.Instance.GetLaunchAppFileSettings(udkTypeSetting.value, ref fileList, true);
                        if (fileList.Items.Count == 0)
                        {
                            UserDefinedKeyAgent.Instance.DeletUserDefinedKey(udkTypeSetting.value);
                        }
                    }
                }
            }
            // Reports success whatever the deletions did, and also when the request was
            // incomplete.
            return CreateSetResponse(SuccessStatus, false, string.Empty);
        }

        public KBDManagerSettingsResponse SetKBDManagerSettingsLong(KBDManagerSettingsRequest request)
        {
            Setting RequestType = null;
            UDKType udkType = null;
            

            if ((request != null) && (request.RequestList != null) && (request.UDKTypeList != null))
            {
                if (request.RequestList.Items != null)
                {
                    // The value of this Type setting later picks the file-open dialog or the
                    // application selector.
                    RequestType = request.RequestList.Items.Find(x => x.key == KBDManagerContractConstants.Get.Type);
                }

                if (request.UDKTypeList.Items != null)
                {
                    udkType = request.UDKTypeList.Items.FirstOrDefault();
                }

                if ((udkType != null) && (RequestType != null))
                {
                    var udkLaunchFileTypeSetting = udkType.UDKSettingsList.Items.Find(x => x.key == KBDManagerContractConstants.Get.UserDefinedKeyType);
                    if (udkLaunchFileTypeSetting != null)
                    {
                        var udkActionTypeSetting = udkType.UDKSettingsList.Items.Find(x => x.key == KBDManagerContractConstants.Get.UserDefinedKeyActionType);
                        if (udkActionTypeSetting != null)
                        {
                            // ActionType is written only when the setting is present, so an
                            // earlier value on the singleton can remain, pass the null check
                            // below and be used.
                            UserDefinedKeyAgent.Instance.ActionType = udkActionTypeSetting.value;
                        }
                        // Always overwritten here, unlike ActionType, so it holds the type from
                        // this request.
                        UserDefinedKeyAgent.Instance.CurrentUDKType = udkLaunchFileTypeSetting.value;

                        if (UserDefinedKeyAgent.Instance.ActionType != null
                            && UserDefinedKeyAgent.Instance.CurrentUDKType != null)
                        {
                            // The static procedure reads and writes the singleton directly; it
                            // gets only these three strings from here.
                            InvokeFileOrAppSelectorDialogProc(RequestType.value, udkLaunchFileTypeSetting.value, UserDefinedKeyAgent.Instance.ActionType);
                        }
                    }                     
                }
            }

            // Built even when no dialog was shown, so it reflects whatever the singleton last
            // stored.
            return CreateUDKOpenFileSetResponse(UserDefinedKeyAgent.Instance.UpdatedSelectFileInfo);
        }

        /// <summary>
        /// Nothing happens unless all three strings are non-empty.
        /// </summary>
        public static void InvokeFileOrAppSelectorDialogProc(string requestType, string udkTypeValue, string actionType)
        {
            if (!String.IsNullOrEmpty(requestType)
                                    && !String.IsNullOrEmpty(udkTypeValue)
                                    && !String.IsNullOrEmpty(actionType))
            {
                // The string is parsed as an integer; any value other than CommonFileOpen's number
                // opens the application selector.
                Int32 type = Convert.ToInt32(requestType);
                DialogInvoker dialogInvoker = new DialogInvoker();
                var result = System.Windows.Forms.DialogResult.None;
                if (type == (Int32)DialogType.CommonFileOpen)
                {
                    result = dialogInvoker.Invoke(DialogType.CommonFileOpen);
                }
                else
                {
                    result = dialogInvoker.Invoke(DialogType.AppSelector);
                }

                // Any result other than OK clears the agent's launch-file info by passing null.
                if (result == System.Windows.Forms.DialogResult.OK)
                {

                    var selectedFileInfo = dialogInvoker.GetSelectedFileInfo();
                    var selectedUDKTypeList = new UDKTypeList();
                    var changedUDKType = new UDKType();
                    changedUDKType.UDKSettingsList = new SettingList();

                    var udkLaunchFileTypeSetting = new Setting();
                    udkLaunchFileTypeSetting.key = KBDManagerContractConstants.Get.UserDefinedKeyType;
                    udkLaunchFileTypeSetting.value = udkTypeValue;

                    string outAppFileId = string.Empty;
                    // Check if the same Path is already present
                    // if same path is present, then update as current selection
                    if (UserDefinedKeyAgent.Instance.IsLaunchAppFileExist(udkTypeValue, selectedFileInfo.FilePath, ref outAppFileId))
                    {
                        // Returning here means no duplicate entry is added and UpdateUDKTypeList
                        // is skipped.
                        UserDefinedKeyAgent.Instance.ResetLaunchFileInfo(outAppFileId);
                        return;
                    }

                    var udkActionTypeSetting = new Setting();
                    udkActionTypeSetting.key = KBDManagerContractConstants.Get.UserDefinedKeyActionType;
                    udkActionTypeSetting.value = actionType;

                    // The change carries the key type and the action type, in that order, beside
                    // the selected file.
                    changedUDKType.UDKSettingsList.Items.Add(udkLaunchFileTypeSetting);
                    changedUDKType.UDKSettingsList.Items.Add(udkActionTypeSetting);
                    selectedUDKTypeList.Items.Add(changedUDKType);

                    // Here the chosen file is passed along, whereas SetUDKTypeList passes null.
                    UserDefinedKeyAgent.Instance.UpdateUDKTypeList(selectedUDKTypeList, selectedFileInfo);
                }
                else
                {
                    UserDefinedKeyAgent.Instance.ResetLaunchFileInfo(null);
                }
            }
        }

        /// <summary>
        /// Adds all three entries or none, depending on GetFnState. Primary function uses the
        /// Select/UnSelect tokens that SetPrimaryFunction compares against; sticky and lock are
        /// written with ToString.
        /// </summary>
        private bool AddFnState(ref SettingList slist)
        {
            bool result = false;
            if (_fnStateAgent.GetFnState())
            {
                Setting primaryFn = new Setting();
                primaryFn.key = KBDManagerContractConstants.Get.PrimaryFunction;
                primaryFn.value = _fnStateAgent.FnPrimaryFunction ? KBDManagerContractConstants.Get.Select : KBDManagerContractConstants.Get.UnSelect;

                Setting fnStickKey = new Setting();
                fnStickKey.key = KBDManagerContractConstants.Get.FnStickKey;
                fnStickKey.value = _fnStateAgent.FnStickKey.ToString();

                Setting fnLock = new Setting();
                fnLock.key = KBDManagerContractConstants.Get.FnLock;
                fnLock.value = _fnStateAgent.FnLock.ToString();

                slist.Items.Add(primaryFn);
                slist.Items.Add(fnStickKey);
                slist.Items.Add(fnLock);
                result = true;
            }
            return result;

        }


        /// <summary>
        /// Get Keyboard map settings
        /// </summary>
        /// <returns></returns>
        private Setting GetKBDMapSettings()
        {
            // The layout stays an empty string unless GetKBDLayoutName fills it.
            Setting KBDMapSettings = new Setting() { key = KBDManagerContractConstants.Get.KBDLayoutName };
            string layout = String.Empty;
            
            _keyboardMapAgent.GetKBDLayoutName(ref layout);
            KBDMapSettings.value = layout;
            return KBDMapSettings;
        }

        private Setting GetKBDMachineType()
        {
            Setting KBDMachineTypeSettings = new Setting() { key = KBDManagerContractConstants.Get.KBDMachineType };
            // Uses a new agent, not the controller's _keyboardMapAgent. The value is sent as the
            // enum member's name.
            var keyboardMapAgent = new KeyboardMapAgent();
            KBDMachineType kbdMachineType = KBDMachineType.Other;
            keyboardMapAgent.GetKBDMachineType(out kbdMachineType);
            KBDMachineTypeSettings.value = kbdMachineType.ToString();
            return KBDMachineTypeSettings;
        }

        private Setting GetFnCtrlSwapSetting()
        {
            Setting fnCtrlSwapSettings = new Setting() { key = KBDManagerContractConstants.Get.FnCtrlSwap };
            // Sent as the bool's text, "True" or "False", which is the form SetFnKeyLocation tests
            // for, so a value read here can be sent back unchanged.
            bool isCtrlHotKeyPressChecked = false;
            _fnCtrlSwapAgent.GetFnKeyLocation(ref isCtrlHotKeyPressChecked);
            fnCtrlSwapSettings.value = isCtrlHotKeyPressChecked.ToString();
            return fnCtrlSwapSettings;

        }

        private bool AddUDKSetting(ref UDKTypeList sList)
        {
            // Returns false if the agent throws; GetKBDManagerSettings ignores the returned value.
            bool hr = true;
            try
            {
                _userDefinedKeyAgent.GetUDKTypeList(ref sList);
            }
            catch (Exception)
            {
                hr = false;
            }

            return hr;
        }

        /// <summary>
        /// set primary fnction status
        /// </summary>
        private void SetPrimaryFunction(string setValue, ref bool bRebootRequired)
        {
            // Only the Select token turns the primary function on; any other value turns it off.
            _baseUtilityAgent.SelectPrimaryFunction(setValue.Equals(KBDManagerContractConstants.Get.Select), ref bRebootRequired);
        }

        private void SetFnStickKey(string setValue, ref bool bRebootRequired)
        {
            // Only the exact string "True" enables; any other value disables. Needs no restart, so
            // the reboot flag that an earlier setting set is kept.
            _baseUtilityAgent.EnableFnSticky(setValue == "True");
        }

        private void SetFnLock(string setValue, ref bool bRebootRequired)
        {
            // Same exact "True" test as Fn sticky; the reboot flag passes through untouched.
            _baseUtilityAgent.LockFnLock(setValue == "True");
        }

        private void SetFnKeyLocation(string setValue, ref bool bRebootRequired)
        {
            // Same exact "True" test; the library writes the shared reboot flag.
            _baseUtilityAgent.SetFnKeyLocation(setValue == "True", ref bRebootRequired);
        }

        private void SetUDKTypeList(UDKTypeList udkTypeList)
        {
            // No file info is passed, unlike the dialog path in InvokeFileOrAppSelectorDialogProc.
            _userDefinedKeyAgent.UpdateUDKTypeList(udkTypeList, null);
        }

        private KBDManagerSettingsResponse CreateUDKOpenFileSetResponse(SelectFileInfo fileInfo)
        {
            var response = new KBDManagerSettingsResponse();
            response.List = new SettingList();
            response.UDKTypeList = new UDKTypeList();
            UDKType initializedUDKInfo = new UDKType();
            initializedUDKInfo.UDKSettingsList = new SettingList();
            initializedUDKInfo.UDKFileList = new FileList();

            // One file entry is added only if the display name or file ID is non-empty; its key is
            // the file ID and its value the display name.
            if (!String.IsNullOrEmpty(fileInfo.DisplayName) || !String.IsNullOrEmpty(fileInfo.FileID))
            {
                Setting fileInfoSetting = new Setting();
                fileInfoSetting.key = fileInfo.FileID;
                fileInfoSetting.value = fileInfo.DisplayName;
                initializedUDKInfo.UDKFileList.Items.Add(fileInfoSetting);
            }
            
            // The response always holds exactly one user-defined key type, even when its file list
            // is empty.
            response.UDKTypeList.Items.Add(initializedUDKInfo);
            return response;
        }

        private CommonResponse CreateSetResponse(int error, bool bRebootRequired, string result)
        {
            // The status is sent as decimal text, so SuccessStatus becomes "0" and FailStatus
            // becomes "1".
            CommonResponse commonResponse = new CommonResponse()
            {
                ErrorCode = error.ToString(),
                RebootRequired = bRebootRequired,
                Result = result
            };

            return commonResponse;
        }
        
    }
}
