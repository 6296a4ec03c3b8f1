/*
 * Checks TIFF-to-PDF conversion. It writes small white TIFFs into a temporary folder, converts
 * them and counts the pages of the result with PdfSharpCore. MakeTiff is also used by the image
 * job tests, which point database paths at its files. Parallel runs are switched off for the whole
 * assembly, so tests that share these files and database rows run one at a time.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using EldaTec;
using PdfSharpCore.Pdf.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EldaTec.Tests
{
	public class PdfConvertTests
	{
		// a one-page white TIFF of the given size in the tests' temporary folder
		internal static string MakeTiff(string name, int width = 40, int height = 30)
		{
			string dir = Path.Combine(Path.GetTempPath(), "eldatec-tests");
			Directory.CreateDirectory(dir);
			string path = Path.Combine(dir, name);
			using (Bitmap bmp = new Bitmap(width, height))
			{
				using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.White);
				bmp.Save(path, ImageFormat.Tiff);
			}
			return path;
		}

		static int PageCount(string pdf)
		{
			using (var doc = PdfReader.Open(pdf, PdfDocumentOpenMode.Import)) return doc.PageCount;
		}

		[Fact]
		public void TiffToPdfWritesOnePage()
		{
			string tif = MakeTiff("one.tif");
			string pdf = Path.ChangeExtension(tif, ".pdf");
			// Deleting first keeps a PDF left by an earlier run from passing the page count.
			File.Delete(pdf);
			new PdfConvert().TiffToPdf(tif, pdf);
			Assert.Equal(1, PageCount(pdf));
		}

		[Fact]
		public void TiffsToPdfWritesAPageForEachFile()
		{
			// The second image has a different size, so the two pages come from differently shaped
			// sources.
			var sources = new List<string> { MakeTiff("a.tif"), MakeTiff("b.tif", 60, 20) };
			// ChangeExtension replaces ".tif", so a.tif becomes a.two.pdf and does not collide
			// with the single-file test's output.
			string pdf = Path.ChangeExtension(sources[0], ".two.pdf");
			File.Delete(pdf);
			new PdfConvert().TiffsToPdf(sources, pdf);
			Assert.Equal(2, PageCount(pdf));
		}
	}
}
