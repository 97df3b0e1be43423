using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;

namespace KBDMgr.IMController.Agents
{
    /// <summary>
    /// a public class to handle information for non-trusted software.
    /// </summary>
    public class SecurityInfo
    {
        /// <summary>
        /// Which of the other two fields is meaningful depends on this type: SignatureName for
        /// DigitalSignature, SHA256HashValue for Others.
        /// </summary>
        private SecurtityType _type;
        private string _signatureName;
        private Byte[] _SHA256HashValue;

        /// <summary>
        /// get or set the value to indicate the file is trusted by which type
        /// </summary>
        public SecurtityType Type
        {
            get { return _type; }
            set { _type = value; }
        }
        /// <summary>
        /// get or set the signature common name for a signed file.
        /// </summary>
        public string SignatureName
        {
            get { return _signatureName; }
            set { _signatureName = value; }
        }

        /// <summary>
        /// get or set the sha256 hash value of a non-trusted file.
        /// </summary>
        public Byte[] SHA256HashValue
        {
            get { return _SHA256HashValue; }
            set { _SHA256HashValue = value; }
        }
    }

    /// <summary>
    /// an agent class provide interface for File Security information.
    /// </summary>
    internal class FileSecurityAgent
    {
        /// <summary>
        /// Compared as a substring of the file owner's account name.
        /// </summary>
        private readonly string TrustedInstaller = "NT SERVICE\\TrustedInstaller";
        private readonly string ValidationTypeKey = "ValidationType";
        private readonly string SignatureNameKey = "SignatureName";
        private readonly string Sha256Key = "SHA256";

        /// <summary>
        /// A method to Get securtiy information from an executable file which is identified by a sha256 hash value or digit certificate.
        /// </summary>
        /// <param name="filePath">A string containing executable file path</param>
        /// <param name="securityInfo">A reference to the Security information structure to fill</param>
        /// <returns>If successful returns true else false.</returns>
        public bool GetSecurityInfoFromFile(string filePath, ref SecurityInfo securityInfo)
        {
            // Checks run in order of preference: signature first, then TrustedInstaller ownership,
            // and only then the file hash. An unreadable file makes the owner or hash step throw,
            // which returns false.
            bool bResult = true;
            try
            {
                string signName = String.Empty;
                if (IsDigitalSignatureAvailable(filePath, ref signName))
                {
                    securityInfo.Type = SecurtityType.DigitalSignature;
                    securityInfo.SignatureName = signName;
                }
                else if (IsTrustedInstallerAvailable(filePath))
                {
                    securityInfo.Type = SecurtityType.TrustedInstaller;
                }
                else
                {
                    securityInfo.Type = SecurtityType.Others;
                    // Hashing reads the whole file; for large files this is the slowest branch.
                    securityInfo.SHA256HashValue = GetSHA256Hash(filePath);
                }
            }
            catch (System.Exception)
            {
                bResult = false;
            }
            return bResult;

        }

        /// <summary>
        /// A method to write security infomation for a non-trusted file into spec registry.
        /// </summary>
        /// <param name="key"> A RegistryKey inede security folder to hold information for the non-trusted file</param>
        /// <param name="securityInfo">the Security information structue</param>
        public bool WriteSecurityInfoToRegistry(ref RegistryKey key, SecurityInfo securityInfo)
        {
            bool bResult = true;

            // A null key is skipped but still returns true, so callers cannot detect that nothing
            // was written.
            if (key != null)
            {
                // Stored as a DWORD from the enum value, so renumbering SecurtityType would change
                // what existing registry entries mean.
                key.SetValue(ValidationTypeKey, (int)securityInfo.Type);
                if (securityInfo.Type == SecurtityType.DigitalSignature)
                {
                    key.SetValue(SignatureNameKey, securityInfo.SignatureName);
                }
                else if (securityInfo.Type == SecurtityType.Others)
                {
                    // A byte array is stored as REG_BINARY.
                    key.SetValue(Sha256Key, securityInfo.SHA256HashValue);
                }
            }

            return bResult;
        }

