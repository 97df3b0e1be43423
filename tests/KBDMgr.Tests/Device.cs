using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;

namespace KBDMgr.Tests
{
    /// <summary>
    /// Sets up Mono's registry (a throw-away one, see test.sh) and the stand-in keyboard device
    /// (stubs/keyboard.c) for a test, and reads back the device's state after it.
    /// </summary>
    internal static class Device
    {
        private const string LibraryNode = @"SYSTEM\CurrentControlSet\Services\TPHKLOAD\Settings";

        /// <summary>
        /// Spelled as the program spells them, doubled backslashes and all: Windows reads "\\" as
        /// "\", but Mono's registry keeps one cache for each spelling of a key.
        /// </summary>
        internal const string UDKNode = "SOFTWARE\\\\Evritra\\\\Evritra Settings KBDMgr\\\\UserDefinedKey";
        internal const string HIDHotkeyNode = @"SOFTWARE\\Evritra\\HIDHotkey";

        /// <summary>
        /// Empties the program's registry keys, registers the device library (unless told not
        /// to) and gives the device this state.
        /// </summary>
        public static void Setup(uint version = 0, uint fnState = 0, uint options = 0, uint layout = 0x04090409,
            bool reboot = false, bool registered = true)
        {
            if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
            {
                throw new InvalidOperationException("Run the tests through test.sh, which isolates the registry.");
            }
            Registry.CurrentUser.DeleteSubKeyTree(UDKNode, false);
            Registry.LocalMachine.DeleteSubKeyTree(HIDHotkeyNode, false);
            Registry.LocalMachine.DeleteSubKeyTree(LibraryNode, false);
            if (registered)
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(LibraryNode))
                {
                    key.SetValue(string.Empty, Environment.GetEnvironmentVariable("KBD_STUB_LIBRARY"));
                }
            }
            File.WriteAllText(StatePath, string.Format("version={0}\nfnstate={1}\noptions={2}\nlayout={3}\nreboot={4}\n",
                version, fnState, options, layout, reboot ? 1 : 0));
        }

        /// <summary>
        /// A value of the device's state, 0 when it was never set.
        /// </summary>
        public static ulong Get(string name)
        {
            string line = File.ReadAllLines(StatePath).FirstOrDefault(l => l.StartsWith(name + "="));
            return line == null ? 0 : Convert.ToUInt64(line.Substring(name.Length + 1), line.Contains("0x") ? 16 : 10);
        }

        private static string StatePath
        {
            get { return Environment.GetEnvironmentVariable("KBD_STUB_STATE"); }
        }
    }
}
