using System.Data;
using System.Text.RegularExpressions;
using Xunit;

namespace EvdaTo.Tests
{
    public class UnificarTests
    {
        /// <summary>
        /// Posted field names use this dollar path; the rendered ids use the same path with
        /// underscores, which Atributo matches.
        /// </summary>
        private const string Control = "ctl00$ContentPlaceHolder1$CtrConsultaPeticion1$";

        private static Navegador Buscar(string usuario, int sucursal, long rol, string documento1, string documento2)
        {
            Datos.Usuario(usuario, "clave1", sucursal);
            Datos.Permiso(usuario, 1003, rol);
            Navegador web = Navegador.Ingresar(usuario, "clave1");
            web.Abrir("/WebDirectorio/main.aspx");
            web.Enviar(Control + "LstTipoDoc", "1", Control + "TxtNumDocumento", documento1,
                       Control + "LstTipoDoc2", "1", Control + "TxtNumDocumento2", documento2, Control + "Button1", "Buscar");
            return web;
        }

        [Fact]
        public void NationalUserUnifiesTwoBeneficiariesWithTheirPetitionsAndLog()
        {
            string queda = Datos.Documento(), sale = Datos.Documento();
            long idQueda = Datos.Beneficiario(queda, 201, "PQ-" + queda);
            long idSale = Datos.Beneficiario(sale, 102, "PS1-" + sale, "PS2-" + sale);

            Navegador web = Buscar("nacional", 1, 1000, queda, sale);
            Assert.Equal(idQueda.ToString(), Atributo(web, "TxtIdBen"));
            Assert.Equal(idSale.ToString(), Atributo(web, "TxtIdBen2"));
            Assert.Equal("Luz Marina Rojas Diaz", Atributo(web, "TxtNombreBen"));

            web.Enviar(Control + "Button2", "Unificar");
            Assert.Contains("BENEFICIARIO UNIFICADO SATISFACTORIAMENTE", web.Html);
            // Three cases for the kept person: its own petition plus the two taken from the other
            // beneficiary.
            Assert.Equal(3, Datos.Consulta("SELECT * FROM BenCaso WHERE idGenPersona = @p", "@p", idQueda).Rows.Count);
            Assert.Equal("I", Datos.Consulta("SELECT estado FROM BenBeneficiario WHERE idBenBeneficiario = @b", "@b", idSale).Rows[0][0]);
            // Rows sort by case code, so PQ- comes before PS1- and PS2-, and only the kept
            // beneficiary's row has Permanece true.
            DataTable log = Datos.ConsultaAdminSIM("SELECT b.Permanece, p.CodigoCaso FROM LogBeneficiariosUnificados b JOIN LogPeticionesBen p ON p.IdLogBenunificado = b.IdLogBenunificado WHERE b.idBenbeneficaiario IN (@q, @s) ORDER BY p.CodigoCaso",
                "@q", idQueda, "@s", idSale);
            Assert.Equal(3, log.Rows.Count);
            Assert.Equal("PQ-" + queda, log.Rows[0]["CodigoCaso"]);
            Assert.True((bool)log.Rows[0]["Permanece"]);
            Assert.False((bool)log.Rows[1]["Permanece"]);
        }

        private static string Atributo(Navegador web, string id)
        {
            // The value may come before or after the id; only one alternative matches, so joining
            // both groups yields the value, or empty text when the control is absent.
            Match m = System.Text.RegularExpressions.Regex.Match(web.Html, "id=\"ctl00_ContentPlaceHolder1_CtrConsultaPeticion1_" + id + "\"[^>]*value=\"([^\"]*)\"|value=\"([^\"]*)\"[^>]*id=\"ctl00_ContentPlaceHolder1_CtrConsultaPeticion1_" + id + "\"");
            return System.Net.WebUtility.HtmlDecode(m.Groups[1].Value + m.Groups[2].Value);
        }

        [Fact]
        public void RegionalAndCentroZonalUsersAreRefusedOutsideTheirBranch()
        {
            string a = Datos.Documento(), b = Datos.Documento();
            long idB = Datos.Beneficiario(b, 201, "PB-" + b);
            Datos.Beneficiario(a, 101, "PA-" + a);

            Navegador regional = Buscar("regional", 102, 1001, a, b);
            regional.Enviar(Control + "Button2", "Unificar");
            Assert.Contains("pertnecen a una regional diferente", regional.Html);

            // Searching document a twice puts branch 101 against the user's 102; the last check
            // shows the refused regional attempt left beneficiary b at estado A.
            Navegador zonal = Buscar("zonal", 102, 1002, a, a);
            zonal.Enviar(Control + "Button2", "Unificar");
            Assert.Contains("pertnecen a un un Centro Zonal diferente", zonal.Html);
            Assert.Equal("A", Datos.Consulta("SELECT estado FROM BenBeneficiario WHERE idBenBeneficiario = @b", "@b", idB).Rows[0][0]);
        }

        [Fact]
        public void UnknownDocumentAndEmptyFieldsShowTheirMessages()
        {
            Navegador web = Buscar("consulta", 101, 1000, "1", "2");
            Assert.Contains("Dentro del SIM no existe una petición con ese número", web.Html);
            web.Enviar(Control + "LstTipoDoc", "999", Control + "TxtNumDocumento", "", Control + "Button1", "Buscar");
            Assert.Contains("Todos los campos son obligatorios", web.Html);
        }
    }
}
