using Evritra.Modern.Contracts.KBDManager;
using KBDMgr.IMController;
using Microsoft.Win32;
using Sections.KeyboardManager.Model;
using System;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace KBDMgr.Tests
{
    /// <summary>
    /// The tab jobs through the program's own path to the keyboard: KBDManagerDataModel ->
    /// ImController -> agents -> BaseUtilityAPI -> the stand-in device.
    /// </summary>
    public class DeviceTests
    {
        // Keyboard version 0x1600 with every feature bit; the Fn state word with the three
        // capability bits; all four hidden keys in the layout options.
        private const uint AllFeatures = 0xF1600;
        private const uint FnCapabilities = 0x1110000;

        /// <summary>
        /// Every test works on this one instance, which is why each test reloads capabilities or
        /// settings before it asserts.
        /// </summary>
        private static KBDManagerDataModel Model
        {
            get { return KBDManagerDataModel.Instance; }
        }

        [Fact]
        public async Task TabsFollowWhatTheDeviceReports()
        {
            // Options 0xF sets all four hidden-key bits, one for each KbdHiddenKey flag checked
            // below.
            Device.Setup(version: AllFeatures, fnState: FnCapabilities, options: 0xF);
            Assert.True(await Model.GetCapabilities());
            Assert.True(Model.PrimaryFunctionControl && Model.StickKeyControl && Model.FnLockControl);
            Assert.True(Model.UserDefinedKeyControl && Model.KeyboardMapControl && Model.FnSwapFunctionControl);
            Assert.True(Model.KbdHiddenKeyBackLightControl && Model.KbdHiddenKeyMagnifierControl);
            Assert.True(Model.KbdHiddenKeyPrivacyFilterControl && Model.KbdHiddenKeyPerfModeControl);
            Assert.True(Model.KBDManagerControl);

            // Top row only: the other tabs are hidden.
            Device.Setup(version: 0x21600, fnState: FnCapabilities);
            // Same version 0x1600 as AllFeatures, but with only feature bit 0x20000 of the four in
            // 0xF0000.
            await Model.GetCapabilities();
            Assert.True(Model.TopRowFunctionControl && Model.TopRowAdvancedFeatureAvailable);
            Assert.False(Model.UserDefinedKeyControl || Model.KeyboardMapControl || Model.FnSwapFunctionControl);

            // No device library registered: every flag is off, so MainWindow closes.
            Device.Setup(version: AllFeatures, fnState: FnCapabilities, registered: false);
            // With registered false, Setup deletes the library key and does not write it again, so
            // the program finds no device library.
            await Model.GetCapabilities();
            Assert.False(Model.PrimaryFunctionControl || Model.StickKeyControl || Model.FnLockControl);
            Assert.False(Model.UserDefinedKeyControl || Model.KeyboardMapControl || Model.FnSwapFunctionControl);
            Assert.False(Model.KBDManagerControl);
        }

        [Fact]
        public async Task TopRowChangesReachTheDeviceAndAreReadBack()
        {
            Device.Setup(version: AllFeatures, fnState: FnCapabilities);
            Assert.False(await Model.SelectPrimaryFunction(true));
            await Model.EnableStickKey(true);
            await Model.LockFnLock(true);
            // After the three calls the state word is 0x1110000 | 0x111 = 0x1110111.
            Assert.Equal(FnCapabilities | 0x111, Device.Get("fnstate"));
            await Model.GetKBDManagerSettings();
            Assert.True(Model.PrimaryFunction && Model.FnStickKey && Model.FnFnLock);

            // Only the primary function and Fn lock are turned off, so sticky key stays on.
            await Model.SelectPrimaryFunction(false);
            await Model.LockFnLock(false);
            await Model.GetKBDManagerSettings();
            Assert.False(Model.PrimaryFunction || Model.FnFnLock);
            Assert.True(Model.FnStickKey);
        }

        [Fact]
        public async Task TopRowRestart()
        {
            Device.Setup(version: AllFeatures, fnState: FnCapabilities, reboot: true);
            Assert.True(await Model.SelectPrimaryFunction(true));
            await Model.RestartMachine();
            // Setup never writes a restarts entry, so Device.Get gives 0 before the call and 1
            // after one RestartMachine.
            Assert.Equal(1UL, Device.Get("restarts"));

            // Fn lock sent after the primary function in one request leaves the restart asked for.
            KBDManagerSettingsRequest request = new KBDManagerSettingsRequest() { List = new SettingList() };
            request.List.Items.Add(new Setting() { key = KBDManagerContractConstants.Get.PrimaryFunction, value = KBDManagerContractConstants.Get.Select });
            request.List.Items.Add(new Setting() { key = KBDManagerContractConstants.Get.FnLock, value = "True" });
            Assert.True(new ImController().SetKBDManagerSettings(request).RebootRequired);
        }

        [Fact]
        public async Task StoppingEndsTheFnLockMonitor()
        {
            Device.Setup(version: AllFeatures, fnState: FnCapabilities);
            await Model.GetCapabilities();
            // The named Fn-lock event is held open and never set, so the monitor's wait can end
            // only through the stop call.
            using (EventWaitHandle fnLock = new EventWaitHandle(false, EventResetMode.AutoReset, Constants.EventNameFnLock))
            {
                Model.StartBackgroundMonitor();
                // Time for the monitor to start waiting for an Fn-lock press, which never comes.
                Thread.Sleep(500);
                // The stop runs on another task with a ten-second limit, so a monitor that does
                // not stop fails the test instead of hanging it.
                Assert.True(Task.Run(() => Model.StopLongTimeAndIntermediateRequest()).Wait(TimeSpan.FromSeconds(10)));
            }
        }

        [Fact]
        public async Task FnCtrlSwapReachesTheDeviceAndIsReadBack()
        {
            Device.Setup(version: AllFeatures, fnState: FnCapabilities);
            // Without reboot in the device state the swap returns false, and the device records it
            // as location 1.
            Assert.False(await Model.SwapFnCtrlFunction(true));
            Assert.Equal(1UL, Device.Get("location"));
            await Model.GetKBDManagerSettings();
            Assert.True(Model.FnSwapFunction);

            // This Setup also resets the device state, so the swap back runs against a fresh
            // device that asks for a restart.
            Device.Setup(version: AllFeatures, fnState: FnCapabilities, reboot: true);
            Assert.True(await Model.SwapFnCtrlFunction(false));
            await Model.GetKBDManagerSettings();
            Assert.False(Model.FnSwapFunction);
        }

        [Fact]
        public async Task KeyboardMapNamesTheLayoutAndMachine()
        {
            // Layout 0x04070407 carries language 0x0407, which the model reports as German.
            Device.Setup(version: AllFeatures, fnState: FnCapabilities, layout: 0x04070407);
            // The default value of the HIDHotkey key holds the device's hardware ID, from which
            // the model names the machine type.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Device.HIDHotkeyNode))
            {
                key.SetValue(string.Empty, "VID_17EF&PID_60B5");
            }
            await Model.GetKBDManagerSettings();
            Assert.Equal("German", Model.KeyboardLayoutName);
            Assert.Equal("GrafEvo", Model.KeyboardMachineType);

            // Japanese is not one of the layouts the map has art for.
            Device.Setup(version: AllFeatures, fnState: FnCapabilities, layout: 0x04110411);
            // Setup deleted the HIDHotkey key again, so the machine type is Other, and layout
            // 0x0411 gets the default name.
            await Model.GetKBDManagerSettings();
            Assert.Equal("Standered", Model.KeyboardLayoutName);
            Assert.Equal("Other", Model.KeyboardMachineType);
        }

        [Fact]
        public async Task LayoutOptionsGiveTheHiddenKeys()
        {
            // Options 0x5 sets bits 0x1 and 0x4, which turn on only the backlight and
            // privacy-filter keys.
            Device.Setup(version: AllFeatures, fnState: FnCapabilities, options: 0x5);
            await Model.GetCapabilities();
            Assert.True(Model.KbdHiddenKeyBackLightControl && Model.KbdHiddenKeyPrivacyFilterControl);
            Assert.False(Model.KbdHiddenKeyMagnifierControl || Model.KbdHiddenKeyPerfModeControl);
        }
    }
}
