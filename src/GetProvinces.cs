/*
 * Returns the province and state list (long name and code, ordered by country) as one exported
 * result string. Both GetData overloads store their inputs in fields and parse the output type
 * into iType, then call GetDataFromDB, which reads iType. The two-argument overload skips the user
 * and password check. Failures from validation, the query, the export or an exception all come
 * back as a string from Comm.GetErrResult rather than as a thrown exception.
 */
using System;
using System.Data;
using System.Data.Odbc;
using MinovioExport;

namespace EldaTec
{
    public class GetProvinces
    {
        #region variables
        // Input
        private string mName;
        private string mPswd;
        private string mType;
        public int iType;
        #endregion

        #region need user name, password
        public string GetData(string mName, string mPswd, string mType)
        {
            this.mName = mName;
            this.mPswd = mPswd;
            this.mType = mType;
            string strMsg = "";
            string strRet = "OK";
            // OutType must run first because it sets iType, which GetDataFromDB later passes to
            // the exporter.
            strRet = TypeCheck.OutType(this.mType, out this.iType);
            if (strRet != "OK")
                return Comm.GetErrResult(strRet);

            // The company id output is not used here; only the pass or fail string matters.
            strRet = TypeCheck.CheckUserPswd(this.mName, this.mPswd, out strMsg);
            if (strRet != "OK")
                return Comm.GetErrResult(strRet);

            strRet = GetDataFromDB();
            return strRet;
        }

        public string GetData(string mName, string mType)
        {
            this.mName = mName;
            this.mType = mType;
            string strRet = "OK";
            strRet = TypeCheck.OutType(this.mType, out this.iType);
            if (strRet != "OK")
                return Comm.GetErrResult(strRet);

            strRet = GetDataFromDB();
            return strRet;
        }
        #endregion

        #region get data from db
        private string GetDataFromDB()
        {
            string strRet = "OK";

            try
            {
                string strConn = ConfigData.strConnDdb;

                string strTxt = "SELECT [Long_Name],[prov_code] FROM [ProvincesStates]order by country";
                string strTableName = "Provinces";
                Export export = new Export();
                DataTable mDt = null;
                strRet = export.GetDataTable(strConn, strTxt, strTableName, ref mDt);
                // There are three outcomes. A table goes on to export, an error string from
                // GetDataTable is wrapped as it is, and an OK status with a null table becomes No
                // Data.
                if (strRet == "OK" && mDt != null)
                {
                    string mDestination = null;
                    // ExportTo fills mDestination through the ref argument; an OK status with a
                    // null destination is also reported as No Data.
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
