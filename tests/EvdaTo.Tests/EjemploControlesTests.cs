/*
 * Checks the control-library example page. Programa.ascx and the confirm-button and key scripts
 * must render, and posted date, time and invoice values must come back formatted. An impossible
 * date must be stopped by the date validator, and the department combo's callback search and
 * hidden state must handle separators and quotes.
 */
using Xunit;

namespace EvdaTo.Tests
{
    /// <summary>The example page of the control library (EjemploControles.aspx), with Programa.ascx.</summary>
    public class EjemploControlesTests
    {
        /// <summary>
        /// Signs in a fresh user of branch 101 with no menu entries, which is enough to open this
        /// page at the site root.
        /// </summary>
        private static Navegador Ejemplo()
        {
            Datos.Usuario("controles", "clave1", 101);
            Navegador web = Navegador.Ingresar("controles", "clave1");
            web.Abrir("/EjemploControles.aspx");
            return web;
        }

        [Fact]
        public void ControlsPostTheirValuesBackAndTheDateValidatorRejectsAWrongDate()
        {
            Navegador web = Ejemplo();
            Assert.Contains("<span id=\"Programa1_LblPrograma\" style=\"font-weight:bold;\">Programa</span>", web.Html);
            Assert.Contains("<div id=\"Programa1_CatalogZone1\">", web.Html);
            Assert.Contains("onmouseup=\"if (NDSConfirmButton(&#39;¿Guardar los datos?&#39;, true, &#39;0&#39;, &#39;0&#39;) == true) this.click();\"", web.Html);
            Assert.Contains("document.attachEvent('onkeydown', NDSKeysLimpiar);", web.Html);

            // 07-03-2014 is read day first and shown as 2014-03-07, and 02:05pm becomes 14:05,
            // while the time input keeps the text as typed.
            web.Enviar("Fecha", "07-03-2014", "Hora", "02:05pm", "Factura", "0001-00000123", "Aceptar", "Aceptar");
            Assert.Equal("Fecha 2014-03-07, hora 14:05, factura 0001-00000123, departamento No hay datos para mostrar", web.Texto("Resultado"));
            Assert.Contains("value=\"02:05pm\"", web.Html);

            // 31 February does not exist, so the validator blocks the post: Resultado still shows
            // the earlier date, and the validator's span is rendered.
            web.Enviar("Fecha", "31-02-2024", "Aceptar", "Aceptar");
            Assert.StartsWith("Fecha 2014-03-07", web.Texto("Resultado"));
            Assert.Contains("<span id=\"ValidaFecha\" evaluationfunction=\"NDSDateValidator\" style=\"color:Red;\">", web.Html);
            Assert.DoesNotContain("ValidaFechaOpcional", web.Html);
        }

        [Fact]
        public void ComboBoxCallbackSearchesByTheChosenItemAndRefusesQuotes()
        {
            Navegador web = Ejemplo();
            string html = web.Html;
            // A client callback searching codes for 1 must return only departments 11, 13, 15 and
            // 17, with 11 selected.
            web.Enviar("__CALLBACKID", "Departamento", "__CALLBACKPARAM", "ItemToSearch=Codigo&TextToSearch=1&");
            Assert.Contains("<option value=\"11\"  selected=\"selected\">Bogotá D.C.</option><option value=\"13\" >Bolívar</option><option value=\"15\" >Boyacá</option><option value=\"17\" >Caldas</option></select>", web.Html);
            Assert.DoesNotContain("Antioquia", web.Html);

            // Restores the first page so the second callback posts from the same state; a quote in
            // the search text yields only option -1 with an error text.
            web.AbrirHtml(html);
            web.Enviar("__CALLBACKID", "Departamento", "__CALLBACKPARAM", "ItemToSearch=Nombre&TextToSearch=Bo'&");
            Assert.Contains("<option value=\"-1\">Caracter no permitido", web.Html);
        }

        [Fact]
        public void ComboBoxKeepsAChosenTextWithSeparatorCharactersAndQuotes()
        {
            Navegador web = Ejemplo();
            // The hidden box holds fields split by [{_|!+]: value 17, search item Nombre, two
            // zeros, and the chosen text, which itself contains _, + and quotes. That text must
            // survive whole and come back HTML-encoded.
            web.Enviar("Fecha", "07-03-2014", "DepartamentoHiddenBox", "17[{_|!+]Nombre[{_|!+]0[{_|!+]0[{_|!+]Caldas_Norte+Sur \"Viejo\"",
                "DepartamentoTextToSearch", "Cal \"N\"", "Aceptar", "Aceptar");
            Assert.EndsWith("departamento Caldas_Norte+Sur \"Viejo\"", web.Texto("Resultado"));
            Assert.Contains("value=\"17[{_|!+]Nombre[{_|!+]0[{_|!+]0[{_|!+]Caldas_Norte+Sur &quot;Viejo&quot;\"", web.Html);
            Assert.Contains("<option value=\"-1\">Caldas_Norte+Sur &quot;Viejo&quot;</option>", web.Html);
            Assert.Contains("value=\"Cal &quot;N&quot;\"", web.Html);
        }
    }
}
