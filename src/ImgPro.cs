/*
 * Handles one document image request. It checks the account against the database, checks that the
 * account may retrieve the document type and can see the pro bill number, looks up the stored
 * image file paths, and builds the TIFF and PDF pair with ImgFile. It answers with an XML string
 * holding either a URL or the file in Base64. GetImgUrl and GetImgData both run PrepareImgFile,
 * then format the result and write a log row. Steps pass state through fields (mLogonName,
 * mImgPathList, imgf, mDestPathAndName) that earlier steps fill and later ones read, so the order
 * of steps matters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.Odbc;
using MinovioExport;

namespace EldaTec
{
    public class ImgPro
    {
        #region variables
        
        // Input
        private string mAccountName;
        private string mPassword;
        private string mDocType;
        private string mProBillNumber;
        private string mImgType;

        // for logon username
        private string mLogonName;
        private string mCompanyId;

        private DbSql dbSql;
        private ImgFile imgf;

        /// <summary>
        /// Filled by GetImgIPPath and then given to the ImgFile constructor, which keeps this same
        /// list object.
        /// </summary>
        private List<string> mImgPathList = new List<string>();
        private string mDestPathAndName;

        #endregion

        #region construction
        
        public ImgPro(string account_name, string password,
            string doc_type, string pro_bill_no, string img_type)
        {
            mAccountName = account_name;
            mPassword = password;
            mDocType = doc_type;
            mProBillNumber = pro_bill_no;
            mImgType = img_type;
        }

        #endregion

        #region output to xml 

        /// <summary>
        /// Returns an XML answer in every case. The log row is written after success or failure,
        /// using whatever mLogonName the account check set.
        /// </summary>
        public string GetImgUrl()
        {
            string strRet = PrepareImgFile();
            if (strRet == "OK")
            {
                strRet = GetUrlString();
            }
            else
            {
                strRet = GetErrorString(strRet);
            }

            Utilities.GetCompanyId(mLogonName, out mCompanyId);
            Utilities.WriteLogsInDb(mLogonName, "WS Document Retr", mCompanyId);

            return strRet;
        }

        public string GetImgData()
        {
            string strRet = PrepareImgFile();
            if (strRet == "OK")
            {
                strRet = GetDataString();
            }
            else
            {
                strRet = GetErrorString(strRet);
            }

            Utilities.GetCompanyId(mLogonName, out mCompanyId);
            Utilities.WriteLogsInDb(mLogonName, "WS Document Retr", mCompanyId);

            return strRet;
        }

        private string GetUrlString()
        {
            // Only the file name goes into the URL; for pdf requests the .tif name is mapped to
            // the matching .pdf that ImgFile.Copy created.
            string imageFileName = System.IO.Path.GetFileName(mDestPathAndName);
            if (mImgType == "pdf") { imageFileName = imageFileName.Replace(".tif", ".pdf"); }

            StringBuilder sb = new StringBuilder(7);
            sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?><minovio><img><result>");
            sb.Append("OK");
            sb.Append("</result><data>");
            sb.Append(ConfigData.strUrlPath);
            sb.Append(imageFileName);
            sb.Append("</data></img></minovio>");

            return sb.ToString();
        }
        /// <summary>
        /// Reads the whole output file and embeds it Base64-encoded in the data element; read or
        /// encoding errors become the XML error form.
        /// </summary>
        private string GetDataString()
        {
            string strRet;
            string imageFileName = mDestPathAndName;
            if (mImgType == "pdf") { imageFileName = imageFileName.Replace(".tif", ".pdf"); }

            byte[] bytes;
            // imgf is created by PrepareImgFile, so this path runs only after PrepareImgFile
            // returned OK.
            string strx = imgf.Read(imageFileName, out bytes);
            if (strx != "OK")
            {
                strRet = GetErrorString(strx);
            }
            else
            {
                string mData;
                try
                {
                    mData = Convert.ToBase64String(bytes);
                    StringBuilder sb = new StringBuilder(5);
                    sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?><minovio><img><result>");
                    sb.Append("OK");
                    sb.Append("</result><data>");
                    sb.Append(mData);
                    sb.Append("</data></img></minovio>");
                    strRet = sb.ToString();
                }
                catch (Exception e)
                {
                    strRet = GetErrorString(e.Message);
                }


            }
            return strRet;
        }
        /// <summary>
        /// Uses the same XML shape as the success answers, with ERROR as the result and the message
        /// in the data element.
        /// </summary>
        private string GetErrorString(string strRet)
        {
            StringBuilder sb = new StringBuilder(5);
            sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?><minovio><img><result>");
            sb.Append("ERROR");
            sb.Append("</result><data>");
            sb.Append(strRet);
            sb.Append("</data></img></minovio>");
            return sb.ToString();

        }


        #endregion

        #region preparation
        /// <summary>
        /// Runs the steps in order and stops at the first result other than OK. DocType must come
        /// before the database steps because it sets TypeCheck.mServiceId and TypeCheck.mDocTypeId,
        /// which GetProfileId and GetImgIPPath read.
        /// </summary>
        private string PrepareImgFile()
        {
            string strRet = ConfigData.GetConfigData();
            if (strRet != "OK")
                return strRet;

            strRet = TypeCheck.DocType(mDocType);
            if (strRet != "OK")
                return strRet;

            strRet = TypeCheck.ImgType(mImgType);
            if (strRet != "OK")
                return strRet;

            dbSql = new DbSql();
            strRet = UserImgExist();
            if (strRet != "OK")
                return strRet;

            strRet = GetImgPath();
            if (strRet != "OK")
                return strRet;

            imgf = new ImgFile(mProBillNumber, mDocType, mImgPathList);
            strRet = imgf.Copy();
            if (strRet != "OK")
                return strRet;

            // Read only after Copy succeeded, so the output methods get a name that was actually
            // built.
            mDestPathAndName = imgf.DestPathAndName;
            return strRet;
        }

        #endregion
        #region check user and image

        private string UserImgExist()
        {
            string strRet = "OK";

            strRet = UserHasImg();
            if (strRet != "OK")
                return strRet;

            return strRet;
        }

        /// <summary>
        /// Uses one connection for three checks in a fixed order: credentials, permission for the
        /// document type, and visibility of the pro number. GetUserObjectId sets mLogonName, which
        /// the next two use. The result starts as Unknown reason; each step replaces it, and so
        /// does an exception message.
        /// </summary>
        private string UserHasImg()
        {
            string strRet = "Unknown reason";
            OdbcConnection connection = null;
            OdbcCommand cmd = null;
            try
            {
                connection = new OdbcConnection(ConfigData.strConnDdb);
                connection.Open();

                strRet = GetUserObjectId(connection, cmd);
                if (strRet != "OK")
                    return strRet;

                strRet = GetProfileId(connection, cmd);
                if (strRet != "OK")
                    return strRet;

                strRet = GetSearchTNT(connection, cmd);
                if (strRet != "OK")
                    return strRet;

            }
            catch (Exception e)
            {
                strRet = e.Message;
            }
            finally
            {
                // Closes the connection on every path, including the early returns.
                if (connection != null) { connection.Close(); }
                if (cmd != null) { cmd.Dispose(); }
            }
            return strRet;
        }

        /// <summary>
        /// Sets mLogonName from the first column of the matched row; with several rows, the last
        /// one read is kept.
        /// </summary>
        private string GetUserObjectId(OdbcConnection connection, OdbcCommand cmd)
        {
            string strRet = "OK";
            string sql = dbSql.GetUserObjectIdSql(mAccountName, mPassword);
            cmd = new OdbcCommand(sql, connection);
            cmd.ExecuteNonQuery();

            OdbcDataReader reader = cmd.ExecuteReader();
            if (!reader.HasRows)
            {
                // A failed match gives this user-facing message rather than an exception.
                strRet = "We are sorry... Your request cannot be processed. Wrong password or account name. ";
            }
            else
            {
                while (reader.Read())
                {
                    mLogonName = reader.GetString(0).TrimEnd();
                }
            }

            reader.Close();
            cmd.Dispose();
            cmd = null;
            return strRet;
        }

        private string GetProfileId(OdbcConnection connection, OdbcCommand cmd)
        {
            string strRet = "OK";
            // TypeCheck.mServiceId holds the value DocType set for this request's document type.
            string sql = dbSql.GetProfileIdSql(mLogonName, TypeCheck.mServiceId);
            cmd = new OdbcCommand(sql, connection);
            cmd.ExecuteNonQuery();

            OdbcDataReader reader = cmd.ExecuteReader();
            if (!reader.HasRows)
            {
                strRet = "We are sorry... Your request cannot be processed. You are not allowed to retrive that document type. ";
            }

            reader.Close();
            cmd.Dispose();
            cmd = null;
            return strRet;
        }

        /// <summary>
        /// Only checks that at least one row exists for this logon name and pro number; the rows
        /// are not read.
        /// </summary>
        private string GetSearchTNT(OdbcConnection connection, OdbcCommand cmd)
        {
            string strRet = "OK";
            string sql = dbSql.GetSearchTNTSql(mLogonName, mProBillNumber);
            cmd = new OdbcCommand(sql, connection);
            cmd.ExecuteNonQuery();

            OdbcDataReader reader = cmd.ExecuteReader();
            if (!reader.HasRows)
            {
                strRet = "We are sorry... Your request cannot be processed. No document was found. ";
            }

            reader.Close();
            cmd.Dispose();
            cmd = null;
            return strRet;
        }


        #region Image Drive
        /// <summary>
        /// Uses the separate image connection string. The result is OK only when at least one path
        /// row was found.
        /// </summary>
        private string GetImgPath()
        {
            string strRet = "Unknown reason";
            OdbcConnection connection = null;
            OdbcCommand cmd = null;
            try
            {
                connection = new OdbcConnection(ConfigData.strConnImg);
                connection.Open();

                strRet = GetImgIPPath(connection, cmd);
                if (strRet != "OK")
                    return strRet;

                return strRet;
            }
            catch (Exception e)
            {
                strRet = e.Message;
            }
            finally
            {
                if (connection != null) { connection.Close(); }
                if (cmd != null) { cmd.Dispose(); }
            }
            return strRet;
        }
        private string GetImgIPPath(OdbcConnection connection, OdbcCommand cmd)
        {
            string strRet = "OK";
            string sql = dbSql.GetIPPathSql(mProBillNumber, TypeCheck.mDocTypeId);
            cmd = new OdbcCommand(sql, connection);
            cmd.ExecuteNonQuery();

            OdbcDataReader reader = cmd.ExecuteReader();
            if (!reader.HasRows)
            {
                reader.Close();
                strRet = "Document image file does not exist."; 
            }
            else
            {
                // Cleared before filling, so repeated calls on one instance do not pile up paths.
                mImgPathList.Clear();
                while (reader.Read())
                {
                    // Each row adds one source file, in the order the query returns them, with
                    // trailing spaces trimmed.
                    string mVal = reader.GetString(0).TrimEnd();
                    mImgPathList.Add(mVal);
                }
                reader.Close();
            }


            cmd.Dispose();
            cmd = null;
            return strRet;
        }

        #endregion

        #endregion
    }
}