        //a method to check whether the file is trusted by its digital signature or not. If yes retrieve the signature common name
        private bool IsDigitalSignatureAvailable(string filePath, ref string commonName)
        {
            bool bResult = false;
            char[] partDelimiters = new char[] { ',' };
            char[] nameValueDelimiters = new char[] { '=' };
            try
            {
                // CreateFromSignedFile only reads the embedded certificate, so the signature is
                // first verified: a file altered after signing, or signed with an untrusted or
                // self-made certificate, counts as unsigned.
                if (!IsSignatureVerified(filePath))
                {
                    return false;
                }
                // CreateFromSignedFile throws for unsigned files, and that exception becomes a
                // false result. Splitting on ',' breaks a quoted name that contains a comma.
                string[] subjectParts = X509Certificate.CreateFromSignedFile(filePath).Subject.Split(partDelimiters);
                foreach (string subjectPart in subjectParts)
                {
                    // Any part containing "CN=" matches; the first match found wins.
                    if (subjectPart.IndexOf("CN=") != -1)
                    {
                        string[] nameValue = subjectPart.Split(nameValueDelimiters);
                        if (nameValue.Length >= 2)
                        {
                            // Only the text between the first and second '=' is kept; for example
                            // "CN=A=B" yields "A".
                            commonName = nameValue[1];
                            bResult = true;
                            break;
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                bResult = false;
            }
            return bResult;
        }

        //a method to check whether the file is installed by super administrator or not
        private bool IsTrustedInstallerAvailable(string filePath)
        {
            // The owner is resolved to an account name, for example "NT SERVICE\TrustedInstaller";
            // exceptions are not caught here and reach the caller.
            if (System.IO.File.GetAccessControl(filePath).GetOwner(typeof(NTAccount)).ToString().IndexOf(TrustedInstaller) == -1)
            {
                return false;
            }
            return true;
        }

        //a method to caculate the SHA256 for a non-trusted file.
        private Byte[] GetSHA256Hash(string filePath)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                using (System.IO.FileStream fileStream = System.IO.File.OpenRead(filePath))
                {
                    // Returns 32 bytes. The stream and the hasher are both disposed before the
                    // result reaches the caller.
                    return sha256.ComputeHash(fileStream);
                }
            }
        }

        //a method to verify the file's embedded signature and its certificate chain with Windows
        private bool IsSignatureVerified(string filePath)
        {
            WinTrustData trustData = new WinTrustData();
            trustData.pFile = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WinTrustFileInfo)));
            try
            {
                Marshal.StructureToPtr(new WinTrustFileInfo() { pcwszFilePath = filePath }, trustData.pFile, false);
                // Zero means the signature matches the file and chains to a trusted root.
                return WinVerifyTrust(IntPtr.Zero, WinTrustActionGenericVerifyV2, trustData) == 0;
            }
            finally
            {
                Marshal.DestroyStructure(trustData.pFile, typeof(WinTrustFileInfo));
                Marshal.FreeCoTaskMem(trustData.pFile);
            }
        }

        //PInvoke declarations
        private static readonly Guid WinTrustActionGenericVerifyV2 = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class WinTrustFileInfo
        {
            public int cbStruct = Marshal.SizeOf(typeof(WinTrustFileInfo));
            public string pcwszFilePath;
            public IntPtr hFile = IntPtr.Zero;
            public IntPtr pgKnownSubject = IntPtr.Zero;
        }

        [StructLayout(LayoutKind.Sequential)]
        private class WinTrustData
        {
            public int cbStruct = Marshal.SizeOf(typeof(WinTrustData));
            public IntPtr pPolicyCallbackData = IntPtr.Zero;
            public IntPtr pSIPClientData = IntPtr.Zero;
            public int dwUIChoice = 2;          // WTD_UI_NONE
            public int fdwRevocationChecks = 0; // WTD_REVOKE_NONE
            public int dwUnionChoice = 1;       // WTD_CHOICE_FILE
            public IntPtr pFile;
            public int dwStateAction = 0;       // WTD_STATEACTION_IGNORE
            public IntPtr hWVTStateData = IntPtr.Zero;
            public IntPtr pwszURLReference = IntPtr.Zero;
            public int dwProvFlags = 0;
            public int dwUIContext = 0;
        }

        [DllImport("wintrust.dll", CharSet = CharSet.Unicode)]
        private static extern int WinVerifyTrust(IntPtr hwnd, [MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID, WinTrustData pWVTData);

    }
}
