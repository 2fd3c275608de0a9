/*
 * Authenticates users against GenUsuario and answers permission questions, each through a
 * parameterized SQL command passed to one of two data-access classes. The login and program checks
 * go to CALMEVIAAccesoDatos, while the PermisosMenu reads and writes and the Permisos_Usuario
 * procedure go to CALMEVIAAccesoDatosAdminSIM. ValidarIngreso returns a CALMEVIAUsuario whose
 * Perfil holds the profile id, the kind of value ValidarPermisosPrograma takes. The class keeps no
 * state, and every method builds its own query and parameter list on each call.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
namespace JalmeRen
{
    public class CALMEVIASeguridad
    {
        /// <summary>
        /// Finds the active user (estado 'A') by code, then compares the row's stored clave with a
        /// hash of the user name and password joined together; for user "ana" and password "x1",
        /// the hashed text is "anax1". A wrong password and an unknown or inactive user both throw,
        /// with different messages, so whenever the method returns, the user object has been built.
        /// </summary>
        public static CALMEVIAUsuario ValidarIngreso(string NombreUsuario, string Password)
        {
            string Consulta = " SELECT     GenUsuario.idGenUsuario, GenUsuario.codigoUsuario, GenUsuario.nombresUsuario, GenUsuario.clave, GN_ARBOL.ARB_NOMB AS CentroZonal, GN_ARBOL.ARB_NO01 AS Regional, GenUsuario.idGenPerfil AS Perfil, GenPerfil.codigoPerfil, GenPerfil.nombrePerfil, GN_ARBOL.ARB_CONT FROM GenUsuario INNER JOIN GN_ARBOL ON GenUsuario.EMP_CODI = GN_ARBOL.EMP_CODI AND GenUsuario.ARB_SUCU = GN_ARBOL.ARB_CONT INNER JOIN GenPerfil ON GenUsuario.idGenPerfil = GenPerfil.idGenPerfil WHERE (GenUsuario.codigoUsuario = @NombreUsuario) AND (GenUsuario.estado = 'A')   ";
           
            string passCifrado = CALMEVIAUtilidades.CalcularHashMD5(NombreUsuario + Password);
            CALMEVIAUsuario usu = null;
           
            List<SqlParameter> Parametros = new List<SqlParameter>();
            Parametros.Add(new SqlParameter("@NombreUsuario", NombreUsuario));
           
            DataTable ResultadoVUsuario = CALMEVIAAccesoDatos.EjecutarConsulta(Consulta, Parametros);
            // Only row 0 is compared, and CALMEVIAUsuario also maps only row 0, so any extra rows
            // for the same code are ignored.
            if (ResultadoVUsuario.Rows.Count >= 1)
            {
                string passDb = ResultadoVUsuario.Rows[0]["clave"].ToString();
                if (passCifrado != passDb)
                {
                    throw new Exception("Usuario y/o contraseña no válidos. Por favor intente nuevamente.");
                }
                else if (passCifrado == passDb)
                {
                    usu = new CALMEVIAUsuario(ResultadoVUsuario);
                }
            }
            else
                throw new Exception("Error al verificar usuario y contraseña, por favor comuniquese con el administrador del sistema ");
            return usu;
        }

        /// <summary>
        /// Returns true when VGenPermiso has at least one row that pairs the profile with the
        /// program code.
        /// </summary>
        public static bool ValidarPermisosPrograma(long idGenPerfil, string codigoPrograma)
        {
            string Consulta = "SELECT     idGenPermiso, idGenPrograma, codigoPrograma, nombrePrograma, idGenPerfil, codigoPerfil, nombrePerfil, esModificado FROM VGenPermiso WHERE     (idGenPerfil = @idGenPerfil)and (codigoPrograma=@codigoPrograma)";
            List<SqlParameter> Parametros = new List<SqlParameter>();
            Parametros.Add(new SqlParameter("@idGenPerfil", idGenPerfil));
            // A null code is sent as DBNull; an equality test against NULL matches no row, so the
            // result is false.
            Parametros.Add(new SqlParameter("@codigoPrograma", (object)codigoPrograma ?? DBNull.Value));
            DataTable ResultadoVGenPermiso = CALMEVIAAccesoDatos.EjecutarConsulta(Consulta, Parametros);
            if (ResultadoVGenPermiso.Rows.Count >= 1)
                return true;
            else
                return false;

        }
        /// <summary>
        /// Runs the Permisos_Usuario procedure for one user code and returns its table unchanged;
        /// the level variant below also passes a parent node id.
        /// </summary>
        public static DataTable Consultar_Permisos_Menu(string usuario)
        {
           
           
            string Consulta = "EXEC\t [dbo].[Permisos_Usuario]\t@CodigoUsuario = @CodigoUsuario";
            List<SqlParameter> Parametros = new List<SqlParameter>();
            Parametros.Add(new SqlParameter("@Codigousuario", usuario));
          
            DataTable resultado = CALMEVIAAccesoDatosAdminSIM.EjecutarConsulta(Consulta, Parametros);
            return resultado;

        }

            public static DataTable Consultar_Permisos_Menu_Nivel(string usuario, long nodopadre)
            {
                DataTable resultado;

                string Consulta = "EXEC\t [dbo].[Permisos_Usuario]\t@CodigoUsuario = @CodigoUsuario , @nodopadre = @nodopadre ";
                List<SqlParameter> Parametros = new List<SqlParameter>();
                Parametros.Add(new SqlParameter("@Codigousuario", usuario));
                Parametros.Add(new SqlParameter("@nodopadre", nodopadre));

                resultado = CALMEVIAAccesoDatosAdminSIM.EjecutarConsulta(Consulta, Parametros);

                return resultado;
            }

        /// <summary>
        /// Inserts one PermisosMenu row for the user and role, taking only the "idmenu" column from
        /// the given row, so the row must carry that column. Returns whatever EjecutarSentencia
        /// reports.
        /// </summary>
        public static int Agregarpermiso (DataRow Permisos , string usuario, long idRol)
        {
            string Consulta = "INSERT INTO PermisosMenu (CodigoUsuario, idMenu, idRol)" +
                              "VALUES   (@CodigoUsuario,@idMenu,@idRol )" ;
            List<SqlParameter> Parametros = new List<SqlParameter>();
            Parametros.Add(new SqlParameter("@CodigoUsuario", usuario));
            Parametros.Add(new SqlParameter("@idMenu", Permisos["idmenu"]));
            Parametros.Add(new SqlParameter("@idRol", idRol));
            int resultado = CALMEVIAAccesoDatosAdminSIM.EjecutarSentencia(Consulta, Parametros);
            return resultado;


        }

        /// <summary>
        /// Permisos is the idPerfilesPermitidos key of the PermisosMenu row to delete, not a menu
        /// id.
        /// </summary>
        public static int  Eliminarpermiso(long Permisos)
        {
            string Consulta = "DELETE FROM PermisosMenu WHERE  (idPerfilesPermitidos = @idPerfilesPermitidos)";
            List<SqlParameter> Parametros = new List<SqlParameter>();
            Parametros.Add(new SqlParameter("@idPerfilesPermitidos", Permisos));
                int resultado = CALMEVIAAccesoDatosAdminSIM.EjecutarSentencia(Consulta, Parametros);
                return resultado;

        }

        /// <summary>
        /// Changes only the role of the rows with that key; their user and menu stay the same.
        /// </summary>
        public static int Actualizapermiso(long idPerfilesPermitidos, long IdRol)
        {
            string Consulta =  "UPDATE PermisosMenu Set idRol = @idRol " +
                               " where (idPerfilesPermitidos = @idPerfilesPermitidos )";
            List<SqlParameter> Parametros = new List<SqlParameter>();
            Parametros.Add(new SqlParameter("@idRol", IdRol));
            Parametros.Add(new SqlParameter("@idPerfilesPermitidos", idPerfilesPermitidos));
            int resultado = CALMEVIAAccesoDatosAdminSIM.EjecutarSentencia(Consulta, Parametros);
            return resultado;
        }

        /// <summary>
        /// Reads the user's role for one menu into perfil, taking the first column of the first
        /// row. If no row matches, perfil keeps its old value. Any exception, including one from a
        /// null usu or IdMenu, is caught and written to error instead of being thrown, so callers
        /// must check both ref values. IdMenu is only read.
        /// </summary>
        public static void busca_perfil(string usu, ref string perfil, ref string error, ref string IdMenu)
        {

            try
            {
                DataTable datos;

                // The table is named with its database and schema, unlike the other PermisosMenu
                // statements.
                string Consulta = "SELECT IdRol  FROM [AdminSIM].[dbo].[PermisosMenu] where CodigoUsuario = @Usuario and IdMenu = @IdMenu";


                List<SqlParameter> Parametros = new List<SqlParameter>();
                Parametros.Add(new SqlParameter("@Usuario", usu.ToString()));
                Parametros.Add(new SqlParameter("@IdMenu", IdMenu.ToString()));

                datos = CALMEVIAAccesoDatosAdminSIM.EjecutarConsulta(Consulta, Parametros);

                if (datos.Rows.Count > 0)
                {
                    perfil = datos.Rows[0][0].ToString();

                }
            }
            catch (Exception ex)
            {
                error = " ocurrio un error en la validacion  del perfil " + ex.ToString();

            }

        }

    }
}
