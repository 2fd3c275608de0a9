/*
 * Records the progress of a multi-step migration in two tables: one header row per migration in
 * ML_Migracion and one row per executed step in Ml_Pasos_Ejecutados. Every method builds
 * parameterized SQL and passes it to ML_AccesoDatos.EjecutarConsulta, whose DataTable the lookups
 * read. The header in state 'En proceso' is the active migration: step inserts link to it through
 * a subquery, and Actualiza_Estado_Migracion closes it by changing the state and stamping the end
 * time. Lookups read only the first returned row.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System;

namespace MigracionML.Clases
{

  

    public class ML_Negocio
    {
        /// <summary>
        /// Step inserts find a header only while its Estado is 'En proceso'. Dates and month arrive
        /// as strings and are stored as sent.
        /// </summary>
        public static void insertar_nueva_migracion(string Fecha_Inicio, string Mes_Migracion, int Anno_Migracion, string estado)
        {
            string sentenciaSql = " INSERT INTO [PreMigracionPGE].[dbo].[ML_Migracion] " +
                                  " ([Fecha_Inicio] " +
                                  " ,[Mes_Migracion]" +
                                  " ,[Año_Migracion] " +
                                  " ,[Estado])" +
                                  "  VALUES " +
                                  " (@Fecha_Inicio, " +
                                  " @Mes_Migracion, " +
                                  " @Anno_Migracion, " +
                                  " @Estado " +
                                  " )";
            List<SqlParameter> parametros = new List<SqlParameter>();
            parametros.Add(new SqlParameter("@Fecha_Inicio", Fecha_Inicio));
            parametros.Add(new SqlParameter("@Mes_Migracion", Mes_Migracion));
            parametros.Add(new SqlParameter("@Anno_Migracion", Anno_Migracion));
            parametros.Add(new SqlParameter("@Estado", estado));

            ML_AccesoDatos.EjecutarConsulta(sentenciaSql, parametros);

        }

        /// <summary>
        /// Paso and Resultado are free text; the reads below count only steps whose Resultado is
        /// exactly 'OK'.
        /// </summary>
        public static void insertar_nuevo_paso_migracion( string Fecha_Ejecucion, string Paso, string Resultado)
        {
            // The subquery must return one Id. SQL Server rejects the insert when two headers are
            // 'En proceso', and with none the scalar subquery yields NULL for Id_Migracion_ML.
            string sentenciaSql = " INSERT INTO [PreMigracionPGE].[dbo].[Ml_Pasos_Ejecutados]" +
                                  " ([Fecha_Ejecucion]" +
                                  " ,[Paso]" +
                                  " ,[Resultado]" +
                                  " ,[Id_Migracion_ML])" +
                                  "  VALUES " +
                                  " (@Fecha_Ejecucion, " +
                                  " @Paso, " +
                                  " @Resultado, " +
                                  " ( select Id from [PreMigracionPGE].[dbo].[ML_Migracion] "+
                                  "   where Estado = 'En proceso'))";
            List<SqlParameter> parametros = new List<SqlParameter>();
            parametros.Add(new SqlParameter("@Fecha_Ejecucion", Fecha_Ejecucion));
            parametros.Add(new SqlParameter("@Paso", Paso));
            parametros.Add(new SqlParameter("@Resultado", Resultado));

            ML_AccesoDatos.EjecutarConsulta(sentenciaSql, parametros);

        }

        /// <summary>
        /// Returns Id and Usuario_Auditoria of the first header in the given state through the ref
        /// arguments.
        /// </summary>
        public static void buscar_migracion_En_Ejecucion(string estado, ref string id_Migracion, ref string usuario_aud)
        {
            string sentenciaSql = " select Id,Usuario_Auditoria " +
                                  " from [PreMigracionPGE].[dbo].[ML_Migracion] " +
                                  " where Estado = @Estado";

            List<SqlParameter> parametros = new List<SqlParameter>();
            parametros.Add(new SqlParameter("@Estado", estado));


            // With no header in that state the table is empty and Rows[0] throws
            // IndexOutOfRangeException, so callers get an exception rather than empty strings.
            DataTable dtAuxiliar = ML_AccesoDatos.EjecutarConsulta(sentenciaSql, parametros);
            id_Migracion = dtAuxiliar.Rows[0]["Id"].ToString();
            usuario_aud = dtAuxiliar.Rows[0]["Usuario_Auditoria"].ToString();
        }

        public static void buscar_ultimo_paso_ejecutado(ref string paso,  string id_Migracion)
        {
            // MAX over the OK steps gives the last completed step; with no OK step MAX returns
            // NULL, and DBNull's ToString leaves paso empty. The table name is not prefixed with
            // PreMigracionPGE, so it resolves in the connection's default database.
            string sentenciaSql = " SELECT MAX(Paso) as paso " +
                             " FROM   Ml_Pasos_Ejecutados " +
                             " Where Id_Migracion_ML = @id_Migracion and resultado = 'OK'";

            List<SqlParameter> parametros = new List<SqlParameter>();
            parametros.Add(new SqlParameter("@id_Migracion", id_Migracion));

            DataTable dtAuxiliar = ML_AccesoDatos.EjecutarConsulta(sentenciaSql, parametros);

            paso = dtAuxiliar.Rows[0]["paso"].ToString();
        }
        public static void buscar_mes_anno_ejecutado(ref string mes, ref string anno, string id_Migracion)
        {
            string sentenciaSql = " SELECT Mes_Migracion, Año_Migracion " +
                             " FROM    ML_Migracion " +
                             " Where Id = @id_Migracion ";

            List<SqlParameter> parametros = new List<SqlParameter>();
            parametros.Add(new SqlParameter("@id_Migracion", id_Migracion));

            DataTable dtAuxiliar = ML_AccesoDatos.EjecutarConsulta(sentenciaSql, parametros);

            mes = dtAuxiliar.Rows[0]["Mes_Migracion"].ToString();
            anno = dtAuxiliar.Rows[0]["Año_Migracion"].ToString();
        }
        public static void buscar_fecha_ejecu_paso(ref string Fecha_Ejecucion, string paso, string id_Migracion)
        {
            // If a step was logged OK more than once, the query has no ORDER BY, so the database
            // decides which date is read.
            string sentenciaSql=" SELECT Fecha_Ejecucion " +
                                " FROM      Ml_Pasos_Ejecutados "+
                                " Where Id_Migracion_ML = @id_Migracion " +
                                " and Paso = @Paso and Resultado = 'OK'";

            List<SqlParameter> parametros = new List<SqlParameter>();
            parametros.Add(new SqlParameter("@id_Migracion",id_Migracion));
            parametros.Add(new SqlParameter("@Paso", paso));

            DataTable dtAuxiliar = ML_AccesoDatos.EjecutarConsulta(sentenciaSql, parametros);

            Fecha_Ejecucion = dtAuxiliar.Rows[0]["Fecha_Ejecucion"].ToString();
        }
        public static void Actualiza_Usuario_Auditoria(string mes, string anno, string Usuario_Auditoria, string id_Migracion)
        {
 
            // Stores the audit user together with month and year, so buscar_mes_anno_ejecutado
            // later returns the values chosen when step 2 succeeded.
            string sentenciaSql     = " update   ML_Migracion "+
                                      " set "+
                                      " Usuario_Auditoria = @Usuario_Auditoria , "+
                                      "      Mes_Migracion = @mes , "+
                                      "      Año_Migracion = @anno "+
                                      " Where Id = @id_Migracion  ";

            List<SqlParameter> parametros = new List<SqlParameter>();
            parametros.Add(new SqlParameter("@Usuario_Auditoria",Usuario_Auditoria));
            parametros.Add(new SqlParameter("@id_Migracion", id_Migracion));
            parametros.Add(new SqlParameter("@mes", mes));
            parametros.Add(new SqlParameter("@anno", anno));

            ML_AccesoDatos.EjecutarConsulta(sentenciaSql, parametros);
        }

        public static void Actualiza_Estado_Migracion(string Estado, string id_Migracion)
        {

            string sentenciaSql = " update   ML_Migracion " +
                                      " set " +
                                      " estado = @estado , " +
                                      "      fecha_fin = @fecha_fin " +
                                      " Where Id = @id_Migracion  ";

            List<SqlParameter> parametros = new List<SqlParameter>();
            parametros.Add(new SqlParameter("@estado", Estado));
            // The end time is the web server's clock, not the database's.
            parametros.Add(new SqlParameter("@fecha_fin", DateTime.Now));
            parametros.Add(new SqlParameter("@id_Migracion", id_Migracion));

            ML_AccesoDatos.EjecutarConsulta(sentenciaSql, parametros);
        }

        
    }

}
