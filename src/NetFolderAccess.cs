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
        const string pass = "YOUR_PASSWORD";
        const string domainName = null;
        const int LOGON32_PROVIDER_DEFAULT = 0;
        const int LOGON32_LOGON_INTERACTIVE = 2;


        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool LogonUser(String lpszUsername,
            String lpszDomain, String lpszPassword,
            int dwLogonType, int dwLogonProvider,
            ref IntPtr phToken);

        public void Logon()
        {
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

        }

        public void Logoff()
        {
            if (impersonatedUser != null)
            {
                impersonatedUser.Undo();
                impersonatedUser = null;
            }
        }

    }
}
