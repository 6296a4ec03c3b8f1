using System;
using System.Data;
using System.Data.Odbc;
using System.Linq;

namespace MinovioExport
{
	/// <summary>
	/// The same as Export for a query (a stored procedure) that returns several result sets.
	/// </summary>
	public class ExportMutipleData
	{
		public string GetDataSet(string conn, string sql, ref DataSet ds)
		{
			string result = "OK";
			try
			{
				DataSet dataSet = new DataSet();
				using (OdbcDataAdapter adapter = new OdbcDataAdapter(sql, conn))
				{
					adapter.Fill(dataSet);
				}
				ds = dataSet;
			}
			catch (Exception e)
			{
				result = e.Message;
			}
			return result;
		}

		public string ExportTo(DataSet ds, int iType, ref string output)
		{
			string result = "OK";
			try
			{
				if (ds.Tables.Cast<DataTable>().Any(t => t.Rows.Count > 0))
					output = Export.WriteXml(iType, ds.WriteXmlSchema, ds.WriteXml);
			}
			catch (Exception e)
			{
				result = e.Message;
			}
			return result;
		}
	}
}
