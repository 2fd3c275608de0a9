/*
 * Drives the actuación deletion page and the state recalculation of petitions end to end. Each
 * test creates petitions through Datos from a list of actuación types and logs in through
 * Navegador. It searches the petition and clicks row links by posting back, then checks the page
 * text and the rows left in the main and AdminSIM databases. Buscar sets up a user with a branch
 * and role and submits the search form. Pulsar posts back the link of the row holding a given
 * actuación id, and EstadoPeticion reads the petition's current state. Two tests call
 * CALMEVIAOperacionesActuaciones directly instead of the page.
 */
using System.Linq;
using System.Text.RegularExpressions;
using JalmeRen;
using Xunit;

namespace EvdaTo.Tests
{
    public class ActuacionesTests
    {
        /// <summary>
        /// Actuación types passed to Datos.Peticion; the tests read the returned array as one
        /// actuación id per type, in the order given.
        /// </summary>
        private const long Registro = 121390025714085, Valoracion = 100000002, Direccionamiento = 121281828348457, Cierre = 121281887053114, Anulacion = 100000010, Reapertura = 100000011;
        /// <summary>
        /// Values of idAcpEstado that the tests expect on the BenCaso row after recalculation.
        /// </summary>
        private const long Registrada = 121281787192185, EnTramite = 121281787192186, Cerrada = 121281795601556;

        private static Navegador Buscar(string usuario, int sucursal, long rol, string codigo)
        {
            // The user's branch and its role on menu 1004 are set before logging in; the regional
            // refusal test depends on the branch differing from the petition's.
            Datos.Usuario(usuario, "clave1", sucursal);
            Datos.Permiso(usuario, 1004, rol);
            Navegador web = Navegador.Ingresar(usuario, "clave1");
            web.Abrir("/WebDirectorio/BorrarActuaciones.aspx");
            // The search button is an image button, so the post carries its click coordinates as
            // .x and .y fields, which is how ASP.NET tells that image button was pressed.
            web.Enviar("ctl00$ContentPlaceHolder1$TextBox1", codigo, "ctl00$ContentPlaceHolder1$txbticket", "T-1",
                       "ctl00$ContentPlaceHolder1$IbtBuscarActPet.x", "3", "ctl00$ContentPlaceHolder1$IbtBuscarActPet.y", "3");
            return web;
        }

        /// <summary>Clicks the row's link (Editar, Eliminar) of the actuación, posting the given fields too.</summary>
        private static void Pulsar(Navegador web, long actuacion, string enlace, params string[] campos)
        {
            // Singleline lets a row span several lines. A row is chosen when the actuación id
            // appears as a whole cell text between > and <.
            foreach (Match fila in Regex.Matches(web.Html, "<tr>(.*?)</tr>", RegexOptions.Singleline))
                if (fila.Value.Contains(">" + actuacion + "<"))
                {
                    // The postback target may be quoted with a plain or an HTML-encoded
                    // apostrophe, so the pattern accepts either. It captures the control name that
                    // ends with the link name, which is then posted as __EVENTTARGET to mimic the
                    // click.
                    string objetivo = Regex.Match(fila.Value, "__doPostBack\\((?:'|&#39;)([^'&]*" + enlace + ")").Groups[1].Value;
                    web.Enviar(campos.Concat(new[] { "__EVENTTARGET", objetivo, "__EVENTARGUMENT", "" }).ToArray());
                    return;
                }
            Assert.Fail("No row for " + actuacion);
        }

        private static object EstadoPeticion(string codigo) =>
            Datos.Consulta("SELECT idAcpEstado FROM BenCaso WHERE codigoCaso = @c", "@c", codigo).Rows[0][0];

