using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace JalmeRen
{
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
          string procormat = "SELECT    idGenPerfil, nombrePerfil FROM GenPerfil";           

          dtPerfilUsuario = CALMEVIAAccesoDatosLocal.EjecutarConsulta(procormat, null);          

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
            string insert = "SELECT * FROM GenPerfil where idGenPerfil = @idGenPerfil";

            //parametros de la consulta
            List<SqlParameter> parPerfilUsuario = new List<SqlParameter>();
            parPerfilUsuario.Add(new SqlParameter("@idGenPerfil", Perfil));

            //DataTable con la consulta del perfil
            DataTable drPerfil = CALMEVIAAccesoDatosLocal.EjecutarConsulta(insert, parPerfilUsuario);

            if (drPerfil.Rows.Count > 0)
                return drPerfil;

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
            string insert = "select GenPerfil.idGenPerfil, GenPerfil.nombrePerfil, GenPermiso.fechaAuditoria, GenPermiso.usuarioAuditoria, GenPrograma.nombrePrograma, " +
                           "GenPrograma.descripcion, GenPrograma.tipoPrograma, GenPrograma.opcionDefecto, GenPrograma.generaLog, GenPermiso.permiteInsertar, GenPermiso.permiteModificar, " +
                           "GenPermiso.permiteConsultar, GenPermiso.permiteEliminar FROM  GenPerfil INNER JOIN GenPermiso ON GenPerfil.idGenPerfil = GenPermiso.idGenPerfil INNER JOIN " +
                           " GenPrograma ON GenPermiso.idGenPrograma = GenPrograma.idGenPrograma WHERE     (GenPerfil.idGenPerfil = @idGenPerfil)";

            //parametros de la consulta
            List<SqlParameter> parPerfilUsuario = new List<SqlParameter>();
            parPerfilUsuario.Add(new SqlParameter("@idGenPerfil", Perfil));

            //DataTable con la consulta de los permisos
            DataTable drPerfil = CALMEVIAAccesoDatosLocal.EjecutarConsulta(insert, parPerfilUsuario);

            if (drPerfil.Rows.Count > 0)
                return drPerfil;

            return null;
        }


        public static long CopiarPerfilUsuario(DataRow drPerfil)
        {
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
                parPerfil.Add(new SqlParameter("@tipoAuditoria", "C"  ));
                parPerfil.Add(new SqlParameter("@idGenPerfil", idGenPerfil));
                parPerfil.Add(new SqlParameter("@codigoPerfil", drPerfil["codigoPerfil"].ToString()));
                parPerfil.Add(new SqlParameter("@nombrePerfil", drPerfil["nombrePerfil"].ToString()));
                parPerfil.Add(new SqlParameter("@tipoPerfil", drPerfil["tipoPerfil"].ToString()));
                parPerfil.Add(new SqlParameter("@descripcion", drPerfil["descripcion"].ToString()));

                //llama el metodo de escritura
                long Existe = CALMEVIAAccesoDatos.EjecutarSentencia(insert, parPerfil);

                if (Existe == 1)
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
            long iId;
            string procNum;

            if (!Regex.IsMatch(Campo ?? "", @"^\w+$") || !Regex.IsMatch(tabla ?? "", @"^[\w.]+$"))
                throw new ArgumentException("Nombre de campo o tabla no valido");

            procNum = "Select max (" + Campo + ") from " + tabla;

            object max = CALMEVIAAccesoDatos.EjecutarConsulta(procNum, null).Rows[0][0];
            iId = max == DBNull.Value ? 0 : Convert.ToInt64(max);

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
            if (idPerfilUsuario > 0)
            {
                ////Consulta de Inserccion
                string insert;
                long iIdPer;
                long iIdPrograma;
                int iRegistrosCargados = 0;

                foreach (DataRow drPermisoProducto in dtPerfilUsuario.Rows)
                {
                    //Operación del Insert
                    iIdPer = Asignaid("idGenPermiso", "GenPermiso");
                    iIdPrograma = BuscarPrograma(drPermisoProducto["nombrePrograma"].ToString());
                  
                    insert = "INSERT INTO GenPermiso (fechaAuditoria, usuarioAuditoria, tipoAuditoria, idGenPermiso, idGenPrograma, idGenPerfil, permiteInsertar, permiteModificar, permiteConsultar, permiteEliminar) " +
                             "VALUES  (Getdate(),@usuarioAuditoria,@tipoAuditoria,@idGenPermiso,@idGenPrograma,@idGenPerfil,@permiteInsertar,@permiteModificar,@permiteConsultar,@permiteEliminar)";

                    //declara objeto parametros del insert
                    List<SqlParameter> parPerEstadisticas = new List<SqlParameter>();
                    parPerEstadisticas.Add(new SqlParameter("@usuarioAuditoria", drPermisoProducto["usuarioAuditoria"].ToString()));
                    parPerEstadisticas.Add(new SqlParameter("@tipoAuditoria", "C"));
                    parPerEstadisticas.Add(new SqlParameter("@idGenPermiso", iIdPer));
                    parPerEstadisticas.Add(new SqlParameter("@idGenPrograma", iIdPrograma));
                    parPerEstadisticas.Add(new SqlParameter("@idGenPerfil", idPerfilUsuario ));
                    parPerEstadisticas.Add(new SqlParameter("@permiteInsertar", drPermisoProducto["permiteInsertar"].ToString()));
                    parPerEstadisticas.Add(new SqlParameter("@permiteModificar", drPermisoProducto["permiteModificar"].ToString()));
                    parPerEstadisticas.Add(new SqlParameter("@permiteConsultar", drPermisoProducto["permiteConsultar"].ToString()));
                    parPerEstadisticas.Add(new SqlParameter("@permiteEliminar", drPermisoProducto["permiteEliminar"].ToString()));

                    //llama el metodo de escritura
                     iRegistrosCargados = iRegistrosCargados + Convert.ToInt32(CALMEVIAAccesoDatos.EjecutarSentencia(insert, parPerEstadisticas));
                }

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
            string insert = "SELECT  * FROM GenPerfil WHERE (codigoPerfil = @codigoPerfil)";

            //parametros de la consulta
            List<SqlParameter> parPerfil = new List<SqlParameter>();
            parPerfil.Add(new SqlParameter("@codigoPerfil", Perfil));

            //DataTable con la consulta del perfil
            DataTable dtPerfil = CALMEVIAAccesoDatos.EjecutarConsulta(insert, parPerfil);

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
            string insert;
            long php = 0;

            insert = "SELECT     idGenPrograma, nombrePrograma  FROM     GenPrograma  WHERE     (nombrePrograma = @nombrePrograma)";

            //parametros de la consulta
            List<SqlParameter> parPerfil = new List<SqlParameter>();
            parPerfil.Add(new SqlParameter("@nombrePrograma", nombrePrograma));

            //DataTable con la consulta del programa
            DataTable dtPrograma = CALMEVIAAccesoDatos.EjecutarConsulta(insert, parPerfil);
            
            if (dtPrograma.Rows.Count > 0)
            {
                php = Convert.ToInt64(dtPrograma.Rows[0][0].ToString());
                return php;
            }

            throw new Exception("Programa " + nombrePrograma + " No Existe en SIM Producción Por lo que no se cargara el perfil");
        }


        /// <summary>
        /// Metodo que borra un perfil de usuario
        /// </summary>
        /// <param name="idGenPerfil"></param>
        public static void BorraPerfilUsuario(long idGenPerfil)
        {
            //Operación de borrado
            string insert;
            insert = "DELETE FROM GenPermiso WHERE     (idGenPerfil = @idGenPerfil)";

            //declara objeto parametros del borrado
            List<SqlParameter> parDatosCaso = new List<SqlParameter>();
            parDatosCaso.Add(new SqlParameter("@idGenPerfil", idGenPerfil));

            //llama el metodo de escritura
            CALMEVIAAccesoDatos.EjecutarSentencia(insert, parDatosCaso);

            //Operación de borrado
            insert = "DELETE FROM GenPerfil WHERE     (idGenPerfil = @idGenPerfil)";

            //declara objeto parametros del borrado
            List<SqlParameter> parDatosCaso2 = new List<SqlParameter>();
            parDatosCaso2.Add(new SqlParameter("@idGenPerfil", idGenPerfil));

            //llama el metodo de escritura
            CALMEVIAAccesoDatos.EjecutarSentencia(insert, parDatosCaso2);
        }
 

    }
}
