using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;

namespace EvdaTo.Tests
{
    /// <summary>Uses the running site as a browser would: keeps the cookies and posts Web Forms back with their hidden fields.</summary>
    public class Navegador
    {
        public const string Sitio = "http://127.0.0.1:8080";
        /// <summary>
        /// The cookie container keeps the session cookie between requests. The timeout is longer
        /// than HttpClient's 100-second default.
        /// </summary>
        private readonly HttpClient _http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { Timeout = TimeSpan.FromMinutes(3) };

        public string Html { get; private set; }
        public byte[] Bytes { get; private set; }

        /// <summary>Goes back to a page already seen (its form is posted next).</summary>
        public void AbrirHtml(string html)
        {
            Html = html;
        }
        public Uri Url { get; private set; }

        public string Abrir(string ruta)
        {
            return Responder(_http.GetAsync(Sitio + ruta).Result);
        }

        private string Responder(HttpResponseMessage respuesta)
        {
            // HttpClient follows redirects, so this is the final address; tests check redirects
            // through Url.AbsolutePath.
            Url = respuesta.RequestMessage.RequestUri;
            Bytes = respuesta.Content.ReadAsByteArrayAsync().Result;
            // Always decoded as UTF-8, whatever charset the response declares.
            Html = Encoding.UTF8.GetString(Bytes);
            return Html;
        }

        /// <summary>Posts the current page's form: its hidden fields, its text boxes and selected options, then the given fields.</summary>
        public string Enviar(params string[] campos)
        {
            return Responder(_http.PostAsync(Accion(), new FormUrlEncodedContent(Formulario(campos))).Result);
        }

        /// <summary>The same, as multipart/form-data with a file in the named input.</summary>
        public string EnviarArchivo(string entrada, string nombre, byte[] contenido, params string[] campos)
        {
            MultipartFormDataContent datos = new MultipartFormDataContent();
            // The form fields go as string parts ahead of the file part.
            foreach (KeyValuePair<string, string> campo in Formulario(campos)) datos.Add(new StringContent(campo.Value), campo.Key);
            datos.Add(new ByteArrayContent(contenido), entrada, nombre);
            return Responder(_http.PostAsync(Accion(), datos).Result);
        }

        private Uri Accion()
        {
            // The form action is resolved against the current page and HTML-decoded (&amp; in the
            // attribute). With no form, the post goes back to the current address.
            return new Uri(Url, WebUtility.HtmlDecode(Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value));
        }

        private Dictionary<string, string> Formulario(string[] campos)
        {
            Dictionary<string, string> datos = new Dictionary<string, string>();
            // Only inputs of type hidden, text and password, plus checked checkboxes, are sent. A
            // missing type counts as text. Submit and image buttons are left out, so only the
            // button named in campos reads as clicked.
            foreach (Match m in Regex.Matches(Html, "<input[^>]*>"))
            {
                string name = Atributo(m.Value, "name"), type = Atributo(m.Value, "type") ?? "text";
                // A checkbox without a value posts "on", as browsers do.
                if (name != null && (type == "hidden" || type == "text" || type == "password" || (type == "checkbox" && m.Value.Contains("checked=\"checked\""))))
                    datos[name] = WebUtility.HtmlDecode(Atributo(m.Value, "value") ?? (type == "checkbox" ? "on" : ""));
            }
            // A select posts its selected option, matched with either attribute order, or else its
            // first option; a select without options posts "".
            foreach (Match m in Regex.Matches(Html, "<select[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                Match elegido = Regex.Match(m.Groups[2].Value, "<option[^>]*selected=\"selected\"[^>]*value=\"([^\"]*)\"|<option[^>]*value=\"([^\"]*)\"[^>]*selected=\"selected\"");
                Match primero = Regex.Match(m.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"");
                datos[m.Groups[1].Value] = WebUtility.HtmlDecode(elegido.Success ? elegido.Groups[1].Value + elegido.Groups[2].Value : primero.Groups[1].Value);
            }
            // campos are name/value pairs applied last, so they override the page's values. A null
            // value removes the field (used to uncheck a box), and an odd trailing name is
            // ignored.
            for (int i = 0; i + 1 < campos.Length; i += 2)
                if (campos[i + 1] == null) datos.Remove(campos[i]); else datos[campos[i]] = campos[i + 1];
            return datos;
        }

