/*
 * Shared static helpers. SqlEscape doubles single quotes for text placed inside SQL string
 * literals. The two WriteLogsInDb overloads insert an activity record through ODBC, and
 * GetCompanyId looks up a user's company id in the main database. The three-argument log writer
 * and GetCompanyId both connect with ConfigData.strConnDdb. Neither logging overload returns a
 * status to its caller.
 */
using System;
using System.Data;
using System.Data.Odbc;


namespace EldaTec
{
	class Utilities
	{
		public static string SqlEscape(string value)
		{
			// Null passes through unchanged; it's becomes it''s.
			if (value == null) return value;
			return value.Replace("'", "''");
		}

		public static void WriteLogsInDb(string mName, string mProgram)
		{
			// This overload takes its connection string from Comm rather than ConfigData, and
			// stamps the row with the local time from DateTime.Now.
			OdbcConnection conn = new OdbcConnection(Comm.strConnDdb_log);
			OdbcCommand cmd = new OdbcCommand("INSERT INTO user_activity " +
				" (u_login_name, program, date_time)" +
				" Values(?, ?, ?)", conn);

			OdbcParameter parLocName = cmd.Parameters.Add("@u_login_name", OdbcType.NVarChar, 50);
			OdbcParameter parProgram = cmd.Parameters.Add("@program", OdbcType.NVarChar, 50);
			OdbcParameter parop_dt_tim = cmd.Parameters.Add("@date_time", OdbcType.DateTime);
			parop_dt_tim.Value = DateTime.Now;

			OdbcTransaction trans = null;

			try
			{
				conn.Open();
				// The single insert runs in a transaction; on an ODBC error it is rolled back, and
				// an error from the rollback itself is ignored.
				trans = conn.BeginTransaction();
				cmd.Transaction = trans;

				parLocName.Value = mName;
				parProgram.Value = mProgram;

				cmd.ExecuteNonQuery();
				trans.Commit();
			}
			catch (OdbcException)
			{
				try { if (trans != null) trans.Rollback(); }
				catch { }
			}
			finally
			{
				// The command and connection are released on every path, including exceptions that
				// are not caught here.
				cmd.Dispose();
				conn.Close();
			}
		}

		public static void WriteLogsInDb(string mName, string mProgram, string mCompanyId)
		{
			OdbcConnection conn = null;
			OdbcCommand cmd = null;
			try
			{
				// Uses the main connection rather than the log one, and null arguments are sent as
				// empty strings.
				string connString = ConfigData.strConnDdb;
				conn = new OdbcConnection(connString);
				conn.Open();

				string strSql = "{call spcl_WebStatsRaw_Insert(?, ?, ?)}";
				cmd = new OdbcCommand(strSql, conn);
				cmd.Parameters.AddWithValue("@name", mName ?? "");
				cmd.Parameters.AddWithValue("@program", mProgram ?? "");
				cmd.Parameters.AddWithValue("@company_id", mCompanyId ?? "");
				// Any exception, from opening the connection or from the insert, is swallowed by
				// the empty catch below, so a failed log entry leaves the caller's result
				// unchanged.
				cmd.ExecuteNonQuery();
				cmd.Dispose();
				cmd = null;
			}
			catch (Exception)
			{
			}
			finally
			{
				if (conn != null) conn.Close();
				if (cmd != null) cmd.Dispose();
			}
		}

		public static string GetCompanyId(string mName, out string companyId)
		{
			string result = "OK";
			companyId = "";
			try
			{
				string connString = ConfigData.strConnDdb;
				// If several rows share the logon name, only the first is used.
				string strSql = "SELECT company_id FROM userobject where u_logon_name = '" + SqlEscape(mName) + "'";
				string TableName = "userobject";
				MinovioExport.Export export = new MinovioExport.Export();
				DataTable eManData = null;
				result = export.GetDataTable(connString, strSql, TableName, ref eManData);
				if (result == "OK" && eManData != null)
				{
					// An empty table gives the not-found message. When no table comes back at all,
					// that message replaces any query error. companyId stays empty on every
					// failure.
					if (eManData.Rows == null || eManData.Rows.Count == 0) result = "Cannot find company id.";
					else companyId = eManData.Rows[0]["company_id"].ToString();
				}
				else if (eManData == null) result = "Cannot find company id.";
			}
			catch (Exception e)
			{
				result = e.Message;
			}

			return result;
		}
	}
}
