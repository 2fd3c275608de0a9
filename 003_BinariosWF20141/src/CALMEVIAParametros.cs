/*
 * Reads document types from GN_TIPDO, ordered by abbreviation, and builds a beneficiary subset
 * that keeps only rows whose trimmed abbreviation is listed in the comma-separated DocsBen
 * setting, reshaped into a code column and a description column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;

using System.Configuration;

namespace JalmeRen
{
    public  class CALMEVIAParametros
    {
        /// <summary>
        /// Función que retorna los tipos de documento como un DataTable
        /// </summary>
        /// <returns></returns>
        public static DataTable ObtenerTiposDocumento()
        {
            String cadena = "SELECT TIP_CODI,TIP_NOMB ,TIP_ABRE as Tipo " +
                " FROM GN_TIPDO " +
                "ORDER BY TIP_ABRE";

            List<SqlParameter> parametros = new List<SqlParameter>();
     

            return CALMEVIAAccesoDatos.EjecutarConsulta(cadena, parametros);
        }

        /// <summary>
        /// Función que retorna los tipos de documento para el beneficiario como un DataTable
        /// </summary>
        /// <returns></returns>
        public static DataTable ObtenerTiposDocumentoBen()
        {
            DataTable _dt=ObtenerTiposDocumento();
            // Split entries are compared exactly and case-sensitively, with no trimming of the
            // entries themselves; if the DocsBen key is absent this value is null and the first
            // row checked throws.
            string tiposDocBen = System.Configuration.ConfigurationManager.AppSettings["DocsBen"];
            DataTable _dtValue = new DataTable();
            _dtValue.Columns.Add("IDTIPDOC", typeof(Int64));
            _dtValue.Columns.Add("DESCRIPCION", typeof(string));
            String tipoDoc;            
            foreach (DataRow fila in _dt.Rows)
	        {
                tipoDoc = Convert.ToString(fila["Tipo"]).Trim();
                if (tiposDocBen.Split(',').Contains(tipoDoc))
                {
                    // fila[0] is TIP_CODI; DESCRIPCION gets the untrimmed abbreviation, not
                    // TIP_NOMB, so with DocsBen "CC,TI" a Tipo of "CC " matches and is stored as
                    // "CC ".
                    _dtValue.Rows.Add(fila[0], fila["Tipo"]);
                }
	        }
            
            return _dtValue;


        }


    }
    
}
