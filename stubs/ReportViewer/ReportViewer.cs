// Part of the Microsoft.Reporting.WebForms stand-in (see IReportServerCredentials.cs): the viewer asks the
// report server at ReportServerUrl for ReportPath with the parameters and the credentials, and shows what comes back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.Reporting.WebForms
{
    public class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Values = new List<string> { value };
        }

        public string Name { get; set; }
        public List<string> Values { get; private set; }
    }

    public class ServerReport
    {
        private readonly List<ReportParameter> _parameters = new List<ReportParameter>();

        public string ReportPath { get; set; }
        public Uri ReportServerUrl { get; set; }
        public IReportServerCredentials ReportServerCredentials { get; set; }

        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            foreach (ReportParameter parameter in parameters)
            {
                _parameters.RemoveAll(p => p.Name == parameter.Name);
                _parameters.Add(parameter);
            }
        }

        /// <summary>The report rendered by the server as HTML (URL access: ?path&amp;rs:Command=Render&amp;name=value).</summary>
        public string Render()
        {
            StringBuilder url = new StringBuilder(ReportServerUrl.ToString());
            url.Append('?').Append(Uri.EscapeDataString(ReportPath ?? "")).Append("&rs:Command=Render&rs:Format=HTML4.0");
            foreach (ReportParameter parameter in _parameters)
                foreach (string value in parameter.Values)
                    url.Append('&').Append(Uri.EscapeDataString(parameter.Name)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url.ToString());
            if (ReportServerCredentials != null)
            {
                // The credentials are always sent as an HTTP basic Authorization header on the
                // first request, so a server that needs Windows authentication refuses them; the
                // library passes the NetworkCredentials to the request instead.
                NetworkCredential credential = ReportServerCredentials.NetworkCredentials.GetCredential(ReportServerUrl, "Basic");
                request.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(credential.UserName + ":" + credential.Password));
            }
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return reader.ReadToEnd();
        }
    }

    public class ReportViewer : WebControl
    {
        private readonly ServerReport _serverReport = new ServerReport();

        public ReportViewer() : base(HtmlTextWriterTag.Div) { }

        public ServerReport ServerReport
        {
            get { return _serverReport; }
        }

        /// <summary>
        /// Stored but never read: the report is always fetched from ReportServerUrl, as in Remote
        /// mode, and Local does not render a local report here.
        /// </summary>
        public ProcessingMode ProcessingMode { get; set; }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (_serverReport.ReportServerUrl == null) return;
            try
            {
                writer.Write(_serverReport.Render());
            }
            catch (WebException ex)
            {
                HttpWebResponse response = ex.Response as HttpWebResponse;
                writer.Write("<div class=\"reportError\">" + HttpUtility.HtmlEncode(response != null
                    ? "El servidor de reportes respondió " + (int)response.StatusCode + " " + response.StatusDescription : ex.Message) + "</div>");
            }
        }
    }

    public enum ProcessingMode
    {
        Local, Remote
    }
}
