/*
 * Produces an invoice report: it parses an XML search request, validates it, builds a call to the
 * spcl_SearchInvReport_2 stored procedure and exports the resulting table. It derives from
 * SearchData and fills in its overridable steps. ParserXml reads the request fields;
 * CheckSearchBy, CheckOthers and CheckStatus validate them; GetQuickSql, GetAdvancedSql and
 * GetResult run the query. GetData calls the inherited CheckInputData before GetResult, and the
 * SQL builders read the base class lists mNumbList and mCustList.
 */
using System;
using System.Text;
using System.Data;
using System.Data.Odbc;
using MinovioExport;

namespace EldaTec
{
    public class ReportInvoice : SearchData
    {
        private const string ALL = "All";
        private const string OPEN = "Open";
        private const string STATEMENT = "Statement";

        /// <summary>
        /// These stay the text NULL unless the request supplies them, and the advanced SQL places
        /// them inside quotes.
        /// </summary>
        private string mStatusType1 = "NULL";
        private string mBeginDate = "NULL";
        private string mEndDate = "NULL";

        public ReportInvoice(string mName, string mPswd, string mData, string mType)
            : base(mName, mPswd, mData, mType)
        {
        }

        public ReportInvoice(string mName,  string mData, string mType)
            : base( mName, mData, mType)
        {
        }

        #region get data
         /// <summary>
         /// Validation failures are wrapped with Comm.GetErrResult here, while GetResult wraps its
         /// own. The log row is written only after validation passes.
         /// </summary>
         public string GetData()
        {
            // check input data
            string strRet = "OK";
           

            strRet = CheckInputData();
            if (strRet != "OK")
            {
                strRet = Comm.GetErrResult(strRet);
                return strRet;
            }


            strRet = GetResult();
            Utilities.WriteLogsInDb(this.mName, "WS Document Retr", this.mCompanyId);
            return strRet;
        }



        public override string ParserXml()
        {
            string strRet = "OK";
            try
            {
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                // mData must be XML whose first inv element holds the fields as child elements;
                // without an inv element this throws, and the message is returned.
                xmlDoc.LoadXml(this.mData);
                System.Xml.XmlElement rootElement = xmlDoc.DocumentElement;
                System.Xml.XmlNodeList invNode = rootElement.GetElementsByTagName("inv")
                    [0].ChildNodes;
                foreach (System.Xml.XmlNode node in invNode)
                {
                    switch (node.Name)
                    {

                        case SearchItem.SEARCHTYPE:
                            this.mSearchType = node.InnerText;
                            break;
                        case SearchItem.CUSTOMERLIST:
                            this.mCustomerList = node.InnerText;
                            break;

                        case SearchItem.NUMBERLIST:
                            this.mNumberList = node.InnerText;
                            break;

                        case SearchItem.BEGINDATE:
                            this.mBeginDate = node.InnerText;
                            break;

                        case SearchItem.ENDDATE:
                            this.mEndDate = node.InnerText;
                            break;
                        case SearchItem.STATUSTYPE1:
                            this.mStatusType1 = node.InnerText;
                            break;
                        // An unknown child element sets the result to Unknown Tag!, but parsing
                        // goes on, so later fields are still read.
                        default:
                            strRet = "Unknown Tag!";
                            break;
                    }
                }

            }
            catch (Exception e)
            {
                strRet = e.Message;
            }
            return strRet;
        }

        #endregion

        #region check input data
        /// <summary>
        /// Always passes, because this report has no search-by field to check.
        /// </summary>
        public override string CheckSearchBy() 
        {
            string strRet = "OK";
            return strRet;
        }

        /// <summary>
        /// Date and status are checked only for Advanced searches; every other search type passes
        /// unchecked.
        /// </summary>
        public override string CheckOthers()
        {
            string strRet = "OK";
            if (this.mSearchType == "Advanced") 
            {
                strRet = CheckDate(this.mBeginDate, this.mEndDate);
                if (strRet != "OK")
                    return strRet;
                strRet = CheckStatus();
                if (strRet != "OK")
                    return strRet;
            }
            return strRet;
        }

        public override string CheckStatus()
        {
            string strRet = "OK";
            // Accepts only the exact strings All and Open, case-sensitive. The default NULL text
            // fails, so an Advanced request has to supply a status.
            if (this.mStatusType1 != ALL && this.mStatusType1 != OPEN)
                strRet = "Status is not correct.";

            return strRet;
        }

