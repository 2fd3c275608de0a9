/*
 * Records and reads back migration progress in the Ml_Pasos_Ejecutados table through
 * CALMEVIAAccesoDatosAdminSIM. Log_Paso_migracion inserts one row per executed step with its
 * result. Busca_pasos_Migracion returns the highest step logged with result 'ok' for a migration
 * id.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace JalmeRen
{
    public class CALMEVIAOperacionesMigracion
    {
        protected static string CopiaActupdateEstado = "idacpActuacion;IdAcpestado";
        protected static string CopiaRegistroPetActualizada;

        public static long Busca_pasos_Migracion(String id_migracion)
        {
            string PregMIGR = "select MAX(Paso) from dbo.Ml_Pasos_Ejecutados where Id_Migracion_ML = @id_migracion " +
                       "and resultado = 'ok'";
            List<SqlParameter> ListaParametrosPasos = new List<SqlParameter>();
            // A null id is sent as SQL NULL, which under default null comparison matches no row.
            // The MAX is then NULL and the method returns 0.
            ListaParametrosPasos.Add(new SqlParameter("@id_migracion", (object)id_migracion ?? DBNull.Value));
            // An aggregate without GROUP BY always yields one row, even with no matches, so
            // Rows[0] exists. Its value is DBNull when no step qualifies.
            object valorPaso = CALMEVIAAccesoDatosAdminSIM.EjecutarConsulta(PregMIGR, ListaParametrosPasos).Rows[0][0];
            long paso = valorPaso == DBNull.Value ? 0 : Convert.ToInt64(valorPaso.ToString());
            // A zero or negative maximum also ends as 0, e.g. -3 returns 0. Callers cannot tell
            // "no successful step" from "step 0 logged".
            if (paso > 0)
                return paso;
            return 0;
        }

        public static long Log_Paso_migracion(long paso, String resultado_mig, long id_migracion)
        {
            int NIdentificador;
            string InsertarMIGR =
                "INSERT   INTO   Ml_Pasos_Ejecutados(Fecha_Ejecucion, Paso, Resultado, Id_Migracion_ML)" +
                "VALUES     (@fecha ,@paso,@resultado_mig,@id_migracion)";

            List<SqlParameter> ListaParametrosGrabarMIG = new List<SqlParameter>();

            // Only the date part, formatted with the current culture, is sent. Steps run on the
            // same day therefore share one Fecha_Ejecucion, and SQL Server must parse the string
            // in that format.
            ListaParametrosGrabarMIG.Add(new SqlParameter("@fecha", DateTime.Now.ToShortDateString()));
            ListaParametrosGrabarMIG.Add(new SqlParameter("@paso", paso.ToString()));
            ListaParametrosGrabarMIG.Add(new SqlParameter("@resultado_mig", resultado_mig.ToString()));
            ListaParametrosGrabarMIG.Add(new SqlParameter("@id_migracion", id_migracion.ToString()));

            NIdentificador = CALMEVIAAccesoDatosAdminSIM.EjecutarSentencia(InsertarMIGR, ListaParametrosGrabarMIG);

            // Returns 1 only when EjecutarSentencia reports exactly 1; any other result, including
            // 0 or more than 1, becomes -1.
            if (NIdentificador == 1)
                return NIdentificador;
            return -1;
        }
    }
}
