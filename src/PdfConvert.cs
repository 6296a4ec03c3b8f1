/*
 * Builds PDF files from image files with PdfSharpCore, one page per image. Each image is drawn at
 * its own size at the top-left corner of a default-size page.
 */
using System.Collections.Generic;
using PdfSharpCore.Pdf;
using PdfSharpCore.Drawing;

namespace EldaTec
{
    public class PdfConvert
    {

        public void TiffToPdf(string source, string destination)
        {
            PdfDocument document = new PdfDocument();
            document.Pages.Add(new PdfPage());
            XGraphics xgraphics = XGraphics.FromPdfPage(document.Pages[0]);
            XImage ximage = XImage.FromFile(source);
            xgraphics.DrawImage(ximage, 0, 0);
            ximage.Dispose();
            xgraphics.Dispose();
            document.Save(destination);
            document.Close();
            document.Dispose();
        }


        /// <summary>
        /// Adds pages in list order; i tracks the page just added, so each image lands on its own
        /// page.
        /// </summary>
        public void TiffsToPdf(List<string> sources, string destination)
        {
            PdfDocument document = new PdfDocument();
            int i = 0;
            foreach (string source in sources)
            {
                document.Pages.Add(new PdfPage());
                XGraphics xgraphics = XGraphics.FromPdfPage(document.Pages[i]);
                XImage ximage = XImage.FromFile(source);
                xgraphics.DrawImage(ximage, 0, 0);
                i++;
                // Each image and graphics object is disposed before the next file is read.
                ximage.Dispose();
                xgraphics.Dispose();
            }

            document.Save(destination);
            document.Close();
            document.Dispose();
        }
    }
}
