/*
 * Runs PDF jobs described by a StatusFile: splitting, page extraction, merging images or PDFs into
 * one document, image extraction, watermarking, encryption and decryption. Each public method
 * reads its inputs from the StatusFile: paths, passwords, page selections and the string options
 * in m_mapAttributes. It loads a Document with Aspose.Pdf, copies or stamps pages, saves to the
 * output path, and calls SetPercent at phase boundaries and inside its page or file loops. Page
 * selections become a HashSet of 1-based page numbers through ConverterHelper.GetPagesNumberSet,
 * and split points become an ordered list through GetPageIntervals. Except in PdfDecrpt, failures
 * are caught, logged, stored in m_strErrorInfo and written with WriteStatusFile, so callers learn
 * of them from the status file rather than from an exception.
 */
using Aspose.Pdf;
using Aspose.Pdf.Drawing;
using Aspose.Pdf.Facades;
using Aspose.Pdf.Operators;
using Aspose.Pdf.Text;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;

namespace PDFRuntime
{
    /// <summary>
    /// Has no fields, so each call takes all its state from the StatusFile it is given; AppendImage
    /// is the private helper MergePic uses to put one bitmap on a new page.
    /// </summary>
    class PdfFunction
    {
        /// <summary>
        /// Splits the selected pages into numbered PDFs inside the output folder. Split option 0
        /// starts a new file every N selected pages, where N is the first interval entry. Any other
        /// option treats the interval entries as page numbers after which a part ends. Pages
        /// outside the m_strPages selection are skipped and never count towards a part.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PdfSplit(StatusFile sf)
        {
            try
            {
                sf.SetPercent(1, 1, 20);
                Document doc;
                // A non-empty m_strPassword opens the input as a protected file; an empty one uses
                // the plain constructor. The other methods that open an input follow the same
                // rule.
                if (sf.m_strPassword.Length > 0)
                {
                    doc = new Document(sf.m_strInputFilePath, sf.m_strPassword);
                }
                else
                {
                    doc = new Document(sf.m_strInputFilePath);
                }

                // The watermark is applied to the source document before any page is copied out of
                // it.
                string waterMarkText = sf.m_mapAttributes[PdfAttribute.WATER_PRINT_TEXT];

                if (waterMarkText.Length > 0)
                {
                    ConverterHelper.AddImgWaterMark(doc, waterMarkText);
                }

                // Page numbers chosen by m_strPages, built against the actual page count; only
                // pages in this set are copied below.
                HashSet<int> set = ConverterHelper.GetPagesNumberSet(sf.m_strPages, doc.Pages.Count);


                sf.SetPercent(1, 1, 20);

                // Here the output path names a folder, not a file; it is created when missing.
                if (!Directory.Exists(sf.m_strOutputFilePath))
                {
                    Directory.CreateDirectory(sf.m_strOutputFilePath);
                }

                // Base name for every part. For an input named report.pdf, the parts are written
                // as report_1.pdf, report_2.pdf and so on, after CheckFileNameLength has processed
                // the name against the output folder.
                string strFileName = Path.GetFileNameWithoutExtension(sf.m_strInputFilePath);
                strFileName = ConverterHelper.CheckFileNameLength(sf.m_strOutputFilePath, strFileName);

                // Convert.ToInt32 throws on a non-numeric option; the catch below records that as
                // the job's error.
                int nSplitOption = Convert.ToInt32(sf.m_strPdfSplitOption);
                List<int> nPageinterval = ConverterHelper.GetPageIntervals(sf.m_strPdfSplitPages);

                // An empty interval list aborts the job with an exception, which the catch turns
                // into the status-file error.
                if (0 == nPageinterval.Count)
                {
                    throw new Exception("请选择正确的页码参数");
                }
                if (0 == nSplitOption)
                {
                    // Fixed-size parts. For example, with 10 pages all selected and an interval of
                    // 3, the parts are _1 (pages 1-3), _2 (4-6) and _3 (7-9). The leftover page 10
                    // becomes _4 after the loop.
                    int nIntervalSplit = nPageinterval[0];
                    int nSplitPages = 0;
                    int nDocCount = 0;
                    Document docResult = new Document();
                    for (int i = 1; i <= doc.Pages.Count; i++)
                    {
                        if (set.Contains(i))
                        {
                            docResult.Pages.Add(doc.Pages[i]);
                            nSplitPages++;
                            if (nSplitPages == nIntervalSplit)
                            {
                                // A full part is saved, disposed and replaced by an empty
                                // document, and the counter restarts. In this mode progress is
                                // reported only when a part is written.
                                nSplitPages = 0;
                                nDocCount++;
                                string strOutputPath = Path.Combine(sf.m_strOutputFilePath, strFileName) + "_" + nDocCount.ToString() + ".pdf";
                                docResult.Save(strOutputPath);
                                docResult.Dispose();
                                docResult = new Document();
                                sf.SetPercent(i, doc.Pages.Count, 60, false);
                            }
                        }
                    }

                    // Writes the remainder that did not fill a whole part; nothing is written when
                    // the selection ended exactly on a part boundary.
                    if (docResult.Pages.Count > 0)
                    {
                        nDocCount++;
                        string strOutputPath = Path.Combine(sf.m_strOutputFilePath, strFileName) + "_" + nDocCount.ToString() + ".pdf";
                        docResult.Save(strOutputPath);
                        docResult.Dispose();
                    }
                    // This branch disposes the source and returns here, so the last SetPercent in
                    // the try block runs only in the interval mode.
                    doc.Dispose();
                    return;
                }
                else
                {
                    // Interval mode. The current part covers pages greater than nSplitPages and up
                    // to nIntervalSplit, and nCount indexes the interval list. Trace with 10
                    // pages, all selected, intervals [3, 7]: pages 1-3 are added. Page 4 saves _1
                    // (1-3), starts a new part with 4 and moves the range to 4-7. Page 8 saves _2
                    // (4-7); with the list used up, the range becomes 8-10. The final block saves
                    // _3 (8-10).
                    int nSplitPages = 0;

                    int nCount = 0;
                    int nIntervalSplit = nPageinterval[nCount];
                    int nDocCount = 0;
                    Document docResult = new Document();
                    for (int i = 1; i <= doc.Pages.Count; i++)
                    {
                        if (set.Contains(i))
                        {
                            if (i > nSplitPages && i <= nIntervalSplit)
                            {
                                docResult.Pages.Add(doc.Pages[i]);
                            }
                            else if (i > nIntervalSplit)
                            {
                                // The first selected page beyond the range closes the current
                                // part; the count check avoids writing an empty file when no
                                // selected page fell inside the range just passed.
                                if (docResult.Pages.Count > 0)
                                {
                                    nDocCount++;
                                    string strOutput = Path.Combine(sf.m_strOutputFilePath, strFileName) + "_" + nDocCount.ToString() + ".pdf";
                                    docResult.Save(strOutput);
                                    docResult.Dispose();

                                    docResult = new Document();
                                }
                                // The page that crossed the boundary becomes the first page of the
                                // next part.
                                docResult.Pages.Add(doc.Pages[i]);

                                // Moves through the interval list until the range contains page i,
                                // so a run of unselected pages, or a non-increasing entry, can
                                // skip several boundaries at once. Once the list is used up, the
                                // upper bound becomes the page count, which is at least i, so the
                                // loop ends.
                                while (i > nIntervalSplit)
                                {
                                    nCount++;
                                    if (nCount < nPageinterval.Count)
                                    {
                                        nSplitPages = nIntervalSplit;
                                        nIntervalSplit = nPageinterval[nCount];
                                    }
                                    else
                                    {
                                        nSplitPages = nIntervalSplit;
                                        nIntervalSplit = doc.Pages.Count;
                                    }
                                }

                                sf.SetPercent(i, doc.Pages.Count, 60, false);
                            }
                        }
                    }

                    // Saves the last part, which holds every selected page after the final
                    // boundary.
                    if (docResult.Pages.Count > 0)
                    {
                        nDocCount++;
                        string strOutput = Path.Combine(sf.m_strOutputFilePath, strFileName) + "_" + nDocCount.ToString() + ".pdf";
                        docResult.Save(strOutput);
                        docResult.Dispose();
                    }
                }
                doc.Dispose();
                sf.SetPercent(1, 1, 60);
            }
            catch (Exception ex)
            {
                // The full exception text goes to the log and to m_strErrorInfo, and
                // WriteStatusFile persists it; the method then returns normally.
                sf.WriteLogFile(ex.ToString());
                sf.m_strErrorInfo = ex.ToString();
                sf.WriteStatusFile();
            }
        }

