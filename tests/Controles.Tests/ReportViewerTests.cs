using System;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Xml.Linq;
using JalmeRen;
using Microsoft.Reporting.WebForms;
using Xunit;

namespace Controles.Tests
{
    public class ReportViewerTests
    {
        [Fact]
        public void WrongCredentialsShowTheServersRefusal()
        {
            string webConfig = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "002_EvdaTo", "web", "Web.config");
            string url = XDocument.Load(webConfig).Descendants("add").First(e => (string)e.Attribute("key") == "Reportes_URL").Attribute("value").Value;
            ReportViewer viewer = new ReportViewer();
            viewer.ServerReport.ReportServerUrl = new Uri(url);
            viewer.ServerReport.ReportPath = "/AdminSIM/PeticionesPorRegional";
            viewer.ServerReport.ReportServerCredentials = new ReportServerCredentials("reportes", "equivocada", "CALMEVIA");
            StringWriter html = new StringWriter();
            viewer.RenderControl(new HtmlTextWriter(html));
            Assert.Contains("401 Unauthorized", html.ToString());
            Assert.DoesNotContain("<h2>Reporte", html.ToString());
        }
    }
}
