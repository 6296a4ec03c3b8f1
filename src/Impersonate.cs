using System;
using System.Security.Principal;
using System.Runtime.InteropServices;

namespace EldaTec
{
	// This is added to mimic the Win32 SECURITY_IMPERSONATION_LEVEL enumeration.
	public enum SECURITY_IMPERSONATION_LEVEL
	{
		SecurityAnonymous, 
		SecurityIdentification, 
		SecurityImpersonation, 
		SecurityDelegation
	} 
	/// <summary>
	/// Holds fixed logon settings and switches the calling thread to that account between Logon and
	/// Logoff.
	/// </summary>
	internal class Impersonate
	{
		const string userName = "<username>";
		static readonly string password = ConfigData.strImpersonateKey;
		const string domainName = "EXAMPLEDOMAIN";

		// Obtains user token
		[DllImport("advapi32.dll", SetLastError=true)]
		public static extern bool LogonUser(string pszUsername, string pszDomain, string pszPassword, 
			int dwLogonType, int dwLogonProvider, ref IntPtr phToken);

		// Closes open handles returned by LogonUser
		[DllImport("kernel32.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto)]
		public extern static bool CloseHandle(IntPtr handle);

		// Creates duplicate token handle
		[DllImport("advapi32.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto, SetLastError=true)]
		public extern static bool DuplicateToken(IntPtr ExistingTokenHandle, int 
			SECURITY_IMPERSONATION_LEVEL, ref IntPtr DuplicateTokenHandle);

		/// <summary>
		/// Stays null until a logon succeeds; when LogonUser or DuplicateToken fails, Logon throws
		/// with the error code.
		/// </summary>
		WindowsImpersonationContext newUser = null;

		/// <summary>
		/// Callers should pair this with Logoff, ideally in a finally block, so the thread does not
		/// keep the impersonated identity.
		/// </summary>
		public  void Logon()
		{
			string strErrMsg = null;
			try
			{
				newUser = ImpersonateUser(userName, domainName, password);
			} 
			catch(Exception e)
			{
				strErrMsg = e.Message + strErrMsg;
				throw new Exception(strErrMsg);
			}
		}

		/// <summary>
		/// Reverts the thread to its previous identity. Clearing the field makes a second call do
		/// nothing.
		/// </summary>
		public void Logoff()
		{
			if (newUser != null)
			{
				newUser.Undo();
				newUser = null;
			}
		}

		// The actual code that does user impersonation
		WindowsImpersonationContext ImpersonateUser(String sUsername, String sDomain, 
			String sPassword)
		{
			String strErrMsg = null;
			IntPtr tokenHandle = new IntPtr(0);
			IntPtr dupeTokenHandle = new IntPtr(0);
			// Initialize tokens
			tokenHandle = IntPtr.Zero;
			dupeTokenHandle = IntPtr.Zero;

			// Call LogonUser to obtain a handle to an access token.
			// 2 = LOGON32_LOGON_INTERACTIVE
			// 0 = LOGOn32_PROVIDER_DEFAULT
			if( sDomain == null || sDomain == "")
				sDomain = System.Environment.MachineName;
			// Both handles are closed in finally on every path, including after the identity is
			// built, since WindowsIdentity keeps its own copy of the token.
			try
			{
				bool returnValue = LogonUser(sUsername, sDomain, sPassword, 
					2, 0, ref tokenHandle);


				strErrMsg = null;

				int ret;
				// A failed logon throws, so Logon fails instead of going on under the old identity.
				if(returnValue == false)
				{
					ret = Marshal.GetLastWin32Error();
					strErrMsg = "LogonUser() failed with error code: " + ret + "\r\n";
					throw new Exception(strErrMsg);
				}

				strErrMsg = strErrMsg + "Before impersonation: " + WindowsIdentity.GetCurrent().Name + "\r\n";

				// Call DuplicateToken to create a new token.
				bool retVal = DuplicateToken(tokenHandle, (int)SECURITY_IMPERSONATION_LEVEL.SecurityImpersonation, ref dupeTokenHandle);

				if(retVal == false)
				{
					ret = Marshal.GetLastWin32Error();
					CloseHandle(tokenHandle);
					tokenHandle = IntPtr.Zero;
					strErrMsg = strErrMsg + "DuplicateToken() failed with error code: " + ret + "\r\n";

					throw new Exception(strErrMsg);
				}

				// The token that is passed to the following constructor must 
				// be a primary token in order to use it for impersonation.

				WindowsIdentity newId = new WindowsIdentity(dupeTokenHandle);

				// Call Impersonate.
				WindowsImpersonationContext impersonatedNewUser = newId.Impersonate();

				// Check the identity.
				strErrMsg = strErrMsg + "After impersonation: " + WindowsIdentity.GetCurrent().Name + "\r\n";

				return impersonatedNewUser;
			} 
			catch(Exception e)
			{
				throw e;
			}
			finally
			{
				if (tokenHandle!=IntPtr.Zero)
					CloseHandle(tokenHandle);
				if (dupeTokenHandle!=IntPtr.Zero)
					CloseHandle(dupeTokenHandle);
			}
		}
	}
}
