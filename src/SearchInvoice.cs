/*
 * Invoice search driven by an XML request whose inv element lists the search fields. GetData runs
 * the inherited validation and then builds a call to the invoice search procedure. In Quick form
 * the call carries a list of numbers searched by statement or invoice; in Advanced form it carries
 * a customer list, a date range and two status values. The resulting table is exported in the
 * requested format and the request is logged. A validation failure is returned through
 * Comm.GetErrResult before any query runs or any log entry is written.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;

namespace EldaTec
{
	public class SearchInvoice : SearchData
	{
		private const string STATUS_TYPE_ALL = "All";
		private const string STATUS_TYPE_OPEN = "Open";
		private const string STMENT = "Stmnt";
		private const string INVOICE = "Invoice";
		private const string SHIPMENT = "Shipment";
		private const string STATEMENT = "Statement";
		private const string DUE_DAY = "Due";

		//other parameters
		private string mStatusType1 = "NULL";
		/// <summary>
		/// Tags missing from the request leave these as the text NULL, which fails CheckDate or
		/// CheckStatus in an Advanced search.
		/// </summary>
		private string mBeginDate = "NULL";
		private string mEndDate = "NULL";
		private string mStatusType2 = "NULL";

		public SearchInvoice(string mName, string mPswd, string mData, string mType)
			: base(mName, mPswd, mData, mType) { }

		public SearchInvoice(string mName, string mData, string mType)
			: base(mName, mData, mType) { }

		public string GetData()
		{
			string result = "OK";
			result = CheckInputData();
			if (result != "OK")
			{
				result = Comm.GetErrResult(result);
				return result;
			}
			// The request is logged only after validation passed, whatever GetResult returned.
			result = GetResult();

			Utilities.WriteLogsInDb(mName, "WS Invoice Summary", mCompanyId);
			return result;
		}

		public override string ParserXml()
		{
			string result = "OK";
			try
			{
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.LoadXml(mData);
				XmlElement rootNode = xmlDoc.DocumentElement;
				// Only the first inv element under the root is read; a request without one ends in
				// an exception whose message is returned.
				XmlNodeList invNode = rootNode.GetElementsByTagName("inv")[0].ChildNodes;

				foreach (XmlNode node in invNode)
				{
					switch (node.Name)
					{
						case "SearchType": mSearchType = node.InnerText; break;
						case "SearchBy": mSearchBy = node.InnerText; break;
						case "CustomerList": mCustomerList = node.InnerText; break;
						case "NumberList": mNumberList = node.InnerText; break;

						case "BeginDate": mBeginDate = node.InnerText; break;
						case "EndDate": mEndDate = node.InnerText; break;
						case "StatusType1": mStatusType1 = node.InnerText; break;
						case "StatusType2": mStatusType2 = node.InnerText; break;
						// An unknown child sets the error, but the loop continues, so later known
						// tags are still read and the error is still returned.
						default: result = "Unknown Tag!"; break;
					}
				}
			}
			catch (Exception e)
			{
				result = e.Message;
			}

			return result;
		}

		public override string CheckSearchBy()
		{
			string result = "OK";

			// Quick searches accept only Stmnt or Invoice.
			if (mSearchBy != STMENT && mSearchBy != INVOICE)
				result = "Search By is not correct.";

			return result;
		}

		public override string CheckOthers()
		{
			string result = "OK";

			// Any search reaching here that is not Advanced is Quick, since CheckSearchType
			// already rejected other types.
			if (mSearchType == "Advanced")
			{
				result = CheckDate(mBeginDate, mEndDate);
				if (result != "OK") return result;

				result = CheckStatus();
				if (result != "OK") return result;
			}
			else
			{
				result = CheckSearchBy();
				if (result != "OK") return result;
			}

			return result;
		}

		public override string CheckStatus()
		{
			string result = "OK";

			// Either check can set the message: StatusType1 must be Shipment, Statement or Due,
			// and StatusType2 must be All or Open.
			if (mStatusType1 != SHIPMENT && mStatusType1 != STATEMENT && mStatusType1 != DUE_DAY)
				result = "Status is not correct.";

			if (mStatusType2 != STATUS_TYPE_ALL && mStatusType2 != STATUS_TYPE_OPEN)
				result = "Status is not correct.";

			return result;
		}

		public override string GetQuickSql()
		{
			StringBuilder strSql = new StringBuilder();

			// For user a, SearchBy Invoice and numbers 12,34 this yields spcl_SearchInvoice 'a',
			// 'Quick', 'Invoice', '''*ALL''', '''12'',''34''', eight NULLs, 3. SearchBy and the
			// numbers are appended unescaped; validation has already limited them to fixed words
			// and integer text.
			strSql.Append("spcl_SearchInvoice '");
			strSql.Append(Utilities.SqlEscape(mName));
			strSql.Append("', '");
			strSql.Append("Quick");
			strSql.Append("', '");
			strSql.Append(mSearchBy);
			strSql.Append("', '''");
			strSql.Append("*ALL");
			strSql.Append("''', '''");
			strSql.Append(mNumbList[0]);
			strSql.Append("''");
			for (int i = 1; i < mNumbList.Count; i++)
			{
				strSql.Append(",''");
				strSql.Append(mNumbList[i]);
				strSql.Append("''");
			}
			strSql.Append("', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 3");

			return strSql.ToString();
		}

		public override string GetAdvancedSql()
		{
			StringBuilder strSql = new StringBuilder();

			strSql.Append("spcl_SearchInvoice '");
			strSql.Append(Utilities.SqlEscape(mName));
			strSql.Append("', '");
			strSql.Append("Advanced");
			strSql.Append("', '");
			strSql.Append(Utilities.SqlEscape(mSearchBy));
			strSql.Append("', '");
			// Customer ids are packed the same way as the Quick numbers, e.g. 5,6 becomes the
			// single argument '''5'',''6'''.
			if (mCustList.Count > 0)
			{
				strSql.Append("''");
				strSql.Append(mCustList[0]);
				strSql.Append("''");
				for (int i = 1; i < mCustList.Count; i++)
				{
					strSql.Append(",''");
					strSql.Append(mCustList[i]);
					strSql.Append("''");
				}
			}
			else
			{
				strSql.Append("''");
				strSql.Append("*VISIBLE");
				strSql.Append("''");
			}

			// The slot after the customer list is sent as NULL, followed by the status, dates and
			// second status exactly as validated.
			strSql.Append("', NULL, '");
			strSql.Append(mStatusType1);
			strSql.Append("', '");
			strSql.Append(mBeginDate);
			strSql.Append("', '");
			strSql.Append(mEndDate);
			strSql.Append("', '");
			strSql.Append(mStatusType2);
			strSql.Append("', ");
			strSql.Append("NULL, NULL, NULL, NULL, 3");

			return strSql.ToString();
		}

		public override string GetResult()
		{
			string result = "OK";

			try
			{
				string connString = ConfigData.strConnDdb;
				string spName;
				string TableName = "SearchInvoice";

				// Both builders read lists filled during CheckInputData, so GetResult depends on
				// that validation having passed.
				if (mSearchType == "Advanced") spName = GetAdvancedSql();
				else spName = GetQuickSql();

				MinovioExport.Export export = new MinovioExport.Export();
				System.Data.DataTable invoiceData = null;
				result = export.GetDataTable(connString, spName, TableName, ref invoiceData);
				if (result == "OK" && invoiceData != null)
				{
					string strOutput = null;
					result = export.ExportTo(invoiceData, iType, ref strOutput);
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
