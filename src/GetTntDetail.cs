/*
 * Looks up track-and-trace detail for one pro bill number and company code through the spcl_GetTnT
 * stored procedure, exports the returned data set in the requested output type, and logs the call.
 * GetData validates the output type, resolves the caller's company id, runs GetDataFromDB and then
 * writes a log row. The log row is written whether or not the lookup succeeded, but not when one
 * of the two validation steps fails.
 */
using System;
using System.Data;
using System.Data.Odbc;
using MinovioExport;

namespace EldaTec
{
    public class GetTntDetail
    {
        // Input
        private string mName;
        private string mProBillNumber;
        private string mCompanyCod;
        private string mCompanyId;

        private string mType;
        public int iType;

        public string GetData(string mName, 
            string mProBillNumber, string mCompanyCod, string mType)
        {
            this.mName = mName;
            this.mProBillNumber = mProBillNumber;
            this.mCompanyCod = mCompanyCod;
            this.mType = mType;
            string strRet = "OK";
            strRet = TypeCheck.OutType(this.mType, out this.iType);
            if (strRet != "OK")
                return Comm.GetErrResult(strRet);

            // A failed company lookup ends the request before the database query and before
            // logging.
            strRet = Utilities.GetCompanyId(this.mName, out this.mCompanyId);
            if (strRet != "OK")
                return Comm.GetErrResult(strRet);

            strRet = GetDataFromDB();

            // Runs after GetDataFromDB whatever its result, so failed lookups are logged as well.
            Utilities.WriteLogsInDb(this.mName, "WS Track and Trace", this.mCompanyId);
            return strRet;
        }

        private string GetDataFromDB()
        {
            string strRet = "OK";

            try
            {

                string strConn = ConfigData.strConnDdb;
                string strTxt;
                // Both values sit inside single-quoted literals, so SqlText doubles any embedded
                // quote; for example O'Neil becomes O''Neil.
                strTxt = "spcl_GetTnT '" + 
                    TypeCheck.SqlText(this.mProBillNumber) + "', '" + 
                    TypeCheck.SqlText(this.mCompanyCod) + "'";
                // The procedure result is read as a DataSet rather than a single DataTable, so the
                // multi-table exporter is used.
                ExportMutipleData export = new MinovioExport.ExportMutipleData();
                DataSet mDs = null;
                strRet = export.GetDataSet(strConn, strTxt, ref mDs);
                if (strRet == "OK" && mDs != null)
                {
                    string mDestination = null;
                    strRet = export.ExportTo(mDs, this.iType, ref mDestination);
                    if (strRet == "OK" && mDestination != null)
                        strRet = Comm.GetOkResult(mDestination);
                    else if (strRet != "OK")
                        strRet = Comm.GetErrResult(strRet);
                    else
                    {
                        strRet = Comm.GetErrResult("No Data.");
                    }
                }
                else
                    strRet = Comm.GetErrResult(strRet == "OK" ? "No Data." : strRet);
            }
            catch (Exception e)
            {
                strRet = Comm.GetErrResult(e.Message);
            }

            return strRet;
        }
        
    }
}
