/*
 * Builds on disk a dated multipage TIFF and a matching PDF from a list of document image files,
 * and also reads or writes whole files as byte arrays. Copy is the entry point: it makes sure the
 * image folder exists and derives the destination name. It then creates the TIFF through
 * CreateMultipageTIF only if that file is absent, and the PDF beside it through PdfConvert only if
 * that is absent. Callers read DestPathAndName after Copy to find the result. Methods report
 * failure as an exception message string, with OK meaning success, except CombineTif and
 * CreateMultipageTIF, which throw.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace EldaTec
{
    class ImgFile
    {
        private string mProNumber;
        private string mDocType;
        /// <summary>
        /// Source image files in page order; Copy passes this same list to both the TIFF builder
        /// and the PDF builder.
        /// </summary>
        private List<string> mPathAndNames;
        /// <summary>
        /// Set by Copy once the folder check passes; before that it is null.
        /// </summary>
        private string mDestPathAndName;

        public ImgFile(string proNumber, string docType, List<string> pathAndNames)
        {
            mProNumber = proNumber;
            mDocType = docType;
            mPathAndNames = pathAndNames;
        }
        /// <summary>
        /// Returns OK or an error message. Files are reused by name, so a second request on the
        /// same day for the same pro number and document type returns the existing files without
        /// rebuilding them.
        /// </summary>
        public string Copy()
        {
            string strRet = CheckImgPath();
            if (strRet != "OK")
                return strRet;

            // The name carries today's date, so each day gets its own file set; for example pro
            // 12345 and type POD give 12345-POD-yyyyMMdd.tif under strImgPath.
            mDestPathAndName = GetDestImgPathAndName(mProNumber);
            try
            {
                if (!File.Exists(mDestPathAndName))
                {
                    CreateMultipageTIF(mPathAndNames, mDestPathAndName);
                }
            }
            catch (Exception e)
            {
                //remove what a failed creation wrote, so that the next request creates it anew
                File.Delete(mDestPathAndName);
                strRet = e.Message;
                return strRet;
            }

            try
            {
                // The PDF name is the TIFF name with .tif replaced, but the PDF is built from the
                // source files, not from the TIFF.
                string pdfFileName = mDestPathAndName.Replace(".tif", ".pdf");
                if (!File.Exists(pdfFileName))
                {
                    PdfConvert pdfConvert = new PdfConvert();
                    pdfConvert.TiffsToPdf(mPathAndNames, pdfFileName);
                }
            }
            catch (Exception e)
            {
                // A PDF failure returns its message, but the TIFF already written stays in place.
                strRet = e.Message;
            }
                       
            return strRet;
        }

        /// <summary>
        /// Returns OK when the configured image folder exists or was just created, otherwise the
        /// exception message.
        /// </summary>
        private string CheckImgPath()
        {
            string strRet = "OK";
            DirectoryInfo mDirectoryInfo = new DirectoryInfo(ConfigData.strImgPath);
            try
            {
                if (mDirectoryInfo.Exists)
                {
                    return strRet;
                }
                else
                {
                    mDirectoryInfo.Create();
                }
            }
            catch (Exception e)
            {
                strRet = e.Message;
            }
            return strRet;
        }

        private string GetDestImgPathAndName(string mProNumber)
        {
            StringBuilder sb = new StringBuilder(7);
            // strImgPath is joined directly to the file name, so it must end with a directory
            // separator for the file to land inside the folder.
            sb.Append(ConfigData.strImgPath);
            sb.Append(mProNumber);
            sb.Append("-");
            sb.Append(mDocType);
            sb.Append("-");
            sb.Append(DateTime.Now.ToString("yyyyMMdd"));
            sb.Append(".tif");
            return sb.ToString();
        }


        /// <summary>
        /// Loads a whole file into bytes. If it fails, bytes may be null or partly filled, and the
        /// message is returned.
        /// </summary>
        public string Read(string fileName, out byte[] bytes)
        {
            string strRet = "OK";
            bytes = null;
            try
            {
                using (System.IO.FileStream fileStream =
                          new System.IO.FileStream(fileName,
                          System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {

                    // Create a byte array of file stream length
                    bytes = new byte[fileStream.Length];

                    //Read block of bytes from stream into the byte array
                    System.Int32 intNumberBytes = (System.Int32)fileStream.Length;
                    System.Int32 intNumberBytesToRead = intNumberBytes;
                    System.Int32 intNumberBytesRead = 0;
                    // Loops because one Read call may return fewer bytes than asked for; it stops
                    // early if the stream ends before Length bytes have arrived.
                    while (intNumberBytesToRead > 0)
                    {
                        // Read may return anything from 0 to numBytesToRead. 
                        int n = fileStream.Read(bytes, intNumberBytesRead, intNumberBytesToRead);

                        // Break when the end of the file is reached. 
                        if (n == 0)
                            break;
                        intNumberBytesRead += n;
                        intNumberBytesToRead -= n;
                    }
                    fileStream.Close();
                }
            }
            catch (Exception e)
            {

                strRet = e.Message;
            }
            return strRet;
        }
        /// <summary>
        /// FileMode.Create overwrites an existing file. A null array fails on bytes.Length, and
        /// that message is returned.
        /// </summary>
        public string Write(string fileName, byte[] bytes)
        {
            string strRet = "OK";
            try
            {
                int fileLen = bytes.Length;

                using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    //write to buffer
                    fileStream.Write(bytes, 0, fileLen);
                }
            }
            catch (Exception e)
            {

                strRet = e.Message;
            }
   
            return strRet;
        }

        public string DestPathAndName 
        {
            get { return mDestPathAndName; }
        }

        /// <summary>
        /// Stacks the images vertically into one bitmap as wide as the widest input and as tall as
        /// all inputs together. For example, inputs of 800x600 and 1000x400 give 1000x1000, and the
        /// narrower image leaves a black strip on its right.
        /// </summary>
        public Image CombineTif(List<string> files)
        {
            //read all images into memory
            List<Image> imgs = new List<Image>();
            Image finalImage = null;

            try
            {
                int width = 0;
                int height = 0;

                foreach (string image in files)
                {
                    //create a Bitmap from the file and add it to the list
                    Image img = Image.FromFile(image);

                    //update the size of the final bitmap
                    width = img.Width > width ? img.Width : width;
                    height += img.Height;
                    imgs.Add(img);
                }

                //create a bitmap to hold the combined image
                finalImage = new Bitmap(width, height);

                //get a graphics object from the image so we can draw on it
                using (Graphics g = Graphics.FromImage(finalImage))
                {
                    //set background color
                    g.Clear(Color.Black);

                    //go through each image and draw it on the final image
                    int iOffset = 0;
                    foreach (Image img in imgs)
                    {
                        g.DrawImage(img,
                          new Rectangle(0, iOffset, img.Width, img.Height));
                        // Each image starts directly below the one before it.
                        iOffset += img.Height;
                    }
                }

                return finalImage;
            }
            catch (Exception e)
            {
                // On failure the partly built result is released and the exception is rethrown;
                // the caller owns the bitmap only on success.
                if (finalImage != null)
                    finalImage.Dispose();

                throw e;
            }
            finally
            {
                //clean up memory
                foreach (Image image in imgs)
                {
                    // Source images are disposed on both paths; the returned bitmap keeps the
                    // pixels that were drawn onto it.
                    image.Dispose();
                }
            }
        }

        /// <summary>
        /// Writes every frame of every source file, in list order, into one LZW-compressed TIFF.
        /// The first frame is saved with the MultiFrame flag to open the file, and each later frame
        /// is appended with SaveAdd on that first image, so Save must come before any SaveAdd. A
        /// missing or unreadable source throws after the open images are disposed.
        /// </summary>
        public void CreateMultipageTIF(List<string> sources, string Filename) 
        {
            //get TIFF format
            ImageCodecInfo info = null;
            // Picks the system encoder whose MIME type is image/tiff.
            foreach (ImageCodecInfo ice in ImageCodecInfo.GetImageEncoders())
            {
                if (ice.MimeType == "image/tiff")
                {
                    info = ice;
                    break;
                }
            }

            //prepare encoder parameters
            EncoderParameters parms = new EncoderParameters(2);

            //if first Page, then save
            bool first = true;

            //Save the pages
            Image firstPage = null;
            Image pages = null;
            try
            {
                for (int i = 0; i < sources.Count; i++)
                {

                    // Checked before loading, so a missing file gives this message rather than the
                    // loader's own exception.
                    if (!System.IO.File.Exists(sources[i]))
                    {
                        throw new Exception("Document image file does not exist.");
                    }

                    try
                    {
                        pages = Image.FromFile(sources[i]);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Document image file cannot be read.", ex);
                    }

                    // The file's first frame dimension is used to count and select its pages.
                    Guid objGuid = pages.FrameDimensionsList[0];
                    FrameDimension frameDimension = new FrameDimension(objGuid);

                    for (int j = 0; j < pages.GetFrameCount(frameDimension); j++)
                    {                    
                        //Save the various pages as separate frames
                        pages.SelectActiveFrame(frameDimension, j);

                        //set the encode parameter
                        parms.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, Convert.ToInt32(EncoderValue.CompressionLZW));

                        //First Frame, Save parameters
                        if (first)
                        {
                            // A clone is kept as the image that all later frames are added to, so
                            // each source image can be disposed once its frames are written.
                            firstPage = (Image)pages.Clone();

                            parms.Param[1] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, Convert.ToInt32(EncoderValue.MultiFrame));                        

                            //Save the first page
                            firstPage.Save(Filename, info, parms);

                            first = false;

                        }
                        else
                        {
                            // Later frames use the FrameDimensionPage flag, which adds each one as
                            // a new page of the file opened by the first Save.
                            parms.Param[1] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, Convert.ToInt32(EncoderValue.FrameDimensionPage));                                                                                                                      

                            //if it is not the starting page, add it
                            firstPage.SaveAdd(pages, parms); //save the page to the existing image
                        }
                    }

                    //close the image: SaveAdd locks the image otherwise
                    pages.Dispose();
                }
            }
            catch
            {
                //close the images: their files stay locked otherwise
                if (pages != null) pages.Dispose();
                if (firstPage != null) firstPage.Dispose();
                throw;
            }

            parms.Dispose();

            //cleanup
            firstPage.Dispose();    //close the object Image
        }

    }


}
