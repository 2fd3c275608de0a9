using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Data.SqlClient;
using System.Data;
namespace JalmeRen
{
    public class CALMEVIAOperacionesPerfilProfesional
    {
        /// <summary>
        /// Propósito: Traer lista de perfiles profesionales
        /// Entradas: Ninguna
        /// Salida: dataTable
        /// Requerimiento Original: REQ.DA.593
        /// Fecha: 4 de Mayo de 2011
        /// </summary>
        /// <returns></returns>
        public static DataTable ConsultarperfilesProfesionales()
        {
            DataTable dt;

            string query = "Select idProPerfilProfesional, nombrePerfilProfesional from ProPerfilProfesional";

            // Reads through CALMEVIAAccesoDatosLocal, while the copy and delete methods use
            // CALMEVIAAccesoDatos.
            dt = CALMEVIAAccesoDatosLocal.EjecutarConsulta(query, null);

            return dt;

        }

        /// <summary>
        /// Propósito: valida if un perfil existe en sql 2000
        /// Entradas: Perfil
        /// Salida: dataTable
        /// Requerimiento Original: REQ.DA.593
        /// Fecha: 4 de Mayo de 2011
        /// </summary>
        public static DataTable ConsultaPerfil(long Perfil)
        {
            string query = "Select * from ProPerfilProfesional where idProPerfilProfesional = @idProPerfilProfesional";

            List<SqlParameter> parametros = new List<SqlParameter>();
            parametros.Add(new SqlParameter("@idProPerfilProfesional", Perfil));

            DataTable dt = CALMEVIAAccesoDatosLocal.EjecutarConsulta(query, parametros);

            // Returns null rather than an empty table, so callers must test for null before
            // reading rows.
            if (dt.Rows.Count > 0)
                return dt;
            else
                return null;
        }

        /// <summary>
        /// Propósito: Consulta las actuaciones autorizadas de un perfil
        /// Entradas: Perfil
        /// Salida: dataTable
        /// Requerimiento Original: REQ.DA.593
        /// Fecha: 4 de Mayo de 2011
        /// </summary>
        public static DataTable ConsultaActuacionesAutPerfil(long Perfil)
        {
            string query = "SELECT     ProTipoActuacionAutorizada.fechaAuditoria, ProTipoActuacionAutorizada.usuarioAuditoria, ProTipoActuacionAutorizada.tipoAuditoria, " +
                           " ProTipoActuacionAutorizada.idProTipoActuacionAutorizada, ProTipoActuacionAutorizada.idProPerfilProfesional, ProTipoActuacionAutorizada.idAcpTipoActuacion, " +
                           " ProTipoActuacionAutorizada.tipoAutorizacion, AcpTipoActuacion.codigoTipoActuacion " +
                            "FROM   ProTipoActuacionAutorizada INNER JOIN   AcpTipoActuacion ON ProTipoActuacionAutorizada.idAcpTipoActuacion = AcpTipoActuacion.idAcpTipoActuacion WHERE (ProTipoActuacionAutorizada.idProPerfilProfesional = @idProPerfilProfesional)";

            List<SqlParameter> parametros = new List<SqlParameter>();
            parametros.Add(new SqlParameter("@idProPerfilProfesional", Perfil));

            DataTable dt = CALMEVIAAccesoDatosLocal.EjecutarConsulta(query, parametros);

            // Same null-for-no-rows rule as ConsultaPerfil; rows include codigoTipoActuacion,
            // which CopiarActuacionesAutPerfil uses to map actuations by code.
            if (dt.Rows.Count > 0)
                return dt;
            else
                return null;
        }

        /// <summary>
        /// Propósito: Copia un perfil exportado del modulo produccion en el modulo de pruebas de SIM
        /// Entradas: dataRow
        /// Salida: id del perfil copiado o -1
        /// Requerimiento Original: REQ.DA.593
        /// Fecha: 4 de Mayo de 2011
        /// </summary>
        /// <param name="drPerfil"></param>
        /// <returns></returns>
        public static long CopiarPerfil(DataRow drPerfil)
        {
            // Existence is checked by codigoPerfilProfesional, not by id, through
            // CALMEVIAAccesoDatos, the same access class used for the insert. An existing code
            // throws; -1 only means the insert did not affect exactly one row.
            if (!ValidaExistePerPerfil(drPerfil["codigoPerfilProfesional"].ToString()))
            {
                string query;
                // The new id is taken before the insert, so it is the value returned on success.
                long idProPerfilProfesional = Asignaid("idProPerfilProfesional", "ProPerfilProfesional");

                query = "INSERT INTO ProPerfilProfesional " +
                    "(fechaAuditoria, usuarioAuditoria, tipoAuditoria, idProPerfilProfesional, codigoPerfilProfesional, nombrePerfilProfesional, descripcionPerfil)" +
                    "VALUES     (getDate(), @usuarioAuditoria, @tipoAuditoria, @idProPerfilProfesional, @codigoPerfilProfesional, @nombrePerfilProfesional, @descripcionPerfil)";

                long resultado;

                List<SqlParameter> parametros = new List<SqlParameter>();
                parametros.Add(new SqlParameter("@usuarioAuditoria", drPerfil["usuarioAuditoria"].ToString()));
                // Every copied row is stamped with tipoAuditoria "C"; fechaAuditoria comes from
                // the server's getDate(), not from the source row.
                parametros.Add(new SqlParameter("@tipoAuditoria", "C"));
                parametros.Add(new SqlParameter("@idProPerfilProfesional", idProPerfilProfesional));

                parametros.Add(new SqlParameter("@codigoPerfilProfesional", drPerfil["codigoPerfilProfesional"].ToString()));
                parametros.Add(new SqlParameter("@nombrePerfilProfesional", drPerfil["nombrePerfilProfesional"].ToString()));

                parametros.Add(new SqlParameter("@descripcionPerfil", drPerfil["descripcionPerfil"].ToString()));
                resultado = CALMEVIAAccesoDatos.EjecutarSentencia(query, parametros);

                if (resultado == 1)
                    return idProPerfilProfesional;
                else
                    return -1;
            }
            else
                throw new Exception("Perfil ya existe en Producción");


        }