        /// <summary>
        /// Saves the selected pages of the input as one PDF at m_strOutputFilePath, which in this
        /// method is a file path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PdfExtract(StatusFile sf)
        {
            try
            {
                sf.SetPercent(1, 1, 20);
                Document doc;
                if (sf.m_strPassword.Length > 0)
                {
                    doc = new Document(sf.m_strInputFilePath, sf.m_strPassword);
                }
                else
                {
                    doc = new Document(sf.m_strInputFilePath);
                }

                HashSet<int> set = ConverterHelper.GetPagesNumberSet(sf.m_strPages, doc.Pages.Count);

                // When the selection covers every page, the loaded document is saved unchanged.
                // Otherwise the chosen pages are copied into a new Document that replaces doc.
                // Because the loop runs from 1 upward and the selection is a set, the output keeps
                // source page order, and a page listed twice in m_strPages appears once.
                if (set.Count != doc.Pages.Count)
                {
                    Document docResult = new Document();
                    for (int i = 1; i <= doc.Pages.Count; i++)
                    {
                        if (set.Contains(i))
                        {
                            docResult.Pages.Add(doc.Pages[i]);
                        }
                    }
                    doc = docResult;
                }
                sf.SetPercent(1, 1, 20);
                doc.Save(sf.m_strOutputFilePath);
                doc.Dispose();
                sf.SetPercent(1, 1, 60);
            }
            catch (Exception ex)
            {
                sf.WriteLogFile(ex.ToString());
                sf.m_strErrorInfo = ex.ToString();
                sf.WriteStatusFile();
            }

        }

        /// <summary>
        /// Adds a page to doc and draws img on it. mergeType 0 sizes the page to the image, one
        /// pixel per point. Any other value uses an A4 page and scales the image to fit inside the
        /// margins, centred on the other axis. pageDirection 0 gives a landscape page, and other
        /// values give portrait. The image is first rotated or flipped in place to match its EXIF
        /// orientation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AppendImage(ref Document doc, ref System.Drawing.Image img, int mergeType, int pageDirection)
        {
            Aspose.Pdf.Page newPage = doc.Pages.Add();

            // Placeholder rectangle; both branches below overwrite all four values.
            double x = 0;
            double y = 0;
            double x2 = 200;
            double y2 = 200;

            PropertyItem[] pts = img.PropertyItems;
            Byte orient = 0;
            foreach (PropertyItem p in pts)
            {
                // 274 is the EXIF Orientation tag. The first byte of its value picks one of the
                // RotateFlip cases, while 1, any value outside 2-8, or an empty value leaves the
                // image as it is. The break stops the search after the first such tag.
                if (p.Id == 274)
                {
                    if (p.Len > 0)
                    {
                        orient = p.Value[0];
                    }
                    switch (orient)
                    {
                        case 2: img.RotateFlip(RotateFlipType.RotateNoneFlipX);
                            break;
                        case 3: img.RotateFlip(RotateFlipType.Rotate180FlipNone);
                            break;
                        case 4: img.RotateFlip(RotateFlipType.Rotate180FlipX);
                            break;
                        case 5: img.RotateFlip(RotateFlipType.Rotate90FlipX);
                            break;
                        case 6: img.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            break;
                        case 7: img.RotateFlip(RotateFlipType.Rotate270FlipX);
                            break;
                        case 8: img.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            break;
                    }
                    break;
                }
            }

            // Encoded after the rotation so the page receives the upright pixels; the stream is
            // closed only after the drawing operators are added at the end of the method.
            MemoryStream imgStream = new MemoryStream();
            img.Save(imgStream, ImageFormat.Png);

            if (0 == mergeType)
            {
                // In this mode the image covers the whole page, from (0, 0) to its pixel width and
                // height.
                newPage.SetPageSize(img.Width, img.Height);
                x2 = img.Width;
                y2 = img.Height;
            }
            else
            {
                double marginHorizontal_Point = 0;
                double marginVertical_Point = 0;
                double pageWidth_Point = 0;
                double pageHeight_Point = 0;
                double picWidth_Point = 0;
                double picHeight_Point = 0;
                double multipleMax = 0;
                double zoomWidth = 0;
                double zoomHeight = 0;

                //1英寸=72.0点=25.4毫米
                //A4:-595 × 842.4-Point 可换 A4:-210 × 297-Millimeter
                if (0 == pageDirection)
                {
                    // Landscape A4 is 842.4 by 597.6 points with 70-point left and right margins
                    // and 20-point top and bottom margins; the portrait branch swaps the page
                    // sides and uses 50 and 80.
                    marginHorizontal_Point = 70.0;
                    marginVertical_Point = 20.0;
                    pageWidth_Point = 842.4; //281.748571428571429×2.9999999999999997 = 842.399999999999999 = A4 wideth
                    pageHeight_Point = 597.6;//199.252857142857143×2.9999999999999997 = 597.608571428571429 = A4 height
                }
                else
                {
                    marginHorizontal_Point = 50.0;
                    marginVertical_Point = 80.0;
                    pageWidth_Point = 597.6;  //211.062857142857143x2.829999999999999 = 597.59914285714142 = A4 height
                    pageHeight_Point = 842.4; //297.693846153846154x2.829999999999999 = 842.40384615384608 = A4 wideth
                }

                newPage.SetPageSize(pageWidth_Point, pageHeight_Point);

                // Each ratio shows how many times larger the image is than the usable area on that
                // axis. The larger ratio decides the scale, and dividing both sides by it keeps
                // the aspect ratio while making the limiting side fill its usable length.
                picWidth_Point = img.Width / (pageWidth_Point - marginHorizontal_Point * 2);
                picHeight_Point = img.Height / (pageHeight_Point - marginVertical_Point * 2);

                multipleMax = picWidth_Point > picHeight_Point ? picWidth_Point : picHeight_Point;

                zoomWidth = img.Width / multipleMax;
                zoomHeight = img.Height / multipleMax;

                // Trace for a landscape page and a 1600 by 900 image. The usable area is 702.4 by
                // 557.6, giving ratios of about 2.278 and 1.614, so width limits. The image is
                // drawn 702.4 by 395.1, spanning x 70 to 772.4 and centred vertically at y 101.25
                // to 496.35.
                if (picWidth_Point > picHeight_Point)
                {
                    x = marginHorizontal_Point;
                    y = (pageHeight_Point - zoomHeight) / 2;

                    x2 = pageWidth_Point - marginHorizontal_Point;
                    y2 = pageHeight_Point - (pageHeight_Point - zoomHeight) / 2;
                }
                else
                {
                    x = (pageWidth_Point - zoomWidth) / 2;
                    y = marginVertical_Point;

                    x2 = pageWidth_Point - (pageWidth_Point - zoomWidth) / 2;
                    y2 = pageHeight_Point - marginVertical_Point;
                }
            }

            // The PNG becomes an image resource of the new page; the content operators below draw
            // it.
            newPage.Resources.Images.Add(imgStream);

            // GSave and GRestore bracket the matrix change so it does not affect any content added
            // to the page later.
            newPage.Contents.Add(new GSave());

            Aspose.Pdf.Rectangle rectangle = new Aspose.Pdf.Rectangle(x, y, x2, y2);
            // PDF draws an image XObject into the unit square. The matrix [w 0 0 h llx lly]
            // stretches it to the rectangle's width and height and moves it to the rectangle's
            // lower-left corner.
            Matrix matrix = new Matrix(new double[] { rectangle.URX - rectangle.LLX, 0, 0, rectangle.URY - rectangle.LLY, rectangle.LLX, rectangle.LLY });
            newPage.Contents.Add(new ConcatenateMatrix(matrix));

            // Resource images are indexed from 1, as in the page and image loops of this class, so
            // index Count is the image just added.
            XImage ximage = newPage.Resources.Images[newPage.Resources.Images.Count];
            newPage.Contents.Add(new Do(ximage.Name));

            newPage.Contents.Add(new GRestore());

            imgStream.Close();
        }

