/*
 * Track-and-trace search driven by an XML request whose tnt element lists the search fields. After
 * the inherited validation, a Quick search by PO or BOL first resolves each number to bill numbers
 * over the strDB2 ODBC connection. It then replaces the number list with those results and
 * switches to a ProBill search, while a ProBill search uses the numbers as given. GetResult builds
 * a Quick or Advanced call to the search procedure and exports the table in the requested format,
 * and GetData logs the request. Errors from each step come back as strings wrapped by
 * Comm.GetErrResult.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using System.Text;
using System.Xml;

namespace EldaTec
{
	public class SearchTnt : SearchData
	{
		/// <summary>
		/// Read from ConfigData when this class is first initialized; reading it runs ConfigData's
		/// static constructor, so the value is the configured AS400 string, or null if loading
		/// failed.
		/// </summary>
		public static readonly string strDB2 = ConfigData.strConnDb2;
		private const string PRO_BILL = "ProBill";
		private const string PO = "PO";
		private const string BOL = "BOL";
		private const string TYPE_Y = "Y";
		private const string TYPE_N = "N";
		private const string ALL = "All";
		private const string ON_TRANSIT = "On Transit";
		private const string DELIVERED = "Delivered";
		private const string Q_ROW_COUNT = "1";
		/// <summary>
		/// Passed as the last argument of the Quick and Advanced calls respectively.
		/// </summary>
		private const string A_ROW_COUNT = "3";

		//other parameters
		private string mShipCust = "NULL";
		private string mConsCust = "NULL";
		private string mBillCust = "NULL";
		/// <summary>
		/// Unlike the other fields these start as null, so an Advanced request without BeginDate or
		/// EndDate fails in CheckDate.
		/// </summary>
		private string mBeginDate;
		private string mEndDate;
		private string mFromProv = "NULL";
		private string mToProv = "NULL";
		private string mStatusType1 = "NULL";

		//AS400
		private string companyId;
		/// <summary>
		/// Collects the bill numbers found by the lookup; after a successful lookup mNumbList
		/// refers to this same list.
		/// </summary>
		public List<string> mNumbListAs400 = new List<string>();

		public SearchTnt(string mName, string mPswd, string mData, string mType)
			: base(mName, mPswd, mData, mType) { }

		public SearchTnt(string mName, string mData, string mType)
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

			// Only Quick searches resolve numbers; an Advanced search goes straight to the query.
			if (mSearchType == "Quick")
			{
				result = GetNumberList();
				if (result != "OK")
				{
					result = Comm.GetErrResult(result);
					return result;
				}
			}

			result = GetResult();
			Utilities.WriteLogsInDb(mName, "WS Track and Trace", mCompanyId);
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
				// Parsed with the same rules as the invoice search: only the first tnt element is
				// read, and an unknown tag sets an error while parsing continues.
				XmlNodeList tntNode = rootNode.GetElementsByTagName("tnt")[0].ChildNodes;

				foreach (XmlNode node in tntNode)
				{
					switch (node.Name)
					{
						case "SearchType": mSearchType = node.InnerText; break;
						case "SearchBy": mSearchBy = node.InnerText; break;
						case "CustomerList": mCustomerList = node.InnerText; break;
						case "NumberList": mNumberList = node.InnerText; break;
						case "ShipCust": mShipCust = node.InnerText; break;
						case "ConsCust": mConsCust = node.InnerText; break;
						case "BillCust": mBillCust = node.InnerText; break;
						case "BeginDate": mBeginDate = node.InnerText; break;
						case "EndDate": mEndDate = node.InnerText; break;
						case "FromProv": mFromProv = node.InnerText; break;
						case "ToProv": mToProv = node.InnerText; break;
						case "StatusType1": mStatusType1 = node.InnerText; break;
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

			// Quick searches accept ProBill, PO or BOL.
			if (mSearchBy != PRO_BILL && mSearchBy != PO && mSearchBy != BOL)
				result = "Search By is not correct.";

			return result;
		}

		public override string CheckOthers()
		{
			string result = "OK";

			if (mSearchType == "Advanced")
			{
				result = CheckDate(mBeginDate, mEndDate);
				if (result != "OK") return result;

				result = CheckStatus();
				if (result != "OK") return result;

				// These three checks do not return early, so when several fail the last failing
				// message is returned. Each field defaults to the text NULL, so all three tags are
				// required in Advanced searches.
				if (mShipCust != TYPE_Y && mShipCust != TYPE_N)
					result = "Shipper of Customer Type is not correct.";

				if (mConsCust != TYPE_Y && mConsCust != TYPE_N)
					result = "Consignee of Customer Type is not correct.";

				if (mBillCust != TYPE_Y && mBillCust != TYPE_N)
					result = "Bill To of Customer Type is not correct.";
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

			// The default text NULL fails here, so StatusType1 is required in Advanced searches.
			if (mStatusType1 != ALL && mStatusType1 != ON_TRANSIT && mStatusType1 != DELIVERED)
				result = "Status is not correct.";

			return result;
		}

		public override string GetQuickSql()
		{
			StringBuilder strSql = new StringBuilder();

			// For user a, SearchBy ProBill and numbers 7,8 this yields spcl_SearchTNT 'a',
			// 'Quick', 'ProBill', '''*ALL''', '''7'',''8''', then twelve NULLs and 1.
			strSql.Append("spcl_SearchTNT '");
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
			strSql.Append("', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, ");
			strSql.Append("NULL, NULL, " + Q_ROW_COUNT);

			return strSql.ToString();
		}

		public override string GetAdvancedSql()
		{
			StringBuilder strSql = new StringBuilder();
			strSql.Append("spcl_SearchTNT '");
			strSql.Append(Utilities.SqlEscape(mName));
			strSql.Append("', '");
			strSql.Append("Advanced");
			// Advanced sends NULL where Quick sends SearchBy, followed by the customer list packed
			// like the Quick numbers.
			strSql.Append("', NULL, '");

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
			strSql.Append("', NULL, '");
			strSql.Append(mShipCust);
			strSql.Append("', '");
			strSql.Append(mConsCust);
			strSql.Append("', '");
			strSql.Append(mBillCust);
			strSql.Append("', '");
			strSql.Append(mBeginDate);
			strSql.Append("', '");
			strSql.Append(mEndDate);
			strSql.Append("', ");
			// A province other than the text NULL is escaped and quoted, e.g. O'X becomes 'O''X';
			// the default is emitted bare, so the procedure receives SQL null.
			if (mFromProv == "NULL")
			{
				strSql.Append(mFromProv);
			}
			else
			{
				strSql.Append("'");
				strSql.Append(Utilities.SqlEscape(mFromProv));
				strSql.Append("'");
			}

			strSql.Append(", ");
			if (mToProv == "NULL")
			{
				strSql.Append(mToProv);
			}
			else
			{
				strSql.Append("'");
				strSql.Append(Utilities.SqlEscape(mToProv));
				strSql.Append("'");
			}

			strSql.Append(", '");
			strSql.Append(mStatusType1);
			strSql.Append("', ");
			strSql.Append("NULL, NULL, NULL, NULL, " + A_ROW_COUNT);

			return strSql.ToString();
		}

		public override string GetResult()
		{
			string result = "OK";

			try
			{
				string connString = ConfigData.strConnDdb;
				string spName;
				string TableName = "SearchTnt";

				// Both builders read lists filled during CheckInputData, and for Quick searches
				// the list may already have been replaced by GetNumberList.
				if (mSearchType == "Advanced") spName = GetAdvancedSql();
				else spName = GetQuickSql();

				MinovioExport.Export export = new MinovioExport.Export();
				System.Data.DataTable tntData = null;

				result = export.GetDataTable(connString, spName, TableName, ref tntData);
				if (result == "OK" && tntData != null)
				{
					string strOutput = null;
					result = export.ExportTo(tntData, iType, ref strOutput);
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

		/// <summary>
		/// ProBill numbers are used as given. For PO or BOL the company id is looked up first, and
		/// a failed lookup stops the search. Only after a successful lookup does the search switch
		/// to ProBill with the resolved list, so mNumbList and mSearchBy keep their parsed values
		/// when resolution fails.
		/// </summary>
		private string GetNumberList()
		{
			string result = "OK";

			if (mSearchBy != PRO_BILL)
			{
				result = Utilities.GetCompanyId(mName, out companyId);
				if (result != "OK") return result;
			}
			else
			{
				return result;
			}

			result = GetNumFromAS400();
			if (result == "OK")
			{
				mSearchBy = PRO_BILL;
				// The old list is cleared before mNumbList is pointed at mNumbListAs400, after
				// which both names refer to one list.
				mNumbList.Clear();
				mNumbList = mNumbListAs400;
			}

			return result;
		}

		private string GetNumFromAS400()
		{
			string result = "OK";
			OdbcConnection conn = null;
			OdbcCommand cmd = null;

			try
			{
				conn = new OdbcConnection(strDB2);
				conn.Open();
				string strSql, value;
				// PO and BOL numbers are matched in different tables; value names the column whose
				// contents become the new ProBill numbers.
				if (mSearchBy == PO)
				{
					strSql = "select * from Prodctlibr.ponumb01 where pndelt='' and pnpono=";
					value = "pnpro#";
				}
				else
				{
					strSql = "select * from Prodctlibr.bnl01lf where bndelt='' and bnblno=";
					value = "bnpro#";
				}

				// Cleared so numbers from an earlier call on the same object are not carried over.
				mNumbListAs400.Clear();
				for (int i = 0; i < mNumbList.Count; i++)
				{
					// The number is bound to the ? marker as a positional ODBC parameter rather
					// than concatenated; ODBC binds by position, so the parameter name plays no
					// part.
					cmd = new OdbcCommand(strSql + "?", conn);
					cmd.Parameters.AddWithValue("@number", mNumbList[i]);
					cmd.ExecuteNonQuery();
					OdbcDataReader reader = cmd.ExecuteReader();

					// A number with no match sets the error text, but the loop goes on collecting
					// matches for the other numbers; the overall result is still that error, so
					// GetNumberList does not switch lists.
					if (!reader.HasRows)
					{
						result = "We are sorry... Your request cannot be processed. Wrong password or account name. ";
					}
					else
					{
						DataTable dtData = new DataTable();
						dtData.Load(reader);
						dtData.TableName = "ProBillData";

						foreach (DataRow row in dtData.Rows)
						{
							string mPbNum = row[value].ToString().Trim();
							// Values are trimmed, and a bill number already collected from an
							// earlier row or input number is skipped, keeping first-seen order;
							// two POs on bill 900 add 900 once.
							if (mNumbListAs400.IndexOf(mPbNum) == -1) mNumbListAs400.Add(mPbNum);
						}
					}
					reader.Close();
					cmd.Dispose();
					// Reset after each pass so the finally block disposes only a command that an
					// exception left behind.
					cmd = null;
				}
			}
			catch (Exception e)
			{
				result = e.Message;
			}
			finally
			{
				// The connection is closed on every path, including after an exception.
				if (conn != null) conn.Close();
				if (cmd != null) cmd.Dispose();
			}

			return result;
		}
	}
}
