/*
 * Holds one application entry listed under a user-defined key: the key number, an ID, a display
 * name and a numbered label, raising PropertyChanged for bound views. Its delete command hands
 * itself to the shared KBDManagerViewModel instance for removal.
 */
namespace KBDMgr.ViewModel
{
	using System;
	using System.ComponentModel;

	public class UserDefinedKeyApplicationInfoViewModel : INotifyPropertyChanged
    {
		private int _userDefinedKey;
        private string _displayName = string.Empty;

		protected RelayCommand<int> m_DeleteUserDefinedKeyOpenFile;

		public UserDefinedKeyApplicationInfoViewModel(int udk, String id, String name)
        {
			this._userDefinedKey = udk;
			this.ID = id;
			this._displayName = name;
        }

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(String propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		public int UserDefinedKey
		{
			get
			{
				return this._userDefinedKey;
			}
			set
			{
				this._userDefinedKey = value;
				this.OnPropertyChanged("UserDefinedKey");
			}
		}

		public String ID { get; set; }

		private String _num = string.Empty;
		public string Num
		{
			get
			{
				return this._num;
			}
			set
			{
				if (value != this._num)
				{
					// A value without a dot gets one appended, so "3" is stored as "3." and "3."
					// stays as is; null becomes "." because null concatenates as empty.
					if ((value ?? string.Empty).IndexOf('.') == -1)
					{
						this._num = value + ".";
					}
					else
					{
						this._num = value;
					}
				}
				// The notice is raised even when the value did not change.
				this.OnPropertyChanged("Num");
			}
		}

		public string DisplayName
		{
			get
			{
				return this._displayName;
			}
			set
			{
				if (this._displayName != value)
				{
					this._displayName = value;
				}
                this.OnPropertyChanged("DisplayName");
			}
		}

		public RelayCommand<int> DeleteUserDefinedKeyOpenFile
        {
            get
            {
                // The command is built on first read and the same instance is returned afterwards.
                if (this.m_DeleteUserDefinedKeyOpenFile == null)
                {
                    this.m_DeleteUserDefinedKeyOpenFile = new RelayCommand<int>(async (int param) =>
                    {
                        // Passes the command parameter together with this entry to the shared
                        // manager view model's delete method.
                        await KBDManagerViewModel.GetInstance().DeleteUserDefinedKeyApplicationList(param, this);
                    });
                }

                return this.m_DeleteUserDefinedKeyOpenFile;
            }
        }
    }
}
