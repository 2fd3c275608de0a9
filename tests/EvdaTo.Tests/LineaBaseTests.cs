/*
 * Tests the comparison of a LineaBase service unit's beneficiaries with SIM persons. Unidad seeds
 * a new unit in the LineaBase database and four SIM persons, so its five beneficiaries fall into
 * five different classes. Comparar signs in and picks regional 11 and branch 11002 on the
 * comparison page. The tests then open each class's list, update one side from the other, call the
 * comparison DAO directly, and check the bytes of each export format.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using JalmeRen;
using Xunit;

namespace EvdaTo.Tests
{
    public class LineaBaseTests
    {
        private const string P = "ctl00$ContentPlaceHolder1$";

        /// <summary>
        /// Runs a statement through the SIM data layer after qualifying every CALMEVIA_CUP_ table
        /// name with LineaBase.dbo, so the short names in the SQL reach the LineaBase database;
        /// arguments come as name and value pairs.
        /// </summary>
        private static void LineaBase(string sql, params object[] pares)
        {
            List<SqlParameter> lista = new List<SqlParameter>();
            for (int i = 0; i < pares.Length; i += 2) lista.Add(new SqlParameter((string)pares[i], pares[i + 1]));
            CALMEVIAAccesoDatos.EjecutarSentencia(sql.Replace("CALMEVIA_CUP_", "LineaBase.dbo.CALMEVIA_CUP_"), lista);
        }

        /// <summary>
        /// Inserts into SIM's GenPersona on the default connection; the trailing SELECT 1 lets the
        /// insert go through the query method.
        /// </summary>
        private static void PersonaSIM(long id, int tipo, string numero, string nombre, string apellido)
        {
            Datos.Consulta("INSERT INTO GenPersona (idGenPersona, TIP_CODI, numeroDocIdentificacion, primerNombre, primerApellido) VALUES (@id, @t, @n, @no, @ap); SELECT 1",
                "@id", id, "@t", tipo, "@n", numero, "@no", nombre, "@ap", apellido);
        }

        /// <summary>A unit of Kennedy (11002) with five beneficiaries, one of each kind, and their SIM counterparts; returns its id and name.</summary>
        private static Tuple<int, string, long> Unidad()
        {
            // b is a 10-digit random number starting with 9, and % 1000000000 drops that digit so
            // the unit id fits an int. For example, b = 9123456789 gives unit 123456789, named
            // Hogar 123456789.
            long b = long.Parse(Datos.Documento());
            int unidad = (int)(b % 1000000000);
            string nombre = "Hogar " + unidad;
            // The unit's responsible person has id b, with an empty second name and an empty
            // second surname.
            LineaBase("INSERT INTO CALMEVIA_CUP_GENPERSONA VALUES (@b, 7, 'R', 'Resp', '', 'Unidad', ''); " +
                "INSERT INTO CALMEVIA_CUP_UNIDADSERVICIO VALUES (@u, @nombre, 'Calle', '1', 'u@x.co', @b, 2, 'A'); INSERT INTO CALMEVIA_CUP_SERVICIOXUNIDAD VALUES (@u, @u, 1)",
                "@b", b, "@u", unidad, "@nombre", nombre);
            string[][] lb = { new[] { "Ana", "Rojas" }, new[] { "Beto", "Diaz" }, new[] { "Carla", "Gil" }, new[] { "Dorotea", "Luna" }, new[] { "Eva", "Nada" } };
            // Beneficiaries get ids b+1 to b+5, each with its own id as document number, and lb
            // supplies their names in that order.
            for (int i = 1; i <= 5; i++)
                LineaBase("INSERT INTO CALMEVIA_CUP_GENPERSONA VALUES (@p, 7, @n, @no, '', @ap, ''); INSERT INTO CALMEVIA_CUP_BENEFICIARIO VALUES (@p, @p, '2010-01-01', 2); " +
                    "INSERT INTO CALMEVIA_CUP_BENXUNIDAD VALUES (@p, @p, @u, 'A', NULL)", "@p", b + i, "@n", (b + i).ToString(), "@no", lb[i - 1][0], "@ap", lb[i - 1][1], "@u", unidad);
            PersonaSIM(b + 1, 1, (b + 1).ToString(), "ANA", "ROJAS");      // reconciled
            PersonaSIM(b + 2, 2, (b + 2).ToString(), "BETO", "DIAZ");      // same number, TI
            PersonaSIM(b + 103, 1, (b + 103).ToString(), "CARLA", "GIL");  // same names, other number
            PersonaSIM(b + 4, 1, (b + 4).ToString(), "DORA", "LUNA");      // same type and number
            // No SIM person is made for b+5, so Eva is the one not found. The tuple carries unit
            // id, name and b, from which tests rebuild beneficiary ids.
            return Tuple.Create(unidad, nombre, b);
        }

        /// <summary>
        /// User lineabase gets one menu entry. The first post picks regional 11, and the second
        /// picks branch 11002 and targets the units grid with argument CB|11002.
        /// </summary>
        private static Navegador Comparar()
        {
            Datos.Usuario("lineabase", "clave1", 101);
            Datos.Permiso("lineabase", 1010, 1000);
            Navegador web = Navegador.Ingresar("lineabase", "clave1");
            web.Abrir("/WebDirectorio/Ben_SIM_vs_LB.aspx");
            web.Enviar(P + "ASPxCBoxRegional", "11", "__EVENTTARGET", P + "ASPxCBoxRegional");
            web.Enviar(P + "ASPxCBoxSucursal", "11002", "__EVENTTARGET", P + "ASPxGrvUnidades", "__EVENTARGUMENT", "CB|11002");
            return web;
        }

        [Fact]
        public void CompareAUnitAndUpdateLineaBaseFromSIM()
        {
            var unidad = Unidad();
            Navegador web = Comparar();
            // Fila is given text from a grid row and returns the name prefix that, joined with a
            // button name, posts that row's button.
            string fila = web.Fila(unidad.Item2);
            // The responsible column reads Resp  Unidad, matching the four name parts joined by
            // spaces with the two empty ones; 5 is the beneficiary count.
            Assert.Matches(unidad.Item2 + "</td><td>Resp  Unidad </td><td>5</td>", web.Html);
            // The ASPxBT list is opened and Confirmar is posted without an error message.
            web.Enviar(fila + "ASPxBT", "1");
            web.Enviar(P + "ASPxButtonConfirmar", "Confirmar");
            Assert.DoesNotContain("Error Actualizando Beneficiario", web.Html);
            // Reopening the ASPxBT list shows Dorotea, whose SIM person b+4 shares her type and
            // number but not her first name.
            web.Enviar(web.Fila(unidad.Item2) + "ASPxBT", "1");
            Assert.Contains(">Dorotea<", web.Html);
            // LB desde SIM with SIM person b+4 chosen copies the SIM name, so the LineaBase first
            // name becomes DORA.
            web.Enviar(web.Fila(">Dorotea<") + "ASPxBActualizarLB", "LB desde SIM");
            web.Enviar(P + "ASPxComboBox1", (unidad.Item3 + 4).ToString(), P + "ASPxButtonConfirmar", "Confirmar");
            Assert.Contains("Beneficiario Actualizado Satisfactoriamente", web.Html);
            DataTable persona = Datos.Consulta("SELECT PrimerNombre FROM LineaBase.dbo.CALMEVIA_CUP_GENPERSONA WHERE ID_CALMEVIA_CUP_GENPERSONA = @p", "@p", unidad.Item3 + 4);
            Assert.Equal("DORA", persona.Rows[0][0]);
            // Answering the message box returns to the units grid.
            web.Enviar("__EVENTTARGET", P + "MsgBox1", "__EVENTARGUMENT", "Ok:Alert_Conciliacion");
            Assert.Contains(unidad.Item2 + "</td><td>Resp  Unidad </td>", web.Html);

            // The ASPxBN list holds Beto, whose SIM person has his number but type 2; updating SIM
            // from LineaBase must leave the SIM type at 1.
            web.Enviar(web.Fila(unidad.Item2) + "ASPxBN", "1");
            web.Enviar(web.Fila(">Beto<") + "ASPxBActualizarSIM", "SIM desde LB");
            web.Enviar(P + "ASPxComboBox2", (unidad.Item3 + 2).ToString(), P + "ASPxButtonConfirmar1", "Confirmar");
            Assert.Contains("Beneficiario Actualizado Satisfactoriamente", web.Html);
            Assert.Equal(1, Datos.Consulta("SELECT TIP_CODI FROM GenPersona WHERE idGenPersona = @p", "@p", unidad.Item3 + 2).Rows[0][0]);
            web.Enviar("__EVENTTARGET", P + "MsgBox1", "__EVENTARGUMENT", "Ok:Alert_Conciliacion");
            Assert.Contains(unidad.Item2 + "</td><td>Resp  Unidad </td>", web.Html);
        }

        [Fact]
        public void ListsWithoutCandidatesShowNoButtonAndTheDetailPageShowsTheChosenList()
        {
            var unidad = Unidad();
            Navegador web = Comparar();
            string fila = web.Fila(unidad.Item2);
            // The lists for Eva (no SIM person) and Ana (reconciled) must show no Ver en SIM
            // button.
            web.Enviar(fila + "ASPxBTNSIM", "1");
            Assert.Contains(">Eva<", web.Html);
            Assert.DoesNotContain("Ver en SIM", web.Html);
            web.Enviar(fila + "ASPxBConciliados", "1");
            Assert.Contains(">Ana<", web.Html);
            Assert.DoesNotContain("Ver en SIM", web.Html);

            web.Enviar(fila + "ASPxBT", "1");
            // The detail page shows the list last opened, here ASPxBT, and Ver en SIM then shows
            // the matching SIM person DORA.
            web.Abrir("/WebDirectorio/DetalleBen_SIM_Vs_LB.aspx");
            Assert.Contains(">Dorotea<", web.Html);
            web.Enviar(web.Fila(">Dorotea<") + "ASPxBtBenSIM", "Ver en SIM");
            Assert.Contains(">DORA<", web.Html);

            // Prefixing X to the SIM document of b+4 breaks the match, so Ver en SIM shows only
            // the LineaBase row.
            Datos.Consulta("UPDATE GenPersona SET numeroDocIdentificacion = 'X' + numeroDocIdentificacion WHERE idGenPersona = @p; SELECT 1", "@p", unidad.Item3 + 4);
            web.Enviar(web.Fila(">Dorotea<") + "ASPxBtBenSIM", "Ver en SIM");
            Assert.Contains(">Dorotea<", web.Html);
            Assert.DoesNotContain(">DORA<", web.Html);
        }

        [Fact]
        public void ComparisonClassifiesEachBeneficiary()
        {
            var unidad = Unidad();
            // Calls the DAO directly with unit and branch; ComparaBen_SIMvsLB fills totales
            // through ref with one beneficiary in each class.
            DataTable lb = CALMEVIAOperacionesBen_SIMvsLBDAO.buscarBeneficiariosLineabase(unidad.Item1.ToString(), "11002");
            CALMEVIAOperacionesBen_SIMvsLB totales = new CALMEVIAOperacionesBen_SIMvsLB();
            CALMEVIAOperacionesBen_SIMvsLBDAO.ComparaBen_SIMvsLB(lb, ref totales);
            Assert.Equal(5, totales.TotalbenLB);
            Assert.Equal("Ana", totales.DTTotalConciliados.Rows.Cast<DataRow>().Single()["PrimerNombre"]);
            Assert.Equal("Dorotea", totales.DTBenEncontradosNTdoc.Rows.Cast<DataRow>().Single()["PrimerNombre"]);
            Assert.Equal("Beto", totales.DTBenEncontradosNdoc.Rows.Cast<DataRow>().Single()["PrimerNombre"]);
            Assert.Equal("Carla", totales.DTTotalbenencontradosNomAPe.Rows.Cast<DataRow>().Single()["PrimerNombre"]);
            Assert.Equal("Eva", totales.DTTotalbenNoencontrados.Rows.Cast<DataRow>().Single()["PrimerNombre"]);
        }

        [Fact]
        public void EachExportWritesItsFormatWithTheGridsRows()
        {
            var unidad = Unidad();
            Navegador web = Comparar();
            string pagina = web.Html;
            // Each call posts the format's export button and returns the response bytes. AbrirHtml
            // receives the saved page before each later export, so every button is posted from the
            // comparison page.
            Func<string, byte[]> exportar = formato =>
            {
                Navegador copia = web;
                copia.Enviar(P + "btn" + formato + "Export", formato.ToUpper());
                return copia.Bytes;
            };
            byte[] pdf = exportar("Pdf");
            // Checks each file's signature: %PDF, the D0 CF 11 E0 compound-file header of .xls,
            // the PK of the zip behind .xlsx, and {\rtf1. It then checks that the unit name
            // appears in the body, in the xlsx's XML entries, and before an RTF \cell.
            Assert.Equal("%PDF", Encoding.ASCII.GetString(pdf, 0, 4));
            Assert.Contains(unidad.Item2, Encoding.ASCII.GetString(pdf));
            web.AbrirHtml(pagina);
            byte[] xls = exportar("Xls");
            Assert.Equal(new byte[] { 0xD0, 0xCF, 0x11, 0xE0 }, xls.Take(4).ToArray());
            Assert.Contains(unidad.Item2, Encoding.ASCII.GetString(xls));
            web.AbrirHtml(pagina);
            byte[] xlsx = exportar("Xlsx");
            Assert.Equal("PK", Encoding.ASCII.GetString(xlsx, 0, 2));
            using (var zip = new System.IO.Compression.ZipArchive(new System.IO.MemoryStream(xlsx)))
                Assert.Contains(unidad.Item2, string.Concat(zip.Entries.Where(e => e.FullName.EndsWith(".xml")).Select(e => new System.IO.StreamReader(e.Open()).ReadToEnd())));
            web.AbrirHtml(pagina);
            byte[] rtf = exportar("Rtf");
            Assert.StartsWith("{\\rtf1", Encoding.ASCII.GetString(rtf));
            Assert.Contains(unidad.Item2 + "\\cell", Encoding.ASCII.GetString(rtf));
            web.AbrirHtml(pagina);
            string csv = Encoding.UTF8.GetString(exportar("Csv"));
            // The CSV row quotes each field: unit name, responsible person, count 5, and five 1
            // values, matching one beneficiary in each class Unidad builds.
            Assert.Contains("\"" + unidad.Item2 + "\",\"Resp  Unidad \",\"5\",\"1\",\"1\",\"1\",\"1\",\"1\"", csv);
        }
    }
}