        #endregion

        #region get result
        /// <summary>
        /// Builds the Quick call with these arguments: user name, Quick, Statement, a quoted *ALL,
        /// the number list, then eight NULLs. The list goes in as one string literal that itself
        /// holds quoted items, so each item is escaped twice. For example, numbers A1 and B'2 give
        /// '''A1'',''B''''2''' as the fifth argument, which the procedure receives as 'A1','B''2'.
        /// </summary>
        public override string GetQuickSql()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("spcl_SearchInvReport_2 '");
            sb.Append(TypeCheck.SqlText(this.mName));
            sb.Append("', '");
            sb.Append("Quick");
            sb.Append("', '");
            sb.Append(STATEMENT);
            sb.Append("', '''");
            sb.Append("*ALL");
            sb.Append("''', '''");
            sb.Append(TypeCheck.SqlText(TypeCheck.SqlText(this.mNumbList[0])));
            sb.Append("''");
            for (int i = 1; i < this.mNumbList.Count; i++)
            {
                sb.Append(",''");
                sb.Append(TypeCheck.SqlText(TypeCheck.SqlText(this.mNumbList[i])));
                sb.Append("''");
            }
            sb.Append("', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL");
            return sb.ToString();
        }

        /// <summary>
        /// Builds the Advanced call with the customer list in the same doubly escaped form as the
        /// Quick number list, or the *VISIBLE marker when the list is empty. Statement, the two
        /// dates and the status from the request follow, then four NULLs.
        /// </summary>
        public override string GetAdvancedSql()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("spcl_SearchInvReport_2 '");
            sb.Append(TypeCheck.SqlText(this.mName));
            sb.Append("', '");
            sb.Append("Advanced");
            sb.Append("', NULL, '");
            if (mCustList.Count > 0)
            {
                sb.Append("''");
                sb.Append(TypeCheck.SqlText(TypeCheck.SqlText(this.mCustList[0])));
                sb.Append("''");
                for (int i = 1; i < this.mCustList.Count; i++)
                {
                    sb.Append(",''");
                    sb.Append(TypeCheck.SqlText(TypeCheck.SqlText(this.mCustList[i])));
                    sb.Append("''");
                }
            }
            else
            {
                sb.Append("''");
                sb.Append("*VISIBLE");
                sb.Append("''");
            }
            sb.Append("', NULL, '");
            sb.Append(STATEMENT);
            sb.Append("', '");
            // Dates are passed as text exactly as received, with only their quotes escaped.
            sb.Append(TypeCheck.SqlText(this.mBeginDate));
            sb.Append("', '");
            sb.Append(TypeCheck.SqlText(this.mEndDate));

            sb.Append("', '");
            sb.Append(TypeCheck.SqlText(this.mStatusType1));

            sb.Append("', NULL, NULL, NULL, NULL");
            return sb.ToString();
        }

        public override string GetResult()
        {
            string strRet = "OK";

            try
            {
                string strConn = ConfigData.strConnDdb;
                string strTxt;
                string strTableName = "ReportInvoice";
                // Any search type other than Advanced takes the Quick path.
                if (this.mSearchType == "Advanced")
                    strTxt = GetAdvancedSql();
                else
                    strTxt = GetQuickSql();

                Export export = new Export();
                DataTable mDt = null;
                strRet = export.GetDataTable(strConn, strTxt, strTableName, ref mDt);
                // An OK status with no table, or an OK export with no destination, is reported as
                // No Data.
                if (strRet == "OK" && mDt != null)
                {
                    string mDestination = null;
                    strRet = export.ExportTo(mDt, this.iType, ref mDestination);
                    if (strRet == "OK" && mDestination != null)
                        strRet = Comm.GetOkResult(mDestination);
                    else if (strRet != "OK")
                        strRet = Comm.GetErrResult(strRet);
                    else
                        strRet = Comm.GetErrResult("No Data.");
                }
                else if (strRet != "OK")
                    strRet = Comm.GetErrResult(strRet);
                else
                    strRet = Comm.GetErrResult("No Data.");
            }
            catch (Exception e)
            {
                strRet = Comm.GetErrResult(e.Message);
            }

            return strRet;
        }
        #endregion

    }
}
