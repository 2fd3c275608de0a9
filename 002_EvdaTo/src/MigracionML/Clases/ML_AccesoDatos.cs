/*
 * Runs a SQL query with optional parameters against the PreMigracionPGEConnectionString connection
 * and returns all rows in one DataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.Odbc;
using Microsoft.SqlServer.Server;

namespace MigracionML.Clases
{
    public class ML_AccesoDatos
    {
        /// <summary>
        /// parametros may be null. Failures are rethrown with a formatted message and the original
        /// exception as the inner exception.
        /// </summary>
        public static DataTable EjecutarConsulta(string query, List<System.Data.SqlClient.SqlParameter> parametros)
        {
            SqlConnection conexion = new SqlConnection(ConfigurationManager.ConnectionStrings["PreMigracionPGEConnectionString"].ConnectionString);
            DataTable resultado = new DataTable();
            try
            {
                SqlCommand comando = new SqlCommand(query, conexion);
                if (parametros != null)
                {
                    foreach (SqlParameter parametro in parametros)
                    {
                        comando.Parameters.Add(parametro);
                    }
                }
                SqlDataAdapter adapter = new SqlDataAdapter(comando);
                // Fill opens the closed connection itself and closes it when done.
                adapter.Fill(resultado);
            }
            catch (Exception Ex)
            {
                throw new Exception("Error ejecutando la consulta: " + JalmeRen.CALMEVIAUtilidades.DarFormatoMensajeError(Ex.Message), Ex);
            }
            finally
            {
                // Disposed on both success and failure.
                conexion.Dispose();
            }
            return resultado;
        }
    }
}
