// Part of the DevExpress stand-in (see ASPxGridView.cs): the grid exporter. It writes the rows of the grid that
// GridViewID names (its data columns, as shown) as a file download: PDF and RTF written here, XLS and XLSX through NPOI.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace DevExpress.Web.ASPxGridView.Export
{
    public class ASPxGridViewExporter : Control
    {
        public string GridViewID { get; set; }
        public string FileName { get; set; }

        private ASPxGridView Grid
        {
            get { return (ASPxGridView)NamingContainer.FindControl(GridViewID); }
        }

        private void Send(byte[] data, string extension, string contentType)
        {
            HttpResponse response = Page.Response;
            response.Clear();
            response.ContentType = contentType;
            response.AddHeader("Content-Disposition", "attachment; filename=" + (FileName ?? GridViewID) + "." + extension);
            response.BinaryWrite(data);
            response.End();
        }

        public void WriteCsvToResponse()
        {
            List<string[]> rows = Grid.ExportRows();
            StringBuilder csv = new StringBuilder();
            foreach (string[] row in rows)
                csv.Append(string.Join(",", row.Select(v => "\"" + v.Replace("\"", "\"\"") + "\""))).Append("\r\n");
            Send(Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(csv.ToString())).ToArray(), "csv", "text/csv");
        }

        private byte[] Workbook(IWorkbook book)
        {
            ISheet sheet = book.CreateSheet(GridViewID);
            List<string[]> rows = Grid.ExportRows();
            for (int r = 0; r < rows.Count; r++)
            {
                IRow row = sheet.CreateRow(r);
                // Every cell goes into the workbook as a text string, so numbers and dates cannot
                // be summed or sorted as values in the spreadsheet; the library's exporter writes
                // typed cells with the grid's formatting.
                for (int c = 0; c < rows[r].Length; c++) row.CreateCell(c).SetCellValue(rows[r][c]);
            }
            using (MemoryStream stream = new MemoryStream())
            {
                book.Write(stream);
                return stream.ToArray();
            }
        }

        public void WriteXlsToResponse()
        {
            Send(Workbook(new HSSFWorkbook()), "xls", "application/vnd.ms-excel");
        }

        public void WriteXlsxToResponse()
        {
            Send(Workbook(new XSSFWorkbook()), "xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
        }

        public void WriteRtfToResponse()
        {
            List<string[]> rows = Grid.ExportRows();
            StringBuilder rtf = new StringBuilder(@"{\rtf1\ansi\ansicpg1252\deff0{\fonttbl{\f0 Arial;}}\f0\fs16" + "\r\n");
            foreach (string[] row in rows)
            {
                rtf.Append(@"\trowd");
                for (int c = 1; c <= row.Length; c++) rtf.Append(@"\cellx").Append(c * 1400);
                foreach (string value in row) rtf.Append(@"\pard\intbl ").Append(Rtf(value)).Append(@"\cell");
                rtf.Append(@"\row").Append("\r\n");
            }
            rtf.Append("}");
            Send(Encoding.ASCII.GetBytes(rtf.ToString()), "rtf", "application/rtf");
        }

        private static string Rtf(string text)
        {
            StringBuilder s = new StringBuilder();
            foreach (char c in text)
            {
                if (c == '\\' || c == '{' || c == '}') s.Append('\\').Append(c);
                else if (c > 127) s.Append(@"\u").Append((int)c).Append('?');
                else s.Append(c);
            }
            return s.ToString();
        }

        /// <summary>A PDF of landscape A4 pages, one line of text a row, with the standard Helvetica font.</summary>
        public void WritePdfToResponse()
        {
            List<string[]> rows = Grid.ExportRows();
            int columns = rows.Count == 0 ? 1 : rows[0].Length;
            float width = 780f / columns;
            List<string> pages = new List<string>();
            for (int first = 0; first < Math.Max(rows.Count, 1); first += 40)
            {
                StringBuilder content = new StringBuilder("BT /F1 8 Tf\n");
                for (int r = first; r < Math.Min(rows.Count, first + 40); r++)
                    for (int c = 0; c < rows[r].Length; c++)
                    {
                        string text = rows[r][c].Length > (int)(width / 4.5f) ? rows[r][c].Substring(0, (int)(width / 4.5f)) : rows[r][c];
                        content.AppendFormat(CultureInfo.InvariantCulture, "1 0 0 1 {0:0.#} {1:0.#} Tm ({2}) Tj\n", 30 + c * width, 560 - (r - first) * 13, Pdf(text));
                    }
                pages.Add(content.Append("ET").ToString());
            }
            Encoding latin = Encoding.GetEncoding(1252);
            List<string> objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, i) => (4 + 2 * i) + " 0 R")) + "] /Count " + pages.Count + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
            };
            for (int i = 0; i < pages.Count; i++)
            {
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 842 595] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * i) + " 0 R >>");
                objects.Add("<< /Length " + latin.GetByteCount(pages[i]) + " >>\nstream\n" + pages[i] + "\nendstream");
            }
            MemoryStream pdf = new MemoryStream();
            List<long> offsets = new List<long>();
            Action<string> write = text => { byte[] b = latin.GetBytes(text); pdf.Write(b, 0, b.Length); };
            write("%PDF-1.4\n");
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Position);
                write((i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
            }
            long xref = pdf.Position;
            write("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
            foreach (long offset in offsets) write(offset.ToString("0000000000") + " 00000 n \n");
            write("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            Send(pdf.ToArray(), "pdf", "application/pdf");
        }

        private static string Pdf(string text)
        {
            return text.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
        }
    }
}
