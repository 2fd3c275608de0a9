/*
 * Exercises the pages that load actuación types, professional profiles and user profiles from the
 * SimLocal test database into the data layer's default database, and two data-layer rules those
 * loads rely on. The static constructor rebuilds fixed SimLocal rows once for the class. Each load
 * test first removes from the default database what an earlier run loaded. It then signs in
 * through Cargar, posts a combo choice with an image-button click, and checks the page message and
 * the resulting rows. The last two tests drive CALMEVIAAccesoDatos block calls from two threads
 * and call Asignaid on a scratch table.
 */
using System;
using System.Data;
using System.Linq;
using JalmeRen;
using Xunit;

namespace EvdaTo.Tests
{
    public class CarguesTests
    {
        /// <summary>
        /// ASP.NET gives controls inside the master page's ContentPlaceHolder1 this prefix in their
        /// posted names, so every combo and button name is joined to it.
        /// </summary>
        private const string P = "ctl00$ContentPlaceHolder1$";

        /// <summary>
        /// Recreates user cargador of branch 101 with one menu entry for the page, signs in, and
        /// posts the combo value together with the image button's .x and .y click coordinates,
        /// which is how an ImageButton click reaches the server. Usuario deletes the user and its
        /// menu entries first, so each call starts with just this one permission. Returns the
        /// browser so the caller can read the answer page.
        /// </summary>
        private static Navegador Cargar(string pagina, long menu, string combo, string boton, string valor)
        {
            Datos.Usuario("cargador", "clave1", 101);
            Datos.Permiso("cargador", menu, 1000);
            Navegador web = Navegador.Ingresar("cargador", "clave1");
            web.Abrir("/WebDirectorio/" + pagina);
            web.Enviar(P + combo, valor, P + boton + ".x", "3", P + boton + ".y", "3");
            return web;
        }

        private static DataTable Produccion(string sql, string valor) => Datos.Consulta(sql, "@v", valor);

        /// <summary>Removes what an earlier run loaded into production, through the data layer's own removals.</summary>
        private static void QuitarTipo(string codigo, string plantilla)
        {
            // Automatic actuaciones that name the type as parent are deleted before
            // BorraTipoActuación removes the type, so none is left pointing at it. The trailing
            // SELECT 1 gives the batch a result set for the query method.
            foreach (DataRow tipo in Produccion("SELECT idAcpTipoActuacion FROM AcpTipoActuacion WHERE codigoTipoActuacion = @v", codigo).Rows)
            {
                Datos.Consulta("DELETE FROM AcpActuacionAutomatica WHERE idAcpTipoActuacionPadre = @v; SELECT 1", "@v", tipo[0]);
                CALMEVIAOperacionesActuaciones.BorraTipoActuación(Convert.ToInt64(tipo[0]));
            }
            foreach (DataRow p in Produccion("SELECT IdAcpPlantilla FROM AcpPlantilla WHERE NombrePlantilla = @v", plantilla).Rows)
                CALMEVIAOperacionesActuaciones.BorraPlantilla(Convert.ToInt64(p[0]));
        }

