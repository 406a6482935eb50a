/*
 * Keeps a conversion job's settings and progress in a text file whose fields are joined by
 * StatusStrings.Separator. ReadStatusFile records the file's path, and on its first full read it
 * loads the settings, the option map and any trailing triples of input path, password and pages.
 * SetPercent updates progress and calls WriteStatusFile, which rewrites the whole file in place at
 * that recorded path from the fields. A sibling file with a "_Stop" suffix sets the quit flag.
 * WriteLogFile and Dispose handle an optional log stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal class StatusFile
{
    /// <summary>
    /// Returns true when the file exists and splits into at least two fields. A missing file, fewer
    /// fields or any exception (such as an index past the end of a short file) gives false.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ReadStatusFile(string path, string md5)
    {
        FileStream fileStream = null;
        try
        {
            if (File.Exists(path))
            {
                fileStream = new FileStream(path, FileMode.Open);
                m_strSelfFilePath = path;
                var buffer = new byte[fileStream.Length];
                var read = 0;
                // FileStream.Read can return fewer bytes than requested, so the loop keeps reading
                // from the current offset until the buffer is full.
                do
                {
                    read += fileStream.Read(buffer, read, (int) fileStream.Length - read);
                } while (read < fileStream.Length);

                var text = new UTF8Encoding().GetString(buffer);
                var fields = text.Split(new[] { StatusStrings.Separator }, StringSplitOptions.None);
                if (fields.Length >= 2)
                {
                    // Settings are loaded only once, and later successful calls only re-check the
                    // field count and the stop file. Field 1, the quit flag written by
                    // WriteStatusFile, is not read back.
                    if (!m_bFirstReadFinished)
                    {
                        m_lfPercent = Convert.ToDouble(fields[0]);
                        m_strErrorInfo = fields[2];
                        m_strInputFilePath = fields[3];
                        m_strOutputFilePath = fields[4];
                        m_strTempPath = fields[5];
                        m_strLogPath = fields[6];
                        m_strSubFormat = fields[7];
                        m_strPassword = fields[8];
                        m_strPages = fields[9];
                        m_strEnableSplit = fields[10];
                        m_strImgQuality = fields[11];
                        // A file of exactly twelve fields keeps the constructor defaults for the
                        // options below and leaves m_mapAttributes empty.
                        if (fields.Length > 12)
                        {
                            m_strImgResolution = fields[12];
                            m_strPdf2WordFormatFirst = fields[13];
                            m_strPdf2ExcelWorksheetMerge = fields[14];
                            m_strExcel2PdfAllColumnsInOnePagePerSheet = fields[15];
                            m_strExcel2PdfOnePagePerSheet = fields[16];
                            m_strPdfCompressOption = fields[17];
                            m_strPic2PdfFitPage = fields[18];
                            m_strPic2PdfPageDirection = fields[19];
                            m_strPdfSplitOption = fields[20];
                            m_strPdfSplitPages = fields[21];
                            m_strPdfCompressFileSize = fields[22];
                            m_strPdfCompressLowerImageQuality = fields[23];
                            m_strPdf2ExcelFormatFirst = fields[24];
                            m_mapAttributes["pdf2excel.default.filter"] = fields[25];
                            m_mapAttributes[""] = fields[26];
                            m_mapAttributes["pageanndtation.option.pagerange"] = fields[27];
                            m_mapAttributes["pageanndtation.option.page.all"] = fields[28];
                            m_mapAttributes[""] = fields[29];
                            m_mapAttributes["pdfsplit.option.splitbysize"] = fields[30];
                            m_mapAttributes["output.eml.attachment"] = fields[31];
                            m_mapAttributes["pdfextract_images_option_subformat"] = fields[32];
                            m_mapAttributes["slide.output.png"] = fields[33];
                            m_mapAttributes["excel2pdf.option.split.xlsx"] = fields[34];
                            m_mapAttributes["watermark.option.all.pages"] = fields[35];
                            m_mapAttributes["watermark.option.location.preset"] = fields[36];
                            m_mapAttributes["text"] = fields[37];
                            m_mapAttributes["omd"] = fields[38];
                            m_mapAttributes["otd"] = fields[39];
                            m_mapAttributes["Date"] = fields[40];
                            m_mapAttributes["HourClock"] = fields[41];
                            m_mapAttributes["MinNumber"] = fields[42];
                            m_mapAttributes["bg.pdf.format.png"] = fields[43];
                            // Fields from index 44 onward are read as triples of input path,
                            // password and pages. The last two fields are excluded from the bound,
                            // which fits the padding value and the empty text after the trailing
                            // separator that WriteStatusFile writes. With 49 fields, one triple at
                            // 44 to 46 is read and the loop stops at 47.
                            for (var i = 44; i < fields.Length - 2; i += 3)
                            {
                                string inputPath = fields[i];
                                var password = "";
                                var pages = "";
                                // A short final triple gets an empty password or empty pages
                                // instead of reading into the two tail fields.
                                if (i + 1 < fields.Length - 1)
                                {
                                    password = fields[i + 1];
                                }

                                if (i + 2 < fields.Length - 1)
                                {
                                    pages = fields[i + 2];
                                }

                                m_vtInputPaths.Add(inputPath);
                                m_vtPasswords.Add(password);
                                m_vtPages.Add(pages);
                            }
                        }

                        m_bFirstReadFinished = true;
                    }

                    fileStream.Close();
                    fileStream.Dispose();
                    // A file next to the status file with "_Stop" added to its name requests a
                    // stop. The flag is only ever set to "true" here and is never reset.
                    if (File.Exists(path + "_Stop"))
                    {
                        m_strQuit = "true";
                    }

                    return true;
                }

                fileStream.Close();
                fileStream.Dispose();
            }
        }
        catch
        {
            fileStream?.Close();
        }

        return false;
    }

    /// <summary>
    /// Needs m_strSelfFilePath from an earlier ReadStatusFile. Every map key below must already
    /// exist, because the dictionary indexer throws on a missing key. Any exception is caught and
    /// the method returns false.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool WriteStatusFile()
    {
        FileStream fileStream = null;
        try
        {
            var uTF8Encoding = new UTF8Encoding();
            fileStream = new FileStream(m_strSelfFilePath, FileMode.Open);
            // Backslashes and line feeds are removed and carriage returns become spaces, so the
            // stored error text stays on a single line.
            m_strErrorInfo = m_strErrorInfo.Replace("\\", "");
            m_strErrorInfo = m_strErrorInfo.Replace("\n", "");
            m_strErrorInfo = m_strErrorInfo.Replace("\r", " ");
            // Field order matches the indices ReadStatusFile uses, with m_strQuit at index 1. It
            // is followed by m_strPaddingInfo and a trailing separator. The per-input triples are
            // not written.
            var s = m_lfPercent + StatusStrings.Separator + m_strQuit + StatusStrings.Separator + m_strErrorInfo +
                    StatusStrings.Separator + m_strInputFilePath + StatusStrings.Separator + m_strOutputFilePath +
                    StatusStrings.Separator + m_strTempPath + StatusStrings.Separator + m_strLogPath + StatusStrings.Separator +
                    m_strSubFormat + StatusStrings.Separator + m_strPassword + StatusStrings.Separator +
                    m_strPages + StatusStrings.Separator + m_strEnableSplit + StatusStrings.Separator +
                    m_strImgQuality + StatusStrings.Separator + m_strImgResolution + StatusStrings.Separator + m_strPdf2WordFormatFirst +
                    StatusStrings.Separator + m_strPdf2ExcelWorksheetMerge + StatusStrings.Separator +
                    m_strExcel2PdfAllColumnsInOnePagePerSheet + StatusStrings.Separator + m_strExcel2PdfOnePagePerSheet +
                    StatusStrings.Separator + m_strPdfCompressOption + StatusStrings.Separator +
                    m_strPic2PdfFitPage + StatusStrings.Separator + m_strPic2PdfPageDirection + StatusStrings.Separator + m_strPdfSplitOption +
                    StatusStrings.Separator + m_strPdfSplitPages + StatusStrings.Separator + m_strPdfCompressFileSize +
                    StatusStrings.Separator + m_strPdfCompressLowerImageQuality + StatusStrings.Separator +
                    m_strPdf2ExcelFormatFirst + StatusStrings.Separator +
                    m_mapAttributes["pdf2excel.default.filter"] + StatusStrings.Separator + m_mapAttributes[""] +
                    StatusStrings.Separator + m_mapAttributes["pageanndtation.option.pagerange"] + StatusStrings.Separator +
                    m_mapAttributes["pageanndtation.option.page.all"] + StatusStrings.Separator + m_mapAttributes[""] +
                    StatusStrings.Separator + m_mapAttributes["pdfsplit.option.splitbysize"] + StatusStrings.Separator +
                    m_mapAttributes["output.eml.attachment"] + StatusStrings.Separator + m_mapAttributes["pdfextract_images_option_subformat"] +
                    StatusStrings.Separator + m_mapAttributes["slide.output.png"] + StatusStrings.Separator +
                    m_mapAttributes["excel2pdf.option.split.xlsx"] + StatusStrings.Separator + m_mapAttributes["watermark.option.all.pages"] +
                    StatusStrings.Separator + m_mapAttributes["watermark.option.location.preset"] + StatusStrings.Separator +
                    m_mapAttributes["text"] + StatusStrings.Separator + m_mapAttributes["omd"] + StatusStrings.Separator +
                    m_mapAttributes["otd"] + StatusStrings.Separator + m_mapAttributes["Date"] + StatusStrings.Separator +
                    m_mapAttributes["HourClock"] + StatusStrings.Separator + m_mapAttributes["MinNumber"] + StatusStrings.Separator +
                    m_mapAttributes["bg.pdf.format.png"] + StatusStrings.Separator +
                    m_strPaddingInfo + StatusStrings.Separator;

            fileStream.Seek(0L, SeekOrigin.Begin);
            var bytes = uTF8Encoding.GetBytes(s);
            fileStream.Write(bytes, 0, bytes.Length);
            // The file is opened without truncation, so after overwriting from the start,
            // SetLength cuts off any bytes left over from a longer earlier version.
            fileStream.SetLength(bytes.Length);
            fileStream.Flush();
            fileStream.Close();
            fileStream.Dispose();
            return true;
        }
        catch (Exception exception)
        {
            fileStream?.Close();
            exception.ToString();
        }

        return false;
    }

    /// <summary>
    /// Appends the text plus a separator to m_log. It does nothing while m_log is null, and write
    /// errors are ignored.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void WriteLogFile(string content)
    {
        try
        {
            if (m_log != null)
            {
                content += StatusStrings.Separator;
                var bytes = new UTF8Encoding().GetBytes(content);
                m_log.Write(bytes, 0, bytes.Length);
                m_log.Flush();
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// idx * itemPercent / idxCounts is integer division, done before the result is added to
    /// m_lfPrePercent. So idx 1 of 3 with itemPercent 50 and a base of 0 gives 16, not 16.67. An
    /// idxCounts of 0 throws DivideByZeroException, which is not caught.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetPercent(int idx, int idxCounts, int itemPercent, bool updatePrePercent = false)
    {
        m_lfPercent = idx * itemPercent / idxCounts + m_lfPrePercent;
        // Finishing a stage raises the base by itemPercent and reports it exactly, so a 50-point
        // stage starting from base 0 leaves both values at 50 for the next stage.
        if (updatePrePercent)
        {
            m_lfPrePercent += itemPercent;
            m_lfPercent = m_lfPrePercent;
        }

        // Every call rewrites the status file, and the result of WriteStatusFile is ignored.
        WriteStatusFile();
    }

    /// <summary>
    /// Flushes and closes the log, then clears the reference so a second call does nothing.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
        if (m_log != null)
        {
            m_log.Flush();
            m_log.Close();
            m_log = null;
        }
    }

    /// <summary>
    /// Sets defaults for the options that a twelve-field file does not carry, and creates the map
    /// and the three input lists. m_strQuit starts as "0", while a stop request sets it to "true".
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public StatusFile()
    {
        m_strImgResolution = StatusStrings.DefaultImgResolution;
        m_strPdf2WordFormatFirst = "true";
        m_strPdf2ExcelWorksheetMerge = "true";
        m_strPdf2ExcelFormatFirst = "true";
        m_strExcel2PdfAllColumnsInOnePagePerSheet = "true";
        m_strExcel2PdfOnePagePerSheet = "true";
        m_strPdfCompressOption = "0";
        m_strPic2PdfFitPage = "0";
        m_strPic2PdfPageDirection = "0";
        m_strPdfSplitOption = "0";
        m_strPdfSplitPages = "true";
        m_strPdfCompressFileSize = "0";
        m_strPdfCompressLowerImageQuality = "true";
        m_mapAttributes = new Dictionary<string, string>();
        m_strQuit = "0";
        m_strPaddingInfo = "Y29tLmdjLm9jZzo0MzUyNTY3MQ%3D%3D";
        m_vtInputPaths = new List<string>();
        m_vtPasswords = new List<string>();
        m_vtPages = new List<string>();
    }

    public string m_strInputFilePath;

    public string m_strOutputFilePath;

    public string m_strTempPath;

    public string m_strLogPath;

    public string m_strSubFormat;

    public string m_strPassword;

    public string m_strPages;

    /// <summary>
    /// Overall progress, written as field 0.
    /// </summary>
    public double m_lfPercent;

    public string m_strEnableSplit;

    public string m_strImgQuality;

    public string m_strImgResolution;

    public string m_strPdf2WordFormatFirst;

    public string m_strPdf2ExcelWorksheetMerge;

    public string m_strPdf2ExcelFormatFirst;

    public string m_strExcel2PdfAllColumnsInOnePagePerSheet;

    public string m_strExcel2PdfOnePagePerSheet;

    public string m_strPdfCompressOption;

    public string m_strPic2PdfFitPage;

    public string m_strPic2PdfPageDirection;

    public string m_strPdfSplitOption;

    public string m_strPdfSplitPages;

    public string m_strPdfCompressFileSize;

    public string m_strPdfCompressLowerImageQuality;

    public Dictionary<string, string> m_mapAttributes;

    /// <summary>
    /// Stop flag, written as field 1.
    /// </summary>
    public string m_strQuit;

    public string m_strErrorInfo;

    public string m_strPaddingInfo;

    /// <summary>
    /// m_vtInputPaths, m_vtPasswords and m_vtPages are parallel lists, where one index describes
    /// one input file.
    /// </summary>
    public List<string> m_vtInputPaths;

    public List<string> m_vtPasswords;

    public List<string> m_vtPages;

    /// <summary>
    /// Set by ReadStatusFile whenever the file exists, and used by WriteStatusFile as the file to
    /// rewrite.
    /// </summary>
    public string m_strSelfFilePath;

    /// <summary>
    /// Sum of completed stage percentages, onto which SetPercent adds the current stage's share.
    /// </summary>
    public double m_lfPrePercent;

    public FileStream m_log;

    /// <summary>
    /// Set after the first full read, so later ReadStatusFile calls neither reload the settings nor
    /// add to the input lists again.
    /// </summary>
    public bool m_bFirstReadFinished;
}
