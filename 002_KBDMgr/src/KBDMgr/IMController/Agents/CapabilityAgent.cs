using Evritra.Modern.Contracts.KBDManager;
using System;

namespace KBDMgr.IMController.Agents
{
    /// <summary>
    /// A class which cares of all capabilities
    /// </summary>
    class CapabilityAgent
    {
        /// <summary>
        /// A constructor for the class
        /// </summary>
        public CapabilityAgent()
        {
        }

        /// <summary>
        /// Method to construct Capability object 
        /// </summary>
        /// <returns>It returns object of type capability</returns>
        public CapabilityResponse GetCapability(ref FnStateAgent fnStateAgent, ref KeyboardMapAgent kbdMapAgent)
        {
            //Construct capability object and return it back to the caller
            CapabilityResponse capabilityResponse = new CapabilityResponse();
            // On any exception the response is returned with no list assigned, so callers must
            // handle a missing List.
            try
            {
                CapabilityList list = new CapabilityList();
                KbdCapabilityAgent kbdCapabilityAgent = new KbdCapabilityAgent();
                // Must run before the capability values below are read, because they come from the
                // state this call fills in.
                kbdCapabilityAgent.GetCapability();

                Capability cap1 = new Capability();
                cap1.key = KBDManagerContractConstants.Get.PrimaryFunction;
                // Convert.ToString of a bool gives "True" or "False", which is the string format
                // every capability value uses.
                cap1.value = Convert.ToString(kbdCapabilityAgent.PrimaryFunction);

                Capability cap2 = new Capability();
                cap2.key = KBDManagerContractConstants.Get.FnStickKey;
                cap2.value = Convert.ToString(kbdCapabilityAgent.FnSticky);

                Capability cap3 = new Capability();
                cap3.key = KBDManagerContractConstants.Get.FnLock;
                cap3.value = Convert.ToString(kbdCapabilityAgent.FnLock);

                Capability cap4 = new Capability();
                cap4.key = KBDManagerContractConstants.Get.UserDefinedKey;
                cap4.value = Convert.ToString(kbdCapabilityAgent.UserDefinedKey);

                Capability cap5 = new Capability();
                cap5.key = KBDManagerContractConstants.Get.KeyboardMap;
                // The KeyboardMap key carries the FnHiddenKey value.
                cap5.value = Convert.ToString(kbdCapabilityAgent.FnHiddenKey);

                Capability cap6 = new Capability();
                cap6.key = KBDManagerContractConstants.Get.FnCtrlSwap;
                cap6.value = Convert.ToString(kbdCapabilityAgent.FnCtrlSwap);

                Capability cap7 = new Capability();
                cap7.key = KBDManagerContractConstants.Get.KbdHiddenKeyBackLight;
                cap7.value = Convert.ToString(kbdCapabilityAgent.KbdHiddenKeyBackLight);

                Capability cap8 = new Capability();
                cap8.key = KBDManagerContractConstants.Get.KbdHiddenKeyMagnifier;
                cap8.value = Convert.ToString(kbdCapabilityAgent.KbdHiddenKeyMagnifier);

                Capability cap9 = new Capability();
                cap9.key = KBDManagerContractConstants.Get.KbdHiddenKeyPrivacyFilter;
                cap9.value = Convert.ToString(kbdCapabilityAgent.KbdHiddenKeyPrivacyFilter);

                Capability cap10 = new Capability();
                cap10.key = KBDManagerContractConstants.Get.KbdHiddenKeyPerformanceMode;
                cap10.value = Convert.ToString(kbdCapabilityAgent.KbdHiddenKeyPerformanceMode);

                // Items are added in this order on purpose: the four hidden key entries first,
                // then primary function, sticky, Fn lock, user defined key, keyboard map and
                // Fn/Ctrl swap; consumers that read by position depend on it.
                list.Items.Add(cap7);
                list.Items.Add(cap8);
                list.Items.Add(cap9);
                list.Items.Add(cap10);
                list.Items.Add(cap1);
                list.Items.Add(cap2);
                list.Items.Add(cap3);
                list.Items.Add(cap4);
                list.Items.Add(cap5);
                list.Items.Add(cap6);
                capabilityResponse.List = list;
            }
            catch (Exception)
            {
            }
            return capabilityResponse;
        }
        /// <summary>
        /// A method to fill the hidden key capabilities of the keyboard map
        /// </summary>
        /// <param name="list">A reference to the capability list to fill</param>
        /// <param name="kbdMapAgent">A reference to the keyboard map agent</param>
        /// <returns>If succeeds then returns true else false</returns>
        private bool FillKBDMapCapbilities(ref CapabilityList list, ref KeyboardMapAgent kbdMapAgent)
        {
            // If layout options cannot be read, no entries are added and false is returned, so the
            // list is either fully extended or left as it was.
            bool bResult = false;
            try
            {
                //Fill Hidden key capabilities only if machine is non - hiddenKeyless
                if (kbdMapAgent.GetKBDLayoutOptions())
                {
                    Capability capHiddenKeyBackLight = new Capability();
                    capHiddenKeyBackLight.key = KBDManagerContractConstants.Get.KbdHiddenKeyBackLight;
                    capHiddenKeyBackLight.value = Convert.ToString(kbdMapAgent.KbdHiddenKeyBackLight);

                    Capability capHiddenKeyMagnifier = new Capability();
                    capHiddenKeyMagnifier.key = KBDManagerContractConstants.Get.KbdHiddenKeyMagnifier;
                    capHiddenKeyMagnifier.value = Convert.ToString(kbdMapAgent.KbdHiddenKeyMaginifier);

                    Capability capHiddenKeyPrivacyFilter = new Capability();
                    capHiddenKeyPrivacyFilter.key = KBDManagerContractConstants.Get.KbdHiddenKeyPrivacyFilter;
                    capHiddenKeyPrivacyFilter.value = Convert.ToString(kbdMapAgent.KbdHiddenKeyPrivacyFilter);

                    Capability capHiddenKeyPerformanceMode = new Capability();
                    capHiddenKeyPerformanceMode.key = KBDManagerContractConstants.Get.KbdHiddenKeyPerformanceMode;
                    capHiddenKeyPerformanceMode.value = Convert.ToString(kbdMapAgent.KbdHiddenKeyPerformanceMode);
                    // These four entries use the same keys as the hidden key entries added in
                    // GetCapability, so adding both would give duplicate keys.
                    list.Items.Add(capHiddenKeyBackLight);
                    list.Items.Add(capHiddenKeyMagnifier);
                    list.Items.Add(capHiddenKeyPrivacyFilter);
                    list.Items.Add(capHiddenKeyPerformanceMode);

                    bResult = true;
                }

            }
            catch (Exception)
            {
                bResult = false;
            }
            return bResult;
        }

        //A method to get Fn state capabilty from native layer
        private bool GetFunctionCapability()
        {
            bool bResult = false;
            // bResult holds the capability written by the native layer; it is forced to false when
            // the call does not return SUCCESS.
            if (BaseUtilityAPI.GetFunctionCapability(ref bResult) != BaseUtilErrorCode.SUCCESS)
            {
                return bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// A method to know if the keyboard type is CS16 or Retro
        /// </summary>
        /// <param name="type">A refence to keyboard type enum.</param>
        /// <returns>If succeeds then returns true else false</returns>
        private bool GetKeyboardType(ref KeyboardType type)
        {
            // bResult is never set to true, so this returns false even when type is filled in;
            // type changes only when the lookup succeeds.
            bool bResult = false;
            try
            {
                KeyboardType kbdType = KeyboardType.Other;
                BaseUtilityAgent baseUtilityAgent = new BaseUtilityAgent();
                if (baseUtilityAgent.GetKeyboardType(out kbdType) == true)
                {
                    type = kbdType;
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
