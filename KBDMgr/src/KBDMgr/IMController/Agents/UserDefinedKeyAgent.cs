using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Microsoft.Win32;

using Evritra.Modern.Contracts.KBDManager;

namespace KBDMgr.IMController.Agents
{
    

    /// <summary>
    /// This file contain specific methods required to identify the 
    /// connected user defined key and manage user defined key actions.
    /// </summary>
    class UserDefinedKeyAgent
    {
        #region Singleton
        // singleton
        private static volatile UserDefinedKeyAgent instance;
        private static object syncRoot = new Object();

        private string _actionType;
        public string CurrentUDKType
        {
            get
            {
                return _currentUDKType;
            }

            set
            {
                _currentUDKType = value;
            }
        }

        public string ActionType
        {
            get
            {
                return _actionType;
            }

            set
            {
                _actionType = value;
            }
        }

        #region private Members.

        public SelectFileInfo UpdatedSelectFileInfo
        {
            get
            {
                return _launchFilInfo;
            }

            set
            {
                _launchFilInfo = value;
            }
        }

        private readonly string HotKeyPressedEventName = "HotKeyPressed_38B75D20-C133-4368-8860-51AD2F0F9C69";
        private readonly string KBDMgrUDKRegistryNode = "SOFTWARE\\\\Evritra\\\\Evritra Settings KBDMgr\\\\UserDefinedKey";
        private readonly string ActionKey = "Action";
        private readonly string ParameterKey = "Parameter";
        private readonly string DisplayNameKey = "DisplayName";
        private readonly string FilePathKey = "FilePath";
        private readonly string FullName = "FullName";
        private readonly string SpecialKeyHelperAppName = "specialkeyhelper.exe";

        private string _currentUDKType;
        private SelectFileInfo _launchFilInfo;
        private List<string> udkTypeValues = new List<string>();

