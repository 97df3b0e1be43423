/*
 * Keeps the keyboard-manager state in one shared, lazily created instance and translates between
 * that state and the key/value setting lists exchanged with an ImController. GetCapabilities and
 * GetKBDManagerSettings fill the capability flags, the current settings and the user-defined-key
 * list from controller responses. The setter methods each build a request from one or more
 * settings and return the response's RebootRequired flag, or false when no response comes back.
 * Two long-running operations, the Fn-lock monitor loop and the application select dialog, each
 * use a running flag, a cancellation token source and a stop event.
 * StopLongTimeAndIntermediateRequest cancels both and blocks until each has signalled that it
 * ended.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.Tracing;
using System.Linq;
using System.Threading.Tasks;

namespace Sections.KeyboardManager.Model
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using KBDMgr.IMController;
    using Evritra.Modern.Contracts.KBDManager;
    using KBDMgr.ViewModel;
    using System.Windows.Threading;

    /// <summary>
    /// The constructor is private, so the only instance is the one Instance creates on first read.
    /// The view model, the monitor thread and the dialog all share its flags and
    /// UserDefinedKeyList.
    /// </summary>
    public class KBDManagerDataModel
    {
        /// <summary>
        /// One user-defined key: its type ID, the selected action, the text, URL or key-sequence
        /// options read for it, and the application files bound to it. The constructor creates both
        /// collections empty, so callers can add to them without null checks.
        /// </summary>
        public class UserDefinedKeyInfo
        {
            public UserDefinedKeyTypeEnum ID;
            public UserDefinedKeyOptionEnum SelectedActionType;
		    public List<UserDefinedKeyOptionInfo> ActionDetail;
            /// <summary>
            /// OpenApplicationSelectDialog adds to this collection through the dispatcher, and
            /// DeleteUserDefinedKeyApplicationList removes from it after the controller accepts the
            /// delete.
            /// </summary>
            public System.Collections.ObjectModel.ObservableCollection<UserDefinedKeyApplicationInfoViewModel>  ApplicationFileDetail;
            public UserDefinedKeyInfo() {
                ActionDetail = new List<UserDefinedKeyOptionInfo>();
                ApplicationFileDetail = new System.Collections.ObjectModel.ObservableCollection<UserDefinedKeyApplicationInfoViewModel>();
            }
        }

        /// <summary>
        /// A key/value option whose EnumID is derived from the key once, in the constructor.
        /// Changing Key afterwards does not update EnumID. A key that is neither the application
        /// file name, the web URL nor the key sequence maps to INPUT_TEXT.
        /// </summary>
        public class UserDefinedKeyOptionInfo
        {
            public UserDefinedKeyOptionEnum EnumID;
            public string Key;
            public string Value;
            public UserDefinedKeyOptionInfo(string _key, string _value) {
                Key = _key;
                Value = _value;
                EnumID = KBDManagerDataModel.ConvertKeyIntoEnum(Key);
                return;
            }
        }

        /// <summary>
        /// A new source is created on each dialog run. An earlier source is cancelled and dropped
        /// first, and StopLongTimeAndIntermediateRequest also cancels it and sets this field to
        /// null.
        /// </summary>
        private CancellationTokenSource _cancellationForApplicationSelectDialog;
        private CancellationTokenSource _cancellationForFnLockMonitor;
		/// <summary>
		/// While one of these running flags is true, a second start of the same operation returns
		/// at once. Stop also reads the flags to decide whether it must wait for the matching
		/// stopped event.
		/// </summary>
		private bool _bApplicationDialogRunning;
        private bool _bFnLockMonitorRunning;

        /// <summary>
        /// This is a manual-reset event, so it stays set until Stop resets it at its end. The
        /// monitor's WaitAny therefore wakes even if it starts waiting after Set was called.
        /// </summary>
        private ManualResetEvent _stopIntermediateResponseRequestEvent = new ManualResetEvent(false);
        /// <summary>
        /// These are auto-reset events, set by each operation as it finishes. A single WaitOne in
        /// Stop consumes the signal.
        /// </summary>
        private AutoResetEvent _openApplicationSelectDialogStopped = new AutoResetEvent(false);
        private AutoResetEvent _monitorForFnLockStopped = new AutoResetEvent(false);

        /// <summary>
        /// Clears two capability flags, then sets each flag whose key appears in the response,
        /// using Convert.ToBoolean. For example, a FnLock item with value "True" sets FnLockControl
        /// to true. A value other than true/false text (case-insensitive) throws FormatException.
        /// The method returns true even when the response is empty.
        /// </summary>
        public async Task<bool> GetCapabilities()
        {
            // Only these two flags are cleared. The other capability flags keep whatever an
            // earlier call set if this response omits their keys.
            PrimaryFunctionControl = false;
            UserDefinedKeyControl = false;

            CapabilityResponse response = _imController.GetCapability();

            if ((response == null) || (response.List == null)) return true;

            // Each item is compared with the keys in order, and continue skips the remaining
            // comparisons after a match. Unknown keys are ignored, and for a duplicate key the
            // last item wins.
            foreach (var item in response.List.Items)
            {
                if (item.key == KBDManagerContractConstants.Get.PrimaryFunction)
                {
                    PrimaryFunctionControl = System.Convert.ToBoolean(item.value);
                    continue;
                }

                if (item.key == KBDManagerContractConstants.Get.UserDefinedKey)
                {
                    UserDefinedKeyControl = System.Convert.ToBoolean(item.value);
                    continue;
                }

                if (item.key == KBDManagerContractConstants.Get.FnStickKey)
                {
                    StickKeyControl = System.Convert.ToBoolean(item.value);
                    continue;
                }

                if (item.key == KBDManagerContractConstants.Get.FnLock)
                {
                    FnLockControl = System.Convert.ToBoolean(item.value);
                    continue;
                }
                if (item.key == KBDManagerContractConstants.Get.FnCtrlSwap)
                {
                    FnSwapFunctionControl = System.Convert.ToBoolean(item.value);
                    continue;
                }

                if (item.key == KBDManagerContractConstants.Get.KeyboardMap)
                {
                    KeyboardMapControl = System.Convert.ToBoolean(item.value);
                    continue;
                }
                if (item.key == KBDManagerContractConstants.Get.KbdHiddenKeyBackLight)
                {
                    KbdHiddenKeyBackLightControl = System.Convert.ToBoolean(item.value);
                    continue;
                }
                if (item.key == KBDManagerContractConstants.Get.KbdHiddenKeyMagnifier)
                {
                    KbdHiddenKeyMagnifierControl = System.Convert.ToBoolean(item.value);
                    continue;
                }
                if (item.key == KBDManagerContractConstants.Get.KbdHiddenKeyPrivacyFilter)
                {
                    KbdHiddenKeyPrivacyFilterControl = System.Convert.ToBoolean(item.value);
                    continue;
                }
                if (item.key == KBDManagerContractConstants.Get.KbdHiddenKeyPerformanceMode)
                {
                    KbdHiddenKeyPerfModeControl = System.Convert.ToBoolean(item.value);
                    continue;
                }
            }
            return true;
        }

        public async Task GetKBDManagerSettings()
        {
            // The list is cleared before the response is checked. A null response or list
            // therefore leaves it empty, and the scalar settings keep their previous values.
            UserDefinedKeyList.Clear();

            KBDManagerSettingsResponse response = _imController.GetKBDManagerSettings();

            if ((response == null) || (response.List == null)) return;

            foreach (Setting item in response.List.Items)
            {

                if (item.key == KBDManagerContractConstants.Get.PrimaryFunction)
                {
                    // PrimaryFunction becomes true only when the value equals the Select constant
                    // exactly. Any other text gives false, which matches what
                    // SelectPrimaryFunction writes.
                    m_bPrimaryFunction = item.value.Equals(KBDManagerContractConstants.Get.Select);
                    continue;
                }
                if (item.key == KBDManagerContractConstants.Get.FnStickKey)
                {
                    m_bFnStickKey = System.Convert.ToBoolean(item.value);
                    continue;
                }
                if (item.key == KBDManagerContractConstants.Get.FnLock)
                {
                    m_bFnFnLock = System.Convert.ToBoolean(item.value);
                    continue;
                }
                if (item.key == KBDManagerContractConstants.Get.KBDLayoutName)
                {
                    m_keyboardLayoutName = item.value;
                    continue;
                }
                if (item.key == KBDManagerContractConstants.Get.KBDMachineType) 
                {
                    m_keyboardMachineType = item.value;
                    continue;
                }
                if (item.key == KBDManagerContractConstants.Get.FnCtrlSwap)
                {
                    m_bFnSwapFunction = System.Convert.ToBoolean(item.value);
                    continue;
                }
            }

            // Each UDKType in the response becomes one UserDefinedKeyInfo, appended in response
            // order.
            if (response.UDKTypeList != null) 
			{
				foreach (UDKType udk in response.UDKTypeList.Items) 
				{
					UserDefinedKeyInfo udki = new UserDefinedKeyInfo ();

		            foreach (Setting item  in udk.UDKSettingsList.Items)
		            {

		                if (item.key == KBDManagerContractConstants.Get.UserDefinedKeyType) 
						{
							int number = 0;
							 // If parsing fails, number stays 0, so ID becomes
							 // (UserDefinedKeyTypeEnum)0. For example, the value "3" gives enum
							 // value 3.
							 Int32.TryParse(item.value, out number);
							udki.ID =(UserDefinedKeyTypeEnum)number;
		                }

						if (item.key == KBDManagerContractConstants.Get.UserDefinedKeyActionType) 
						{
							int selectedNumber = 0;
							Int32.TryParse(item.value, out selectedNumber);
							udki.SelectedActionType = (UserDefinedKeyOptionEnum)selectedNumber;
							continue;
						}
                        else if (item.key == KBDManagerContractConstants.Get.UserDefinedKeyWebURL || item.key == KBDManagerContractConstants.Get.UserDefinedKeyKeySequence || item.key == KBDManagerContractConstants.Get.UserDefinedKeyText) 
						{
							udki.ActionDetail.Add(new UserDefinedKeyOptionInfo(item.key, item.value));
							continue;
						}	                
                    }

		            // This loop runs after the settings loop, so udki.ID is already set when each
		            // file view model is tagged with it. The file's key is its ID and its value is
		            // its display name, the same pairing SetUserDefinedKey writes back.
		            foreach (Setting item in udk.UDKFileList.Items) 
					{
						UserDefinedKeyApplicationInfoViewModel info = new UserDefinedKeyApplicationInfoViewModel((int)udki.ID, item.key, item.value);
						udki.ApplicationFileDetail.Add (info);
		            }
					UserDefinedKeyList.Add(udki);					
				}
			}
        }

        /// <summary>
        /// Writes the Select or UnSelect constant, which GetKBDManagerSettings reads back. Local
        /// PrimaryFunction is not changed here. A false result means either that no reboot is
        /// needed or that no response came back.
        /// </summary>
        public async Task<bool> SelectPrimaryFunction(bool select)
        {
            KBDManagerSettingsRequest kbdManagerSettingsRequest = new KBDManagerSettingsRequest();
            Setting setting = new Setting();

            setting.key = KBDManagerContractConstants.Get.PrimaryFunction;
            setting.value = select ? KBDManagerContractConstants.Get.Select : KBDManagerContractConstants.Get.UnSelect;

            kbdManagerSettingsRequest.List = new SettingList();
            kbdManagerSettingsRequest.List.Items.Add(setting);

            CommonResponse response = _imController.SetKBDManagerSettings(kbdManagerSettingsRequest);

            if (response == null) return false;

            return (response.RebootRequired);
        }

        /// <summary>
        /// The result is null-safe in the same way as the setters: no response gives false.
        /// </summary>
        public async Task<bool> RestartMachine()
        {
            CommonResponse response = _imController.RestartMachine();

            if (response == null) return false;

            return (response.RebootRequired);
        }

        /// <summary>
        /// Runs the controller call on a pool thread and blocks the caller until it finishes. The
        /// returned string is stored for EndSpecialKeyMonitor. If no response comes back, the
        /// method returns an empty string and the stored id is left unchanged.
        /// </summary>
        public async Task<string> StartSpecialKeyMonitor()
        {
            CommonResponse response = null;
            Task.Factory.StartNew(() => { response = _imController.StartSpecialKeyMonitor(); }).Wait();

            if (response == null) return string.Empty;

            specialKeyMonitorProcessId = response.Result;

            return response.Result;
        }

        public async Task<bool> EndSpecialKeyMonitor()
        {
            EndSpecialKeyMonitorRequest request = new EndSpecialKeyMonitorRequest();
            // This sends the id saved by the last successful StartSpecialKeyMonitor, or an empty
            // string if none has succeeded.
            request.ProcessID = specialKeyMonitorProcessId;

            CommonResponse response = _imController.EndSpecialKeyMonitor(request);

            if (response == null) return false;

            return (response.RebootRequired);
        }

        public async Task<bool> Initialize()
        {
            CommonResponse response = _imController.Initialize();

            if (response == null) return false;

            return response.RebootRequired;        
        }

        public async Task<bool> SwapFnCtrlFunction(bool swap)
        {
            KBDManagerSettingsRequest kbdManagerSettingsRequest = new KBDManagerSettingsRequest();
            Setting setting = new Setting();

            setting.key = KBDManagerContractConstants.Get.FnCtrlSwap;
            // bool.ToString gives "True" or "False", which Convert.ToBoolean in
            // GetKBDManagerSettings reads back. EnableStickKey and LockFnLock encode their values
            // the same way.
            setting.value = swap.ToString();

            kbdManagerSettingsRequest.List = new SettingList();
            kbdManagerSettingsRequest.List.Items.Add(setting);

            CommonResponse response = _imController.SetKBDManagerSettings(kbdManagerSettingsRequest);

            if (response == null) return false;

            return response.RebootRequired; 
        }

        public async Task<bool> EnableStickKey(bool select)
        {
            KBDManagerSettingsRequest kbdManagerSettingsRequest = new KBDManagerSettingsRequest();
            Setting setting = new Setting();

            setting.key = KBDManagerContractConstants.Get.FnStickKey;
            setting.value = select.ToString();

            kbdManagerSettingsRequest.List = new SettingList();
            kbdManagerSettingsRequest.List.Items.Add(setting);

            CommonResponse response = _imController.SetKBDManagerSettings(kbdManagerSettingsRequest);

            if (response == null) return false;

            return response.RebootRequired; 
        }

        public async Task<bool> LockFnLock(bool select)
        {
            KBDManagerSettingsRequest kbdManagerSettingsRequest = new KBDManagerSettingsRequest();
            Setting setting = new Setting();

            setting.key = KBDManagerContractConstants.Get.FnLock;
            setting.value = select.ToString();

            kbdManagerSettingsRequest.List = new SettingList();
            kbdManagerSettingsRequest.List.Items.Add(setting);

            CommonResponse response = _imController.SetKBDManagerSettings(kbdManagerSettingsRequest);

            if (response == null) return false;

            return response.RebootRequired;
        }

        /// <summary>
        /// Maps an option key to its action, defaulting to INPUT_TEXT for the text key, a null key
        /// or any unrecognised key.
        /// </summary>
        public static UserDefinedKeyOptionEnum ConvertKeyIntoEnum(string key) 
        {
            if ( key == KBDManagerContractConstants.Get.UserDefinedKeyApplicationFileName)
            {
                return UserDefinedKeyOptionEnum.LAUNCH_APPLICATION_FILE;
            }
            else if (key == KBDManagerContractConstants.Get.UserDefinedKeyWebURL) return UserDefinedKeyOptionEnum.OPEN_WEB;
            else if (key == KBDManagerContractConstants.Get.UserDefinedKeyKeySequence) return UserDefinedKeyOptionEnum.SEND_KEY_SEQUENCE;
			else return UserDefinedKeyOptionEnum.INPUT_TEXT;
        }

		/// <summary>
		/// Inverse of ConvertKeyIntoEnum for its four members, so converting one of them to a key
		/// and back returns the same member. Any other value gives an empty string.
		/// </summary>
		public static string ConvertEnumToKey(UserDefinedKeyOptionEnum id)
		{
			switch (id)
			{
			    case UserDefinedKeyOptionEnum.LAUNCH_APPLICATION_FILE : return KBDManagerContractConstants.Get.UserDefinedKeyApplicationFileName;
			    case UserDefinedKeyOptionEnum.OPEN_WEB: return KBDManagerContractConstants.Get.UserDefinedKeyWebURL;
			    case UserDefinedKeyOptionEnum.SEND_KEY_SEQUENCE: return KBDManagerContractConstants.Get.UserDefinedKeyKeySequence;
			    case UserDefinedKeyOptionEnum.INPUT_TEXT: return KBDManagerContractConstants.Get.UserDefinedKeyText;
			    default: return string.Empty;
			}
		}

        /// <summary>
        /// Sends a request carrying only the key type and the one file to delete (ID and
        /// DisplayName). The local collection is changed only after a non-null response, so on
        /// false the item stays in the list.
        /// </summary>
        public async Task<bool> DeleteUserDefinedKeyApplicationList(int selectedUDK, UserDefinedKeyApplicationInfoViewModel deleteItem) 
		{

            KBDManagerSettingsRequest kbdManagerSettingsRequest = new KBDManagerSettingsRequest();
            kbdManagerSettingsRequest.List = new SettingList();
            kbdManagerSettingsRequest.UDKTypeList = new UDKTypeList();

			UDKType udkType = new UDKType();
			udkType.UDKFileList = new FileList();
			udkType.UDKSettingsList = new SettingList();
			Setting setting = new Setting();
			setting.key = KBDManagerContractConstants.Get.UserDefinedKeyType;
			setting.value = selectedUDK.ToString();
			udkType.UDKSettingsList.Items.Add(setting);

			setting = new Setting();
			setting.key = deleteItem.ID;
			setting.value = deleteItem.DisplayName;
			udkType.UDKFileList.Items.Add (setting);
			kbdManagerSettingsRequest.UDKTypeList.Items.Add(udkType);

			CommonResponse response = _imController.DeleteUserDefinedKeyApplication(kbdManagerSettingsRequest);

			if (response == null) return false;

            UserDefinedKeyInfo info = UserDefinedKeyList.Find(i => (int)i.ID == selectedUDK);

		    info.ApplicationFileDetail.Remove(deleteItem);
			return (response.RebootRequired);
		}

        /// <summary>
        /// Sends the whole UserDefinedKeyList on every call. Each key contributes its type, its
        /// action type, each ActionDetail option in order, and then its files in collection order.
        /// An empty list sends an empty UDKTypeList.
        /// </summary>
        public async Task<bool> SetUserDefinedKey()
        {
            KBDManagerSettingsRequest kbdManagerSettingsRequest = new KBDManagerSettingsRequest();
            kbdManagerSettingsRequest.List = new SettingList();
            kbdManagerSettingsRequest.UDKTypeList = new UDKTypeList();

            foreach (UserDefinedKeyInfo udktypeItem in UserDefinedKeyList) {
				UDKType udkType = new UDKType();
				udkType.UDKSettingsList = new SettingList();
				Setting setting = new Setting();
				setting.key = KBDManagerContractConstants.Get.UserDefinedKeyType;
				setting.value = ((int)udktypeItem.ID).ToString();
				udkType.UDKSettingsList.Items.Add(setting);

                setting = new Setting();
				setting.key = KBDManagerContractConstants.Get.UserDefinedKeyActionType;
				setting.value = ((int)udktypeItem.SelectedActionType).ToString();
				udkType.UDKSettingsList.Items.Add(setting);

                foreach (UserDefinedKeyOptionInfo option in udktypeItem.ActionDetail) {
					setting = new Setting();
					setting.key = option.Key;
					setting.value = option.Value;
					udkType.UDKSettingsList.Items.Add(setting);
				}

				udkType.UDKFileList = new FileList();

				for (int i = 0; i < udktypeItem.ApplicationFileDetail.Count; i++) {
					setting = new Setting();
					setting.key = udktypeItem.ApplicationFileDetail[i].ID;
					setting.value = udktypeItem.ApplicationFileDetail[i].DisplayName;
					udkType.UDKFileList.Items.Add(setting);
				}
				kbdManagerSettingsRequest.UDKTypeList.Items.Add(udkType);
			}

            CommonResponse response = _imController.SetKBDManagerSettings(kbdManagerSettingsRequest);

            if (response == null) return false;

            return response.RebootRequired;
        }

        /// <summary>
        /// Starts the monitor on a pool thread and returns at once. The monitor only loops when
        /// FnLockControl is true, so GetCapabilities must have run first for it to do anything.
        /// </summary>
        public void StartBackgroundMonitor()
        {
            Task.Run(() => StartFnLockMonitor());
        }

        /// <summary>
        /// Applies only the FnLock value to the shared instance and then refreshes the view with
        /// UpdateUI(true). It is called on the monitor thread. A missing response or list returns
        /// false without touching the UI.
        /// </summary>
        public static bool IntermediateResponseHandler(KBDManagerSettingsResponse settingsResponse)
        {
            // bail if not valid
            if (null == settingsResponse)
                return false;
            if ((settingsResponse == null) || (settingsResponse.List == null)) return false;

            foreach (Setting item in settingsResponse.List.Items)
            {
                if (item.key == KBDManagerContractConstants.Get.FnLock) {
                    Instance.FnFnLock = System.Convert.ToBoolean(item.value);
                }
            }

            KBDManagerViewModel.GetInstance().UpdateUI(true);
            return true;
        }

        /// <summary>
        /// Returns at once if a run is already active. In that case it does not touch the flag or
        /// the stopped event, which belong to the running loop.
        /// </summary>
        private async void StartFnLockMonitor() {
            if (FnLockControl == true)
            {
                if (_bFnLockMonitorRunning) return;
                _bFnLockMonitorRunning = true;
                // A stop signalled by an earlier run that nobody waited for is dropped.
                _monitorForFnLockStopped.Reset();

                _cancellationForFnLockMonitor = new CancellationTokenSource();

                KBDManagerSettingsRequest settingsRequest = new KBDManagerSettingsRequest() { List = new SettingList() };
                List<Setting> settings = settingsRequest.List.Items;
                settings.Add(new Setting()
                {
                    key = KBDManagerContractConstants.Get.IntermediateDuration,
                    value = TimeSpan.FromSeconds(30).ToString()
                });
                try
                {
                    // The named event must already exist. If it does not, OpenExisting throws, the
                    // catch below swallows the exception, and the monitor ends through the cleanup
                    // lines.
                    EventWaitHandle EventFnLock = EventWaitHandle.OpenExisting(KBDMgr.IMController.Constants.EventNameFnLock);
                    KBDManagerSettingsResponse settingsResponse = new KBDManagerSettingsResponse();
                    // Each signal re-reads the changed settings and pushes them into the shared
                    // instance and the UI; the loop ends only once the token source is cancelled.
                    // The handle is closed however the loop ends.
                    using (EventFnLock)
                    {
                        while (false == _cancellationForFnLockMonitor.IsCancellationRequested)
                        {
                            // The stop event set by StopLongTimeAndIntermediateRequest also wakes the
                            // wait, so cancellation is noticed without another Fn-lock signal.
                            if (WaitHandle.WaitAny(new WaitHandle[] { EventFnLock, _stopIntermediateResponseRequestEvent }) == 0)
                            {
                                // WaitAny returned index 0, so the Fn-lock event fired. Index 1,
                                // the stop event, skips the work and goes straight back to the
                                // cancellation check.
                                settingsResponse = _imController.CreateResponseOnSettingsChange();
                                IntermediateResponseHandler(settingsResponse);
                            }
                        }
                    }
                }
                catch (Exception) { 
                }
            }

            // This is reached after the loop ends, after a swallowed exception, or at once when
            // FnLockControl is false. The Set releases a Stop call blocked in WaitOne.
            _bFnLockMonitorRunning = false;
            _monitorForFnLockStopped.Set();
        }


        /// <summary>
        /// Returns immediately if a dialog is already running. Otherwise it sends the key type, a
        /// LAUNCH_APPLICATION_FILE action and the selector value as RequestList Type, then blocks
        /// on the long controller call. Files returned for the key are merged into its
        /// ApplicationFileDetail.
        /// </summary>
        public async void OpenApplicationSelectDialog(int selectedUDK, IntPtr handle, int appSelector = 0)
		{
			if (_bApplicationDialogRunning) return;
			_bApplicationDialogRunning = true;
			// A stop signalled by an earlier dialog that nobody waited for is dropped.
			_openApplicationSelectDialogStopped.Reset();

			// cancel if still running
	        if (_cancellationForApplicationSelectDialog != null)
	        {
	            _cancellationForApplicationSelectDialog.Cancel();
	            _cancellationForApplicationSelectDialog = null;
	        }

	        _cancellationForApplicationSelectDialog = new CancellationTokenSource();

			KBDManagerSettingsRequest kbdManagerSettingsRequest = new KBDManagerSettingsRequest();
			kbdManagerSettingsRequest.List = new SettingList();
			kbdManagerSettingsRequest.UDKTypeList = new UDKTypeList();
			UDKType type = new UDKType(); 
			type.UDKSettingsList = new SettingList();
			type.UDKFileList = new FileList();

			Setting setting = new Setting();
			setting.key = KBDManagerContractConstants.Get.UserDefinedKeyType;
			setting.value = selectedUDK.ToString();
			type.UDKSettingsList.Items.Add(setting);

			setting = new Setting();
			setting.key = KBDManagerContractConstants.Get.UserDefinedKeyActionType;
			setting.value = ((int)UserDefinedKeyOptionEnum.LAUNCH_APPLICATION_FILE).ToString();
			type.UDKSettingsList.Items.Add(setting);

			kbdManagerSettingsRequest.RequestList = new SettingList();
			setting = new Setting();
			setting.key = KBDManagerContractConstants.Get.Type;
            setting.value = appSelector.ToString();
			kbdManagerSettingsRequest.RequestList.Items.Add(setting);

			kbdManagerSettingsRequest.UDKTypeList.Items.Add(type);

			// This call blocks until the controller returns the chosen files, or an empty list.
			KBDManagerSettingsResponse response = _imController.SetKBDManagerSettingsLong(kbdManagerSettingsRequest);

			if (response != null && response.UDKTypeList != null) {
                foreach (UDKType item in response.UDKTypeList.Items) 
				{
                    UserDefinedKeyInfo info = UserDefinedKeyList.Find(i => (int)i.ID == selectedUDK);

                    // The warning is shown only when neither the response nor the local list has
                    // any file for this key.
                    if (item.UDKFileList.Items.Count == 0 && (info == null || info.ApplicationFileDetail.Count == 0))
                    {
                        KBDManagerViewModel.GetInstance().ShowNotSelectedWanrning();
                    }

					if (item.UDKFileList.Items.Count != 0 && info != null)
					{
						// Files are matched to existing entries by ID. For example, if the
						// response holds A, B, A and the list already holds B, then A is added, B
						// warns, and the second A warns because the first A was already added.
						foreach (Setting file in item.UDKFileList.Items) 
						{
							bool exist = false;
							foreach (UserDefinedKeyApplicationInfoViewModel infoFile in info.ApplicationFileDetail) {
								if (file.key == infoFile.ID) {
                                    KBDManagerViewModel.GetInstance().ShowAlreadyExistWanrning();
									exist = true;
									break;
								}
							}

							if (!exist) {
								UserDefinedKeyApplicationInfoViewModel appInfo = null;
								// Invoke runs the add synchronously on the dispatcher's thread, so
								// the collection raises its change notifications there. The add
								// also completes before the next file is checked. SetDispatcher
								// must have been called before this point.
								_dispatcher.Invoke (() => { 
									appInfo = new UserDefinedKeyApplicationInfoViewModel((int)info.ID, file.key, file.value);									
									info.ApplicationFileDetail.Add (appInfo);
								});							
							}
						}
	                    // The view is refreshed once for each returned key type that had files,
	                    // after all of its files are merged.
	                    KBDManagerViewModel.GetInstance().UpdateUI(false);
					}
				}
			}

            // Clearing the flag and setting the event releases a Stop call waiting for this
            // dialog.
            _bApplicationDialogRunning = false;
            _openApplicationSelectDialogStopped.Set();
		}

        public void StopLongTimeAndIntermediateRequest()
        {            
            // The event is set first, so a monitor blocked in WaitAny wakes and sees the
            // cancellation.
            _stopIntermediateResponseRequestEvent.Set();
            if (_cancellationForApplicationSelectDialog != null)
            {
                _cancellationForApplicationSelectDialog.Cancel();
                _cancellationForApplicationSelectDialog = null;
            }

            if (_cancellationForFnLockMonitor != null)
            {
                _cancellationForFnLockMonitor.Cancel();
                _cancellationForFnLockMonitor = null;
            }

            // Blocks the calling thread until each long-running operation signals it has ended.
            // The Fn-lock monitor is woken by the stop event set above.
            if (_bApplicationDialogRunning)
            {
                _openApplicationSelectDialogStopped.WaitOne();
            }

            if (_bFnLockMonitorRunning)
            {
                _monitorForFnLockStopped.WaitOne();
            }

            // The reset is needed because this is a manual-reset event. Without it, the next
            // monitor run's WaitAny would return index 1 at once on every pass.
            _stopIntermediateResponseRequestEvent.Reset();
        }

		private string m_keyboardMachineType = string.Empty;
		/// <summary>
		/// StartSpecialKeyMonitor sets this value, and EndSpecialKeyMonitor sends it back.
		/// </summary>
		private string specialKeyMonitorProcessId = string.Empty;
		
        private KBDManagerDataModel() {
            UserDefinedKeyList = new List<UserDefinedKeyInfo>();
            _imController = new ImController();
        }
        /// <summary>
        /// GetKBDManagerSettings clears and rebuilds this list. SetUserDefinedKey sends its current
        /// contents.
        /// </summary>
        public List<UserDefinedKeyInfo> UserDefinedKeyList;

        private bool m_bPrimaryFunctionControl;
        private bool m_bUserDefinedKeyControl;
        private bool m_bStickKeyControl;
        private bool m_bFnLockControl;
        private bool m_bKeyboardMapControl;
        private bool m_bFnSwapFunctionControl;
        private bool m_kbdHiddenKeyBackLightControl;
        private bool m_kbdHiddenKeyMagnifierControl;
        private bool m_kbdHiddenKeyPrivacyFilterControl;
        private bool m_kbdHiddenKeyPerfModeControl;

        /// <summary>
        /// True if any of the five listed capabilities is present. The keyboard map and hidden-key
        /// flags do not count.
        /// </summary>
        public bool KBDManagerControl
        {
            get
            {
                return (PrimaryFunctionControl || UserDefinedKeyControl || FnLockControl || StickKeyControl || FnSwapFunctionControl);
            }
        }
        /// <summary>
        /// True when the top-row page has at least one of primary function, Fn lock or sticky Fn to
        /// show.
        /// </summary>
        public bool TopRowFunctionControl
        {
            get
            {
                return (PrimaryFunctionControl || FnLockControl || StickKeyControl);
            }
        }

        /// <summary>
        /// Like TopRowFunctionControl but without Fn lock, so a device with only Fn lock reports
        /// false here.
        /// </summary>
        public bool TopRowAdvancedFeatureAvailable
        {
            get
            {
                return ( PrimaryFunctionControl || StickKeyControl);
            }
        }


        public bool PrimaryFunctionControl
        {
            get { return m_bPrimaryFunctionControl; }
            set { m_bPrimaryFunctionControl = value; }
        }
        public bool StickKeyControl
        {
            get { return m_bStickKeyControl; }
            set { m_bStickKeyControl = value; }
        }
        public bool FnLockControl
        {
            get { return m_bFnLockControl; }
            set { m_bFnLockControl = value; }
        }
        public bool UserDefinedKeyControl
        {
            get { return m_bUserDefinedKeyControl; }
            set { m_bUserDefinedKeyControl = value; }
        }

        public bool KeyboardMapControl
        {
            get { return m_bKeyboardMapControl; }
            set { m_bKeyboardMapControl = value; }
        }

        public bool FnSwapFunctionControl
        {
            get { return m_bFnSwapFunctionControl; }
            set { m_bFnSwapFunctionControl = value; }
        }

        public bool KbdHiddenKeyBackLightControl
        {
            get { return m_kbdHiddenKeyBackLightControl; }
            set { m_kbdHiddenKeyBackLightControl = value; }
        }

        public bool KbdHiddenKeyMagnifierControl
        {
            get { return m_kbdHiddenKeyMagnifierControl; }
            set { m_kbdHiddenKeyMagnifierControl = value; }
        }

        public bool KbdHiddenKeyPrivacyFilterControl
        {
            get { return m_kbdHiddenKeyPrivacyFilterControl; }
            set { m_kbdHiddenKeyPrivacyFilterControl = value; }
        }

        public bool KbdHiddenKeyPerfModeControl
        {
            get { return m_kbdHiddenKeyPerfModeControl; }
            set { m_kbdHiddenKeyPerfModeControl = value; }
        }

        /// <summary>
        /// These backing fields hold the current settings, filled by GetKBDManagerSettings.
        /// m_bFnFnLock is also written from the monitor thread through IntermediateResponseHandler.
        /// </summary>
        private bool m_bPrimaryFunction;
        private bool m_bFnStickKey;
        private bool m_bFnFnLock;
        private bool m_bFnSwapFunction;
        private string m_keyboardLayoutName;


        public bool PrimaryFunction
        {
            get { return m_bPrimaryFunction; }
            set { m_bPrimaryFunction = value; }
        }

        public bool FnStickKey
        {
            get { return m_bFnStickKey; }
            set { m_bFnStickKey = value; }
        }
        public bool FnFnLock
        {
            get { return m_bFnFnLock; }
            set { m_bFnFnLock = value; }
        }
        public string KeyboardLayoutName
        {
            get { return m_keyboardLayoutName; }
            set { m_keyboardLayoutName = value; }
        }

        public string KeyboardMachineType
        {
            get { return m_keyboardMachineType; }
            set { m_keyboardMachineType = value; }
        }

        public bool FnSwapFunction
        {
            get { return m_bFnSwapFunction; }
            set { m_bFnSwapFunction = value; }
        }

        /// <summary>
        /// The instance is created on the first read of Instance and kept from then on.
        /// </summary>
        private static KBDManagerDataModel m_instance;

        /// <summary>
        /// Must be called before OpenApplicationSelectDialog adds any files, because those adds run
        /// through this dispatcher.
        /// </summary>
        public void SetDispatcher(Dispatcher dispatcher) {
            _dispatcher = dispatcher;
        }

        public static KBDManagerDataModel Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new KBDManagerDataModel();
                }
                return m_instance;
            }
        }

        private ImController _imController;
		private Dispatcher _dispatcher;

        private const string EventNameFnLock = "FnLock_38B75D20-C133-4368-8860-51AD2F0F9C69";

    }
}
