/*
 * Runs SQL against the database named by the ConexionDirectorioBenDup connection string, in two
 * modes. One-shot calls each create, use and dispose their own connection. Block calls share a
 * thread-static connection and transaction between IniciarEjecucionBloque and
 * TerminarEjecucionBloque. Failures are rethrown as an Exception with a prefixed message passed
 * through CALMEVIAUtilidades.DarFormatoMensajeError, with the original as the inner exception. The
 * stored procedure call returns a fixed 1 and hands back the value of the last parameter in the
 * list as a message string.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections.Generic;

namespace JalmeRen
{
    public class CALMEVIAAccesoDatosBenDup
    {
        /// <summary>
        /// Each thread has one connection and transaction pair, null until that thread calls
        /// IniciarEjecucionBloque. The fields are not reset to null after TerminarEjecucionBloque
        /// disposes the connection.
        /// </summary>
        [ThreadStatic]
        protected static SqlConnection _conexion;
        [ThreadStatic]
        protected static SqlTransaction _transaccion;
        /// <summary>
        /// Fill opens and closes the connection itself. When there are no rows the table comes back
        /// empty, and a null list runs the query without parameters.
        /// </summary>
        public static DataTable EjecutarConsulta(string query, List<SqlParameter> parametros)
        {
            SqlConnection conexion = new SqlConnection(ConfigurationManager.ConnectionStrings["ConexionDirectorioBenDup"].ConnectionString);

            DataTable tabla = new DataTable();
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

                SqlDataAdapter adaptador = new SqlDataAdapter(comando);
                adaptador.Fill(tabla);
            }
            catch (Exception ex)
            {
                throw new Exception("Error ejecutando la consulta: " + 
                    CALMEVIAUtilidades.DarFormatoMensajeError(ex.Message), ex);
            }
            finally
            {
                conexion.Dispose();
            }

            return tabla;
        }

        /// <summary>
        /// Runs nombreSp and returns 1 whenever it completes without an exception, whatever the
        /// number of affected rows. Afterwards the Value of the last SqlParameter in the list is
        /// copied into MesajeSalida as text, so the message parameter must come last. If that Value
        /// is null, MesajeSalida keeps what the caller passed in.
        /// </summary>
        public static int EjecutarStoredProcedure(string nombreSp, List<SqlParameter> parametros, ref string MesajeSalida)
        {
            SqlConnection conexion = new SqlConnection(ConfigurationManager.ConnectionStrings["ConexionDirectorioBenDup"].ConnectionString);
            int resultado = 0;
            // After the loop this equals parametros.Count. For example, 3 parameters give conteo
            // 3, and the message is read from index 2.
            int conteo = 0;

            try
            {
                SqlCommand comando = new SqlCommand(nombreSp, conexion);
                comando.CommandType = CommandType.StoredProcedure;
                if (parametros != null)
                {
                    foreach (SqlParameter parametro in parametros)
                    {
                        comando.Parameters.Add(parametro);
                        conteo++;
                    }
                }

                conexion.Open();
                // A value of zero removes the client-side time limit for the procedure.
                comando.CommandTimeout = 0;
                // The reader only serves to run the procedure and is never read. Closing the
                // connection on the next line also closes the reader.
                comando.ExecuteReader();
                resultado = 1;
                conexion.Close();
            }
            catch (Exception ex)
            {
                conexion.Close();
                throw new Exception("Error ejecutando el procedimiento almacenado: " + 
                    CALMEVIAUtilidades.DarFormatoMensajeError(ex.Message), ex);
            }
            finally
            {
                conexion.Dispose();
            }


            // This runs after the finally, when the connection is already disposed. The list must
            // be non-null and non-empty, because otherwise this lookup throws after the procedure
            // has run, outside the catch that formats errors.
            if (parametros[conteo - 1].Value != null)
            {
                MesajeSalida = parametros[conteo - 1].Value.ToString();
            }

            return resultado;
        }

        /// <summary>
        /// Returns the affected-row count from ExecuteNonQuery. The finally's Dispose closes the
        /// connection on success and on failure.
        /// </summary>
        public static int EjecutarSentencia(string query, List<SqlParameter> parametros)
        {
            SqlConnection conexion = new SqlConnection(ConfigurationManager.ConnectionStrings["ConexionDirectorioBenDup"].ConnectionString);
            int resultado = 0;

            try
            {
                SqlCommand comando = new SqlCommand(query, conexion);
                comando.CommandType = CommandType.Text;
                if (parametros != null)
                {
                    foreach (SqlParameter parametro in parametros)
                    {
                        comando.Parameters.Add(parametro);
                    }
                }

                conexion.Open();
                resultado = comando.ExecuteNonQuery();                
            }
            catch (Exception ex)
            {
                throw new Exception("Error ejecutando la sentencia: " + 
                    CALMEVIAUtilidades.DarFormatoMensajeError(ex.Message), ex);
            }
            finally
            {
                conexion.Dispose();
            }

            return resultado;
        }
        /// <summary>
        /// Both DBNull and an empty result give 0, since ExecuteScalar returns null for an empty
        /// result and Convert.ToInt64(null) is 0. For example, SELECT MAX(id) on an empty table
        /// returns DBNull and therefore 0.
        /// </summary>
        public static long EjecutarEscalar(string query, List<SqlParameter> parametros)
        {
            SqlConnection conexion = new SqlConnection(ConfigurationManager.ConnectionStrings["ConexionDirectorioBenDup"].ConnectionString);
            long resultado = 0;

            try
            {
                SqlCommand comando = new SqlCommand(query, conexion);
                comando.CommandType = CommandType.Text;
                if (parametros != null)
                {
                    foreach (SqlParameter parametro in parametros)
                    {
                        comando.Parameters.Add(parametro);
                    }
                }

                conexion.Open();
                object valor = comando.ExecuteScalar();
                resultado = valor == DBNull.Value ? 0 : Convert.ToInt64(valor);
            }
            catch (Exception ex)
            {
                throw new Exception("Error ejecutando la consulta: " + CALMEVIAUtilidades.DarFormatoMensajeError(ex.Message), ex);
            }
            finally
            {
                conexion.Dispose();
            }

            return resultado;
        }

        /// <summary>
        /// Float version of EjecutarEscalar: a numeric 2.5 comes back as 2.5f, and DBNull or no row
        /// gives 0.
        /// </summary>
        public static float EjecutarEscalarF(string query, List<SqlParameter> parametros)
        {
            SqlConnection conexion = new SqlConnection(ConfigurationManager.ConnectionStrings["ConexionDirectorioBenDup"].ConnectionString);
            float resultado = 0;

            try
            {
                SqlCommand comando = new SqlCommand(query, conexion);
                comando.CommandType = CommandType.Text;
                if (parametros != null)
                {
                    foreach (SqlParameter parametro in parametros)
                    {
                        comando.Parameters.Add(parametro);
                    }
                }

                conexion.Open();
                object valor = comando.ExecuteScalar();
                resultado = valor == DBNull.Value ? 0 : Convert.ToSingle(valor);
            }
            catch (Exception ex)
            {
                throw new Exception("Error ejecutando la consulta: " + CALMEVIAUtilidades.DarFormatoMensajeError(ex.Message), ex);
            }
            finally
            {
                conexion.Dispose();
            }

            return resultado;
        }


        /// <summary>
        /// Opens the shared connection and starts its transaction for this thread. Each call must
        /// be matched by one TerminarEjecucionBloque, because a repeated call replaces the fields
        /// and leaves the previous connection unreachable from this class.
        /// </summary>
        public static void IniciarEjecucionBloque()
        {
            SqlConnection conexion = new SqlConnection(ConfigurationManager.ConnectionStrings["ConexionDirectorioBenDup"].ConnectionString);
            conexion.Open();
            SqlTransaction transaccion = conexion.BeginTransaction();

            _conexion = conexion;
            _transaccion = transaccion;
        }

        /// <summary>
        /// Runs a procedure inside the open transaction with the default command timeout. It
        /// returns ExecuteNonQuery's count, or -1 when the procedure suppresses counts.
        /// </summary>
        public static int EjecutarStoredProcedureBloque(string nombreSp, List<SqlParameter> parametros)
        {
            int resultado = 0;
            try
            {
                // This check only detects a thread that never started a block, because the fields
                // stay set after the block ends.
                if (_conexion == null || _transaccion == null)
                {
                    throw new InvalidOperationException("Para la ejecución de un procedimiento en bloque se requiere que se haya iniciado previamente el bloque");
                }

                SqlCommand comando = new SqlCommand(nombreSp, _conexion, _transaccion);
                comando.CommandType = CommandType.StoredProcedure;
                if (parametros != null)
                {
                    foreach (SqlParameter parametro in parametros)
                    {
                        comando.Parameters.Add(parametro);
                    }
                }

                resultado = comando.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Any failure ends the block: earlier statements are rolled back and the
                // connection is disposed, so the caller must start a new block. If the failure
                // came from the missing-block guard, this call throws too, and its finalization
                // error replaces the guard's message.
                TerminarEjecucionBloque(TipoFinalizacion.Rollback);
                throw new Exception("Error ejecutando el procedimiento almacenado en bloque: " + 
                    CALMEVIAUtilidades.DarFormatoMensajeError(ex.Message), ex);
            }
            return resultado;
        }

        /// <summary>
        /// Runs SQL text inside the open block, with the same guard and the same rollback on
        /// failure as the procedure variant.
        /// </summary>
        public static int EjecutarSentenciaBloque(string query, List<SqlParameter> parametros)
        {
            int resultado = 0;
            try
            {
                if (_conexion == null || _transaccion == null)
                {
                    throw new InvalidOperationException("Para la ejecución de una sentencia en bloque se requiere que se haya iniciado previamente el bloque");
                }

                SqlCommand comando = new SqlCommand(query, _conexion, _transaccion);
                comando.CommandType = CommandType.Text;
                if (parametros != null)
                {
                    foreach (SqlParameter parametro in parametros)
                    {
                        comando.Parameters.Add(parametro);
                    }
                }

                resultado = comando.ExecuteNonQuery();                
            }
            catch (Exception ex)
            {
                TerminarEjecucionBloque(TipoFinalizacion.Rollback);
                throw new Exception("Error ejecutando el procedimiento almacenado en bloque: " +
                    CALMEVIAUtilidades.DarFormatoMensajeError(ex.Message), ex);
            }

            return resultado;
        }

        /// <summary>
        /// Commits or rolls back only while the transaction still has a connection that is Open,
        /// Executing or Fetching. A transaction that has already completed reports a null
        /// Connection, so a repeated call just disposes again and returns true. Any other
        /// TipoFinalizacion value throws, but the finally still disposes the connection, which
        /// rolls back its pending transaction.
        /// </summary>
        public static bool TerminarEjecucionBloque(TipoFinalizacion tipoFinalizacion)
        {
            try
            {
                if (_conexion == null || _transaccion == null)
                {
                    throw new InvalidOperationException("Para terminar la ejecución de un bloque se requiere que se haya iniciado previamente");
                }

                if (_transaccion.Connection != null && (_transaccion.Connection.State == ConnectionState.Fetching ||
                    _transaccion.Connection.State == ConnectionState.Executing ||
                    _transaccion.Connection.State == ConnectionState.Open))
                {
                    if (tipoFinalizacion == TipoFinalizacion.Commit)
                    {
                        _transaccion.Commit();
                    }
                    else if (tipoFinalizacion == TipoFinalizacion.Rollback)
                    {
                        _transaccion.Rollback();
                    }
                    else
                    {
                        throw new InvalidOperationException("El tipo de finalización informado no es válido");
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error finalizando la ejecución en bloque: " + CALMEVIAUtilidades.DarFormatoMensajeError(ex.Message), ex);
            }
            finally
            {
                // This runs on every path and leaves the fields referencing the disposed objects.
                if (_conexion != null) _conexion.Dispose();
            }

            return true;
        }
    }
}
