using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace JalmeRen
{
    /// <summary>
    /// Static helpers that list, copy and delete profiles (GenPerfil) and their permissions
    /// (GenPermiso). The listing queries go through CALMEVIAAccesoDatosLocal. Existence checks, id
    /// assignment, lookups and writes go through CALMEVIAAccesoDatos, so a copy reads from one
    /// source and writes into the other.
    /// </summary>
    public class CALMEVIAOperacionesPerfilUsuario
    {
        
        
        /// <summary>
        /// Metodo que retorna una lista de Perfiles de Usuario
        /// </summary>
        /// <returns>DataTable con los perfiles de usuario</returns>
        public static DataTable ConsultarperfilesUsuario()
        {
          DataTable dtPerfilUsuario;         

          //Cadena de consulta
          string consulta = "SELECT    idGenPerfil, nombrePerfil FROM GenPerfil";           

          // There is no filter and no null-on-empty conversion here, unlike the single-profile
          // queries.
          dtPerfilUsuario = CALMEVIAAccesoDatosLocal.EjecutarConsulta(consulta, null);          

          return dtPerfilUsuario;
        }


        /// <summary>
        /// Metodo que consultar los datos del perfilde un usuario
        /// </summary>
        /// <param name="Perfil"></param>
        /// <returns>DataTable con Datos de Perfil de Usuario</returns>
        public static DataTable ConsultaPerfilUsuario(long Perfil)
        {

            //Cadena de consulta
            string consulta = "SELECT * FROM GenPerfil where idGenPerfil = @idGenPerfil";

            //parametros de la consulta
            List<SqlParameter> parPerfilUsuario = new List<SqlParameter>();
            parPerfilUsuario.Add(new SqlParameter("@idGenPerfil", Perfil));

            //DataTable con la consulta del perfil
            DataTable dtPerfil = CALMEVIAAccesoDatosLocal.EjecutarConsulta(consulta, parPerfilUsuario);

            // No match returns null rather than an empty table, so callers must check for null.
            if (dtPerfil.Rows.Count > 0)
                return dtPerfil;

            return null;
        }


        /// <summary>
        /// Metodo que consulta los permisos de un perfil de usuario
        /// </summary>
        /// <param name="Perfil"></param>
        /// <returns>DataTable con los permisos del Perfil de Usuario</returns>
        public static DataTable ConsultapermisosPerfil(long Perfil)
        {

            //Cadena de consulta
            string consulta = "select GenPerfil.idGenPerfil, GenPerfil.nombrePerfil, GenPermiso.fechaAuditoria, GenPermiso.usuarioAuditoria, GenPrograma.nombrePrograma, " +
                           "GenPrograma.descripcion, GenPrograma.tipoPrograma, GenPrograma.opcionDefecto, GenPrograma.generaLog, GenPermiso.permiteInsertar, GenPermiso.permiteModificar, " +
                           "GenPermiso.permiteConsultar, GenPermiso.permiteEliminar FROM  GenPerfil INNER JOIN GenPermiso ON GenPerfil.idGenPerfil = GenPermiso.idGenPerfil INNER JOIN " +
                           " GenPrograma ON GenPermiso.idGenPrograma = GenPrograma.idGenPrograma WHERE     (GenPerfil.idGenPerfil = @idGenPerfil)";

            //parametros de la consulta
            List<SqlParameter> parPerfilUsuario = new List<SqlParameter>();
            parPerfilUsuario.Add(new SqlParameter("@idGenPerfil", Perfil));

            //DataTable con la consulta de los permisos
            DataTable dtPermisos = CALMEVIAAccesoDatosLocal.EjecutarConsulta(consulta, parPerfilUsuario);

            // Because of the inner joins, a profile that exists but has no permission rows also
            // yields null.
            if (dtPermisos.Rows.Count > 0)
                return dtPermisos;

            return null;
        }


        /// <summary>
        /// drPerfil must carry codigoPerfil, usuarioAuditoria, nombrePerfil, tipoPerfil and
        /// descripcion. Its own id is ignored, and a new idGenPerfil is assigned in the target.
        /// Returns that id, returns -1 when the insert does not affect exactly one row, and throws
        /// when codigoPerfil already exists.
        /// </summary>
        public static long CopiarPerfilUsuario(DataRow drPerfil)
        {
            // Duplicates are detected by codigoPerfil, not by id, because ids differ between the
            // two databases.
            if (!ValidaExistePerPerfilUsuario(drPerfil["codigoPerfil"].ToString()))
            {
                //Consulta de Inserccion
                string insert;
                long idGenPerfil = Asignaid("idGenPerfil", "GenPerfil");
             
                //Operación del Insert
                insert = "INSERT INTO GenPerfil (fechaAuditoria, usuarioAuditoria, tipoAuditoria, idGenPerfil, codigoPerfil, nombrePerfil, tipoPerfil, descripcion)  VALUES    (GetDate(), @usuarioAuditoria, @tipoAuditoria, @idGenPerfil, @codigoPerfil, @nombrePerfil, @tipoPerfil, @descripcion)";


                //declara objeto parametros del insert
                List<SqlParameter> parPerfil = new List<SqlParameter>();
                parPerfil.Add(new SqlParameter("@usuarioAuditoria", drPerfil["usuarioAuditoria"].ToString()));
                // Every row copied by this class is written with tipoAuditoria "C".
                parPerfil.Add(new SqlParameter("@tipoAuditoria", "C"  ));
                parPerfil.Add(new SqlParameter("@idGenPerfil", idGenPerfil));
                parPerfil.Add(new SqlParameter("@codigoPerfil", drPerfil["codigoPerfil"].ToString()));
                parPerfil.Add(new SqlParameter("@nombrePerfil", drPerfil["nombrePerfil"].ToString()));
                parPerfil.Add(new SqlParameter("@tipoPerfil", drPerfil["tipoPerfil"].ToString()));
                parPerfil.Add(new SqlParameter("@descripcion", drPerfil["descripcion"].ToString()));

                //llama el metodo de escritura
                long registrosAfectados = CALMEVIAAccesoDatos.EjecutarSentencia(insert, parPerfil);

                // Only exactly one affected row counts as success. The -1 returned otherwise makes
                // CopiarPermisosUsuario load nothing, because it requires an id above 0.
                if (registrosAfectados == 1)
                    return idGenPerfil;

                return -1;
            }
            throw new Exception("Perfil Usuario ya existe en Producción");
        }

        /// <summary>
        /// Metodo que Determina el siguiente consecutivo
        /// </summary>
        /// <param name="Campo"></param>
        /// <param name="tabla"></param>
        /// <returns>El siguiente consecutivo</returns>
        public static long Asignaid(string Campo, string tabla)
        {
            // Returns one past the highest value of Campo in tabla. For example, a max of 41 gives
            // 42, and an empty table gives 1.
            long iId;
            string consulta;

            // Column and table names cannot be sent as SqlParameters, so they are concatenated
            // into the query. The patterns limit Campo to word characters and tabla to word
            // characters and dots, which allows names like dbo.GenPerfil. A null name becomes an
            // empty string and fails the match, because + needs at least one character.
            if (!Regex.IsMatch(Campo ?? "", @"^\w+$") || !Regex.IsMatch(tabla ?? "", @"^[\w.]+$"))
                throw new ArgumentException("Nombre de campo o tabla no valido");

            consulta = "Select max (" + Campo + ") from " + tabla;

            // MAX over an empty table still returns one row holding NULL, so Rows[0] exists.
            // DBNull is mapped to 0, so the first id handed out is 1.
            object max = CALMEVIAAccesoDatos.EjecutarConsulta(consulta, null).Rows[0][0];
            iId = max == DBNull.Value ? 0 : Convert.ToInt64(max);

            // A negative maximum returns 0 instead of max + 1. For example, a max of -5 gives 0.
            if (iId >= 0)
                return iId + 1;


            return 0;
        }


        /// <summary>
        /// Metodo que almacena los permisos de un perfil
        /// </summary>
        /// <param name="dtPerfilUsuario"></param>
        /// <param name="idPerfilUsuario"></param>
        /// <returns>Mensaje con el resultado de la carga</returns>
        public static string CopiarPermisosUsuario( DataTable dtPerfilUsuario, long idPerfilUsuario )
        {
            // An id of 0 or less, including the -1 from CopiarPerfilUsuario, returns a message
            // without touching the database.
            if (idPerfilUsuario > 0)
            {
                ////Consulta de Inserccion
                string insert;
                long iIdPer;
                long iIdPrograma;
                int iRegistrosCargados = 0;

                // Each row gets its own Asignaid call and its own program lookup. The id is
                // re-read from GenPermiso for every row rather than incremented locally.
                foreach (DataRow drPermisoProducto in dtPerfilUsuario.Rows)
                {
                    //Operación del Insert
                    iIdPer = Asignaid("idGenPermiso", "GenPermiso");
                    // BuscarPrograma throws when the program name is not found in the target. That
                    // ends the loop, and the rows inserted in earlier iterations are not undone
                    // here.
                    iIdPrograma = BuscarPrograma(drPermisoProducto["nombrePrograma"].ToString());
                  
                    insert = "INSERT INTO GenPermiso (fechaAuditoria, usuarioAuditoria, tipoAuditoria, idGenPermiso, idGenPrograma, idGenPerfil, permiteInsertar, permiteModificar, permiteConsultar, permiteEliminar) " +
                             "VALUES  (Getdate(),@usuarioAuditoria,@tipoAuditoria,@idGenPermiso,@idGenPrograma,@idGenPerfil,@permiteInsertar,@permiteModificar,@permiteConsultar,@permiteEliminar)";

                    //declara objeto parametros del insert
                    List<SqlParameter> parPermiso = new List<SqlParameter>();
                    parPermiso.Add(new SqlParameter("@usuarioAuditoria", drPermisoProducto["usuarioAuditoria"].ToString()));
                    parPermiso.Add(new SqlParameter("@tipoAuditoria", "C"));
                    parPermiso.Add(new SqlParameter("@idGenPermiso", iIdPer));
                    parPermiso.Add(new SqlParameter("@idGenPrograma", iIdPrograma));
                    parPermiso.Add(new SqlParameter("@idGenPerfil", idPerfilUsuario ));
                    parPermiso.Add(new SqlParameter("@permiteInsertar", drPermisoProducto["permiteInsertar"].ToString()));
                    parPermiso.Add(new SqlParameter("@permiteModificar", drPermisoProducto["permiteModificar"].ToString()));
                    parPermiso.Add(new SqlParameter("@permiteConsultar", drPermisoProducto["permiteConsultar"].ToString()));
                    parPermiso.Add(new SqlParameter("@permiteEliminar", drPermisoProducto["permiteEliminar"].ToString()));

                    //llama el metodo de escritura
                     iRegistrosCargados = iRegistrosCargados + Convert.ToInt32(CALMEVIAAccesoDatos.EjecutarSentencia(insert, parPermiso));
                }

                // Success requires every row to add exactly one record. An empty table with a
                // valid id gives 0 == 0 and reports success.
                if (iRegistrosCargados == dtPerfilUsuario.Rows.Count)
                    return "programas Autorizados a perfil Cargadas En SIM Producción";

                return "Error Copiando el registro en la Base de Datos Consulte al Administrador";
            }

            return "No se Cargo Ningun programa al perfil";
        }


        /// <summary>
        /// Metodo que retorna existe perfil de Usuario
        /// </summary>
        /// <param name="Perfil"></param>
        /// <returns>true si el perfil existe</returns>
        public static bool ValidaExistePerPerfilUsuario(string Perfil)
        {
            //Cadena de consulta
            string consulta = "SELECT  * FROM GenPerfil WHERE (codigoPerfil = @codigoPerfil)";

            //parametros de la consulta
            List<SqlParameter> parPerfil = new List<SqlParameter>();
            parPerfil.Add(new SqlParameter("@codigoPerfil", Perfil));

            //DataTable con la consulta del perfil
            DataTable dtPerfil = CALMEVIAAccesoDatos.EjecutarConsulta(consulta, parPerfil);

            // Any number of matching rows counts as existing.
            if (dtPerfil.Rows.Count > 0)
                return true;

            return false;
        }


        /// <summary>
        /// Metodo que determina si existe o no el programa
        /// </summary>
        /// <param name="nombrePrograma"></param>
        /// <returns>Identificador del programa</returns>
        public static long BuscarPrograma(string nombrePrograma)
        {
            //Cadena de consulta
            string consulta;
            long idGenPrograma = 0;

            consulta = "SELECT     idGenPrograma, nombrePrograma  FROM     GenPrograma  WHERE     (nombrePrograma = @nombrePrograma)";

            //parametros de la consulta
            List<SqlParameter> parPerfil = new List<SqlParameter>();
            parPerfil.Add(new SqlParameter("@nombrePrograma", nombrePrograma));

            //DataTable con la consulta del programa
            DataTable dtPrograma = CALMEVIAAccesoDatos.EjecutarConsulta(consulta, parPerfil);
            
            // If the same program name appears more than once, the first row's id is used.
            if (dtPrograma.Rows.Count > 0)
            {
                idGenPrograma = Convert.ToInt64(dtPrograma.Rows[0][0].ToString());
                return idGenPrograma;
            }

            // A missing program throws instead of returning the initial 0.
            throw new Exception("Programa " + nombrePrograma + " No Existe en SIM Producción Por lo que no se cargara el perfil");
        }


        /// <summary>
        /// Metodo que borra un perfil de usuario
        /// </summary>
        /// <param name="idGenPerfil"></param>
        public static void BorraPerfilUsuario(long idGenPerfil)
        {
            //Operación de borrado
            string sentencia;
            // Permissions are deleted before the profile so that no GenPermiso row is left
            // pointing at a removed profile. The two deletes are separate calls, so if the second
            // one fails, the permissions are already gone.
            sentencia = "DELETE FROM GenPermiso WHERE     (idGenPerfil = @idGenPerfil)";

            //declara objeto parametros del borrado
            List<SqlParameter> parPerfil = new List<SqlParameter>();
            parPerfil.Add(new SqlParameter("@idGenPerfil", idGenPerfil));

            //llama el metodo de escritura
            CALMEVIAAccesoDatos.EjecutarSentencia(sentencia, parPerfil);

            //Operación de borrado
            sentencia = "DELETE FROM GenPerfil WHERE     (idGenPerfil = @idGenPerfil)";

            //declara objeto parametros del borrado
            List<SqlParameter> parPerfil2 = new List<SqlParameter>();
            // A new list is built because a SqlParameter that belongs to one command's collection
            // cannot be added to another.
            parPerfil2.Add(new SqlParameter("@idGenPerfil", idGenPerfil));

            //llama el metodo de escritura
            CALMEVIAAccesoDatos.EjecutarSentencia(sentencia, parPerfil2);
        }
 

    }
}
