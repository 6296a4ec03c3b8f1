/*
 * Runs one library call from the command line. The first argument picks a class, the rest are
 * passed on in order, and the reply text is printed. The count of the remaining arguments chooses
 * between overloads and constructors, so one name serves both the form with a password and the
 * form without.
 */
using System;
using System.Linq;
using EldaTec;

namespace Example
{
	/// <summary>
	/// Does the web service's part: creates the class that the first argument names, calls it with
	/// the other arguments in the order of that call, and prints the reply.
	/// </summary>
	class Program
	{
		static int Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.WriteLine("usage: Example.exe NAME ARGS...  (UserObj, GetProvinces, GetCustomers, GetTntDetail, GetInvDetail, SearchTnt, SearchInvoice, ReportInvoice, ImgUrl, ImgData, TiffToPdf)");
				return 1;
			}
			string[] a = args.Skip(1).ToArray();
			// Four remaining arguments pick the constructor that takes a password, three pick the
			// one without. For example, "SearchTnt user pw request 1" leaves four.
			bool pswd = a.Length == 4;
			string reply;
			switch (args[0])
			{
				case "UserObj": reply = new UserObj().GetUserInfo(a[0], a[1], a[2]); break;
				case "GetProvinces": reply = a.Length == 3 ? new GetProvinces().GetData(a[0], a[1], a[2]) : new GetProvinces().GetData(a[0], a[1]); break;
				case "GetCustomers": reply = a.Length == 3 ? new GetCustomers().GetData(a[0], a[1], a[2]) : new GetCustomers().GetData(a[0], a[1]); break;
				case "GetTntDetail": reply = new GetTntDetail().GetData(a[0], a[1], a[2], a[3]); break;
				case "GetInvDetail": reply = new GetInvDetail().GetData(a[0], a[1], a[2], a[3]); break;
				case "SearchTnt": reply = (pswd ? new SearchTnt(a[0], a[1], a[2], a[3]) : new SearchTnt(a[0], a[1], a[2])).GetData(); break;
				case "SearchInvoice": reply = (pswd ? new SearchInvoice(a[0], a[1], a[2], a[3]) : new SearchInvoice(a[0], a[1], a[2])).GetData(); break;
				case "ReportInvoice": reply = (pswd ? new ReportInvoice(a[0], a[1], a[2], a[3]) : new ReportInvoice(a[0], a[1], a[2])).GetData(); break;
				case "ImgUrl": reply = new ImgPro(a[0], a[1], a[2], a[3], a[4]).GetImgUrl(); break;
				case "ImgData": reply = new ImgPro(a[0], a[1], a[2], a[3], a[4]).GetImgData(); break;
				case "TiffToPdf":
					// Two arguments convert one TIFF. With more, all but the last are source files
					// and the last is the PDF: "a.tif b.tif out.pdf" gives two pages in out.pdf.
					if (a.Length == 2) new PdfConvert().TiffToPdf(a[0], a[1]);
					else new PdfConvert().TiffsToPdf(a.Take(a.Length - 1).ToList(), a.Last());
					// No reply text is used here, so the output path is printed in its place.
					reply = a.Last();
					break;
				default: reply = "Unknown name: " + args[0]; break;
			}
			Console.WriteLine(reply);
			return 0;
		}
	}
}
