/*
 * Returns the account's UserObject row (user id, company id, profile id) for a name and password,
 * exported in the requested output type. GetUserInfo validates the output type and then runs the
 * credential query that TypeCheck.GetSql builds. A wrong name or password therefore shows up as no
 * matching data rather than as a query error.
 */
using System;
using System.Data;
using System.Data.Odbc;
using MinovioExport;

namespace EldaTec
{
    public class UserObj
    {
        private string mName;
        private string mPswd;
        private string mType;
        public int iType;
 
        public string GetUserInfo(string mName, string mPswd, string mType)
        {
            this.mName = mName;
            this.mPswd = mPswd;
            this.mType = mType;
            string strRet = "OK";
            strRet = TypeCheck.OutType(this.mType, out this.iType);
            if (strRet != "OK")
                return Comm.GetErrResult(strRet);
            
            strRet = GetDataFromDB();
            return strRet;
        }

        private string GetDataFromDB()
        {
            string strRet = "OK";

            try
            {
                string strConn = ConfigData.strConnDdb;
                string strTxt = TypeCheck.GetSql(this.mName, this.mPswd);
                string strTableName = "UserInfo";
                Export export = new Export();
                DataTable mDt = null;
                strRet = export.GetDataTable(strConn, strTxt, strTableName, ref mDt);
                // No table, or an OK export with no destination, is reported as a wrong password
                // or account name, because the query matches on both values together.
                if (strRet == "OK" && mDt != null)
                {
                    string mDestination = null;
                    // iType, which OutType set in GetUserInfo, chooses the export format.
                    strRet = export.ExportTo(mDt, this.iType, ref mDestination);
                    if (strRet == "OK" && mDestination != null)
                        strRet = Comm.GetOkResult(mDestination);
                    else if (strRet != "OK")
                        strRet = Comm.GetErrResult(strRet);
                    else
                    {
                        strRet = Comm.GetErrResult("We are sorry... Your request cannot be processed. Wrong password or account name. ");
                    }
                }
                else if (strRet != "OK")
                {
                    strRet = Comm.GetErrResult(strRet);
                }
                else
                {
                    strRet = Comm.GetErrResult("We are sorry... Your request cannot be processed. Wrong password or account name. ");
                }

            }
            catch (Exception e)
            {
                strRet = Comm.GetErrResult(e.Message);
            }

            return strRet;
        }
    }
}
