using System;

namespace KBDMgr.IMController.Agents
{
    /// <summary>
    /// Implements agent for BaseUtilityAgent APIs
    /// </summary>
    class BaseUtilityAgent
    {
        //Keybord layout UMPC grafEvo
        private const uint KBDVERSIONCS16 = 0x1600;

        /// <summary>
        /// Compared against the value reported by GetKeyboardVersion; zero maps to
        /// KeyboardType.Retro in GetKeyboardType.
        /// </summary>
        private const uint KBDVERSIONRETRO = 0x000;

        /// <summary>
        /// Constructor : Creates an instance of Base utility agent
        /// </summary>
        public BaseUtilityAgent()
        {
        }

        //Finalizer for base utility agent
        ~BaseUtilityAgent()
        {
        }

        /// <summary>
        /// A method to get install directory of IM.
        /// </summary>
        /// <param name="strDirectory">Reference to string used to store install directory</param>
        /// <returns>If successful returns true else false.</returns>
        public bool GetInstallDirectory(ref string strDirectory)
        {
            // Every wrapper in this class follows the same rule: true only when the native call
            // returns SUCCESS, false on any other code or any exception, so callers never see an
            // exception from here.
            bool bResult = false;
            try
            {
                // On failure strDirectory keeps whatever the native call left in it, so callers
                // should only use it when true is returned.
                if (BaseUtilityAPI.GetInstallDirectory(ref strDirectory) == BaseUtilErrorCode.SUCCESS)
                {
                    bResult = true;
                }
            }
            catch (Exception)
            {
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// A method to get Keyboard layout options. 
        /// </summary>
        /// <param name="options">Reference to unint32 used to store layout options</param>
        /// <returns>If successful returns true else false.</returns>
        public bool GetKBDLayoutOptions(ref uint options)
        {
            bool bResult = false;
            try
            {
                // The options are a bit field; KeyboardMapAgent decodes bits 1, 2, 4 and 8 as the
                // hidden key capabilities.
                if (BaseUtilityAPI.GetKeyboardLayoutOptions(ref options) == BaseUtilErrorCode.SUCCESS)
                {
                    bResult = true;
                }
            }
            catch (Exception)
            {
                bResult = false;
            }
            return bResult;

        }

        /// <summary>
        /// A method to get Function key state
        /// </summary>
        /// <param name="state"> Reference to unint32 used to store function state</param>
        /// <returns>If successful returns true else false.</returns>
        public bool GetFunctionState(ref uint state)
        {
            bool bResult = false;
            try
            {
                // The state word carries both current settings and capability bits; FnStateAgent
                // reads both from this one value.
                if (BaseUtilityAPI.GetFunctionState(ref state) == BaseUtilErrorCode.SUCCESS)
                {
                    bResult = true;
                }
            }
            catch (Exception)
            {
                bResult = false;
            }
            return bResult;

        }
        /// <summary>
        /// A method to get keyboard version
        /// </summary>
        /// <param name="state"> Reference to unint32 used to store keyboard version</param>
        /// <returns>If successful returns true else false.</returns>
        public bool GetKeyboardVersion(ref uint state)
        {
            bool bResult = false;
            try
            {
                // A temporary is used so that the caller's state is only overwritten when the
                // native call succeeds; on failure state keeps its prior value.
                uint StateTemp = 0xFFFFFFFF;
                if (BaseUtilityAPI.GetKeyboardVersion(ref StateTemp) == BaseUtilErrorCode.SUCCESS)
                {
                    state = StateTemp;
                    bResult = true;
                }
            }
            catch (Exception)
            {
                bResult = false;
            }
            return bResult;

        }

        /// <summary>
        /// A method to get keyboard type
        /// </summary>
        /// <param name="type">A reference to enum keyboard type</param>
        /// <returns> Returns true if successful else false.</returns>
        public bool GetKeyboardType(out KeyboardType type)
        {
            // Starts at true, so a non-SUCCESS native result still returns true with type left as
            // Other; only an exception returns false.
            bool bResult = true;
            type = KeyboardType.Other;
            try
            {
                // 0xFFFFFFFF matches neither known version, so if the native call leaves it
                // untouched the type stays Other.
                uint version = 0xFFFFFFFF;
                if (BaseUtilityAPI.GetKeyboardVersion(ref version) == BaseUtilErrorCode.SUCCESS)
                {
                    //check for CS16 type version
                    if (version == KBDVERSIONCS16)
                    {
                        type = KeyboardType.CS16;
                    }
                    //check for retro type version
                    else if (version == KBDVERSIONRETRO)
                    {
                        type = KeyboardType.Retro;
                    }
                }
            }
            catch (Exception)
            {
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// A method to check whether provided file is executable or not
        /// </summary>
        /// <param name="fileName">A string containing executable file path</param>
        /// <returns>if file is executable then return true else false</returns>
        public bool IsExecutable(string fileName)
        {
            bool bResult = false;
            try
            {
                // Returns false both when the file is not executable and when the check itself
                // fails; callers cannot tell these apart.
                if (BaseUtilityAPI.IsExecutable(fileName) == BaseUtilErrorCode.SUCCESS)
                {
                    bResult = true;
                }
            }
            catch (Exception)
            {
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// A method to update checkbox filed (Use all F1-F12 as primary function)
        //  Update this registry :  HifdKey/869 (sub key : CheckboxState)
        /// </summary>
        /// <param name="bEnable">A boolean value indicating the checkbox setting</param>
        /// <param name="bReboot"> A boolean value indicating whether reboot is needed or not</param>
        /// <returns> if successful returns true else false.</returns>
        public bool SelectPrimaryFunction(bool bEnable, ref bool bReboot)
        {
            bool bResult = false;
            try
            {
                // bReboot is written by the native layer and is only meaningful when this returns
                // true.
                if (BaseUtilityAPI.SelectPrimaryFunction(bEnable, ref bReboot) == BaseUtilErrorCode.SUCCESS)
                {
                    bResult = true;
                }
            }
            catch (Exception)
            {
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// A method to update "FnCtrlSwap" value. HifdKey/1386 (subkey: CheckboxState)
        //  Update this registry: \Software\HotKeyFeature (Location  and  Reversed_fn subkey)
        /// </summary>
        /// <param name="bLocation">A boolean value indicating the Fn key "Location" status</param>
        /// <param name="bReboot"> A boolean value indicating whether reboot is needed or not</param>
        /// <returns>if succesful returns true else false.</returns>
        public bool SetFnKeyLocation(bool bLocation, ref bool bReboot)
        {
            bool bResult = false;
            try
            {
                // bLocation true means the Fn and Ctrl keys are swapped; the reboot flag is passed
                // through unchanged.
                if (BaseUtilityAPI.SetFnKeyLocation(bLocation, ref bReboot) == BaseUtilErrorCode.SUCCESS)
                {
                    bResult = true;
                }
            }
            catch (Exception)
            {
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// A method to get "FnCtrlSwap" value 
        ///  HifdKey/1386 (subkey: CheckboxState)
        /// </summary>
        /// <param name="bLocation">A Reference to bool used to store location value
        /// true - Fn key locations swapped
        /// false - Fn key locations as per OEM spec</param>
        /// <returns>If successful then returns true else false</returns>
        public bool GetFnKeyLocation(ref bool bLocation)
        {
            bool bResult = false;
            try
            {
                // On failure bLocation is left as the caller passed it in.
                if (BaseUtilityAPI.GetFnKeyLocation(ref bLocation) == BaseUtilErrorCode.SUCCESS)
                {
                    bResult = true;
                }
            }
            catch (Exception)
            {
                bResult = false;
            }
            return bResult;
        }

        //Enable FN Sticky feature
        public bool EnableFnSticky(bool bEnable)
        {
            bool bResult = false;
            try
            {
                if (BaseUtilityAPI.EnableFnSticky(bEnable) == BaseUtilErrorCode.SUCCESS)
                {
                    bResult = true;
                }
            }
            catch (Exception)
            {
                bResult = false;
            }
            return bResult;
        }

        //FN Lock to control numberlock/screenlock keys
        public bool LockFnLock(bool bLock)
        {
            bool bResult = false;
            try
            {
                if (BaseUtilityAPI.LockFnLock(bLock) == BaseUtilErrorCode.SUCCESS)
                {
                    bResult = true;
                }
            }
            catch (Exception)
            {
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// A method to restart the machine
        /// </summary>
        /// <returns>If successful returns true else false.</returns>
        public bool RestartMachine()
        {
            bool bResult = false;
            try
            {
                // Returning true only means the restart request was accepted by the native layer.
                if (BaseUtilityAPI.RestartMachine() == BaseUtilErrorCode.SUCCESS)
                {
                    bResult = true;
                }
            }
            catch (Exception)
            {
                bResult = false;
            }
            return bResult;
        }
    }
}
