/*
 * Turns the first command-line argument into a KBDMgrView that tells the main window which tab to
 * open first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace KBDMgr
{
    public class KBDMgrCmdLineParser
    {
        private KBDMgrView _view;
        private readonly string FnKeyHiddenFnCmdSwitch = @"/H";
        private readonly string UserDefinedKeyCmdSwitch = @"/U";
        private readonly string KbdTopRowCmdSwitch = @"/T";
        private readonly string FnKeyAndCtrlKeySwap = @"/S";
        public KBDMgrCmdLineParser()
        {
            _view = KBDMgrView.None;
        }

        public bool Parse(List<string> args)
        {

            bool validCmdSwitches = true;
            if (args.Count < 1)
            {
                return false;
            }
            // Only args[0] is examined, and ToUpper makes the match case-insensitive, so "/t"
            // selects KbdTopRow. An unrecognized switch leaves View at None but still returns
            // true. An empty list returns false and leaves View unchanged.
            String cmdSwitch = args[0].ToUpper();
            if (cmdSwitch.Equals(FnKeyHiddenFnCmdSwitch))
            {
                _view = KBDMgrView.FnKeyHiddenFn;
            }
            else if (cmdSwitch.Equals(UserDefinedKeyCmdSwitch))
            {
                _view = KBDMgrView.UserDefinedKey;
            }
            else if (cmdSwitch.Equals(KbdTopRowCmdSwitch))
            {
                _view = KBDMgrView.KbdTopRow;
            }
            else if (cmdSwitch.Equals(FnKeyAndCtrlKeySwap))
            {
                _view = KBDMgrView.FnKeyAndCtrlKeySwap;
            }
            return validCmdSwitches;
        }

        public KBDMgrView View
        {
            get { return _view; }
            set { _view = value; }
        }
    }
}
