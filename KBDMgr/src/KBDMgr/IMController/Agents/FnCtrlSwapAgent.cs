using Evritra.Modern.Contracts.KBDManager;

namespace KBDMgr.IMController.Agents
{
    /// <summary>
    /// An agent class handling the Fn - Ctrl key swapping
    /// </summary>
    class FnCtrlSwapAgent
    {
        /// <summary>
        /// Constucts object for FnCtrlSwapAgent
        /// </summary>
        public FnCtrlSwapAgent()
        {

        }
        /// <summary>
        /// A method to get fn key location state i.e. fn left of control key
        /// </summary>
        /// <param name="location">Reference to boolean variable holding value</param>
        /// <returns>If successful returns true else false.</returns>
        public bool GetFnKeyLocation(ref bool location)
        {
            // location changes only on success; otherwise it keeps the caller's value.
            bool bValue = false;
            BaseUtilityAgent baseAgent = new BaseUtilityAgent();
            bool bLocation = false;
            if (baseAgent.GetFnKeyLocation(ref bLocation) == true)
            {
                location = bLocation;
                bValue = true;
            }
            return bValue;
        }

        /// <summary>
        /// A method to set fn key location state i.e. enable or disable FN - CTRL key swapping
        /// </summary>
        /// <param name="location">Reference to bool holding state</param>
        /// <param name="reboot">Reference to bool holding IM reboot state</param>
        /// <returns>If successful returns true else false.</returns>
        public bool SetFnKeyLocation(ref bool location, ref bool reboot)
        {
            bool bValue = false;
            BaseUtilityAgent baseAgent = new BaseUtilityAgent();
            bool bReboot = false;
            // location is passed by ref but only read, never written back.
            if (baseAgent.SetFnKeyLocation(location, ref bReboot))
            {
                // reboot is copied out only on success, so on failure the caller's value is left
                // untouched.
                reboot = bReboot;
                bValue = true;
            }
            return bValue;
        }
    }
}
