/*
 * Holds shared settings, response flags, user-facing message texts and labels, plus two builders
 * that wrap a payload in one XML envelope. GetOkResult and GetErrResult build the same envelope
 * and differ only in the flag placed in the result element. The payload is appended as-is, with no
 * escaping, so any markup characters it contains become part of the resulting XML.
 */
using System;
using System.Text;

namespace EldaTec
{
	public class Comm
	{
		/// <summary>
		/// Read once from ConfigData when Comm's static fields are initialized, then kept for the
		/// life of the process.
		/// </summary>
		public static readonly string strConnDdb = ConfigData.strConnDdb;
		public static readonly string strConnDdb_log = ConfigData.strConnDdbLog;

		/// <summary>
		/// These two values are what the builders below write into the result element, so a caller
		/// can tell success from failure by that element alone.
		/// </summary>
		public const string OK = "OK";
		public const string ERR = "ERROR";
    
		public const string ERR_COLON_SPACE = "Error: ";
		public const string COLON_SPACE = ": ";


		public const string MSG_UNKOWN_REASON = "Unknown reason";
		public const string MSG_INCORRECT_DOC_TYPE = "We are sorry... Your request cannot be processed. Wrong document type. ";
		public const string MSG_INCORRECT_IMG_TYPE = "We are sorry... Your request cannot be processed. Wrong image type. ";
		public const string MSG_INCORRECT_ACCOUNT = "We are sorry... Your request cannot be processed. Wrong password or account name. ";
		public const string MSG_REQUEST_NOT_ALLOWED = "We are sorry... Your request cannot be processed. You are not allowed to retrive that document type. ";
		public const string MSG_RECORD_NOT_FOUND = "We are sorry... Your request cannot be processed. No document was found. ";
		public const string MSG_IMAGE_NOT_ACCESS  = "Document image file cannot be accessible."; 
		public const string MSG_FILE_NOT_FOUND = "Document image file does not exist."; 
		public const string MSG_FILE_NOT_READ = "Document image file cannot be read."; 
        public const string MSG_NO_DATA = "No Data.";
        public const string MSG_UNKOWN_TAG = "Unknown tag.";
        public const string MSG_UNKOWN_SEARCH_TYPE = "Unknown Search Type.";
        public const string MSG_NUMBER_NOT_CORRECT = "Number List is not correct.";
        public const string MSG_CUSTOM_NOT_CORRECT = "Customer List is not correct.";
        public const string MSG_DAY_LESS_0 = "Day Different less 0.";
        public const string MSG_DAY_MORE_30 = "Day Different over 30.";
        public const string MSG_SEARCH_BY_ERR = "Search By is not correct.";
        public const string MSG_STATUS_ERR = "Status is not correct.";
        public const string MSG_OUT_DATA_TYPE_ERR = "Output Data Type is not correct.";
        public const string MSG_CUSTOMER_TYPE_ERR = "Customer Type is not correct.";
        public const string MSG_CUSTOMER_TYPE_SHIPPER_ERR = "Shipper of Customer Type is not correct.";
        public const string MSG_CUSTOMER_TYPE_CONSIGNEE_ERR = "Consignee of Customer Type is not correct.";
        public const string MSG_CUSTOMER_TYPE_BILLTO_ERR = "Bill To of Customer Type is not correct.";
        public const string MSG_NO_COMPANY_ID = "Cannot find company id.";
		/// <summary>
		/// The escaped backslash yields a single leading backslash, so the value reads as a
		/// relative path segment to append to a base directory.
		/// </summary>
		public const string IMG_PATH = "\\image"; 

		public const string Q_TYPE = "Quick";
		public const string A_TYPE = "Advanced";

		public const string Q_CUST_ALL = "*ALL";
		public const string A_CUST_VISIBLE = "*VISIBLE";

        public const string METHOD_TNT = "WS Track and Trace";
        public const string METHOD_INV_SCH = "WS Invoice Summary";
        public const string METHOD_INV_DTL = "WS Invoice Detail";
        public const string METHOD_INV_RPT = "WS Document Retr";


        /// <summary>
        /// For example, GetOkResult("&lt;n&gt;1&lt;/n&gt;") returns the XML declaration followed by
        /// &lt;minovio&gt;&lt;result&gt;OK&lt;/result&gt;&lt;data&gt;&lt;n&gt;1&lt;/n&gt;&lt;/data&gt;&lt;/minovio&gt;.
        /// </summary>
        public static string GetOkResult(string strOutData)
        {
            // The 5 is only a starting capacity; StringBuilder grows as text is appended, so
            // payload length is not limited by it.
            StringBuilder strBuild = new StringBuilder(5);
            strBuild.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            strBuild.Append("<minovio><result>");
            strBuild.Append(Comm.OK);
            strBuild.Append("</result><data>");
            strBuild.Append(strOutData);
            strBuild.Append("</data></minovio>");
            return strBuild.ToString();
        }

        /// <summary>
        /// Same envelope as GetOkResult with ERR as the flag, so a message such as MSG_NO_DATA
        /// passed here ends up as the text of the data element.
        /// </summary>
        public static string GetErrResult(string strOutData)
        {
            StringBuilder strBuild = new StringBuilder(5);
            strBuild.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            strBuild.Append("<minovio><result>");
            strBuild.Append(Comm.ERR);
            strBuild.Append("</result><data>");
            strBuild.Append(strOutData);
            strBuild.Append("</data></minovio>");
            return strBuild.ToString();
        }

    }
}