        #endregion

        
        /// <summary>
        /// constructor method
        /// </summary>
        private UserDefinedKeyAgent()
        {
            _launchFilInfo = new SelectFileInfo();
            // The startup cleanup walks only these four types.
            udkTypeValues.Add(((int)UserDefinedKeyTypeEnum.USER_DEFINED_KEY).ToString());
            udkTypeValues.Add(((int)UserDefinedKeyTypeEnum.USER_DEFINED_KEY_CTRL).ToString());
            udkTypeValues.Add(((int)UserDefinedKeyTypeEnum.USER_DEFINED_KEY_ALT).ToString());
            udkTypeValues.Add(((int)UserDefinedKeyTypeEnum.USER_DEFINED_KEY_SHIFT).ToString());
            
        }
        public static UserDefinedKeyAgent Instance
        {
            get
            {
                // Double-checked locking; the volatile field keeps a half-built instance from
                // being seen.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new UserDefinedKeyAgent();
                    }
                }
                return instance;
            }
        }
        #endregion

        /// <summary>
        /// Function to define AC key value into registry node
        /// </summary>
        /// <param name="type">action type to save into registry</param>
        /// <param name="value">action parameter to save into registry</param>
        /// <returns>True if key settings save in registry success else False</returns>
        public bool DefineKey(int type, string value)
        {
            return UpdateUDKRegistry(KBDMgrUDKRegistryNode, type, value);
        }

        /// <summary>
        /// check if UDK action is exist in registry
        /// </summary>
        /// <returns>True if exist else False</returns>
        public bool IsUDKDefined()
        {
            return IsRegistryValueAvailable(KBDMgrUDKRegistryNode, ActionKey);
        }

        // KeyMonitor components.

        /// <summary>
        /// Initialize UDK functionality
        /// </summary>
        /// <returns>True if success else False</returns>
        public bool Initialize()
        {
            bool success = true;

            try
            {
                foreach (string param in udkTypeValues)
                {
                    // Check for UDK-1, UDK-2, UDK-3, UDK-4
                    if (IsRegistryValueAvailable(KBDMgrUDKRegistryNode + "\\" + param, ActionKey) == true)
                    {
                        // Int32.MaxValue is the "not read" marker, so a missing Action value never
                        // reads as 0, the LaunchApp code.
                        int type = Int32.MaxValue;
                        string parameter = string.Empty;
                        // If UDK action is not LaunchApp
                        if (GetUDKTypeRegistryValues(KBDMgrUDKRegistryNode + "\\" + param, ref type, ref parameter, false) == true && type != (int)UserDefinedKeyOptionEnum.LAUNCH_APPLICATION_FILE)
                        {
                            //Delete launch app files
                            DeleteAllLaunchAppFiles(param);
                        }
                    }
                    else
                    {
                        // No action defined, remove leftover launch app files
                        FileList fileList = new FileList();
                        // The last argument selects display names; only the count matters here.
                        GetLaunchAppFileSettings(param, ref fileList, true);
                        if (fileList.Items.Count != 0)
                        {
                            DeleteAllLaunchAppFiles(param);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Function to check the user defined key event is occurred or not
        /// </summary>
        /// <returns>True if event occurred else False</returns>
        public bool WasSpecialKeyPressed()
        {
            bool result = false;
            try
            {
                // A zero timeout polls without blocking. If the helper has not created the event
                // yet, OpenExisting throws and the press is reported as not seen.
                using (EventWaitHandle pressedEvent = EventWaitHandle.OpenExisting(HotKeyPressedEventName))
                {
                    result = pressedEvent.WaitOne(0, true);
                }
            }
            catch (WaitHandleCannotBeOpenedException ex)
            {
                result = false;
            }
            catch (UnauthorizedAccessException ex)
            {
                result = false;
            }
            catch (Exception ex)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Start monitoring if the KBD special key (AC) is pressed or not
        /// </summary>
        /// <returns>Process id if started else 0</returns>
        public int StartSpecialKeyMonitor()
        {
            int id = 0;
            try
            {
                // The helper gets this process id as its only argument and must sit in the same
                // folder as this assembly.
                id = Process.Start(
                    AssemblyDirectory + "\\" + SpecialKeyHelperAppName,
                    Process.GetCurrentProcess().Id.ToString()).Id;
            }
            catch (Exception ex)
            {
                id = 0;
            }
            return id;
        }

        /// <summary>
        /// Kill the special key helper app instance
        /// </summary>
        /// <param name="processId">helper process id</param>
        /// <returns>True or False</returns>
        public bool EndSpecialKeyMonitor(int processId)
        {
            bool success = false;
            try
            {
                Process process = Process.GetProcessById(processId);
                if (process != null)
                {
                    process.Kill();
                }
                success = true;
            }
            catch (Exception ex)
            {
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Get the list of user defined key
        /// </summary>
        /// <param name="udkTypeList">out user defined key list</param>
        /// <returns>True if get key list success else False</returns>
        public bool GetUDKTypeList(ref UDKTypeList udkTypeList)
        {

            bool result = true;
            RegistryKey reg = null;
            try
            {

                // The 64-bit view is opened explicitly here, while writes go through
                // Registry.CurrentUser, which follows the process bitness.
                reg = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
                if (reg != null)
                {
                    // The hive handle is replaced by the subkey handle without being closed first.
                    reg = reg.OpenSubKey(KBDMgrUDKRegistryNode);
                    if (reg != null)
                    {
                        foreach (string userDefinedKeyType in reg.GetSubKeyNames())
                        {
                            string udkTypeRegPath = KBDMgrUDKRegistryNode + "\\" + userDefinedKeyType;
                            int udkActionType = Int32.MaxValue;
                            string udkActionParam = string.Empty;
                            UDKType udkType = new UDKType();
                            udkType.UDKSettingsList = new SettingList();
                            udkType.UDKFileList = new FileList();

                            // Update UDK Type 
                            Setting settingUDKType = new Setting();
                            settingUDKType.key = KBDManagerContractConstants.Get.UserDefinedKeyType;
                            settingUDKType.value = userDefinedKeyType;
                            udkType.UDKSettingsList.Items.Add(settingUDKType);

                            // A key whose values can't be read, or that has no Action left (cleared
                            // while it still had launch files), is left out of the list; its type
                            // setting is built but never added.
                            if (GetUDKTypeRegistryValues(udkTypeRegPath, ref udkActionType, ref udkActionParam) && udkActionType != Int32.MaxValue)
                            {
                                Setting settingActionType = new Setting();
                                settingActionType.key = KBDManagerContractConstants.Get.UserDefinedKeyActionType;

                                UserDefinedKeyOptionEnum actionTypeEnum = (UserDefinedKeyOptionEnum)udkActionType;
                                settingActionType.value = udkActionType.ToString();
                                udkType.UDKSettingsList.Items.Add(settingActionType);

                                if (actionTypeEnum == UserDefinedKeyOptionEnum.LAUNCH_APPLICATION_FILE)
                                {
                                    // Update files for launch app
                                    FileList fileList = new FileList();
                                    // On a read failure the empty file list from above is kept.
                                    if (GetLaunchAppFileSettings(userDefinedKeyType, ref fileList))
                                    {
                                        udkType.UDKFileList = fileList;
                                    }
                                }
                                else
                                {
                                    // For Input text, open web, send key sequence update parameterer.
                                    Setting settingUDKSequence = new Setting();
                                    // The action enum name is used as the setting key, so readers
                                    // look the parameter up by that name.
                                    settingUDKSequence.key = actionTypeEnum.ToString();
                                    // Convert virtual read from registry to key.
                                    if (actionTypeEnum == UserDefinedKeyOptionEnum.SEND_KEY_SEQUENCE)
                                    {
                                        settingUDKSequence.value = GetVirtualKeySeqence(udkActionParam);
                                    }
                                    else
                                    {
                                        settingUDKSequence.value = udkActionParam;
                                    }

                                    udkType.UDKSettingsList.Items.Add(settingUDKSequence);
                                }

                                udkTypeList.Items.Add(udkType);
                            }
                        }
                    }
                    if (reg != null)
                    {
                        reg.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                if (reg != null)
                {
                    reg.Close();
                }
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Get the launch app file settings under user defined key type
        /// </summary>
        /// <param name="type">user defined key type</param>
        /// <param name="fileList">file list collection</param>
        /// <param name="displayName">is Application Name or File path requried</param>
        /// <returns>True if success else False</returns>
        public bool GetLaunchAppFileSettings(string type, ref FileList fileList, bool displayName = true)
        {
            bool result = true;
            RegistryKey reg = null;
            try
            {
                string appLaunchFileRegPath = KBDMgrUDKRegistryNode + "\\" + type + @"\LaunchAppFile";
                reg = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
                if (reg != null)
                {
                    reg = reg.OpenSubKey(appLaunchFileRegPath);
                    if (reg != null)
                    {


                        foreach (string id in reg.GetSubKeyNames())
                        {
                            string appRegPath = appLaunchFileRegPath + "\\" + id;
                            string name = string.Empty;
                            string filePath = string.Empty;
                            if (GetFileInfo(appRegPath, ref name, ref filePath))
                            {
                                Setting setting = new Setting();
                                setting.key = id;
                                if (displayName)
                                {
                                    setting.value = name;
                                }
                                else
                                {
                                    setting.value = filePath;
                                }

                                fileList.Items.Add(setting);
                            }
                        }
                    }
                    // Only the subkey is closed: the base key is a system key, which is never closed.
                    if (reg != null)
                    {
                        reg.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                if (reg != null)
                {
                    reg.Close();
                }
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Get the launch app details from registry
        /// </summary>
        /// <param name="regPath">launch app registry path</param>
        /// <param name="fileDisplayName">app display name output</param>
        /// <param name="filePath">app file path full path</param>
        /// <returns></returns>
        public bool GetFileInfo(string regPath, ref string fileDisplayName, ref string filePath)
        {
            bool result = false;
            RegistryKey reg = null;
            try
            {
                reg = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
                if (reg != null)
                {
                    reg = reg.OpenSubKey(regPath);
                    if (reg != null)
                    {
                        // A missing DisplayName or FilePath makes ToString throw, and the entry is
                        // then treated as unreadable.
                        fileDisplayName = reg.GetValue(this.DisplayNameKey).ToString();
                        filePath = reg.GetValue(this.FilePathKey).ToString();
                        // One of the two being non-empty is enough for the entry to count.
                        if (!String.IsNullOrEmpty(fileDisplayName) || !String.IsNullOrEmpty(filePath))
                        {
                            result = true;
                        }
                    }
                    if (reg != null)
                    {
                        reg.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                if (reg != null)
                {
                    reg.Close();
                }
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Function to check if the registry value is available or not
        /// </summary>
        /// <param name="registryNode">registry path</param>
        /// <param name="registryKey">key path within registry node to check if the value is available or not</param>
        /// <returns>True or False</returns>
        private bool IsRegistryValueAvailable(string registryNode, string registryKey)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(registryNode))
                {
                    if (key != null)
                    {
                        if (key.GetValue(registryKey) != null)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return false;
        }

        /// <summary>
        /// Get UDK type settings
        /// </summary>
        /// <param name="registryNode">User defined key registry node</param>
        /// <param name="type">out UDK type registry value</param>
        /// <param name="parameters">out mapping value</param>
        /// <param name="readParam">True if read parameter mapping value else false</param>
        /// <returns>True or False</returns>
        private bool GetUDKTypeRegistryValues(string registryNode, ref int type, ref string parameters, bool readParam = true)
        {
            bool result = true;
            RegistryKey reg = null;
            try
            {

                reg = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
                if (reg != null)
                {
                    reg = reg.OpenSubKey(registryNode);
                    if (reg != null)
                    {
                        // Constantly update the action type and parameters
                        object action = reg.GetValue(ActionKey);
                        if (action != null)
                        {
                            type = Convert.ToInt32(action);
                        }
                        if (readParam && reg.GetValue(ParameterKey) != null)
                        {
                            // If action is send key sequence, need to convert to readable code.
                            if(reg.GetValueKind(ParameterKey)==RegistryValueKind.Binary)
                            {
                                byte[] byteArray = (byte[])reg.GetValue(ParameterKey);
                                // Binary values become dash-separated hex pairs such as "71-72",
                                // which GetVirtualKeySeqence later turns back into decimal codes.
                                parameters = BitConverter.ToString(byteArray);
                            }
                            else
                            {
                                object param = reg.GetValue(ParameterKey);
                                if (param != null)
                                {
                                    parameters = Convert.ToString(param);                                    
                                }
                            }
                        }
                    }
                }
                if (reg != null)
                {
                    reg.Close();
                }
            }
            catch (Exception ex)
            {
                if (reg != null)
                {
                    reg.Close();
                }
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Function to update UDK into registry
        /// </summary>
        /// <param name="registryNode">User defined key registry node</param>
        /// <param name="type">out UDK type registry value</param>
        /// <param name="parameters">out mapping value</param>
        /// <returns></returns>
        private bool UpdateUDKRegistry(string registryNode, int type, string parameters)
        {
            bool result = false;
            try
            {
                // Action and Parameter are written straight under the node passed in, with no UDK
                // type subkey.
                RegistryKey reg = Registry.CurrentUser.CreateSubKey(registryNode);
                reg.SetValue(ActionKey, type);
                reg.SetValue(ParameterKey, parameters);
                reg.Close();
                result = true;
            }
            catch (Exception ex)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Get UDK type settings
        /// </summary>
        /// <param name="registryNode"></param>
        /// <param name="type">out following action of UDK</param>
        /// <param name="parameters">out following action parameters</param>
        /// <returns></returns>
        private bool GetUDKRegistryValues(string registryNode, ref int type, ref string parameters)
        {
            bool result = true;
            RegistryKey reg = null;
            try
            {

                reg = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
                if (reg != null)
                {
                    reg = reg.OpenSubKey(registryNode);
                    if (reg != null)
                    {
                        object action = reg.GetValue(ActionKey);
                        if (action != null)
                        {
                            type = Convert.ToInt32(action);
                        }
                        object param = reg.GetValue(ParameterKey);
                        if (param != null)
                        {
                            parameters = Convert.ToString(param);
                        }

                    }
                }
                if (reg != null)
                {
                    reg.Close();
                }
            }
            catch (Exception ex)
            {
                if (reg != null)
                {
                    reg.Close();
                }
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Function to update the user defined key settings into
        /// Registry
        /// </summary>
        /// <param name="udkTypeList">user defined key type list</param>
        /// <param name="launchFileInfo">launch app file details</param>
        /// <returns></returns>
        public bool UpdateUDKTypeList(UDKTypeList udkTypeList, SelectFileInfo launchFileInfo = null)
        {
            bool result = true;

            if (udkTypeList == null || udkTypeList.Items.Count == 0)
            {
                // Nothing to update
                return false;
            }

            foreach (UDKType udkType in udkTypeList.Items)
            {
                // Any key that fails to update makes the whole update report failure.
                result = UpdateUDKType(udkType, launchFileInfo) && result;
            }
            return result;
        }

        /// <summary>
        /// Reset the selected launch file details
        /// </summary>
        /// <param name="fileId">file id to keep, if any</param>
        public void ResetLaunchFileInfo(string fileId = null)
        {
            _launchFilInfo.DisplayName = string.Empty;
            if (string.IsNullOrEmpty(fileId))
            {
                _launchFilInfo.FileID = string.Empty;
            }
            else
            {
                _launchFilInfo.FileID = fileId;
            }
            _launchFilInfo.FilePath = string.Empty;
        }

        /// <summary>
        /// Function to update user defined key 
        /// </summary>
        /// <param name="udkType">user defined key</param>
        /// <param name="launchFileInfo">launch app file details</param>
        /// <returns></returns>
        private bool UpdateUDKType(UDKType udkType, SelectFileInfo launchFileInfo = null)
        {
            bool result = false;

            if (udkType.UDKSettingsList == null || udkType.UDKSettingsList.Items.Count == 0)
            {
                // Nothing to update
                return false;
            }

            try
            {
                // Get UDK type
                Setting udkTypeSetting = udkType.UDKSettingsList.Items.Find(x => x.key == KBDManagerContractConstants.Get.UserDefinedKeyType);

                if (udkTypeSetting != null)
                {
                    // Get UDK action type
                    Setting udkActionSetting = udkType.UDKSettingsList.Items.Find(x => x.key == KBDManagerContractConstants.Get.UserDefinedKeyActionType);

                    if (udkActionSetting != null)
                    {
                        // Update action type in registry
                        string udkTypeRegPath = KBDMgrUDKRegistryNode + "\\" + udkTypeSetting.value;
                        RegistryKey reg = Registry.CurrentUser.CreateSubKey(udkTypeRegPath);
                        // Action is written before the parameter checks, so it stays saved even if
                        // a later step throws.
                        reg.SetValue(ActionKey, Convert.ToInt32(udkActionSetting.value));

                        UserDefinedKeyOptionEnum actionType = (UserDefinedKeyOptionEnum)Convert.ToInt32(udkActionSetting.value);

                        if (actionType == UserDefinedKeyOptionEnum.LAUNCH_APPLICATION_FILE)
                        {
                            // Without file info only the action type changes and existing files
                            // and parameter stay as they are.
                            if (launchFileInfo != null)
                            {
                                // Update file path and display name
                                UpdateLaunchAppFileSettings(udkTypeSetting.value, launchFileInfo);

                                // Clear Paramter value
                                reg.SetValue(ParameterKey, String.Empty);
                            }
                        }
                        else
                        {
                            string udkActionParam = String.Empty;
                            // Get UDK action parameter value.
                            if (GetUDKActionParams(udkType.UDKSettingsList, actionType, ref udkActionParam))
                            {
                                // If there is no parameter i.e the user cleared the defined key 
                                // remove the registry key altogether.
                                if (String.IsNullOrEmpty(udkActionParam))
                                {
                                    // An empty parameter clears the key. The whole key is removed
                                    // only when it has no launch files left.
                                    DeletUserDefinedKey(udkTypeSetting.value);
                                }
                                else
                                {
                                    // Update parameter value
                                    // Convert into virtual key while writing into registry.
                                    if (actionType == UserDefinedKeyOptionEnum.SEND_KEY_SEQUENCE)
                                    {
                                        // Parameter value into virtual key list and write to REG_BINARY.
                                        List<byte> paramList = GetVirtualKeyByteList(udkActionParam);
                                        // If no key code could be converted, the old parameter
                                        // stays.
                                        if (paramList.Count > 0)
                                        {
                                            reg.SetValue(ParameterKey, paramList.ToArray());
                                        }
                                    }
                                    else
                                    {
                                        reg.SetValue(ParameterKey, udkActionParam);
                                    }
                                    
                                }
                            }
                        }
                        reg.Close();
                    }
                    // True as soon as the type setting is present, even if the action setting is
                    // missing and nothing was written.
                    result = true;
                }
            }
            catch (Exception ex)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Get UDK action parameter details within UDK setting list
        /// </summary>
        /// <param name="settingsList">UDK setting list</param>
        /// <param name="actionType">action type</param>
        /// <param name="parameter">out parmaeter value</param>
        /// <returns></returns>
        private bool GetUDKActionParams(SettingList settingsList, UserDefinedKeyOptionEnum actionType, ref string parameter)
        {
            bool result = true;
            parameter = string.Empty;
            switch (actionType)
            {
                case UserDefinedKeyOptionEnum.INPUT_TEXT:
                    Setting textSetting = settingsList.Items.Find(x => x.key == KBDManagerContractConstants.Get.UserDefinedKeyText);
                    if (textSetting != null)
                    {
                        parameter = textSetting.value;
                    }
                    break;
                case UserDefinedKeyOptionEnum.OPEN_WEB:
                    Setting webSetting = settingsList.Items.Find(x => x.key == KBDManagerContractConstants.Get.UserDefinedKeyWebURL);
                    if (webSetting != null)
                    {
                        parameter = webSetting.value;
                    }
                    break;
                case UserDefinedKeyOptionEnum.SEND_KEY_SEQUENCE:
                    Setting sequenceSetting = settingsList.Items.Find(x => x.key == KBDManagerContractConstants.Get.UserDefinedKeyKeySequence);
                    if (sequenceSetting != null)
                    {
                        parameter = sequenceSetting.value;
                    }
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Function to update the launch app file settings
        /// </summary>
        /// <param name="type">user defined key type</param>
        /// <param name="launchAppInfo">select launch app info</param>
        /// <returns></returns>
        public bool UpdateLaunchAppFileSettings(string type, SelectFileInfo launchAppInfo)
        {
            bool result = true;
            try
            {
                string appLaunchFileRegPath = KBDMgrUDKRegistryNode + "\\" + type + @"\LaunchAppFile";

                // Create new guid
                Guid guid = Guid.NewGuid();
                // Every call adds a new braced GUID subkey, so the same file can be stored twice
                // unless IsLaunchAppFileExist is checked first.
                string appRegPath = appLaunchFileRegPath + "\\" + guid.ToString("B");
                result = UpdateUDKFileRegistry(appRegPath, launchAppInfo);
                if (result)
                {
                    _launchFilInfo.DisplayName = launchAppInfo.DisplayName;
                    _launchFilInfo.FileID = guid.ToString("B");
                }
            }
            catch (Exception ex)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Check whether given file path is already in menu list or not
        /// </summary>
        /// <param name="type">user defined type</param>
        /// <param name="filePath">file path</param>
        /// <param name="fileId">out fileId if available</param>
        /// <returns></returns>
        public bool IsLaunchAppFileExist(string type, string filePath, ref string fileId)
        {
            bool fileExist = false;
            try
            {
                FileList fileList = new FileList();
                if (GetLaunchAppFileSettings(type, ref fileList, false))
                {
                    Setting setting =
                            fileList.Items.Where(x => x.value == filePath).ToList().FirstOrDefault();
                        if (setting != null)
                        {
                            fileId = setting.key;
                            fileExist = true;
                        }
                }
            }
            catch (Exception ex)
            {
                fileExist = false;
            }
            return fileExist;
        }
        /// <summary>
        /// Delete Launch app registry details
        /// </summary>
        /// <param name="type"></param>
        /// <param name="fileID"></param>
        /// <returns></returns>
        public bool DeleteLaunchAppFile(string type, string fileID)
        {
            RegistryKey reg = null;
            bool success = true;
            try
            {
                reg = Registry.CurrentUser.OpenSubKey(KBDMgrUDKRegistryNode + "\\" + type + @"\LaunchAppFile", true);
                if (reg != null)
                {
                    reg.DeleteSubKey(fileID);
                }
                if (reg != null)
                {
                    reg.Close();
                }
            }
            catch (Exception ex)
            {
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Delete all the launch app file under the given type
        /// </summary>
        /// <param name="type">UserdefindKeytype</param>
        /// <returns></returns>
        public bool DeleteAllLaunchAppFiles(string type)
        {
            RegistryKey reg = null;
            bool success = true;
            try
            {
                reg = Registry.CurrentUser.OpenSubKey(KBDMgrUDKRegistryNode + "\\" + type, true);
                if (reg != null)
                {
                    // A missing LaunchAppFile leaves nothing to delete.
                    reg.DeleteSubKeyTree("LaunchAppFile", false);
                }
                if (reg != null)
                {
                    reg.Close();
                }
            }
            catch (Exception ex)
            {
                success = false;
            }
            return success;
        }


        /// <summary>
        /// Delete user defined key type from registry
        /// </summary>
        /// <param name="type">user defined key type</param>
        /// <returns></returns>
        public bool DeletUserDefinedKey(string type)
        {
            RegistryKey reg = null;
            bool success = true;
            try
            {
                var fileList = new FileList();
                // The result is not checked; a read failure leaves the list empty, so the whole
                // key is deleted.
                GetLaunchAppFileSettings(type, ref fileList);
                if (fileList.Items.Count == 0)
                {
                    reg = Registry.CurrentUser.OpenSubKey(KBDMgrUDKRegistryNode, true);
                    if (reg != null)
                    {
                        reg.DeleteSubKeyTree(type);
                    }
                    if (reg != null)
                    {
                        reg.Close();
                    }
                    
                }
                else
                {
                    reg = Registry.CurrentUser.OpenSubKey(KBDMgrUDKRegistryNode + "\\" + type, true);
                    if (reg != null)
                    {
                        // Either value may already be missing, which leaves nothing to delete.
                        reg.DeleteValue(ActionKey, false);
                        reg.DeleteValue(ParameterKey, false);
                    }
                    if (reg != null)
                    {
                        reg.Close();
                    }
                }                
            }
            catch (Exception ex)
            {
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Function to update the file details in registry
        /// </summary>
        /// <param name="registryNode">registry path</param>
        /// <param name="launchAppInfo">launch file details</param>
        /// <returns></returns>
        private bool UpdateUDKFileRegistry(string registryNode, SelectFileInfo launchAppInfo)
        {
            bool result = false;

            try
            {
                RegistryKey reg = Registry.CurrentUser.CreateSubKey(registryNode);
                reg.SetValue(this.DisplayNameKey, launchAppInfo.DisplayName);
                reg.SetValue(this.FilePathKey, launchAppInfo.FilePath);
                SecurityInfo secInfo = new SecurityInfo();
                FileSecurityAgent fAgent = new FileSecurityAgent();

                // if the selected app is an application and not a script, we need to retrieve
                // security information about that software - get signature, get file attribute
                if (launchAppInfo.IsApplication)
                {
                    fAgent.GetSecurityInfoFromFile(launchAppInfo.FilePath, ref secInfo);
                }

                // false (non-UWP) by default, but set to UWP if applicable
                if (launchAppInfo.Type == AppType.UAP)
                {
                    reg.SetValue(FullName, launchAppInfo.FullName);
                    // The UAP type is set after GetSecurityInfoFromFile so that call cannot
                    // overwrite it.
                    secInfo.Type = SecurtityType.UAP;
                }

                // write all security info, whether it be UAP or non-UWP
                fAgent.WriteSecurityInfoToRegistry(ref reg, secInfo);

                reg.Close();
                result = true;
            }
            catch (Exception ex)
            {
                result = false;
            }
            return result;
        }
        #region private methods
        /// <summary>
        /// Get current application directory
        /// </summary>
        public string AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI; unescaping handles spaces and other encoded characters
                // in the path.
                UriBuilder uri = new UriBuilder(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
                return Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            }
        }







        /// <summary>
        /// Convert virtual key code to byte list
        /// These codes are 8 charactor hex string (e.g 0x00000071)
        /// The last byte stored in  virtual key code string should be 
        /// converted to virtual key i.e byte
        /// </summary>
        /// <param name="keySequence"></param>
        /// <returns></returns>
        List<byte> GetVirtualKeyByteList(string keySequence)
        {
            List<byte> virtualKeyListString = new List<byte>();
            try
            {
                // Input is decimal codes separated by spaces; a bad token empties the list, so no
                // truncated sequence is stored.
                string[] keyArry = keySequence.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string key in keyArry)
                {                   
                    // Only the low byte of each decimal code is kept (little-endian on Windows),
                    // so 113 is stored as 0x71 and codes above 255 lose their upper bytes.
                    byte[] keyBytes = BitConverter.GetBytes(Convert.ToInt32(key));
                    if(keyBytes.Count() > 0) virtualKeyListString.Add(keyBytes[0]);
                }
            }
            catch(Exception ex)
            {
                virtualKeyListString.Clear();
            }

            return virtualKeyListString;
        }
        /// <summary>
        /// Function to form xx xx xx string from DDDDDDXX format
        /// </summary>
        /// <param name="parameter">registry value</param>
        /// <returns>xx xx xx</returns>
        private string GetVirtualKeySeqence(string parameter)
        {
            string sequence = string.Empty;
            try
            {
                // The stored form is the BitConverter.ToString text of the REG_BINARY bytes, e.g.
                // "71-72" becomes "113 114"; any unparsable part stops the loop and returns the
                // keys converted so far.
                string[] seqArray = parameter.Split('-');
                foreach(string seq in seqArray)
                {
                    int key = int.Parse(seq, System.Globalization.NumberStyles.HexNumber);
                    sequence = sequence + key + " ";
                }
                sequence = sequence.Trim();
            }
            catch(Exception ex)
            {

            }
            return sequence;
        }

        #endregion
    }
}
