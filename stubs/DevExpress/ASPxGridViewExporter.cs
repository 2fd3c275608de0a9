// Part of the DevExpress stand-in (see ASPxGridView.cs): the grid exporter.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web.ASPxGridView.Export
{
    /// <summary>Writes the rows of the grid named by GridViewID as a file download.</summary>
    public class ASPxGridViewExporter : Control
    {
        public string GridViewID { get; set; }
        public string FileName { get; set; }

        public void WriteCsvToResponse() { throw new NotSupportedException("CSV export"); }
        public void WritePdfToResponse() { throw new NotSupportedException("PDF export"); }
        public void WriteXlsToResponse() { throw new NotSupportedException("XLS export"); }
        public void WriteXlsxToResponse() { throw new NotSupportedException("XLSX export"); }
        public void WriteRtfToResponse() { throw new NotSupportedException("RTF export"); }
    }
}
