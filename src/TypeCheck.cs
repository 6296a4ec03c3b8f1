/*
 * Validation and SQL helpers used by the service classes. DocType maps a document type to two
 * static ids that later queries read, OutType parses the requested output type, and CheckUserPswd
 * runs the credential query that GetSql builds. The ids live in static fields, so every caller in
 * the process shares them.
 */
using System;
using System.Text;
using System.Data.Odbc;
using MinovioExport;

namespace EldaTec
{
    class TypeCheck
    {
        public static int mServiceId;
        public static int mDocTypeId;

        /// <summary>
        /// Only BOL and POD are accepted; anything else, null included, returns the error text and
        /// leaves the ids unchanged.
        /// </summary>
        public static string DocType(string mDocType)
        {
            string strRet = "OK";
            switch (mDocType)
            {
                case "BOL":
                    mServiceId = 100;
                    mDocTypeId = 1;
                    break;
                case "POD":
                    mServiceId = 30;
                    mDocTypeId = 2;
                    break;
                default:
                    strRet = "We are sorry... Your request cannot be processed. Wrong document type. ";
                    break;
            }
            return strRet;
        }

        public static string ImgType(string mImgType)
        {
            string strRet = "We are sorry... Your request cannot be processed. Wrong image type. ";
            // Exact lowercase match, so TIF or .pdf are rejected.
            if (mImgType == "tif" || mImgType == "pdf")
            {
                strRet = "OK";
            }
            return strRet;
        }

        /// <summary>
        /// Accepts the text of 0, 1, 2 or 3. Text that is not a number returns the conversion
        /// message, and null converts to 0 and passes. An out-of-range number such as 5 leaves
        /// iType at 5 along with the error text.
        /// </summary>
        public static string OutType(string mType, out int iType)
        {
            string strRet = "OK";
            iType = 0;
            try
            {
                iType = Convert.ToInt32(mType);
                if (iType != 0 && iType != 2 && iType != 3 && iType != 1)
                {
                    strRet = "Output Data Type is not correct.";
                }
            }
            catch (Exception e)
            {
                strRet = e.Message;
            }

            return strRet;

        }

        public static string CheckUserPswd(string mName, string mPswd, out string mCompanyId)
        {
            string mResult = "OK";
            string strConn = ConfigData.strConnDdb; 
            OdbcConnection connection = null;
            OdbcCommand cmd = null;
            mCompanyId = "";

            try
            {
                connection = new OdbcConnection(strConn);
                connection.Open();
                string strTxt = TypeCheck.GetSql(mName, mPswd);
                cmd = new OdbcCommand(strTxt, connection);
                cmd.ExecuteNonQuery();
                OdbcDataReader drOutcome = cmd.ExecuteReader();
                if (!drOutcome.HasRows)
                {
                    mResult = "We are sorry... Your request cannot be processed. Wrong password or account name. ";
                }
                else
                {
                    while (drOutcome.Read())
                    {
                        // If several rows match, the last row's company_id is kept.
                        mCompanyId = drOutcome["company_id"].ToString();
                    }
                }

                drOutcome.Close();
                cmd.Dispose();
                cmd = null;
            }
            catch (Exception e)
            {
                mResult = e.Message;
            }
            finally
            {
                if (connection != null) { connection.Close(); }
                if (cmd != null) { cmd.Dispose(); }
            }
            return mResult;
        }

        /// <summary>
        /// Both values are escaped with SqlText before they go between single quotes.
        /// </summary>
        public static string GetSql(string mName, string mPswd)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Select g_user_id, company_id, profile_id from UserObject where u_logon_name ='");
            sb.Append(SqlText(mName));
            sb.Append("' AND u_user_security_password='");
            sb.Append(SqlText(mPswd));
            sb.Append("'");
            return sb.ToString();
        }

        // escapes a value for use inside a quoted SQL string literal
        internal static string SqlText(object value)
        {
            // A null value gives null, and StringBuilder.Append adds nothing for it, so the
            // literal ends up empty.
            if (value == null)
                return null;
            return value.ToString().Replace("'", "''");
        }
    }
}
