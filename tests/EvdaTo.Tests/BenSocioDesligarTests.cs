/*
 * Tests two pages through Navegador. One creates the BenSocioFamiliar record for a beneficiary
 * found by document. The other unlinks the affected person from a petition after a MsgBox
 * confirmation. Abrir creates the user with a branch, grants one menu and role, logs in and opens
 * the page. The checks read both the page text and the BenCaso, BenSocioFamiliar and
 * LogDesligaPeticion rows.
 */
using Xunit;

namespace EvdaTo.Tests
{
    public class BenSocioDesligarTests
    {
        private const string P = "ctl00$ContentPlaceHolder1$";

        private static Navegador Abrir(string usuario, int sucursal, long menu, long rol, string pagina)
        {
            Datos.Usuario(usuario, "clave1", sucursal);
            Datos.Permiso(usuario, menu, rol);
            Navegador web = Navegador.Ingresar(usuario, "clave1");
            web.Abrir(pagina);
            return web;
        }

        [Fact]
        public void CreateTheSocioFamiliarRecordOnce()
        {
            string documento = Datos.Documento();
            long beneficiario = Datos.Beneficiario(documento, 101, "PS-" + documento);
            Navegador web = Abrir("social", 101, 1011, 1000, "/WebDirectorio/GenerarBenSociofamiliar.aspx");
            web.Enviar(P + "LstTipoDoc", "1", P + "TxtNumDocumento", documento, P + "Button1", "Buscar");
            Assert.Contains("value=\"Luz Marina Rojas Diaz\"", web.Html);
            web.Enviar(P + "Button2", "Crear registro BenSocioFamiliar");
            Assert.Contains("Registro BenSocioFamiliar creado Satisfactoriamente", web.Html);
            Assert.Single(Datos.Consulta("SELECT * FROM BenSocioFamiliar WHERE idBenBeneficiario = @b", "@b", beneficiario).Rows);

            // A second search and create for the same document must be refused, leaving one
            // BenSocioFamiliar row for the beneficiary.
            web.Abrir("/WebDirectorio/GenerarBenSociofamiliar.aspx");
            web.Enviar(P + "LstTipoDoc", "1", P + "TxtNumDocumento", documento, P + "Button1", "Buscar");
            web.Enviar(P + "Button2", "Crear registro BenSocioFamiliar");
            Assert.Contains("Beneficiario ya tiene registro de Bensociofamiliar", web.Html);
        }

        [Fact]
        public void UnlinkTheAffectedPersonAfterConfirming()
        {
            string documento = Datos.Documento(), codigo = "PD-" + documento;
            long persona = Datos.Beneficiario(documento, 101, codigo);
            // Ties the petition to branch 101, so the user on branch 201 is expected to be refused
            // while the national user on 102 is not.
            Datos.Consulta("UPDATE BenCaso SET ARB_CONT_REPORTADO_EN = 101 WHERE codigoCaso = @c; SELECT 1", "@c", codigo);

            Navegador otraRegional = Abrir("antioqueno", 201, 1012, 0, "/MelriZo/DesligarAfectado.aspx");
            // A second permission on menu 1003 is granted after the page is open: role 1001 for
            // this regional user, 1000 for the national one below.
            Datos.Permiso("antioqueno", 1003, 1001);
            otraRegional.Enviar(P + "txt_CodigoCaso", codigo, P + "txt_QuienSolicita", "Juez 3", P + "Button1", "Desligar");
            // The confirmation is answered by posting back to MsgBox1 with the argument Yes: and
            // an empty key, as the MsgBox script would do.
            otraRegional.Enviar("__EVENTTARGET", P + "MsgBox1", "__EVENTARGUMENT", "Yes:");
            Assert.Contains("NO PERTENECE A LA REGIONAL DEL USUARIO", otraRegional.Html);

            Navegador web = Abrir("nacional2", 102, 1012, 0, "/MelriZo/DesligarAfectado.aspx");
            Datos.Permiso("nacional2", 1003, 1000);
            web.Enviar(P + "txt_CodigoCaso", codigo, P + "txt_QuienSolicita", "Juez 3", P + "Button1", "Desligar");
            Assert.Contains("confirm(\" Esta Seguro que desea Desligar el Afectado \")", web.Html);
            // Answering No leaves idGenPersona unchanged. Only Yes sets it to NULL and logs who
            // requested the unlinking.
            web.Enviar("__EVENTTARGET", P + "MsgBox1", "__EVENTARGUMENT", "No:");
            Assert.Contains("Operaciòn Cancelada por el Usuario", web.Html);
            Assert.Equal(persona, Datos.Consulta("SELECT idGenPersona FROM BenCaso WHERE codigoCaso = @c", "@c", codigo).Rows[0][0]);

            web.Enviar("__EVENTTARGET", P + "MsgBox1", "__EVENTARGUMENT", "Yes:");
            Assert.Contains("AFECTADO DESLIGADO DE LA PETICIÓN " + codigo, web.Html);
            Assert.Equal(System.DBNull.Value, Datos.Consulta("SELECT idGenPersona FROM BenCaso WHERE codigoCaso = @c", "@c", codigo).Rows[0][0]);
            Assert.Equal("Juez 3", Datos.Consulta("SELECT solicita FROM LogDesligaPeticion WHERE codigoCaso = @c", "@c", codigo).Rows[0][0]);
        }
    }
}
