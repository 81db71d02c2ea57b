// Stands in for the DevExpress WinForms control suite: the grid's export (XtraPrinting). The header row and the rows as shown
// are written as a minimal .xlsx workbook (a zip of SpreadsheetML parts, stored), an HTML table, or a PDF of text lines in Courier.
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

        internal static void Xlsx(string path, List<object[]> rows)
        {
            const string head = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\n", main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main",
                rel = "http://schemas.openxmlformats.org/package/2006/relationships", docRel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            var sheet = new StringBuilder(head + "<worksheet xmlns=\"" + main + "\"><sheetData>");
            for (int r = 0; r < rows.Count; r++)
            {
                sheet.Append("<row r=\"").Append(r + 1).Append("\">");
                for (int c = 0; c < rows[r].Length; c++)
                {
                    object v = rows[r][c];
                    sheet.Append("<c r=\"").Append(ColumnName(c)).Append(r + 1).Append('"');
                    if (v == null || v is string) sheet.Append(" t=\"inlineStr\"><is><t xml:space=\"preserve\">").Append(SecurityElement.Escape(Text(v))).Append("</t></is></c>");
                    else sheet.Append("><v>").Append(Convert.ToString(v, CultureInfo.InvariantCulture)).Append("</v></c>");
                }
                sheet.Append("</row>");
            }
            sheet.Append("</sheetData></worksheet>");
            WriteZip(path, new Dictionary<string, string>
            {
                ["[Content_Types].xml"] = head + "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">"
                    + "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/>"
                    + "<Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/>"
                    + "<Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>",
                ["_rels/.rels"] = head + "<Relationships xmlns=\"" + rel + "\"><Relationship Id=\"rId1\" Type=\"" + docRel + "/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>",
                ["xl/workbook.xml"] = head + "<workbook xmlns=\"" + main + "\" xmlns:r=\"" + docRel + "\"><sheets><sheet name=\"Sheet1\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>",
                ["xl/_rels/workbook.xml.rels"] = head + "<Relationships xmlns=\"" + rel + "\"><Relationship Id=\"rId1\" Type=\"" + docRel + "/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>",
                ["xl/worksheets/sheet1.xml"] = sheet.ToString()
            });
        }

        static string ColumnName(int index)
        {
            string s = "";
            for (int i = index + 1; i > 0; i = (i - 1) / 26) s = (char)('A' + (i - 1) % 26) + s;
            return s;
        }

        /// <summary>A zip archive with the files stored uncompressed.</summary>
        static void WriteZip(string path, Dictionary<string, string> files)
        {
            using (var fs = File.Create(path))
            using (var w = new BinaryWriter(fs))
            using (var central = new MemoryStream())
            using (var cw = new BinaryWriter(central))
            {
                foreach (KeyValuePair<string, string> f in files)
                {
                    byte[] name = Encoding.UTF8.GetBytes(f.Key), data = Encoding.UTF8.GetBytes(f.Value);
                    uint crc = Crc32(data), offset = (uint)fs.Position;
                    w.Write(0x04034b50u); w.Write((ushort)20); w.Write((ushort)0x0800); w.Write((ushort)0); w.Write((ushort)0); w.Write((ushort)0x21);
                    w.Write(crc); w.Write(data.Length); w.Write(data.Length); w.Write((ushort)name.Length); w.Write((ushort)0); w.Write(name); w.Write(data);
                    cw.Write(0x02014b50u); cw.Write((ushort)20); cw.Write((ushort)20); cw.Write((ushort)0x0800); cw.Write((ushort)0); cw.Write((ushort)0); cw.Write((ushort)0x21);
                    cw.Write(crc); cw.Write(data.Length); cw.Write(data.Length); cw.Write((ushort)name.Length); cw.Write(0u); cw.Write(0u); cw.Write(0u); cw.Write(offset); cw.Write(name);
                }
                cw.Flush();
                uint centralOffset = (uint)fs.Position;
                w.Write(central.ToArray());
                w.Write(0x06054b50u); w.Write(0u); w.Write((ushort)files.Count); w.Write((ushort)files.Count); w.Write((uint)central.Length); w.Write(centralOffset); w.Write((ushort)0);
            }
        }

        static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return ~crc;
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
