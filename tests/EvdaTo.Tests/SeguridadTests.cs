/*
 * Calls the JalmeRen security, data-access and petition helpers directly against the test
 * database, without the web site. Sign-in maps a stored user to its profile and throws plain
 * exceptions whose messages tell a bad password from a failed lookup. Menu queries flag rows by
 * what Datos.Permiso granted, a block commits or rolls back its statements together, and the
 * migration check weighs the petition's audit user against the caller's profile.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using JalmeRen;
using Xunit;

namespace EvdaTo.Tests
{
    public class SeguridadTests
    {
        [Fact]
        public void ValidarIngresoMapsTheUserOrSaysWhy()
        {
            Datos.Usuario("ana", "secreta", 101);
            CALMEVIAUsuario usuario = CALMEVIASeguridad.ValidarIngreso("ana", "secreta");
            Assert.Equal("ana", usuario.NombreUsuario);
            Assert.Equal("Usuario ana", usuario.NombreCompletoPersona);
            Assert.Equal("CENTRO ZONAL USAQUEN", usuario.CentroZonal);
            Assert.Equal("REGIONAL BOGOTA", usuario.Regional);
            Assert.Equal("ADMIN", usuario.CodigoPerfil);

            // A known user with a wrong password gets the exact retry message, while an unknown
            // user's message only starts with the verification prefix.
            Exception wrong = Assert.Throws<Exception>(() => CALMEVIASeguridad.ValidarIngreso("ana", "otra"));
            Assert.Equal("Usuario y/o contraseña no válidos. Por favor intente nuevamente.", wrong.Message);
            Exception unknown = Assert.Throws<Exception>(() => CALMEVIASeguridad.ValidarIngreso("nadie", "secreta"));
            Assert.StartsWith("Error al verificar usuario y contraseña", unknown.Message);
        }
    }
}

namespace EvdaTo.Tests
{
    public class MenuYBloqueTests
    {
        /// <summary>
        /// Indexing [0] on the Select result throws when the id is absent, so a missing menu entry
        /// fails the test.
        /// </summary>
        private static DataRow Entrada(DataTable menu, long idMenu) => menu.Select("idmenu = " + idMenu)[0];

        [Fact]
        public void MenuLevelsTellWhichEntriesTheUserHolds()
        {
            Datos.Usuario("beto", "clave", 101);
            Datos.Permiso("beto", 2, 0);
            Datos.Permiso("beto", 1003, 1001);

            // Level 0 lists root entries 1 to 5 in that order whether granted or not; ActivarMenu
            // marks entry 2, the one granted with role 0.
            DataTable raiz = CALMEVIASeguridad.Consultar_Permisos_Menu_Nivel("beto", 0);
            Assert.Equal(new long[] { 1, 2, 3, 4, 5 }, raiz.Rows.Cast<DataRow>().Select(r => long.Parse(r["idmenu"].ToString())));
            Assert.True(bool.Parse(Entrada(raiz, 2)["ActivarMenu"].ToString()));
            Assert.False(bool.Parse(Entrada(raiz, 3)["ActivarMenu"].ToString()));

            // Children of entry 2 carry the granted role in idRol and the target page in
            // Direccion; the whole menu counts two active rows, entries 2 and 1003.
            DataTable hijos = CALMEVIASeguridad.Consultar_Permisos_Menu_Nivel("beto", 2);
            Assert.All(hijos.Rows.Cast<DataRow>(), r => Assert.NotEqual("0", r["idmenu"].ToString()));
            Assert.Equal("~/WebDirectorio/main.aspx", Entrada(hijos, 1003)["Direccion"]);
            Assert.Equal("1001", Entrada(hijos, 1003)["idRol"].ToString());
            Assert.Equal(1, hijos.Rows.Cast<DataRow>().Count(r => bool.Parse(r["ActivarMenu"].ToString())));
            Assert.Equal(2, CALMEVIASeguridad.Consultar_Permisos_Menu("beto").Rows.Cast<DataRow>().Count(r => bool.Parse(r["ActivarMenu"].ToString())));
        }

        private static int Programas(string nombre) =>
            CALMEVIAAccesoDatos.EjecutarConsulta("SELECT * FROM GenPrograma WHERE nombrePrograma = @n", new List<SqlParameter> { new SqlParameter("@n", nombre) }).Rows.Count;

        /// <summary>
        /// Each insert takes the current maximum id plus one, and both run in one block, so nothing
        /// is final until TerminarEjecucionBloque applies the chosen ending.
        /// </summary>
        private static void DosProgramas(string nombre, TipoFinalizacion fin)
        {
            CALMEVIAAccesoDatos.IniciarEjecucionBloque();
            for (int i = 0; i < 2; i++)
                CALMEVIAAccesoDatos.EjecutarSentenciaBloque(
                    "INSERT INTO GenPrograma (idGenPrograma, codigoPrograma, nombrePrograma) SELECT COALESCE(MAX(idGenPrograma), 0) + 1, 'P', @n FROM GenPrograma",
                    new List<SqlParameter> { new SqlParameter("@n", nombre) });
            CALMEVIAAccesoDatos.TerminarEjecucionBloque(fin);
        }

        [Fact]
        public void BlockRollsBackOrCommitsBothStatements()
        {
            string nombre = "bloque " + Guid.NewGuid();
            DosProgramas(nombre, TipoFinalizacion.Rollback);
            Assert.Equal(0, Programas(nombre));
            DosProgramas(nombre, TipoFinalizacion.Commit);
            Assert.Equal(2, Programas(nombre));
        }

        [Fact]
        public void FailingStatementSurfacesAsTheDataLayersMessage()
        {
            // The message keeps the fixed prefix, and the check looks for the table name in lower
            // case, not as spelled in the statement.
            Exception error = Assert.Throws<Exception>(() => CALMEVIAAccesoDatos.EjecutarSentencia("UPDATE TablaQueNoExiste SET a = 1", null));
            Assert.StartsWith("Error ejecutando la sentencia: ", error.Message);
            Assert.Contains("tablaquenoexiste", error.Message);
        }

        [Fact]
        public void ProgramPermissionsAndMigratedPetitionsGoByProfile()
        {
            Assert.True(CALMEVIASeguridad.ValidarPermisosPrograma(1, "ACT"));
            Assert.False(CALMEVIASeguridad.ValidarPermisosPrograma(2, "ACT"));

            string codigo = "MIG-" + Datos.Documento();
            // Dividing the first actuation id by ten gives the key for buscaSucursalprofesional,
            // e.g. 4570 gives 457, and its ARB_CONT must be branch 101.
            long actuacion = Datos.Peticion(codigo, 101, 100000005)[0];
            Assert.Equal(101, Convert.ToInt32(CALMEVIAPeticionDAO.buscaSucursalprofesional(actuacion / 10).Rows[0]["ARB_CONT"]));
            string usuario = "MenPGE_" + actuacion;
            Datos.Consulta("UPDATE AcpActuacion SET usuarioAuditoria = @u WHERE idAcpActuacion = @a; SELECT 1", "@u", usuario, "@a", actuacion);
            string bandera = "", error = "", perfil = "1001";
            // The audit user MenPGE_ plus the actuation id alone leaves the petition editable;
            // once that user is listed in Usuario_Migracion, profile 1001 gets bandera 0 and the
            // migration message, while profile 1000 passes again.
            CALMEVIAOperacionesActuaciones.Validacion_usuario_migracion(codigo, "prof", ref bandera, ref error, ref perfil);
            Assert.Equal("1", bandera);
            Datos.ConsultaAdminSIM("INSERT INTO Usuario_Migracion (Usuario_Auditoria) VALUES (@u); SELECT 1", "@u", usuario);
            CALMEVIAOperacionesActuaciones.Validacion_usuario_migracion(codigo, "prof", ref bandera, ref error, ref perfil);
            Assert.Equal("0", bandera);
            Assert.Equal(" La Peticion es migrada por lo cual solo puede ser modificada por un administrador", error);
            perfil = "1000";
            CALMEVIAOperacionesActuaciones.Validacion_usuario_migracion(codigo, "admin", ref bandera, ref error, ref perfil);
            Assert.Equal("1", bandera);
        }
    }
}
