using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Configuration;
using System.Data.SqlClient;

using System.Data.OleDb;
using System.Data.Sql;

namespace JalmeRen
{
    /// <summary>
    /// Static SQL helpers over the "ConexionDirectorioLineaBase" connection string. The plain
    /// methods open, use and dispose their own connection on every call. The *Bloque methods
    /// instead share one connection and transaction per thread; IniciarEjecucionBloque opens them
    /// and TerminarEjecucionBloque ends them. Every failure is rethrown as a plain Exception with a
    /// Spanish prefix, and the original exception is kept as InnerException.
    /// </summary>
    class CALMEVIAAccesoDatosLineaBase
    {
        /// <summary>
        /// ThreadStatic gives each thread its own block, so a block started on one thread cannot be
        /// seen from another. Only one block per thread can be open at a time, because
        /// IniciarEjecucionBloque overwrites both fields.
        /// </summary>
        [ThreadStatic]
        protected static SqlConnection _conexion;
        [ThreadStatic]
        protected static SqlTransaction _transaccion;

        /// <summary>
        /// Ejecuta una sentencia de consulta y devuelve el resultado en un DataTable
        /// </summary>
        /// <param name="query">Sentencia a ejecutar</param>
        /// <param name="parametros">Parametros necesarios para la ejecución de la sentencia</param>
        /// <returns>DataTable con el resultado de la consulta</returns>
        public static DataTable EjecutarConsulta(string query, List<SqlParameter> parametros)
        {
            // The connection string lookup runs before the try, so a missing configuration entry
            // fails with an unwrapped exception rather than the "Error ejecutando" one.
            SqlConnection conexion = new SqlConnection(ConfigurationManager.ConnectionStrings["ConexionDirectorioLineaBase"].ConnectionString);
            DataTable resultado = new DataTable();

            try
            {
                // Establece un objeto de tipo SqlCommand con información y parámetros necesarios
                // para la ejecución de la sentencia.
                SqlCommand comando = new SqlCommand(query, conexion);
                // Zero disables the command timeout, so a long query waits with no limit.
                comando.CommandTimeout = 0;

                if (parametros != null)
                {
                    foreach (SqlParameter p in parametros)
                    {
                        // A SqlParameter can belong to only one command's collection, so callers
                        // must build a new list for each call. Passing a list that was already
                        // used here throws.
                        comando.Parameters.Add(p);
                    }
                }

                SqlDataAdapter da = new SqlDataAdapter(comando);
                // Fill opens the closed connection itself and closes it again, which is why this
                // method never calls Open.
                da.Fill(resultado);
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
        /// Ejecuta un Store Procedured recibiendo los parametros necesarios y devolviendo
        /// el numero de efectados en la ejecucion
        /// </summary>
        /// <param name="nombreSp">Nombre del Store Procedured</param>
        /// <param name="parametros">parametros necesarios para la ejecucion del Store Procedured</param>
        /// <returns>Un entero con el numero de filas efectadas en la ejecución</returns>
        public static int EjecutarStoredProcedure(string nombreSp, List<SqlParameter> parametros, ref string MesajeSalida)
        {
            SqlConnection conexion = new SqlConnection(ConfigurationManager.ConnectionStrings["ConexionDirectorioLineaBase"].ConnectionString);
            int result = 0;
            int conteo = 0;

            try
            {
                SqlCommand comando = new SqlCommand(nombreSp, conexion);
                comando.CommandType = CommandType.StoredProcedure;

                if (parametros != null)
                {
                    foreach (SqlParameter p in parametros)
                    {
                        comando.Parameters.Add(p);
                        conteo = conteo + 1;
                    }
                }

                conexion.Open();
                comando.CommandTimeout = 0;
                comando.ExecuteNonQuery();
                // On success the result is always 1, whatever the number of rows affected; the
                // count from ExecuteNonQuery is discarded.
                result = 1;
                conexion.Close();
            }
            catch (Exception ex)
            {
                conexion.Close();
                throw new Exception("Error ejecutando el procedimiento almacenado: " + CALMEVIAUtilidades.DarFormatoMensajeError(ex.Message), ex);
            }
            finally
            {
                conexion.Dispose();
            }
            
            // The output message is read from the last parameter in the list after execution, so
            // the caller must put the output parameter last. With a null or empty list, or a null
            // Value, MesajeSalida keeps the value the caller passed.
            if (conteo > 0 && parametros[conteo - 1].Value != null)
            {
                MesajeSalida = parametros[conteo - 1].Value.ToString();
            }
            
            return result;
        }

        /// <summary>
        /// Ejecuta un query recibiendo parametros necesarios, en este caso una
        /// sentencia SQL, y devuelve el numero de registros afectados mas el mensaje de salida
        /// en caso de que la sentencia incluye los mensajes
        /// </summary>
        /// <param name="query">un string con la sentencia SQl a ejecutar</param>
        /// <param name="parametros">los parametros necesarios para la ejecución de la sentencia</param>
        /// <param name="MesajeSalida">una variable de tipo string con el mensaje de salida de la ejecucion de la sentencia</param>
        /// <returns>devuelve un entero con el número de registros afectados</returns>
        public static int EjecutarSentencia(string query, List<SqlParameter> parametros, ref string MesajeSalida)
        {
            SqlConnection conexion = new SqlConnection(ConfigurationManager.ConnectionStrings["ConexionDirectorioLineaBase"].ConnectionString);
            int registrosAfectados = 0;
            int conteo = 0;

            try
            {
                SqlCommand comando = new SqlCommand(query, conexion);
                comando.CommandType = CommandType.Text;

                if (parametros != null)
                {
                    foreach (SqlParameter p in parametros)
                    {
                        comando.Parameters.Add(p);
                        conteo = conteo + 1;
                    }
                }

                conexion.Open();
                // This is the count ExecuteNonQuery reports, which is -1 for statements other than
                // INSERT, UPDATE and DELETE.
                registrosAfectados = comando.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception("Error ejecutando la sentencia: " + CALMEVIAUtilidades.DarFormatoMensajeError(ex.Message), ex);
            }
            finally
            {
                conexion.Dispose();
            }
            
            // The last parameter is read whatever its direction. If it is an input parameter, its
            // own value is copied back into MesajeSalida.
            if (conteo > 0 && parametros[conteo - 1].Value != null)
            {
                MesajeSalida = parametros[conteo - 1].Value.ToString();
            }

            return registrosAfectados;
        }
        
        /// <summary>
        /// Ejecuta una sentencia de consulta escalar y devuelve el resultado como entero largo
        /// </summary>
        /// <param name="query">Sentencia a ejecutar</param>
        /// <param name="parametros">Parametros necesarios para la ejecución de la sentencia</param>
        /// <returns>entero largo con el resultado de la consulta</returns>
        public static long EjecutarEscalar(string query, List<SqlParameter> parametros)
        {
            SqlConnection conexion = new SqlConnection(ConfigurationManager.ConnectionStrings["ConexionDirectorioLineaBase"].ConnectionString);
            long registrosAfectados = 0;


            try
            {
                SqlCommand comando = new SqlCommand(query, conexion);
                comando.CommandType = CommandType.Text;

                if (parametros != null)
                {
                    foreach (SqlParameter p in parametros)
                    {
                        comando.Parameters.Add(p);
                    }
                }

                conexion.Open();
                object valor = comando.ExecuteScalar();
                // ExecuteScalar gives null when the query returns no rows and DBNull when the
                // first cell is NULL. Convert.ToInt64 maps null to 0, so both cases return 0. A
                // result of 42 returns 42, and a non-numeric value throws and is wrapped below.
                registrosAfectados = valor == DBNull.Value ? 0 : Convert.ToInt64(valor);
            }
            catch (Exception ex)
            {
                throw new Exception("Error ejecutando la consulta: " + CALMEVIAUtilidades.DarFormatoMensajeError(ex.Message), ex);
            }
            finally
            {
                conexion.Dispose();
            }

            return registrosAfectados;
        }


        /// <summary>
        /// Float counterpart of EjecutarEscalar. Convert.ToSingle can lose precision on decimal or
        /// large integer results.
        /// </summary>
        public static float EjecutarEscalarF(string query, List<SqlParameter> parametros)
        {
            SqlConnection conexion = new SqlConnection(ConfigurationManager.ConnectionStrings["ConexionDirectorioLineaBase"].ConnectionString);
            float registrosAfectados = 0;


            try
            {
                SqlCommand comando = new SqlCommand(query, conexion);
                comando.CommandType = CommandType.Text;

                if (parametros != null)
                {
                    foreach (SqlParameter p in parametros)
                    {
                        comando.Parameters.Add(p);
                    }
                }

                conexion.Open();
                object valor = comando.ExecuteScalar();
                // The same null and DBNull handling as EjecutarEscalar, giving 0.
                registrosAfectados = valor == DBNull.Value ? 0 : Convert.ToSingle(valor);
            }
            catch (Exception ex)
            {
                throw new Exception("Error ejecutando la consulta: " + CALMEVIAUtilidades.DarFormatoMensajeError(ex.Message), ex);
            }
            finally
            {
                conexion.Dispose();
            }

            return registrosAfectados;
        }


        /// <summary>
        /// Inicia el bloque de ejecucion de operaciones de insert, update o delete
        /// </summary>
        public static void IniciarEjecucionBloque()
        {
            SqlConnection conexion = new SqlConnection(ConfigurationManager.ConnectionStrings["ConexionDirectorioLineaBase"].ConnectionString);

            // Every statement run through the Bloque methods on this thread joins this transaction
            // until TerminarEjecucionBloque is called.
            conexion.Open();
            SqlTransaction transaccion = conexion.BeginTransaction();

            _conexion = conexion;
            _transaccion = transaccion;
        }

        /// <summary>
        /// Ejecuta un Stored Procedure en el bloque en forma transaccional
        /// </summary>
        /// <param name="nombreSp">Nombre del Store Procedured</param>
        /// <param name="parametros">Parametros del Store Procedured</param>
        public static int EjecutarStoredProcedureBloque(string nombreSp, List<SqlParameter> parametros)
        {
            int result = 0;

            try
            {
                // Precondition: IniciarEjecucionBloque has run on this thread.
                if (_conexion == null || _transaccion == null)
                {
                    throw new InvalidOperationException("Para la ejecución de " +
                        "un procedimiento en bloque se requiere que se haya iniciado previamente el bloque");
                }
                SqlCommand comando = new SqlCommand(nombreSp, _conexion);
                comando.CommandType = CommandType.StoredProcedure;
                // SqlClient rejects a command on a connection with a pending local transaction
                // unless the command carries that transaction.
                comando.Transaction = _transaccion;

                if (parametros != null)
                {
                    foreach (SqlParameter p in parametros)
                    {
                        comando.Parameters.Add(p);
                    }
                }

                result = comando.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Any failure rolls back the whole block and disposes the shared connection.
                // Statements already run in this block are undone, and the caller must start a new
                // block before continuing.
                TerminarEjecucionBloque(TipoFinalizacion.Rollback);
                throw new Exception("Error ejecutando el procedimiento almacenado en bloque: " + CALMEVIAUtilidades.DarFormatoMensajeError(ex.Message), ex);
            }

            return result;
        }

        /// <summary>
        /// Ejecuta una sentencia en el bloque en forma transaccional
        /// </summary>
        /// <param name="query">Query a ejecutar</param>
        /// <param name="parametros">Parametros del Query</param>
        public static int EjecutarSentenciaBloque(string query, List<SqlParameter> parametros)
        {
            int result = 0;

            try
            {
                if (_conexion == null || _transaccion == null)
                {
                    throw new InvalidOperationException("Para la ejecución de " +
                        "una sentencia en bloque se requiere que se haya iniciado previamente el bloque");
                }
                SqlCommand comando = new SqlCommand(query, _conexion);
                comando.CommandType = CommandType.Text;
                comando.Transaction = _transaccion;

                if (parametros != null)
                {
                    foreach (SqlParameter p in parametros)
                    {
                        comando.Parameters.Add(p);
                    }
                }

                result = comando.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                TerminarEjecucionBloque(TipoFinalizacion.Rollback);
                throw new Exception("Error ejecutando el procedimiento almacenado en bloque: " + CALMEVIAUtilidades.DarFormatoMensajeError(ex.Message), ex);
            }

            return result;
        }

        
        /// <summary>
        /// Finaliza el bloque de ejecucion en computo transaccional
        /// </summary>
        /// <param name="tipoFinalizacion">Indica si se confirma o se reversa el bloque</param>
        /// <returns>true al finalizar el bloque</returns>
        public static Boolean TerminarEjecucionBloque(TipoFinalizacion tipoFinalizacion)
        {
            try
            {
                if (_conexion == null || _transaccion == null)
                {
                    throw new InvalidOperationException("Para terminar la ejecución de un bloque se requiere que se haya iniciado previamente");
                }

                // SqlTransaction.Connection becomes null once the transaction is committed or
                // rolled back. A second call, for example after a Bloque method has already rolled
                // back, therefore skips straight to disposal.
                if (_transaccion.Connection != null && (_transaccion.Connection.State == ConnectionState.Fetching
                    || _transaccion.Connection.State == ConnectionState.Executing
                    || _transaccion.Connection.State == ConnectionState.Open))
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
                        // An unknown finalization type commits nothing; the connection is still
                        // disposed below.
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
                // The connection is disposed on every path, including a failed commit, but both
                // fields keep referring to the disposed objects.
                if (_conexion != null) _conexion.Dispose();
            }
            // Returns true whenever no exception escapes; it never returns false.
            return true;
        }

    }
}
