using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using Shared;
using Nucleus_GateWay;
using X = DocumentFormat.OpenXml.Spreadsheet;

namespace Document
{
    /// <summary>Prints files of documents and transmittals through the framework's printing (PrintDocument).</summary>
    public class PrintManager
    {
        /// <summary>Hands a prepared job to its printer; where no printer can be had (tests) the job can be taken instead.</summary>
        public static Action<PrintDocument> Printer = d => d.Print();
        private Tools oTools;

        public PrintManager(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>Prints NUMBER_OF_COPIES copies of the file of each row (IDOC_ID, REVISION_NO) of the first table on the default printer. 1, or -1 with rsErr.</summary>
        public int SendPrintRequest(DataSet oDs, ref string rsErr)
        {
            foreach (DataRow r in oDs.Tables[0].Rows)
            {
                DataTable oDt = GateDb.Get(oTools, ref rsErr, "SELECT D.FILE_ID, F.ORIGINAL_F_NAME FROM (SELECT FILE_ID FROM DOC_INFO WHERE IDOC_ID = {0} AND INT_REV_NO = {1} UNION SELECT FILE_ID FROM DOC_INFO_REV WHERE IDOC_ID = {0} AND INT_REV_NO = {1}) D INNER JOIN FILE_INDEX F ON F.FILE_ID = D.FILE_ID",
                    GateDb.I(r["IDOC_ID"]), GateDb.I(r["REVISION_NO"]));
                if (oDt == null) return -1;
                if (oDt.Rows.Count == 0) continue;
                string sPath = GateDb.FilePath(oTools, GateDb.I(oDt.Rows[0][0]), ref rsErr);
                if (sPath.Length == 0 || PrintFile(sPath, string.Empty, string.Empty, Math.Max(1, GateDb.I(r["NUMBER_OF_COPIES"])), ref rsErr, oDt.Rows[0][1].ToString()) != 1) return -1;
            }
            return 1;
        }

        /// <summary>
        /// Prints a file (the text of its lines, the rows of a workbook, the paragraphs of a Word file, or an image) iCopies
        /// times on sPrinterName (the default printer when empty), into the file sPortName when that names a file, as job sTitle (the file's
        /// name when null). 1, or -1 with rsErr.
        /// </summary>
        public int PrintFile(string sPath, string sPrinterName, string sPortName, int iCopies, ref string rsErr, string sTitle = null)
        {
            try
            {
                using (FilePrintDocument oDoc = new FilePrintDocument(sPath))
                {
                    if (sTitle != null) oDoc.DocumentName = sTitle;
                    if (sPrinterName.Length > 0) oDoc.PrinterSettings.PrinterName = sPrinterName;
                    if (Path.IsPathRooted(sPortName)) { oDoc.PrinterSettings.PrintToFile = true; oDoc.PrinterSettings.PrintFileName = sPortName; }
                    oDoc.PrinterSettings.Copies = (short)iCopies;
                    Printer(oDoc);
                }
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = "Printing failed: " + ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "PrintFile", "PrintManager", "Transmittal");
                return -1;
            }
        }
    }

    /// <summary>A file as printed pages: its lines of text top to bottom, or its picture fitted to the page.</summary>
    public class FilePrintDocument : PrintDocument
    {
        public readonly List<string> Lines = new List<string>();
        public readonly Image Picture;
        private int iLine;

        public FilePrintDocument(string sPath)
        {
            DocumentName = Path.GetFileName(sPath);
            switch (Path.GetExtension(sPath).ToLowerInvariant())
            {
                case ".xlsx":
                    using (SpreadsheetDocument d = SpreadsheetDocument.Open(sPath, false))
                    {
                        X.SharedStringTable oStrings = d.WorkbookPart.SharedStringTablePart?.SharedStringTable;
                        foreach (WorksheetPart p in d.WorkbookPart.WorksheetParts)
                            foreach (X.Row r in p.Worksheet.Descendants<X.Row>())
                                Lines.Add(string.Join("  ", r.Elements<X.Cell>().Select(c => c.DataType != null && c.DataType.Value == X.CellValues.SharedString
                                    ? oStrings.ElementAt(int.Parse(c.InnerText)).InnerText : c.InnerText)));
                    }
                    break;
                case ".docx":
                    using (WordprocessingDocument d = WordprocessingDocument.Open(sPath, false))
                        Lines.AddRange(d.MainDocumentPart.Document.Body.Descendants<DocumentFormat.OpenXml.Wordprocessing.Paragraph>().Select(p => p.InnerText));
                    break;
                case ".png": case ".jpg": case ".jpeg": case ".bmp": case ".gif": case ".tif": case ".tiff":
                    Picture = Image.FromFile(sPath);
                    break;
                default:
                    Lines.AddRange(File.ReadAllLines(sPath));
                    break;
            }
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            iLine = 0;
            base.OnBeginPrint(e);
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            Rectangle r = e.MarginBounds;
            if (Picture != null)
            {
                float f = Math.Min(1f, Math.Min((float)r.Width / Picture.Width, (float)r.Height / Picture.Height));
                e.Graphics.DrawImage(Picture, r.Left, r.Top, Picture.Width * f, Picture.Height * f);
                return;
            }
            using (Font oFont = new Font(FontFamily.GenericMonospace, 9))
            {
                float y = r.Top, h = oFont.GetHeight(e.Graphics);
                for (; iLine < Lines.Count && y + h <= r.Bottom; y += h) e.Graphics.DrawString(Lines[iLine++], oFont, Brushes.Black, r.Left, y);
            }
            e.HasMorePages = iLine < Lines.Count;
        }

        protected override void Dispose(bool bDisposing)
        {
            if (bDisposing && Picture != null) Picture.Dispose();
            base.Dispose(bDisposing);
        }
    }
}
