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
			DataTable table = new DataTable(tableName);
			string result = Fill(conn, sql, adapter => adapter.Fill(table));
			if (result == "OK") dt = table;
			return result;
		}

		public string ExportTo(DataTable dt, int iType, ref string output)
		{
			return WriteXml(dt.Rows.Count > 0, iType, dt.WriteXmlSchema, dt.WriteXml, ref output);
		}

		// runs the query into what fill fills: "OK" or the error's message
		internal static string Fill(string conn, string sql, Action<OdbcDataAdapter> fill)
		{
			string result = "OK";
			try
			{
				using (OdbcDataAdapter adapter = new OdbcDataAdapter(sql, conn))
				{
					fill(adapter);
				}
			}
			catch (Exception e)
			{
				result = e.Message;
			}
			return result;
		}

		/// <summary>
		/// iType 0, 1, 2 is the XmlWriteMode (WriteSchema, IgnoreSchema, DiffGram); 3 writes the
		/// schema alone. Without rows the output stays null. No XML declaration: the text goes
		/// inside the envelope's data element.
		/// </summary>
		internal static string WriteXml(bool hasRows, int iType, Action<XmlWriter> writeSchema,
			Action<XmlWriter, XmlWriteMode> writeData, ref string output)
		{
			string result = "OK";
			try
			{
				if (hasRows)
				{
					StringBuilder sb = new StringBuilder();
					XmlWriterSettings settings = new XmlWriterSettings();
					settings.OmitXmlDeclaration = true;
					using (XmlWriter writer = XmlWriter.Create(sb, settings))
					{
						if (iType == 3) writeSchema(writer);
						else writeData(writer, (XmlWriteMode)iType);
					}
					output = sb.ToString();
				}
			}
			catch (Exception e)
			{
				result = e.Message;
			}
			return result;
		}
	}
}
