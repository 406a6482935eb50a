using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal class StatusFile
{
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
                var array = new byte[fileStream.Length];
                var num = 0;
                do
                {
                    num += fileStream.Read(array, num, (int) fileStream.Length - num);
                } while (num < fileStream.Length);

                var @string = new UTF8Encoding().GetString(array);
                var array2 = new[]
                {
                    StatusStrings.Separator
                };
                var array3 = @string.Split(array2, StringSplitOptions.None);
                if (array3.Length >= 2)
                {
                    if (!m_bFistReadFinished)
                    {
                        m_lfPercent = Convert.ToDouble(array3[0]);
                        m_strErrorInfo = array3[2];
                        m_strInputFilePath = array3[3];
                        m_strOutputFilePath = array3[4];
                        m_strTempPath = array3[5];
                        m_strLogPath = array3[6];
                        m_strSubFormat = array3[7];
                        m_strPassword = array3[8];
                        m_strPages = array3[9];
                        m_strEnableSplit = array3[10];
                        m_strImgQuality = array3[11];
                        if (array3.Length > 12)
                        {
                            m_strImgResolution = array3[12];
                            m_strPdf2WordFormatFirst = array3[13];
                            m_strPdf2ExcelWorksheetMerge = array3[14];
                            m_strExcel2PdfAllColumnsInOnePagePerSheet = array3[15];
                            m_strExcel2PdfOnePagePerSheet = array3[16];
                            m_strPdfCompressOption = array3[17];
                            m_strPic2PdfFitPage = array3[18];
                            m_strPic2PdfPageDirection = array3[19];
                            m_strPdfSplitOption = array3[20];
                            m_strPdfSplitPages = array3[21];
                            m_strPdfCompressFileSize = array3[22];
                            m_strPdfCompressLowerImageQuality = array3[23];
                            m_strPdf2ExcelFormatFirst = array3[24];
                            m_mapAttributes["pdf2excel.default.filter"] = array3[25];
                            m_mapAttributes[""] = array3[26];
                            m_mapAttributes["pageanndtation.option.pagerange"] = array3[27];
                            m_mapAttributes["pageanndtation.option.page.all"] = array3[28];
                            m_mapAttributes[""] = array3[29];
                            m_mapAttributes["pdfsplit.option.splitbysize"] = array3[30];
                            m_mapAttributes["output.eml.attachment"] = array3[31];
                            m_mapAttributes["pdfextract_images_option_subformat"] = array3[32];
                            m_mapAttributes["slide.output.png"] = array3[33];
                            m_mapAttributes["excel2pdf.option.split.xlsx"] = array3[34];
                            m_mapAttributes["watermark.option.all.pages"] = array3[35];
                            m_mapAttributes["watermark.option.location.preset"] = array3[36];
                            m_mapAttributes["text"] = array3[37];
                            m_mapAttributes["omd"] = array3[38];
                            m_mapAttributes["otd"] = array3[39];
                            m_mapAttributes["Date"] = array3[40];
                            m_mapAttributes["HourClock"] = array3[41];
                            m_mapAttributes["MinNumber"] = array3[42];
                            m_mapAttributes["bg.pdf.format.png"] = array3[43];
                            for (var i = 44; i < array3.Length - 2; i += 3)
                            {
                                string item = array3[i];
                                var item2 = "";
                                var item3 = "";
                                if (i + 1 < array3.Length - 1)
                                {
                                    item2 = array3[i + 1];
                                }

                                if (i + 2 < array3.Length - 1)
                                {
                                    item3 = array3[i + 2];
                                }

                                m_vtInputPaths.Add(item);
                                m_vtPasswords.Add(item2);
                                m_vtPages.Add(item3);
                            }
                        }

                        m_bFistReadFinished = true;
                    }

                    fileStream.Close();
                    fileStream.Dispose();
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

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool WriteStatusFile()
    {
        FileStream fileStream = null;
        try
        {
            var uTF8Encoding = new UTF8Encoding();
            fileStream = new FileStream(m_strSelfFilePath, FileMode.Open);
            m_strErrorInfo = m_strErrorInfo.Replace("\\", "");
            m_strErrorInfo = m_strErrorInfo.Replace("\n", "");
            m_strErrorInfo = m_strErrorInfo.Replace("\r", " ");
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

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetPercent(int idx, int idxCounts, int itemPercent, bool updatePrePercent = false)
    {
        m_lfPercent = idx * itemPercent / idxCounts + m_lfPrePercent;
        if (updatePrePercent)
        {
            m_lfPrePercent += itemPercent;
            m_lfPercent = m_lfPrePercent;
        }

        WriteStatusFile();
    }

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

    public string m_strQuit;

    public string m_strErrorInfo;

    public string m_strPaddingInfo;

    public List<string> m_vtInputPaths;

    public List<string> m_vtPasswords;

    public List<string> m_vtPages;

    public string m_strSelfFilePath;

    public double m_lfPrePercent;

    public FileStream m_log;

    public bool m_bFistReadFinished;
}
