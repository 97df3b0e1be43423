using Evritra.Modern.Contracts.KBDManager;

namespace KBDMgr.IMController.Agents
{
    /// <summary>
    /// An agent class handling Fn sate which holds primaryFunction state, Fn sticky sate and FnLock state
    /// </summary>
    class FnStateAgent
    {
        //Fn state bit feature
        private const uint FNSTATE_PRIMARY_F1F12KEYS = 0x100;
        /// <summary>
        /// 0x100 sets primary F1–F12, 0x10 sets sticky Fn and 0x01 sets Fn lock, for example a
        /// state of 0x111 has all three enabled.
        /// </summary>
        private const uint FNSTATE_STICKY_ENABLED = 0x10;
        private const uint FNSTATE_FNLK_ON = 0x01;

        //Fn bits for capability
        private const uint FNSTATECAPABILITY_FNLK = 0x10000;
        /// <summary>
        /// The capability bits sit higher in the same state word: for example 0x1110000 means all
        /// three features are supported.
        /// </summary>
        private const uint FNSTATECAPABILITY_STICKY = 0x100000;
        private const uint FNSTATECAPABILITY_PRIMARY = 0x1000000;

        //Fn members
        private bool _primaryFunction;
        private bool _fnStickKey;
        private bool _fnLock;
        private bool _primaryFunctionCapabilty;
        private bool _fnStickKeyCapability;
        private bool _fnLockCapability;

        /// <summary>
        /// A constructor for the class Fn state agent
        /// Note: Default values are to be taken from HID
        /// </summary>
        public FnStateAgent()
        {
            _primaryFunction = false;
            _fnStickKey = false;
            _fnLock = false;
            _primaryFunctionCapabilty = false;
            _fnStickKeyCapability = false;
            _fnLockCapability = false;
        }

        /// <summary>
        /// A method to get function state from server HID value native layer api
        /// </summary>
        /// <returns>If successful returns true else false.</returns>
        public bool GetFnState()
        {
            BaseUtilityAgent baseAgent = new BaseUtilityAgent();
            // If the native read fails, the existing property values are kept and false is
            // returned.
            uint state = 0xFFFFFFFF;
            bool bResult = false;
            if (baseAgent.GetFunctionState(ref state))
            {
                //Primary function state
                FnPrimaryFunction = (state & FNSTATE_PRIMARY_F1F12KEYS) > 0;

                FnStickKey = (state & FNSTATE_STICKY_ENABLED) > 0;

                FnLock = (state & FNSTATE_FNLK_ON) > 0;

                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// Makes its own native read, separate from GetFnState; calling both queries the hardware
        /// twice.
        /// </summary>
        public bool GetFnCapability()
        {
            BaseUtilityAgent baseAgent = new BaseUtilityAgent();
            uint state = 0xFFFFFFFF;
            bool bResult = false;
            if (baseAgent.GetFunctionState(ref state))
            {
                //Primary function, sticky and Fn lock capabilities
                FnPrimaryFunctionCapability = (state & FNSTATECAPABILITY_PRIMARY) > 0;
                FnStickKeyCapability = (state & FNSTATECAPABILITY_STICKY) > 0;
                FnLockCapability = (state & FNSTATECAPABILITY_FNLK) > 0;
                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// A method to restart the machine
        /// </summary>
        /// <returns>It returns true if successful else false</returns>
        public bool RestartMachine()
        {
            BaseUtilityAgent baseAgent = new BaseUtilityAgent();
            return baseAgent.RestartMachine();
        }

        //Class members
        public bool FnPrimaryFunctionCapability
        {
            get
            {
                return _primaryFunctionCapabilty;
            }
            set
            {
                _primaryFunctionCapabilty = value;
            }
        }
        public bool FnStickKeyCapability
        {
            get
            {
                return _fnStickKeyCapability;
            }
            set
            {
                _fnStickKeyCapability = value;
            }
        }
        public bool FnLock
        {
            get
            {
                return _fnLock;
            }
            set
            {
                _fnLock = value;
            }
        }
        public bool FnPrimaryFunction
        {
            get
            {
                return _primaryFunction;
            }
            set
            {
                _primaryFunction = value;
            }
        }
        public bool FnStickKey
        {
            get
            {
                return _fnStickKey;
            }
            set
            {
                _fnStickKey = value;
            }
        }
        public bool FnLockCapability
        {
            get
            {
                return _fnLockCapability;
            }
            set
            {
                _fnLockCapability = value;
            }
        }
    }
}
