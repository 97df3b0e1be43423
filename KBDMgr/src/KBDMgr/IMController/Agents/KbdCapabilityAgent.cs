/*
 * Works out which keyboard features the machine supports and caches each answer in a boolean that
 * a read-only property exposes. GetCapability reads a keyboard version word through
 * BaseUtilityAgent. If that read fails, it asks FnStateAgent for the three top-row Fn capabilities
 * only. If it succeeds, GetAllFeatureCapabilities combines the version's low bits with optional
 * per-feature bits from its upper half. When hidden Fn is supported, GetKBDMapCapabilities then
 * copies the hidden-key flags from KeyboardMapAgent. Every property reads false until
 * GetCapability has run, and afterwards holds whatever the latest call wrote.
 */
using System;

namespace KBDMgr.IMController.Agents
{
    /// <summary>
    /// Kbd Capability Agent
    /// </summary>
    class KbdCapabilityAgent
    {
        #region Member variables

        /// <summary>
        /// Used as a bit mask, not a value: a version with any of these bits set counts as having
        /// the top row. The retro value below is instead matched exactly, so only a version of zero
        /// is retro.
        /// </summary>
        private const uint KBDVERSION_CS16 = 0x1600;
        private const uint KBDVERSION_RETRO = 0x0;

        private const uint KBDVERSIONEX_CS16_DEFAULT = 0x1600;  // Default version of the Cs16 feature
        /// <summary>
        /// These bits live in the upper half of the version word, and each one enables a single
        /// feature. They are only consulted when GetCapability sees at least one bit under
        /// FEATURE_CAPABILITY.
        /// </summary>
        private const uint KBDVERSIONEX_CS16_FNKEYHIDDEN_FN = 0x10000; // Add hidden Fn
        private const uint KBDVERSIONEX_CS16_KBDTOPROW = 0x20000;  // Fn sticky and lock key in the Hotkey row in Keyboard Manager
        private const uint KBDVERSIONEX_CS16_USERDEFINEDKEY = 0x40000;  // Add UDK
        private const uint KBDVERSIONEX_CS16_FNANDCTRL = 0x80000;  // Add Fn and Control Key Swap


        /// <summary>
        /// Selects the upper 16 bits; any bit set here means the version word carries explicit
        /// per-feature bits.
        /// </summary>
        private const uint FEATURE_CAPABILITY = 0xFFFF0000;

        private bool _primaryFunctionCapabilty;
        private bool _fnStickKeyCapability;
        private bool _fnLockCapability;


        private bool _fnHiddenKeyCapability;
        private bool _userDefinedKeyCapability;
        private bool _fnCtrlSwapCapability;
        private bool _fnAsCtrlCapability;
        private bool _kbdHiddenKeyBackLight;
        private bool _kbdHiddenKeyMagnifier;
        private bool _kbdHiddenKeyPrivacyFilter;
        private bool _kbdHiddenKeyPerformanceMode;

        #endregion

        #region Public Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public KbdCapabilityAgent()
        {
            _primaryFunctionCapabilty = false;
            _fnStickKeyCapability = false;
            _fnLockCapability = false;
            _fnHiddenKeyCapability = false;
            _userDefinedKeyCapability = false;
            _fnCtrlSwapCapability = false;
            _fnAsCtrlCapability = false;
            _kbdHiddenKeyBackLight = false;
            _kbdHiddenKeyMagnifier = false;
            _kbdHiddenKeyPerformanceMode = false;
            _kbdHiddenKeyPrivacyFilter = false;

        }

        /// <summary>
        /// Get Keyboard capability
        /// </summary>
        /// <returns></returns>
        public bool GetCapability()
        {
            // Stays true unless this method itself catches an exception; GetAllFeatureCapabilities
            // swallows its own exceptions, so failures there still return true.
            bool retValue = true;
            try
            {
                // Filled by reference by GetKeyboardVersion; a true return is what selects the
                // version-based path below.
                uint kbdVersion = UInt32.MaxValue;
                BaseUtilityAgent baseUtilAgent = new BaseUtilityAgent();
                // Check if Ext DLL available
                if (baseUtilAgent.GetKeyboardVersion(ref kbdVersion))
                {
                    // Example: 0x31600 has upper bits set, so top-row and hidden-Fn are passed as
                    // true while user-defined key and Fn/Ctrl swap are passed as false. A plain
                    // 0x1600 or 0 goes to the else branch instead.
                    if ((kbdVersion & FEATURE_CAPABILITY) != 0)
                    {
                        var kbdTopRow = (kbdVersion & KBDVERSIONEX_CS16_KBDTOPROW) != 0;
                        var kbdHiddenFn = (kbdVersion & KBDVERSIONEX_CS16_FNKEYHIDDEN_FN) != 0;
                        var kbdUDK = (kbdVersion & KBDVERSIONEX_CS16_USERDEFINEDKEY) != 0;
                        var kbdFnAndCtrl = (kbdVersion & KBDVERSIONEX_CS16_FNANDCTRL) != 0;
                        GetAllFeatureCapabilities(kbdVersion, kbdTopRow, kbdHiddenFn, kbdUDK, kbdFnAndCtrl);
                    }
                    else
                    {
                        // Omitting the flags passes true for all four, so only the low bits of the
                        // version restrict the features.
                        GetAllFeatureCapabilities(kbdVersion);
                    }
                }
                else
                {
                    // Without a version word, only primary function, Fn sticky and Fn lock are
                    // filled; the other capabilities keep their earlier values.
                    FnStateAgent fnStateAgent = new FnStateAgent();
                    fnStateAgent.GetFnCapability();
                    _primaryFunctionCapabilty = fnStateAgent.FnPrimaryFunctionCapability;
                    _fnStickKeyCapability = fnStateAgent.FnStickKeyCapability;
                    _fnLockCapability = fnStateAgent.FnLockCapability;
                }
            }
            catch (Exception)
            {
                retValue = false;
            }

            return retValue;
        }


