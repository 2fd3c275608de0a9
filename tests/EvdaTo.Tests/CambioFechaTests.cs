/*
 * Tests the page that changes a petition's registration date once and records a migration id, and
 * the coordinator's generation of new ids. Forms are posted through Navegador, and the checks read
 * the BenCaso row plus the AdminSIM log and id tables. Buscar creates the user with a branch and
 * profile, grants the page, and optionally searches a petition by code and document. Cambiar posts
 * a new date with an id, and Log lists the petition's log rows in insertion order. The last test
 * calls the scalar data-access helpers directly.
 */
using System;
using System.Data;
using Xunit;

namespace EvdaTo.Tests
{
    public class CambioFechaTests
    {
        private const string P = "ctl00$ContentPlaceHolder1$";

        /// <summary>
        /// perfil defaults to 2; the coordinator test passes 3 to reach the id generator and 1 to
        /// show that it is hidden.
        /// </summary>
        private static Navegador Buscar(string usuario, string codigo, string documento, int perfil = 2)
        {
            Datos.Usuario(usuario, "clave1", 101, perfil);
            Datos.Permiso(usuario, 1020, 1002);
            Navegador web = Navegador.Ingresar(usuario, "clave1");
            web.Abrir("/CALMEVIAControles/CambioFechapeticion.aspx");
            if (codigo != null)
                web.Enviar(P + "TxtNumPeticion", codigo, P + "LstTipoDoc", "1", P + "TxtNumDocumento", documento, P + "Button1", "Buscar");
            return web;
        }

        private static void Cambiar(Navegador web, string fecha, long id)
        {
            // The date is posted as text in the DateBox form, day-month-year with dashes.
            web.Enviar(P + "DateBox1", fecha, P + "TxtId1", id.ToString(), P + "Button2", "Cambiar fecha");
        }

        private static DataTable Log(string codigo) =>
            Datos.ConsultaAdminSIM("SELECT Accion, IdMigracion, NuevaFechaRegistro FROM CALMEVIA_ACTPET_LOGACT WHERE CodigoPeticion = @c ORDER BY IdLogActividades", "@c", codigo);

        [Fact]
        public void ChangeTheDateOfAPetitionOnceAndItsMigrationIdAfterwards()
        {
            string codigo = "PF-" + Datos.Documento();
            // The petition is registered under the given user and the returned document feeds the
            // search; only that same user may change the date.
            string documento = Datos.PeticionDeUsuario(codigo, "fecha1", new DateTime(2026, 3, 10));
            long id = Datos.IdMigracion(), otro = Datos.IdMigracion();

            Navegador web = Buscar("fecha1", codigo, documento);
            // The page states, before any change, that the new date must come after the birth
            // date.
            Assert.Contains("debe ser posterior a la fecha de nacimiento", web.Html);
            Cambiar(web, "02-03-2026", id);
            // The confirmation shows both dates month first with slashes, unlike the day-first
            // text that was posted.
            Assert.Contains("confirm(\"¿Está seguro que desea cambiar la fecha de la petición No. " + codigo + " registrada el 03/10/2026 por la nueva fecha 03/02/2026 ?\")", web.Html);
            // Posting Yes with the key MSGConfFecha applies the change the confirmation asked
            // about.
            web.Enviar("__EVENTTARGET", P + "MsgBox1", "__EVENTARGUMENT", "Yes:MSGConfFecha");
            Assert.Contains("fue actualizada correctamente", web.Html);
            Assert.Equal(new DateTime(2026, 3, 2), Datos.Consulta("SELECT fechaRegistro FROM BenCaso WHERE codigoCaso = @c", "@c", codigo).Rows[0][0]);
            // The change is logged with Accion 'M' and the migration id posted with it.
            DataRow cambio = Log(codigo).Select("Accion = 'M'")[0];
            Assert.Equal(id, cambio["IdMigracion"]);

            Navegador otraVez = Buscar("fecha1", codigo, documento);
            // A second search finds the change already made and shows the stored id. Only the id
            // can be replaced, and doing so updates that same log row.
            Assert.Contains("ya fue modificada. El sistema sólo permite una modificación por petición.", otraVez.Html);
            Assert.Contains("value=\"" + id + "\"", otraVez.Html);
            otraVez.Enviar(P + "TxtIdMigracion", otro.ToString(), P + "BtnGuardarID", "Guardar Id");
            Assert.Contains("El ID de Migracion ha sido actualizado correctamente.", otraVez.Html);
            Assert.Equal(otro, Log(codigo).Select("Accion = 'M'")[0]["IdMigracion"]);
        }