        /// <summary>
        /// Builds one PDF with a page for each input image, and a page for each frame of a GIF or
        /// TIFF. It then applies the optional watermark and hands the document to PdfCompress,
        /// which writes the output file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MergePic(StatusFile sf)
        {
            try
            {
                sf.SetPercent(1, 1, 20);
                Document doc = new Document();

                // This is the StatusFile's own list, not a copy, so the main input path is
                // inserted at its front and stays there after the call.
                List<string> vtStrs = sf.m_vtInputPaths;
                vtStrs.Insert(0, sf.m_strInputFilePath);

                // Both layout options must be numeric strings; Convert.ToInt32 throws otherwise,
                // and the outer catch records it.
                int nFitPage = Convert.ToInt32(sf.m_strPic2PdfFitPage);
                int nPicDirection = Convert.ToInt32(sf.m_strPic2PdfPageDirection);

                for (int i = 0; i < vtStrs.Count; i++)
                {
                    string strInputPath = vtStrs[i];
                    // Errors are handled per file: an unreadable image is logged and skipped, the
                    // remaining files are still merged, and progress still advances.
                    try
                    {
                        System.Drawing.Image img = System.Drawing.Image.FromFile(strInputPath);

                        // The extension alone decides multi-frame handling; other formats are
                        // appended as loaded.
                        string strExtension = Path.GetExtension(strInputPath).ToLower().Trim('.');
                        if ("gif" == strExtension || "tif" == strExtension || "tiff" == strExtension)
                        {
                            // Frames are counted along the image's first frame dimension.
                            FrameDimension objDimension = new FrameDimension((Guid)img.FrameDimensionsList.GetValue(0));
                            int nFrameNum = img.GetFrameCount(objDimension);

                            for (int j = 0; j < nFrameNum; j++)
                            {
                                img.SelectActiveFrame(objDimension, j);
                                // Each frame is re-encoded to PNG and reloaded, so AppendImage
                                // gets a separate single-frame image and any rotation it applies
                                // touches that copy. The stream is closed only after the copy is
                                // disposed, because GDI+ needs the stream behind an image from
                                // FromStream for as long as the image exists.
                                MemoryStream imgStream = new MemoryStream();
                                img.Save(imgStream, ImageFormat.Png);
                                System.Drawing.Image newImg = System.Drawing.Image.FromStream(imgStream);
                                AppendImage(ref doc, ref newImg, nFitPage, nPicDirection);
                                newImg.Dispose();
                                imgStream.Close();
                            }
                        }
                        else
                        {
                            AppendImage(ref doc, ref img, nFitPage, nPicDirection);
                        }
                        img.Dispose();
                    }
                    catch (Exception ex)
                    {
                        sf.WriteLogFile(ex.ToString());
                    }
                    // Progress counts input files, not pages, so a multi-frame file is a single
                    // step.
                    sf.SetPercent(i + 1, vtStrs.Count, 60, false);
                }

                sf.SetPercent(1, 1, 60);

                string strWaterText = sf.m_mapAttributes[PdfAttribute.WATER_PRINT_TEXT];

                // The watermark is added after all pages exist, so it reaches every image page.
                if (strWaterText.Length > 0)
                {
                    ConverterHelper.AddImgWaterMark(doc, strWaterText);
                }
                // PdfCompressImplement receives the document, the compression option and the image
                // quality, and writes m_strOutputFilePath; a non-empty return value is an error
                // message, rethrown so the catch records it.
                string strInfo = new PdfCompress().PdfCompressImplement(doc, sf.m_strPdfCompressOption, Convert.ToInt32(sf.m_strImgQuality), sf.m_strOutputFilePath);

                if (strInfo.Length > 0)
                {
                    throw new Exception(strInfo);
                }
                sf.SetPercent(1, 1, 20);
            }
            catch (Exception ex)
            {
                sf.WriteLogFile(ex.ToString());
                sf.m_strErrorInfo = ex.ToString();
                sf.WriteStatusFile();
            }
        }


