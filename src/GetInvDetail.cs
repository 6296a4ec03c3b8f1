/*
 * Returns one invoice's detail for a bill number and company code in the requested output format.
 * GetData validates the format, looks up the caller's company id from the user name, loads a data
 * set from a stored procedure, and exports it. It then records the request in the activity log.
 * Errors are returned as result strings, not thrown.
 */
using System;

namespace EldaTec
{
	public class GetInvDetail
	{
		private string mName;
		private string mProBillNumber;
		private string mCompanyCod;
		private string mCompanyId;
		private string mType;
		public int iType;

		public GetInvDetail() { }

		public string GetData(string mName, string mProBillNumber, string mCompanyCod, string mType)
		{
			this.mName = mName;
			this.mProBillNumber = mProBillNumber;
			this.mCompanyCod = mCompanyCod;
			this.mType = mType;

			string result = "OK";

			result = TypeCheck.OutType(mType, out iType);
			if (result != "OK") return Comm.GetErrResult(result);

			result = Utilities.GetCompanyId(mName, out mCompanyId);
			if (result != "OK") return Comm.GetErrResult(result);

			result = GetDataFromDB();
			// The log entry is written after the fetch whatever it returned, but not when the type
			// or company lookup failed, since those return early.
			Utilities.WriteLogsInDb(mName, "WS Invoice Detail", mCompanyId);
			return result;
		}

		private string GetDataFromDB()
		{
			string result = "OK";
			try
			{
				string connString = ConfigData.strConnDdb;
				string spName = "spcl_GetInvoice '" + Utilities.SqlEscape(mProBillNumber) + "', '" + Utilities.SqlEscape(mCompanyCod) + "'";
				MinovioExport.ExportMutipleData export = new MinovioExport.ExportMutipleData();

				System.Data.DataSet pro_bill_data = null;
				// A DataSet is loaded so that every result set the procedure returns is exported
				// together.
				result = export.GetDataSet(connString, spName, ref pro_bill_data);
				if (result == "OK" && pro_bill_data != null)
				{
					string strOutput = null;
					result = export.ExportTo(pro_bill_data, iType, ref strOutput);
					if (result == "OK" && strOutput != null) result = Comm.GetOkResult(strOutput);
					else if (result != "OK") result = Comm.GetErrResult(result);
					else
					{
						result = Comm.GetErrResult("No Data.");
					}
				}
				else result = Comm.GetErrResult(result == "OK" ? "No Data." : result);
			}
			catch (Exception e)
			{
				result = Comm.GetErrResult(e.Message);
			}

			return result;
		}
	}
}
