/*
 * Builds SQL text by concatenation for an account lookup, a profile lookup, a track-and-trace
 * procedure call and an image path query. String arguments pass through Utilities.SqlEscape, which
 * doubles single quotes, and integer arguments are appended as decimal text. The methods only
 * return the text and leave running it to the caller.
 */
using System.Linq;
using System.Text;

namespace EldaTec
{
	class DbSql
	{
		public string GetUserObjectIdSql(string mAccountName, string mPassword)
		{
			StringBuilder strSql = new StringBuilder();
			strSql.Append("select userobjectid from WebServicesAccounts where accountID ='");
			strSql.Append(Utilities.SqlEscape(mAccountName));
			strSql.Append("' and  accountPWD='");
			strSql.Append(Utilities.SqlEscape(mPassword));
			strSql.Append("'");
			return strSql.ToString();
		}

		public string GetProfileIdSql(string mLogonName, int mServiceId)
		{
			StringBuilder strSql = new StringBuilder();
			strSql.Append("select object.profile_id from userObject as object, minovio_profileservice as service where object.u_logon_name='");
			strSql.Append(Utilities.SqlEscape(mLogonName));
			strSql.Append("' and service.service_id ='");
			strSql.Append(mServiceId);
			strSql.Append("' and service.profile_id = object.profile_id");
			return strSql.ToString();
		}

		public string GetSearchTNTSql(string mLogonName, string mProBillNumber)
		{
			StringBuilder strSql = new StringBuilder();
			strSql.Append("spcl_SearchTNT ");

			strSql.Append("'");
			strSql.Append(Utilities.SqlEscape(mLogonName));
			strSql.Append("', 'Quick', 'ProBill', '''*ALL''', ");

			strSql.Append("'''");
			// The number is escaped twice because it sits in a literal nested inside the
			// procedure's quoted argument: O'1 becomes O''''1, the outer level reads that as O''1
			// and the inner level as O'1.
			strSql.Append(Utilities.SqlEscape(Utilities.SqlEscape(mProBillNumber)));
			strSql.Append("''', ");

			// Twelve NULLs fill the positional arguments that come before the final 1.
			strSql.Append("NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, ");
			strSql.Append(1);
			return strSql.ToString();
		}

		public string GetIPPathSql(string mProBillNumber, int mDocTypeId)
		{
			StringBuilder strSql = new StringBuilder();
			strSql.Append("select A.IPPath from IMGPath as A, IMGFind as B where A.ippathkey = B.ippathkey");
			strSql.Append(" and B.Find01 = '");
			strSql.Append(Utilities.SqlEscape(mProBillNumber));
			// CabId is compared with the text '1 ' including its trailing space, and the document
			// type id is appended as a number inside quotes.
			strSql.Append("' and B.CabId = '1 ' and B.DTId= '");
			strSql.Append(mDocTypeId);
			strSql.Append("'");
			return strSql.ToString();
		}
	}
}
