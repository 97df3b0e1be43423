/*
 * Backs the settings for one user-defined key: which action it runs and the web address, key
 * sequence or text that action uses. Setting UserDefinedKey fills the list of action choices for
 * that key. Later changes to the selected action or its value are saved on background tasks
 * through SetOption, which updates the shared KBDManagerDataModel list and then calls
 * SetUserDefinedKey. While UpdatedOngoing is true, setters only update state and notify, starting
 * no save. Two commands open the file dialog or the app selector for choosing an application.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using Sections.KeyboardManager.Model;
using KBDMgr.IMController.CommonDlg;

using Evritra.Modern.Contracts.KBDManager;

namespace KBDMgr.ViewModel
{
	public class UserDefinedKeyInfoViewModel : INotifyPropertyChanged
	{
		private int _userDefinedKey;
		/// <summary>
		/// -1 means no action chosen.
		/// </summary>
		private int _selectedUserDefinedKeyActionType = -1;
		private ObservableCollection<UserDefinedKeyApplicationInfoViewModel> _applicationList = new ObservableCollection<UserDefinedKeyApplicationInfoViewModel>();
		private ObservableCollection<string> _actionSelections = new ObservableCollection<string>();
		private string _webURL = string.Empty;
		private string _keySequence = string.Empty;
		private string _keySequenceByID = string.Empty;
		private string _textEnter = string.Empty;
		private string _webValidationText = string.Empty;
		private double _applicationListHeight = Double.NaN;

		protected RelayCommand<int> m_SelectApplicationCommand;
		protected RelayCommand<int> m_SelectAppSelectorCommand;

		public UserDefinedKeyInfoViewModel()
		{
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(String propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Finds this key's entry, creating it if absent, records the chosen action type and stores
		/// the value for actions that carry one. NONE and LAUNCH_APPLICATION_FILE store no value but are still
		/// saved.
		/// </summary>
		private async Task SetOption(UserDefinedKeyOptionEnum actionType, string value)
		{
			// The int key is cast to the key type enum, so UserDefinedKey must be set before any
			// save reaches here.
			var updateInfo = KBDManagerDataModel.Instance.UserDefinedKeyList.Find(i => i.ID == (UserDefinedKeyTypeEnum)UserDefinedKey);

			if (updateInfo == null)
			{
				updateInfo = new KBDManagerDataModel.UserDefinedKeyInfo();
				updateInfo.ID = (UserDefinedKeyTypeEnum)UserDefinedKey;
				KBDManagerDataModel.Instance.UserDefinedKeyList.Add(updateInfo);
			}

			updateInfo.SelectedActionType = actionType;
			// Choosing launch with no application listed sets the type in memory and returns
			// before SetUserDefinedKey, so nothing is written in that case.
			if (actionType == UserDefinedKeyOptionEnum.LAUNCH_APPLICATION_FILE &&
				updateInfo.ApplicationFileDetail.Count == 0)
				return;

			if (actionType != UserDefinedKeyOptionEnum.NONE &&
				actionType != UserDefinedKeyOptionEnum.LAUNCH_APPLICATION_FILE)
			{
				// Reuses this action's detail entry if present, replacing its value; otherwise
				// adds one named by ConvertEnumToKey, so this code adds at most one entry per
				// action type.
				var option = updateInfo.ActionDetail.Find(i => i.EnumID == actionType);

				if (option == null)
				{
					option = new KBDManagerDataModel.UserDefinedKeyOptionInfo(KBDManagerDataModel.ConvertEnumToKey(actionType), value);
					updateInfo.ActionDetail.Add(option);
				}
				else
				{
					option.Value = value;
				}
			}
			await KBDManagerDataModel.Instance.SetUserDefinedKey();
		}

		private string GetOptionValue(UserDefinedKeyOptionEnum actionType)
		{
			// NONE, LAUNCH_APPLICATION_FILE and any other type get an empty string; key sequences
			// use the coded KeySequenceByID form, not the displayed KeySequence.
			switch (actionType)
			{
				case UserDefinedKeyOptionEnum.OPEN_WEB:
					return this.WebURL;
				case UserDefinedKeyOptionEnum.SEND_KEY_SEQUENCE:
					return this.KeySequenceByID;
				case UserDefinedKeyOptionEnum.INPUT_TEXT:
					return this.TextEnter;
				default:
					break;
			}

			return String.Empty;
		}

		/// <summary>
		/// When true, the setters change state and notify but start no save.
		/// </summary>
		public bool UpdatedOngoing { get; set; }

		public int UserDefinedKey
		{
			get
			{
				return this._userDefinedKey;
			}
			set
			{
				this._userDefinedKey = value;
				// The choices are filled only once, so a later change of key keeps the list built
				// for the first key.
				if (_actionSelections.Count == 0)
				{
					switch ((UserDefinedKeyTypeEnum)value)
					{
						case UserDefinedKeyTypeEnum.USER_DEFINED_KEY_ALT:
							this._actionSelections.Add("Alt + F12");
							break;
						case UserDefinedKeyTypeEnum.USER_DEFINED_KEY_CTRL:
							this._actionSelections.Add("Ctrl + F12");
							break;
						case UserDefinedKeyTypeEnum.USER_DEFINED_KEY_SHIFT:
							this._actionSelections.Add("Shift + F12");
							break;
						default:
							this.OnPropertyChanged("UserDefinedKey");
							return;
					}

					// After the key's own "X + F12" entry come launch and web site, present in
					// every list filled here.
					this._actionSelections.Add(KBDMgr.Properties.Resources.LaunchApplicationSelection);
					this._actionSelections.Add(KBDMgr.Properties.Resources.OpenWebSiteSelection);

					// Worked count: keys 1 and 3 get four entries and key 2 three, as it has
					// neither key sequence nor text; key 0 returned above with none.
					if (value == (int)UserDefinedKeyTypeEnum.USER_DEFINED_KEY)
						this._actionSelections.Add(KBDMgr.Properties.Resources.InvokeKeySequenceSelection);

					if (value != (int)UserDefinedKeyTypeEnum.USER_DEFINED_KEY_ALT)
						this._actionSelections.Add(KBDMgr.Properties.Resources.EnterTextSelection);

					this.OnPropertyChanged("ActionSelections");
				}
				this.OnPropertyChanged("UserDefinedKey");
			}
		}

		public void UpdateUserDefinedKeyActionType()
		{
			// Moves the stored selection up by one (from -1 to 0) without saving and without
			// notifying the selection properties themselves.
			_selectedUserDefinedKeyActionType++;
			this.OnPropertyChanged("UpdateUserDefinedKeyActionType");
		}

		public int SelectedUserDefinedKeyActionTypeUI
		{
			get
			{
				// For the Ctrl and Shift keys, stored values from SEND_KEY_SEQUENCE on are shown one
				// higher, so 2 becomes 3.
				if (UserDefinedKey == (int)UserDefinedKeyTypeEnum.USER_DEFINED_KEY_CTRL || UserDefinedKey == (int)UserDefinedKeyTypeEnum.USER_DEFINED_KEY_SHIFT)
				{
					if (_selectedUserDefinedKeyActionType >= (int)UserDefinedKeyOptionEnum.SEND_KEY_SEQUENCE)
						return _selectedUserDefinedKeyActionType + 1;
				}
				return _selectedUserDefinedKeyActionType;
			}
			set
			{
				// Stores the value as given, without undoing the +1 shift the getter applies.
				_selectedUserDefinedKeyActionType = value;
				this.OnPropertyChanged("SelectedUserDefinedKeyActionTypeUI");
			}
		}

		public int SelectedUserDefinedKeyActionType
		{
			get
			{
				return this._selectedUserDefinedKeyActionType;
			}
			set
			{
				// An unchanged value or -2 does nothing, so re-selecting the same action neither
				// saves nor notifies.
				if (_selectedUserDefinedKeyActionType != value && value != -2)
				{
					this._selectedUserDefinedKeyActionType = value;
					// Goes through the UI property so its notice fires; the line below reads it
					// back through the shifting getter.
					SelectedUserDefinedKeyActionTypeUI = _selectedUserDefinedKeyActionType;
					if (!UpdatedOngoing)
					{
						// Saved with the real action type, so Ctrl's and Shift's 2 stores INPUT_TEXT.
						UserDefinedKeyOptionEnum actionType = (UserDefinedKeyOptionEnum)SelectedUserDefinedKeyActionTypeUI;
						// The save runs on a thread-pool task that is not awaited, so the setter
						// returns before the model is updated.
						Task.Run(async () =>
							await SetOption(actionType, GetOptionValue(actionType))
						  );
					}

					this.OnPropertyChanged("SelectedUserDefinedKeyActionType");
					// The combo index derives from this value, so it is refreshed as well.
					this.OnPropertyChanged("AdvancedUserDefinedKeyActionTypeIndex");
				}
			}
		}

		/// <summary>
		/// The Ctrl, Alt and Shift keys' action combo lists the key's own "X + F12" (NONE) first, so
		/// its index is SelectedUserDefinedKeyActionType + 1. No selection (-1) becomes -2, which
		/// that setter ignores.
		/// </summary>
		public int AdvancedUserDefinedKeyActionTypeIndex
		{
			get
			{
				return this.SelectedUserDefinedKeyActionType + 1;
			}
			set
			{
				this.SelectedUserDefinedKeyActionType = value - 1;
			}
		}

		public ObservableCollection<string> ActionSelections
		{
			get
			{
				return this._actionSelections;
			}
			set
			{
				// Replacing the collection raises no change notice, unlike the other setters here.
				if (value != this._actionSelections)
				{
					this._actionSelections = value;
				}
			}
		}

		public ObservableCollection<UserDefinedKeyApplicationInfoViewModel> ApplicationList
		{
			get
			{
				return this._applicationList;
			}
			set
			{
				if (this._applicationList != value)
				{
					this._applicationList = value;
				}
	            // Notifies even when the same collection is assigned again.
	            this.OnPropertyChanged("ApplicationList");
			}
		}

		public double ApplicationListHeight
		{
			get
			{
				return this._applicationListHeight;
			}
			set
			{
				if (this._applicationListHeight != value)
				{
					this._applicationListHeight = value;
				}
                 this.OnPropertyChanged("ApplicationListHeight");
			}
		}

		public string WebURL
		{
			get
			{
				return this._webURL;
			}
			set
			{
				if (_webURL != value)
				{
					_webURL = value;
					if (!UpdatedOngoing)
					{
						bool isValid = true;
						// An empty address is still saved
						if (!string.IsNullOrEmpty(value))
						{
							Uri temp_uri;
							isValid = Uri.TryCreate(value, UriKind.Absolute, out temp_uri);
						}

						if (isValid)
						{
							// Clearing the message only happens on a save; while UpdatedOngoing is
							// true the previous message stays.
							WebValidationText = "";
							Task.Run(async () =>
								await SetOption(UserDefinedKeyOptionEnum.OPEN_WEB, value)
							);
						}
						else
						{
							// Notify invalid entry
							WebValidationText = KBDMgr.Properties.Resources.UserDefinedKey_InvalidURL;
						}
					}
				}
                this.OnPropertyChanged("WebURL");
			}
		}

		public string WebValidationText
		{
			get
			{
				return this._webValidationText;
			}
			set
			{
				this._webValidationText = value;
				this.OnPropertyChanged("WebValidationText");
			}
		}

		/// <summary>
		/// Holds the coded sequence that is actually saved; unlike the other value setters it
		/// raises no change notice.
		/// </summary>
		public string KeySequenceByID
		{
			get
			{
				return this._keySequenceByID;
			}
			set
			{
				if (_keySequenceByID != value)
				{
					_keySequenceByID = value;
					// A changed value starts its own background save of SEND_KEY_SEQUENCE.
					if (!UpdatedOngoing)
					{
						Task.Run(async () =>
							await SetOption(UserDefinedKeyOptionEnum.SEND_KEY_SEQUENCE, value)
						  );
					}
				}
			}
		}

		public string KeySequence
		{
			get
			{
				return this._keySequence;
			}
			set
			{
				if (_keySequence != value)
				{
					_keySequence = value;
				}
				// Only an empty sequence is saved from here, to clear the stored one, and
				// repeating it saves again; its codes are emptied too, so choosing the action again
				// does not store them. Non-empty sequences are saved through KeySequenceByID.
				if (string.IsNullOrEmpty(_keySequence))
				{
					_keySequenceByID = string.Empty;
					if (!UpdatedOngoing)
					{
						Task.Run(async () =>
							await SetOption(UserDefinedKeyOptionEnum.SEND_KEY_SEQUENCE, _keySequence)
						  );
					}
				}

                this.OnPropertyChanged("KeySequence");
			}
		}

		public string TextEnter
		{
			get
			{
				return this._textEnter;
			}
			set
			{
				if (_textEnter != value)
				{
					_textEnter = value;
					if (!UpdatedOngoing)
					{
						// Every changed value starts a separate unawaited save of INPUT_TEXT with
						// that value, so quick edits can start several saves.
						Task.Run(async () =>
							await SetOption(UserDefinedKeyOptionEnum.INPUT_TEXT, value)
						  );
					}
				}
                this.OnPropertyChanged("TextEnter");
			}
		}

		public RelayCommand<int> SelectApplicationCommand
		{
			get
			{
				if (this.m_SelectApplicationCommand == null)
				{
					// The last argument is the DialogType to open: CommonFileOpen here and
					// AppSelector below.
					this.m_SelectApplicationCommand = new RelayCommand<int>((int param) =>
					{
						// The parameter is passed straight through, with a zero handle as the
						// second argument.
						KBDManagerDataModel.Instance.OpenApplicationSelectDialog(param, IntPtr.Zero, (int)DialogType.CommonFileOpen);
					});
				}

				return this.m_SelectApplicationCommand;
			}
		}

		public RelayCommand<int> SelectAppSelectorCommand
		{
			get
			{
				if (this.m_SelectAppSelectorCommand == null)
				{
					// Same call as SelectApplicationCommand apart from the dialog type, and
					// likewise built once and cached.
					this.m_SelectAppSelectorCommand = new RelayCommand<int>((int param) =>
					{
						KBDManagerDataModel.Instance.OpenApplicationSelectDialog(param, IntPtr.Zero, (int)DialogType.AppSelector);
					});
				}

				return this.m_SelectAppSelectorCommand;
			}
		}
	}
}
