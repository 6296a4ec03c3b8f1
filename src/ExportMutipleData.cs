using System.Data;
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
			DataSet dataSet = new DataSet();
			string result = Export.Fill(conn, sql, adapter => adapter.Fill(dataSet));
			if (result == "OK") ds = dataSet;
			return result;
		}

		public string ExportTo(DataSet ds, int iType, ref string output)
		{
			bool hasRows = ds.Tables.Cast<DataTable>().Any(t => t.Rows.Count > 0);
			return Export.WriteXml(hasRows, iType, ds.WriteXmlSchema, ds.WriteXml, ref output);
		}
	}
}
