/*
 * Switches the current thread to a fixed Windows account, with its password taken from
 * configuration, so that later file access runs under that account, and switches back afterwards.
 * Logon and Logoff work as a pair: Logon starts impersonation and keeps the context in a field,
 * and Logoff undoes it.
 */
using System;
using System.Security.Principal;
using System.Runtime.InteropServices;

namespace EldaTec
{
    class NetFolderAccess
    {
        IntPtr tokenHandle = new IntPtr(0);
        WindowsImpersonationContext impersonatedUser = null;

        const string userName = "ImgAdmin";
        static readonly string pass = ConfigData.strNetFolderKey;
        const string domainName = null;
        const int LOGON32_PROVIDER_DEFAULT = 0;
        const int LOGON32_LOGON_INTERACTIVE = 2;


        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool LogonUser(String lpszUsername,
            String lpszDomain, String lpszPassword,
            int dwLogonType, int dwLogonProvider,
            ref IntPtr phToken);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public extern static bool CloseHandle(IntPtr handle);

        public void Logon()
        {
            // Uses an interactive logon with the default provider; a false result throws before
            // any impersonation starts.
            bool returnValue = LogonUser(userName, domainName, pass,
                LOGON32_LOGON_INTERACTIVE, LOGON32_PROVIDER_DEFAULT,
                ref tokenHandle);
            if (false == returnValue)
            {
                throw new System.Exception("Logon failed.");
            }

            try
            {
                WindowsIdentity newId = new WindowsIdentity(tokenHandle);
                impersonatedUser = newId.Impersonate();
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // the identity keeps its own copy of the token
                CloseHandle(tokenHandle);
                tokenHandle = IntPtr.Zero;
            }

        }

        public void Logoff()
        {
            // Does nothing when no impersonation is active, so a second call has no effect.
            if (impersonatedUser != null)
            {
                impersonatedUser.Undo();
                impersonatedUser = null;
            }
        }

    }
}
