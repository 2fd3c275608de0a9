// Stand-in for Reporting Services (SQL Server Reporting Services, a report renderer that cannot be had here).
// It listens on the address of the site's Reportes_URL, refuses any credentials other than the site's
// Reportes_Usuario / Reportes_Password (HTTP basic), and answers each report request (URL access:
// ?/Path/Report&rs:Command=Render&name=value...) with a page that names the report and lists its parameters.
using System.Net;
using System.Text;
using System.Xml.Linq;

string webConfig = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "..", "002_EvdaTo", "web", "Web.config");
Dictionary<string, string> settings = XDocument.Load(webConfig).Descendants("appSettings").Elements("add")
    .ToDictionary(e => (string)e.Attribute("key"), e => (string)e.Attribute("value"));
Uri url = new Uri(settings["Reportes_URL"]);
string expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(settings["Reportes_Usuario"] + ":" + settings["Reportes_Password"]));

HttpListener listener = new HttpListener();
listener.Prefixes.Add($"http://{url.Host}:{url.Port}/");
listener.Start();
Console.WriteLine($"Report server stand-in on {url}");
while (true)
{
    HttpListenerContext context = await listener.GetContextAsync();
    HttpListenerResponse response = context.Response;
    string html;
    if (context.Request.Headers["Authorization"] != expected)
    {
        response.StatusCode = 401;
        response.StatusDescription = "Unauthorized";
        html = "<html><body><h2>Acceso denegado: credenciales no válidas</h2></body></html>";
    }
    else
    {
        string query = context.Request.Url.Query.TrimStart('?');
        string[] parts = query.Split('&', StringSplitOptions.RemoveEmptyEntries);
        string report = parts.Length > 0 ? Uri.UnescapeDataString(parts[0]) : "";
        StringBuilder page = new StringBuilder("<div class=\"report\"><h2>Reporte " + WebUtility.HtmlEncode(report) + "</h2><ul>");
        foreach (string part in parts.Skip(1).Where(p => !p.StartsWith("rs:", StringComparison.OrdinalIgnoreCase)))
        {
            string[] pair = part.Split('=', 2);
            page.Append("<li><b>" + WebUtility.HtmlEncode(Uri.UnescapeDataString(pair[0])) + "</b>: "
                + WebUtility.HtmlEncode(pair.Length > 1 ? Uri.UnescapeDataString(pair[1].Replace('+', ' ')) : "") + "</li>");
        }
        html = page.Append("</ul></div>").ToString();
    }
    byte[] body = Encoding.UTF8.GetBytes(html);
    response.ContentType = "text/html; charset=utf-8";
    response.ContentLength64 = body.Length;
    await response.OutputStream.WriteAsync(body);
    response.Close();
}