        /// <summary>
        /// Get primary fnction capability
        /// </summary>
        public bool PrimaryFunction
        {
            // The getters do no work of their own and return what the last GetCapability call
            // stored.
            get { return _primaryFunctionCapabilty; }
        }
        /// <summary>
        /// Get Fn Sticky capability
        /// </summary>
        public bool FnSticky
        {
            get { return _fnStickKeyCapability; }
        }
        /// <summary>
        /// Get Fn lock capability
        /// </summary>
        public bool FnLock
        {
            get { return _fnLockCapability; }
        }

        public bool FnHiddenKey
        {
            get { return _fnHiddenKeyCapability; }
        }


        public bool UserDefinedKey
        {
            get { return _userDefinedKeyCapability; }
        }

        public bool FnCtrlSwap
        {
            get { return _fnCtrlSwapCapability; }
        }

        public bool FnAsCtrl
        {
            get { return _fnAsCtrlCapability; }
        }

        public bool KbdHiddenKeyBackLight
        {
            get { return _kbdHiddenKeyBackLight; }
        }

        public bool KbdHiddenKeyMagnifier
        {
            get { return _kbdHiddenKeyMagnifier; }
        }

        public bool KbdHiddenKeyPrivacyFilter
        {
            get { return _kbdHiddenKeyPrivacyFilter; }
        }

        public bool KbdHiddenKeyPerformanceMode
        {
            get { return _kbdHiddenKeyPerformanceMode; }
        }



        #endregion

        #region Private Methods        

        /// <summary>
        /// Copies the four hidden-key flags only when GetKBDLayoutOptions returns true; otherwise
        /// the fields keep their previous values.
        /// </summary>
        private void GetKBDMapCapabilities()
        {
            KeyboardMapAgent kbdMapAgent = new KeyboardMapAgent();
            if (kbdMapAgent.GetKBDLayoutOptions())
            {
                _kbdHiddenKeyBackLight = kbdMapAgent.KbdHiddenKeyBackLight;
                _kbdHiddenKeyMagnifier = kbdMapAgent.KbdHiddenKeyMaginifier;
                _kbdHiddenKeyPerformanceMode = kbdMapAgent.KbdHiddenKeyPerformanceMode;
                _kbdHiddenKeyPrivacyFilter = kbdMapAgent.KbdHiddenKeyPrivacyFilter;
            }
        }



        /// <summary>
        /// The flags gate features on top of the version bits, so a feature is on only if both
        /// agree. When bTopRow is false, the three top-row fields are left untouched.
        /// </summary>
        private void GetAllFeatureCapabilities(uint kbdVersion, bool bTopRow = true, bool bHiddenFn = true, bool bUDK = true, bool bFnAndCtrl = true)
        {
            try
            {
                FnStateAgent fnStateAgent = new FnStateAgent();
                // Top Row: sticky, lock, primary fn
                var kbdTopRow = (kbdVersion & KBDVERSION_CS16) != 0;
                // Examples: 0x1600 gives top row true and retro false; 0 gives top row false and
                // retro true. For 0, hidden Fn ends up false while user-defined key and Fn/Ctrl
                // swap stay enabled.
                var kbdRetro = kbdVersion == KBDVERSION_RETRO;
                // Retro keyboards count as CS16 for the user-defined key and Fn/Ctrl swap, but not
                // for hidden Fn, which needs the top-row bits.
                var kbdCS16 = kbdTopRow | kbdRetro;

                if (bTopRow)
                {
                    // A retro keyboard gets all three top-row capabilities cleared without
                    // FnStateAgent being asked.
                    if (!kbdRetro)
                    {
                        fnStateAgent.GetFnCapability();
                        _primaryFunctionCapabilty = fnStateAgent.FnPrimaryFunctionCapability;
                        _fnStickKeyCapability = fnStateAgent.FnStickKeyCapability;
                        _fnLockCapability = fnStateAgent.FnLockCapability;
                    }
                    else
                    {
                        _primaryFunctionCapabilty = false;
                        _fnStickKeyCapability = false;
                        _fnLockCapability = false;
                    }
                }

                // Hidden Fn, doesn't appear in the UI
                _fnHiddenKeyCapability = bHiddenFn && kbdTopRow;

                // UDK
                _userDefinedKeyCapability = bUDK && kbdCS16;

                // Link Ctrl & Fn Key
                _fnCtrlSwapCapability = bFnAndCtrl && kbdCS16;

                // The hidden-key flags depend on hidden Fn, so the keyboard map is read only in
                // that case.
                if (_fnHiddenKeyCapability)
                {
                    GetKBDMapCapabilities();
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