        /// <summary>
        /// Propósito: Asigna id a la nueva tabla
        /// Entradas: Campo y tabla al que se le asigna la id
        /// Salida: número id mayor para ser ocupado por la nueva tabla
        /// Requerimiento Original: REQ.DA.593
        /// Fecha: 4 de Mayo de 2011
        /// </summary>
        /// <param name="Campo"></param>
        /// <param name="tabla"></param>
        /// <returns></returns>
        public static long Asignaid(string Campo, string tabla)
        {
            // Table and column names cannot be SQL parameters, so they are checked and then
            // concatenated. MAX of an empty table is NULL, read as 0, so the first id is 1; a
            // current max of 41 gives 42.
            string sql = "Select max (" + ValidarIdentificador(Campo) + ") from " + ValidarIdentificador(tabla);
            object max = CALMEVIAAccesoDatos.EjecutarConsulta(sql, null).Rows[0][0];
            long id = max == DBNull.Value ? 0 : Convert.ToInt64(max);

            // A negative max yields 0 instead of max + 1.
            if (id >= 0)
                return id + 1;
            else
                return 0;
        }

        /// <summary>
        /// Valida que un nombre de campo o tabla sea un identificador SQL simple
        /// </summary>
        /// <param name="identificador"></param>
        /// <returns></returns>
        private static string ValidarIdentificador(string identificador)
        {
            // Accepts plain or dot-separated names such as dbo.Tabla; spaces, brackets, quotes and
            // null raise ArgumentException.
            if (identificador == null || !Regex.IsMatch(identificador, "^[A-Za-z_][A-Za-z0-9_]*(\\.[A-Za-z_][A-Za-z0-9_]*)*$"))
                throw new ArgumentException("Identificador no válido: " + identificador);
            return identificador;
        }

        /// <summary>
        /// Propósito: Copia las actuaciones a autorizadas del perfil que se está exportando
        /// Entradas: dataTable, idProPerfilProfesional
        /// Salida: cadena de respuesta, si las actuaciones se copiaron ok o si no se pudieron copiar
        /// Requerimiento Original: REQ.DA.593
        /// Fecha: 4 de Mayo de 2011
        /// </summary>
        /// <param name="dtActPerfil"></param>
        /// <param name="idProPerfilProfesional"></param>
        /// <returns></returns>
        public static string CopiarActuacionesAutPerfil(DataTable dtActPerfil, long idProPerfilProfesional)
        {
            string sql;
            int cont = 0;

            // A non-positive id, such as the -1 from CopiarPerfil, skips the copy entirely.
            if (idProPerfilProfesional > 0)
            {
                foreach (DataRow dr in dtActPerfil.Rows)
                {
                    // The id is read again for every row, after the previous insert, so each row
                    // takes the max left by the previous insert plus one.
                    long idProTipoActuacionAutorizada = Asignaid("idProTipoActuacionAutorizada", "ProTipoActuacionAutorizada");
                    // Throws when the code is missing from the target table; rows inserted earlier
                    // in this loop are left in place.
                    long idAcpTipoActuacion = BuscarActuación(dr["codigoTipoActuacion"].ToString());

                    sql = "INSERT INTO ProTipoActuacionAutorizada" +
                            "(fechaAuditoria, usuarioAuditoria, tipoAuditoria, idProTipoActuacionAutorizada, idProPerfilProfesional, idAcpTipoActuacion, tipoAutorizacion) " +
                            "VALUES     (GetDate(), @usuarioAuditoria, @tipoAuditoria, @idProTipoActuacionAutorizada, @idProPerfilProfesional, @idAcpTipoActuacion, @tipoAutorizacion)";

                    List<SqlParameter> parametros = new List<SqlParameter>();
                    // Audit user and tipoAutorizacion come from the source row; the profile id is
                    // the one passed in, not the source's.
                    parametros.Add(new SqlParameter("@usuarioAuditoria", dr["usuarioAuditoria"].ToString()));
                    parametros.Add(new SqlParameter("@tipoAuditoria", "C"));
                    parametros.Add(new SqlParameter("@idProTipoActuacionAutorizada", idProTipoActuacionAutorizada));

                    parametros.Add(new SqlParameter("@idProPerfilProfesional", idProPerfilProfesional));
                    parametros.Add(new SqlParameter("@idAcpTipoActuacion", idAcpTipoActuacion));
                    parametros.Add(new SqlParameter("@tipoAutorizacion", dr["tipoAutorizacion"].ToString()));

                    cont += Convert.ToInt32(CALMEVIAAccesoDatos.EjecutarSentencia(sql, parametros));

                }

                // Counts affected rows, not loop passes; an empty table gives 0 == 0 and reports
                // success.
                if (cont == dtActPerfil.Rows.Count)
                    return "Actuaciones Autorizadas a perfil Cargadas En SIM Producción";
                else
                    return "Error Copiando el registro en la Base de Datos Consulte al Administrador";
            }
            else
                return "No se Cargo Ningun tipo de Actuación al perfil";
        }

