/*
 * Wraps a native keyboard utility library, finding it through a registry value and calling its
 * exports through delegates built at run time. Each public static wrapper reads the library path
 * from the registry and expands it to its long form. In a 32-bit process it swaps in the 32-bit
 * file name, then checks that the file exists. It then asks GetBaseUtilityAPIAddress for one
 * export, which loads the library into the shared static DLL_HANDLE when none is held. The wrapper
 * calls the export, maps its bool result to a BaseUtilErrorCode and frees the handle again. So
 * each successful call loads and unloads the library, and Dispose frees a handle left behind by a
 * call that threw.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace KBDMgr.IMController
{
    /// <summary>
    /// Base Utility API implementation for C# code (P version)
    /// Naming convension: Lnv (type) ClassName (Provider name) XXX (functions or structures)
    /// </summary>
    internal class BaseUtilityAPI : IDisposable
    {
        #region Inner class definition
        /// <summary>
        /// With the Unicode char set this binds to LoadLibraryW. It returns IntPtr.Zero when the
        /// library cannot be loaded, which GetBaseUtilityAPIAddress turns into a null delegate.
        /// </summary>
        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode)]
        internal extern static IntPtr LoadLibrary(string lpFileName);

        /// <summary>
        /// Drops one load reference on the module. Each wrapper calls it once after using the
        /// export, then clears DLL_HANDLE so the next wrapper loads the library again.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        internal extern static bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// Export names in a DLL's export table are byte strings, so the name is marshalled as
        /// ANSI. IntPtr.Zero comes back when the module has no export by that name.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Ansi, SetLastError = true)]
        internal extern static IntPtr GetProcAddress(IntPtr hModule, string lpProcName);

        /// <summary>
        /// Expands a path that may hold short 8.3 names into its long form, writing at most
        /// longPathLength characters into longPath. The callers here read the builder and do not
        /// look at the returned length.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetLongPathName(
            [MarshalAs(UnmanagedType.LPTStr)] string path,
            [MarshalAs(UnmanagedType.LPTStr)] StringBuilder longPath,
            int longPathLength);

        #endregion

        #region Pre-Defined Strings

        /// <summary>
        /// Registry.GetValue needs a full key name that starts with a root hive name, so this
        /// prefix is joined to the subkey below in every lookup.
        /// </summary>
        private const string REG_LOCAL_MACHINE_ROOT = @"HKEY_LOCAL_MACHINE\";
        /// <summary>
        /// The default (unnamed) value of this key holds the full path of the library file. A
        /// 64-bit process loads that path as it stands, while a 32-bit process keeps only its
        /// directory.
        /// </summary>
        private const string REG_BASEUTIL_DLL_PATH_REG = @"SYSTEM\CurrentControlSet\Services\TPHKLOAD\Settings";

        /// <summary>
        /// These export names are handed to GetProcAddress and must match the library's exported
        /// names exactly, case included, or the wrapper returns DLL_METHOD_NOT_FOUND.
        /// </summary>
        private const string BASEUTILAPI_CAPABILITY = "GetFunctionCapability";
        private const string BASEUTILAPI_GETFNSTATE = "GetFnState";
        private const string BASEUTILAPI_SELECTPRIMARYFUNCTION = "SelectPrimaryFunction";
        private const string BASEUTILAPI_ENABLEFNSTICKKEY = "EnableFnSticky";
        private const string BASEUTILAPI_LOCKFNLOCK = "LockFnLock";
        private const string BASEUTILAPI_RESTARTMACHINE = "RestartMachine";

        /// <summary>
        /// Looked up the same way as the Fn exports above, one name per wrapper method below.
        /// </summary>
        private const string BASEUTILAPI_GETKBDLAYOUTOPTIONS = "GetKeyboardLayoutOptions";
        private const string BASEUTILAPI_GETKBDVERSION = "GetKeyboardVersion";

        private const string BASEUTILAPI_GETFNKEYLOCATION = "GetFnKeyLocation";
        private const string BASEUTILAPI_SETFNKEYLOCATION = "SetFnKeyLocation";

        /// <summary>
        /// This is the only export here that takes a string argument; its delegate marshals the
        /// file name as a wide string.
        /// </summary>
        private const string BASEUTILAPI_ISEXECUTABLE = "IsWindowsExecutable";        

        private const string BASEUTIL_DLL_NAME = "rainbow.dll";
        /// <summary>
        /// A 32-bit process loads this file from the directory of the registered path; for example,
        /// a registered dir\x.dll gives dir\rainbow32.dll.
        /// </summary>
        private const string BASEUTIL_DLL_NAME_32 = "rainbow32.dll";

        #endregion

        #region Definition of API methods

        #region method delegate definitions

        //GetFunctionCapability
        public delegate bool LFPCAPABILTIY(ref UInt32 pCapabiltyBit);
        //GetFnState
        public delegate bool LFPGETFNSTATE(ref UInt32 pState);
        //GetPrimaryFunction
        public delegate bool LFPGETPRIMARYFUNCTION(ref bool bEnable);
        //SelectPrimaryFunction
        public delegate bool LFPSELECTPRIMARYFUNCTION(bool bEnable, ref bool bReboot);
        //EnableFnSticky
        public delegate bool LFPENABLEFNSTICKKEY(bool bEnable);
        //LockFnLock
        public delegate bool LFPLOCKFNLOCK(bool bLock);
        //RestartMachine
        public delegate bool LFPRESTARTMACHINE();

        //GetKeyboardLayoutOptions
        public delegate bool LFPGETKBDLAYOUTOPTIONS(ref UInt32 pOptions);

        //GetKeyboardVersion
        public delegate bool LFPGETKBDVERSION(ref UInt32 pVersion);

        //GetFnKeyLocation
        public delegate bool LFPGETFNKEYLOCATION(ref bool bSwapped);

        //SetFnKeyLocation
        public delegate bool LFPSETFNKEYLOCATION(bool bSwap, ref bool bReboot);

        //IsWindowsExecutable
        public delegate bool LFPISEXECUTABLE([MarshalAs(UnmanagedType.LPWStr)] String fileName);
        
        #endregion

        #region Private static methods and variables

        /// <summary>
        /// Module handle shared by every wrapper and by Dispose; IntPtr.Zero means no library is
        /// loaded. GetBaseUtilityAPIAddress sets it and each wrapper clears it after the call. It
        /// stays set between calls only when a call threw after the library was loaded.
        /// </summary>
        static IntPtr DLL_HANDLE = IntPtr.Zero;

        /// <summary>
        /// Returns a delegate of the given type bound to export strAPI. It returns null when the
        /// library cannot be loaded or does not have the export. The library is loaded from strDLL
        /// only while DLL_HANDLE is zero. If a handle is already held, strDLL is ignored and the
        /// export is looked up in the module already loaded.
        /// </summary>
        private static Delegate GetBaseUtilityAPIAddress(string strDLL, string strAPI, Type type)
        {
            if (DLL_HANDLE == IntPtr.Zero)
            {
                // The handle is kept in the shared field so the calling wrapper can free it after
                // the export returns.
                DLL_HANDLE = BaseUtilityAPI.LoadLibrary(strDLL);

                // Nothing was loaded, so nothing needs freeing. The wrapper sees a null delegate
                // and reports DLL_METHOD_NOT_FOUND for this case as well.
                if (DLL_HANDLE == IntPtr.Zero)
                    return null;
            }

            IntPtr pProcAddress = BaseUtilityAPI.GetProcAddress(DLL_HANDLE, strAPI);
            // Returns null when the export name is not found, so every wrapper must check the
            // delegate before calling it. The library is freed then, as the wrapper's early exit
            // skips its own FreeLibrary step.
            if (pProcAddress == IntPtr.Zero)
            {
                FreeLibrary(DLL_HANDLE);
                DLL_HANDLE = IntPtr.Zero;
            }
            // The marshaller cannot check the native signature, so the delegate type passed in
            // must match the export's parameters, return type and calling convention.
            return pProcAddress == IntPtr.Zero ? null : Marshal.GetDelegateForFunctionPointer(pProcAddress, type);
        }

        #endregion

        #region Public static helper methods

        /// <summary>
        /// Retrieve baseUtility's installed directory
        /// </summary>
        /// <param name="strInstallDir">out: installed absolute path</param>
        /// <returns>BASEUTILIY_ERRORCODE.SUCCESS succeed</returns>
        public static BaseUtilErrorCode GetInstallDirectory(ref string strInstallDir)
        {
            // Stays SUCCESS unless the registry value is missing or empty. In that case
            // strInstallDir keeps whatever the caller passed in.
            BaseUtilErrorCode rtnCode = BaseUtilErrorCode.SUCCESS;
            StringBuilder sb = new StringBuilder(255);
            string strRegKey = string.Empty;

            // A null value name reads the key's default value. string.Empty comes back when that
            // value is absent and null when the key is absent, and IsNullOrEmpty rejects both.
            string strRegValue = (string)Registry.GetValue(REG_LOCAL_MACHINE_ROOT + REG_BASEUTIL_DLL_PATH_REG, null, string.Empty);
            if (string.IsNullOrEmpty(strRegValue))
            {
                rtnCode = BaseUtilErrorCode.REGISTRY_PATH_NOT_FOUND;
            }
            else
            {
                // The result is the directory of the long path plus a trailing separator; for
                // example, dir\x.dll gives dir\ with the separator kept.
                GetLongPathName(strRegValue, sb, sb.Capacity);
                strInstallDir = Path.GetDirectoryName(sb.ToString()) + System.IO.Path.DirectorySeparatorChar;
            }
            return rtnCode;
        }

        /// <summary>
        /// Check if the rainbow.dll exist
        /// </summary>
        /// <returns></returns>
        public static bool IsBaseUtilityDLLExist()
        {
            StringBuilder sb = new StringBuilder(255);
            // Reads the same registry value as every wrapper.
            string strRegValue = (string)Registry.GetValue(REG_LOCAL_MACHINE_ROOT + REG_BASEUTIL_DLL_PATH_REG, null, string.Empty);
            GetLongPathName(strRegValue, sb, sb.Capacity);
            // The registered path itself is tested here, not the rainbow32.dll name that the
            // wrappers load in a 32-bit process. A true result here does not show that the 32-bit
            // file exists.
            if (File.Exists(sb.ToString()))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Get BaseUtility capability
        /// </summary>
        /// <param name="bCapability">out: capability</param>
        /// <returns>BASEUTILIY_ERRORCODE.SUCCESS succeed</returns>
        public static BaseUtilErrorCode GetFunctionCapability(ref bool bCapability)
        {
            BaseUtilErrorCode rtnCode = BaseUtilErrorCode.SUCCESS;
            // Starts at zero, so bCapability comes out false if the export leaves the bits
            // untouched.
            uint capabilityBit = 0x0;
            try
            {
                StringBuilder sb = new StringBuilder(255);
                // A null value name reads the key's default value; an absent value gives
                // string.Empty and an absent key gives null.
                string strRegValue = (string)Registry.GetValue(REG_LOCAL_MACHINE_ROOT + REG_BASEUTIL_DLL_PATH_REG, null, string.Empty);
                if (string.IsNullOrEmpty(strRegValue))
                {
                    rtnCode = BaseUtilErrorCode.REGISTRY_PATH_NOT_FOUND;
                    goto EXIT;
                }
                GetLongPathName(strRegValue, sb, sb.Capacity);
                string strPath = string.Empty;
                string strTemp = sb.ToString();

                // A 32-bit process loads rainbow32.dll from the same directory instead of the
                // registered file; for example, dir\x.dll becomes dir\rainbow32.dll. Every wrapper
                // below repeats this choice.
                if (!Environment.Is64BitProcess)
                    strPath = Path.GetDirectoryName(strTemp) + System.IO.Path.DirectorySeparatorChar + BASEUTIL_DLL_NAME_32;
                else
                    strPath = strTemp;

                // Checking the file before loading makes a missing file give DLL_NOT_FOUND.
                // Otherwise it would give a null delegate, which reads as DLL_METHOD_NOT_FOUND.
                if (!File.Exists(strPath))
                {
                    rtnCode = BaseUtilErrorCode.DLL_NOT_FOUND;
                    goto EXIT;
                }
                LFPCAPABILTIY LFCapability = (LFPCAPABILTIY)GetBaseUtilityAPIAddress(strPath, BASEUTILAPI_CAPABILITY, typeof(LFPCAPABILTIY));
                if (LFCapability == null)
                {
                    rtnCode = BaseUtilErrorCode.DLL_METHOD_NOT_FOUND;
                    goto EXIT;
                }
                // bCapability is set from bit 0x4 whatever the export returns: bits 0x6 give true
                // and 0x3 give false. On any early exit above, bCapability keeps the caller's
                // value.
                bool bResult = LFCapability(ref capabilityBit);
                bCapability = (capabilityBit & 0x4) == 0x4;
                // The export's bool result alone chooses SUCCESS or FAILED; the capability bits
                // play no part in it.
                if (bResult)
                {
                    rtnCode = BaseUtilErrorCode.SUCCESS;
                }
                else
                {
                    rtnCode = BaseUtilErrorCode.FAILED;
                }

                //Anyway is safe to free the loaded library every time
                if (DLL_HANDLE != IntPtr.Zero)
                {
                    // Freeing after every call means the library is loaded afresh each time. If
                    // the handle stayed set, the next wrapper would reuse it and ignore the path
                    // it resolved itself.
                    FreeLibrary(DLL_HANDLE);
                }
                DLL_HANDLE = IntPtr.Zero;
            }
            catch (Exception)
            {
                // Any exception, whether from the registry read, path handling or the export,
                // yields DLL_EXCEPTION and skips the free. DLL_HANDLE may then stay set until a
                // later wrapper call or Dispose frees it.
                rtnCode = BaseUtilErrorCode.DLL_EXCEPTION;
            }

        // Early exits jump here and skip the FreeLibrary step, which is fine because the library
        // was never loaded, or already freed, on those paths.
        EXIT:
            return rtnCode;
        }

        /// <summary>
        /// Get Fn state
        /// </summary>
        /// <param name="state">out: Fn state</param>
        /// <returns>BASEUTILIY_ERRORCODE.SUCCESS succeed</returns>
        public static BaseUtilErrorCode GetFunctionState(ref uint state)
        {
            // Follows the same sequence as GetFunctionCapability. state goes straight to the
            // export, so on return it holds whatever the export wrote, and on any early exit it is
            // left as the caller passed it.
            BaseUtilErrorCode rtnCode = BaseUtilErrorCode.SUCCESS;
            try
            {
                StringBuilder sb = new StringBuilder(255);
                string strRegValue = (string)Registry.GetValue(REG_LOCAL_MACHINE_ROOT + REG_BASEUTIL_DLL_PATH_REG, null, string.Empty);
                if (string.IsNullOrEmpty(strRegValue))
                {
                    rtnCode = BaseUtilErrorCode.REGISTRY_PATH_NOT_FOUND;
                    goto EXIT;
                }
                GetLongPathName(strRegValue, sb, sb.Capacity);
                string strPath = string.Empty;
                string strTemp = sb.ToString();

                if (!Environment.Is64BitProcess)
                    strPath = Path.GetDirectoryName(strTemp) + System.IO.Path.DirectorySeparatorChar + BASEUTIL_DLL_NAME_32;
                else
                    strPath = strTemp;

                if (!File.Exists(strPath))
                {
                    rtnCode = BaseUtilErrorCode.DLL_NOT_FOUND;
                    goto EXIT;
                }
                LFPGETFNSTATE LFGetFnState = (LFPGETFNSTATE)GetBaseUtilityAPIAddress(strPath, BASEUTILAPI_GETFNSTATE, typeof(LFPGETFNSTATE));
                if (LFGetFnState == null)
                {
                    rtnCode = BaseUtilErrorCode.DLL_METHOD_NOT_FOUND;
                    goto EXIT;
                }
                // true from the export maps to SUCCESS and false to FAILED. The value in state is
                // passed back raw, with no bits picked out here.
                if (LFGetFnState(ref state))
                {
                    rtnCode = BaseUtilErrorCode.SUCCESS;
                }
                else
                {
                    rtnCode = BaseUtilErrorCode.FAILED;
                }

                //Anyway is safe to free the loaded library every time
                if (DLL_HANDLE != IntPtr.Zero)
                {
                    FreeLibrary(DLL_HANDLE);
                }
                // Cleared even after the free so that the next GetBaseUtilityAPIAddress call loads
                // the library again rather than using a released handle.
                DLL_HANDLE = IntPtr.Zero;
            }
            catch (Exception)
            {
                // The free above is skipped on this path, so a handle loaded before the throw
                // stays in DLL_HANDLE.
                rtnCode = BaseUtilErrorCode.DLL_EXCEPTION;
            }

        EXIT:
            return rtnCode;
        }

        /// <summary>
        /// Check if the file is executable
        /// </summary>
        /// <param name="fileName">path name</param>
        /// <returns></returns>
        public static BaseUtilErrorCode IsExecutable(string fileName)
        {
            // SUCCESS means the export returned true for fileName. FAILED covers both a no answer
            // from the export and any failure it signals by returning false.
            BaseUtilErrorCode rtnCode = BaseUtilErrorCode.SUCCESS;
            try
            {
                StringBuilder sb = new StringBuilder(255);
                string strRegValue = (string)Registry.GetValue(REG_LOCAL_MACHINE_ROOT + REG_BASEUTIL_DLL_PATH_REG, null, string.Empty);
                if (string.IsNullOrEmpty(strRegValue))
                {
                    rtnCode = BaseUtilErrorCode.REGISTRY_PATH_NOT_FOUND;
                    goto EXIT;
                }
                GetLongPathName(strRegValue, sb, sb.Capacity);
                string strPath = string.Empty;
                string strTemp = sb.ToString();

                if (!Environment.Is64BitProcess)
                    strPath = Path.GetDirectoryName(strTemp) + System.IO.Path.DirectorySeparatorChar + BASEUTIL_DLL_NAME_32;
                else
                    strPath = strTemp;

                if (!File.Exists(strPath))
                {
                    rtnCode = BaseUtilErrorCode.DLL_NOT_FOUND;
                    goto EXIT;
                }
                LFPISEXECUTABLE LFIsExecutable = (LFPISEXECUTABLE)GetBaseUtilityAPIAddress(strPath, BASEUTILAPI_ISEXECUTABLE, typeof(LFPISEXECUTABLE));
                if (LFIsExecutable == null)
                {
                    rtnCode = BaseUtilErrorCode.DLL_METHOD_NOT_FOUND;
                    goto EXIT;
                }
                // fileName is marshalled as a null-terminated wide string for the duration of the
                // call, and a null fileName is passed as a null pointer.
                if (LFIsExecutable(fileName))
                {
                    rtnCode = BaseUtilErrorCode.SUCCESS;
                }
                else
                {
                    rtnCode = BaseUtilErrorCode.FAILED;
                }

                //Anyway is safe to free the loaded library every time
                if (DLL_HANDLE != IntPtr.Zero)
                {
                    FreeLibrary(DLL_HANDLE);
                }
                DLL_HANDLE = IntPtr.Zero;
            }
            catch (Exception)
            {
                rtnCode = BaseUtilErrorCode.DLL_EXCEPTION;
            }

        EXIT:
            return rtnCode;
        }

        /// <summary>
        /// Get KeyboardLayoutOptions 
        /// </summary>
        /// <param name="options">PC3000/Cypress/TPSeries/X1</param>
        /// <returns>BASEUTILIY_ERRORCODE.SUCCESS succeed</returns>
        public static BaseUtilErrorCode GetKeyboardLayoutOptions(ref uint options)
        {
            // options is written only by the export. On every early exit it keeps the caller's
            // value, so it is meaningful only after SUCCESS.
            BaseUtilErrorCode rtnCode = BaseUtilErrorCode.SUCCESS;
            try
            {
                StringBuilder sb = new StringBuilder(255);
                string strRegValue = (string)Registry.GetValue(REG_LOCAL_MACHINE_ROOT + REG_BASEUTIL_DLL_PATH_REG, null, string.Empty);
                if (string.IsNullOrEmpty(strRegValue))
                {
                    rtnCode = BaseUtilErrorCode.REGISTRY_PATH_NOT_FOUND;
                    goto EXIT;
                }
                GetLongPathName(strRegValue, sb, sb.Capacity);
                string strPath = string.Empty;
                string strTemp = sb.ToString();

                if (!Environment.Is64BitProcess)
                    strPath = Path.GetDirectoryName(strTemp) + System.IO.Path.DirectorySeparatorChar + BASEUTIL_DLL_NAME_32;
                else
                    strPath = strTemp;

                if (!File.Exists(strPath))
                {
                    rtnCode = BaseUtilErrorCode.DLL_NOT_FOUND;
                    goto EXIT;
                }
                LFPGETKBDLAYOUTOPTIONS LFGetKeybLO = (LFPGETKBDLAYOUTOPTIONS)GetBaseUtilityAPIAddress(strPath, BASEUTILAPI_GETKBDLAYOUTOPTIONS, typeof(LFPGETKBDLAYOUTOPTIONS));
                if (LFGetKeybLO == null)
                {
                    rtnCode = BaseUtilErrorCode.DLL_METHOD_NOT_FOUND;
                    goto EXIT;
                }
                // options is passed by reference, so the export sees the caller's current value
                // and can overwrite it.
                if (LFGetKeybLO(ref options))
                {
                    rtnCode = BaseUtilErrorCode.SUCCESS;
                }
                else
                {
                    rtnCode = BaseUtilErrorCode.FAILED;
                }

                //Anyway is safe to free the loaded library every time
                if (DLL_HANDLE != IntPtr.Zero)
                {
                    FreeLibrary(DLL_HANDLE);
                }
                // Cleared after the free so that the next call reloads the library from the path
                // it resolves.
                DLL_HANDLE = IntPtr.Zero;
            }
            catch (Exception)
            {
                rtnCode = BaseUtilErrorCode.DLL_EXCEPTION;
            }

        EXIT:
            return rtnCode;
        }

        /// <summary>
        /// Get keyboard version
        /// </summary>
        /// <param name="version">version to get: 0x1(US layout version) or 0x02(JP layout version)</param>
        /// <returns>BASEUTILIY_ERRORCODE.SUCCESS succeed</returns>
        public static BaseUtilErrorCode GetKeyboardVersion(ref UInt32 version)
        {
            // Uses the same path resolution, load, call and free as the wrappers above, with
            // version passed by reference to the export.
            BaseUtilErrorCode rtnCode = BaseUtilErrorCode.SUCCESS;
            try
            {
                StringBuilder sb = new StringBuilder(255);
                string strRegValue = (string)Registry.GetValue(REG_LOCAL_MACHINE_ROOT + REG_BASEUTIL_DLL_PATH_REG, null, string.Empty);
                if (string.IsNullOrEmpty(strRegValue))
                {
                    rtnCode = BaseUtilErrorCode.REGISTRY_PATH_NOT_FOUND;
                    goto EXIT;
                }
                GetLongPathName(strRegValue, sb, sb.Capacity);
                string strPath = string.Empty;
                string strTemp = sb.ToString();

                if (!Environment.Is64BitProcess)
                    strPath = Path.GetDirectoryName(strTemp) + System.IO.Path.DirectorySeparatorChar + BASEUTIL_DLL_NAME_32;
                else
                    strPath = strTemp;

                if (!File.Exists(strPath))
                {
                    rtnCode = BaseUtilErrorCode.DLL_NOT_FOUND;
                    goto EXIT;
                }
                LFPGETKBDVERSION LFGetKeybV = (LFPGETKBDVERSION)GetBaseUtilityAPIAddress(strPath, BASEUTILAPI_GETKBDVERSION, typeof(LFPGETKBDVERSION));
                if (LFGetKeybV == null)
                {
                    rtnCode = BaseUtilErrorCode.DLL_METHOD_NOT_FOUND;
                    goto EXIT;
                }
                // The export receives the caller's current version value and may overwrite it;
                // only SUCCESS tells the caller the written value came from a successful call.
                if (LFGetKeybV(ref version))
                {
                    rtnCode = BaseUtilErrorCode.SUCCESS;
                }
                else
                {
                    rtnCode = BaseUtilErrorCode.FAILED;
                }

                //Anyway is safe to free the loaded library every time
                if (DLL_HANDLE != IntPtr.Zero)
                {
                    FreeLibrary(DLL_HANDLE);
                }
                DLL_HANDLE = IntPtr.Zero;
            }
            catch (Exception)
            {
                rtnCode = BaseUtilErrorCode.DLL_EXCEPTION;
            }

        EXIT:
            return rtnCode;
        }

        /// <summary>
        /// Get FnKeyLocation
        /// </summary>
        /// <param name="bLocation">out: false(default), true(swapped)</param>
        /// <returns>BASEUTILIY_ERRORCODE.SUCCESS succeed</returns>
        public static BaseUtilErrorCode GetFnKeyLocation(ref bool bLocation)
        {
            // bLocation is left as the caller passed it on any early exit or exception before the
            // export runs.
            BaseUtilErrorCode rtnCode = BaseUtilErrorCode.SUCCESS;
            try
            {
                StringBuilder sb = new StringBuilder(255);
                string strRegValue = (string)Registry.GetValue(REG_LOCAL_MACHINE_ROOT + REG_BASEUTIL_DLL_PATH_REG, null, string.Empty);
                if (string.IsNullOrEmpty(strRegValue))
                {
                    rtnCode = BaseUtilErrorCode.REGISTRY_PATH_NOT_FOUND;
                    goto EXIT;
                }
                GetLongPathName(strRegValue, sb, sb.Capacity);
                string strPath = string.Empty;
                string strTemp = sb.ToString();

                if (!Environment.Is64BitProcess)
                    strPath = Path.GetDirectoryName(strTemp) + System.IO.Path.DirectorySeparatorChar + BASEUTIL_DLL_NAME_32;
                else
                    strPath = strTemp;

                if (!File.Exists(strPath))
                {
                    rtnCode = BaseUtilErrorCode.DLL_NOT_FOUND;
                    goto EXIT;
                }
                LFPGETFNKEYLOCATION LFGetFnKeyLoc = (LFPGETFNKEYLOCATION)GetBaseUtilityAPIAddress(strPath, BASEUTILAPI_GETFNKEYLOCATION, typeof(LFPGETFNKEYLOCATION));
                if (LFGetFnKeyLoc == null)
                {
                    rtnCode = BaseUtilErrorCode.DLL_METHOD_NOT_FOUND;
                    goto EXIT;
                }
                // The delegate marshals bLocation as a pointer to a 4-byte Win32 BOOL, the default
                // marshalling for bool, and copies the result back into the managed bool.
                if (LFGetFnKeyLoc(ref bLocation))
                {
                    rtnCode = BaseUtilErrorCode.SUCCESS;
                }
                else
                {
                    rtnCode = BaseUtilErrorCode.FAILED;
                }

                //Anyway is safe to free the loaded library every time
                if (DLL_HANDLE != IntPtr.Zero)
                {
                    FreeLibrary(DLL_HANDLE);
                }
                DLL_HANDLE = IntPtr.Zero;
            }
            catch (Exception)
            {
                rtnCode = BaseUtilErrorCode.DLL_EXCEPTION;
            }

        EXIT:
            return rtnCode;
        }

        /// <summary>
        /// Set FnKeyLocation
        /// </summary>
        /// <param name="bSwap">in: false(default), true(swapped)</param>
        /// <param name="bReboot">out: false(ok), true(need to be reboot)</param>
        /// <returns>BASEUTILIY_ERRORCODE.SUCCESS succeed</returns>
        public static BaseUtilErrorCode SetFnKeyLocation(bool bSwap, ref bool bReboot)
        {
            // bSwap is passed by value, while bReboot is passed by reference and can be changed by
            // the export.
            BaseUtilErrorCode rtnCode = BaseUtilErrorCode.SUCCESS;
            try
            {
                StringBuilder sb = new StringBuilder(255);
                string strRegValue = (string)Registry.GetValue(REG_LOCAL_MACHINE_ROOT + REG_BASEUTIL_DLL_PATH_REG, null, string.Empty);
                if (string.IsNullOrEmpty(strRegValue))
                {
                    rtnCode = BaseUtilErrorCode.REGISTRY_PATH_NOT_FOUND;
                    goto EXIT;
                }
                GetLongPathName(strRegValue, sb, sb.Capacity);
                string strPath = string.Empty;
                string strTemp = sb.ToString();

                if (!Environment.Is64BitProcess)
                    strPath = Path.GetDirectoryName(strTemp) + System.IO.Path.DirectorySeparatorChar + BASEUTIL_DLL_NAME_32;
                else
                    strPath = strTemp;

                if (!File.Exists(strPath))
                {
                    rtnCode = BaseUtilErrorCode.DLL_NOT_FOUND;
                    goto EXIT;
                }
                LFPSETFNKEYLOCATION LFSetFnKeyLoc = (LFPSETFNKEYLOCATION)GetBaseUtilityAPIAddress(strPath, BASEUTILAPI_SETFNKEYLOCATION, typeof(LFPSETFNKEYLOCATION));
                if (LFSetFnKeyLoc == null)
                {
                    rtnCode = BaseUtilErrorCode.DLL_METHOD_NOT_FOUND;
                    goto EXIT;
                }
                // bReboot is copied back whatever the export returns, so a FAILED result can still
                // arrive with bReboot changed. On early exits bReboot keeps the caller's value, so
                // a caller that passes false reads false there.
                if (LFSetFnKeyLoc(bSwap, ref bReboot))//Important: bReboot output value (false is ok, else need to be reboot)
                {                    
                    rtnCode = BaseUtilErrorCode.SUCCESS;
                }
                else
                {
                    rtnCode = BaseUtilErrorCode.FAILED;
                }

                //Anyway is safe to free the loaded library every time
                if (DLL_HANDLE != IntPtr.Zero)
                {
                    FreeLibrary(DLL_HANDLE);
                }
                DLL_HANDLE = IntPtr.Zero;
            }
            catch (Exception)
            {
                rtnCode = BaseUtilErrorCode.DLL_EXCEPTION;
            }

        EXIT:
            return rtnCode;
        }

        /// <summary>
        /// Select PrimaryFunction
        /// </summary>
        /// <param name="bEnable">in: false(temporary), true(quite persistent)</param>
        /// <param name="bReboot">out: false(ok), true(need to be reboot)</param>
        /// <returns>BASEUTILIY_ERRORCODE.SUCCESS succeed</returns>
        public static BaseUtilErrorCode SelectPrimaryFunction(bool bEnable, ref bool bReboot)
        {
            // Uses the same structure as SetFnKeyLocation: one bool goes in by value and bReboot
            // comes back by reference.
            BaseUtilErrorCode rtnCode = BaseUtilErrorCode.SUCCESS;
            try
            {
                StringBuilder sb = new StringBuilder(255);
                string strRegValue = (string)Registry.GetValue(REG_LOCAL_MACHINE_ROOT + REG_BASEUTIL_DLL_PATH_REG, null, string.Empty);
                if (string.IsNullOrEmpty(strRegValue))
                {
                    rtnCode = BaseUtilErrorCode.REGISTRY_PATH_NOT_FOUND;
                    goto EXIT;
                }
                GetLongPathName(strRegValue, sb, sb.Capacity);
                string strPath = string.Empty;
                string strTemp = sb.ToString();

                if (!Environment.Is64BitProcess)
                    strPath = Path.GetDirectoryName(strTemp) + System.IO.Path.DirectorySeparatorChar + BASEUTIL_DLL_NAME_32;
                else
                    strPath = strTemp;

                if (!File.Exists(strPath))
                {
                    rtnCode = BaseUtilErrorCode.DLL_NOT_FOUND;
                    goto EXIT;
                }
                LFPSELECTPRIMARYFUNCTION LFSetPrimaryFunc = (LFPSELECTPRIMARYFUNCTION)GetBaseUtilityAPIAddress(strPath, BASEUTILAPI_SELECTPRIMARYFUNCTION, typeof(LFPSELECTPRIMARYFUNCTION));
                if (LFSetPrimaryFunc == null)
                {
                    rtnCode = BaseUtilErrorCode.DLL_METHOD_NOT_FOUND;
                    goto EXIT;
                }
                // As with SetFnKeyLocation, bReboot is written by the export independently of the
                // bool it returns.
                if (LFSetPrimaryFunc(bEnable, ref bReboot))//Important: bReboot output value (false is ok, else need to be reboot)
                {
                    rtnCode = BaseUtilErrorCode.SUCCESS;
                }
                else
                {
                    rtnCode = BaseUtilErrorCode.FAILED;
                }

                //Anyway is safe to free the loaded library every time
                if (DLL_HANDLE != IntPtr.Zero)
                {
                    FreeLibrary(DLL_HANDLE);
                }
                DLL_HANDLE = IntPtr.Zero;
            }
            catch (Exception)
            {
                rtnCode = BaseUtilErrorCode.DLL_EXCEPTION;
            }

        EXIT:
            return rtnCode;
        }

        /// <summary>
        /// Enable Fn Sticky
        /// </summary>
        /// <param name="bEnable">in: false(disable), true(enable)</param>
        /// <returns>BASEUTILIY_ERRORCODE.SUCCESS</returns>
        public static BaseUtilErrorCode EnableFnSticky(bool bEnable)
        {
            // Sends a single bool to the export and returns only the mapped result; there is no
            // out value.
            BaseUtilErrorCode rtnCode = BaseUtilErrorCode.SUCCESS;
            try
            {
                StringBuilder sb = new StringBuilder(255);
                string strRegValue = (string)Registry.GetValue(REG_LOCAL_MACHINE_ROOT + REG_BASEUTIL_DLL_PATH_REG, null, string.Empty);
                if (string.IsNullOrEmpty(strRegValue))
                {
                    rtnCode = BaseUtilErrorCode.REGISTRY_PATH_NOT_FOUND;
                    goto EXIT;
                }
                GetLongPathName(strRegValue, sb, sb.Capacity);
                string strPath = string.Empty;
                string strTemp = sb.ToString();

                if (!Environment.Is64BitProcess)
                    strPath = Path.GetDirectoryName(strTemp) + System.IO.Path.DirectorySeparatorChar + BASEUTIL_DLL_NAME_32;
                else
                    strPath = strTemp;

                if (!File.Exists(strPath))
                {
                    rtnCode = BaseUtilErrorCode.DLL_NOT_FOUND;
                    goto EXIT;
                }
                LFPENABLEFNSTICKKEY LFEnFnSticky = (LFPENABLEFNSTICKKEY)GetBaseUtilityAPIAddress(strPath, BASEUTILAPI_ENABLEFNSTICKKEY, typeof(LFPENABLEFNSTICKKEY));
                if (LFEnFnSticky == null)
                {
                    rtnCode = BaseUtilErrorCode.DLL_METHOD_NOT_FOUND;
                    goto EXIT;
                }
                // bEnable is marshalled as a 4-byte Win32 BOOL, the default for bool parameters.
                if (LFEnFnSticky(bEnable))
                {
                    rtnCode = BaseUtilErrorCode.SUCCESS;
                }
                else
                {
                    rtnCode = BaseUtilErrorCode.FAILED;
                }

                //Anyway is safe to free the loaded library every time
                if (DLL_HANDLE != IntPtr.Zero)
                {
                    FreeLibrary(DLL_HANDLE);
                }
                DLL_HANDLE = IntPtr.Zero;
            }
            catch (Exception)
            {
                rtnCode = BaseUtilErrorCode.DLL_EXCEPTION;
            }

        EXIT:
            return rtnCode;
        }

        /// <summary>
        /// Lock Fn Lock
        /// </summary>
        /// <param name="bLock">in: false(unlock), true(lock)</param>
        /// <returns>BASEUTILIY_ERRORCODE.SUCCESS</returns>
        public static BaseUtilErrorCode LockFnLock(bool bLock)
        {
            // Same flow as EnableFnSticky, calling the LockFnLock export with bLock.
            BaseUtilErrorCode rtnCode = BaseUtilErrorCode.SUCCESS;
            try
            {
                StringBuilder sb = new StringBuilder(255);
                string strRegValue = (string)Registry.GetValue(REG_LOCAL_MACHINE_ROOT + REG_BASEUTIL_DLL_PATH_REG, null, string.Empty);
                if (string.IsNullOrEmpty(strRegValue))
                {
                    rtnCode = BaseUtilErrorCode.REGISTRY_PATH_NOT_FOUND;
                    goto EXIT;
                }
                GetLongPathName(strRegValue, sb, sb.Capacity);
                string strPath = string.Empty;
                string strTemp = sb.ToString();

                if (!Environment.Is64BitProcess)
                    strPath = Path.GetDirectoryName(strTemp) + System.IO.Path.DirectorySeparatorChar + BASEUTIL_DLL_NAME_32;
                else
                    strPath = strTemp;

                if (!File.Exists(strPath))
                {
                    rtnCode = BaseUtilErrorCode.DLL_NOT_FOUND;
                    goto EXIT;
                }
                LFPLOCKFNLOCK LFLockFnLock = (LFPLOCKFNLOCK)GetBaseUtilityAPIAddress(strPath, BASEUTILAPI_LOCKFNLOCK, typeof(LFPLOCKFNLOCK));
                if (LFLockFnLock == null)
                {
                    rtnCode = BaseUtilErrorCode.DLL_METHOD_NOT_FOUND;
                    goto EXIT;
                }
                // true from the export maps to SUCCESS and false to FAILED; no state is read back.
                if (LFLockFnLock(bLock))
                {
                    rtnCode = BaseUtilErrorCode.SUCCESS;
                }
                else
                {
                    rtnCode = BaseUtilErrorCode.FAILED;
                }

                //Anyway is safe to free the loaded library every time
                if (DLL_HANDLE != IntPtr.Zero)
                {
                    FreeLibrary(DLL_HANDLE);
                }
                DLL_HANDLE = IntPtr.Zero;
            }
            catch (Exception)
            {
                rtnCode = BaseUtilErrorCode.DLL_EXCEPTION;
            }

        EXIT:
            return rtnCode;
        }

        /// <summary>
        /// Restart Machine
        /// </summary>
        /// <returns>BASEUTILIY_ERRORCODE.SUCCESS</returns>
        public static BaseUtilErrorCode RestartMachine()
        {
            // Takes no arguments. SUCCESS only means the export returned true.
            BaseUtilErrorCode rtnCode = BaseUtilErrorCode.SUCCESS;
            try
            {
                StringBuilder sb = new StringBuilder(255);
                string strRegValue = (string)Registry.GetValue(REG_LOCAL_MACHINE_ROOT + REG_BASEUTIL_DLL_PATH_REG, null, string.Empty);
                if(string.IsNullOrEmpty(strRegValue))
                {
                    rtnCode = BaseUtilErrorCode.REGISTRY_PATH_NOT_FOUND;
                    goto EXIT;
                }
                GetLongPathName(strRegValue, sb, sb.Capacity);
                string strPath = string.Empty;
                string strTemp = sb.ToString();

                if (!Environment.Is64BitProcess)
                    strPath = Path.GetDirectoryName(strTemp) + System.IO.Path.DirectorySeparatorChar + BASEUTIL_DLL_NAME_32;
                else
                    strPath = strTemp;

                if (!File.Exists(strPath))
                {
                    rtnCode = BaseUtilErrorCode.DLL_NOT_FOUND;
                    goto EXIT;
                }
                LFPRESTARTMACHINE LFRestartMachine = (LFPRESTARTMACHINE)GetBaseUtilityAPIAddress(strPath, BASEUTILAPI_RESTARTMACHINE, typeof(LFPRESTARTMACHINE));
                if (LFRestartMachine == null)
                {
                    rtnCode = BaseUtilErrorCode.DLL_METHOD_NOT_FOUND;
                    goto EXIT;
                }
                // The export takes no parameters, so only its bool result is marshalled.
                if (LFRestartMachine())
                {
                    rtnCode = BaseUtilErrorCode.SUCCESS;
                }
                else
                {
                    rtnCode = BaseUtilErrorCode.FAILED;
                }

                //Anyway is safe to free the loaded library every time
                if (DLL_HANDLE != IntPtr.Zero)
                {
                    FreeLibrary(DLL_HANDLE);
                }
                // Cleared so that the next wrapper loads the library again.
                DLL_HANDLE = IntPtr.Zero;
            }
            catch(Exception)
            {
                // As in every wrapper, an exception here skips the free and leaves any loaded
                // handle for Dispose or a later call.
                rtnCode = BaseUtilErrorCode.DLL_EXCEPTION;
            }

        EXIT:
            return rtnCode;
        }   
        #endregion

        #endregion

        /// <summary>
        /// Frees a handle left loaded by a wrapper call that threw. Because DLL_HANDLE is static,
        /// this acts on the class-wide handle, not on anything owned by this instance. Exceptions
        /// are swallowed so disposal never throws.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (DLL_HANDLE != IntPtr.Zero)
                {
                    FreeLibrary(DLL_HANDLE);
                }
                DLL_HANDLE = IntPtr.Zero;
            }
            catch(Exception)
            {
            }
        }
    }
}
