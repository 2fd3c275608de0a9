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
        private static List<SqlParameter> Parametros(params object[] pares)
        {
            List<SqlParameter> lista = new List<SqlParameter>();
            for (int i = 0; i < pares.Length; i += 2) lista.Add(new SqlParameter((string)pares[i], pares[i + 1]));
            return lista;
        }

        /// <summary>A user of the SIM (signs in with codigo + password), without menu entries.</summary>
        public static void Usuario(string codigo, string password, int sucursal)
        {
            CALMEVIAAccesoDatos.EjecutarSentencia("DELETE FROM GenUsuario WHERE codigoUsuario = @codigo", Parametros("@codigo", codigo));
            CALMEVIAAccesoDatosAdminSIM.EjecutarSentencia("DELETE FROM PermisosMenu WHERE CodigoUsuario = @codigo", Parametros("@codigo", codigo));
            CALMEVIAAccesoDatos.EjecutarSentencia(
                "INSERT INTO GenUsuario (idGenUsuario, codigoUsuario, nombresUsuario, clave, ARB_SUCU, idGenPerfil) " +
                "SELECT COALESCE(MAX(idGenUsuario), 0) + 1, @codigo, 'Usuario ' + @codigo, @clave, @sucursal, 1 FROM GenUsuario",
                Parametros("@codigo", codigo, "@clave", CALMEVIAUtilidades.CalcularHashSHA1(codigo + password), "@sucursal", sucursal));
        }

        /// <summary>Gives the user a menu entry with a role (0: none).</summary>
        public static void Permiso(string codigo, long idMenu, long idRol)
        {
            CALMEVIAAccesoDatosAdminSIM.EjecutarSentencia("INSERT INTO PermisosMenu (CodigoUsuario, idMenu, idRol) VALUES (@codigo, @menu, @rol)",
                Parametros("@codigo", codigo, "@menu", idMenu, "@rol", idRol == 0 ? (object)System.DBNull.Value : idRol));
        }
    }
}
