using System;
using System.Drawing;
using System.IO;
using PdfSharpCore.Pdf.IO;
using Xunit;

namespace EldaTec.Tests
{
	// document images of pro bill 5001 (db/sample.sql): alice-ws may have BOL and POD, bob-ws POD only
	public class ImageJobTests
	{
		// the BOL and the POD of 5001 become TIFFs of this test's own, 40 and 30 pixels wide, and
		// the copies that an earlier call wrote are removed
		public ImageJobTests()
		{
			if (Directory.Exists(ConfigData.strImgPath)) Directory.Delete(ConfigData.strImgPath, true);
			Db.Scalar("update IMGPath set IPPath = ? where ippathkey = 1", PdfConvertTests.MakeTiff("bol.tif", 40, 30));
			Db.Scalar("update IMGPath set IPPath = ? where ippathkey = 2", PdfConvertTests.MakeTiff("pod.tif", 30, 40));
		}

		[Theory]
		[InlineData("BOL", "tif")]
		[InlineData("POD", "pdf")]
		public void ImgUrlNamesTheWrittenFile(string docType, string imgType)
		{
			string url = Reply.Data(new ImgPro("alice-ws", "ws-pw", docType, "5001", imgType).GetImgUrl());
			string file = url.Substring(ConfigData.strUrlPath.Length);
			Assert.StartsWith(ConfigData.strUrlPath + "5001-" + docType + "-", url);
			Assert.EndsWith("." + imgType, url);
			Assert.True(File.Exists(ConfigData.strImgPath + file));
		}

		[Fact]
		public void ImgDataIsTheDocumentAsTiffOrPdf()
		{
			byte[] tif = Convert.FromBase64String(Reply.Data(new ImgPro("alice-ws", "ws-pw", "POD", "5001", "tif").GetImgData()));
			using (Image image = Image.FromStream(new MemoryStream(tif))) Assert.Equal(30, image.Width);
			byte[] pdf = Convert.FromBase64String(Reply.Data(new ImgPro("alice-ws", "ws-pw", "BOL", "5001", "pdf").GetImgData()));
			using (var doc = PdfReader.Open(new MemoryStream(pdf), PdfDocumentOpenMode.Import)) Assert.Equal(1, doc.PageCount);
		}

		// the BOL of 5003 is two image files: under Mono the first request fails at the second file
		// (libgdiplus has no SaveAdd), and must leave nothing behind that a later request serves
		[Fact]
		public void ADocumentOfTwoFilesAnswersTheSameEachTime()
		{
			Db.Scalar("delete from IMGFind where ippathkey > 2");
			Db.Scalar("delete from IMGPath where ippathkey > 2");
			Db.Scalar("insert into IMGPath values (3, ?), (4, ?)", PdfConvertTests.MakeTiff("p1.tif"), PdfConvertTests.MakeTiff("p2.tif"));
			Db.Scalar("insert into IMGFind values (3, '5003', '1', 1), (4, '5003', '1', 1)");
			string first = new ImgPro("alice-ws", "ws-pw", "BOL", "5003", "tif").GetImgUrl();
			Assert.Equal(first, new ImgPro("alice-ws", "ws-pw", "BOL", "5003", "tif").GetImgUrl());
		}

		[Theory]
		[InlineData("alice-ws", "ws-pw", "INV", "5001", "tif", Comm.MSG_INCORRECT_DOC_TYPE)]
		[InlineData("alice-ws", "ws-pw", "BOL", "5001", "png", Comm.MSG_INCORRECT_IMG_TYPE)]
		[InlineData("alice-ws", "wrong", "BOL", "5001", "tif", Comm.MSG_INCORRECT_ACCOUNT)]
		[InlineData("bob-ws", "ws-pw", "BOL", "5004", "tif", Comm.MSG_REQUEST_NOT_ALLOWED)]
		[InlineData("alice-ws", "ws-pw", "BOL", "5004", "tif", Comm.MSG_RECORD_NOT_FOUND)]
		[InlineData("alice-ws", "ws-pw", "BOL", "5002", "tif", Comm.MSG_FILE_NOT_FOUND)]
		public void ImgUrlRefusesWhatMayNotBeHad(string account, string password, string docType, string proBill, string imgType, string message)
		{
			Assert.Equal(message, Reply.Error(new ImgPro(account, password, docType, proBill, imgType).GetImgUrl()));
		}
	}
}
