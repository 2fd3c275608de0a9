using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace JalmeRen
{
    /// <summary>
    /// Provee las máquinas y mecanismos para el acceso a la DB de manera genérica
    /// </summary>
    /// <remarks>
    /// Lleva la lógica de datos de Menu
    /// </remarks>
    public class CALMEVIAAccesoDatosAdminSIM
    {
        /// <summary>
        /// ThreadStatic gives each thread its own block connection and transaction, and both start
        /// null on every thread. A block must be started, run and finished on the same thread.
        /// </summary>
        [ThreadStatic]
        protected static SqlConnection _conexion;
        [ThreadStatic]
        protected static SqlTransaction _transaccion;

        /// <summary>
        /// Ejecuta una consulta y devuelve la información en un DataTable
        /// </summary>
        /// <param name="query">Sentencia SQL que se desea ejecutar</param>
        /// <param name="parametros">Parámetros para la ejecución de la sentencia SQL (Opcional)</param>
        /// <returns>Datos de la consulta</returns>
        public static DataTable EjecutarConsulta(string query, List<SqlParameter> parametros)
        {
            // If the connection string entry is missing, the lookup returns null and this line
            // throws before the try.
            SqlConnection conexion = new SqlConnection(ConfigurationManager.ConnectionStrings["ConexionDirectorioAdminSIM"].ConnectionString);

            DataTable dt = new DataTable();
            try
            {
                SqlCommand cmd = new SqlCommand(query, conexion);
                // A timeout of 0 makes the command wait without limit. Fill opens and closes the
                // connection itself, which is why Open is not called here.
                cmd.CommandTimeout = 0;
                if (parametros != null)
                {
                    foreach (SqlParameter param in parametros)
                    {
                        // A SqlParameter can belong to only one command's collection. Passing the
                        // same instances to a second call throws ArgumentException.
                        cmd.Parameters.Add(param);
                    }
                }

                SqlDataAdapter sda = new SqlDataAdapter(cmd);
                sda.Fill(dt);
            }
            catch (Exception ex)
            {
                // The original exception is kept as the inner exception.
                throw new Exception("Error ejecutando la consulta: " + CALMEVIAUtilidades.DarFormatoMensajeError(ex.Message), ex);
            }
            finally
            {
                // Runs on success and on error, so the connection is always released.
                conexion.Dispose();
            }


            return dt;
        }

        /// <summary>
        /// Ejecuta un procedimiento almacenado
        /// </summary>
        /// <param name="nombreSp">Procedimiento almacenado lógico que se desea ejecutar</param>
        /// <param name="parametros">Parámetros para la ejecución de la sentencia SQL (Opcional)</param>
        /// <returns>La cantidad de registros actualizados en la operación</returns>
        public static int EjecutarStoredProcedure(string nombreSp, List<SqlParameter> parametros)
        {
            SqlConnection conexion = new SqlConnection(ConfigurationManager.ConnectionStrings["ConexionDirectorioAdminSIM"].ConnectionString);

            int registrosAfectados = 0;

            try
            {

                SqlCommand cmd = new SqlCommand(nombreSp, conexion);
                cmd.CommandType = CommandType.StoredProcedure;
                if (parametros != null)
                {
                    foreach (SqlParameter param in parametros)
                    {
                        cmd.Parameters.Add(param);
                    }
                }
                // CommandTimeout is read at execution time, so setting it after Open still
                // applies.
                conexion.Open();
                cmd.CommandTimeout = 0;
                registrosAfectados = cmd.ExecuteNonQuery();
                // Closing here and disposing in finally is harmless, because a second close does
                // nothing.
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

            return registrosAfectados;
        }

        /// <summary>
        /// Ejecuta una sentencia de actualización
        /// </summary>
        /// <param name="query">Sentencia SQL que se desea ejecutar</param>
        /// <param name="parametros">Parámetros para la ejecución de la sentencia SQL (Opcional)</param>
        /// <returns>La cantidad de registros actualizados en la operación</returns>
        public static int EjecutarSentencia(string query, List<SqlParameter> parametros)
        {
            SqlConnection conexion = new SqlConnection(ConfigurationManager.ConnectionStrings["ConexionDirectorioAdminSIM"].ConnectionString);

            int registrosAfectados = 0;
            try
            {

                SqlCommand cmd = new SqlCommand(query, conexion);
                cmd.CommandType = CommandType.Text;
                if (parametros != null)
                {
                    foreach (SqlParameter param in parametros)
                    {
                        cmd.Parameters.Add(param);
                    }
                }
                conexion.Open();
                // No CommandTimeout is set, so SqlCommand's default of 30 seconds applies.
                registrosAfectados = cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception("Error ejecutando la sentencia: " + CALMEVIAUtilidades.DarFormatoMensajeError(ex.Message), ex);
            }
            finally
            {
                conexion.Dispose();
            }

            return registrosAfectados;
        }

        /// <summary>
        /// Ejecuta una sentencia de actualización
        /// </summary>
        /// <param name="query">Sentencia SQL que se desea ejecutar</param>
        /// <param name="parametros">Parámetros para la ejecución de la sentencia SQL (Opcional)</param>
        /// <returns>La cantidad de registros actualizados en la operación</returns>
        public static long EjecutarEscalar(string query, List<SqlParameter> parametros)
        {
            SqlConnection conexion = new SqlConnection(ConfigurationManager.ConnectionStrings["ConexionDirectorioAdminSIM"].ConnectionString);

            long registrosAfectados = 0;

            try
            {
                SqlCommand cmd = new SqlCommand(query, conexion);
                cmd.CommandType = CommandType.Text;
                if (parametros != null)
                {
                    foreach (SqlParameter param in parametros)
                    {
                        cmd.Parameters.Add(param);
                    }
                }
                conexion.Open();
                object valor = cmd.ExecuteScalar();
                // An empty result makes ExecuteScalar return null, and Convert.ToInt64(null) gives
                // 0. As a result, no rows and SQL NULL both yield 0. A decimal result is rounded
                // half to even, so 2.5 becomes 2 and 3.5 becomes 4.
                registrosAfectados = valor == DBNull.Value ? 0 : Convert.ToInt64(valor);
            }
            catch (Exception ex)
            {
                throw new Exception("Error ejecutando la consulta: " + CALMEVIAUtilidades.DarFormatoMensajeError(ex.Message), ex);
            } finally
            {
                conexion.Dispose();
            }
            return registrosAfectados;
        }

        /// <summary>
        /// Ejecuta una sentencia de actualización escalar
        /// </summary>
        /// <param name="query">Sentencia SQL que se desea ejecutar</param>
        /// <param name="parametros">Parámetros para la ejecución de la sentencia SQL (Opcional)</param>
        /// <returns>La cantidad de registros actualizados en la operación</returns>
        public static float EjecutarEscalarF(string query, List<SqlParameter> parametros)
        {
            SqlConnection conexion = new SqlConnection(ConfigurationManager.ConnectionStrings["ConexionDirectorioAdminSIM"].ConnectionString);

            float registrosAfectados = 0;
            try
            {
                SqlCommand cmd = new SqlCommand(query, conexion);
                cmd.CommandType = CommandType.Text;
                if (parametros != null)
                {
                    foreach (SqlParameter param in parametros)
                    {
                        cmd.Parameters.Add(param);
                    }
                }
                conexion.Open();
                object valor = cmd.ExecuteScalar();
                // A null or DBNull result gives 0. A float keeps about 7 significant digits, so
                // 123456789 comes back as 123456792.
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
        /// Inicia la ejecución de subsecuentes en un mismo bloque, para la cual se hace necesario utilizar una misma conexión y transacción
        /// </summary>
        public static void IniciarEjecucionBloque()
        {
            // Must be followed by TerminarEjecucionBloque on the same thread before it is called
            // again. A second call replaces the thread's fields.
            SqlConnection conexion = new SqlConnection(ConfigurationManager.ConnectionStrings["ConexionDirectorioAdminSIM"].ConnectionString);
            conexion.Open();
            SqlTransaction transaccion = conexion.BeginTransaction();

            _conexion = conexion;
            _transaccion = transaccion;
        }

        /// <summary>
        /// Ejecuta un procedimiento almacenado como parte de una operación en bloque
        /// </summary>
        /// <param name="nombreSp">Procedimiento almacenado lógico que se etá ejecutando en bloque</param>
        /// <param name="parametros">Parámetros para la ejecución del SP (Opcional)</param>
        /// <returns>La cantidad de registros actualizados en la operación</returns>
        /// <remarks>
        /// Las ejecuciones anteriores deben realizarse por medio de las funciones IniciarEjecucionBloque() y TerminarEjecucionBloque()
        /// </remarks>
        public static int EjecutarStoredProcedureBloque(string nombreSp, List<SqlParameter> parametros)
        {
            int registrosAfectados = 0;
            try
            {
                if (_conexion == null || _transaccion == null)
                {
                    throw new InvalidOperationException("Para la ejecución de un procedimiento en bloque se requiere que se haya iniciado previamente el bloque");
                }
                // The transaction must be passed in. A command on a connection with a pending
                // local transaction otherwise throws InvalidOperationException.
                SqlCommand cmd = new SqlCommand(nombreSp, _conexion, _transaccion);
                cmd.CommandType = CommandType.StoredProcedure;
                if (parametros != null)
                {
                    foreach (SqlParameter param in parametros)
                    {
                        cmd.Parameters.Add(param);
                    }
                }
                // No CommandTimeout is set here, so the 30-second default applies.
                registrosAfectados = cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Any failure rolls back and disposes the whole block, undoing earlier statements
                // too. If no block was started, this call itself throws, and the caller receives
                // the finalization error instead.
                TerminarEjecucionBloque(TipoFinalizacion.Rollback);
                throw new Exception("Error ejecutando el procedimiento almacenado en bloque: " + CALMEVIAUtilidades.DarFormatoMensajeError(ex.Message), ex);
            }

            return registrosAfectados;
        }

        /// <summary>
        /// Ejecuta una sentencia de actualización como parte de una operación en bloque
        /// </summary>
        /// <param name="query">Sentencia SQL que se está ejecutando en bloque</param>
        /// <param name="parametros">Parámetros para la ejecución de la sentencia SQL (Opcional)</param>
        /// <returns>La cantidad de registros actualizados en la operación</returns>
        /// <remarks>
        /// Las ejecuciones anteriores deben realizarse por medio de las funciones IniciarEjecucionBloque() y TerminarEjecucionBloque()
        /// </remarks>
        public static int EjecutarSentenciaBloque(string query, List<SqlParameter> parametros)
        {
            int registrosAfectados = 0;
            try
            {
                if (_conexion == null || _transaccion == null)
                {
                    throw new InvalidOperationException("Para la ejecución de una sentencia en bloque se requiere que se haya iniciado previamente el bloque");
                }
                SqlCommand cmd = new SqlCommand(query, _conexion, _transaccion);
                cmd.CommandType = CommandType.Text;
                if (parametros != null)
                {
                    foreach (SqlParameter param in parametros)
                    {
                        cmd.Parameters.Add(param);
                    }
                }
                registrosAfectados = cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Rolls back every statement in the block, not only this one.
                TerminarEjecucionBloque(TipoFinalizacion.Rollback);
                throw new Exception("Error ejecutando el procedimiento almacenado en bloque: " + CALMEVIAUtilidades.DarFormatoMensajeError(ex.Message), ex);
            }

            return registrosAfectados;
        }

        /// <summary>
        /// Termina la ejecución de subsecuentes en un mismo bloque
        /// </summary>
        /// <param name="tipoFinalizacion">Tipo de finalización, Commit para la confirmación de los cambios o RollBack para la operación en bloque</param>
        public static bool TerminarEjecucionBloque(TipoFinalizacion tipoFinalizacion)
        {
            try
            {
                if (_conexion == null || _transaccion == null)
                {
                    throw new InvalidOperationException("Para terminar la ejecución de un bloque se requiere que se haya iniciado previamente");
                }
                // Commit or Rollback is attempted only while the connection is usable. After an
                // earlier Commit or Rollback, the transaction's Connection is null, so the call
                // only disposes and still returns true.
                if (_transaccion.Connection != null && (_transaccion.Connection.State == ConnectionState.Fetching || _transaccion.Connection.State == ConnectionState.Executing || _transaccion.Connection.State == ConnectionState.Open))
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
                        // Reached only for a TipoFinalizacion other than Commit and Rollback.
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
                // Disposes in every case, and closing with a pending transaction rolls it back on
                // the server. The fields keep their references afterwards.
                if (_conexion != null) _conexion.Dispose();

            }
            return true;
        }
    }
}
