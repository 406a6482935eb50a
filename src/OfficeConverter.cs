/*
 * Converts one Office input to PDF inside a per-run temporary folder, then post-processes that PDF
 * into the final output path. Other2Pdf is the entry point. It stores the StatusFile, creates the
 * temp folder and picks a converter by file extension: Word goes through Office automation with
 * Aspose.Words as fallback, while Excel and PowerPoint go through Aspose. It then applies the
 * watermark, the page selection and the optional image-only flattening. The COM helpers read m_sf,
 * and for Word also m_tempPath, so both must be set first; the helpers report failure by returning
 * false so the caller can fall back.
 */
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Each Other2Pdf call overwrites the shared fields below, so they describe the most recent
/// conversion run.
/// </summary>
internal class OfficeConverter
{

 
    /// <summary>
    /// Intermediate PDF reloaded when only some pages are kept; for PowerPoint it becomes the final
    /// document unchanged.
    /// </summary>
    public Aspose.Pdf.Document m_pdf;
    /// <summary>
    /// Source documents loaded through the library path; ConverterPage2Pdf checks them in Word,
    /// workbook, presentation order and uses the first non-null one.
    /// </summary>
    public Aspose.Words.Document m_word;
    public Aspose.Cells.Workbook m_book;
    public Aspose.Slides.Presentation m_pre;

    /// <summary>
    /// Total units of the source: Word pages, PowerPoint slides or a workbook's PDF pages. It keeps
    /// its previous value (0 on a fresh instance) when the extension matches no case.
    /// </summary>
    private int m_pageCounts;

    /// <summary>
    /// Numbers of the pages to keep, built from the requested page string and the total; when its
    /// count equals m_pageCounts the whole document is kept.
    /// </summary>
    public HashSet<int> m_stPages;

    public int m_pageSplitUnit;

    /// <summary>
    /// Per-run subfolder of the status temp path; intermediate PDFs are written here, and the Word
    /// COM path copies its input here.
    /// </summary>
    public String m_tempPath;

    /// <summary>
    /// Supplies input and output paths, password and request attributes, and receives log lines and
    /// progress.
    /// </summary>
    public StatusFile m_sf;

    public HashSet<String> m_supportImgFormat;

 
    