        /// <summary>What the tests load from the test environment (SimLocal): a type whose template has two folders, three
        /// attributes, three allowed values, and two automatic actuaciones; a type whose state production lacks; a professional
        /// profile with that type and a user profile with a program that production lacks.</summary>
        static CarguesTests()
        {
            // Every fixed-id row is deleted before inserting, children before parents, and rows
            // are inserted parents first, so each run starts from the same seed. Type 301 points
            // at state 999, and profile 11 authorizes type 301. GenPerfil 21 has permissions on
            // programs 2 and 9, and the user-profile test expects program 9 to be missing from the
            // default database.
            Datos.Consulta("DELETE FROM SimLocal.dbo.AcpValorPermitidoLista WHERE idAcpAtributo BETWEEN 400 AND 402; DELETE FROM SimLocal.dbo.AcpAtributo WHERE idAcpCarpeta IN (400, 401); " +
                "DELETE FROM SimLocal.dbo.AcpCarpeta WHERE idAcpPlantilla = 400; DELETE FROM SimLocal.dbo.AcpPlantilla WHERE IdAcpPlantilla IN (400, 201); " +
                "DELETE FROM SimLocal.dbo.AcpActuacionAutomatica WHERE idAcpTipoActuacionPadre = 302; DELETE FROM SimLocal.dbo.AcpTipoActuacion WHERE idAcpTipoActuacion IN (302, 301); " +
                "DELETE FROM SimLocal.dbo.ProTipoActuacionAutorizada WHERE idProPerfilProfesional = 11; DELETE FROM SimLocal.dbo.ProPerfilProfesional WHERE idProPerfilProfesional = 11; " +
                "DELETE FROM SimLocal.dbo.GenPermiso WHERE idGenPerfil = 21; DELETE FROM SimLocal.dbo.GenPerfil WHERE idGenPerfil = 21; DELETE FROM SimLocal.dbo.GenPrograma WHERE idGenPrograma = 9; " +
                "INSERT INTO SimLocal.dbo.AcpPlantilla (IdAcpPlantilla, NombrePlantilla) VALUES (400, 'Plantilla seguimiento'), (201, 'Plantilla revisión'); " +
                "INSERT INTO SimLocal.dbo.AcpCarpeta (idAcpCarpeta, nombreCarpeta, idAcpPlantilla) VALUES (400, 'Familia', 400), (401, 'Colegio', 400); " +
                "INSERT INTO SimLocal.dbo.AcpAtributo (idAcpAtributo, idAcpCarpeta, nombreAtributo, tipoDato) VALUES (400, 400, 'Convive con', 'L'), (401, 400, 'Observación', 'T'), (402, 401, 'Asiste', 'L'); " +
                "INSERT INTO SimLocal.dbo.AcpValorPermitidoLista (idAcpValorPermitidoLista, idAcpAtributo, valorInterno, nombreValorPermitidoLista) VALUES (400, 400, 'M', 'Madre'), (401, 400, 'P', 'Padre'), (402, 402, 'S', 'Sí'); " +
                "INSERT INTO SimLocal.dbo.AcpTipoActuacion (idAcpTipoActuacion, idAcpEstado, idAcpPlantilla, codigoTipoActuacion, nombreTipoActuacion) VALUES " +
                "(302, 121281787192186, 400, 'AAC-022', 'Seguimiento familiar'), (301, 999, 201, 'AAC-021', 'Revisión de expediente'); " +
                "INSERT INTO SimLocal.dbo.AcpActuacionAutomatica (idAcpActuacionAutomatica, idAcpTipoActuacionPadre, idAcpTipoActuacionHija) VALUES (400, 302, 100000002), (401, 302, 121281828348457); " +
                "INSERT INTO SimLocal.dbo.ProPerfilProfesional (idProPerfilProfesional, codigoPerfilProfesional, nombrePerfilProfesional, descripcionPerfil) VALUES (11, 'REVISOR', 'Revisor de expedientes', ''); " +
                "INSERT INTO SimLocal.dbo.ProTipoActuacionAutorizada (idProTipoActuacionAutorizada, idProPerfilProfesional, idAcpTipoActuacion, tipoAutorizacion) VALUES (12, 11, 100000002, 'R'), (13, 11, 301, 'R'); " +
                "INSERT INTO SimLocal.dbo.GenPerfil (idGenPerfil, codigoPerfil, nombrePerfil, descripcion) VALUES (21, 'AUDITOR', 'Auditor', ''); " +
                "INSERT INTO SimLocal.dbo.GenPrograma (idGenPrograma, codigoPrograma, nombrePrograma) VALUES (9, 'AUD', 'Auditoría'); " +
                "INSERT INTO SimLocal.dbo.GenPermiso (idGenPermiso, idGenPrograma, idGenPerfil, permiteInsertar, permiteEliminar) VALUES (22, 2, 21, 'N', 'N'), (23, 9, 21, 'N', 'N'); SELECT 1");
        }

