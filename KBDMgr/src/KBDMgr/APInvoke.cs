/*
 * Declares the user32 functions and constants that the app uses to find another instance's window,
 * restore it and bring it to the front. It also registers two window message ids by name as soon
 * as the class is first used.
 */
using System;
using System.Resources;
using System.Runtime;
using System.Runtime.InteropServices;

namespace KBDMgr
{
    public class APInvoke
    {
        public const int HWND_BROADCAST = 0xffff;
        public const int SW_RESTORE = 9;

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr PostMessage(
          IntPtr hwnd,
          uint msg,
          IntPtr wParam,
          IntPtr lParam
          );

        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern uint RegisterWindowMessage(string strWndMsg);

        [DllImport("User32.dll")]
        public static extern Boolean SetForegroundWindow(IntPtr handle);

        [DllImport("User32.dll")]
        public static extern bool ShowWindow(IntPtr handle, int nCmdShow);

        [DllImport("User32.dll")]
        public static extern bool IsIconic(IntPtr handle);

        /// <summary>
        /// RegisterWindowMessage returns the same id in every process that registers the same
        /// string, so processes that share the name can recognize each other's messages.
        /// </summary>
        public static readonly uint WM_PERFMODESETTINGS_KEY = RegisterWindowMessage("WM_PERFMODESETTINGS_KEY");

        public static readonly uint WM_SMART_KEY_ADDAPP = RegisterWindowMessage("WM_SMART_KEY_ADDAPP");
    }
}
