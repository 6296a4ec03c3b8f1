/*
 * Checks Export.ExportTo on a small in-memory province table. For each output type it checks the
 * mix of schema, data and diffgram markup, and it checks that an empty table writes nothing.
 */
using System.Data;
using System.Xml.Linq;
using MinovioExport;
using Xunit;

namespace EldaTec.Tests
{
	public class ExportTests
	{
		static DataTable Table(params string[] names)
		{
			DataTable dt = new DataTable("Provinces");
			dt.Columns.Add("prov_code");
			foreach (string name in names) dt.Rows.Add(name);
			// AcceptChanges turns the added rows into unchanged ones, so the DiffGram of type 2
			// carries them as plain current data.
			dt.AcceptChanges();
			return dt;
		}

		[Theory]
		[InlineData(0, true, true, false)]
		[InlineData(1, false, true, false)]
		[InlineData(2, false, true, true)]
		[InlineData(3, true, false, false)]
		public void ExportToWritesTheOutputType(int iType, bool schema, bool data, bool diffGram)
		{
			string output = null;
			Assert.Equal("OK", new Export().ExportTo(Table("ON", "QC"), iType, ref output));
			Assert.DoesNotContain("<?xml", output);
			Assert.Equal(schema, output.Contains("<xs:schema"));
			Assert.Equal(data, output.Contains("<prov_code>QC</prov_code>"));
			Assert.Equal(diffGram, output.Contains("diffgram"));
			// The output must parse inside the OK envelope, which works only because no XML
			// declaration is written.
			XDocument.Parse(Comm.GetOkResult(output));
		}

		[Fact]
		public void ExportToLeavesTheOutputNullWithoutRows()
		{
			string output = null;
			Assert.Equal("OK", new Export().ExportTo(Table(), 1, ref output));
			// WriteXml skips all writing without rows, so the null stays while "OK" is still
			// returned.
			Assert.Null(output);
		}
	}
}