        /// <summary>
        /// Joins the selected pages of several PDFs into one document. It can then give the pages a
        /// uniform size, add a watermark, and pass page groups through
        /// ConverterHelper.PdfDocumentMakeNUp, as selected by MERGE_WAY.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MergePdf(StatusFile sf)
        {
            try
            {
                sf.SetPercent(1, 1, 20);
                Document doc = new Document();

                // The three lists belong to the StatusFile and are changed in place. The main
                // file's path, password and page string go to index 0, so entry i of each list
                // describes the same file. A password or page list shorter than the path list
                // makes the indexing below throw, and the outer catch records it.
                List<string> vtStrs = sf.m_vtInputPaths;
                vtStrs.Insert(0, sf.m_strInputFilePath);

                List<string> vtPasswords = sf.m_vtPasswords;
                vtPasswords.Insert(0, sf.m_strPassword);

                List<string> vtPages = sf.m_vtPages;
                vtPages.Insert(0, sf.m_strPages);

                for (int i = 0; i < vtStrs.Count; i++)
                {
                    string strFilePath = vtStrs[i];
                    string strPassword = vtPasswords[i];
                    string strPages = vtPages[i];
                    // An empty page string for a file means all of its pages.
                    if (strPages.Length == 0)
                    {
                        strPages = "all";
                    }

                    Document docResult;
                    if (strPassword.Length > 0)
                    {
                        docResult = new Document(strFilePath, strPassword);
                    }
                    else
                    {
                        docResult = new Document(strFilePath);
                    }

                    HashSet<int> set = ConverterHelper.GetPagesNumberSet(strPages, docResult.Pages.Count);
                    // Same filter as in PdfExtract: pages outside the selection are dropped and
                    // the rest keep ascending order.
                    if (set.Count != docResult.Pages.Count)
                    {
                        Document docTemp = new Document();
                        for (int j = 1; j <= docResult.Pages.Count; j++)
                        {
                            if (set.Contains(j))
                            {
                                docTemp.Pages.Add(docResult.Pages[j]);
                            }
                        }
                        docResult = docTemp;
                    }

                    // All kept pages of this file are appended after those of the files before it.
                    doc.Pages.Add(docResult.Pages);
                    sf.SetPercent(i + 1, vtStrs.Count, 40, false);
                }

                sf.SetPercent(1, 1, 40);

                string strPageSize = sf.m_mapAttributes[PdfAttribute.PAGE_TYPE];
                string strLastSizeWidth = sf.m_mapAttributes[PdfAttribute.LAST_PAGE_SIZE];
                bool bAutoResize = false;

                // Resizing is on when PAGE_TYPE or LAST_PAGE_SIZE names anything other than
                // "auto"; the flag drives UniformSize here and is also passed to every
                // PdfDocumentMakeNUp call.
                if ((strPageSize.Length > 0 && strPageSize != "auto") || (strLastSizeWidth.Length > 0 && strLastSizeWidth != "auto"))
                {
                    bAutoResize = true;
                }

                if (bAutoResize)
                {
                    Dictionary<string, double> dicPageHeigth = new Dictionary<string, double>();
                    Dictionary<string, double> dicPageWidth = new Dictionary<string, double>();

                    // Paper names mapped to Aspose page sizes, heights here and widths below; keys
                    // are matched exactly, case included.
                    dicPageHeigth["A0"] = PageSize.A0.Height;
                    dicPageHeigth["A1"] = PageSize.A1.Height;
                    dicPageHeigth["A2"] = PageSize.A2.Height;
                    dicPageHeigth["A3"] = PageSize.A3.Height;
                    dicPageHeigth["A4"] = PageSize.A4.Height;
                    dicPageHeigth["A5"] = PageSize.A5.Height;
                    dicPageHeigth["A6"] = PageSize.A6.Height;
                    dicPageHeigth["B5"] = PageSize.B5.Height;
                    dicPageHeigth["P11x17"] = PageSize.P11x17.Height;
                    dicPageHeigth["PageLedger"] = PageSize.PageLedger.Height;
                    dicPageHeigth["PageLegal"] = PageSize.PageLegal.Height;
                    dicPageHeigth["PageLetter"] = PageSize.PageLetter.Height;

                    dicPageWidth["A0"] = PageSize.A0.Width;
                    dicPageWidth["A1"] = PageSize.A1.Width;
                    dicPageWidth["A2"] = PageSize.A2.Width;
                    dicPageWidth["A3"] = PageSize.A3.Width;
                    dicPageWidth["A4"] = PageSize.A4.Width;
                    dicPageWidth["A5"] = PageSize.A5.Width;
                    dicPageWidth["A6"] = PageSize.A6.Width;
                    dicPageWidth["B5"] = PageSize.B5.Width;
                    dicPageWidth["P11x17"] = PageSize.P11x17.Width;
                    dicPageWidth["PageLedger"] = PageSize.PageLedger.Width;
                    dicPageWidth["PageLegal"] = PageSize.PageLegal.Width;
                    dicPageWidth["PageLetter"] = PageSize.PageLetter.Width;

                    double width = 0;
                    double height = 0;
                    // Width comes from PAGE_TYPE and height from LAST_PAGE_SIZE, each looked up by
                    // name. An empty attribute leaves its value at 0, and a name missing from the
                    // tables, "auto" included, falls back to A4. For example, PAGE_TYPE "A3" with
                    // LAST_PAGE_SIZE "auto" gives A3 width with A4 height.
                    if (strPageSize.Length > 0 && !dicPageWidth.TryGetValue(strPageSize, out width))
                    {
                        width = PageSize.A4.Width;
                    }
                    if (strLastSizeWidth.Length > 0 && !dicPageHeigth.TryGetValue(strLastSizeWidth, out height))
                    {
                        height = PageSize.A4.Height;
                    }
                    ConverterHelper.UniformSize(doc, width, height);
                }
                sf.SetPercent(1, 1, 5);

                string strWaterText = sf.m_mapAttributes[PdfAttribute.WATER_PRINT_TEXT];

                if (strWaterText.Length > 0)
                {
                    ConverterHelper.AddImgWaterMark(doc, strWaterText);
                }

                sf.SetPercent(1, 1, 5);

                // The values are kept as strings: CROSS_PAGE is an interval list in way "1" and a
                // single number in way "2", and LAYOUT is read only in way "2".
                string nMergeWay = sf.m_mapAttributes[PdfAttribute.MERGE_WAY];
                string nCrossPage = sf.m_mapAttributes[PdfAttribute.CROSS_PAGE];
                string nLayout = sf.m_mapAttributes[PdfAttribute.LAYOUT];

                if (nMergeWay == "1")
                {
                    // Intermediate files go into a new folder under m_strTempPath named after the
                    // current file time; this method does not remove it.
                    string strTempDir = Path.Combine(sf.m_strTempPath, Convert.ToString(DateTime.Now.ToFileTime()));
                    Directory.CreateDirectory(strTempDir);

                    List<int> nPageinterval = ConverterHelper.GetPageIntervals(nCrossPage);
                    // Without intervals, the merged document is saved unchanged and the method
                    // returns.
                    if (nPageinterval.Count == 0)
                    {
                        doc.Save(sf.m_strOutputFilePath);
                        sf.SetPercent(1, 1, 20);
                        return;
                    }

                    // Groups consecutive pages of the merged document by the intervals, with no
                    // page selection. Each full group is saved via PdfDocumentMakeNUp as n.pdf and
                    // n_ImageToPdf.pdf, with the group's page count and 1 as arguments. The second
                    // file is kept for concatenation. Unlike the split loop, each page beyond the
                    // limit moves the list forward by one entry only.
                    int nEachResult = 0;
                    int nStart = 0;
                    int nIntervalSplit = nPageinterval[nEachResult];
                    int nDocCount = 0;
                    Document docResult = new Document();
                    List<string> stSaveNames = new List<string>();
                    for (int i = 1; i <= doc.Pages.Count; i++)
                    {
                        if (i > nStart && i <= nIntervalSplit)
                        {
                            docResult.Pages.Add(doc.Pages[i]);
                        }
                        else if (i > nIntervalSplit)
                        {
                            nDocCount++;
                            string strOutput = Path.Combine(strTempDir, nDocCount + ".pdf");
                            string strOutput2 = Path.Combine(strTempDir, nDocCount + "_ImageToPdf.pdf");
                            ConverterHelper.PdfDocumentMakeNUp(docResult, strOutput, strOutput2, docResult.Pages.Count, 1, bAutoResize);
                            stSaveNames.Add(strOutput2);

                            docResult = new Document();
                            // The page that crossed the boundary starts the next group.
                            docResult.Pages.Add(doc.Pages[i]);

                            nEachResult++;
                            if (nEachResult < nPageinterval.Count)
                            {
                                nStart = nIntervalSplit;
                                nIntervalSplit = nPageinterval[nEachResult];
                            }
                            else
                            {
                                nStart = nIntervalSplit;
                                nIntervalSplit = doc.Pages.Count;
                            }
                            // Progress is reported only when a group is written.
                            sf.SetPercent(i, doc.Pages.Count, 10, false);
                        }
                    }

                    // The last group, holding the pages after the final boundary, goes through the
                    // same n-up step.
                    if (docResult.Pages.Count > 0)
                    {
                        nDocCount++;
                        string strOutput = Path.Combine(strTempDir, nDocCount + ".pdf");
                        string strOutput2 = Path.Combine(strTempDir, nDocCount + "_ImageToPdf.pdf");
                        ConverterHelper.PdfDocumentMakeNUp(docResult, strOutput, strOutput2, docResult.Pages.Count, 1, bAutoResize);
                        stSaveNames.Add(strOutput2);
                    }

                    sf.SetPercent(1, 1, 10);

                    // Concatenate joins the collected files in list order into the output; a false
                    // result becomes an exception so the job is marked failed.
                    PdfFileEditor pdfFileEditor = new PdfFileEditor();
                    if (!pdfFileEditor.Concatenate(stSaveNames.ToArray(), sf.m_strOutputFilePath))
                    {
                        throw new Exception("concatenate pdf files failed!");
                    }
                    sf.SetPercent(1, 1, 10);
                }
                else if (nMergeWay == "2")
                {
                    // Way "2" runs one n-up pass over the whole merged document. Zero or a
                    // negative CROSS_PAGE means the full page count, and LAYOUT is raised to at
                    // least 1; for example, CROSS_PAGE "0" on 12 pages passes 12. Empty or
                    // non-numeric values make Convert throw.
                    int nPage = Convert.ToInt32(nCrossPage);
                    int nLayoutDecimal = Convert.ToInt32(nLayout);

                    if (nPage <= 0)
                    {
                        nPage = doc.Pages.Count;
                    }
                    if (nLayoutDecimal <= 0)
                    {
                        nLayoutDecimal = 1;
                    }

                    string strTempDir = Path.Combine(sf.m_strTempPath, Convert.ToString(DateTime.Now.ToFileTime()));
                    Directory.CreateDirectory(strTempDir);
                    string strOutput = Path.Combine(strTempDir, "1.pdf");
                    string strOutput2 = Path.Combine(strTempDir, "1_ImageToPdf.pdf");
                    ConverterHelper.PdfDocumentMakeNUp(doc, strOutput, strOutput2, nPage, nLayoutDecimal, bAutoResize);
                    // The n-up result is copied to the output path, overwriting any existing file.
                    File.Copy(strOutput2, sf.m_strOutputFilePath, true);
                    sf.SetPercent(1, 1, 20);
                }
                else
                {
                    // Any other MERGE_WAY value saves the merged, resized and watermarked document
                    // as it is.
                    doc.Save(sf.m_strOutputFilePath);
                    sf.SetPercent(1, 1, 20);
                }
                sf.SetPercent(1, 1, 10);
            }
            catch (Exception ex)
            {
                sf.WriteLogFile(ex.ToString());
                sf.m_strErrorInfo = ex.ToString();
                sf.WriteStatusFile();
            }
        }

