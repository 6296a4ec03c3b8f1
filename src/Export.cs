using System;
using System.Data;
using System.Data.Odbc;
using System.Text;
using System.Xml;

namespace MinovioExport
{
	/// <summary>
	/// Runs a query through ODBC into a DataTable and writes the table as XML content for the
	/// result envelope.
	/// </summary>
	public class Export
	{
		public string GetDataTable(string conn, string sql, string tableName, ref DataTable dt)
		{
			string result = "OK";
			try
			{
				DataTable table = new DataTable(tableName);
				using (OdbcDataAdapter adapter = new OdbcDataAdapter(sql, conn))
				{
					adapter.Fill(table);
				}
				dt = table;
			}
			catch (Exception e)
			{
				result = e.Message;
			}
			return result;
		}

		/// <summary>
		/// iType 0, 1, 2 is the XmlWriteMode (WriteSchema, IgnoreSchema, DiffGram); 3 writes the
		/// schema alone. Without rows the output stays null.
		/// </summary>
		public string ExportTo(DataTable dt, int iType, ref string output)
		{
			string result = "OK";
			try
			{
				if (dt.Rows.Count > 0)
					output = WriteXml(iType, dt.WriteXmlSchema, dt.WriteXml);
			}
			catch (Exception e)
			{
				result = e.Message;
			}
			return result;
		}

		// no XML declaration: the text goes inside the envelope's data element
		internal static string WriteXml(int iType, Action<XmlWriter> writeSchema, Action<XmlWriter, XmlWriteMode> writeData)
		{
			StringBuilder sb = new StringBuilder();
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.OmitXmlDeclaration = true;
			using (XmlWriter writer = XmlWriter.Create(sb, settings))
			{
				if (iType == 3) writeSchema(writer);
				else writeData(writer, (XmlWriteMode)iType);
			}
			return sb.ToString();
		}
	}
}
