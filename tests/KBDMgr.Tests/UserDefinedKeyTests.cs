using AppSelDlg.Model;
using Evritra.Modern.Contracts.KBDManager;
using KBDMgr.IMController;
using KBDMgr.IMController.Agents;
using KBDMgr.ViewModel;
using Microsoft.Win32;
using Sections.KeyboardManager.Model;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace KBDMgr.Tests
{
    /// <summary>
    /// The user-defined key tab through the program's own path: UserDefinedKeyInfoViewModel or
    /// KBDManagerDataModel -> ImController -> UserDefinedKeyAgent -> Mono's registry.
    /// </summary>
    public class UserDefinedKeyTests : IDisposable
    {
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public UserDefinedKeyTests()
        {
            Device.Setup(version: 0xF1600);
            Directory.CreateDirectory(m_folder);
        }

        public void Dispose()
        {
            Directory.Delete(m_folder, true);
        }

        private static KBDManagerDataModel Model
        {
            get { return KBDManagerDataModel.Instance; }
        }

        /// <summary>
        /// A key's view model as the tab builds it, on a data model loaded from the registry.
        /// </summary>
        private static async Task<UserDefinedKeyInfoViewModel> KeyViewModel(UserDefinedKeyTypeEnum key)
        {
            await Model.GetKBDManagerSettings();
            UserDefinedKeyInfoViewModel viewModel = new UserDefinedKeyInfoViewModel();
            viewModel.UpdatedOngoing = true;
            viewModel.UserDefinedKey = (int)key;
            viewModel.UpdatedOngoing = false;
            return viewModel;
        }

        /// <summary>
        /// The setters save on a background task: waits until Mono's registry has written the
        /// key's values file, which it does when the program closes the key, or until the key's
        /// folder is gone. Neither the key nor the file is opened meanwhile: Mono's registry
        /// fails a save while another handle in the process holds the file, and can bring back
        /// a key that one thread opens while another deletes it.
        /// </summary>
        private static void WaitForStore(string key, bool removed = false)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".mono/registry/CurrentUser",
                (Device.UDKNode + "\\" + key).Replace('\\', '/').ToLowerInvariant());
            FileInfo values = new FileInfo(Path.Combine(folder, "values.xml"));
            Assert.True(SpinWait.SpinUntil(() =>
            {
                values.Refresh();
                return removed ? !Directory.Exists(folder) : values.Exists && values.Length > 0;
            }, TimeSpan.FromSeconds(10)));
        }

        private static async Task<KBDManagerDataModel.UserDefinedKeyInfo> ReadBack(UserDefinedKeyTypeEnum key)
        {
            await Model.GetKBDManagerSettings();
            return Model.UserDefinedKeyList.Find(i => i.ID == key);
        }

        private string NewFile(string name)
        {
            string path = Path.Combine(m_folder, name);
            File.WriteAllText(path, "MZ");
            return path;
        }

        /// <summary>
        /// A file picked for a key, as ImController.InvokeFileOrAppSelectorDialogProc stores it.
        /// </summary>
        private static void PickFile(string key, string name, string path)
        {
            UDKType type = new UDKType() { UDKSettingsList = new SettingList() };
            type.UDKSettingsList.Items.Add(new Setting() { key = KBDManagerContractConstants.Get.UserDefinedKeyType, value = key });
            type.UDKSettingsList.Items.Add(new Setting() { key = KBDManagerContractConstants.Get.UserDefinedKeyActionType, value = "0" });
            UDKTypeList list = new UDKTypeList();
            list.Items.Add(type);
            UserDefinedKeyAgent.Instance.UpdateUDKTypeList(list, new SelectFileInfo() { DisplayName = name, FilePath = path });
        }

        [Fact]
        public async Task OpenWebsite()
        {
            UserDefinedKeyInfoViewModel viewModel = await KeyViewModel(UserDefinedKeyTypeEnum.USER_DEFINED_KEY);
            viewModel.WebURL = "https://www.example.com/";
            WaitForStore("0");
            KBDManagerDataModel.UserDefinedKeyInfo info = await ReadBack(UserDefinedKeyTypeEnum.USER_DEFINED_KEY);
            Assert.Equal(UserDefinedKeyOptionEnum.OPEN_WEB, info.SelectedActionType);
            Assert.Equal("https://www.example.com/", info.ActionDetail.Single(i => i.EnumID == UserDefinedKeyOptionEnum.OPEN_WEB).Value);

            // A relative address is shown as invalid and not stored.
            viewModel.WebURL = "www.example.com";
            Assert.Equal(KBDMgr.Properties.Resources.UserDefinedKey_InvalidURL, viewModel.WebValidationText);
            info = await ReadBack(UserDefinedKeyTypeEnum.USER_DEFINED_KEY);
            Assert.Equal("https://www.example.com/", info.ActionDetail.Single().Value);
        }

        [Fact]
        public async Task KeySequenceIsStoredAsVirtualKeys()
        {
            UserDefinedKeyInfoViewModel viewModel = await KeyViewModel(UserDefinedKeyTypeEnum.USER_DEFINED_KEY);
            viewModel.KeySequenceByID = "17 65";
            WaitForStore("0");
            using (RegistryKey node = Registry.CurrentUser.OpenSubKey(Device.UDKNode + "\\0"))
            {
                Assert.Equal(new byte[] { 0x11, 0x41 }, (byte[])node.GetValue("Parameter"));
                Assert.Equal((int)UserDefinedKeyOptionEnum.SEND_KEY_SEQUENCE, node.GetValue("Action"));
            }
            KBDManagerDataModel.UserDefinedKeyInfo info = await ReadBack(UserDefinedKeyTypeEnum.USER_DEFINED_KEY);
            Assert.Equal("17 65", info.ActionDetail.Single(i => i.EnumID == UserDefinedKeyOptionEnum.SEND_KEY_SEQUENCE).Value);

            // Clear empties the box, and with it the codes that choosing the action again stores.
            viewModel.KeySequence = string.Empty;
            WaitForStore("0", removed: true);
            Assert.Equal(string.Empty, viewModel.KeySequenceByID);
        }

        [Fact]
        public async Task EnterTextAndClearIt()
        {
            UserDefinedKeyInfoViewModel viewModel = await KeyViewModel(UserDefinedKeyTypeEnum.USER_DEFINED_KEY_CTRL);
            viewModel.TextEnter = "Best regards";
            WaitForStore("1");
            KBDManagerDataModel.UserDefinedKeyInfo info = await ReadBack(UserDefinedKeyTypeEnum.USER_DEFINED_KEY_CTRL);
            Assert.Equal(UserDefinedKeyOptionEnum.INPUT_TEXT, info.SelectedActionType);
            Assert.Equal("Best regards", info.ActionDetail.Single().Value);

            // Loaded as the tab loads it, then cleared.
            viewModel = await KeyViewModel(UserDefinedKeyTypeEnum.USER_DEFINED_KEY_CTRL);
            viewModel.UpdatedOngoing = true;
            viewModel.TextEnter = "Best regards";
            viewModel.UpdatedOngoing = false;
            viewModel.TextEnter = string.Empty;
            WaitForStore("1", removed: true);
            Assert.Null(await ReadBack(UserDefinedKeyTypeEnum.USER_DEFINED_KEY_CTRL));
        }

        [Fact]
        public async Task AdvancedActionComboStoresTheChosenAction()
        {
            UserDefinedKeyInfoViewModel viewModel = await KeyViewModel(UserDefinedKeyTypeEnum.USER_DEFINED_KEY_SHIFT);
            viewModel.UpdatedOngoing = true;
            viewModel.TextEnter = "Best regards";
            viewModel.UpdatedOngoing = false;

            // Shift's combo: "Shift + F12", launch, website, enter text.
            viewModel.AdvancedUserDefinedKeyActionTypeIndex = 3;
            WaitForStore("3");
            KBDManagerDataModel.UserDefinedKeyInfo info = await ReadBack(UserDefinedKeyTypeEnum.USER_DEFINED_KEY_SHIFT);
            Assert.Equal(UserDefinedKeyOptionEnum.INPUT_TEXT, info.SelectedActionType);
            Assert.Equal("Best regards", info.ActionDetail.Single().Value);

            // No selection, as while the key changes, stores nothing.
            viewModel.AdvancedUserDefinedKeyActionTypeIndex = -1;
            Assert.Equal(3, viewModel.AdvancedUserDefinedKeyActionTypeIndex);

            // The key's own function: NONE, which clears the stored key.
            viewModel.AdvancedUserDefinedKeyActionTypeIndex = 0;
            WaitForStore("3", removed: true);
            Assert.Equal(UserDefinedKeyOptionEnum.NONE, Model.UserDefinedKeyList.Find(i => i.ID == UserDefinedKeyTypeEnum.USER_DEFINED_KEY_SHIFT).SelectedActionType);
            Assert.Null(await ReadBack(UserDefinedKeyTypeEnum.USER_DEFINED_KEY_SHIFT));
        }

        [Fact]
        public async Task LaunchApplicationList()
        {
            string tool = NewFile("tool.exe");
            PickFile("0", "Tool", tool);
            PickFile("0", "Notes", NewFile("notes.txt"));
            KBDManagerDataModel.UserDefinedKeyInfo info = await ReadBack(UserDefinedKeyTypeEnum.USER_DEFINED_KEY);
            Assert.Equal(UserDefinedKeyOptionEnum.LAUNCH_APPLICATION_FILE, info.SelectedActionType);
            Assert.Equal(new[] { "Notes", "Tool" }, info.ApplicationFileDetail.Select(i => i.DisplayName).OrderBy(i => i));

            // The same path picked again is found, so it is not stored twice.
            string fileId = null;
            Assert.True(UserDefinedKeyAgent.Instance.IsLaunchAppFileExist("0", tool, ref fileId));
            Assert.Equal(info.ApplicationFileDetail.Single(i => i.DisplayName == "Tool").ID, fileId);

            // Removing one keeps the key; removing the last removes the key too.
            await Model.DeleteUserDefinedKeyApplicationList(0, info.ApplicationFileDetail.Single(i => i.DisplayName == "Tool"));
            info = await ReadBack(UserDefinedKeyTypeEnum.USER_DEFINED_KEY);
            Assert.Equal("Notes", info.ApplicationFileDetail.Single().DisplayName);
            await Model.DeleteUserDefinedKeyApplicationList(0, info.ApplicationFileDetail.Single());
            Assert.Null(Registry.CurrentUser.OpenSubKey(Device.UDKNode + "\\0"));
            Assert.Null(await ReadBack(UserDefinedKeyTypeEnum.USER_DEFINED_KEY));

            // A pick request without the action type goes on with the one the last pick left.
            KBDManagerSettingsRequest request = new KBDManagerSettingsRequest() { RequestList = new SettingList(), UDKTypeList = new UDKTypeList() };
            request.RequestList.Items.Add(new Setting() { key = KBDManagerContractConstants.Get.Type, value = string.Empty });
            UDKType type = new UDKType() { UDKSettingsList = new SettingList() };
            type.UDKSettingsList.Items.Add(new Setting() { key = KBDManagerContractConstants.Get.UserDefinedKeyType, value = "0" });
            request.UDKTypeList.Items.Add(type);
            UserDefinedKeyAgent.Instance.ActionType = "0";
            Assert.NotNull(new ImController().SetKBDManagerSettingsLong(request));
        }

        [Fact]
        public async Task StartUpRemovesLaunchFilesOfAKeyThatNoLongerLaunches()
        {
            PickFile("2", "Tool", NewFile("tool.exe"));
            // The action changed to open website, stored as the tab's setter stores it.
            KBDManagerDataModel.UserDefinedKeyInfo info = await ReadBack(UserDefinedKeyTypeEnum.USER_DEFINED_KEY_ALT);
            info.SelectedActionType = UserDefinedKeyOptionEnum.OPEN_WEB;
            info.ActionDetail.Add(new KBDManagerDataModel.UserDefinedKeyOptionInfo(
                KBDManagerDataModel.ConvertEnumToKey(UserDefinedKeyOptionEnum.OPEN_WEB), "https://www.example.com/"));
            await Model.SetUserDefinedKey();
            using (RegistryKey files = Registry.CurrentUser.OpenSubKey(Device.UDKNode + @"\2\LaunchAppFile"))
            {
                Assert.NotNull(files);
            }

            // A launching key cleared by choosing enter text with no text keeps its files but no
            // action, so it is not listed.
            PickFile("0", "Tool", NewFile("other.exe"));
            info = await ReadBack(UserDefinedKeyTypeEnum.USER_DEFINED_KEY);
            info.SelectedActionType = UserDefinedKeyOptionEnum.INPUT_TEXT;
            info.ActionDetail.Add(new KBDManagerDataModel.UserDefinedKeyOptionInfo(
                KBDManagerDataModel.ConvertEnumToKey(UserDefinedKeyOptionEnum.INPUT_TEXT), string.Empty));
            await Model.SetUserDefinedKey();
            Assert.Null(await ReadBack(UserDefinedKeyTypeEnum.USER_DEFINED_KEY));

            Assert.False(await Model.Initialize());
            Assert.Null(Registry.CurrentUser.OpenSubKey(Device.UDKNode + @"\2\LaunchAppFile"));
            Assert.Null(Registry.CurrentUser.OpenSubKey(Device.UDKNode + @"\0\LaunchAppFile"));
            Assert.Equal(UserDefinedKeyOptionEnum.OPEN_WEB, (await ReadBack(UserDefinedKeyTypeEnum.USER_DEFINED_KEY_ALT)).SelectedActionType);
        }

        [Fact]
        public void AppSelectorListsTheRegisteredPrograms()
        {
            string tool = NewFile("tool.exe");
            string appPaths = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths";
            Registry.LocalMachine.DeleteSubKeyTree(appPaths, false);
            Registry.CurrentUser.DeleteSubKeyTree(appPaths, false);
            Registry.LocalMachine.CreateSubKey(appPaths + @"\tool.exe").SetValue(string.Empty, "\"" + tool + "\"");
            Registry.CurrentUser.CreateSubKey(appPaths + @"\gone.exe").SetValue(string.Empty, Path.Combine(m_folder, "gone.exe"));

            DesktopAppSelectorModel.Instance.LoadApps();
            DesktopAppInfo app = DesktopAppSelectorModel.Instance.Apps.Single();
            Assert.Equal(tool, app.AppPath);
            Assert.Equal("tool.exe", app.DisplayName);
        }
    }
}
