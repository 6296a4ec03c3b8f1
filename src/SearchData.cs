/*
 * Base class for XML-driven searches. Derived classes parse the request into these fields, and
 * CheckInputData validates it in a fixed order: output type, then credentials when the password
 * constructor was used, then XML parsing, then search type, then the derived class's other checks.
 * CheckSearchType turns the comma-separated CustomerList or NumberList into mCustList or
 * mNumbList, which the derived SQL builders read, so those builders depend on CheckInputData
 * having passed. Each check returns "OK" or a message instead of throwing.
 */
using System;
using System.Collections.Generic;

namespace EldaTec
{
	public abstract class SearchData
	{
		public string mName;
		private string mPswd;
		public string mData;
		private string mType;
		public int iType;
		public string mSearchType;
		/// <summary>
		/// Stays empty unless the credential check fills it.
		/// </summary>
		public string mCompanyId = "";
		public List<string> mNumbList;
		public List<string> mCustList;
		//other parameters
		public string mSearchBy = "NULL";
		/// <summary>
		/// A missing CustomerList or NumberList tag leaves the text NULL, which fails the integer
		/// check in CheckSearchType.
		/// </summary>
		public string mCustomerList = "NULL";
		public string mNumberList = "NULL";
		/// <summary>
		/// 0 means credentials are checked (password constructor); 1 means they are skipped.
		/// </summary>
		public int iMethod = 0;

		public SearchData(string mName, string mPswd, string mData, string mType)
		{
			this.mName = mName;
			this.mPswd = mPswd;
			this.mData = mData;
			this.mType = mType;
			iMethod = 0;
		}

		public SearchData(string mName, string mData, string mType)
		{
			this.mName = mName;
			this.mData = mData;
			this.mType = mType;
			iMethod = 1;
		}

		public string CheckInputData()
		{
			string result = "OK";

			result = TypeCheck.OutType(mType, out iType);
			if (result != "OK") return result;

			if (iMethod == 0)
			{
				result = TypeCheck.CheckUserPswd(mName, mPswd, out mCompanyId);
				if (result != "OK") return result;
			}

			// Parsing has to come before CheckSearchType because it fills mSearchType and the raw
			// list strings.
			result = ParserXml();
			if (result != "OK") return result;

			result = CheckSearchType();
			if (result != "OK") return result;

			result = CheckOthers();
			if (result != "OK") return result;

			return result;
		}

		private string CheckSearchType()
		{
			string result = "OK";
			string[] lists;
			int len, i;

			if (mSearchType == "Advanced")
			{
				mCustList = new List<string>();
				// A blank CustomerList or the literal *VISIBLE becomes the single entry *VISIBLE.
				// Otherwise each comma-separated item must parse as a 64-bit integer, e.g. "12,
				// 34" passes because Convert.ToInt64 accepts surrounding spaces, and the item is
				// stored untrimmed as " 34".
				if (mCustomerList.Trim().Length <= 0)
				{
					mCustList.Add("*VISIBLE");
					return result;
				}

				if (mCustomerList == "*VISIBLE")
				{
					mCustList.Add("*VISIBLE");
					return result;
				}

				lists = mCustomerList.Split(',');
				len = lists.Length;
				for (i = 0; i < len; i++)
				{
					if (IsLong(lists[i]) != "OK")
					{
						// On a bad item the partly built list is cleared and set to null, so no
						// half-filled list is left behind.
						ReleaseCustList();
						result = "Customer List is not correct.";
						return result;
					}
					mCustList.Add(lists[i]);
				}
			}
			else if (mSearchType == "Quick")
			{
				// A Quick search needs a non-blank NumberList, and its items are checked the same
				// way as customer ids.
				if (mNumberList.Trim().Length <= 0)
				{
					result = "Number List is not correct.";
					return result;
				}

				mNumbList = new List<string>();
				lists = mNumberList.Split(',');
				len = lists.Length;
				for (i = 0; i < len; i++)
				{
					if (IsLong(lists[i]) != "OK")
					{
						ReleaseNumbList();
						result = "Number List is not correct.";
						return result;
					}
					mNumbList.Add(lists[i]);
				}
			}
			else
			{
				result = "Unknown Search Type.";
			}

			return result;
		}

		private string IsLong(string strData)
		{
			string result = "OK";
			try
			{
				// Only whether parsing throws matters; the value is discarded, and a bad format or
				// an overflow both return the exception message.
				Convert.ToInt64(strData);
			}
			catch (Exception e)
			{
				result = e.Message;
			}
			return result;
		}

		private void ReleaseNumbList()
		{
			mNumbList.Clear();
			mNumbList = null;
		}

		private void ReleaseCustList()
		{
			mCustList.Clear();
			mCustList = null;
		}

		public string CheckDate(string strFrDate, string strToDate)
		{
			string result = "OK";
			try
			{
				System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("en-US");
				// Both dates must be exact yyyyMMdd text; a range that ends 30 days after it
				// starts passes, 31 days fails, and a missing or malformed date returns the parse
				// exception's message.
				DateTime frDate = DateTime.ParseExact(strFrDate, "yyyyMMdd", provider);
				DateTime toDate = DateTime.ParseExact(strToDate, "yyyyMMdd", provider);

				TimeSpan diff = toDate - frDate;
				int diffDay = diff.Days;
				if (diffDay < 0) { result = "Day Different less 0."; }
				if (diffDay > 30) { result = "Day Different over 30."; }
			}
			catch (Exception e)
			{
				result = e.Message;
			}
			return result;
		}

		public abstract string ParserXml();
		public abstract string CheckSearchBy();
		public abstract string CheckOthers();
		public abstract string CheckStatus();
		public abstract string GetQuickSql();
		public abstract string GetAdvancedSql();
		public abstract string GetResult();
	}
}
