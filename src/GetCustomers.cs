/*
 * Answers a customer-code request. It validates the requested output type, checks the user name
 * and password in the three-argument form only, runs a stored procedure for the user's customer
 * codes, and converts the table to the requested format. Every outcome, including exceptions,
 * comes back as a string from Comm.GetOkResult or Comm.GetErrResult rather than being thrown.
 */
using System;


namespace EldaTec
{
	public class GetCustomers
	{
		private string mName;
		private string mPswd;
		private string mType;
		public int iType;

		public GetCustomers() { }

		public string GetData(string mName, string mPswd, string mType)
		{
			this.mName = mName;
			this.mPswd = mPswd;
			this.mType = mType;

			string mCompanyId = "";
			string result = "OK";

			// OutType sets iType, which GetDataFromDB later passes to ExportTo, so it must run
			// before the query.
			result = TypeCheck.OutType(mType, out iType);
			if (result != "OK") return Comm.GetErrResult(result);

			result = TypeCheck.CheckUserPswd(mName, mPswd, out mCompanyId);
			if (result != "OK") return Comm.GetErrResult(result);

			result = GetDataFromDB();
			return result;
		}

		public string GetData(string mName, string mType)
		{
			this.mName = mName;
			this.mType = mType;

			string result = "OK";

			result = TypeCheck.OutType(mType, out iType);
			if (result != "OK") return Comm.GetErrResult(result);

			result = GetDataFromDB();
			return result;
		}

		private string GetDataFromDB()
		{
			string result = "OK";

			try
			{
				string connString = ConfigData.strConnDdb;
				// The user name is the fourth positional argument; the first three are sent as SQL
				// null.
				string spName = "spcl_getUserCustCodes null,null,null,'" + Utilities.SqlEscape(mName) + "'";
				string TableName = "Customers";
				MinovioExport.Export export = new MinovioExport.Export();

				System.Data.DataTable customerData = null;
				result = export.GetDataTable(connString, spName, TableName, ref customerData);
				// A failed query passes its own message through, a null table gives No Data., and
				// otherwise the table is exported; the export step has the same three outcomes.
				if (result == "OK" && customerData != null)
				{
					string strOutput = null;
					result = export.ExportTo(customerData, iType, ref strOutput);
					if (result == "OK" && strOutput != null) result = Comm.GetOkResult(strOutput);
					else if (result != "OK") result = Comm.GetErrResult(result);
					else result = Comm.GetErrResult("No Data.");
				}
				else if (result != "OK") result = Comm.GetErrResult(result);
				else result = Comm.GetErrResult("No Data.");

			}
			catch (Exception e)
			{
				result = Comm.GetErrResult(e.Message);
			}

			return result;
		}

	}
}
