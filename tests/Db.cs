using System.Data.Odbc;

namespace EldaTec.Tests
{
	// runs SQL on the stand-in database, through the library's own connection string
	static class Db
	{
		public static object Scalar(string sql)
		{
			using (OdbcConnection conn = new OdbcConnection(ConfigData.strConnDdb))
			{
				conn.Open();
				return new OdbcCommand(sql, conn).ExecuteScalar();
			}
		}

		public static long Logged(string program)
		{
			return (long)Scalar("select count(*) from web_stats_raw where program = '" + program + "'");
		}
	}
}
