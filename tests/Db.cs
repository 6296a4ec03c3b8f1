using System.Data.Odbc;

namespace EldaTec.Tests
{
	// runs SQL with ? parameters on the stand-in database, through the library's own connection string
	static class Db
	{
		public static object Scalar(string sql, params object[] values)
		{
			using (OdbcConnection conn = new OdbcConnection(ConfigData.strConnDdb))
			{
				conn.Open();
				OdbcCommand cmd = new OdbcCommand(sql, conn);
				foreach (object value in values) cmd.Parameters.AddWithValue("@p" + cmd.Parameters.Count, value);
				return cmd.ExecuteScalar();
			}
		}

		public static long Logged(string program)
		{
			return (long)Scalar("select count(*) from web_stats_raw where program = ?", program);
		}
	}
}
