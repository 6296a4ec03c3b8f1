/*
 * Holds process-wide connection strings and paths in static fields, which the static constructor
 * fills once from the assembly's configuration file. GetConfigData reads the raw entries through
 * Config. It then builds ODBC connection strings by putting the SQL Server driver in front and
 * appending the user name and key from app settings. Any failure is caught and its message
 * returned instead of thrown, so fields not yet assigned stay null for later readers.
 */
using System;
using System.Linq;
using System.Text;

namespace EldaTec
{
	public class ConfigData
	{
		public static string strConnDdb = null;
		public static string strConnDdbLog = null;
		public static string strConnImg = null;
		public static string strConnDb2 = null;
		public static string strImpersonateKey = null;
		public static string strNetFolderKey = null;
		public static string strProPath = null;
		public static string strImgPath = null;
		public static string strUrlPath = null;

		// the settings are loaded before the first connection string is read
		static ConfigData()
		{
			GetConfigData();
		}

		public static string GetConfigData()
		{
			string result = "OK";
			try
			{
				Config cfg = new Config();
				strProPath = cfg.GetProPath();
				System.Configuration.Configuration config = cfg.GetConfiguration();
				string eDDB = cfg.GetConnectionStrings(config, "EBDSql");
				string EzImg = cfg.GetConnectionStrings(config, "ImgConnection");
				string eLog = cfg.GetConnectionStrings(config, "LogSql");
				strConnDb2 = cfg.GetConnectionStrings(config, "AS400");
				string edName = cfg.GetAppSettings(config, "edname");
				string edKey = cfg.GetAppSettings(config, "edkey");
				strUrlPath = cfg.GetAppSettings(config, "urlpath");
				strImgPath = cfg.GetAppSettings(config, "imgpath");
				strImpersonateKey = cfg.GetAppSettings(config, "impersonatekey");
				strNetFolderKey = cfg.GetAppSettings(config, "netfolderkey");

				// Each stored entry is appended right after the driver and directly before UID, so
				// it must end with its own separator, e.g. Server=s;Database=d; gives Driver={SQL
				// Server};Server=s;Database=d;UID=u;PWD=k. The 6 and 5 passed to the builders are
				// only starting capacities.
				StringBuilder mConnDdb = new StringBuilder(6);
				mConnDdb.Append("Driver={SQL Server};");
				mConnDdb.Append(eDDB);
				mConnDdb.Append("UID=");
				mConnDdb.Append(edName);
				mConnDdb.Append(";PWD=");
				mConnDdb.Append(edKey);
				strConnDdb = mConnDdb.ToString();
				// The log connection is built the same way from the LogSql entry and reuses the
				// same user name and key.
				strConnDdbLog = "Driver={SQL Server};" + eLog + "UID=" + edName + ";PWD=" + edKey;

				StringBuilder mConnImg = new StringBuilder(5);
				mConnImg.Append("Driver={SQL Server};");
				mConnImg.Append(EzImg);
				mConnImg.Append("UID=");
				mConnImg.Append(edName);
				// The image connection carries the user name with an empty PWD value.
				mConnImg.Append(";PWD=;");
				strConnImg = mConnImg.ToString();
			}
			catch (Exception e)
			{
				result = e.Message;
			}

			return result;
		}
	}
}
