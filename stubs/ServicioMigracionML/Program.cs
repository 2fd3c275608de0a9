// Stand-in for the ServicioMigracionML web service (SOAP), which ran the Medicina Legal load packages on the
// production servers and cannot be had here. It listens where the site's ServicioMigracionML.ServicioMigracionML
// appSetting points. Each step answers "Success" when what it needs is there: the uploaded file
// (RutaArchivoOrigenMigracion/basedatosCalmevia.mdb, relative to the working directory it shares with the site)
// and, for the steps that take one, the audit user; otherwise it answers an error that ObtenerError returns.
using System.Net;
using System.Text;
using System.Xml.Linq;

string webConfig = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "..", "002_EvdaTo", "web", "Web.config");
Dictionary<string, string> settings = XDocument.Load(webConfig).Descendants("appSettings").Elements("add")
    .ToDictionary(e => (string)e.Attribute("key"), e => (string)e.Attribute("value"));
Uri url = new Uri(settings["ServicioMigracionML.ServicioMigracionML"]);
string archivo = Path.Combine(settings["RutaArchivoOrigenMigracion"], "basedatosCalmevia.mdb");
XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/", tempuri = "http://tempuri.org/";
string ultimoError = "";

HttpListener listener = new HttpListener();
listener.Prefixes.Add($"http://{url.Host}:{url.Port}/");
listener.Start();
Console.WriteLine($"Migration service stand-in on {url}, file {Path.GetFullPath(archivo)}");
while (true)
{
    HttpListenerContext context = await listener.GetContextAsync();
    XElement call = XDocument.Load(context.Request.InputStream).Root.Element(soap + "Body").Elements().First();
    string metodo = call.Name.LocalName, usuario = (string)call.Elements().FirstOrDefault();
    string resultado;
    if (metodo == "ObtenerError")
        resultado = ultimoError;
    else if (!File.Exists(archivo))
        resultado = ultimoError = metodo + ": no se encontró el archivo de Medicina Legal " + archivo;
    else if (call.HasElements && string.IsNullOrWhiteSpace(usuario))
        resultado = ultimoError = metodo + ": falta el usuario de auditoría de la migración";
    else
        resultado = "Success";
    Console.WriteLine($"{metodo}({usuario}) -> {resultado}");
    XDocument respuesta = new XDocument(new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", soap),
        new XElement(soap + "Body", new XElement(tempuri + (metodo + "Response"), new XElement(tempuri + (metodo + "Result"), resultado)))));
    byte[] body = Encoding.UTF8.GetBytes(respuesta.Declaration + respuesta.ToString(SaveOptions.DisableFormatting));
    context.Response.ContentType = "text/xml; charset=utf-8";
    context.Response.ContentLength64 = body.Length;
    await context.Response.OutputStream.WriteAsync(body);
    context.Response.Close();
}