        /// <summary>
        /// Propósito: Valida que si el un perfil a copiar existe para no copiarlo
        /// Entradas: Perfil
        /// Salida: true or false
        /// Requerimiento Original: REQ.DA.593
        /// Fecha: 4 de Mayo de 2011
        /// </summary>
        /// <param name="Perfil"></param>
        /// <returns></returns>
        public static bool ValidaExistePerPerfil(string Perfil)
        {

            // Any row with this code counts as existing, whatever its id.
            string query = "Select * from ProPerfilProfesional where codigoPerfilProfesional = @codigoPerfilProfesional";

            List<SqlParameter> parametros = new List<SqlParameter>();
            parametros.Add(new SqlParameter("@codigoPerfilProfesional", Perfil));

            DataTable dt = CALMEVIAAccesoDatos.EjecutarConsulta(query, parametros);

            if (dt.Rows.Count > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Propósito: Saca el idAcpTipoActuacion de Sim de pruebas a partir del codigoTipoActuacion, que es igual para todos
        /// Entradas: codigoTipoActuacion
        /// Salida: resultado, número extraído de base de datos
        /// Requerimiento Original: REQ.DA.593
        /// Fecha: 4 de Mayo de 2011
        /// </summary>
        /// <param name="codigoAct"></param>
        /// <returns></returns>
        public static long BuscarActuación(string codigoAct)
        {
            string sql;
            long resultado = 0;
            sql = "SELECT     idAcpTipoActuacion, codigoTipoActuacion, nombreTipoActuacion FROM  AcpTipoActuacion " +
                "WHERE     (codigoTipoActuacion = @codigoTipoActuacion)";

            List<SqlParameter> parametros = new List<SqlParameter>();
            parametros.Add(new SqlParameter("@codigoTipoActuacion", codigoAct));

            DataTable dtBuscarAct = CALMEVIAAccesoDatos.EjecutarConsulta(sql, parametros);

            if (dtBuscarAct.Rows.Count > 0)
            {
                // If several rows share the code, only the first row's id is used.
                resultado = Convert.ToInt64(dtBuscarAct.Rows[0][0].ToString());
                return resultado;
            }
            else
                throw new Exception("Actuación " + codigoAct + " No Existe en SIM Producción Por lo que no se cargara el perfil");
        }

        /// <summary>
        /// Propósito: Borra de sim de producción los perfiles cuyo id son el mismo del perfil de sim de prueba
        /// Entradas: idProPerfilProfesional
        /// Salida: ninguna
        /// Requerimiento Original: REQ.DA.593
        /// Fecha: 4 de Mayo de 2011
        /// </summary>
        /// <param name="idProPerfilProfesional"></param>
        public static void BorraPerfil(long idProPerfilProfesional)
        {

            // Authorized actuations are deleted before the profile row they reference through
            // idProPerfilProfesional. Neither affected-row count is checked, so an unknown id
            // passes silently.
            string query = "DELETE FROM ProTipoActuacionAutorizada FROM         ProPerfilProfesional INNER JOIN " +
                                  " ProTipoActuacionAutorizada ON ProPerfilProfesional.idProPerfilProfesional = ProTipoActuacionAutorizada.idProPerfilProfesional " +
                            " WHERE     (ProPerfilProfesional.idProPerfilProfesional = @idProPerfilProfesional)";

            List<SqlParameter> parametros = new List<SqlParameter>();
            parametros.Add(new SqlParameter("@idProPerfilProfesional", idProPerfilProfesional));

            CALMEVIAAccesoDatos.EjecutarSentencia(query, parametros);


            query = "DELETE  FROM    ProPerfilProfesional  WHERE(idProPerfilProfesional = @idProPerfilProfesional)";

            List<SqlParameter> parametrosA = new List<SqlParameter>();
            parametrosA.Add(new SqlParameter("@idProPerfilProfesional", idProPerfilProfesional));

            CALMEVIAAccesoDatos.EjecutarSentencia(query, parametrosA);
        }
        
    }
}
