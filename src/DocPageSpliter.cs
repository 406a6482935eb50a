/*
 * Splits Aspose.Words documents by rendered page, using a LayoutCollector and a
 * DocumentPageSplitter to build one document per page. ExtractDocument appends chosen pages to a
 * target document, and SplitDocumentToPages saves every page to its own file in a "pageSplit"
 * folder.
 */
using Aspose.Words.Layout;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

class DocPageSpliter
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ExtractDocument(Aspose.Words.Document srcDoc, Aspose.Words.Document dstDoc, HashSet<int> stPages)
    {
        LayoutCollector collector = new LayoutCollector(srcDoc);

        // The page layout is built before the splitter is created, so the page numbers it uses are
        // current.
        srcDoc.UpdatePageLayout();

        DocumentPageSplitter srcDocSplitter = new DocumentPageSplitter(collector);

        // The target document is cleaned before any page is appended to it.
        dstDoc.Cleanup();

        for (int pgno = 1; pgno <= srcDoc.PageCount; pgno++)
        {
            if (stPages.Contains(pgno))
            {
                // Chosen pages are appended in ascending page order and keep their source
                // formatting.
                Aspose.Words.Document page = srcDocSplitter.GetDocumentOfPage(pgno);
                dstDoc.AppendDocument(page, Aspose.Words.ImportFormatMode.KeepSourceFormatting);
            }
        }
        // Clears the collector's link to the source document once all pages are taken.
        collector.Document = null;
    }

    /// <summary>
    ///  Extracts each page from the source document and saves as separate documents to the pageSplit folder.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SplitDocumentToPages(string docName)
    {
        string testFolder = Path.GetDirectoryName(docName);
        string baseName = Path.GetFileNameWithoutExtension(docName);
        string extension = Path.GetExtension(docName);
        string outFolder = Path.Combine(testFolder, "pageSplit");
        Console.WriteLine("\nSplitting the document into pages: " + baseName + extension);
        Aspose.Words.Document doc = new Aspose.Words.Document(docName);
        LayoutCollector collector = new LayoutCollector(doc);

        // 강제적으로 배치화면을 갱신한다.
        doc.UpdatePageLayout();

        // Instantiate the DocumentPageSplitter class, pass the LayoutCollector object to it.
        DocumentPageSplitter pageSplitter = new DocumentPageSplitter(collector);

        // Does nothing if the folder already exists.
        Directory.CreateDirectory(outFolder);

        for (int pageNum = 1; pageNum <= doc.PageCount; pageNum++)
        {
            // "##pg00" gives a two-digit page number after the literal "pg", so page 3 of
            // "report.docx" becomes "report_page_pg03.docx".
            string fileName = string.Format("{0}_page_{1:##pg00}{2}", baseName, pageNum, extension);
            string pagePath = Path.Combine(outFolder, fileName);
            Aspose.Words.Document pageDoc = pageSplitter.GetDocumentOfPage(pageNum);

            pageDoc.Save(pagePath);
        }
        collector.Document = null;
    }
}