        [Fact]
        public void LoadAnActuacionTypeWithItsTemplateOrRollBack()
        {
            // Earlier runs may have loaded both types. Without this, the first load would answer
            // that the actuación already exists, and the checks at the end could find leftovers.
            QuitarTipo("AAC-022", "Plantilla seguimiento");
            QuitarTipo("AAC-021", "Plantilla revisión");

            // Value 302 is the SimLocal id of AAC-022, the type with the two-folder template.
            Assert.Contains("Actuación Cargada Con Exito en SIM Producción", Cargar("CargueActuaciones.aspx", 1030, "CBoxactuaciones", "IbtAgregarActuacion", "302").Html);
            // Flattens the loaded type into one row per folder, attribute and allowed value; the
            // LEFT JOIN keeps attributes that have no values.
            DataTable tipo = Produccion("SELECT t.idAcpTipoActuacion, c.nombreCarpeta, a.nombreAtributo, v.nombreValorPermitidoLista FROM AcpTipoActuacion t " +
                "JOIN AcpPlantilla p ON p.IdAcpPlantilla = t.idAcpPlantilla JOIN AcpCarpeta c ON c.idAcpPlantilla = p.IdAcpPlantilla JOIN AcpAtributo a ON a.idAcpCarpeta = c.idAcpCarpeta " +
                "LEFT JOIN AcpValorPermitidoLista v ON v.idAcpAtributo = a.idAcpAtributo WHERE t.codigoTipoActuacion = @v ORDER BY c.nombreCarpeta, a.nombreAtributo, v.nombreValorPermitidoLista", "AAC-022");
            // Worked example: Observación has no allowed value, so its DBNull concatenates as
            // empty and the string ends in a space. Convive con gives two rows, Madre and Padre.
            // Ordering by folder name puts Colegio first.
            Assert.Equal(new[] { "Colegio Asiste Sí", "Familia Convive con Madre", "Familia Convive con Padre", "Familia Observación " },
                tipo.Rows.Cast<DataRow>().Select(r => r["nombreCarpeta"] + " " + r["nombreAtributo"] + " " + r["nombreValorPermitidoLista"]).ToArray());
            // The loaded type gets a new id rather than SimLocal's 302, so the automatic
            // actuaciones must be counted under that new id.
            Assert.NotEqual(302L, tipo.Rows[0]["idAcpTipoActuacion"]);
            Assert.Equal(2, Datos.Consulta("SELECT * FROM AcpActuacionAutomatica WHERE idAcpTipoActuacionPadre = @t", "@t", tipo.Rows[0]["idAcpTipoActuacion"]).Rows.Count);

            // A second load of the same type is refused.
            Assert.Contains("Actuación ya existe en Producción", Cargar("CargueActuaciones.aspx", 1030, "CBoxactuaciones", "IbtAgregarActuacion", "302").Html);
            // Type 301 fails to load. The two queries after it check that neither its template nor
            // the type remains, so the failed load left nothing behind.
            Assert.Contains("Error Cargando el Tipo de Actuación", Cargar("CargueActuaciones.aspx", 1030, "CBoxactuaciones", "IbtAgregarActuacion", "301").Html);
            Assert.Empty(Produccion("SELECT * FROM AcpPlantilla WHERE NombrePlantilla = @v", "Plantilla revisión").Rows);
            Assert.Empty(Produccion("SELECT * FROM AcpTipoActuacion WHERE codigoTipoActuacion = @v", "AAC-021").Rows);
        }

        [Fact]
        public void LoadAProfessionalProfileOrShowTheActuacionItLacks()
        {
            // Removes, by code, the profiles an earlier run loaded, so both loads below start
            // without them.
            foreach (string codigo in new[] { "PSICOLOGO", "REVISOR" })
                foreach (DataRow perfil in Produccion("SELECT idProPerfilProfesional FROM ProPerfilProfesional WHERE codigoPerfilProfesional = @v", codigo).Rows)
                    CALMEVIAOperacionesPerfilProfesional.BorraPerfil(Convert.ToInt64(perfil[0]));

            // Combo value 10 must load PSICOLOGO with two authorized actuación types.
            Assert.Contains("Perfile Cargado Psicólogo En SIM Producción", Cargar("CargarPerfiles.aspx", 1031, "CBoxPerfil", "IbtAgregarperfil", "10").Html);
            Assert.Equal(2, Produccion("SELECT a.* FROM ProTipoActuacionAutorizada a JOIN ProPerfilProfesional p ON p.idProPerfilProfesional = a.idProPerfilProfesional WHERE p.codigoPerfilProfesional = @v", "PSICOLOGO").Rows.Count);

            // Profile 11 is REVISOR from the static constructor. It authorizes type 301 (AAC-021),
            // which the previous test asserts is absent after its failed load, so the page names
            // that code instead of loading the profile.
            Assert.Contains("Actuación AAC-021 No Existe en SIM Producción", Cargar("CargarPerfiles.aspx", 1031, "CBoxPerfil", "IbtAgregarperfil", "11").Html);
        }

        [Fact]
        public void LoadAUserProfileOrShowTheProgramItLacks()
        {
            // Same pattern for user profiles: CONSULTA and AUDITOR are removed first.
            foreach (string codigo in new[] { "CONSULTA", "AUDITOR" })
                foreach (DataRow perfil in Produccion("SELECT idGenPerfil FROM GenPerfil WHERE codigoPerfil = @v", codigo).Rows)
                    CALMEVIAOperacionesPerfilUsuario.BorraPerfilUsuario(Convert.ToInt64(perfil[0]));

            // Value 20 must load CONSULTA with two GenPermiso rows.
            Assert.Contains("Perfil Usuario:  Consulta de peticiones Cargado en SIM Producción", Cargar("CargePerfilUsuario.aspx", 1032, "CBoxPerfil", "IbtAgregarperfil", "20").Html);
            Assert.Equal(2, Produccion("SELECT p.* FROM GenPermiso p JOIN GenPerfil f ON f.idGenPerfil = p.idGenPerfil WHERE f.codigoPerfil = @v", "CONSULTA").Rows.Count);

            // Value 21 is AUDITOR, whose permission on program 9, Auditoría, stops the load.
            Assert.Contains("Programa Auditoría No Existe en SIM Producción", Cargar("CargePerfilUsuario.aspx", 1032, "CBoxPerfil", "IbtAgregarperfil", "21").Html);
        }

