/*
 * Builds the keyboard capability response. GetCapability creates a KbdCapabilityAgent and runs its
 * query. It then turns ten of that agent's properties into key/value Capability entries, each with
 * a contract key and a string value, and collects them in one CapabilityList on a
 * CapabilityResponse. GetCapability catches every exception instead of passing it on. The private
 * helpers read from the native layer through a KeyboardMapAgent, BaseUtilityAPI or
 * BaseUtilityAgent: one appends the four hidden-key entries to an existing list, one reads the Fn
 * state capability flag, and one maps the keyboard version to a KeyboardType.
 */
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
            // Any exception in this block is swallowed. Because List is assigned only at the end,
            // the caller then gets the response without the list built here.
            try
            {
                CapabilityList list = new CapabilityList();
                KbdCapabilityAgent kbdCapabilityAgent = new KbdCapabilityAgent();
                // The query runs before any property read below, so every entry takes the value
                // its property holds after the query.
                kbdCapabilityAgent.GetCapability();

                Capability capPrimaryFunction = new Capability();
                capPrimaryFunction.key = KBDManagerContractConstants.Get.PrimaryFunction;
                capPrimaryFunction.value = Convert.ToString(kbdCapabilityAgent.PrimaryFunction);

                Capability capFnStickKey = new Capability();
                capFnStickKey.key = KBDManagerContractConstants.Get.FnStickKey;
                capFnStickKey.value = Convert.ToString(kbdCapabilityAgent.FnSticky);

                Capability capFnLock = new Capability();
                capFnLock.key = KBDManagerContractConstants.Get.FnLock;
                capFnLock.value = Convert.ToString(kbdCapabilityAgent.FnLock);

                Capability capUserDefinedKey = new Capability();
                capUserDefinedKey.key = KBDManagerContractConstants.Get.UserDefinedKey;
                capUserDefinedKey.value = Convert.ToString(kbdCapabilityAgent.UserDefinedKey);

                Capability capKeyboardMap = new Capability();
                capKeyboardMap.key = KBDManagerContractConstants.Get.KeyboardMap;
                // The KeyboardMap entry takes its value from the FnHiddenKey property; no property
                // under the map's own name is read here.
                capKeyboardMap.value = Convert.ToString(kbdCapabilityAgent.FnHiddenKey);

                Capability capFnCtrlSwap = new Capability();
                capFnCtrlSwap.key = KBDManagerContractConstants.Get.FnCtrlSwap;
                capFnCtrlSwap.value = Convert.ToString(kbdCapabilityAgent.FnCtrlSwap);

                Capability capHiddenKeyBackLight = new Capability();
                capHiddenKeyBackLight.key = KBDManagerContractConstants.Get.KbdHiddenKeyBackLight;
                capHiddenKeyBackLight.value = Convert.ToString(kbdCapabilityAgent.KbdHiddenKeyBackLight);

                Capability capHiddenKeyMagnifier = new Capability();
                capHiddenKeyMagnifier.key = KBDManagerContractConstants.Get.KbdHiddenKeyMagnifier;
                capHiddenKeyMagnifier.value = Convert.ToString(kbdCapabilityAgent.KbdHiddenKeyMagnifier);

                Capability capHiddenKeyPrivacyFilter = new Capability();
                capHiddenKeyPrivacyFilter.key = KBDManagerContractConstants.Get.KbdHiddenKeyPrivacyFilter;
                capHiddenKeyPrivacyFilter.value = Convert.ToString(kbdCapabilityAgent.KbdHiddenKeyPrivacyFilter);

                Capability capHiddenKeyPerformanceMode = new Capability();
                capHiddenKeyPerformanceMode.key = KBDManagerContractConstants.Get.KbdHiddenKeyPerformanceMode;
                capHiddenKeyPerformanceMode.value = Convert.ToString(kbdCapabilityAgent.KbdHiddenKeyPerformanceMode);

                // Items go in a different order from the one they were built in: the four
                // hidden-key entries first, then primary function, sticky, Fn lock, user-defined
                // key, keyboard map and Fn-Ctrl swap. Anything reading by position sees this
                // order.
                list.Items.Add(capHiddenKeyBackLight);
                list.Items.Add(capHiddenKeyMagnifier);
                list.Items.Add(capHiddenKeyPrivacyFilter);
                list.Items.Add(capHiddenKeyPerformanceMode);
                list.Items.Add(capPrimaryFunction);
                list.Items.Add(capFnStickKey);
                list.Items.Add(capFnLock);
                list.Items.Add(capUserDefinedKey);
                list.Items.Add(capKeyboardMap);
                list.Items.Add(capFnCtrlSwap);
                // Reached only when all ten adds succeeded.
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
            // Stays false, with no entry added, when the layout options query fails or anything
            // throws.
            bool bResult = false;
            try
            {
                //Fill Hidden key capabilities only if machine is non - hiddenKeyless
                if (kbdMapAgent.GetKBDLayoutOptions())
                {
                    // GetKBDLayoutOptions has just set the four KbdHiddenKey properties from bits
                    // 1, 2, 4 and 8 of the options. For options 0x5, the values for backlight,
                    // magnifier, privacy filter and performance mode become "True", "False",
                    // "True" and "False".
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
                    // Entries are appended, so whatever the caller's list already holds is kept.
                    // The four are added in the same order GetCapability uses.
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
            // The native call writes the capability flag into bResult. A non-success code returns
            // false whatever was written, so true means both that the call succeeded and that the
            // flag is set.
            if (BaseUtilityAPI.GetFunctionCapability(ref bResult) != BaseUtilErrorCode.SUCCESS)
            {
                return false;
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
            bool bResult = false;
            try
            {
                KeyboardType kbdType = KeyboardType.Other;
                BaseUtilityAgent baseUtilityAgent = new BaseUtilityAgent();
                // BaseUtilityAgent maps version 0x1600 to CS16, 0 to Retro and anything else to
                // Other. It reports true even when the version query fails, so type can be
                // overwritten with Other; type is left unchanged only when that call throws
                // internally.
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
