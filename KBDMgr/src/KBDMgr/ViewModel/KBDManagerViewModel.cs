/*
 * Backs the keyboard manager window. It copies capabilities and settings from the
 * KBDManagerDataModel singleton into bindable properties, and turns the user's changes to those
 * properties back into data model calls. Init drives the load while holding an update lock, taken
 * with StartUpdateUI and released with FinishUpdateUI. That lock raises m_bUpdatedByCode, so the
 * selection setters only refresh the view and do not write back or open dialogs. Dialogs are
 * opened and closed through Action-typed properties. The constructor fills four of them, and the
 * view must assign the rest before they are invoked, because they are called without null checks.
 * The dialog button commands branch on contentDialogType, which is set just before a dialog is
 * shown.
 */
using AppSelDlg.Model;
using Evritra.Modern.Contracts.KBDManager;
using KBDMgr.Properties;
using KBDMgr.View;
using Sections.KeyboardManager.Model;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace KBDMgr.ViewModel
{
    /// <summary>
    /// Reached mostly through GetInstance, although the constructor is public.
    /// FileDeleteButtonCommand refreshes through GetInstance() rather than through the instance
    /// that owns the command.
    /// </summary>
    public class KBDManagerViewModel : INotifyPropertyChanged
    { 
        #region Private Variables

        /// <summary>
        /// Created on the first GetInstance call and returned on every later call.
        /// </summary>
        private static KBDManagerViewModel m_instance = null;

        /// <summary>
        /// Key ID of the pending delete: 0 is the default key and any other value an advanced key.
        /// DeleteUserDefinedKeyApplicationList records it, and FileDeleteButtonCommand reads it
        /// after the user confirms.
        /// </summary>
        private int m_UDKDeleteItemType = 0;

        /// <summary>
        /// Entry waiting to be deleted, paired with m_UDKDeleteItemType. The cancel command leaves
        /// it in place until the next delete request overwrites it.
        /// </summary>
        private UserDefinedKeyApplicationInfoViewModel m_UDKDeleteItem = null;

        private bool m_bIsPrimaryFunctionLoading = false;

        private bool m_bUserDefinedKyLoading = false;

        private bool m_bFnStickKeyFunctionControl = false;

        private bool m_bFnLockFunctionControl = false;

        private bool m_kbdHiddenKeyBackLightControl = false;

        private bool m_kbdHiddenKeyMagnifierControl = false;

        private bool m_kbdHiddenKeyPrivacyFilterControl = false;

        private bool m_kbdHiddenKeyPerfModeControl = false;

        private bool m_bFnCtrlSwapLoading = false;

        /// <summary>
        /// True while code, not the user, writes the selection properties, so their setters skip
        /// data model calls. It starts true, so setters stay passive until the first FinishUpdateUI
        /// clears it.
        /// </summary>
        private bool m_bUpdatedByCode = true;

        /// <summary>
        /// Set at the end of Init and not cleared anywhere in this class.
        /// </summary>
        private bool m_bInitializedKeyboardManager = false;

        /// <summary>
        /// Set only after GetCapabilities reports success. A failure or an exception leaves it
        /// false, so the next Init asks again.
        /// </summary>
        private bool m_bInitializedCapabilities = false;

        /// <summary>
        /// This flag and the three below are copied from the data model's capability flags on each
        /// Init.
        /// </summary>
        private bool m_bPrimaryFunctionControl = false;

        private bool m_bUserDefinedKeyControl = false;

        private bool m_bSwapFunctionControl = false;

        private bool m_bKeyboardMpControl = false;

        /// <summary>
        /// Becomes true only after the app selector has finished loading its app list in
        /// LoadAppSelectorModel.
        /// </summary>
        private bool m_bAppSelectorLoaded = false;

        private string m_specialKeyMonitorProcessId = string.Empty;

        private string m_KeyboardLayoutName;

        private string m_KeyboardMachineType;

        /// <summary>
        /// Display name shown in the delete confirmation dialog. It is set from the item passed to
        /// DeleteUserDefinedKeyApplicationList.
        /// </summary>
        private string _udkFileToDelete = string.Empty;

        /// <summary>
        /// Records which content dialog is open. ChangeFnCtrlFunction and SelectPrimaryFunction set
        /// it before showing one, and PrimaryButtonCommand and SeconderyButtonCommand branch on it.
        /// The dialog type passed to the ContentDialog constructor does not change this field.
        /// </summary>
        private ContentDialogType contentDialogType;

        /// <summary>
        /// Initial and maximum count are both 1, so only one code-driven update holds the lock at a
        /// time. Each StartUpdateUI must be matched by exactly one FinishUpdateUI. Releasing while
        /// nobody holds the lock throws SemaphoreFullException.
        /// </summary>
        private SemaphoreSlim m_lockUpdateSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Owner window for the message boxes. It keeps the first non-null window passed to Init.
        /// </summary>
        private Window m_MainWindow;

        private ObservableCollection<UserDefinedKeyInfoViewModel> _uDKList = new ObservableCollection<UserDefinedKeyInfoViewModel>();

        /// <summary>
        /// Set by Init when a dispatcher is passed in. ShowNotSelectedWanrning, UpdateUI and
        /// RefreshUserDefinedKeyApplicationList call Invoke on it, so an Init that supplied a
        /// dispatcher must come first.
        /// </summary>
        private Dispatcher _dispatcher = null;

        /// <summary>
        /// This callback and the ones below let the view model drive the view without holding view
        /// references. Init invokes InitFinishedAction every time it runs.
        /// </summary>
        System.Action m_InitFinishedAction;

        System.Action m_LoadKeyboardMapAction;

        System.Action m_LoadUserDefinedKeyFinished;

        System.Action m_showSwapFnCtrlConfirmAction;

        System.Action m_showSwapFnCtrlnRebootialogAction;

        System.Action m_showUDKFileDeleteConfirmDialogAction;

        System.Action m_showPrimaryFnRebootialogAction;

        System.Action m_DisableFnLockDialogAction;

        System.Action m_ModifyFnLockDialogAction;

        System.Action m_RefreshFnLockDialogAction;

        /// <summary>
        /// Closes the open content dialog. The dialog commands and RestartMachine call it.
        /// </summary>
        System.Action m_HideContentDialogAction;

        System.Action m_IntermediateStateAction;

        /// <summary>
        /// Init invokes it whenever the data model reports that the advanced top row features are
        /// unavailable.
        /// </summary>
        System.Action m_TopRowFeatureNotAvailableAction;

        /// <summary>
        /// Closes the file delete confirmation dialog after either of its buttons is handled.
        /// </summary>
        System.Action m_HideUDkFileDeletDialogAction;

        #endregion

        #region Constructor / Init

        /// <summary>
        /// Fills the four dialog actions that the view model owns. Each action builds a new modal
        /// dialog, centres it on Application.Current.MainWindow (not on m_MainWindow) and blocks in
        /// ShowDialog. The action therefore returns only after that dialog is closed, and the
        /// button commands run inside that nested loop.
        /// </summary>
        public KBDManagerViewModel()
        {
            ShowPrimaryFnRebootDialogAction = new System.Action(() => {
                string seconderyButtonText = Resources.TopRow_RebootDialogSecondaryButtonText;
                string primaryButtonText = Resources.TopRow_RebootDialogPrimaryButtonText;
                string contentText = Resources.TopRow_RebootDialogDescText;
                string window_title = Resources.AppTitle;
                View.ContentDialog contentDlg = new View.ContentDialog(ContentDialogType.PrimaryFnRestartDlg, contentText, primaryButtonText, seconderyButtonText, window_title);
                contentDlg.ShowInTaskbar = false;
                contentDlg.Owner = System.Windows.Application.Current.MainWindow;
                contentDlg.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                contentDlg.ShowDialog();
            });

            ShowSwapFnCtrlConfirmDialogAction = new Action(() => {
                string seconderyButtonText = Resources.FnCtrlSwap_ConfirmDialogSecondaryButtonText;
                string primaryButtonText = Resources.FnCtrlSwap_ConfirmDialogPrimaryButtonText;
                string contentText = Resources.FnCtrlSwap_ConfirmDialogDescText;
                string window_title = Resources.AppTitle;
                View.ContentDialog contentDlg = new View.ContentDialog(ContentDialogType.SwapFnCtrlConfirmDialog, contentText, primaryButtonText, seconderyButtonText, window_title);
                contentDlg.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                contentDlg.ShowInTaskbar = false;
                contentDlg.Owner = System.Windows.Application.Current.MainWindow;
                contentDlg.ShowDialog();
            });

            // Uses the content dialog title rather than the app title, unlike the other three
            // dialogs.
            ShowSwapFnCtrlRebootDialogAction = new System.Action(() => {
                string seconderyButtonText = Resources.TopRow_RebootDialogSecondaryButtonText;
                string primaryButtonText = Resources.TopRow_RebootDialogPrimaryButtonText;
                string contentText = Resources.FnCtrlSwap_RebootDialogDescText;
                string window_title = Resources.KBDMgr_ContentDialog_Title;
                View.ContentDialog contentDlg = new View.ContentDialog(ContentDialogType.SwapFnCtrlRestartDialog, contentText, primaryButtonText, seconderyButtonText, window_title);
                contentDlg.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                contentDlg.ShowInTaskbar = false;
                contentDlg.Owner = System.Windows.Application.Current.MainWindow;
                contentDlg.ShowDialog();
            });

            // A separate dialog class with no type argument. FileDeleteButtonCommand and
            // FileDeleteCancelButtonCommand handle its buttons and close it through
            // HideUDKFileDeleteDialogAction.
            ShowUDKFileDeleteConfirmDialogAction = new Action(() => {
                string seconderyButtonText = Resources.UDKFileDelete_SeconderyButtonText;
                string primaryButtonText = Resources.UDKFileDelete_PrimaryButtonText;
                string contentText = Resources.UDKFileDelete_DescText;
                string window_title = Resources.AppTitle;
                View.UDKFileDeleteConfirmDialog contentDlg = new View.UDKFileDeleteConfirmDialog(contentText, primaryButtonText, seconderyButtonText, window_title);
                contentDlg.ShowInTaskbar = false;
                contentDlg.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                contentDlg.Owner = System.Windows.Application.Current.MainWindow;
                contentDlg.ShowDialog();
            });
        }

        /// <summary>
        /// a static instance of KBDManagerViewModel
        /// </summary>
        /// <returns> instance </returns>
        public static KBDManagerViewModel GetInstance()
        {
            // Creates the instance without locking on the first call and hands back the same
            // object afterwards.
            if (m_instance == null)
            {
                m_instance = new KBDManagerViewModel();
            }
            return m_instance;
        }

        #endregion


        /// <summary>
        /// Init raises this with a null sender and null arguments, after the capability properties
        /// have been set, so handlers read the current values.
        /// </summary>
        public event SectionVisibilityCompleteDelegate KBDManagerVisibilityCompleteEventHandler;

        public event PropertyChangedEventHandler PropertyChanged;  // Implement INotifyPropertyChanged

        /// <summary>
        /// Callers pass property names as string literals, so renaming a property means changing
        /// its string too.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raised at the start of Init and cleared at its end. SelectPrimaryFunction also sets it
        /// around its Fn lock reload. The setter notifies even when the value is unchanged.
        /// </summary>
        public bool PrimaryFunctionLoading
        {
            get { return m_bIsPrimaryFunctionLoading; }
            set
            {
                m_bIsPrimaryFunctionLoading = value;
                OnPropertyChanged("PrimaryFunctionLoading");
            }
        }

        public bool AppSelectorLoaded
        {
            get { return m_bAppSelectorLoaded; }
            set
            {
                m_bAppSelectorLoaded = value;
                OnPropertyChanged("AppSelectorLoaded");
            }
        }

        public bool UserDefinedKyLoading
        {
            get { return m_bUserDefinedKyLoading; }
            set
            {
                m_bUserDefinedKyLoading = value;
                OnPropertyChanged("UserDefinedKyLoading");
            }
        }

        public bool FnCtrlSwapLoading
        {
            get { return m_bFnCtrlSwapLoading; }
            set
            {
                m_bFnCtrlSwapLoading = value;
                OnPropertyChanged("FnCtrlSwapLoading");
            }
        }

        /// <summary>
        /// Waits for the update lock, then marks property writes as code-driven. A second caller
        /// waits here asynchronously until the holder calls FinishUpdateUI. Because it awaits, the
        /// UI thread stays free while waiting.
        /// </summary>
        public async Task StartUpdateUI()
        {
            try
            {
                await m_lockUpdateSemaphore.WaitAsync();
                // Set only after the wait succeeds, so the flag is true for the span in which this
                // caller holds the lock.
                m_bUpdatedByCode = true;
            }
            catch (Exception ex)
            {
                m_bUpdatedByCode = false;
            }
        }

        /// <summary>
        /// Clears the flag before releasing. A waiter that resumes after the release then sets the
        /// flag again, and this clear cannot overwrite it.
        /// </summary>
        public void FinishUpdateUI()
        {
            m_bUpdatedByCode = false;
            m_lockUpdateSemaphore.Release();
        }

        /// <summary>
        /// Asks the data model for capabilities at most until one call succeeds. It returns false
        /// only when the data model reports failure. A thrown exception is caught, the method
        /// returns true and the cached flag stays false.
        /// </summary>
        public async Task<bool> GetCapability()
        {
            if (false == m_bInitializedCapabilities)
            {
                try
                {
                    bool bSuccess = await KBDManagerDataModel.Instance.GetCapabilities();
                    if (false == bSuccess)
                    {
                        
                        return false;
                    }                    
                    m_bInitializedCapabilities = true;
                    
                }
                catch (Exception err)
                {
                    
                }
            }
            return true;
        }


        /// <summary>
        /// Loads everything the window shows, and runs again for a refresh. The full load happens
        /// only when the data model reports KBDManagerControl. The loading flags, the Fn lock
        /// dialog state and the final actions are handled on every call. It returns true on every
        /// path that reaches the end.
        /// </summary>
        public async Task<bool> Init(Window mainWindow = null, bool refresh = false, Dispatcher dispatcher=null)
        {
            // Holds the update lock for the whole load. Every selection setter hit below therefore
            // only updates the view, and none of them sends a value back or opens a dialog.
            await StartUpdateUI();


            // A null argument keeps the window from an earlier call, so a refresh can omit it.
            if (null != mainWindow)
                m_MainWindow = mainWindow;

            // These loading flags are cleared again after the load further down, whether or not
            // the full load ran.
            PrimaryFunctionLoading = true;
            UserDefinedKyLoading = true;
            FnCtrlSwapLoading = true;
            AppSelectorLoaded = false;

            // The result of GetCapability is not checked here. The capability properties below are
            // read from the data model either way.
            if (false == m_bInitializedCapabilities)
            {
                await GetCapability();
            }
                

            // The dispatcher is shared with the data model. When the argument is omitted, the
            // earlier one stays in use.
            if (null != dispatcher)
            {
                _dispatcher = dispatcher;
                KBDManagerDataModel.Instance.SetDispatcher(dispatcher);
            }

            //set capabilities
            PrimaryFunctionControl = KBDManagerDataModel.Instance.PrimaryFunctionControl;
            StickKeyFunctionControl = KBDManagerDataModel.Instance.StickKeyControl;
            FnLockFunctionControl =  KBDManagerDataModel.Instance.FnLockControl;
            UserDefinedKeyControl = KBDManagerDataModel.Instance.UserDefinedKeyControl;
            KeyboardMpControl =  KBDManagerDataModel.Instance.KeyboardMapControl;
            SwapFunctionControl = KBDManagerDataModel.Instance.FnSwapFunctionControl;

            // Raised after the capability flags are copied, so section visibility handlers see
            // this load's values.
            if (null != KBDManagerVisibilityCompleteEventHandler)
                KBDManagerVisibilityCompleteEventHandler(null, null);

            // Monitoring, settings and every sub-load depend on this flag. When it is false, Init
            // skips straight to clearing the loading flags.
            if (KBDManagerDataModel.Instance.KBDManagerControl)
            {
                //start monitor
                await KBDManagerDataModel.Instance.StartSpecialKeyMonitor();

                // Queues the app list load without awaiting it, so Init goes on while
                // AppSelectorLoaded is still false.
                LoadAppSelectorModel();

                //get settings

                await KBDManagerDataModel.Instance.GetKBDManagerSettings();
                // InitFunctionStates runs under the lock taken above, so its setters do not write
                // the values back.
                if (KBDManagerDataModel.Instance.TopRowFunctionControl)
                    InitFunctionStates();
                // Reads the KeyboardMpControl value copied a few lines above.
                if (KeyboardMpControl)
                    InitKeyboardMap();
                //user defined key
                if (UserDefinedKeyControl && !refresh)
                {
                    // Initialize must finish before InitUserDefinedKey reads UserDefinedKeyList.
                    // On a refresh both are skipped, so UDKList and the current selections stay as
                    // they are.
                    await KBDManagerDataModel.Instance.Initialize();
                    InitUserDefinedKey(0);
                }

                // Runs under the lock, so setting the swap selection here does not open the
                // confirm dialog.
                if (SwapFunctionControl)
                    InitSwapFunction();
                // Signalled only when this call rebuilt the user-defined keys.
                if (UserDefinedKeyControl && !refresh)
                    LoadUserDefinedKeyFinished();
                //start monitor
                KBDManagerDataModel.Instance.StartBackgroundMonitor();
            }
            PrimaryFunctionLoading = false;
            UserDefinedKyLoading = false;

            FnCtrlSwapLoading = false;
            // Called even when the full load was skipped, as long as top row functions are
            // supported.
            if (KBDManagerDataModel.Instance.TopRowFunctionControl)
                DisableFnLockDialogAction();
            if (!KBDManagerDataModel.Instance.TopRowAdvancedFeatureAvailable)
                TopRowFeatureNotAvailableAction();
            // Always invoked, so the view is told the load ended even when KBDManagerControl is
            // false.
            InitFinishedAction();

            m_bInitializedKeyboardManager = true;
            FinishUpdateUI();
            return m_bInitializedKeyboardManager;
        }

        /// <summary>
        /// Runs LoadApps on the scheduler of the calling thread's synchronization context, not on a
        /// pool thread. It therefore runs later on the UI thread when Init is called from there.
        /// TaskScheduler.FromCurrentSynchronizationContext throws when the calling thread has no
        /// context. Nothing happens unless user-defined keys are supported.
        /// </summary>
        private void LoadAppSelectorModel()
        {
            if (UserDefinedKeyControl)
            {
                Task.Factory.StartNew(() =>
                {
                    DesktopAppSelectorModel.Instance.LoadApps();
                    AppSelectorLoaded = true;
                }, CancellationToken.None, TaskCreationOptions.None,  TaskScheduler.FromCurrentSynchronizationContext());
            }
        }
         
        /// <summary>
        /// Shows the message box directly, without the dispatcher, so it must be called on the UI
        /// thread.
        /// </summary>
        public void ShowAlreadyExistWanrning()
        {
            MessageBox.Show(m_MainWindow, Resources.AlreadySelectedApplicationAdded, Resources.AppTitle, MessageBoxButton.OK);
  
        }

   
        /// <summary>
        /// Blocks until the dispatcher thread has shown and closed the message box.
        /// </summary>
        public void ShowNotSelectedWanrning()
        {
            _dispatcher.Invoke(() =>
            {
                MessageBox.Show(m_MainWindow, Resources.UDK_NoApplicationOrFilesSelected, Resources.AppTitle, MessageBoxButton.OK);
            });
 
        }

        /// <summary>
        /// Invoke returns as soon as the lambda awaits something still pending, so the caller is
        /// not held until the Fn lock reload finishes.
        /// </summary>
        public void UpdateUI(bool updateFnLock=false)
        {
            _dispatcher.Invoke(async () =>
            {

                // Without updateFnLock only the two application lists are refreshed, for the IDs
                // held by DefaultUDK and AdvancedUDK. Both must already be set, which
                // InitUserDefinedKey does.
                if (!updateFnLock)
                            {
                                RefreshUserDefinedKeyApplicationList(DefaultUDK.UserDefinedKey);
				RefreshUserDefinedKeyApplicationList(AdvancedUDK.UserDefinedKey);
                            }

                            // The lock makes the setters inside InitFunctionStates view-only. It
                            // is still taken and released when updateFnLock is false.
                            await StartUpdateUI();

                            if (updateFnLock)
                            {
                                await KBDManagerDataModel.Instance.GetKBDManagerSettings();
                                InitFunctionStates();
                            }
                            FinishUpdateUI();
            }
            );
        }




        /// <summary>
        /// Plain accessors for the callbacks. Setting one does not raise PropertyChanged.
        /// </summary>
        public System.Action InitFinishedAction { get => m_InitFinishedAction; set => m_InitFinishedAction = value; }
        public System.Action LoadKeyboardMapAction { get => m_LoadKeyboardMapAction; set => m_LoadKeyboardMapAction = value; }
        public System.Action LoadUserDefinedKeyFinished { get => m_LoadUserDefinedKeyFinished; set => m_LoadUserDefinedKeyFinished = value; }
        public System.Action ShowSwapFnCtrlConfirmDialogAction { get => m_showSwapFnCtrlConfirmAction; set => m_showSwapFnCtrlConfirmAction = value; }
        public System.Action ShowSwapFnCtrlRebootDialogAction { get => m_showSwapFnCtrlnRebootialogAction; set => m_showSwapFnCtrlnRebootialogAction = value; }
        public System.Action ShowUDKFileDeleteConfirmDialogAction { get => m_showUDKFileDeleteConfirmDialogAction; set => m_showUDKFileDeleteConfirmDialogAction = value; }
        public System.Action ShowPrimaryFnRebootDialogAction { get => m_showPrimaryFnRebootialogAction; set => m_showPrimaryFnRebootialogAction = value; }
        public System.Action DisableFnLockDialogAction { get => m_DisableFnLockDialogAction; set => m_DisableFnLockDialogAction = value; }
        public System.Action ModifyFnLockDialogAction { get => m_ModifyFnLockDialogAction; set => m_ModifyFnLockDialogAction = value; }
        public System.Action RefreshFnLockDialogAction { get => m_RefreshFnLockDialogAction; set => m_RefreshFnLockDialogAction = value; }
        public System.Action HideContentDialogAction { get => m_HideContentDialogAction; set => m_HideContentDialogAction = value; }
        public System.Action IntermediateStateAction { get => m_IntermediateStateAction; set => m_IntermediateStateAction = value; }
        public System.Action TopRowFeatureNotAvailableAction { get => m_TopRowFeatureNotAvailableAction; set => m_TopRowFeatureNotAvailableAction = value; }
        public System.Action HideUDKFileDeleteDialogAction { get => m_HideUDkFileDeletDialogAction; set => m_HideUDkFileDeletDialogAction = value; }

        /// <summary>
        /// True once any Init call has completed.
        /// </summary>
        public bool KeyboardMangerInitialized
        {
            get
            {
                return m_bInitializedKeyboardManager;
            }
        }
        /// <summary>
        /// Copied from the data model by Init. Each set notifies the view, whether or not the value
        /// changed.
        /// </summary>
        public bool PrimaryFunctionControl
        {
            get
            {
                return m_bPrimaryFunctionControl;
            }

            set
            {
                m_bPrimaryFunctionControl = value;
                OnPropertyChanged("PrimaryFunctionControl");
            }
        }
        public bool StickKeyFunctionControl
        {
            get
            {
                return m_bFnStickKeyFunctionControl;
            }

            set
            {
                m_bFnStickKeyFunctionControl = value;
                OnPropertyChanged("StickKeyFunctionControl");
            }
        }
        public bool FnLockFunctionControl
        {
            get
            {
                return m_bFnLockFunctionControl;
            }

            set
            {
                m_bFnLockFunctionControl = value;
                OnPropertyChanged("FnLockFunctionControl");
            }
        }
        /// <summary>
        /// Set by InitKeyboardMap from the data model before LoadKeyboardMapAction runs, like the
        /// three hidden-key flags that follow.
        /// </summary>
        public bool KbdHiddenKeyBackLightControl
        {
            get
            {
                return m_kbdHiddenKeyBackLightControl;
            }

            set
            {
                m_kbdHiddenKeyBackLightControl = value;
                OnPropertyChanged("KbdHiddenKeyBackLightControl");
            }
        }
        public bool KbdHiddenKeyMagnifierControl
        {
            get
            {
                return m_kbdHiddenKeyMagnifierControl;
            }

            set
            {
                m_kbdHiddenKeyMagnifierControl = value;
                OnPropertyChanged("KbdHiddenKeyMagnifierControl");
            }
        }

        public bool KbdHiddenKeyPrivacyFilterControl
        {
            get
            {
                return m_kbdHiddenKeyPrivacyFilterControl;
            }

            set
            {
                m_kbdHiddenKeyPrivacyFilterControl = value;
                OnPropertyChanged("KbdHiddenKeyPrivacyFilterControl");
            }
        }

        public bool KbdHiddenKeyPerfModeControl
        {
            get
            {
                return m_kbdHiddenKeyPerfModeControl;
            }

            set
            {
                m_kbdHiddenKeyPerfModeControl = value;
                OnPropertyChanged("KbdHiddenKeyPerfModeControl");
            }
        }
        public bool UserDefinedKeyControl
        {
            get
            {
                return m_bUserDefinedKeyControl;
            }

            set
            {
                m_bUserDefinedKeyControl = value;
                OnPropertyChanged("UserDefinedKeyControl");
            }
        }

        public bool KeyboardMpControl
        {
            get
            {
                return m_bKeyboardMpControl;
            }

            set
            {
                m_bKeyboardMpControl = value;
                OnPropertyChanged("KeyboardMpControl");
            }
        }

        public bool SwapFunctionControl
        {
            get
            {
                return m_bSwapFunctionControl;
            }

            set
            {
                m_bSwapFunctionControl = value;
                OnPropertyChanged("SwapFunctionControl");
            }
        }


        protected RelayCommand<object> m_PrimaryButtonCommand;

        #region Content dialog button handling

        /// <summary>
        /// Built once on first access and cached. For either restart dialog it restarts the
        /// machine. For the swap confirm dialog it applies the swap. Any other dialog type does
        /// nothing.
        /// </summary>
        public RelayCommand<object> PrimaryButtonCommand
        {
            get
            {
                return m_PrimaryButtonCommand ?? (m_PrimaryButtonCommand = new RelayCommand<object>(async (o) =>
                {
                    if (contentDialogType == ContentDialogType.PrimaryFnRestartDlg ||
                        contentDialogType == ContentDialogType.SwapFnCtrlRestartDialog)
                    {
                        // RestartMachine closes the dialog itself once the data model call
                        // returns.
                        await RestartMachine();
                    }
                    else if (contentDialogType == ContentDialogType.SwapFnCtrlConfirmDialog)
                    {
                        // The confirm dialog is hidden first: a reboot dialog opened inside
                        // ChangeFnCtrlFunction takes over HideContentDialogAction.
                        HideContentDialogAction();
                        await ChangeFnCtrlFunction(true);
                    }
                }));
            }
        }

        protected RelayCommand<object> m_SeconderyButtonCommand;

        /// <summary>
        /// Built once on first access. Each branch closes the dialog. For the primary function
        /// restart dialog, the view is then moved to an intermediate state instead of restarting.
        /// </summary>
        public RelayCommand<object> SeconderyButtonCommand
        {
            get
            {
                return m_SeconderyButtonCommand ?? (m_SeconderyButtonCommand = new RelayCommand<object>(async (o) =>
                {
                    if (contentDialogType == ContentDialogType.PrimaryFnRestartDlg)
                    {
                        //put fnlock/topkey/retore to be mutually exclusive status before exit
                        HideContentDialogAction();
                        IntermediateStateAction();
                    }
                    else if (contentDialogType == ContentDialogType.SwapFnCtrlConfirmDialog)
                    {
                        HideContentDialogAction();
                        await StartUpdateUI();
                        // Reverts the toggle the user made. It runs under the update flag so the
                        // setter does not reopen the confirm dialog. Any value other than Off
                        // becomes Off.
                        SelectedSwapFunction = SelectedSwapFunction == SwapFunction.Off ? SwapFunction.On : SwapFunction.Off;
                        FinishUpdateUI();
                    }
                    else if (contentDialogType == ContentDialogType.SwapFnCtrlRestartDialog)
                    {
                        // Restart later: the swap takes effect at the next restart.
                        HideContentDialogAction();
                    }
                }));
            }
        }


        /// <summary>
        /// Records what to delete, sets the name shown in the dialog and opens the confirmation.
        /// The dialog blocks until it is closed, and the actual delete happens in
        /// FileDeleteButtonCommand. deleteItem must not be null, because its DisplayName is read.
        /// The method has no await and always returns true.
        /// </summary>
        public async Task<bool> DeleteUserDefinedKeyApplicationList(int selectedUDK, UserDefinedKeyApplicationInfoViewModel deleteItem)
        {
            m_UDKDeleteItemType = selectedUDK;
            m_UDKDeleteItem = deleteItem;
            UDKFileToDelete = m_UDKDeleteItem.DisplayName;
            ShowUDKFileDeleteConfirmDialogAction();
            return true;
        }
        #endregion

        #region File Delete confirm
        protected RelayCommand<object> m_fileDeleteButtonCommand;

        public RelayCommand<object> FileDeleteButtonCommand
        {
            get
            {
                return m_fileDeleteButtonCommand ?? (m_fileDeleteButtonCommand = new RelayCommand<object>(async (o) =>
                {
                    // Deletes through the data model, then reloads the list for the same key ID.
                    // Per RefreshUserDefinedKeyApplicationList, ID 0 refreshes the default entry
                    // and any other ID refreshes AdvancedUDK.
                    await KBDManagerDataModel.Instance.DeleteUserDefinedKeyApplicationList(m_UDKDeleteItemType, m_UDKDeleteItem);
                    GetInstance().RefreshUserDefinedKeyApplicationList(m_UDKDeleteItemType);
                    HideUDKFileDeleteDialogAction();
                }));
            }
        }

        protected RelayCommand<object> m_fileDeleteCancelButtonCommand;
        public RelayCommand<object> FileDeleteCancelButtonCommand
        {
            get
            {
                // Only closes the dialog. The pending delete fields keep their values.
                return m_fileDeleteCancelButtonCommand?? (m_fileDeleteCancelButtonCommand = new RelayCommand<object>((o) =>
                {
                    HideUDKFileDeleteDialogAction();
                }));
            }
        }
        #endregion

        #region Primary Function hotkeys

        private PrimaryFunction m_selectedPrimaryFunction;


        /// <summary>
        /// There is no equality check, so each user-driven set calls the data model again even when
        /// the value is unchanged. Code-driven sets only notify the view.
        /// </summary>
        public PrimaryFunction SelectedPrimaryFunction
        {
            get
            {
                return m_selectedPrimaryFunction;
            }
            set
            {
                m_selectedPrimaryFunction = value;
                OnPropertyChanged("SelectedPrimaryFunction");
                if (m_bUpdatedByCode)
                    return;
                // The returned task is not awaited. The setter may return before the data model
                // call, or before the restart dialog it can lead to.
                SelectPrimaryFunction();
            }
        }


        #endregion

        #region Fn Ctrl Swap

        private SwapFunction m_selectedSwapFunction;

        /// <summary>
        /// The equality check stops repeat notifications and repeat dialogs. The revert in
        /// SeconderyButtonCommand relies on the update flag to avoid reopening the confirm dialog.
        /// </summary>
        public SwapFunction SelectedSwapFunction
        {
            get
            {
                return m_selectedSwapFunction;
            }
            set
            {
                if (m_selectedSwapFunction == value)
                {
                    return;
                }
                m_selectedSwapFunction = value;
                OnPropertyChanged("SelectedSwapFunction");
                if (m_bUpdatedByCode)
                    return;
                // Not awaited. With forceSwap false, ChangeFnCtrlFunction reaches ShowDialog
                // without awaiting anything first, so the confirm dialog opens and blocks inside
                // this setter.
                ChangeFnCtrlFunction();
            }
        }

        #endregion

        #region Stick Key
        private StickKeyFunction m_selectedStickKeyFunction;

        /// <summary>
        /// The Fn lock dialog view is refreshed for both code-driven and user-driven writes. Only
        /// user writes send the new state to the data model.
        /// </summary>
        public StickKeyFunction SelectedStickKeyFunction
        {
            get
            {
                return m_selectedStickKeyFunction;
            }
            set
            {
                m_selectedStickKeyFunction = value;
                OnPropertyChanged("SelectedStickKeyFunction");
                if (m_bUpdatedByCode)
                {
                    RefreshFnLockDialogAction();
                    return;
                }
                // Not awaited, so the refresh below can run before the data model has applied the
                // sticky state.
                EnableStickKey();
                RefreshFnLockDialogAction();
                // The Fn lock buttons are locked while sticky is on and unlocked when it is off.
                DisableFnLockDialogAction();
            }
        }

        #endregion

        #region Fn Lock

        private int mfnlockEnableButton;

        /// <summary>
        /// Whether 0 or 1 means Fn lock on depends on the primary function, as InitFunctionStates
        /// describes.
        /// </summary>
        public int FnLockEnableButton
        {
            get
            {
                return mfnlockEnableButton;
            }
            set
            {
                // The field is written before LockFnLock runs, because that method reads the new
                // button value through the property.
                mfnlockEnableButton = value;
                if (!m_bUpdatedByCode)
                {
                    LockFnLock();
                }

                // Runs for code-driven writes as well, so the Fn lock dialog reflects loaded
                // values too.
                RefreshFnLockDialogAction();
                OnPropertyChanged("FnLockEnableButton");
            }
        }
        #endregion

        #region Keyboard Mp

        /// <summary>
        /// Has no change notification. InitKeyboardMap sets it, and KeyboardMachineType, before
        /// invoking LoadKeyboardMapAction, which is when the view reads them.
        /// </summary>
        public string KeyboardLayoutName
        {
            get
            {
                return m_KeyboardLayoutName;
            }
            set
            {
                m_KeyboardLayoutName = value;
            }
        }

        public string KeyboardMachineType
        {
            get
            {
                return m_KeyboardMachineType;
            }
            set
            {
                m_KeyboardMachineType = value;
            }
        }
        #endregion

        #region User Defined Key

        /// <summary>
        /// Entry for the plain user-defined key, taken from UDKList by InitUserDefinedKey.
        /// </summary>
        private UserDefinedKeyInfoViewModel _defaultUDK = null;

        /// <summary>
        /// Entry for the advanced key currently selected among Ctrl, Alt and Shift.
        /// </summary>
        private UserDefinedKeyInfoViewModel _advancedUDK = null;

        #region String parser
        /// <summary>
        /// Turns a space-separated list of decimal virtual-key codes into WPF key names joined by
        /// '+'. For example, "65 66" gives Key.A and Key.B, so the result is "A+B". Each token goes
        /// through Convert.ToInt32, so an empty input or a doubled space yields an empty token,
        /// which throws FormatException.
        /// </summary>
        private string ConvertKeyIDToString(string strIDArray)
        {
            string strResult = string.Empty;
            var arrID = strIDArray.Split(' ');

            foreach (string id in arrID)
            {
                Key key = KeyInterop.KeyFromVirtualKey(Convert.ToInt32(id));
                // Only the first key is written without a leading '+'.
                if (string.Empty == strResult)
                {
                    strResult = key.ToString();
                }
                else
                {
                    strResult += '+' + key.ToString();
                }
            }
            return strResult;
        }

        #endregion
        #endregion


        #region ViewModel
        /// <summary>
        /// Notifies even when the same instance is assigned. InitUserDefinedKey assigns its own
        /// field back to trigger that.
        /// </summary>
        public ObservableCollection<UserDefinedKeyInfoViewModel> UDKList
        {
            get { return _uDKList; }
            set
            {
                if (_uDKList != value)
                {
                    _uDKList = value;
                }
                OnPropertyChanged("UDKList");
            }
        }

        public UserDefinedKeyInfoViewModel DefaultUDK
        {
            get { return _defaultUDK; }
            set
            {
                _defaultUDK = value;
                OnPropertyChanged("DefaultUDK");
            }
        }

        public UserDefinedKeyInfoViewModel AdvancedUDK
        {
            get { return _advancedUDK; }
            set
            {
                _advancedUDK = value;
                OnPropertyChanged("AdvancedUDK");
            }
        }

        private int _selectedAdvancedUDKIndex;
        /// <summary>
        /// Index n selects the entry whose key ID is n + 1. For example, index 1 selects ID 2. When
        /// the value is unchanged, AdvancedUDK is left alone, but the property still notifies.
        /// </summary>
        public int SelectedAdvancedUDKIndex
        {
            get
            {
                return _selectedAdvancedUDKIndex;
            }
            set
            {
                if (_selectedAdvancedUDKIndex != value)
                {
                    _selectedAdvancedUDKIndex = value;
                    AdvancedUDK = UDKList.FirstOrDefault(i => i.UserDefinedKey == value + 1);
                }
                OnPropertyChanged("SelectedAdvancedUDKIndex");
            }
        }


        #region Method
        /// <summary>
        /// Runs synchronously on the dispatcher thread. It copies the data model's application list
        /// for the given key ID into a view entry. ID 0 targets the default entry, and any other ID
        /// targets whatever entry AdvancedUDK holds.
        /// </summary>
        public void RefreshUserDefinedKeyApplicationList(int userDefinedKey)
        {
            _dispatcher.Invoke(() =>
            {
                 var src = KBDManagerDataModel.Instance.UserDefinedKeyList.Find(i => (int)i.ID == userDefinedKey);
                UserDefinedKeyInfoViewModel targetUDK=null;
                if (userDefinedKey == 0)
                    targetUDK = _defaultUDK;
                else
                    targetUDK = _advancedUDK;

                // If the data model has no entry with that ID, nothing is updated, but both
                // properties below still notify.
                if (null != src)
                {
                    targetUDK.ApplicationList = src.ApplicationFileDetail;

                    // Numbers start at 1. A list of three gets "1", "2", "3".
                    for (int i = 0; i < targetUDK.ApplicationList.Count; i++)
                    {
                        targetUDK.ApplicationList[i].Num = (i + 1).ToString();
                    }
                    // With four or more items the list is held at height 100. With fewer it gets
                    // NaN, which WPF treats as auto-size.
                    if (targetUDK.ApplicationList.Count >= 4)
                        targetUDK.ApplicationListHeight = 100;
                    else
                        targetUDK.ApplicationListHeight = Double.NaN;
                }

                // Reassigning the same objects raises PropertyChanged for both, so bindings
                // re-read the updated lists.
                DefaultUDK = _defaultUDK;
                AdvancedUDK = _advancedUDK;
            });
        }
        #endregion End
        #endregion

        #region access name
        /// <summary>
        /// This and the following properties return localized accessible names for controls. They
        /// never change at run time and raise no notification.
        /// </summary>
        public string AppCloseAccessName
        {
            get
            {
                return Resources.AppCloseText;
            }
        }
        public string FnCtrlSwapAccessName
        {
            get
            {
                return Resources.FnCtrlSwap_SwapFnTitle;
            }
        }
        public string KeyboardMapTabAccessName
        {
            get
            {
                return Resources.IP_FnHiddenFns_Title1;
            }
        }
        public string UserDefinedKeyTabAccessName
        {
            get
            {
                return Resources.IP_UserDefinedKey_Title;
            }
        }
        public string TopRowTabAccessName
        {
            get
            {
                return Resources.IP_FnTopRow_Title1;
            }
        }

        public string FnKeyCtrlSwapTabAccessName
        {
            get
            {
                return Resources.IP_FnCtrlSwap_Title1;
            }
        }
        public string InvokeKeyClearCommandAccessName
        {
            get
            {
                return Resources.InvokeKeyClearCommandAccessName;
            }
        }
        public string AdvancedUserDefinedKeyActionTypeComboAccessName
        {
            get
            {
                return Resources.AdvancedUserDefinedKeyActionType_Label;
            }
        }
        public string AdvancedUserDefinedKeyTypeComboAccessName
        {
            get
            {
                return Resources.AdvancedUserDefinedKeyType_Label;
            }
        }
        public string UserDefinedKeyActionTypeComboAccessName
        {
            get
            {
                return Resources.UserDefinedKeyActionType_Label;
            }
        }
        public string DeleteUserDefinedKeyOpenFileAccessName
        {
            get
            {
                return Resources.Uid_Remove_Label;
            }
        }
        
        public string SelectAppSelectorCommandAccessName
        {
            get
            {
                return Resources.Uid_AppSelector_SelectApp_Label;
            }
        }

        public string SelectApplicationCommandAccessName
        {
            get
            {
                return Resources.Uid_SelectAppFile_Label;
            }
        }
        public string WebURLAccessName
        {
            get
            {
                return Resources.Uid_OpenWeb_Desc;
            }
        }
        public string InvokeTextAccessName
        {
            get
            {
                return Resources.Uid_InvokeKeyCombination_Desc;
            }
        }
        public string EnterTextAccessName
        {
            get
            {
                return Resources.Uid_EnterKey_Label;
            }
        }

        public string SwapFunctionBtnAccessName
        {
            get
            {
                return Resources.FnCtrlSwap_Desc1;
            }
        }

        public string TopRow_FnLock_HotKeysAccessName
        {
            get { return Resources.TopRow_Primary_SpecialFn; }
        }

        public string TopRow_FnLock_F1F12AccessName
        {
            get { return Resources.TopRow_Primary_F1F12; }
        }

        public string AdvancedSettingsBtnAccessName
        {
            get { return Resources.TopRow_NormalAdvancedSettingsBtnText; }
        }

        public string TopRow_Primary_F1F12OptionDescAccessName
        {
            get { return Resources.TopRow_Primary_F1F12OptionDesc; }
        }

        public string TopRow_Primary_SpecialFnOptionDescAccessName
        {
            get { return Resources.TopRow_Primary_SpecialFnOptionDesc; }
        }

        public string TopRow_StickKey_NormalOptionDescAccessName
        {
            get { return Resources.TopRow_StickKey_NormalOptionDesc; }
        }

        public string TopRow_StickKey_StickyOptionDescAccessName
        {
            get { return Resources.TopRow_StickKey_StickyOptionDesc; }
        }

        public string FnCtrlSwap_SwapFn_On_AccessName
        {
            get { return Resources.FnCtrlSwap_SwapFn_On; }
        }

        public string FnCtrlSwap_SwapFn_Off_AccessName
        {
            get { return Resources.FnCtrlSwap_SwapFn_Off; }
        }
        #endregion

        #region File name
        /// <summary>
        /// Set by DeleteUserDefinedKeyApplicationList before the confirmation dialog opens. It
        /// notifies even when the name is unchanged.
        /// </summary>
        public string UDKFileToDelete
        {
            get
            {
                return _udkFileToDelete;
            }
            set
            {
                if (_udkFileToDelete != value)
                {
                    _udkFileToDelete = value;
                }
                OnPropertyChanged("UDKFileToDelete");
            }
        }
        #endregion


        /// <summary>
        /// Runs under the update lock, so the setters below only update the view. The meaning of
        /// FnLockEnableButton depends on the primary function. With F1F12Function, Fn lock on gives 0.
        /// With IconFunction, Fn lock on gives 1. LockFnLock applies the inverse mapping, so the two
        /// must change together.
        /// </summary>
        private void InitFunctionStates()
        {
            // A true data model flag maps to F1F12Function, and false maps to IconFunction.
            SelectedPrimaryFunction = KBDManagerDataModel.Instance.PrimaryFunction ? PrimaryFunction.F1F12Function : PrimaryFunction.IconFunction;
            // Under the update lock this setter only refreshes the Fn lock dialog and does not
            // send the state back.
            SelectedStickKeyFunction = KBDManagerDataModel.Instance.FnStickKey ? StickKeyFunction.StickKey : StickKeyFunction.Normal;

            if (SelectedPrimaryFunction == PrimaryFunction.F1F12Function)
            {

                // Example: with F1F12Function and FnFnLock true, the button is 0.
                // SelectPrimaryFunction repeats this mapping after a change that needs no restart.
                FnLockEnableButton = KBDManagerDataModel.Instance.FnFnLock ? 0 : 1;
            }
            else
            {
                FnLockEnableButton = KBDManagerDataModel.Instance.FnFnLock ? 1 : 0;
            }

        }
        /// <summary>
        /// Copies the keyboard map details from the data model and then signals the view through
        /// LoadKeyboardMapAction.
        /// </summary>
        private void InitKeyboardMap()
        {
            KeyboardLayoutName = KBDManagerDataModel.Instance.KeyboardLayoutName;
            KeyboardMachineType =  KBDManagerDataModel.Instance.KeyboardMachineType;
            KbdHiddenKeyBackLightControl = KBDManagerDataModel.Instance.KbdHiddenKeyBackLightControl;
            KbdHiddenKeyMagnifierControl = KBDManagerDataModel.Instance.KbdHiddenKeyMagnifierControl;
            KbdHiddenKeyPrivacyFilterControl = KBDManagerDataModel.Instance.KbdHiddenKeyPrivacyFilterControl;
            KbdHiddenKeyPerfModeControl = KBDManagerDataModel.Instance.KbdHiddenKeyPerfModeControl;
            LoadKeyboardMapAction();
        }
        /// <summary>
        /// Called under the update lock. If the loaded value equals the current one, the setter's
        /// equality check skips even the notification.
        /// </summary>
        private void InitSwapFunction()
        {
            SelectedSwapFunction = KBDManagerDataModel.Instance.FnSwapFunction ? SwapFunction.On : SwapFunction.Off;
        }

        /// <summary>
        /// Rebuilds UDKList from the data model. It then picks the default entry and the advanced
        /// entry to show.
        /// </summary>
        private void InitUserDefinedKey(int selectedUDK = 0)
        {
            _uDKList.Clear();

            foreach (KBDManagerDataModel.UserDefinedKeyInfo info in KBDManagerDataModel.Instance.UserDefinedKeyList)
            {

                UserDefinedKeyInfoViewModel uDKInfoItem = new UserDefinedKeyInfoViewModel();
                uDKInfoItem.UpdatedOngoing = true;
                uDKInfoItem.UserDefinedKey = (int)info.ID;

                // For the Ctrl and Shift keys, stored action types above SEND_KEY_SEQUENCE are
                // shifted down by one. For example, a stored INPUT_TEXT is shown at index
                // (int)SEND_KEY_SEQUENCE. The first else belongs to the inner if and the second
                // to the outer one.
                if ((uDKInfoItem.UserDefinedKey == (int)UserDefinedKeyTypeEnum.USER_DEFINED_KEY_CTRL) ||
                        (uDKInfoItem.UserDefinedKey == (int)UserDefinedKeyTypeEnum.USER_DEFINED_KEY_SHIFT))
                    if (info.SelectedActionType > Evritra.Modern.Contracts.KBDManager.UserDefinedKeyOptionEnum.SEND_KEY_SEQUENCE)
                        uDKInfoItem.SelectedUserDefinedKeyActionType = (int)info.SelectedActionType - 1;
                    else
                        uDKInfoItem.SelectedUserDefinedKeyActionType = (int)(info.SelectedActionType);
                else
                    uDKInfoItem.SelectedUserDefinedKeyActionType = (int)(info.SelectedActionType);


                // Each action detail is looked up by its enum. A missing one leaves that property
                // at its default.
                if (null != info.ActionDetail.Find(i => (i.EnumID == Evritra.Modern.Contracts.KBDManager.UserDefinedKeyOptionEnum.OPEN_WEB)))
                    uDKInfoItem.WebURL = info.ActionDetail.Find(i => (i.EnumID == Evritra.Modern.Contracts.KBDManager.UserDefinedKeyOptionEnum.OPEN_WEB)).Value;
                if (null != info.ActionDetail.Find(i => (i.EnumID == Evritra.Modern.Contracts.KBDManager.UserDefinedKeyOptionEnum.SEND_KEY_SEQUENCE)))
                {
                    // The key sequence is kept twice: as readable key names and as the raw ID
                    // string.
                    uDKInfoItem.KeySequence = ConvertKeyIDToString(info.ActionDetail.Find(i => (i.EnumID == Evritra.Modern.Contracts.KBDManager.UserDefinedKeyOptionEnum.SEND_KEY_SEQUENCE)).Value);
                    uDKInfoItem.KeySequenceByID = info.ActionDetail.Find(i => (i.EnumID == Evritra.Modern.Contracts.KBDManager.UserDefinedKeyOptionEnum.SEND_KEY_SEQUENCE)).Value;
                }


                if (null != info.ActionDetail.Find(i => (i.EnumID == Evritra.Modern.Contracts.KBDManager.UserDefinedKeyOptionEnum.INPUT_TEXT)))
                    uDKInfoItem.TextEnter = info.ActionDetail.Find(i => (i.EnumID == Evritra.Modern.Contracts.KBDManager.UserDefinedKeyOptionEnum.INPUT_TEXT)).Value;


                // Numbered and sized by the same rules as in RefreshUserDefinedKeyApplicationList.
                uDKInfoItem.ApplicationList = info.ApplicationFileDetail;

                for (int i = 0; i < uDKInfoItem.ApplicationList.Count; i++)
                {
                    uDKInfoItem.ApplicationList[i].Num = (i + 1).ToString();
                }
                if (uDKInfoItem.ApplicationList.Count >= 4)
                    uDKInfoItem.ApplicationListHeight = 100;
                else
                    uDKInfoItem.ApplicationListHeight = Double.NaN;

                _uDKList.Add(uDKInfoItem);
                // The entry is added to the list before UpdatedOngoing is cleared.
                uDKInfoItem.UpdatedOngoing = false;
            }


            // Adds an unassigned placeholder (action type -1) for every ID from 0 up to MAX
            // that the data model did not return. Placeholders go after the loaded entries, so
            // list order follows load order rather than ID. GetAlreadyDefinedUDK relies on these
            // placeholders existing.
            for (int i = 0; i < (int)UserDefinedKeyTypeEnum.MAX; ++i)
            {
                if (UDKList.FirstOrDefault(j => j.UserDefinedKey == i) == null)
                {
                    UserDefinedKeyInfoViewModel placeholderItem = new UserDefinedKeyInfoViewModel();

                    placeholderItem.UpdatedOngoing = true;
                    placeholderItem.UserDefinedKey = i;
                    placeholderItem.SelectedUserDefinedKeyActionType = -1;

                    placeholderItem.UpdatedOngoing = false;

                    _uDKList.Add(placeholderItem);
                }
            }
            // Assigns the same collection back so that bindings on UDKList get a change
            // notification.
            UDKList = _uDKList;


            // FirstOrDefault returns null if no entry has the plain key ID.
            DefaultUDK = UDKList.FirstOrDefault(i => i.UserDefinedKey == (int)UserDefinedKeyTypeEnum.USER_DEFINED_KEY);

            // The advanced selection is the first assigned key among Ctrl, Alt and Shift, in
            // that order. If none is assigned, Ctrl at index 0 is used.
            int selectedIndex = 0;
            UserDefinedKeyInfoViewModel result = GetAlreadyDefinedUDK(ref selectedIndex);
            if (null != result)
            {
                AdvancedUDK = result;
                // Converts GetAlreadyDefinedUDK's 1 to 3 into the 0-based index 0 to 2.
                // AdvancedUDK is set first, so it stays correct when the index is unchanged.
                SelectedAdvancedUDKIndex = selectedIndex - 1;
            }
            else
            {
                AdvancedUDK = UDKList.FirstOrDefault(i => i.UserDefinedKey == (int)UserDefinedKeyTypeEnum.USER_DEFINED_KEY_CTRL);
                SelectedAdvancedUDKIndex = 0;
            }
        }

        /// <summary>
        /// Checks Ctrl, then Alt, then Shift, and returns the first entry whose action type is not
        /// -1. It sets selectedIndex to 1, 2 or 3 for that entry. When none is assigned, it returns
        /// null and leaves selectedIndex unchanged.
        /// </summary>
        private UserDefinedKeyInfoViewModel GetAlreadyDefinedUDK(ref int selectedIndex)
        {
            UserDefinedKeyInfoViewModel info = null;
            UserDefinedKeyInfoViewModel ctrlUDK = UDKList.FirstOrDefault(i => i.UserDefinedKey == (int)UserDefinedKeyTypeEnum.USER_DEFINED_KEY_CTRL);
            if (ctrlUDK.SelectedUserDefinedKeyActionType != -1)
            {
                info = ctrlUDK;
                selectedIndex = 1;
                return info;
            }
            UserDefinedKeyInfoViewModel altUDK = UDKList.FirstOrDefault(i => i.UserDefinedKey == (int)UserDefinedKeyTypeEnum.USER_DEFINED_KEY_ALT);
            if (altUDK.SelectedUserDefinedKeyActionType != -1)
            {
                info = altUDK;
                selectedIndex = 2;
                return info;
            }
            UserDefinedKeyInfoViewModel shiftUDK = UDKList.FirstOrDefault(i => i.UserDefinedKey == (int)UserDefinedKeyTypeEnum.USER_DEFINED_KEY_SHIFT);
            if (shiftUDK.SelectedUserDefinedKeyActionType != -1)
            {
                info = shiftUDK;
                selectedIndex = 3;
                return info;
            }
            return info;
        }



        #region FnCtrlSwap
        /// <summary>
        /// Works in two stages. A user toggle only opens the confirm dialog. The confirm button
        /// calls again with forceSwap set, which sends the choice and opens the restart dialog only
        /// if the data model reports success. On failure no dialog is shown and the selection stays
        /// as the user set it. It returns true either way.
        /// </summary>
        private async Task<bool> ChangeFnCtrlFunction(bool forceSwap = false)
        {
           
            if (forceSwap)
            {
                // The setter has already written the user's choice to the field, so this sends the
                // new value.
                bool enabled = m_selectedSwapFunction == SwapFunction.On;
                if (await KBDManagerDataModel.Instance.SwapFnCtrlFunction(enabled))
                {
                    contentDialogType = ContentDialogType.SwapFnCtrlRestartDialog;
                    ShowSwapFnCtrlRebootDialogAction();
                }
            }
            else
            {
                contentDialogType = ContentDialogType.SwapFnCtrlConfirmDialog;
                ShowSwapFnCtrlConfirmDialogAction();
            }

            return true;
        }
        #endregion

        #region Primary Function hotkeys


        /// <summary>
        /// Sends the chosen primary function to the data model. A true result means a restart is
        /// needed, so the restart dialog opens. Otherwise the Fn lock button is re-derived under
        /// the update lock, so its setter does not send a Fn lock change. The data model's result
        /// is returned.
        /// </summary>
        private async Task<bool> SelectPrimaryFunction()
        {
            
            bool showNotification = await KBDManagerDataModel.Instance.SelectPrimaryFunction(m_selectedPrimaryFunction == PrimaryFunction.F1F12Function);

            if (showNotification)
            {
                contentDialogType = ContentDialogType.PrimaryFnRestartDlg;
                // Calls the backing field, which holds the same action as
                // ShowPrimaryFnRebootDialogAction.
                m_showPrimaryFnRebootialogAction();
            }
            else
            {
                await StartUpdateUI();

                PrimaryFunctionLoading = true;

                // Example: after a switch to IconFunction with FnFnLock true, the button becomes
                // 1.
                if (SelectedPrimaryFunction == PrimaryFunction.F1F12Function)
                {
                    FnLockEnableButton = KBDManagerDataModel.Instance.FnFnLock ? 0 : 1;
                }
                else
                {
                    FnLockEnableButton = KBDManagerDataModel.Instance.FnFnLock ? 1 : 0;
                }

                PrimaryFunctionLoading = false;
                FinishUpdateUI();
            }

            return showNotification;
        }

        /// <summary>
        /// Closes the dialog after the data model call returns, whether or not the call succeeded.
        /// </summary>
        private async Task<bool> RestartMachine()
        {

            bool bResult = await KBDManagerDataModel.Instance.RestartMachine();
            HideContentDialogAction();
            return bResult;
        }

        #endregion

        #region Stick Key
        /// <summary>
        /// Called only from the sticky key setter for user-driven changes.
        /// </summary>
        private async Task<bool> EnableStickKey()
        {
            // Any value other than Normal is sent as enabled.
            return await KBDManagerDataModel.Instance.EnableStickKey(m_selectedStickKeyFunction != StickKeyFunction.Normal);
        }

        #endregion

        #region Fn Lock

        /// <summary>
        /// Inverse of the mapping in InitFunctionStates. For example, primary F1F12Function with button 0
        /// gives enabled = true, and primary IconFunction with button 0 gives enabled = false.
        /// </summary>
        private async Task<bool> LockFnLock()
        {
            bool enabled = false;

            if (SelectedPrimaryFunction == PrimaryFunction.F1F12Function)
            {
                enabled = FnLockEnableButton == 0;
            }
            else
            {
                enabled = FnLockEnableButton != 0;
            }


            // The FnLockEnableButton setter discards this result.
            return await KBDManagerDataModel.Instance.LockFnLock(enabled);
        }

        #endregion

        #region Fn Ctrl Swap

        #endregion

    }
}