        [Fact]
        public void TwoLoadsRunningAtOnceKeepTheirOwnTransaction()
        {
            // Two random ids from Datos.Documento, each a 9 followed by nine digits.
            long uno = long.Parse(Datos.Documento()), dos = long.Parse(Datos.Documento());
            const string Insertar = "INSERT INTO GenPersona (idGenPersona, TIP_CODI, numeroDocIdentificacion, primerNombre, primerApellido) VALUES (@id, 1, 'bloque', 'Bloque', 'Uno')";
            Exception error = null;
            // A barrier for two parties orders the threads. Phase one passes when both threads
            // have opened a block. Phase two passes once the other thread has inserted and rolled
            // back, and only then does the main thread insert and commit.
            using (System.Threading.Barrier paso = new System.Threading.Barrier(2))
            {
                // The second SignalAndWait sits outside the try, so even when a block call throws,
                // the main thread's second wait is still met, and the exception is kept in error
                // for the assertion.
                System.Threading.Thread otro = new System.Threading.Thread(() =>
                {
                    try
                    {
                        CALMEVIAAccesoDatos.IniciarEjecucionBloque();
                        paso.SignalAndWait(TimeSpan.FromSeconds(30));
                        CALMEVIAAccesoDatos.EjecutarSentenciaBloque(Insertar, new System.Collections.Generic.List<System.Data.SqlClient.SqlParameter> { new System.Data.SqlClient.SqlParameter("@id", uno) });
                        CALMEVIAAccesoDatos.TerminarEjecucionBloque(TipoFinalizacion.Rollback);
                    }
                    catch (Exception ex) { error = ex; }
                    paso.SignalAndWait(TimeSpan.FromSeconds(30));
                });
                otro.Start();
                // Opened while the other thread's block is also open, so the two blocks overlap.
                CALMEVIAAccesoDatos.IniciarEjecucionBloque();
                paso.SignalAndWait(TimeSpan.FromSeconds(30));
                // Returns once the other thread has rolled back; the insert and commit below check
                // that this thread's block outlived that rollback.
                paso.SignalAndWait(TimeSpan.FromSeconds(30));
                CALMEVIAAccesoDatos.EjecutarSentenciaBloque(Insertar, new System.Collections.Generic.List<System.Data.SqlClient.SqlParameter> { new System.Data.SqlClient.SqlParameter("@id", dos) });
                CALMEVIAAccesoDatos.TerminarEjecucionBloque(TipoFinalizacion.Commit);
                otro.Join();
            }
            // The other thread must not have thrown. Row uno, which was rolled back, must be
            // absent, and row dos, which was committed, must appear exactly once.
            Assert.Null(error);
            Assert.Empty(Datos.Consulta("SELECT * FROM GenPersona WHERE idGenPersona = @id", "@id", uno).Rows);
            Assert.Single(Datos.Consulta("SELECT * FROM GenPersona WHERE idGenPersona = @id", "@id", dos).Rows.Cast<DataRow>());
        }

        [Fact]
        public void ProfileIdsStartAtOneOnAnEmptyTableAndAfterAZero()
        {
            // A fresh bigint table, first empty and then holding only 0. Both Asignaid
            // implementations must return 1 in each case, so ids start at 1 with no rows and also
            // when the largest id is 0.
            Datos.Consulta("DROP TABLE IF EXISTS IdsDePrueba; CREATE TABLE IdsDePrueba (id bigint); SELECT 1");
            Assert.Equal(1, CALMEVIAOperacionesPerfilUsuario.Asignaid("id", "IdsDePrueba"));
            Assert.Equal(1, CALMEVIAOperacionesPerfilProfesional.Asignaid("id", "IdsDePrueba"));
            Datos.Consulta("INSERT INTO IdsDePrueba VALUES (0); SELECT 1");
            Assert.Equal(1, CALMEVIAOperacionesPerfilUsuario.Asignaid("id", "IdsDePrueba"));
            Assert.Equal(1, CALMEVIAOperacionesPerfilProfesional.Asignaid("id", "IdsDePrueba"));
        }
    }
}
