// Stands in for the DevExpress WinForms control suite: the grid's export (XtraPrinting). The header row and the rows as shown
// are written as an Excel workbook in SpreadsheetML (XML Spreadsheet 2003), an HTML table, or a PDF of text lines in Courier.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;

namespace DevExpress.XtraPrinting
{
    /// <summary>
    /// Turns rows into a file in one of three formats, the first row being the header; each method
    /// builds the whole text in memory and writes it with one call.
    /// </summary>
    internal static class ExportWriter
    {
        static string Text(object v) => Convert.ToString(v, CultureInfo.CurrentCulture) ?? "";

        internal static void Html(string path, List<object[]> rows)
        {
            var sb = new StringBuilder("<html><head><meta charset=\"utf-8\"></head><body><table border=\"1\" cellspacing=\"0\">\n");
            for (int i = 0; i < rows.Count; i++)
            {
                string tag = i == 0 ? "th" : "td";
                sb.Append("<tr>");
                foreach (object v in rows[i]) sb.Append('<').Append(tag).Append('>').Append(WebUtility.HtmlEncode(Text(v))).Append("</").Append(tag).Append('>');
                sb.Append("</tr>\n");
            }
            File.WriteAllText(path, sb.Append("</table></body></html>\n").ToString(), new UTF8Encoding(false));
        }

        /// <summary>An Excel workbook in SpreadsheetML (the XML Spreadsheet 2003 format): one sheet, numbers as numbers.</summary>
        internal static void Xls(string path, List<object[]> rows)
        {
            // The real XtraPrinting XLS export writes a binary Excel 97-2003 workbook that carries
            // the grid's formatting; this stub writes only each cell's text or number as XML.
            var sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<?mso-application progid=\"Excel.Sheet\"?>\n"
                + "<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\">\n<Worksheet ss:Name=\"Sheet1\"><Table>\n");
            foreach (object[] row in rows)
            {
                sb.Append("<Row>");
                foreach (object v in row)
                    sb.Append(v == null || v is string ? "<Cell><Data ss:Type=\"String\">" + SecurityElement.Escape(Text(v)) : "<Cell><Data ss:Type=\"Number\">" + Convert.ToString(v, CultureInfo.InvariantCulture)).Append("</Data></Cell>");
                sb.Append("</Row>\n");
            }
            File.WriteAllText(path, sb.Append("</Table></Worksheet>\n</Workbook>\n").ToString(), new UTF8Encoding(false));
        }

        /// <summary>A landscape A4 PDF: the rows as lines of padded columns in Courier, sized to fit the page width.</summary>
        internal static void Pdf(string path, List<object[]> rows)
        {
            int n = rows.Count == 0 ? 0 : rows[0].Length;
            int[] width = Enumerable.Range(0, n).Select(c => Math.Min(40, rows.Max(r => Text(r[c]).Length))).ToArray();
            List<string> lines = rows.Select(r => string.Join("  ", r.Select((v, c) => Text(v).PadRight(width[c]).Substring(0, width[c])))).ToList();
            if (lines.Count > 0) lines.Insert(1, new string('-', lines[0].Length));
            double size = Math.Max(4, Math.Min(9, 782 / (Math.Max(1, lines.Select(l => l.Length).DefaultIfEmpty(1).Max()) * 0.6)));
            int perPage = (int)(535 / (size * 1.25));
            var objects = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>", "", "<< /Type /Font /Subtype /Type1 /BaseFont /Courier /Encoding /WinAnsiEncoding >>" };
            var kids = new List<string>();
            for (int i = 0; i == 0 || i < lines.Count; i += perPage)
            {
                var content = new StringBuilder("BT /F1 " + size.ToString("0.##", CultureInfo.InvariantCulture) + " Tf " + (size * 1.25).ToString("0.##", CultureInfo.InvariantCulture) + " TL 30 565 Td\n");
                foreach (string l in lines.Skip(i).Take(perPage))
                    content.Append('(').Append(new string(l.Select(ch => ch > 255 ? '?' : ch).ToArray()).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
                content.Append("ET");
                kids.Add(objects.Count + 1 + " 0 R");
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 842 595] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (objects.Count + 2) + " 0 R >>");
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
            }
            objects[1] = "<< /Type /Pages /Kids [" + string.Join(" ", kids) + "] /Count " + kids.Count + " >>";
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (int o in offsets) pdf.Append(o.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            // Every character is below 256, so one byte per character (ISO-8859-1) and the offsets above are byte offsets.
            File.WriteAllBytes(path, Encoding.GetEncoding(28591).GetBytes(pdf.ToString()));
        }
    }
}