        [Fact]
        public void SearchDeleteAndRecalculateAPetitionsActuaciones()
        {
            string codigo = "PET-" + Datos.Documento();
            long[] act = Datos.Peticion(codigo, 101, Registro, Valoracion, Cierre);
            // Adds one attribute value and one involved person tied to the third actuación, so the
            // test can check that deleting it removes both and logs the involved person.
            CALMEVIAAccesoDatos.EjecutarSentencia("INSERT INTO AcpValorAtributoActuacion (idAcpValorAtributoActuacion, idAcpAtributo, idAcpActuacion, idBenCaso, valor) VALUES (@a, 1, @a, 1, 'v'); " +
                "INSERT INTO AcpInvolucrado (idAcpInvolucrado, idAcpActuacion, idGenPersona) VALUES (@a, @a, 1)", new System.Collections.Generic.List<System.Data.SqlClient.SqlParameter> { new System.Data.SqlClient.SqlParameter("@a", act[2]) });

            Navegador web = Buscar("anulador", 101, 1002, codigo);
            Assert.Contains("Cierre de la petici", web.Html);
            Assert.Contains("Pablo  Profesional", web.Html);
            Pulsar(web, act[2], "lnkEliminar", "ctl00$ContentPlaceHolder1$HiddenField1", "otro");
            Assert.Contains("Actuación eliminada con exito", web.Html);
            Assert.DoesNotContain(">" + act[2] + "<", web.Html);
            Assert.Equal(0, Datos.Consulta("SELECT * FROM AcpValorAtributoActuacion WHERE idAcpActuacion = @a", "@a", act[2]).Rows.Count);
            Assert.Equal(0, Datos.Consulta("SELECT * FROM AcpInvolucrado WHERE idAcpActuacion = @a", "@a", act[2]).Rows.Count);
            // A deletion leaves audit rows in the AdminSIM database: the actuación with its
            // service name, one row per deleted involved person, and the user who ran it.
            Assert.Equal("Eliminar", Datos.ConsultaAdminSIM("SELECT Servicio FROM LogAcpActuacionEliminada WHERE idAcpActuacion = @a", "@a", act[2]).Rows[0][0]);
            Assert.Equal(1, Datos.ConsultaAdminSIM("SELECT * FROM LogAcpInvolucradoEliminado WHERE idAcpActuacion = @a", "@a", act[2]).Rows.Count);
            Assert.Equal("anulador", Datos.ConsultaAdminSIM("SELECT UsuarioEjecuto FROM EliminarActuaciones WHERE IdLogActEliminada = @a", "@a", act[2]).Rows[0][0]);

            // With the closing actuación gone, recalculation leaves the petition EnTramite and
            // writes one RecalculoEstados row keyed by the petition code.
            web.Enviar("ctl00$ContentPlaceHolder1$Cal_estados", "Recalcular estados");
            Assert.Equal(EnTramite, EstadoPeticion(codigo));
            Assert.Equal(1, Datos.ConsultaAdminSIM("SELECT * FROM RecalculoEstados WHERE IdCaso = @c", "@c", codigo).Rows.Count);

            // Each deletion's log copies the petition as it stands after that deletion only.
            Pulsar(web, act[1], "lnkEliminar");
            string copia = (string)Datos.ConsultaAdminSIM("SELECT CopiaRegistroPetActualizada FROM EliminarActuaciones WHERE IdLogActEliminada = @a", "@a", act[1]).Rows[0][0];
            Assert.Single(Regex.Matches(copia, codigo).Cast<Match>());
        }

        [Fact]
        public void RecalculationTakesTheHeaviestStateUnlessAnActuacionSetsItsOwn()
        {
            string cerrada = "PET-" + Datos.Documento(), reabierta = "PET-" + Datos.Documento();
            // Both petitions have Registro and Cierre. The first adds Valoracion after the closure
            // and still ends Cerrada. The second adds Reapertura and ends EnTramite.
            Datos.Peticion(cerrada, 101, Registro, Cierre, Valoracion);
            Datos.Peticion(reabierta, 101, Registro, Cierre, Reapertura);
            CALMEVIAOperacionesActuaciones.ActulizaEstadoPet(cerrada, "admin", "recalculo");
            CALMEVIAOperacionesActuaciones.ActulizaEstadoPet(reabierta, "admin", "recalculo");
            Assert.Equal(Cerrada, EstadoPeticion(cerrada));
            Assert.Equal(EnTramite, EstadoPeticion(reabierta));
            // The Valoracion actuación's own row is also expected to hold Cerrada after
            // recalculation.
            Assert.Equal(Cerrada, Datos.Consulta("SELECT a.idAcpEstado FROM AcpActuacion a JOIN BenCaso c ON c.idBenCaso = a.idBenCaso WHERE c.codigoCaso = @c AND a.idAcpTipoActuacion = @t",
                "@c", cerrada, "@t", Valoracion).Rows[0][0]);
        }

        [Fact]
        public void AutomaticActuacionOnlyDeletedByANationalUser()
        {
            string codigo = "PET-" + Datos.Documento();
            long[] act = Datos.Peticion(codigo, 101, Registro, Valoracion);
            // act[0] is the Registro actuación. The zonal call, passing 1002 last, is refused
            // because the actuación is automatic; the national call, passing 1000, deletes it.
            Assert.Equal("Actuación Seleccionada es Automatica y no puede ser Eliminada", CALMEVIAOperacionesActuaciones.BorraActuacionPet(act[0], codigo, "zonal", "T-2", "1002"));
            Assert.StartsWith("Actuación eliminada con exito", CALMEVIAOperacionesActuaciones.BorraActuacionPet(act[0], codigo, "nacional", "T-2", "1000"));
        }

        [Fact]
        public void UsersOfAnotherRegionalAndAnnulledPetitionsAreRefused()
        {
            string codigo = "PET-" + Datos.Documento(), anulada = "PET-" + Datos.Documento();
            long[] act = Datos.Peticion(codigo, 101, Registro, Valoracion);
            Datos.Peticion(anulada, 201, Registro, Anulacion);

            // This user is on branch 201 while the petition was made on 101, so the deletion is
            // refused and the actuación row remains.
            Navegador regional = Buscar("antioquia", 201, 1001, codigo);
            Pulsar(regional, act[1], "lnkEliminar", "ctl00$ContentPlaceHolder1$HiddenField2", "1000");
            Assert.Contains("Esta Actuacion no se encuentra registrada en su regional", regional.Html);
            Assert.Equal(1, Datos.Consulta("SELECT * FROM AcpActuacion WHERE idAcpActuacion = @a", "@a", act[1]).Rows.Count);

            // A petition holding an Anulacion actuación is flagged by the search itself, before
            // any row is clicked.
            Navegador anulador = Buscar("antioquia", 201, 1001, anulada);
            Assert.Contains("tiene una actuacion de anulacion", anulador.Html);
        }
    }
}
