using Evritra.Modern.Contracts.KBDManager;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace KBDMgr.IMController.Agents
{
    /// <summary>
    /// A class which cares of Keyboad map operations which has hardware HIDKeyString entires. 
    /// </summary>
    class KeyboardMapAgent
    {
        //Supported keyboard's deviceIds
        private readonly string HIDHotKeyRegistryNode = @"SOFTWARE\\Evritra\\HIDHotkey";
        /// <summary>
        /// Compared for exact equality with the default value of the HIDHotkey key.
        /// </summary>
        private readonly string GrafEvoKBDHardwareId = "VID_17EF&PID_60B5";


        //The keybpad layout ID list
        private const uint USEnglish = 0x4090000;
        /// <summary>
        /// Layout IDs keep only the high word of the HKL; lookups use their uppercase hex form with
        /// no leading zeros, for example 0x4090000 becomes "4090000".
        /// </summary>
        private const uint BelgianComma = 0xF01E0000;
        private const uint Belgian_French = 0x80C0000;
        private const uint Arabic102_AZERTY = 0xF0290000;
        private const uint French = 0x40C0000;
        private const uint Canadian_French = 0x10090000;
        private const uint Canadian_FrenchLegacy = 0xC0C0000;
        private const uint German = 0x4070000;
        private const uint GermanIBM = 0xF0120000;
        private const uint Swiss_German = 0x8070000;
        private const uint Italian = 0x4100000;
        private const uint Italian142 = 0xF0030000;
        private const uint Spanish = 0x40A0000;
        private const uint Spanish_Variation = 0xF0860000;
        private const uint Latin_American = 0x80A0000;
        private const uint Turkish_F = 0xF0140000;

        //layout options sub bits
        private const uint HIDDENKEY_BACKLIGHT_CAPABILITY = 1;
        /// <summary>
        /// Each constant is one bit of the layout options; for example options 0x5 sets backlight
        /// and privacy filter but not magnifier or performance mode.
        /// </summary>
        private const uint HIDDENKEY_MAGNIFIER_CAPABILITY = 2;
        private const uint HIDDENKEY_PRIVACYFILTER_CAPABILITY = 4;
        private const uint HIDDENKEY_PERFORMANCEMODE_CAPABILITY = 8;

        //Holds supported keyboad layouts
        private Dictionary<string, string> _supportedKBDLayoutIdList;
      
        //Holds hidden key hardware feature on/off state
        private bool _kbdHiddenKeyBackLight;
        private bool _kbdHiddenKeyMagnifier;
        private bool _kbdHiddenKeyPrivacyFilter;
        private bool _kbdHiddenKeyPerformanceMode;

        /// <summary>
        /// A constructor for creating KeyboardMapAgent instance
        /// </summary>
        public KeyboardMapAgent()
        {
            // Must run in the constructor, because GetKBDLayoutName reads the map without a null
            // check.
            InitKeyboardLayoutMap();
        }

        /// <summary>
        /// A method to get keyboard layout options from native layer
        /// </summary>
        /// <returns>If succeeds it  returns true else false</returns>
        public bool GetKBDLayoutOptions()
        {
            bool bResult = false;
            // When the read fails, all four properties keep their previous values.
            uint options = 0xFFFFFFFF;
            BaseUtilityAgent baseAgent = new BaseUtilityAgent();
            if (baseAgent.GetKBDLayoutOptions(ref options))
            {
                //KBD layout backlight sub bit field
                KbdHiddenKeyBackLight = (options & HIDDENKEY_BACKLIGHT_CAPABILITY) > 0;

                //KBD layout magnifier sub bit field
                KbdHiddenKeyMaginifier = (options & HIDDENKEY_MAGNIFIER_CAPABILITY) > 0;

                //KBD layout privacyFilter sub bit field
                KbdHiddenKeyPrivacyFilter = (options & HIDDENKEY_PRIVACYFILTER_CAPABILITY) > 0;

                //KBD layout performance mode sub bit field
                KbdHiddenKeyPerformanceMode = (options & HIDDENKEY_PERFORMANCEMODE_CAPABILITY) > 0;

                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// A method to know the keyboard layout name
        /// </summary>
        /// <param name="name">A reference to string which holds keyboard name</param>
        /// <returns>if succeeds it returns true else false</returns>
        public bool GetKBDLayoutName(ref string name)
        {
            //keyboard layout name
            string keyboardName = String.Empty;
            // Thread id 0 asks for the layout of the calling thread, not the window that has
            // focus.
            IntPtr hwd = GetKeyboardLayout(0);
            // The low word (language) is masked off, leaving the device part; for example
            // 0x04090409 becomes 0x04090000.
            int layoutID = hwd.ToInt32() & unchecked((int)0xFFFF0000);
            // An int with the top bit set still formats as eight hex digits, for example
            // 0xF01E0000 becomes "F01E0000", which matches the uint keys.
            string KeyboardID = layoutID.ToString("X");
            // An unknown layout falls back to Standered, so this in practice always returns true.
            if (!_supportedKBDLayoutIdList.TryGetValue(KeyboardID, out name))
            {
                //Return standered
                name = SupportedKeyboardLayout.Standered.ToString();
            }
            if (!string.IsNullOrEmpty(name))
            {
                return true;
            }
            return false;
        }

        //Properties of class
        public bool KbdHiddenKeyBackLight
        {
            get
            {
                return _kbdHiddenKeyBackLight;
            }
            set
            {
                _kbdHiddenKeyBackLight = value;
            }
        }
        public bool KbdHiddenKeyMaginifier
        {
            get
            {
                return _kbdHiddenKeyMagnifier;
            }
            set
            {
                _kbdHiddenKeyMagnifier = value;
            }
        }
        public bool KbdHiddenKeyPrivacyFilter
        {
            get
            {
                return _kbdHiddenKeyPrivacyFilter;
            }
            set
            {
                _kbdHiddenKeyPrivacyFilter = value;
            }
        }
        public bool KbdHiddenKeyPerformanceMode
        {
            get
            {
                return _kbdHiddenKeyPerformanceMode;
            }
            set
            {
                _kbdHiddenKeyPerformanceMode = value;
            }
        }

        /// <summary>
        /// A method which returns device type based on deviceId
        /// </summary>
        /// <param name="type">A reference to an enum</param>
        /// <returns>if successful then returns true else false</returns>
        public bool GetKBDMachineType(out KBDMachineType type)
        {
            bool bResult = true;
            type = KBDMachineType.Other;//default value
            try
            {
                // string.Empty selects the key's default value.
                if (IsRegistryValueAvailable(HIDHotKeyRegistryNode, string.Empty))
                {
                    string regValue = string.Empty;
                    if (ReadRegistryValue(HIDHotKeyRegistryNode, string.Empty, out regValue))
                    {
                        if (regValue.Equals(GrafEvoKBDHardwareId))
                        {
                            type = KBDMachineType.GrafEvo;
                        }
                    }
                }
            }
            catch (Exception)
            {
                bResult = false;
            }
            return bResult;
        }

        //Helper methods
        //A method to read registry value, returns true - exist value is not empty, false - not exist or value is empty
        private bool ReadRegistryValue(string registryNode, string registryKey, out string regValue)
        {
            // Returns true even when the key or value is missing, leaving regValue empty; only an
            // exception returns false.
            bool bResult = true;
            RegistryKey OpenKey = null;
            regValue = string.Empty;
            try
            {
                // The 64-bit view is used here and in IsRegistryValueAvailable, so a 32-bit process
                // reads the same key as a 64-bit one.
                OpenKey = Microsoft.Win32.RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                if (OpenKey != null)
                {
                    // The base key handle is replaced without being closed, so only the subkey is
                    // closed below.
                    OpenKey = OpenKey.OpenSubKey(registryNode);
                    if (OpenKey != null)
                    {
                        object tempValue = OpenKey.GetValue(registryKey);

                        if (tempValue != null)
                        {
                            regValue = tempValue.ToString();
                        }
                    }
                }
                if (OpenKey != null)
                {
                    OpenKey.Close();
                }
            }
            catch (Exception)
            {
                if (OpenKey != null)
                {
                    OpenKey.Close();
                }
                bResult = false;
            }
            return bResult;

        }

        //Method to check if the value is available at that key in registry
        private bool IsRegistryValueAvailable(string registryNode, string registryKey)
        {
            try
            {
                // Any exception is treated the same as a missing value.
                using (RegistryKey OpenKey = Microsoft.Win32.RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(registryNode))
                {
                    if (OpenKey != null && OpenKey.GetValue(registryKey) != null)
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
        /// <summary>
        /// A private method class to Init KeyboardLayoutMap
        /// </summary>
        /// <returns>Always returns true</returns>
        private bool InitKeyboardLayoutMap()
        {
            //Add supported hotkey list to dictionary
            _supportedKBDLayoutIdList = new Dictionary<string, string>();
            // Add throws on a duplicate key, so every ID in this list must be unique.
            _supportedKBDLayoutIdList.Add(USEnglish.ToString("X"), SupportedKeyboardLayout.Standered.ToString());
            _supportedKBDLayoutIdList.Add(BelgianComma.ToString("X"), SupportedKeyboardLayout.Belgium.ToString());
            _supportedKBDLayoutIdList.Add(Belgian_French.ToString("X"), SupportedKeyboardLayout.Belgium.ToString());
            _supportedKBDLayoutIdList.Add(Arabic102_AZERTY.ToString("X"), SupportedKeyboardLayout.French.ToString());
            _supportedKBDLayoutIdList.Add(French.ToString("X"), SupportedKeyboardLayout.French.ToString());
            _supportedKBDLayoutIdList.Add(Canadian_French.ToString("X"), SupportedKeyboardLayout.French_Canadian.ToString());
            _supportedKBDLayoutIdList.Add(Canadian_FrenchLegacy.ToString("X"), SupportedKeyboardLayout.French_Canadian.ToString());
            _supportedKBDLayoutIdList.Add(German.ToString("X"), SupportedKeyboardLayout.German.ToString());
            _supportedKBDLayoutIdList.Add(GermanIBM.ToString("X"), SupportedKeyboardLayout.German.ToString());
            _supportedKBDLayoutIdList.Add(Swiss_German.ToString("X"), SupportedKeyboardLayout.German.ToString());
            _supportedKBDLayoutIdList.Add(Italian.ToString("X"), SupportedKeyboardLayout.Italian.ToString());
            _supportedKBDLayoutIdList.Add(Italian142.ToString("X"), SupportedKeyboardLayout.Italian.ToString());
            _supportedKBDLayoutIdList.Add(Spanish.ToString("X"), SupportedKeyboardLayout.Spanish.ToString());
            _supportedKBDLayoutIdList.Add(Spanish_Variation.ToString("X"), SupportedKeyboardLayout.Spanish.ToString());
            _supportedKBDLayoutIdList.Add(Latin_American.ToString("X"), SupportedKeyboardLayout.Spanish.ToString());
            _supportedKBDLayoutIdList.Add(Turkish_F.ToString("X"), SupportedKeyboardLayout.Turkish_F.ToString());
            return true;
        }

        //PInvoke declarations
        //A PInvoke method to get the active keyboard layout
        [DllImport("user32.dll")]
        private static extern IntPtr GetKeyboardLayout(uint idThread);
    }

}