        [Fact]
        public void DatesAndIdsThatCannotBeUsedAreRefused()
        {
            string codigo = "PF-" + Datos.Documento();
            string documento = Datos.PeticionDeUsuario(codigo, "fecha2", new DateTime(2026, 3, 10));
            long usado = Datos.IdMigracion();
            // Marks this id as taken by logging it against another petition, so the page must
            // refuse it.
            JalmeRen.CALMEVIAAccesoDatosAdminSIM.EjecutarSentencia("INSERT INTO CALMEVIA_ACTPET_LOGACT (codigoUsuario, fecha, IdPeticion, CodigoPeticion, IdBeneficiario, IdMigracion, Accion) VALUES ('otro', LOCALTIMESTAMP, 1, 'X', 1, @id, 'M')",
                new System.Collections.Generic.List<System.Data.SqlClient.SqlParameter> { new System.Data.SqlClient.SqlParameter("@id", usado) });

            // A user other than the one who registered the petition is refused at search.
            Assert.Contains("El usuario conectado no coincide con el usuario que ingreso el beneficiario", Buscar("intruso", codigo, documento).Html);

            Navegador web = Buscar("fecha2", codigo, documento);
            // A future date is refused, then an id not obtained from Datos.IdMigracion, then one
            // already in the log; none of them writes a log row.
            Cambiar(web, DateTime.Today.AddDays(3).ToString("dd-MM-yyyy"), Datos.IdMigracion());
            Assert.Contains("no puede ser mayor al de día de hoy", web.Html);
            Cambiar(web, "01-03-2026", 1);
            Assert.Contains("El Id ingresado no es valido.", web.Html);
            Cambiar(web, "01-03-2026", usado);
            Assert.Contains("El Id ingresado ya esta asignado a otro registro.", web.Html);
            Assert.Empty(Log(codigo).Select("Accion = 'M'"));
        }

        [Fact]
        public void CoordinatorGeneratesTheNextIdWithItsMotive()
        {
            Datos.IdMigracion();
            // Datos.IdMigracion is called first so MAX(Id) has a row to read; the page is expected
            // to hand out the next id, one above it.
            long siguiente = Convert.ToInt64(Datos.ConsultaAdminSIM("SELECT MAX(Id) FROM CALMEVIA_ACTPET_IDMIGRACION").Rows[0][0]) + 1;
            Navegador web = Buscar("coordina", null, null, 3);
            web.Enviar(P + "TxtMotivo", "Petición sin id", P + "TxtPeticionx", "PX-1", P + "BtGenerarId", "Generar Id");
            Assert.Contains("El Id generado por el sistema es: " + siguiente, web.Html);
            DataRow fila = Datos.ConsultaAdminSIM("SELECT * FROM CALMEVIA_ACTPET_IDMIGRACION WHERE Id = @id", "@id", siguiente).Rows[0];
            Assert.Equal("Petición sin id", fila["Motivo"]);
            Assert.Equal("coordina", fila["CreadoPor"]);
            // The new row keeps the motive, the creating user and the regional that the page
            // stores for branch 101.
            Assert.Equal("REGIONAL BOGOTA", fila["Regional"]);
            Assert.DoesNotContain("TxtMotivo", Buscar("Pedro.Gomez", null, null, 1).Html);
        }

        [Fact]
        public void ScalarQueriesKeepTheFractionAndReportTheirErrors()
        {
            // EjecutarEscalarF keeps the fraction. EjecutarEscalar turns a NULL MAX over no rows
            // into 0. A query on a missing table surfaces as a plain Exception.
            Assert.Equal(2.5f, JalmeRen.CALMEVIAAccesoDatos.EjecutarEscalarF("SELECT 2.5", null));
            Assert.Equal(0, JalmeRen.CALMEVIAAccesoDatos.EjecutarEscalar("SELECT MAX(idGenPersona) FROM GenPersona WHERE 1 = 0", null));
            Assert.Throws<Exception>(() => JalmeRen.CALMEVIAAccesoDatos.EjecutarEscalar("SELECT MAX(Id) FROM TablaQueNoExiste", null));
        }
    }
}