        private static string Atributo(string etiqueta, string nombre)
        {
            // The leading whitespace keeps "name" from matching inside a longer attribute such as
            // "classname". Only double-quoted values are read.
            Match m = Regex.Match(etiqueta, "\\s" + nombre + "=\"([^\"]*)\"");
            return m.Success ? m.Groups[1].Value : null;
        }

        /// <summary>The name prefix (...$ctl05$) of the controls in the table row that shows the text.</summary>
        public string Fila(string texto)
        {
            // The first row containing the text wins. Returns null when no such row has a control
            // named with a $ctlNN$ segment.
            foreach (Match fila in Regex.Matches(Html, "<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline))
                if (fila.Value.Contains(texto))
                {
                    Match nombre = Regex.Match(fila.Value, "name=\"([^\"]*\\$ctl\\d+\\$)");
                    if (nombre.Success) return nombre.Groups[1].Value;
                }
            return null;
        }

        /// <summary>Clicks the postback link with this text, in the table row that shows the other text (or anywhere).</summary>
        public string Pulsar(string texto, string enFila = null, params string[] campos)
        {
            // With enFila, only the last row containing that text is searched, and Last throws if
            // none does.
            string donde = enFila == null ? Html : Regex.Matches(Html, "<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>().Last(f => f.Value.Contains(enFila)).Value;
            // The link is found by its HTML-encoded text. The postback arguments may be quoted
            // with ' or &#39;. With no match, an empty event target is posted.
            Match enlace = Regex.Match(donde, "__doPostBack\\((?:'|&#39;)([^'&]*)(?:'|&#39;),(?:'|&#39;)([^'&]*)(?:'|&#39;)\\)\"[^>]*>" + Regex.Escape(WebUtility.HtmlEncode(texto)) + "<");
            // The event fields come after campos, so they win over any duplicate.
            return Enviar(campos.Concat(new[] { "__EVENTTARGET", enlace.Groups[1].Value, "__EVENTARGUMENT", enlace.Groups[2].Value }).ToArray());
        }

        /// <summary>The names of the text boxes inside the element with this id, in order.</summary>
        public string[] Cajas(string id)
        {
            // The id must be on the page, or Substring throws on -1.
            int desde = Html.IndexOf("id=\"" + id + "\"");
            // Collection stops at the first text box whose name is not under the element, with its
            // underscores read as $ separators.
            return Regex.Matches(Html.Substring(desde), "<input[^>]*type=\"text\"[^>]*>").Cast<Match>().Select(m => Atributo(m.Value, "name"))
                .TakeWhile(n => n.StartsWith(id.Replace("_", "$"))).ToArray();
        }

        /// <summary>The text of the element with this id (its HTML, tags removed).</summary>
        public string Texto(string id)
        {
            // The text ends at the first closing tag, so nested markup cuts it short. An id not on
            // the page gives "".
            Match m = Regex.Match(Html, "id=\"" + id + "\"[^>]*>(.*?)</", RegexOptions.Singleline);
            return WebUtility.HtmlDecode(m.Groups[1].Value).Trim();
        }

        public static Navegador Ingresar(string usuario, string clave)
        {
            Navegador navegador = new Navegador();
            navegador.Abrir("/Login.aspx");
            // The .x/.y coordinates are how Web Forms recognises a click on the image button
            // btnIngresar.
            navegador.Enviar("txtUsuario", usuario, "txtContrasena", clave, "btnIngresar.x", "4", "btnIngresar.y", "4");
            return navegador;
        }
    }
}