    /// <summary>
    /// Decrements the COM wrapper's reference count, then forces two collect-and-finalize passes:
    /// the first runs finalizers of unreachable wrappers, the second reclaims what they freed.
    /// Setting obj to null only clears the local parameter; callers clear their own variables where
    /// needed. Exceptions from ReleaseComObject, such as for a non-COM object, are swallowed.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void releaseObject(object obj)
    {
        try
        {
            Marshal.ReleaseComObject(obj);
            obj = null;
        }
        catch (Exception ex)
        {
            obj = null;
        }
        finally
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
   

    /// <summary>
    /// Converts the input through installed Word and returns true only when SaveAs completed; any
    /// failure returns false so Other2Pdf falls back to Aspose.Words. It refuses to run when the
    /// editor status is close or an end.txt marker exists in the status temp folder. It writes that
    /// marker itself on exception, so after one failed attempt later calls skip Office at once.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool word2pdfByOfficeCom(String tempOutputFilePath)
    {
        String tempEnd = Path.Combine(m_sf.m_strTempPath, "end.txt");
        if ((m_sf.m_mapAttributes["EditorStatus"] == "close") || File.Exists(tempEnd))
        {
            return false;
        }

        // Word opens a copy in the per-run folder rather than the original; File.Copy does not
        // overwrite, so that copy must not already exist.
        String tempInput = Path.Combine(m_tempPath, Path.GetFileName(m_sf.m_strInputFilePath));
        File.Copy(m_sf.m_strInputFilePath, tempInput);
        
        Microsoft.Office.Interop.Word.Application oWord = null;
        Microsoft.Office.Interop.Word.Document doc = null;

        // Stays -1 unless SaveAs returns, and the boolean result is derived from it.
        short ret = -1;

        // Missing.Value makes COM use the default for each optional argument.
        object Nothing = System.Reflection.Missing.Value;
        try
        {
            oWord = new Microsoft.Office.Interop.Word.ApplicationClass();
            oWord.Visible = false;
            oWord.ScreenUpdating = false;
            oWord.ShowWindowsInTaskbar = false;
            m_sf.WriteLogFile("Open work documents");
            Microsoft.Office.Interop.Word.Documents okdocs = oWord.Documents;
            // The fifth argument is the password used to open a protected document.
            doc = okdocs.Open(tempInput, Nothing, Nothing, Nothing, m_sf.m_strPassword);
            m_sf.WriteLogFile("If it is worddocuments is open ok");
            if (doc != null)
            {
                m_sf.WriteLogFile("Get worddocuments page count");
                // Word's own page count is stored, so the later page selection compares against
                // Word's layout rather than the library's.
                m_pageCounts = doc.ComputeStatistics(Microsoft.Office.Interop.Word.WdStatistic.wdStatisticPages, Nothing);
                m_sf.WriteLogFile("After worddocuments page count, go to active worddocuments");
                doc.Activate();
                m_sf.WriteLogFile("OfficeWordDocuments has been Active, now convert word docs to pdf");
                object fileFormat = Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatPDF;
                doc.SaveAs(tempOutputFilePath, fileFormat, Nothing, Nothing, Nothing, Nothing, Nothing, Nothing, Nothing, Nothing,
            Nothing, Nothing, Nothing, Nothing, Nothing,
                Nothing);
                m_sf.WriteLogFile("Convert Word Documents to Pdf has end");
                ret = 0;
                m_sf.WriteLogFile("Convert ok word to pdf");
            }
            else
            {
                m_sf.WriteLogFile("convert to pdf error");
            }
        }
        catch (System.Exception exp)
        {
            // The marker makes every later call stop at the guard above. The return below still
            // runs the finally block, so Word is closed.
            System.IO.File.Create(m_sf.m_strTempPath + @"\end.txt").Close();
            m_sf.WriteLogFile("convert by office com has some exception...");
            m_sf.WriteLogFile(exp.ToString());
            m_sf.WriteLogFile("convert by office com, some exceptions is end. If some exceptions close worddocuments access...");
            return false;
        }
        finally
        {
            try
            {
                if (doc != null)
                {
                    m_sf.WriteLogFile("The doc is not null,so Close....");

                    // Closing without saving leaves the copied input unchanged and keeps the
                    // hidden instance from prompting.
                    object saveDocument = Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges;
                    doc.Close(ref saveDocument, ref Nothing, ref Nothing);
                    m_sf.WriteLogFile("The doc is closed....");
                    releaseObject(doc);
                }
                if (oWord != null)
                {
                    m_sf.WriteLogFile("The oWord is closing....");
                    // Word is quit before its wrapper is released so the hidden instance ends.
                    oWord.Quit(ref Nothing, ref Nothing, ref Nothing);
                    releaseObject(oWord);
                    oWord = null;
                    m_sf.WriteLogFile("The oWord is closed....");
                }
            }
            catch (System.Exception ex)
            {
                // Cleanup failures are only logged and don't change the result already computed.
                m_sf.WriteLogFile(ex.ToString());
            }
        }
        return ret == -1 ? false : true;

    }

    /// <summary>
    /// Converts a workbook through installed Excel, opening the original input path with the status
    /// password. Returns false when the editor status is close or any step throws. Returns true
    /// only after ExportAsFixedFormat has returned. Close and Quit run in the finally block, so
    /// they run whether or not an earlier step threw.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool excel2pdfByOfficeCom(String tempOutputFilePath)
    {
        if (m_sf.m_mapAttributes["EditorStatus"] == "close")
        {
            return false;
        }
        short ret = -1;
        Microsoft.Office.Interop.Excel.Application oXL = null;
        Microsoft.Office.Interop.Excel.Workbook oWB = null;
        // Type.Missing leaves each optional COM argument at its default.
        object Nothing = System.Type.Missing;
        try
        {
            oXL = new Microsoft.Office.Interop.Excel.ApplicationClass();
            oXL.Visible = false;
            oXL.ScreenUpdating = false;

            // Every optional UI element and alert is switched off so the hidden instance never
            // waits on a dialog.
            oXL.ShowToolTips = false;
            oXL.ShowWindowsInTaskbar = false;
            oXL.ShowChartTipNames = false;
            oXL.ShowChartTipValues = false;
            oXL.ShowDevTools = false;
            oXL.ShowMenuFloaties = false;
            oXL.ShowSelectionFloaties = false;
            oXL.ShowStartupDialog = false;
            oXL.DisplayAlerts = false;
            oXL.DisplayClipboardWindow = false;
            oXL.DisplayDocumentInformationPanel = false;
            oXL.DisplayExcel4Menus = false;
            oXL.DisplayFormulaAutoComplete = false;
            oXL.DisplayFormulaBar = false;
            oXL.DisplayFullScreen = false;

            if (oXL != null)
            {
                oWB = oXL.Workbooks.Open(m_sf.m_strInputFilePath, Nothing, Nothing, Nothing, m_sf.m_strPassword, Nothing, Nothing, Nothing, Nothing, Nothing, Nothing, Nothing, Nothing, Nothing, Nothing);
            }
            if (oWB != null)
            {
                oWB.Activate();
                oWB.ExportAsFixedFormat(Microsoft.Office.Interop.Excel.XlFixedFormatType.xlTypePDF, tempOutputFilePath, Nothing, Nothing, Nothing, Nothing, Nothing, Nothing, Nothing);
                ret = 0;
                m_sf.WriteLogFile("Convert ok of the Excel Workbook to PDF");
            }
            else
            {
                m_sf.WriteLogFile("convert to pdf document error");

            }
        }
        catch (System.Exception exp)
        {
            m_sf.WriteLogFile(exp.ToString());
            return false;
        }
        finally
        {
            try
            {
                if (oWB != null)
                {
                    oWB.Close(Nothing, Nothing, Nothing);
                    releaseObject(oWB);
                }
                if (oXL != null)
                {
                    oXL.Quit();
                    releaseObject(oXL);
                }
            }
            catch (System.Exception ex)
            {
                m_sf.WriteLogFile(ex.ToString());
            }
        }
        return ret == -1 ? false : true;
    }

    /// <summary>
    /// Converts a presentation through installed PowerPoint, opened read-only, untitled and without
    /// a window; no password is passed. All slides are exported as a print-quality PDF. Returns
    /// true only when the export call returned; exceptions are logged and give false.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ppt2pdfByOfficeCom(String tempOutputFilePath)
    {
        if (m_sf.m_mapAttributes["EditorStatus"] == "close")
        {
            return false;
        }
        short ret = -1;
        Microsoft.Office.Interop.PowerPoint.Application oPPT = null;
        Microsoft.Office.Interop.PowerPoint.Presentation oPre = null;
        object Nothing = System.Type.Missing;
        try
        {

            oPPT = new Microsoft.Office.Interop.PowerPoint.ApplicationClass();
            oPPT.ShowWindowsInTaskbar = Microsoft.Office.Core.MsoTriState.msoFalse;
            oPre = oPPT.Presentations.Open(m_sf.m_strInputFilePath, Microsoft.Office.Core.MsoTriState.msoTrue,
               Microsoft.Office.Core.MsoTriState.msoTrue, Microsoft.Office.Core.MsoTriState.msoFalse);

            if (oPre != null)
            {
                // Slides are not framed and hidden slides are left out. Document properties, IRM
                // settings, structure tags and bitmaps for missing fonts are kept, and PDF/A
                // output is off.
                oPre.ExportAsFixedFormat(tempOutputFilePath, Microsoft.Office.Interop.PowerPoint.PpFixedFormatType.ppFixedFormatTypePDF,
                       Microsoft.Office.Interop.PowerPoint.PpFixedFormatIntent.ppFixedFormatIntentPrint, Microsoft.Office.Core.MsoTriState.msoFalse,
                       Microsoft.Office.Interop.PowerPoint.PpPrintHandoutOrder.ppPrintHandoutVerticalFirst, Microsoft.Office.Interop.PowerPoint.PpPrintOutputType.ppPrintOutputSlides,
                      Microsoft.Office.Core.MsoTriState.msoFalse, null, Microsoft.Office.Interop.PowerPoint.PpPrintRangeType.ppPrintAll, string.Empty, true, true, true, true, false, Nothing);
                ret = 0;
                m_sf.WriteLogFile("Convert ok of the PPT document to PDF");
            }
            else
            {
                m_sf.WriteLogFile("Convert to PDF document errors");

            }
        }
        catch (System.Exception exp)
        {
            m_sf.WriteLogFile(exp.ToString());
            return false;
        }
        finally
        {
            try
            {
                if (oPre != null)
                {
                    oPre.Close();
                    releaseObject(oPre);
                    oPre = null;
                }
                if (oPPT != null)
                {
                    oPPT.Quit();
                    releaseObject(oPPT);
                    oPPT = null;
                }
            }
            catch (System.Exception ex)
            {
                m_sf.WriteLogFile(ex.ToString());
            }
        }
        return ret == -1 ? false : true;
    }
 




    /// <summary>
    /// Runs one full conversion for the request in sf and writes the result to sf's output path.
    /// The intermediate PDF is named like the output file inside a fresh temp subfolder. When all
    /// units are kept it is copied or flattened to the output; otherwise a page-filtered copy is
    /// saved. Library load and save errors propagate, flattening errors are raised with the
    /// returned message, and Office COM failures only trigger the fallback.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Other2Pdf(StatusFile sf)
    {
        m_sf = sf;
        // The folder name is the current time as a Windows file time, giving each run its own
        // folder.
        m_tempPath = Path.Combine(sf.m_strTempPath, Convert.ToString(DateTime.Now.ToFileTime()));
        Directory.CreateDirectory(m_tempPath);
        string output = Path.Combine(m_tempPath, Path.GetFileName(m_sf.m_strOutputFilePath));
        
        m_sf.SetPercent(1, 1, 20, true);
        m_sf.WriteLogFile("Other files to pdf got ok...");
        bool convert = false;
        // Lower-cased and stripped of dots, so "Report.DOCX" yields "docx".
        String fileExtension = Path.GetExtension(m_sf.m_strInputFilePath).ToLower().Trim(new char[] { '.' });
        switch (fileExtension)
        {
            case "ppt":
            case "pptx":
                {
                    if (m_sf.m_strPassword.Length > 0)
                    {
                        m_pre = new Aspose.Slides.Presentation(m_sf.m_strInputFilePath, new Aspose.Slides.LoadOptions() { Password = m_sf.m_strPassword });
                    }
                    else
                    {
                        m_pre = new Aspose.Slides.Presentation(m_sf.m_strInputFilePath);
                    }
                    m_pageCounts = m_pre.Slides.Count;
                    Aspose.Slides.Export.PdfOptions opt = new Aspose.Slides.Export.PdfOptions();
                    // The selection is computed here already because PowerPoint filters slides
                    // while saving rather than afterwards.
                    m_stPages = ConverterHelper.GetPagesNumberSet(sf.m_strPages, m_pageCounts);
                    // The slide list is passed to Save only when fewer slides than the total are
                    // requested; the array follows the set's enumeration order.
                    if (m_stPages.Count != m_pageCounts)
                    {
                        List<int> pages = new List<int>();
                        foreach (int item in m_stPages)
                        {
                            pages.Add(item);
                        }
                        m_pre.Save(output, pages.ToArray(), Aspose.Slides.Export.SaveFormat.Pdf);
                    }
                    else
                    {
                        m_pre.Save(output, Aspose.Slides.Export.SaveFormat.Pdf, opt);
                    }
                }
                break;
            case "doc":
            case "docx":
                {
                    // Any exception escaping the COM attempt is discarded and counts as failure,
                    // leaving convert false.
                    try
                    {
                        convert = word2pdfByOfficeCom(output);
                    }
                    catch (System.Exception exp)
                    { }
                    // Fallback through Aspose.Words; its PageCount replaces any count from Word.
                    if (!convert)
                    {
                        if (m_sf.m_strPassword.Length > 0)
                        {
                            m_word = new Aspose.Words.Document(m_sf.m_strInputFilePath, new Aspose.Words.Loading.LoadOptions(m_sf.m_strPassword));
                        }
                        else
                        {
                            m_word = new Aspose.Words.Document(m_sf.m_strInputFilePath);
                        }
                        m_pageCounts = m_word.PageCount;
                        Aspose.Words.Saving.PdfSaveOptions opt = new Aspose.Words.Saving.PdfSaveOptions();
                        m_word.Save(output, opt);
                    }
                }
                break;
            case "xls":
            case "xlsx":
                {
                    if (m_sf.m_strPassword.Length > 0)
                    {
                        Aspose.Cells.LoadOptions ldop = new Aspose.Cells.LoadOptions();
                        ldop.Password = m_sf.m_strPassword;
                        m_book = new Aspose.Cells.Workbook(m_sf.m_strInputFilePath, ldop);
                    }
                    else
                    {
                        m_book = new Aspose.Cells.Workbook(m_sf.m_strInputFilePath);
                    }
                    Aspose.Cells.PdfSaveOptions opt = new Aspose.Cells.PdfSaveOptions();
                    // Only the exact string YES enables each option; any other value, including
                    // lowercase yes, disables it.
                    if (m_sf.m_strExcel2PdfAllColumnsInOnePagePerSheet == "YES")
                    {
                        opt.AllColumnsInOnePagePerSheet = true;
                    }
                    else
                    {
                        opt.AllColumnsInOnePagePerSheet = false;
                    }
                    if (m_sf.m_strExcel2PdfOnePagePerSheet == "YES")
                    {
                        opt.OnePagePerSheet = true;
                    }
                    else
                    {
                        opt.OnePagePerSheet = false;
                    }
                    m_book.Save(output, opt);
                    // A worksheet can render to several PDF pages, so the unit count is the
                    // rendered PDF's page count, which the page selection below filters.
                    using (Aspose.Pdf.Document pdf = new Aspose.Pdf.Document(output))
                    {
                        m_pageCounts = pdf.Pages.Count;
                    }
                }
                break;
        }
        m_sf.WriteLogFile("Other file has been converted to pdf ok...");

        // Recomputed for every format from the final count. For example, a two-number set against
        // a 5-page document sends execution to the filtering branch below.
        m_stPages = ConverterHelper.GetPagesNumberSet(sf.m_strPages, m_pageCounts);
        m_sf.SetPercent(1, 1, 40, true);

        // The watermark is stamped onto the intermediate PDF in place before any filtering, so
        // every kept page carries it; an empty path skips it.
        String str = m_sf.m_mapAttributes["WaterMarkJpgPath"];
        if (str.Length > 0)
        {
            Aspose.Pdf.Document pdf = new Aspose.Pdf.Document(output);
            ConverterHelper.AddImgWaterMark(pdf, str);
            pdf.Save(output);
            pdf.Dispose();
        }

        // All units requested: the intermediate file becomes the output either unchanged or
        // flattened.
        if (m_stPages.Count == m_pageCounts)
        {
            // File.Copy does not overwrite, so an existing output is deleted first.
            if (File.Exists(m_sf.m_strOutputFilePath))
            {
                File.Delete(m_sf.m_strOutputFilePath);
            }
            if (m_sf.m_mapAttributes["OutputImagePdf"] == "YES")
            {
                // A non-empty return string is an error message and is turned into an exception.
                string ret = ConverterHelper.ConvertToImgPdf(output, "", m_sf.m_strOutputFilePath, null); 
                if (ret.Length > 0)
                {
                    throw new System.Exception(ret);
                }
            }
            else
            {
                File.Copy(output, m_sf.m_strOutputFilePath);
            }
            m_sf.SetPercent(1, 1, 40, true);
        }
        else
        {

            m_pdf = new Aspose.Pdf.Document(output);
            Aspose.Pdf.Document dstDoc = new Aspose.Pdf.Document();
            // Slides were already filtered during Save, so the presentation PDF is used as is.
            if (fileExtension == "ppt" || fileExtension == "pptx")
            {
                dstDoc = m_pdf;
            }
            else
            {
                // Keeps PDF pages whose 1-based number is in the selection, in ascending page
                // order; pi counts kept pages for progress.
                int pi = 0;
                for (int index = 1; index <= m_pdf.Pages.Count; index++)
                {
                    if (m_stPages.Contains(index))
                    {
                        dstDoc.Pages.Add(m_pdf.Pages[index]);
                        pi++;
                        m_sf.SetPercent(pi, m_stPages.Count, 20, false);
                    }
                }
            }
            m_sf.SetPercent(1, 1, 20, true);
            if (m_sf.m_mapAttributes["OutputImagePdf"] == "YES")
            {
                // The filtered document is saved beside the intermediate file with an .img suffix
                // because the flattening helper reads from a file path.
                dstDoc.Save(output + ".img");
                string ret = ConverterHelper.ConvertToImgPdf(output + ".img", "", m_sf.m_strOutputFilePath, null);
                if (ret.Length > 0)
                {
                    throw new System.Exception(ret);
                }
            }
            else
            {
                dstDoc.Save(m_sf.m_strOutputFilePath);
            }
            m_sf.SetPercent(1, 1, 20, true);
        }
        m_sf.WriteLogFile("Send output file to converter ok..");

    }
    /// <summary>
    /// Builds the output directly from the library-loaded source by copying only the selected units
    /// and saving them as PDF to the output path. The Word branch extracts using m_stPages. The
    /// workbook and presentation branches use the pages array as zero-based indexes into worksheets
    /// and slides. Exceptions are logged and swallowed, so the caller gets no failure signal.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ConverterPage2Pdf(int[] pages)
    {
        try
        {
            int pi = 0;
            if (m_word != null)
            {
                Aspose.Words.Document docSrc = new Aspose.Words.Document();
                DocPageSpliter.ExtractDocument(m_word, docSrc, m_stPages);
                docSrc.Save(m_sf.m_strOutputFilePath, Aspose.Words.SaveFormat.Pdf);
            }
            else if (m_book != null)
            {
                int numid = 1;
                // A new workbook starts with one default sheet; copies are added after it and
                // named 1, 2, 3 in order.
                Aspose.Cells.Workbook docSrc = new Aspose.Cells.Workbook();
                foreach (int pageid in pages)
                {
                    docSrc.Worksheets.Add(Convert.ToString(numid)).Copy(m_book.Worksheets[pageid]);
                    numid++;
                    pi++;
                    m_sf.SetPercent(pi, pages.Length, 20, false);
                }
                // Drops the default first sheet only when a copy was added, so an empty selection
                // still leaves one sheet to save.
                if (docSrc.Worksheets.Count > 1)
                {
                    docSrc.Worksheets.RemoveAt(0);
                }
                docSrc.Save(m_sf.m_strOutputFilePath, Aspose.Cells.SaveFormat.Pdf);
            }
            else if (m_pre != null)
            {
                // A new presentation starts with one blank slide; clones are appended after it.
                Aspose.Slides.Presentation docSrc = new Aspose.Slides.Presentation();
                foreach (int pageid in pages)
                {
                    docSrc.Slides.AddClone(m_pre.Slides[pageid]);
                    pi++;
                    m_sf.SetPercent(pi, pages.Length, 20, false);
                }
                // Drops the blank first slide only when a clone was added, so an empty selection
                // still leaves one slide.
                if (docSrc.Slides.Count > 1)
                {
                    docSrc.Slides.RemoveAt(0);
                }
                docSrc.Save(m_sf.m_strOutputFilePath, Aspose.Slides.Export.SaveFormat.Pdf);
            }
        }
        catch (System.Exception exp)
        {
            m_sf.WriteLogFile(exp.ToString());
        }

    }


    
    /// <summary>
    /// Starts with an empty selection and image-format set and a split unit of 10. m_sf and
    /// m_tempPath stay null until Other2Pdf sets them, so the COM helpers must not be called first.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public OfficeConverter()
    {
        m_stPages = new HashSet<int>();
        m_pageSplitUnit = 10;
        m_supportImgFormat = new HashSet<string>();
    }

}