        /// <summary>
        /// Writes every image resource of every page into the output folder, named page_image with
        /// a .jpg or .png extension; for example, 3_2.png is the second image of page 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PdfImgExtract(StatusFile sf)
        {
            // Declared outside the try block so the catch can close a stream left open by a failed
            // save.
            FileStream ImageStream = null;
            try
            {
                sf.SetPercent(1, 1, 20);
                Document doc;
                if (sf.m_strPassword.Length > 0)
                {
                    doc = new Document(sf.m_strInputFilePath, sf.m_strPassword);
                }
                else
                {
                    doc = new Document(sf.m_strInputFilePath);
                }

                if (!Directory.Exists(sf.m_strOutputFilePath))
                {
                    Directory.CreateDirectory(sf.m_strOutputFilePath);
                }

                int nPageCount = doc.Pages.Count;
                for (int PageID = 1; PageID <= doc.Pages.Count; PageID++)
                {
                    for (int ImgID = 1; ImgID <= doc.Pages[PageID].Resources.Images.Count; ImgID++)
                    {
                        XImage Image = doc.Pages[PageID].Resources.Images[ImgID];

                        // Only the exact string "true" selects JPEG; any other value writes PNG.
                        if (sf.m_mapAttributes[PdfAttribute.IMAGE_TYPE_JPG] == "true")
                        {
                            // The path is built with a backslash separator and FileMode.Create, so
                            // an existing file of the same name is overwritten.
                            ImageStream = new FileStream(sf.m_strOutputFilePath + "\\" + PageID.ToString() + "_" + ImgID.ToString() + ".jpg", FileMode.Create);
                            Image.Save(ImageStream, ImageFormat.Jpeg);
                        }
                        else
                        {
                            ImageStream = new FileStream(sf.m_strOutputFilePath + "\\" + PageID.ToString() + "_" + ImgID.ToString() + ".png", FileMode.Create);
                            Image.Save(ImageStream, ImageFormat.Png);
                        }

                        ImageStream.Close();
                    }
                    // Progress advances once per page, whatever that page's image count.
                    sf.SetPercent(PageID, nPageCount, 80, false);
                }

                sf.SetPercent(1, 1, 80);
            }
            catch (Exception ex)
            {
                ImageStream?.Close();
                sf.WriteLogFile(ex.ToString());
                sf.m_strErrorInfo = ex.ToString();
                sf.WriteStatusFile();
            }
        }

