using System.Collections.Generic;
using System.Data.SqlClient;
using JalmeRen;

// The data layer keeps its transaction block in static fields: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace EvdaTo.Tests
{
    /// <summary>Rows the tests insert through the data layer.</summary>
    public static class Datos
    {
        /// <summary>
        /// Takes name/value pairs in turn: each even position must be a string parameter name, and
        /// an odd count throws on the last, unpaired name.
        /// </summary>
        private static List<SqlParameter> Parametros(params object[] pares)
        {
            List<SqlParameter> lista = new List<SqlParameter>();
            for (int i = 0; i < pares.Length; i += 2) lista.Add(new SqlParameter((string)pares[i], pares[i + 1]));
            return lista;
        }

        /// <summary>A user of the SIM (signs in with codigo + password) with the profile (1 ADMIN, 2 DEFEN, 3 CoordCenZon), without menu entries.</summary>
        public static void Usuario(string codigo, string password, int sucursal, int perfil = 1)
        {
            // The deletes make the helper rerunnable for the same codigo, and leave the user with
            // no PermisosMenu rows. Those rows live in the AdminSIM store, not in GenUsuario's.
            CALMEVIAAccesoDatos.EjecutarSentencia("DELETE FROM GenUsuario WHERE codigoUsuario = @codigo", Parametros("@codigo", codigo));
            CALMEVIAAccesoDatosAdminSIM.EjecutarSentencia("DELETE FROM PermisosMenu WHERE CodigoUsuario = @codigo", Parametros("@codigo", codigo));
            // COALESCE(MAX)+1 takes the next free id, and 1 on an empty table. The stored clave is
            // the MD5 of codigo followed by password, e.g. of "controles" + "clave1".
            CALMEVIAAccesoDatos.EjecutarSentencia(
                "INSERT INTO GenUsuario (idGenUsuario, codigoUsuario, nombresUsuario, clave, ARB_SUCU, idGenPerfil) " +
                "SELECT COALESCE(MAX(idGenUsuario), 0) + 1, @codigo, 'Usuario ' + @codigo, @clave, @sucursal, @perfil FROM GenUsuario",
                Parametros("@codigo", codigo, "@clave", CALMEVIAUtilidades.CalcularHashMD5(codigo + password), "@sucursal", sucursal, "@perfil", perfil));
        }

        /// <summary>Gives the user a menu entry with a role (0: none).</summary>
        public static void Permiso(string codigo, long idMenu, long idRol)
        {
            // A role of 0 is stored as NULL. Nothing here removes earlier rows; only Usuario
            // clears them.
            CALMEVIAAccesoDatosAdminSIM.EjecutarSentencia("INSERT INTO PermisosMenu (CodigoUsuario, idMenu, idRol) VALUES (@codigo, @menu, @rol)",
                Parametros("@codigo", codigo, "@menu", idMenu, "@rol", idRol == 0 ? (object)System.DBNull.Value : idRol));
        }
    
        /// <summary>
        /// Shared by every caller. The lock in Documento guards it because System.Random is not
        /// thread-safe.
        /// </summary>
        private static readonly System.Random Azar = new System.Random();

        /// <summary>A document number no other test row has.</summary>
        public static string Documento()
        {
            // Next excludes its upper bound, so the result is a 10-digit string from "9100000000"
            // to "9999999998" that always parses as a long.
            lock (Azar) return "9" + Azar.Next(100000000, 999999999);
        }

        /// <summary>A person with a CC document, a beneficiary of that person in the branch, and petitions of the person; returns idBenBeneficiario.</summary>
        public static long Beneficiario(string documento, int sucursal, params string[] peticiones)
        {
            // The document number doubles as the id of both GenPersona and BenBeneficiario, so it
            // must be all digits or long.Parse throws.
            long id = long.Parse(documento);
            CALMEVIAAccesoDatos.EjecutarSentencia(
                "INSERT INTO GenPersona (idGenPersona, TIP_CODI, numeroDocIdentificacion, primerNombre, segundoNombre, primerApellido, segundoApellido, sexo, fechaNacimiento) " +
                "VALUES (@id, 1, @doc, 'Luz', 'Marina', 'Rojas', 'Diaz', 'F', '2001-03-04')", Parametros("@id", id, "@doc", documento));
            CALMEVIAAccesoDatos.EjecutarSentencia("INSERT INTO BenBeneficiario (idBenBeneficiario, idGenPersona, ARB_SUCU) VALUES (@id, @id, @sucursal)",
                Parametros("@id", id, "@sucursal", sucursal));
            // Each code gets its own BenCaso with the next id; no codes means no petitions.
            foreach (string codigo in peticiones)
                CALMEVIAAccesoDatos.EjecutarSentencia("INSERT INTO BenCaso (idBenCaso, codigoCaso, idGenPersona) SELECT COALESCE(MAX(idBenCaso), 0) + 1, @codigo, @id FROM BenCaso",
                    Parametros("@codigo", codigo, "@id", id));
            return id;
        }

        /// <summary>
        /// Same name/value pairs as Parametros, run against CALMEVIAAccesoDatos.
        /// </summary>
        public static System.Data.DataTable Consulta(string sql, params object[] pares)
        {
            return CALMEVIAAccesoDatos.EjecutarConsulta(sql, Parametros(pares));
        }

        /// <summary>
        /// As Consulta, but against the AdminSIM store.
        /// </summary>
        public static System.Data.DataTable ConsultaAdminSIM(string sql, params object[] pares)
        {
            return CALMEVIAAccesoDatosAdminSIM.EjecutarConsulta(sql, Parametros(pares));
        }
    
        /// <summary>A petition of a new beneficiary, registered by a new professional of the branch, with actuaciones
        /// of the given types one day apart (in that order) in the branch; returns the ids of the actuaciones.</summary>
        public static long[] Peticion(string codigo, int sucursal, params long[] tiposActuacion)
        {
            // One random id serves the professional's GenPersona, ProProfesional, GenUsuario and
            // the BenCaso. The beneficiary takes id + 1, e.g. 9123456789 and 9123456790, and the
            // user code is "prof" + id.
            long id = long.Parse(Documento());
            CALMEVIAAccesoDatos.EjecutarSentencia(
                "INSERT INTO GenPersona (idGenPersona, TIP_CODI, numeroDocIdentificacion, primerNombre, primerApellido) VALUES (@id, 1, @doc, 'Pablo', 'Profesional'), (@id2, 1, @doc2, 'Bea', 'Beneficiaria'); " +
                "INSERT INTO ProProfesional (idProProfesional, idGenPersona, ARB_CONT) VALUES (@id, @id, @sucursal); " +
                "INSERT INTO GenUsuario (idGenUsuario, codigoUsuario, nombresUsuario, clave, ARB_SUCU, idGenPerfil, idGenPersona, idProProfesional) VALUES (@id, @usuario, 'Pablo Profesional', '-', @sucursal, 2, @id, @id); " +
                "INSERT INTO BenCaso (idBenCaso, codigoCaso, idGenPersona, idAcpEstado, idProfesional_Reportado_en, ARB_CONT_REPORTADO_EN) VALUES (@id, @codigo, @id2, 121281787192185, @id, @sucursal)",
                Parametros("@id", id, "@id2", id + 1, "@doc", id.ToString(), "@doc2", (id + 1).ToString(), "@sucursal", sucursal, "@usuario", "prof" + id, "@codigo", codigo));
            long[] actuaciones = new long[tiposActuacion.Length];
            for (int i = 0; i < tiposActuacion.Length; i++)
            {
                // Ids are id*10 + i, e.g. 91234567890, 91234567891. Up to 10 types stay below
                // (id+1)*10, the first id of the next block.
                actuaciones[i] = id * 10 + i;
                // The state is copied from the type row. An unknown tipo inserts nothing, but its
                // id is still returned. Dates are a fixed day plus i, so the order of the types is
                // the order of the dates.
                CALMEVIAAccesoDatos.EjecutarSentencia(
                    "INSERT INTO AcpActuacion (idAcpActuacion, idBenCaso, idAcpEstado, idProProfesional, idAcpTipoActuacion, ARB_SUCU, descripcion, fechaActuacion) " +
                    "SELECT @act, @id, idAcpEstado, @id, idAcpTipoActuacion, @sucursal, 'actuación', @fecha FROM AcpTipoActuacion WHERE idAcpTipoActuacion = @tipo",
                    Parametros("@act", actuaciones[i], "@id", id, "@sucursal", sucursal, "@fecha", new System.DateTime(2026, 1, 1).AddDays(i), "@tipo", tiposActuacion[i]));
            }
            return actuaciones;
        }
    
        /// <summary>A beneficiary registered by the user, with one petition registered on the date; returns the beneficiary's document.</summary>
        public static string PeticionDeUsuario(string codigo, string usuario, System.DateTime registro)
        {
            string documento = Documento();
            // Always branch 101, whatever the caller's branch.
            long id = Beneficiario(documento, 101, codigo);
            // The BenCaso update matches by code, so every case carrying this code gets the date.
            CALMEVIAAccesoDatos.EjecutarSentencia("UPDATE BenBeneficiario SET usuarioAuditoria = @u WHERE idBenBeneficiario = @id; UPDATE BenCaso SET fechaRegistro = @f WHERE codigoCaso = @c",
                Parametros("@u", usuario, "@id", id, "@f", registro, "@c", codigo));
            return documento;
        }

        /// <summary>A migration id of the regional, free to use.</summary>
        public static long IdMigracion()
        {
            // Inserting the id marks it as taken for the regional.
            long id = long.Parse(Documento());
            CALMEVIAAccesoDatosAdminSIM.EjecutarSentencia("INSERT INTO CALMEVIA_ACTPET_IDMIGRACION (Id, Regional) VALUES (@id, 'REGIONAL BOGOTA')", Parametros("@id", id));
            return id;
        }
    
        /// <summary>The professional with this CC document, user of the branch (made once); returns idProProfesional.</summary>
        public static long Profesional(string documento, int sucursal)
        {
            // Looking up by document first lets repeated calls share one professional. When one is
            // found, the sucursal argument is ignored.
            const string Buscar = "SELECT u.idProProfesional FROM GenUsuario u JOIN GenPersona p ON p.idGenPersona = u.idGenPersona WHERE p.numeroDocIdentificacion = @doc AND u.idProProfesional IS NOT NULL";
            System.Data.DataTable existente = Consulta(Buscar, "@doc", documento);
            if (existente.Rows.Count > 0) return System.Convert.ToInt64(existente.Rows[0][0]);
            long id = long.Parse(documento);
            CALMEVIAAccesoDatos.EjecutarSentencia(
                "INSERT INTO GenPersona (idGenPersona, TIP_CODI, numeroDocIdentificacion, primerNombre, primerApellido) VALUES (@id, 1, @doc, 'Rosa', 'Directora'); " +
                "INSERT INTO ProProfesional (idProProfesional, idGenPersona, ARB_CONT) VALUES (@id, @id, @sucursal); " +
                "INSERT INTO GenUsuario (idGenUsuario, codigoUsuario, nombresUsuario, clave, ARB_SUCU, idGenPerfil, idGenPersona, idProProfesional) SELECT COALESCE(MAX(idGenUsuario), 0) + 1, @usuario, 'Rosa Directora', '-', @sucursal, 2, @id, @id FROM GenUsuario",
                Parametros("@id", id, "@doc", documento, "@sucursal", sucursal, "@usuario", "prof" + documento));
            return id;
        }

        /// <summary>Petitions with these codes (again, if a test made them before), routed to a professional of Usaquén,
        /// with the registering professional given (null: none) and their registration actuación.</summary>
        public static void PeticionesConCodigo(object registra, params string[] codigos)
        {
            // Created in branch 101 on the first call and reused by every later one.
            long asignado = Profesional("71000009", 101);
            foreach (string codigo in codigos)
            {
                // Actuaciones of the old cases are removed before the cases, so none are left
                // pointing at a deleted case.
                CALMEVIAAccesoDatos.EjecutarSentencia("DELETE FROM AcpActuacion WHERE idBenCaso IN (SELECT idBenCaso FROM BenCaso WHERE codigoCaso = @c); DELETE FROM BenCaso WHERE codigoCaso = @c",
                    Parametros("@c", codigo));
                // This id is both the beneficiary's id and that of its registration actuación.
                long id = long.Parse(Documento());
                Beneficiario(id.ToString(), 101, codigo);
                // A null registra is written as NULL in idProfesional_Reportado_en.
                CALMEVIAAccesoDatos.EjecutarSentencia(
                    "UPDATE BenCaso SET IDPROPROFESIONAL = @asignado, ARB_CONT_DIRECCIONADO_A = 101, ARB_CONT_REPORTADO_EN = 101, idProfesional_Reportado_en = @registra WHERE codigoCaso = @c; " +
                    "INSERT INTO AcpActuacion (idAcpActuacion, idBenCaso, idAcpEstado, idAcpTipoActuacion, ARB_SUCU) SELECT @id, idBenCaso, 121281787192185, 121390025714085, 101 FROM BenCaso WHERE codigoCaso = @c",
                    Parametros("@asignado", asignado, "@registra", registra ?? System.DBNull.Value, "@c", codigo, "@id", id));
            }
        }
    }
}
