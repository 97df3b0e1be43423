/*
 * Decides whether .NET Framework 4 is present by reading the Release value under the HKLM NDP v4
 * Full key. ReadRegistry reports success through its return value and passes the number out
 * through the ref parameter. Any exception is swallowed, which yields false and leaves the value
 * unchanged.
 */
using Microsoft.Win32;
using System;

namespace KBDMgr
{
    partial class Utillity
    {
        private static readonly string dotnetversionrelpath = @"Software\Microsoft\NET Framework Setup\NDP\v4\Full";
        private static readonly string dotnetversionrelname = @"Release";
        public static bool IsDotNetVersionInstalled()
        {
            bool Is_valid = false;

            int readvalue = 0;
            if (ReadRegistry(Registry.LocalMachine, dotnetversionrelpath, dotnetversionrelname, ref readvalue))
            {
                // Any nonzero Release counts as installed, and no minimum release number is
                // compared.
                if (readvalue != 0)
                {
                    Is_valid = true;
                }
            }
            return Is_valid;
        }

        public static bool ReadRegistry(RegistryKey regRootKey, string regPath, string regKeyString, ref int value)
        {
            bool read = false;
            RegistryKey regkey = null;

            try
            {
                regkey = regRootKey.OpenSubKey(regPath);
                if (regkey != null)
                {

                    var regRelValue = regkey.GetValue(regKeyString);
                    if (regRelValue != null)
                    {
                        // A non-numeric value makes Convert.ToInt32 throw. The catch then returns
                        // false.
                        value = Convert.ToInt32(regRelValue);
                        read = true;
                    }
                }
                regkey.Close();
            }
            catch (Exception)
            {
            }
            finally
            {
                // The finally block closes the key even when reading throws.
                if (regkey != null)
                    regkey.Close();
            }
            return read;
        }

    }
}