        /// <summary>
        /// Stamps text or an image on every page, as WATER_PRINT_TEXT_TYPE decides, and saves to
        /// the output file. Size, opacity, angle and position come from the attributes. Position
        /// codes 0 to 8 choose a cell of a 3 by 3 grid, read row by row from the top left. Code 9
        /// tiles the page, and any other value centres the stamp.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PdfSetWaterMark(StatusFile sf)
        {
            try
            {
                sf.SetPercent(1, 1, 20);
                Document doc;
                if (sf.m_strPassword.Length > 0)
                {
                    doc = new Document(sf.m_strInputFilePath, sf.m_strPassword);
                }
                else
                {
                    doc = new Document(sf.m_strInputFilePath);
                }

                int nPageCount = doc.Pages.Count;

                // In text mode WATER_PRINT_TEXT holds the text itself; in image mode the same
                // attribute holds the image file path.
                if (sf.m_mapAttributes[PdfAttribute.WATER_PRINT_TEXT_TYPE] == "true")
                {
                    int nFontSize = 120;
                    string strTextWater = sf.m_mapAttributes[PdfAttribute.WATER_PRINT_TEXT];
                    TextStamp textStamp = new TextStamp(strTextWater);
                    textStamp.Background = false;

                    // Percentage attributes are integers divided by 100: SIZE_RATIO 50 gives a
                    // 60-point font from the base of 120, and TRANSPARENCY 30 gives opacity 0.3.
                    // Int32.Parse throws on an empty or non-numeric value, which ends the job
                    // through the catch.
                    float nInputPercent = Int32.Parse(sf.m_mapAttributes[PdfAttribute.WATER_PRINT_SIZE_RATIO]) / 100.0f;
                    int nInputAngle = Int32.Parse(sf.m_mapAttributes[PdfAttribute.WATER_PRINT_ANGLE]);

                    textStamp.TextState.FontSize = nFontSize * nInputPercent;
                    // Arial in black is used for every text watermark; only size, opacity, angle
                    // and position come from the attributes.
                    textStamp.TextState.Font = FontRepository.FindFont("Arial");
                    textStamp.TextState.ForegroundColor = Aspose.Pdf.Color.FromArgb(0, 0, 0);
                    textStamp.Opacity = Int32.Parse(sf.m_mapAttributes[PdfAttribute.WATER_PRINT_TRANSPARENCY]) / 100.0f;
                    textStamp.RotateAngle = Int32.Parse(sf.m_mapAttributes[PdfAttribute.WATER_PRINT_ANGLE]);

                    string strPosition = sf.m_mapAttributes[PdfAttribute.WATER_PRINT_POSITION];
                    switch (strPosition)
                    {
                        // Codes 0-2 are the top row, 3-5 the middle and 6-8 the bottom, each
                        // running left, centre, right, so the row is code / 3 and the column is
                        // code % 3.
                        case "0":
                            textStamp.VerticalAlignment = VerticalAlignment.Top;
                            textStamp.HorizontalAlignment = HorizontalAlignment.Left;
                            break;
                        case "1":
                            textStamp.VerticalAlignment = VerticalAlignment.Top;
                            textStamp.HorizontalAlignment = HorizontalAlignment.Center;
                            break;
                        case "2":
                            textStamp.VerticalAlignment = VerticalAlignment.Top;
                            textStamp.HorizontalAlignment = HorizontalAlignment.Right;
                            break;
                        case "3":
                            textStamp.VerticalAlignment = VerticalAlignment.Center;
                            textStamp.HorizontalAlignment = HorizontalAlignment.Left;
                            break;
                        case "4":
                            textStamp.VerticalAlignment = VerticalAlignment.Center;
                            textStamp.HorizontalAlignment = HorizontalAlignment.Center;
                            break;
                        case "5":
                            textStamp.VerticalAlignment = VerticalAlignment.Center;
                            textStamp.HorizontalAlignment = HorizontalAlignment.Right;
                            break;
                        case "6":
                            textStamp.VerticalAlignment = VerticalAlignment.Bottom;
                            textStamp.HorizontalAlignment = HorizontalAlignment.Left;
                            break;
                        case "7":
                            textStamp.VerticalAlignment = VerticalAlignment.Bottom;
                            textStamp.HorizontalAlignment = HorizontalAlignment.Center;
                            break;
                        case "8":
                            textStamp.VerticalAlignment = VerticalAlignment.Bottom;
                            textStamp.HorizontalAlignment = HorizontalAlignment.Right;
                            break;
                        case "9":
                            // Tiling mode: each page gets a centred line of repeated text, stamped
                            // at regular vertical steps up and down from the middle.
                            for (int i = 1; i <= doc.Pages.Count; i++)
                            {
                                // fTextWidth0 equals the font size and width2 is 0.8 of it, so
                                // lines sit 1.8 font sizes apart, which is 108 points for a
                                // 60-point font.
                                float fTextWidth0 = (nFontSize) * nInputPercent;
                                double width = doc.Pages[i].CropBox.Height;
                                double width2 = fTextWidth0 * 0.8;
                                double height = doc.Pages[i].CropBox.Width;
                                // The stamp width is set to the sum of the crop-box sides, which
                                // is longer than the page diagonal, so a line reaches across the
                                // page at any angle.
                                textStamp.Width = height + width;
                                // For angles strictly between 45 and 135, the page is turned by 90
                                // and the stamp angle reduced by 90; the 225 to 315 range uses
                                // 270. The stamp angle then stays between -45 and 45. In these
                                // cases width and height are read from the crop box without the
                                // swap used above.
                                if (nInputAngle > 45 && nInputAngle < 135)
                                {
                                    doc.Pages[i].Rotate = Rotation.on90;
                                    textStamp.RotateAngle = (nInputAngle - 90);
                                    width = doc.Pages[i].CropBox.Width;
                                    height = doc.Pages[i].CropBox.Height;
                                }
                                if (nInputAngle > 225 && nInputAngle < 315)
                                {
                                    doc.Pages[i].Rotate = Rotation.on270;
                                    textStamp.RotateAngle = (nInputAngle - 270);
                                    width = doc.Pages[i].CropBox.Width;
                                    height = doc.Pages[i].CropBox.Height;
                                }

                                string strNewTextWater = strTextWater;
                                // Appends space-separated copies until the measured string is
                                // wider than the stamp, and keeps going while j is odd. An even
                                // number of copies is therefore appended, so the line holds an odd
                                // count (1, 3, 5…), and with centre alignment one copy lies in the
                                // middle.
                                for (int j = 0; textStamp.TextState.MeasureString(strNewTextWater) <= textStamp.Width || j % 2 != 0; j++)
                                {
                                    strNewTextWater = strNewTextWater + " " + strTextWater;
                                }
                                textStamp.HorizontalAlignment = HorizontalAlignment.Center;
                                textStamp.Value = strNewTextWater;

                                // Trace for an A4 page of 595 by 842 and a 60-point font: width
                                // plus height is 1437. With a 108-point step each loop runs for j
                                // from 0 to 13, giving 14 stamps above and 14 below the middle
                                // one, 29 in all.
                                textStamp.YIndent = width / 2 - fTextWidth0 / 2;
                                doc.Pages[i].AddStamp(textStamp);
                                for (int j = 0; (fTextWidth0 + width2) * j <= width + height; j++)
                                {
                                    textStamp.YIndent = textStamp.YIndent + fTextWidth0 + width2;
                                    doc.Pages[i].AddStamp(textStamp);
                                }
                                textStamp.YIndent = width / 2 - fTextWidth0 / 2;
                                for (int j = 0; (fTextWidth0 + width2) * j <= width + height; j++)
                                {
                                    textStamp.YIndent = textStamp.YIndent - fTextWidth0 - width2;
                                    doc.Pages[i].AddStamp(textStamp);
                                }

                                // The page rotation is set to None after its stamps are placed,
                                // before the next page.
                                doc.Pages[i].Rotate = Rotation.None;
                                sf.SetPercent(i, nPageCount, 80, false);
                            }
                            break;
                        default:
                            textStamp.VerticalAlignment = VerticalAlignment.Center;
                            textStamp.HorizontalAlignment = HorizontalAlignment.Center;
                            break;
                    }

                    // Positions other than 9 add the configured stamp once per page.
                    if (sf.m_mapAttributes[PdfAttribute.WATER_PRINT_POSITION] != "9")
                    {
                        for (int i = 1; i <= doc.Pages.Count; i++)
                        {
                            doc.Pages[i].AddStamp(textStamp);
                            sf.SetPercent(i, nPageCount, 80, false);
                        }
                    }
                }
                else
                {
                    // Image mode: the attribute value is the image file path read by ImageStamp.
                    ImageStamp imageStamp = new ImageStamp(sf.m_mapAttributes[PdfAttribute.WATER_PRINT_TEXT]);

                    imageStamp.Background = false;
                    imageStamp.Opacity = Int32.Parse(sf.m_mapAttributes[PdfAttribute.WATER_PRINT_TRANSPARENCY]) / 100.0f;
                    imageStamp.RotateAngle = Int32.Parse(sf.m_mapAttributes[PdfAttribute.WATER_PRINT_ANGLE]);

                    float dScale = Int32.Parse(sf.m_mapAttributes[PdfAttribute.WATER_PRINT_SIZE_RATIO]) / 100.0f;
                    // The image's natural size, read before any scaling, fixes the aspect ratio
                    // used on every page.
                    double width_watermark = imageStamp.Width;
                    double height_watermark = imageStamp.Height;

                    string strPostion = sf.m_mapAttributes[PdfAttribute.WATER_PRINT_POSITION];
                    switch (strPostion)
                    {
                        case "0":
                            imageStamp.VerticalAlignment = VerticalAlignment.Top;
                            imageStamp.HorizontalAlignment = HorizontalAlignment.Left;
                            break;
                        case "1":
                            imageStamp.VerticalAlignment = VerticalAlignment.Top;
                            imageStamp.HorizontalAlignment = HorizontalAlignment.Center;
                            break;
                        case "2":
                            imageStamp.VerticalAlignment = VerticalAlignment.Top;
                            imageStamp.HorizontalAlignment = HorizontalAlignment.Right;
                            break;
                        case "3":
                            imageStamp.VerticalAlignment = VerticalAlignment.Center;
                            imageStamp.HorizontalAlignment = HorizontalAlignment.Left;
                            break;
                        case "4":
                            imageStamp.VerticalAlignment = VerticalAlignment.Center;
                            imageStamp.HorizontalAlignment = HorizontalAlignment.Center;
                            break;
                        case "5":
                            imageStamp.VerticalAlignment = VerticalAlignment.Center;
                            imageStamp.HorizontalAlignment = HorizontalAlignment.Right;
                            break;
                        case "6":
                            imageStamp.VerticalAlignment = VerticalAlignment.Bottom;
                            imageStamp.HorizontalAlignment = HorizontalAlignment.Left;
                            break;
                        case "7":
                            imageStamp.VerticalAlignment = VerticalAlignment.Bottom;
                            imageStamp.HorizontalAlignment = HorizontalAlignment.Center;
                            break;
                        case "8":
                            imageStamp.VerticalAlignment = VerticalAlignment.Bottom;
                            imageStamp.HorizontalAlignment = HorizontalAlignment.Right;
                            break;
                        case "9":
                            break;
                        default:
                            imageStamp.VerticalAlignment = VerticalAlignment.Center;
                            imageStamp.HorizontalAlignment = HorizontalAlignment.Center;
                            break;
                    }

                    for (int i = 1; i <= doc.Pages.Count; i++)
                    {
                        // The axis on which the image is larger relative to the page gets that
                        // page side times SIZE_RATIO / 100, and the other side keeps the aspect
                        // ratio. For example, a 400 by 200 image on a 595 by 842 page with ratio
                        // 50 gives ratios 0.672 and 0.238, so the stamp is 297.5 by 148.75.
                        double multipleHorizontal = width_watermark / doc.Pages[i].CropBox.Width;
                        double multipleVertical = height_watermark / doc.Pages[i].CropBox.Height;

                        double zoomWidth = 0;
                        double zoomHeight = 0;

                        if (multipleHorizontal > multipleVertical)
                        {
                            zoomWidth = doc.Pages[i].CropBox.Width * dScale;
                            zoomHeight = zoomWidth / width_watermark * height_watermark;
                        }
                        else
                        {
                            zoomHeight = doc.Pages[i].CropBox.Height * dScale;
                            zoomWidth = zoomHeight / height_watermark * width_watermark;
                        }

                        imageStamp.Height = zoomHeight;
                        imageStamp.Width = zoomWidth;

                        // Tiling starts with a stamp centred on the page, then a column running up
                        // and down from it. Further columns go left and right, each with its own
                        // up and down runs. The gap between stamps is the smaller of the stamp's
                        // width and height.
                        if (sf.m_mapAttributes[PdfAttribute.WATER_PRINT_POSITION] == "9")
                        {
                            int iAngle = Int32.Parse(sf.m_mapAttributes[PdfAttribute.WATER_PRINT_ANGLE]);

                            double x0 = doc.Pages[i].CropBox.Width;
                            double y0 = doc.Pages[i].CropBox.Height;

                            double x = doc.Pages[i].CropBox.Width / 2.0 - imageStamp.Width / 2.0;
                            double y = doc.Pages[i].CropBox.Height / 2.0 - imageStamp.Height / 2.0;

                            // For rotated angles, x0 and y0 take swapped crop-box sides and the
                            // centre is recomputed on the swapped axes, following the same angle
                            // ranges as text tiling.
                            if (iAngle > 45 && iAngle < 135)
                            {
                                doc.Pages[i].Rotate = Rotation.on90;
                                imageStamp.RotateAngle = (iAngle - 90);
                                y0 = doc.Pages[i].CropBox.Width;
                                x0 = doc.Pages[i].CropBox.Height;
                                x = doc.Pages[i].CropBox.Height / 2.0 - imageStamp.Width / 2.0;
                                y = doc.Pages[i].CropBox.Width / 2.0 - imageStamp.Height / 2.0;
                            }
                            if (iAngle > 225 && iAngle < 315)
                            {
                                doc.Pages[i].Rotate = Rotation.on270;
                                imageStamp.RotateAngle = (iAngle - 270);
                                y0 = doc.Pages[i].CropBox.Width;
                                x0 = doc.Pages[i].CropBox.Height;
                                x = doc.Pages[i].CropBox.Height / 2.0 - imageStamp.Width / 2.0;
                                y = doc.Pages[i].CropBox.Width / 2.0 - imageStamp.Height / 2.0;
                            }

                            double MinWidthHeight = Math.Min(imageStamp.Width, imageStamp.Height);

                            imageStamp.XIndent = x;
                            imageStamp.YIndent = y;
                            doc.Pages[i].AddStamp(imageStamp);
                            // The cast binds to y0 only, then the division is in double. For y0
                            // 842 and height 148.75, 842 / 148.75 / 2 is about 2.83, so three
                            // stamps are placed each way, 297.5 apart. For x0 595 and width 297.5
                            // the column bound is 1.0, so one column is placed on each side.
                            for (int j2 = 0; j2 < (int)y0 / imageStamp.Height / 2; j2++)
                            {
                                imageStamp.YIndent = imageStamp.YIndent - imageStamp.Height - MinWidthHeight;
                                doc.Pages[i].AddStamp(imageStamp);
                            }
                            imageStamp.YIndent = y;
                            for (int j2 = 0; j2 < (int)y0 / imageStamp.Height / 2; j2++)
                            {
                                imageStamp.YIndent = imageStamp.YIndent + imageStamp.Height + MinWidthHeight;
                                doc.Pages[i].AddStamp(imageStamp);
                            }

                            imageStamp.XIndent = x;
                            imageStamp.YIndent = y;
                            for (int j = 0; j < (int)x0 / imageStamp.Width / 2; j++)
                            {
                                // Each column starts again from the centre height before running
                                // down and then up.
                                imageStamp.YIndent = y;
                                imageStamp.XIndent = imageStamp.XIndent - imageStamp.Width - MinWidthHeight;
                                doc.Pages[i].AddStamp(imageStamp);

                                for (int i2 = 0; i2 < (int)y0 / imageStamp.Height / 2; i2++)
                                {
                                    imageStamp.YIndent = imageStamp.YIndent - imageStamp.Height - MinWidthHeight;
                                    doc.Pages[i].AddStamp(imageStamp);
                                }
                                imageStamp.YIndent = y;
                                for (int i2 = 0; i2 < (int)y0 / imageStamp.Height / 2; i2++)
                                {
                                    imageStamp.YIndent = imageStamp.YIndent + imageStamp.Height + MinWidthHeight;
                                    doc.Pages[i].AddStamp(imageStamp);
                                }
                            }

                            imageStamp.XIndent = x;
                            imageStamp.YIndent = y;
                            for (int j = 0; j < (int)x0 / imageStamp.Width / 2; j++)
                            {
                                imageStamp.YIndent = y;
                                imageStamp.XIndent = imageStamp.XIndent + imageStamp.Width + MinWidthHeight;
                                doc.Pages[i].AddStamp(imageStamp);

                                for (int i3 = 0; i3 < (int)y0 / imageStamp.Height / 2; i3++)
                                {
                                    imageStamp.YIndent = imageStamp.YIndent - imageStamp.Height - MinWidthHeight;
                                    doc.Pages[i].AddStamp(imageStamp);
                                }
                                imageStamp.YIndent = y;
                                for (int i3 = 0; i3 < (int)y0 / imageStamp.Height / 2; i3++)
                                {
                                    imageStamp.YIndent = imageStamp.YIndent + imageStamp.Height + MinWidthHeight;
                                    doc.Pages[i].AddStamp(imageStamp);
                                }
                            }

                            // The page rotation is set to None after tiling, as in text mode.
                            doc.Pages[i].Rotate = Rotation.None;
                        }
                        else
                        {
                            doc.Pages[i].AddStamp(imageStamp);
                        }
                        // Progress is reported per page in both image branches.
                        sf.SetPercent(i, nPageCount, 80, false);
                    }
                }

                // The document is saved only after every page is stamped; an exception earlier
                // leaves no output from this call.
                doc.Save(sf.m_strOutputFilePath);
                doc.Dispose();
                sf.SetPercent(1, 1, 80);
            }
            catch (Exception ex)
            {
                sf.WriteLogFile(ex.ToString());
                sf.m_strErrorInfo = ex.ToString();
                sf.WriteStatusFile();
            }
        }

