/*
 * Holds shared values: an FnLock event name and two system-change timeout numbers.
 */
namespace KBDMgr.IMController
{
    public class Constants
    {
        public static readonly string EventNameFnLock = "FnLock_38B75D20-C133-4368-8860-51AD2F0F9C69";
        public static readonly int SystemChangeTimeOut = 30;
        public static readonly int SystemChangeWaitEventTimeOut = 60 * 1000;
    };
}