        /// <summary>
        /// Protects the output in one of two ways. When PDF_TYPE is "true",
        /// ConverterHelper.ConvertToImgPdf builds it, and a non-empty return from that call is an
        /// error; USER_PASSWORD is not passed to that call. Otherwise USER_PASSWORD is set as both
        /// user and owner password.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PdfEncrpt(StatusFile sf)
        {
            try
            {
                sf.SetPercent(1, 1, 20);

                string strPassword = sf.m_mapAttributes[PdfAttribute.USER_PASSWORD];
                if (sf.m_mapAttributes[PdfAttribute.PDF_TYPE] == "true")
                {
                    string strInfo = ConverterHelper.ConvertToImgPdf(sf.m_strInputFilePath, sf.m_strPassword, sf.m_strOutputFilePath, sf);
                    if (strInfo.Length > 0)
                    {
                        throw new Exception(strInfo);
                    }
                }
                else
                {
                    Document doc;
                    if (sf.m_strPassword.Length > 0)
                    {
                        doc = new Document(sf.m_strInputFilePath, sf.m_strPassword);
                        // A protected input is opened with its current password, and
                        // ChangePasswords replaces it with the new one for both user and owner.
                        doc.ChangePasswords(sf.m_strPassword, strPassword, strPassword);
                    }
                    else
                    {
                        doc = new Document(sf.m_strInputFilePath);
                        // An unprotected input is encrypted with AES-128 under the same string for
                        // user and owner, passing on the document's existing permission flags.
                        doc.Encrypt(strPassword, strPassword, (Aspose.Pdf.Permissions)doc.Permissions, CryptoAlgorithm.AESx128);
                    }

                    doc.Save(sf.m_strOutputFilePath);
                    doc.Dispose();
                }
                sf.SetPercent(1, 1, 80);
            }
            catch (Exception ex)
            {
                sf.WriteLogFile(ex.ToString());
                sf.m_strErrorInfo = ex.ToString();
                sf.WriteStatusFile();
            }
        }

        /// <summary>
        /// Opens the input with USER_PASSWORD rather than m_strPassword, removes encryption and
        /// saves. Nothing here catches exceptions, so a wrong password or a failed save reaches the
        /// caller instead of the status file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PdfDecrpt(StatusFile sf)
        {
            sf.SetPercent(1, 1, 20);
            string strPassword = sf.m_mapAttributes[PdfAttribute.USER_PASSWORD];
            Document doc;

            if (strPassword.Length > 0)
            {
                doc = new Document(sf.m_strInputFilePath, strPassword);
                doc.Decrypt();
            }
            else
            {
                doc = new Document(sf.m_strInputFilePath);
                doc.Decrypt();
            }

            // The decrypted copy goes to m_strOutputFilePath; the progress call after it runs only
            // if the save succeeded.
            doc.Save(sf.m_strOutputFilePath);
            sf.SetPercent(1, 1, 80);
        }
    }
}
