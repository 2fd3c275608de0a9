using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Microsoft.Reporting.WebForms;

namespace JalmeRen
{
    /// <summary>
    /// Every member is static, so callers use the class without creating instances; the only state
    /// is the two thread-static log strings below.
    /// </summary>
    public class CALMEVIAOperacionesActuaciones
    {
       /// <summary>
       /// Pipe-separated dump of every column of the case row. ActulizaEstadoPet builds it after
       /// its optional recalculation, and InsertLogAct reads it when it writes the deletion record.
       /// ThreadStatic gives each thread its own value, so requests running on different threads do
       /// not see each other's snapshot.
       /// </summary>
       [ThreadStatic]
       protected static string CopiaRegistroPetActualizada;
       /// <summary>
       /// A header followed by one '/n'-prefixed 'id;state' entry for each actuation whose state
       /// ActulizaEstadoAct changed. A ThreadStatic initializer runs only on the thread that
       /// initializes the type. ActulizaEstadoPet reassigns the header at the start of each call,
       /// so a thread that never ran the initializer still starts from it.
       /// </summary>
       [ThreadStatic]
       protected static string CopiaActupdateEstado = "idacpActuacion;IdAcpestado";   

        #region COPIAR ACTUACIONES

        /// <summary>
        /// Lists every actuation type through the local source. Unlike the single-record queries
        /// below, it returns the table even when it is empty, so callers get zero rows rather than
        /// null.
        /// </summary>
        public static DataTable ConsultarActuaciones ()
        {
            DataTable dtAcpTipoActuacion;
            string Command = "SELECT     idAcpTipoActuacion, nombreTipoActuacion, codigoTipoActuacion "+
                            " FROM  AcpTipoActuacion";
            dtAcpTipoActuacion = CALMEVIAAccesoDatosLocal.EjecutarConsulta(Command, null);
            return dtAcpTipoActuacion;
        }

        /// <summary>
        /// Returns all columns of one actuation type, or null when the id matches nothing.
        /// CopiarTipoActuacion expects such a row, including the audit, state and flag columns it
        /// reads by name.
        /// </summary>
        public static DataTable ConsultaActuacion(Int64 idAcpTipoActuacion)
        {
            string Command = "SELECT     *  FROM  AcpTipoActuacion where idAcpTipoActuacion = @idAcpTipoActuacion";

            List<SqlParameter> parameter = new List<SqlParameter>();
            parameter.Add(new SqlParameter("@idAcpTipoActuacion", idAcpTipoActuacion));

            DataTable dt = CALMEVIAAccesoDatosLocal.EjecutarConsulta(Command, parameter);
            if (dt.Rows.Count > 0)
                return dt;
            else
                return null;
        }

        /// <summary>
        /// Fetches the template attached to the given type by joining AcpPlantilla to
        /// AcpTipoActuacion. The idAcpTipoActuacion column is kept in the result because
        /// CopiarPlantilla later uses it to look up the folders. Returns null when the type has no
        /// template, so a caller must check before passing the table to CopiarTipoActuacion, which
        /// reads Rows[0].
        /// </summary>
        public static DataTable ConsultaPlantillasActuación(Int64 idAcpTipoActuacion)
        {
            string Command = "SELECT  AcpPlantilla.fechaAuditoria, AcpPlantilla.usuarioAuditoria, AcpPlantilla.tipoAuditoria, AcpPlantilla.IdAcpPlantilla, AcpPlantilla.NombrePlantilla, AcpPlantilla.clase, AcpPlantilla.descripcion, AcpTipoActuacion.idAcpTipoActuacion" +
                            " FROM  AcpPlantilla INNER JOIN AcpTipoActuacion ON AcpPlantilla.IdAcpPlantilla = AcpTipoActuacion.idAcpPlantilla WHERE     (AcpTipoActuacion.idAcpTipoActuacion = @idAcpTipoActuacion)";

            List<SqlParameter> parameter = new List<SqlParameter>();
            parameter.Add(new SqlParameter("@idAcpTipoActuacion", idAcpTipoActuacion));

            DataTable dt = CALMEVIAAccesoDatosLocal.EjecutarConsulta(Command, parameter);
            if (dt.Rows.Count > 0)
                return dt;
            else
                return null;
        }

        /// <summary>
        /// Reaches folders through the type's template (AcpCarpeta joined to AcpPlantilla joined to
        /// AcpTipoActuacion), so it is keyed by type id, not template id. Null means no folders,
        /// which CopiarPlantilla treats as nothing to copy.
        /// </summary>
        public static DataTable ConsultaCarpeta(Int64 idAcpTipoActuacion)
        {

            string Command = "SELECT     AcpCarpeta.fechaAuditoria, AcpCarpeta.usuarioAuditoria, AcpCarpeta.tipoAuditoria,AcpCarpeta.idAcpCarpeta, AcpCarpeta.nombreCarpeta, AcpCarpeta.idAcpPlantilla, AcpTipoActuacion.idAcpTipoActuacion" +
                            " FROM AcpCarpeta INNER JOIN AcpPlantilla ON AcpCarpeta.idAcpPlantilla = AcpPlantilla.IdAcpPlantilla INNER JOIN AcpTipoActuacion ON AcpPlantilla.IdAcpPlantilla = AcpTipoActuacion.idAcpPlantilla WHERE (AcpTipoActuacion.idAcpTipoActuacion = @idAcpTipoActuacion)";

            List<SqlParameter> parameter = new List<SqlParameter>();
            parameter.Add(new SqlParameter("@idAcpTipoActuacion", idAcpTipoActuacion));

            DataTable dt = CALMEVIAAccesoDatosLocal.EjecutarConsulta(Command, parameter);
            if (dt.Rows.Count > 0)
                return dt;
            else
                return null;
        }

        /// <summary>
        /// Source-side attributes of one folder. CopiarCarpeta calls it with the original folder
        /// id, not the newly assigned one, and skips the attribute copy when it returns null.
        /// </summary>
        public static DataTable ConsultaAcpAtributos(Int64 idAcpCarpeta)
        {

            string Command = "SELECT fechaAuditoria, usuarioAuditoria, tipoAuditoria, idAcpAtributo, idAcpCarpeta, nombreAtributo, tipoDato, obligatorio, rangoInferior, rangoSuperior"+
                            " FROM AcpAtributo WHERE     (idAcpCarpeta = @idAcpCarpeta)";

            List<SqlParameter> parameter = new List<SqlParameter>();
            parameter.Add(new SqlParameter("@idAcpCarpeta", idAcpCarpeta));

            DataTable dt = CALMEVIAAccesoDatosLocal.EjecutarConsulta(Command, parameter);
            if (dt.Rows.Count > 0)
                return dt;
            else
                return null;
        }

        /// <summary>
        /// Allowed values of one list attribute, looked up by the source attribute id. Returns null
        /// when the attribute has none, in which case CopiarAtributo copies nothing for it.
        /// </summary>
        public static DataTable ConsultaValorPermitodoLista (Int64 idAcpAtributo)
        {
            string Command = "SELECT idAcpValorPermitidoLista, idAcpAtributo, valorInterno, nombreValorPermitidoLista, fechaAuditoria, usuarioAuditoria, tipoAuditoria"+
                            " FROM AcpValorPermitidoLista  WHERE     (idAcpAtributo = @idAcpAtributo)";

            List<SqlParameter> parameter = new List<SqlParameter>();
            parameter.Add(new SqlParameter("@idAcpAtributo", idAcpAtributo));

            DataTable dt = CALMEVIAAccesoDatosLocal.EjecutarConsulta(Command, parameter);
            if (dt.Rows.Count > 0)
                return dt;
            else
                return null;
        }

        /// <summary>
        /// Copies one actuation type into the target tables. The template is copied or reused first
        /// because the new type row needs its id. The type then gets a fresh id from Asignaid and
        /// keeps every other column of the source row. Last, the automatic-actuation links of the
        /// source type are copied under the new id. Throws before anything is written when the code
        /// already exists on the target side.
        /// </summary>
        public static void CopiarTipoActuacion(DataRow drTipoActuación, DataTable dtPlantilla)
        {
            // The duplicate test uses codigoTipoActuacion, not the id, because ids are newly
            // assigned on the target side and differ from the source ids.
            if (!ValidaExisteTipoActuacion(drTipoActuación["codigoTipoActuacion"].ToString()))
            {
                // Only the first row of dtPlantilla is used, so the table must be non-null and
                // hold a row. CopiarPlantilla returns an existing template's id when one with the
                // same name is already present, and returns 0 when its insert did not affect
                // exactly one row.
                Int64 idAcpPlantillacreado = CopiarPlantilla(dtPlantilla.Rows[0]);
                string Command;
                Int64 idAcpTipoActuacion = Asignaid("idAcpTipoActuacion", "AcpTipoActuacion");
                Command = "INSERT INTO AcpTipoActuacion (fechaAuditoria, usuarioAuditoria, tipoAuditoria, idAcpTipoActuacion, idAcpClaseActuacion, idAcpEstado, idAcpPlantilla, IdBenActividadAreaDerecho, idAcpTipoActuacionPre, codigoTipoActuacion, nombreTipoActuacion, descripcion, indActivo, indActuacionCambioEstado, actuacionReplica, plantillaObligatoria, conteoNumeroActuaciones,numeroActuacionesPermitidas, respetaEstado, seguimiento) " +
                "VALUES     (GetDate(), @usuarioAuditoria, @tipoAuditoria, @idAcpTipoActuacion, @idAcpClaseActuacion,@idAcpEstado, @idAcpPlantilla, @IdBenActividadAreaDerecho, @idAcpTipoActuacionPre, @codigoTipoActuacion, @nombreTipoActuacion, @descripcion, @indActivo, @indActuacionCambioEstado, @actuacionReplica, @plantillaObligatoria,@conteoNumeroActuaciones,@numeroActuacionesPermitidas, @respetaEstado, @seguimiento )";
                Int64 registrosAfectados;
               
                List<SqlParameter> parameter = new List<SqlParameter>();
                parameter.Add(new SqlParameter("@usuarioAuditoria", drTipoActuación["usuarioAuditoria"].ToString()));
                // tipoAuditoria is the literal 'C' here and in CopiarPlantilla, CopiarCarpeta,
                // CopiarAtributo, CopiarValorPermitidolista and CopiarActAutmaticasAct.
                // usuarioAuditoria comes from the source row, and fechaAuditoria is the server's
                // GetDate().
                parameter.Add(new SqlParameter("@tipoAuditoria", "C"));
                parameter.Add(new SqlParameter("@idAcpTipoActuacion", idAcpTipoActuacion));
                // The reference columns idAcpClaseActuacion, idAcpEstado,
                // IdBenActividadAreaDerecho and idAcpTipoActuacionPre are passed on as the source
                // values, converted to strings, and are not remapped to target ids.
                parameter.Add(new SqlParameter("@idAcpClaseActuacion", drTipoActuación["idAcpClaseActuacion"].ToString()));
                parameter.Add(new SqlParameter("@idAcpEstado", drTipoActuación["idAcpEstado"].ToString()));
                parameter.Add(new SqlParameter("@idAcpPlantilla", idAcpPlantillacreado));
                parameter.Add(new SqlParameter("@IdBenActividadAreaDerecho", drTipoActuación["IdBenActividadAreaDerecho"].ToString()));
                parameter.Add(new SqlParameter("@idAcpTipoActuacionPre", drTipoActuación["idAcpTipoActuacionPre"].ToString()));
                parameter.Add(new SqlParameter("@codigoTipoActuacion", drTipoActuación["codigoTipoActuacion"].ToString()));
                parameter.Add(new SqlParameter("@nombreTipoActuacion", drTipoActuación["nombreTipoActuacion"].ToString()));
                parameter.Add(new SqlParameter("@descripcion", drTipoActuación["descripcion"].ToString()));
                parameter.Add(new SqlParameter("@indActivo", drTipoActuación["indActivo"].ToString()));
                parameter.Add(new SqlParameter("@indActuacionCambioEstado", drTipoActuación["indActuacionCambioEstado"].ToString()));
                parameter.Add(new SqlParameter("@actuacionReplica", drTipoActuación["actuacionReplica"].ToString()));
                parameter.Add(new SqlParameter("@plantillaObligatoria ", drTipoActuación["plantillaObligatoria"].ToString()));
                parameter.Add(new SqlParameter("@conteoNumeroActuaciones", drTipoActuación["conteoNumeroActuaciones"].ToString()));
                parameter.Add(new SqlParameter("@numeroActuacionesPermitidas", drTipoActuación["numeroActuacionesPermitidas"].ToString()));
                parameter.Add(new SqlParameter("@respetaEstado", drTipoActuación["respetaEstado"].ToString()));
                parameter.Add(new SqlParameter("@seguimiento", drTipoActuación["seguimiento"].ToString()));
                
                // The row count is kept in registrosAfectados; the link copy below does not depend
                // on it.
                registrosAfectados = CALMEVIAAccesoDatos.EjecutarSentenciaBloque(Command, parameter);

                // Links are read with the source type id taken from the row and written under the
                // new idAcpTipoActuacion. The child ids in each link are copied unchanged.
                DataTable dtPlantActuaciones = ConsultarActAutmaticasAct(long.Parse(drTipoActuación["idAcpTipoActuacion"].ToString()));
                if (dtPlantActuaciones != null)
                {
                    CopiarActAutmaticasAct(idAcpTipoActuacion, dtPlantActuaciones);
                }

            }
            else
                throw new Exception("Actuación ya existe en Producción");
        }

        /// <summary>
        /// Checks the target side through CALMEVIAAccesoDatos, unlike the Consulta methods, which
        /// read through CALMEVIAAccesoDatosLocal. Any row with the same code counts as existing,
        /// whatever its indActivo value.
        /// </summary>
        public static bool ValidaExisteTipoActuacion(string CodigoActuacion)
        {
            string Command = "SELECT     idAcpTipoActuacion, nombreTipoActuacion, codigoTipoActuacion" +
                " FROM AcpTipoActuacion WHERE     (codigoTipoActuacion = @codigoTipoActuacion)";

            List<SqlParameter> parameter = new List<SqlParameter>();
            parameter.Add(new SqlParameter("@codigoTipoActuacion", CodigoActuacion));

            DataTable dt = CALMEVIAAccesoDatos.EjecutarConsulta(Command, parameter);
            if (dt.Rows.Count > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Matches templates by exact name on the target side. On a match it writes the first row's
        /// id into IdAcpPlantilla and returns true; otherwise it leaves the ref argument as passed
        /// and returns false.
        /// </summary>
        public static bool ValidaExistePlantilla(string NombrePlantilla, ref Int64 IdAcpPlantilla)
        {
            string Command = "SELECT    IdAcpPlantilla"+
                            " FROM  AcpPlantilla  WHERE     (NombrePlantilla = @NombrePlantilla)";

            List<SqlParameter> parameter = new List<SqlParameter>();
            parameter.Add(new SqlParameter("@NombrePlantilla", NombrePlantilla));

            DataTable dt = CALMEVIAAccesoDatos.EjecutarConsulta(Command, parameter);
            if (dt.Rows.Count>0)
            {
                IdAcpPlantilla = Int64.Parse(dt.Rows[0]["IdAcpPlantilla"].ToString());
                return true;
            }else
                return false;
        }

        /// <summary>
        /// Computes the next key for tables whose ids are assigned here rather than by the
        /// database. The query yields MAX+1, or 100000000 when the column has no values, and the
        /// method adds one more before returning. For example, a maximum of 500 gives 501 from the
        /// query and 502 to the caller, and an empty table gives 100000001. Each call reads the
        /// current maximum, so rows inserted between calls are taken into account.
        /// </summary>
        public static Int64 Asignaid(string Campo, string tabla)
        {
            string consulta;
            Int64 id;
            // Column and table names cannot be SQL parameters, so each is wrapped in square
            // brackets with any ']' doubled, which keeps it a single bracketed identifier.
            string campoSeguro = "[" + Campo.Replace("]", "]]") + "]";
            string tablaSegura = "[" + tabla.Replace("]", "]]") + "]";
            consulta = "select 'max' = case WHEN max (" + campoSeguro + ") is NOT NULL THEN  max (" + campoSeguro + ")+1 WHEN max (" + campoSeguro + ") is NULL THEN  100000000 end from " + tablaSegura;
            id = Convert.ToInt64(CALMEVIAAccesoDatos.EjecutarConsultaBloque(consulta, null).Rows[0][0].ToString());
            // The CASE expression gives a non-positive value only when the largest stored value is
            // negative (a maximum of -1 gives 0); in that case 0 is returned instead of id+1.
            if (id > 0)
                return id + 1;
            else
                return 0;
        }

        /// <summary>
        /// Returns the target template id for the source row. When a template with the same name
        /// exists, its id is returned and no folders are copied. Otherwise the template is inserted
        /// with a new id. When exactly one row was written, its folders, attributes and list values
        /// are copied in depth-first order before the id is returned; any other count returns 0 and
        /// skips the folders.
        /// </summary>
        public static Int64 CopiarPlantilla(DataRow drPlantilla)
        {
            string sentencia;
            Int64 idAcpPlantilla = 0;
            Int64 RegistrosAfectados = 0;
            // On a match the ref argument receives the existing id; on no match it is replaced by
            // a newly assigned id below.
            if (!ValidaExistePlantilla(drPlantilla["NombrePlantilla"].ToString(), ref idAcpPlantilla))
            {
                idAcpPlantilla = Asignaid("IdAcpPlantilla", "AcpPlantilla");
                sentencia = "INSERT INTO AcpPlantilla (fechaAuditoria, usuarioAuditoria, tipoAuditoria, IdAcpPlantilla, NombrePlantilla, clase, descripcion) "+
                            "VALUES (GetDate(),@usuarioAuditoria,@tipoAuditoria, @IdAcpPlantilla,@NombrePlantilla,@clase,@descripcion)";

                List<SqlParameter> parameter = new List<SqlParameter>();
                parameter.Add(new SqlParameter("@usuarioAuditoria", drPlantilla["usuarioAuditoria"].ToString()));
                parameter.Add(new SqlParameter("@tipoAuditoria", "C"));
                parameter.Add(new SqlParameter("@IdAcpPlantilla", idAcpPlantilla));
                parameter.Add(new SqlParameter("@NombrePlantilla", drPlantilla["NombrePlantilla"].ToString()));
                parameter.Add(new SqlParameter("@clase", drPlantilla["clase"].ToString()));
                parameter.Add(new SqlParameter("@descripcion", drPlantilla["descripcion"].ToString()));
                
                RegistrosAfectados = CALMEVIAAccesoDatos.EjecutarSentenciaBloque(sentencia, parameter);
                // The folder lookup uses the idAcpTipoActuacion column that
                // ConsultaPlantillasActuación includes in the template row. It runs before the
                // insert count is checked.
                DataTable dtCarpeta = ConsultaCarpeta(Convert.ToInt64(drPlantilla["idAcpTipoActuacion"].ToString()));
                if (RegistrosAfectados == 1)
                {
                    if (dtCarpeta != null)
                    {
                        CopiarCarpeta(idAcpPlantilla, dtCarpeta);
                    }
                    return idAcpPlantilla;
                }
                else
                {
                    idAcpPlantilla = 0;
                    return idAcpPlantilla;
                }
            }
            else
                return idAcpPlantilla;
        }

        /// <summary>
        /// Copies each source folder under the new template with a new id, and copies its
        /// attributes straight after its insert, so one folder's whole subtree is written before
        /// the next folder starts. Returns 1 when every folder insert affected one row. A folder
        /// insert with any other count throws; a mismatched total removes the template through
        /// BorraPlantilla and then throws.
        /// </summary>
        public static Int64 CopiarCarpeta(Int64 idAcpPlantilla, DataTable dtCarpeta)
        {
            string sentencia;
            Int64 RegistrosAfectados = 0;
            foreach (DataRow drCarpeta in dtCarpeta.Rows)
            {
                // Asignaid reads the maximum again after the previous folder's insert. With no
                // other writers and a starting maximum of 500, the first folder gets 502 and the
                // second 504.
                Int64 idAcpCarpetaNuevo = Asignaid("idAcpCarpeta", "AcpCarpeta");               
                sentencia="INSERT INTO AcpCarpeta (fechaAuditoria, usuarioAuditoria, tipoAuditoria, idAcpCarpeta,nombreCarpeta, idAcpPlantilla) "+
                        "VALUES (GetDate(), @usuarioAuditoria, @tipoAuditoria,@idAcpCarpeta, @nombreCarpeta, @idAcpPlantilla)";

                List<SqlParameter> parameter = new List<SqlParameter>();
                parameter.Add(new SqlParameter("@usuarioAuditoria", drCarpeta["usuarioAuditoria"].ToString()));
                parameter.Add(new SqlParameter("@tipoAuditoria", "C"));
                parameter.Add(new SqlParameter("@idAcpCarpeta", idAcpCarpetaNuevo));
                parameter.Add(new SqlParameter("@nombreCarpeta", drCarpeta["nombreCarpeta"].ToString()));
                parameter.Add(new SqlParameter("@idAcpPlantilla", idAcpPlantilla));
                
                Int64 registrosCarpeta = CALMEVIAAccesoDatos.EjecutarSentenciaBloque(sentencia, parameter);

                // Attributes are looked up with the source folder id but inserted under
                // idAcpCarpetaNuevo. This attribute copy runs before this folder's own insert
                // count is examined.
                DataTable dtAtributo = ConsultaAcpAtributos(Convert.ToInt64(drCarpeta["idAcpCarpeta"].ToString()));
                if (dtAtributo != null)
                {
                    CopiarAtributo(idAcpCarpetaNuevo, dtAtributo, idAcpPlantilla);
                }
                RegistrosAfectados += registrosCarpeta;
                // This throw does not call BorraPlantilla itself, so rows already written for the
                // template stay until a caller removes them.
                if (registrosCarpeta != 1)
                    throw new Exception("Error Copiando Carpeta: " + drCarpeta["nombreCarpeta"].ToString());
            }
            if (RegistrosAfectados == dtCarpeta.Rows.Count)
                return 1;
            else
            {
                BorraPlantilla(idAcpPlantilla);
                throw new Exception("Error Copiando Carpeta");
            }
        }
        
        /// <summary>
        /// Inserts each source attribute under the new folder with a fresh id and the copied name,
        /// data type, required flag and range bounds. When the insert wrote one row, it then copies
        /// the attribute's allowed list values. Any other count deletes the whole template,
        /// including folders already copied, and throws with the attribute name. Returns 1 when the
        /// counts add up to the row count and -1 otherwise; CopiarCarpeta does not use the result.
        /// </summary>
        public static Int64 CopiarAtributo(Int64 idAcpCarpeta, DataTable dtAtributo, Int64 idAcpPlantilla)
        {
            string sentencia;
            Int64 RegistrosAfectados = 0;
            // The statement text is the same for every row, so it is built once outside the loop
            // and only the parameter list is rebuilt for each attribute.
            sentencia = "INSERT INTO AcpAtributo (fechaAuditoria, usuarioAuditoria, tipoAuditoria, idAcpAtributo, idAcpCarpeta, nombreAtributo, tipoDato, obligatorio, rangoInferior, rangoSuperior) " +
            "VALUES (GetDate(), @usuarioAuditoria, @tipoAuditoria, @idAcpAtributo, @idAcpCarpeta, @nombreAtributo, @tipoDato, @obligatorio, @rangoInferior, @rangoSuperior)";
            
            foreach (DataRow drAtributo in dtAtributo.Rows)
            {
                // A fresh maximum is read for each attribute. With no other writers, ids advance
                // by two per row because Asignaid adds one to MAX+1.
                Int64 idAcpAtributoNuevo = Asignaid("idAcpAtributo", "AcpAtributo");               
                                                
                List<SqlParameter> parameter = new List<SqlParameter>();
                parameter.Add(new SqlParameter("@usuarioAuditoria", drAtributo["usuarioAuditoria"].ToString()));
                parameter.Add(new SqlParameter("@tipoAuditoria", "C"));
                parameter.Add(new SqlParameter("@idAcpAtributo", idAcpAtributoNuevo));
                parameter.Add(new SqlParameter("@idAcpCarpeta", idAcpCarpeta));
                parameter.Add(new SqlParameter("@nombreAtributo", drAtributo["nombreAtributo"].ToString()));
                parameter.Add(new SqlParameter("@tipoDato", drAtributo["tipoDato"].ToString()));
                parameter.Add(new SqlParameter("@obligatorio", drAtributo["obligatorio"].ToString()));
                parameter.Add(new SqlParameter("@rangoInferior", drAtributo["rangoInferior"].ToString()));
                parameter.Add(new SqlParameter("@rangoSuperior", drAtributo["rangoSuperior"].ToString()));

                Int64 registrosAtributo = CALMEVIAAccesoDatos.EjecutarSentenciaBloque(sentencia, parameter);

                RegistrosAfectados += registrosAtributo;
                if (registrosAtributo == 1)
                {
                    // Allowed values are read by the source attribute id and written under
                    // idAcpAtributoNuevo. idAcpPlantilla is passed down so that a failure there
                    // can remove the template.
                    DataTable dtValorPermitidolista = ConsultaValorPermitodoLista(Convert.ToInt64(drAtributo["idAcpAtributo"].ToString()));
                    if (dtValorPermitidolista != null)
                        CopiarValorPermitidolista(idAcpAtributoNuevo, dtValorPermitidolista, idAcpPlantilla);
                }
                else
                {
                    // Removes every row already written under this template, including earlier
                    // folders, before the exception travels up through CopiarCarpeta and
                    // CopiarPlantilla.
                    BorraPlantilla(idAcpPlantilla);
                    throw new Exception("Error Copiando Atributo: " + drAtributo["nombreAtributo"].ToString());
                }
            }
            if (RegistrosAfectados == dtAtributo.Rows.Count)
                return 1;
            else
                return -1;
        }

        /// <summary>
        /// Copies each allowed list value under the new attribute with its own Asignaid id,
        /// internal value, display name and audit user. The counts are summed over the loop and
        /// compared only at the end, after every row was attempted. If the total differs from the
        /// number of source rows, the whole template is deleted and an exception is thrown.
        /// </summary>
        public static Int64 CopiarValorPermitidolista(Int64 idAcpAtributo, DataTable dtValorPermitidolista, Int64 idAcpPlantilla)
        {
            string Command;
            Int64 RegistrosAfectados = 0;
            Command = "INSERT INTO AcpValorPermitidoLista (idAcpValorPermitidoLista, idAcpAtributo, valorInterno, nombreValorPermitidoLista, fechaAuditoria, usuarioAuditoria, tipoAuditoria)" +
                " VALUES (@idAcpValorPermitidoLista, @idAcpAtributo, @valorInterno, @nombreValorPermitidoLista, GetDate(), @usuarioAuditoria, @tipoAuditoria)";

            foreach (DataRow drValorPermitidolista in dtValorPermitidolista.Rows)
            {
                Int64 idValorPermitidoListaN = Asignaid("idAcpValorPermitidoLista", "AcpValorPermitidoLista");            
                                                              
                List<SqlParameter> parameter = new List<SqlParameter>();
                parameter.Add(new SqlParameter("@idAcpValorPermitidoLista", idValorPermitidoListaN));
                parameter.Add(new SqlParameter("@idAcpAtributo", idAcpAtributo));
                parameter.Add(new SqlParameter("@valorInterno", drValorPermitidolista["valorInterno"].ToString()));
                parameter.Add(new SqlParameter("@nombreValorPermitidoLista", drValorPermitidolista["nombreValorPermitidoLista"].ToString()));
                parameter.Add(new SqlParameter("@usuarioAuditoria", drValorPermitidolista["usuarioAuditoria"].ToString()));
                parameter.Add(new SqlParameter("@tipoAuditoria", "C"));

                RegistrosAfectados += Convert.ToInt64(CALMEVIAAccesoDatos.EjecutarSentenciaBloque(Command, parameter));               
            }
            if (RegistrosAfectados == dtValorPermitidolista.Rows.Count)
                return 1;
            else
            {
                BorraPlantilla(idAcpPlantilla);
                throw new Exception("Error Copiando Valor permitido lista");
            }
        }

        /// <summary>
        /// Writes one automatic-actuation link per source row, with the new type as parent and the
        /// source child id unchanged. Unlike the other copy methods, it calls Asignaid once and
        /// then adds one per row, so three rows starting from 700 get ids 700, 701 and 702. Insert
        /// counts are not examined.
        /// </summary>
        public static void CopiarActAutmaticasAct(Int64 IdAcpActuacion, DataTable dtActAtomaticas)
        {
            string Command;
            Int64 id= Asignaid("idAcpActuacionAutomatica", "AcpActuacionAutomatica");

            foreach(DataRow drActAut in dtActAtomaticas.Rows)
            {
                    Command="INSERT INTO AcpActuacionAutomatica  (idAcpActuacionAutomatica, idAcpTipoActuacionPadre, idAcpTipoActuacionHija, fechaAuditoria, usuarioAuditoria, tipoAuditoria) "+
                    " VALUES     (@idAcpActuacionAutomatica, @idAcpTipoActuacionPadre, @idAcpTipoActuacionHija, GetDate(), @usuarioAuditoria, @tipoAuditoria)";
                    
                    List<SqlParameter> parameter = new List<SqlParameter>();
                    parameter.Add(new SqlParameter("@idAcpActuacionAutomatica", id));
                    parameter.Add(new SqlParameter("@idAcpTipoActuacionPadre", IdAcpActuacion));
                    parameter.Add(new SqlParameter("@idAcpTipoActuacionHija", drActAut["idAcpTipoActuacionHija"].ToString()));
                    parameter.Add(new SqlParameter("@usuarioAuditoria", drActAut["usuarioAuditoria"].ToString()));
                    parameter.Add(new SqlParameter("@tipoAuditoria", "C"));

                    CALMEVIAAccesoDatos.EjecutarSentenciaBloque(Command, parameter);
                    // The id is incremented locally instead of calling Asignaid again, so rows
                    // inserted by other callers in between are not seen.
                    id = id + 1;
                
            }
        }

        /// <summary>
        /// Reads the automatic links of a source type through the local source. Returns null when
        /// the type has none, which CopiarTipoActuacion uses to skip the link copy.
        /// </summary>
        public static DataTable ConsultarActAutmaticasAct(Int64 IdAcpActuacionPadre)
        {
            string Command = "SELECT     idAcpActuacionAutomatica, idAcpTipoActuacionPadre, idAcpTipoActuacionHija, fechaAuditoria, usuarioAuditoria, tipoAuditoria " +
                             "FROM  AcpActuacionAutomatica " +
                             "WHERE     (idAcpTipoActuacionPadre = @idAcpTipoActuacionPadre)";

            List<SqlParameter> parameter = new List<SqlParameter>();
            parameter.Add(new SqlParameter("@idAcpTipoActuacionPadre", IdAcpActuacionPadre));
          
            DataTable dtActuacionAutomaticas = CALMEVIAAccesoDatosLocal.EjecutarConsulta(Command, parameter);
            if (dtActuacionAutomaticas.Rows.Count > 0)
                return dtActuacionAutomaticas;
            else
                return null;
        }

        /// <summary>
        /// Deletes a template and everything under it, bottom-up: list values, then attributes,
        /// then folders, then the template row. Each DELETE reaches its rows through joins that
        /// start from AcpPlantilla, so the order matters: deleting folders first would leave no
        /// join path to their attributes and values. AcpTipoActuacion rows that point at the
        /// template are not touched.
        /// </summary>
        public static void BorraPlantilla(Int64 IdAcpPlantilla)
        {
            string Command = "DELETE FROM AcpValorPermitidoLista FROM  AcpAtributo LEFT OUTER JOIN " +
                      "AcpValorPermitidoLista ON AcpAtributo.idAcpAtributo = AcpValorPermitidoLista.idAcpAtributo RIGHT OUTER JOIN " +
                      "AcpCarpeta ON AcpAtributo.idAcpCarpeta = AcpCarpeta.idAcpCarpeta RIGHT OUTER JOIN " +
                      "AcpPlantilla ON AcpCarpeta.idAcpPlantilla = AcpPlantilla.IdAcpPlantilla " +
                      "WHERE (AcpPlantilla.IdAcpPlantilla = @IdAcpPlantilla)";

            List<SqlParameter> parameter = new List<SqlParameter>();
            parameter.Add(new SqlParameter("@IdAcpPlantilla", IdAcpPlantilla));

            CALMEVIAAccesoDatos.EjecutarSentencia(Command, parameter);

            Command = "DELETE FROM AcpAtributo FROM         AcpAtributo RIGHT OUTER JOIN "+
                        "AcpCarpeta ON AcpAtributo.idAcpCarpeta = AcpCarpeta.idAcpCarpeta RIGHT OUTER JOIN "+
                      "AcpPlantilla ON AcpCarpeta.idAcpPlantilla = AcpPlantilla.IdAcpPlantilla "+
                      "WHERE     (AcpPlantilla.IdAcpPlantilla = @IdAcpPlantilla)";

            List<SqlParameter> parameter1 = new List<SqlParameter>();
            parameter1.Add(new SqlParameter("@IdAcpPlantilla", IdAcpPlantilla));

            CALMEVIAAccesoDatos.EjecutarSentencia(Command, parameter1);

            Command = "DELETE FROM AcpCarpeta FROM   AcpCarpeta RIGHT OUTER JOIN " +
                      "AcpPlantilla ON AcpCarpeta.idAcpPlantilla = AcpPlantilla.IdAcpPlantilla "+
                      "WHERE (AcpPlantilla.IdAcpPlantilla = @IdAcpPlantilla)";

            List<SqlParameter> parameter2 = new List<SqlParameter>();
            parameter2.Add(new SqlParameter("@IdAcpPlantilla", IdAcpPlantilla));

            CALMEVIAAccesoDatos.EjecutarSentencia(Command, parameter2);

            Command = "DELETE FROM AcpPlantilla WHERE (IdAcpPlantilla = @IdAcpPlantilla)";
            List<SqlParameter> parameter3 = new List<SqlParameter>();
            parameter3.Add(new SqlParameter("@IdAcpPlantilla", IdAcpPlantilla));

            CALMEVIAAccesoDatos.EjecutarSentencia(Command, parameter3);
        }

        /// <summary>
        /// Removes only the AcpTipoActuacion row with the given id; its template and automatic
        /// links are not deleted here.
        /// </summary>
        public static void BorraTipoActuación(Int64 idAcpTipoActuacion)
        {
            string Command = "DELETE FROM AcpTipoActuacion WHERE     (idAcpTipoActuacion = @idAcpTipoActuacion)";
            List<SqlParameter> parameter = new List<SqlParameter>();
            parameter.Add(new SqlParameter("@idAcpTipoActuacion", idAcpTipoActuacion));

            CALMEVIAAccesoDatos.EjecutarSentencia(Command, parameter);        
        }

        #endregion

        #region ELIMINAR ACTUACIÓNES
        
        /// <summary>
        /// Lists the actuations of one case for display, with their state, professional and
        /// affected person. Each full name joins four name parts with single spaces, and a part
        /// equal to a single space becomes an empty string. SQL Server ignores trailing spaces when
        /// comparing, so an empty part matches too. Because every join is INNER, an actuation is
        /// left out when any joined row is missing, such as the professional's user or the branch
        /// in VGenSucursales.
        /// </summary>
        public static DataTable ConsultaActucionesPet(string CodigoCaso)
        {
            DataTable dtConsultaActPet;
            string Command = "SELECT  AcpActuacion.usuarioauditoria, AcpActuacion.idacpactuacion, BenCaso.codigoCaso AS Peticion, AcpActuacion.fechaActuacion AS [Fecha Actuacion], " +
            "AcpTipoActuacion.codigoTipoActuacion AS [Codigo Tipo Actuacion], AcpTipoActuacion.nombreTipoActuacion AS [Nombre Tipo Actuacion], " +
            "AcpEstado.nombreEstado AS [Estado Peticion],   GenPersona.numeroDocIdentificacion AS [Identificacion Profesional], " +
            "CASE GenPersona.primerNombre  "+
            "WHEN ' ' THEN ''  "+
            "WHEN NULL THEN ''  "+
            "ELSE  GenPersona.primerNombre  "+
            "END+' '+  "+
            "CASE GenPersona.segundoNombre  "+
            "WHEN ' ' THEN ''     "+
            "WHEN NULL THEN ''     "+
            "ELSE  GenPersona.segundoNombre    "+
            "END+' '+  "+
            "CASE GenPersona.primerApellido  "+
            "WHEN ' ' THEN ''   "+
            "WHEN NULL THEN ''     "+
            "ELSE  GenPersona.primerApellido   "+
            "END+' '+  "+
            "CASE GenPersona.segundoApellido  "+
            "WHEN ' ' THEN ''    "+
            "WHEN NULL THEN ''     "+
            "ELSE  GenPersona.segundoApellido   "+
            "END  AS Profesional  ,  "+       
            "GenPersona_1.numeroDocIdentificacion AS [Identificacion Afectado/Beneficiario],  "+
            "CASE GenPersona_1.primerNombre "+
            "WHEN ' ' THEN '' "+
            "WHEN NULL THEN '' "+
            "ELSE  GenPersona_1.primerNombre "+
            "END+' '+ "+
            "CASE GenPersona_1.segundoNombre  "+
            "WHEN ' ' THEN '' "+
            "WHEN NULL THEN '' "+
            "ELSE  GenPersona_1.segundoNombre "+
            "END+' '+"+
            "CASE GenPersona_1.primerApellido  "+
            "WHEN ' ' THEN '' "+
            "WHEN NULL THEN '' "+
            "ELSE  GenPersona_1.primerApellido "+
            "END+' '+ "+
            "CASE GenPersona_1.segundoApellido "+
            "WHEN ' ' THEN '' "+
            "WHEN NULL THEN '' "+
            "ELSE  GenPersona_1.segundoApellido "+
            "END  AS [Afectado/Beneficiario]  FROM  "+
                         
            "BenCaso INNER JOIN  "+
            "AcpActuacion ON AcpActuacion.idBenCaso = BenCaso.idBenCaso INNER JOIN  "+
            "AcpTipoActuacion ON AcpActuacion.idAcpTipoActuacion = AcpTipoActuacion.idAcpTipoActuacion  INNER JOIN "+
  
            "AcpEstado ON AcpActuacion.idAcpEstado = AcpEstado.idAcpEstado INNER JOIN  "+
            "ProProfesional ON AcpActuacion.idProProfesional = ProProfesional.idProProfesional INNER JOIN  "+
            "GenUsuario ON ProProfesional.idProProfesional = GenUsuario.idProProfesional INNER JOIN  "+
            "GenPersona ON GenUsuario.idGenPersona = GenPersona.idGenPersona INNER JOIN  "+
            "VGenSucursales ON BenCaso.ARB_CONT_REPORTADO_EN = VGenSucursales.ARB_CONT INNER JOIN "+
           
            "GenPersona AS GenPersona_1 ON BenCaso.idGenPersona = GenPersona_1.idGenPersona "+

            "WHERE  (BenCaso.codigoCaso = @codigoCaso)";      

            List<SqlParameter> parameter = new List<SqlParameter>();
            parameter.Add(new SqlParameter("@CodigoCaso", CodigoCaso));

            dtConsultaActPet = CALMEVIAAccesoDatos.EjecutarConsulta(Command, parameter);
            return dtConsultaActPet;
        }

        /// <summary>
        /// True when the actuation's type appears in GenActuacionesAutomaticas. Type code 'PRD_160'
        /// is always reported as not automatic. BorraActuacionPet uses the result to decide whether
        /// role 1000 is required for a delete.
        /// </summary>
        public static bool ValidaEsActAutomatica(Int64 IdAcpActuacion)
        {
            DataTable dtActAumatica;
            string Command = "SELECT AcpTipoActuacion.codigoTipoActuacion, AcpTipoActuacion.nombreTipoActuacion, GenActuacionesAutomaticas.idGenActuacionAutomatica " +
                            "FROM AcpActuacion INNER JOIN AcpTipoActuacion ON AcpActuacion.idAcpTipoActuacion = AcpTipoActuacion.idAcpTipoActuacion " +
                            "INNER JOIN GenActuacionesAutomaticas ON AcpTipoActuacion.idAcpTipoActuacion = GenActuacionesAutomaticas.idAcpTipoActuacion " +
                            "WHERE     (AcpActuacion.idAcpActuacion = @IdAcpActuacion)"+
                            "AND (AcpTipoActuacion.codigoTipoActuacion <> 'PRD_160')";

        List<SqlParameter> parameter = new List<SqlParameter>();
            parameter.Add(new SqlParameter("@IdAcpActuacion", IdAcpActuacion));

            dtActAumatica = CALMEVIAAccesoDatos.EjecutarConsulta(Command, parameter);
            if (dtActAumatica.Rows.Count > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Sets one actuation's state. When the UPDATE touched a row, it appends the row's
        /// idacpActuacion and IdAcpestado column values to CopiaActupdateEstado as a '/n'-prefixed
        /// 'id;state' entry.
        /// </summary>
        public static void ActulizaEstadoAct(DataRow acpActuacion, Int64 IdAcpestado)
        {
            string Command = "UPDATE AcpActuacion SET idAcpEstado = @IdAcpestado WHERE     (idAcpActuacion = @idacpActuacion)";
            List<SqlParameter> parameter = new List<SqlParameter>();
            parameter.Add(new SqlParameter("@idacpActuacion", acpActuacion["idacpActuacion"]));           
            parameter.Add(new SqlParameter("@IdAcpestado", IdAcpestado));        

            int regAfectados =CALMEVIAAccesoDatos.EjecutarSentencia(Command, parameter);
            if (regAfectados > 0)
            {
                // CopiaActupdateEstado is thread-static, so entries build up per thread across
                // calls until ActulizaEstadoPet resets it.
                CopiaActupdateEstado = CopiaActupdateEstado + "/n" + acpActuacion["idacpActuacion"] + ";" + acpActuacion["IdAcpestado"];
            }
        }

        /// <summary>
        /// Returns every column of the case with the given code. ActulizaEstadoPet reads its first
        /// row, so the case must exist when it is called from there.
        /// </summary>
        public static DataTable consultaPet(string CodigoCaso)
        {
            string Command = "select * from  BenCaso where codigocaso=@codigoCaso";

            List<SqlParameter> parameter = new List<SqlParameter>();
            parameter.Add(new SqlParameter("@codigoCaso", CodigoCaso));
            DataTable dtPet = CALMEVIAAccesoDatos.EjecutarConsulta(Command, parameter);

            return dtPet;
        }
       
        /// <summary>
        /// Rebuilds the thread-static log strings for one case. When utilidad is 'recalculo', it
        /// also recomputes the state of each actuation and of the case, processing actuations in
        /// date order with a running state and weight that both start at -1. Any other utilidad
        /// value, such as the 'borrar' passed by BorraActuacionPet, skips the recalculation and
        /// only takes the snapshot of the case row.
        /// </summary>
        public static void ActulizaEstadoPet(string CodigoCaso, string usuario, string utilidad)
        {

            // Each row pairs an actuation with the state of its type (idAcpEstado, pesoEstado) and
            // the state stored on the actuation itself (EstActVsPet). The loop relies on the ORDER
            // BY on fechaActuacion; the consecutivo column is not read below.
            string Command = 
            "SELECT  Row_Number() Over (partition by BenCaso.idbencaso order by fechaActuacion asc) consecutivo,  AcpActuacion.idBenCaso, AcpActuacion.IdAcpActuacion, AcpActuacion.fechaActuacion, AcpTipoActuacion.CodigoTipoActuacion," +
            " AcpActuacion.idAcpEstado as EstActVsPet ,AcpEstado.idAcpEstado, AcpEstado.nombreEstado, AcpEstado.pesoEstado, AcpTipoActuacion.indActuacionCambioEstado "+        
            "FROM AcpActuacion INNER JOIN " +
            "BenCaso ON AcpActuacion.idBenCaso = BenCaso.idBenCaso INNER JOIN "+
            "AcpTipoActuacion ON AcpActuacion.idAcpTipoActuacion = AcpTipoActuacion.idAcpTipoActuacion INNER JOIN "+
            "AcpEstado ON AcpTipoActuacion.idAcpEstado = AcpEstado.idAcpEstado "+
            "WHERE     (BenCaso.codigoCaso = @codigoCaso) ORDER BY AcpActuacion.fechaActuacion";

            List<SqlParameter> parameter = new List<SqlParameter>();
            parameter.Add(new SqlParameter("@codigoCaso", CodigoCaso));
            // Both log strings are reset here, dropping whatever an earlier call on this thread
            // left behind. InsertLogAct reads them after this method returns.
            CopiaRegistroPetActualizada = "";
            CopiaActupdateEstado = "idacpActuacion;IdAcpestado";

            DataTable dtAcPet = CALMEVIAAccesoDatos.EjecutarConsulta(Command, parameter);

            Int64 id = -1;
            Int32 pesoAnt = -1;

            // Only the exact, case-sensitive literal 'recalculo' enables the loop and the BenCaso
            // update.
            if (utilidad == "recalculo")
            {
                foreach (DataRow drAca in dtAcPet.Rows)
                {
                    // A type with indActuacionCambioEstado 'N' always imposes its state, even a
                    // lighter one. Any other flag value moves the state only when its weight is at
                    // least the current one. Example in date order: A ('N', state 10, weight 2), B
                    // (other flag, state 11, weight 1), C (other flag, state 12, weight 3). After
                    // A the state is 10; B keeps 10 because 1 < 2; C switches to 12.
                    if (drAca["indActuacionCambioEstado"].ToString() == "N")
                    {

                        id = Int64.Parse(drAca["idAcpEstado"].ToString());
                        pesoAnt = Int32.Parse(drAca["pesoEstado"].ToString());
                    }
                    else
                    {
                        if (pesoAnt <= Int32.Parse(drAca["pesoEstado"].ToString()))
                        {
                            id = Int64.Parse(drAca["idAcpEstado"].ToString());
                            pesoAnt = Int32.Parse(drAca["pesoEstado"].ToString());
                        }
                    }

                    // The comparison uses the running state after this row, so each actuation is
                    // stored with the state the case had reached at that point. In the example
                    // above, B would be stored as 10.
                    if (id != Int64.Parse(drAca["EstActVsPet"].ToString()))
                    {
                        ActulizaEstadoAct(drAca, id);
                    }
                }

                // TipoAuditoria is written as the literal 'M'. fechaauditoria takes the
                // application's local DateTime.Now, not the database clock that GetDate() gives
                // elsewhere.
                Command = "UPDATE    BenCaso SET idAcpEstado =@idAcpEstado, fechaUltimaActuacion =@fechaUltimaActuacion," +
                        "UsuarioAuditoria=@UsuarioAuditoria,fechaauditoria=@fechaauditoria,TipoAuditoria='M' WHERE (codigoCaso = @codigoCaso)" ;

                
                List<SqlParameter> parameterM = new List<SqlParameter>();
                parameterM.Add(new SqlParameter("@codigoCaso", CodigoCaso));
                parameterM.Add(new SqlParameter("@idAcpEstado", id));
                // The ORDER BY makes the last row the latest actuation, and its date becomes
                // fechaUltimaActuacion. With no rows, Rows[Count - 1] is Rows[-1] and throws, so
                // the case needs at least one actuation.
                parameterM.Add(new SqlParameter("@fechaUltimaActuacion", dtAcPet.Rows[dtAcPet.Rows.Count - 1]["fechaActuacion"]));               
                parameterM.Add(new SqlParameter("@UsuarioAuditoria", usuario));
                parameterM.Add(new SqlParameter("@fechaauditoria", DateTime.Now));

                CALMEVIAAccesoDatos.EjecutarSentencia(Command, parameterM);

            }//Hasta aqui va el recalculo de Estados

            // The snapshot is taken after the update, so it shows the case as it now stands. Every
            // column value is converted with ToString and followed by '|', the last one included,
            // so three columns give 'a|b|c|'. Rows[0] requires the case to exist.
            DataTable dtPetActualizada = consultaPet(CodigoCaso);

            for (int a = 0; a < dtPetActualizada.Columns.Count; a++)
            {
                CopiaRegistroPetActualizada = CopiaRegistroPetActualizada + dtPetActualizada.Rows[0][a].ToString() + "|";
            }        
        }

        /// <summary>
        /// Deletes one actuation of a case and returns a message for the user. Automatic actuations
        /// can be deleted only with perfil '1000', and then lose their template values, involved
        /// persons and group details. Other actuations always lose values and involved persons, and
        /// lose group details only for role 1000. After a delete that affected a row, the case
        /// snapshot is refreshed and the deletion is logged.
        /// </summary>
        public static string BorraActuacionPet(Int64 IdAcpActuacion, string CodigoCaso, string usuario, string ticket, string perfil)
        {
            // With utilidad 'borrar', ActulizaEstadoPet skips the state recalculation and only
            // refreshes the snapshot.
            string utilidad = "borrar";
            //Se guarda un copia de lat actuacion que se esta borrando para hacer el cargue del log
            string Command = "SELECT * FROM AcpActuacion WHERE (idAcpActuacion = @idAcpActuacion)";

            List<SqlParameter> parameter = new List<SqlParameter>();
            parameter.Add(new SqlParameter("@idAcpActuacion", IdAcpActuacion));
            // The row is read before any delete because InsertLogAct needs it after the actuation
            // is gone.
            DataTable dtActEliminar = CALMEVIAAccesoDatos.EjecutarConsulta(Command, parameter);

            Command = "DELETE  FROM  AcpActuacion WHERE (idAcpActuacion = @idAcpActuacion)";

            List<SqlParameter> parameter2 = new List<SqlParameter>();
            parameter2.Add(new SqlParameter("@idAcpActuacion", IdAcpActuacion));

            // In both branches the dependent rows are deleted, and each helper writes its own log
            // copy, before the AcpActuacion row itself is deleted.
            if (ValidaEsActAutomatica(IdAcpActuacion))
            {
                if (perfil == "1000")
                {
                    //Eliminar Plantilla
                    BorraValoresPlantillaAct(IdAcpActuacion);
                    //Eliminar Involucrados
                    BorrainvolucradosAct(IdAcpActuacion);
                    //Eliminar detalle grupal
                    BorraGrupalAct(IdAcpActuacion);
                    //Eliminar Actuacion
                    int regEliminados = CALMEVIAAccesoDatos.EjecutarSentencia(Command, parameter2);
                    if (regEliminados > 0)
                    {
                        // This call must come before InsertLogAct. It fills
                        // CopiaRegistroPetActualizada and resets CopiaActupdateEstado to its
                        // header, and InsertLogAct copies both into the deletion record.
                        ActulizaEstadoPet(CodigoCaso, usuario, utilidad);
                        // A result of 1 means the log row was written; otherwise the message asks
                        // the user to report the case and the deleted actuation.
                        int regisLog = InsertLogAct(dtActEliminar, ticket, "Eliminar", usuario);
                        if (regisLog == 1)
                        {
                            return "Actuación eliminada con exito, Estado de la petición Actualizado. Número de Actuaciones eliminadas: " + regEliminados.ToString() + "Registro de log Aplicación creado";
                        }
                        else
                        {
                            return "Actuación eliminada con exito, Estado de la petición Actualizado. Número de Actuaciones eliminadas: " + regEliminados.ToString() + "Registro de log no guardado reporte al administrador numero de petición y datos actuación eliminada";
                        }
                    }
                }
                else
                {
                    // With any other profile nothing is deleted for an automatic actuation, not
                    // even its dependent rows.
                    return "Actuación Seleccionada es Automatica y no puede ser Eliminada";
                }

            }
            else
            {
                BorraValoresPlantillaAct(IdAcpActuacion);
                BorrainvolucradosAct(IdAcpActuacion);
                // For a non-automatic actuation, group details are the only dependent rows whose
                // removal depends on the profile; without role 1000 they remain.
                if (perfil == "1000")  //Por si es administrador
                {
                    BorraGrupalAct(IdAcpActuacion);
                }
                int regEliminados = CALMEVIAAccesoDatos.EjecutarSentencia(Command, parameter2);
                if (regEliminados > 0)
                {
                    ActulizaEstadoPet(CodigoCaso, usuario, utilidad);
                    int regisLog = InsertLogAct(dtActEliminar, ticket, "Eliminar", usuario);
                    if (regisLog == 1)
                    {
                        return "Actuación eliminada con exito, Estado de la petición Actualizado. Número de Actuaciones eliminadas: " + regEliminados.ToString() + "Registro de log Aplicación creado";
                    }
                    else
                    {
                        return "Actuación eliminada con exito, Estado de la petición Actualizado. Número de Actuaciones eliminadas: " + regEliminados.ToString() + "Registro de log no guardado reporte al administrador numero de petición y datos actuación eliminada";
                    }
                }
            }
            // Reached when the DELETE removed no row in either branch, including an automatic
            // actuation whose row was already gone when role 1000 tried to delete it.
            return "La actuación no fue eliminada: no se encontró en la petición";
        }

        #endregion

        #region COPIAR PETICIONES

        /// <summary>
        /// Inserts a copy of the first row of Actuacion for the given user. The new idAcpActuacion
        /// is computed inside the statement as MAX(idAcpActuacion)+1. fechaActuacion and
        /// fechaTranscripcion take the server time instead of the source values. The affected-row
        /// count is not returned.
        /// </summary>
        public static void InsertActuaciones(DataTable Actuacion, string usuario)
        {
            string Command = "INSERT INTO AcpActuacion ( fechaAuditoria, usuarioAuditoria, tipoAuditoria, idAcpActuacion, idBenCaso, idAcpEstado, idProProfesional, idAcpTipoActuacion, EMP_CODI, ARB_SUCU, descripcion, fechaActuacion, comentarios, documentoAsociado, fechaTranscripcion, indAplicado, hora, claseActuacion, profesionalDirecciona) " +
                             "VALUES     (Getdate(), @usuarioAuditoria, @tipoAuditoria, (SELECT MAX(idAcpActuacion)+1 FROM AcpActuacion), @idBenCaso, @idAcpEstado, @idProProfesional, @idAcpTipoActuacion, @EMP_CODI, @ARB_SUCU, @descripcion, Getdate(), @comentarios, @documentoAsociado, Getdate(), @indAplicado, @hora, @claseActuacion, @profesionalDirecciona)";

            List<SqlParameter> parametros = new List<SqlParameter>();
              
            parametros.Add(new SqlParameter("@usuarioAuditoria ", usuario));
            parametros.Add(new SqlParameter("@tipoAuditoria", Actuacion.Rows[0]["tipoAuditoria"]));
            parametros.Add(new SqlParameter("@idBenCaso", Actuacion.Rows[0]["idBenCaso"]));
            parametros.Add(new SqlParameter("@idAcpEstado", Actuacion.Rows[0]["idAcpEstado"]));
            parametros.Add(new SqlParameter("@idProProfesional", Actuacion.Rows[0]["idProProfesional"]));
            parametros.Add(new SqlParameter("@idAcpTipoActuacion", Actuacion.Rows[0]["idAcpTipoActuacion"]));
            parametros.Add(new SqlParameter("@EMP_CODI", Actuacion.Rows[0]["EMP_CODI"]));
            parametros.Add(new SqlParameter("@ARB_SUCU", Actuacion.Rows[0]["ARB_SUCU"]));
            parametros.Add(new SqlParameter("@descripcion", Actuacion.Rows[0]["descripcion"]));
            parametros.Add(new SqlParameter("@comentarios", Actuacion.Rows[0]["comentarios"]));
            parametros.Add(new SqlParameter("@documentoAsociado", Actuacion.Rows[0]["documentoAsociado"]));
            parametros.Add(new SqlParameter("@indAplicado", Actuacion.Rows[0]["indAplicado"]));
            parametros.Add(new SqlParameter("@hora", Actuacion.Rows[0]["hora"]));
            parametros.Add(new SqlParameter("@claseActuacion", Actuacion.Rows[0]["claseActuacion"]));
            parametros.Add(new SqlParameter("@profesionalDirecciona", Actuacion.Rows[0]["profesionalDirecciona"]));

            int registrosAfectados = CALMEVIAAccesoDatos.EjecutarSentencia(Command, parametros);

        }

        #endregion
        #region INVOLUCRADOS

        /// <summary>
        /// Saves the actuation's attribute values, then deletes them. When any row was deleted, it
        /// copies every saved row, with its original audit fields, into
        /// LogAcpValorAtributoActuacionEliminado through CALMEVIAAccesoDatosAdminSIM. Reading
        /// before deleting is what lets the log keep the removed values. The log inserts' counts
        /// are not examined.
        /// </summary>
        public static void BorraValoresPlantillaAct(Int64 IdAcpActuacion)
        {
            string Command = "SELECT     idAcpValorAtributoActuacion, idAcpAtributo, idAcpActuacion, idBenCaso, valor, fechaAuditoria, usuarioAuditoria, tipoAuditoria FROM  AcpValorAtributoActuacion WHERE (idAcpActuacion = @idAcpActuacion)";
            List<SqlParameter> parameter = new List<SqlParameter>();
            parameter.Add(new SqlParameter("@idAcpActuacion", IdAcpActuacion));

            DataTable dtAcpValoreActuacion = CALMEVIAAccesoDatos.EjecutarConsulta(Command, parameter);

            Command = "DELETE FROM AcpValorAtributoActuacion WHERE  (idAcpActuacion = @idAcpActuacion)";

            List<SqlParameter> parameter2 = new List<SqlParameter>();
            parameter2.Add(new SqlParameter("@idAcpActuacion", IdAcpActuacion));

            int regAfectados = CALMEVIAAccesoDatos.EjecutarSentencia(Command, parameter2);

            if (regAfectados > 0)
            {
                foreach (DataRow drAcpValor in dtAcpValoreActuacion.Rows)
                {
                    Command = "INSERT INTO LogAcpValorAtributoActuacionEliminado (idAcpValorAtributoActuacion, idAcpAtributo, idAcpActuacion, idBenCaso, valor, fechaAuditoria, usuarioAuditoria, tipoAuditoria)" +
                    "VALUES     (@idAcpValorAtributoActuacion,@idAcpAtributo,@idAcpActuacion,@idBenCaso,@valor,@fechaAuditoria,@usuarioAuditoria,@tipoAuditoria)";
                        
                        List<SqlParameter> parameter3 = new List<SqlParameter>();
                        parameter3.Add(new SqlParameter("@idAcpValorAtributoActuacion", drAcpValor["idAcpValorAtributoActuacion"]));
                        parameter3.Add(new SqlParameter("@idAcpAtributo", drAcpValor["idAcpAtributo"]));
                        parameter3.Add(new SqlParameter("@idAcpActuacion", drAcpValor["idAcpActuacion"]));
                        parameter3.Add(new SqlParameter("@idBenCaso", drAcpValor["idBenCaso"]));
                        parameter3.Add(new SqlParameter("@valor", drAcpValor["valor"]));
                        parameter3.Add(new SqlParameter("@fechaAuditoria", drAcpValor["fechaAuditoria"]));
                        parameter3.Add(new SqlParameter("@usuarioAuditoria", drAcpValor["usuarioAuditoria"]));
                        parameter3.Add(new SqlParameter("@tipoAuditoria", drAcpValor["tipoAuditoria"]));                     
                        
                        CALMEVIAAccesoDatosAdminSIM.EjecutarSentencia(Command, parameter3);               
                    
                }
            }

        }

        /// <summary>
        /// Same save, delete and log pattern as BorraValoresPlantillaAct, for the persons involved
        /// in the actuation. Rows go to LogAcpInvolucradoEliminado only when the delete affected at
        /// least one row.
        /// </summary>
        public static void BorrainvolucradosAct(Int64 IdAcpActuacion)
        {
            string Command = "SELECT     idAcpInvolucrado, idAcpActuacion, idGenPersona, fechaAuditoria, usuarioAuditoria, tipoAuditoria FROM AcpInvolucrado WHERE (idAcpActuacion = @idAcpActuacion)";
            List<SqlParameter> parameter = new List<SqlParameter>();
            parameter.Add(new SqlParameter("@idAcpActuacion", IdAcpActuacion));

            DataTable dtAcpInvolucrados = CALMEVIAAccesoDatos.EjecutarConsulta(Command, parameter);

            Command = "delete dbo.AcpInvolucrado WHERE  (idAcpActuacion = @idAcpActuacion)";

            List<SqlParameter> parameter2 = new List<SqlParameter>();
            parameter2.Add(new SqlParameter("@idAcpActuacion", IdAcpActuacion));

            int regAfectados = CALMEVIAAccesoDatos.EjecutarSentencia(Command, parameter2);

            if (regAfectados > 0)
            {
                foreach (DataRow drAcpInv in dtAcpInvolucrados.Rows)
                {
                    Command = "INSERT  INTO  LogAcpInvolucradoEliminado (idAcpInvolucrado, idAcpActuacion, idGenPersona, fechaAuditoria, usuarioAuditoria, tipoAuditoria)" +
                    "VALUES     (@idAcpInvolucrado,@idAcpActuacion,@idGenPersona,@fechaAuditoria,@usuarioAuditoria,@tipoAuditoria)";

                    List<SqlParameter> parameter3 = new List<SqlParameter>();
                    parameter3.Add(new SqlParameter("@idAcpInvolucrado", drAcpInv["idAcpInvolucrado"]));
                    parameter3.Add(new SqlParameter("@idAcpActuacion", drAcpInv["idAcpActuacion"]));
                    parameter3.Add(new SqlParameter("@idGenPersona", drAcpInv["idGenPersona"]));
                    parameter3.Add(new SqlParameter("@fechaAuditoria", drAcpInv["fechaAuditoria"]));
                    parameter3.Add(new SqlParameter("@usuarioAuditoria", drAcpInv["usuarioAuditoria"]));
                    parameter3.Add(new SqlParameter("@tipoAuditoria", drAcpInv["tipoAuditoria"]));

                    CALMEVIAAccesoDatosAdminSIM.EjecutarSentencia(Command, parameter3);

                }
            }
        }

        /// <summary>
        /// Same pattern for group detail rows, which are logged into LogAcpDetalleActuacionGrupal.
        /// Here the local table dtAcpInvolucrados holds group details, not involved persons.
        /// </summary>
        public static void BorraGrupalAct(Int64 IdAcpActuacion)
        {
            string Command = "SELECT fechaAuditoria,usuarioAuditoria,tipoAuditoria,idAcpDetalleActuacionGrupal,idAcpActuacion,idBenCasoGrupal FROM AcpDetalleActuacionGrupal WHERE (idAcpActuacion = @idAcpActuacion)";
            List<SqlParameter> parameter = new List<SqlParameter>();
            parameter.Add(new SqlParameter("@idAcpActuacion", IdAcpActuacion));

            DataTable dtAcpInvolucrados = CALMEVIAAccesoDatos.EjecutarConsulta(Command, parameter);

            Command = "delete AcpDetalleActuacionGrupal WHERE  (idAcpActuacion = @idAcpActuacion)";

            List<SqlParameter> parameter2 = new List<SqlParameter>();
            parameter2.Add(new SqlParameter("@idAcpActuacion", IdAcpActuacion));

            int regAfectados = CALMEVIAAccesoDatos.EjecutarSentencia(Command, parameter2);

            if (regAfectados > 0)
            {
                foreach (DataRow drAcpInv in dtAcpInvolucrados.Rows)
                {
                    Command = "INSERT  INTO LogAcpDetalleActuacionGrupal (fechaAuditoria,usuarioAuditoria,tipoAuditoria,idAcpDetalleActuacionGrupal,idAcpActuacion,idBenCasoGrupal)" +
                    "VALUES     (@fechaAuditoria,@usuarioAuditoria,@tipoAuditoria,@idAcpDetalleActuacionGrupal,@idAcpActuacion,@idBenCasoGrupal)";
                   
                    List<SqlParameter> parameter3 = new List<SqlParameter>();
                    parameter3.Add(new SqlParameter("@idAcpDetalleActuacionGrupal", drAcpInv["idAcpDetalleActuacionGrupal"]));
                    parameter3.Add(new SqlParameter("@idAcpActuacion", drAcpInv["idAcpActuacion"]));
                    parameter3.Add(new SqlParameter("@idBenCasoGrupal", drAcpInv["idBenCasoGrupal"]));
                    parameter3.Add(new SqlParameter("@fechaAuditoria", drAcpInv["fechaAuditoria"]));
                    parameter3.Add(new SqlParameter("@usuarioAuditoria", drAcpInv["usuarioAuditoria"]));
                    parameter3.Add(new SqlParameter("@tipoAuditoria", drAcpInv["tipoAuditoria"]));

                    CALMEVIAAccesoDatosAdminSIM.EjecutarSentencia(Command, parameter3);

                }
            }
        }

        /// <summary>
        /// Writes the deleted actuation into LogAcpActuacionEliminada with the given service label.
        /// When that insert wrote one row, it also writes the companion EliminarActuaciones record
        /// with the thread-static snapshots. Returns the count of the first insert only; the text
        /// result of the second is discarded. ActEliminada must hold at least one row.
        /// </summary>
        public static int InsertLogAct(DataTable ActEliminada, string ticket, string tiposervicio, string UsuarioEjecuto)
        {
            Random numeroRd = new Random(DateTime.Now.Millisecond);
            string sentencia;
            // The log id is a random value from 10000 to 99998 (Next excludes its upper bound)
            // plus the actuation id; for actuation 500 and a draw of 12345 it is 12845. The seed
            // is the current millisecond, 0 to 999, so calls in the same millisecond draw the same
            // number.
            long idLogAcpEliminada = numeroRd.Next(10000, 99999) + long.Parse(ActEliminada.Rows[0]["idAcpActuacion"].ToString());
            sentencia = "INSERT INTO LogAcpActuacionEliminada"+
            "(idLogAcp, fechaAuditoria, usuarioAuditoria, tipoAuditoria, idAcpActuacion, idBenCaso, idAcpEstado, idProProfesional, idAcpTipoActuacion, EMP_CODI, ARB_SUCU, descripcion, fechaActuacion, comentarios, documentoAsociado, fechaTranscripcion, indAplicado, hora, claseActuacion, profesionalDirecciona,Servicio)" +
            "VALUES     (@idLogAcp,@fechaAuditoria, @usuarioAuditoria, @tipoAuditoria, @idAcpActuacion, @idBenCaso, @idAcpEstado, @idProProfesional, @idAcpTipoActuacion, @EMP_CODI, @ARB_SUCU, @descripcion, @fechaActuacion, @comentarios, @documentoAsociado, @fechaTranscripcion, @indAplicado, @hora, @claseActuacion, @profesionalDirecciona,@Servicio)";

            List<SqlParameter> parameter = new List<SqlParameter>();
            parameter.Add(new SqlParameter("@idLogAcp", idLogAcpEliminada ));
            parameter.Add(new SqlParameter("@fechaAuditoria", ActEliminada.Rows[0]["fechaAuditoria"]));
            parameter.Add(new SqlParameter("@usuarioAuditoria ", ActEliminada.Rows[0]["usuarioAuditoria"]));
            parameter.Add(new SqlParameter("@tipoAuditoria", ActEliminada.Rows[0]["tipoAuditoria"]));
            parameter.Add(new SqlParameter("@idAcpActuacion", ActEliminada.Rows[0]["idAcpActuacion"]));
            parameter.Add(new SqlParameter("@idBenCaso", ActEliminada.Rows[0]["idBenCaso"]));
            parameter.Add(new SqlParameter("@idAcpEstado", ActEliminada.Rows[0]["idAcpEstado"]));
            parameter.Add(new SqlParameter("@idProProfesional", ActEliminada.Rows[0]["idProProfesional"]));
            parameter.Add(new SqlParameter("@idAcpTipoActuacion", ActEliminada.Rows[0]["idAcpTipoActuacion"]));
            parameter.Add(new SqlParameter("@EMP_CODI", ActEliminada.Rows[0]["EMP_CODI"]));
            parameter.Add(new SqlParameter("@ARB_SUCU", ActEliminada.Rows[0]["ARB_SUCU"]));
            parameter.Add(new SqlParameter("@descripcion", ActEliminada.Rows[0]["descripcion"]));
            parameter.Add(new SqlParameter("@fechaActuacion", ActEliminada.Rows[0]["fechaActuacion"]));
            parameter.Add(new SqlParameter("@comentarios", ActEliminada.Rows[0]["comentarios"]));
            parameter.Add(new SqlParameter("@documentoAsociado", ActEliminada.Rows[0]["documentoAsociado"]));
            parameter.Add(new SqlParameter("@fechaTranscripcion", ActEliminada.Rows[0]["fechaTranscripcion"]));
            parameter.Add(new SqlParameter("@indAplicado", ActEliminada.Rows[0]["indAplicado"]));
            parameter.Add(new SqlParameter("@hora", ActEliminada.Rows[0]["hora"]));
            parameter.Add(new SqlParameter("@claseActuacion", ActEliminada.Rows[0]["claseActuacion"]));
            parameter.Add(new SqlParameter("@profesionalDirecciona", ActEliminada.Rows[0]["profesionalDirecciona"]));
            parameter.Add(new SqlParameter("@Servicio", tiposervicio));
            int regAfectados = CALMEVIAAccesoDatosAdminSIM.EjecutarSentencia(sentencia, parameter);

            if (regAfectados == 1)
            {
                // Passes the thread-static CopiaRegistroPetActualizada and CopiaActupdateEstado,
                // which ActulizaEstadoPet filled for this deletion on the same thread, together
                // with the generated log id and the case id.
                InsertRegAdminSIM_EliminaAct(long.Parse (ActEliminada.Rows[0]["idAcpActuacion"].ToString()), CopiaRegistroPetActualizada, CopiaActupdateEstado, ticket, UsuarioEjecuto, idLogAcpEliminada, long.Parse(ActEliminada.Rows[0]["idBenCaso"].ToString()));
                //Cargue de log del recalculo de las actuaciones basico
            }

            return regAfectados;
            
        }

        /// <summary>
        /// Inserts the EliminarActuaciones record that links the deleted actuation, the log id and
        /// the case with the two snapshots, the ticket, the executing user and the current time.
        /// Its parameters have the same names as the thread-static fields and hide them inside the
        /// method, so the values used are the ones passed in. Returns a status text.
        /// </summary>
        public static string InsertRegAdminSIM_EliminaAct(long idActEliminada, string CopiaRegistroPetActualizada, string CopiaActupdateEstado, string Ticket, string UsuarioEjecuto, long idLogAcp, long idbencaso)
        {
            //Se inserta el log de la copia de la actuacion eliminada
            string command = "INSERT INTO EliminarActuaciones " + 
                            "(IdLogActEliminada, CopiaRegistroPetActualizada, CopiaActupdateEstado, Ticket, FechaEjecución, UsuarioEjecuto,idLogAcp, idcaso)" +
                            "VALUES     (@IdLogActEliminada,@CopiaRegistroPetActualizada,@CopiaActupdateEstado,@Ticket,@FechaEjecución,@UsuarioEjecuto,@idLogAcp, @idbencaso)";

            List<SqlParameter> parameter = new List<SqlParameter>();
            parameter.Add(new SqlParameter("@IdLogActEliminada", idActEliminada));
            parameter.Add(new SqlParameter("@CopiaRegistroPetActualizada", CopiaRegistroPetActualizada));
            parameter.Add(new SqlParameter("@CopiaActupdateEstado", CopiaActupdateEstado));
            parameter.Add(new SqlParameter("@Ticket", Ticket));
            parameter.Add(new SqlParameter("@FechaEjecución", DateTime.Now));
            parameter.Add(new SqlParameter("@UsuarioEjecuto", UsuarioEjecuto));
            parameter.Add(new SqlParameter("@idLogAcp", idLogAcp));
            parameter.Add(new SqlParameter("@idbencaso", idbencaso));

            int regAfectados = CALMEVIAAccesoDatosAdminSIM.EjecutarSentencia(command, parameter);

            if (regAfectados == 1)
            {
                return "Registro guardado Log";
            }
            else
            {
                return "Registro No guardado Log";
            }
           
        }

        #endregion

        #region METODOS PARA EVITAR EL BORRADO DE PERIFLES SUPERIORES

        /// <summary>
        /// Reads a user's role for menu '1004' from AdminSIM and writes the first row's IdRol into
        /// perfil; with no row, perfil keeps its incoming value. Exceptions are not rethrown but
        /// turned into a text in error, so callers must check error. The methods in this class
        /// compare perfil with '1000'.
        /// </summary>
        public static void busca_perfil(string usu, ref string perfil, ref string error)
        {
            try
            {
                DataTable dt;
                string Command = "SELECT IdRol  FROM [AdminSIM].[dbo].[PermisosMenu] where CodigoUsuario = @Usuario and IdMenu = '1004'";
                List<SqlParameter> parameter = new List<SqlParameter>();
                parameter.Add(new SqlParameter("@Usuario", usu.ToString()));
                dt = CALMEVIAAccesoDatosAdminSIM.EjecutarConsulta(Command, parameter);
                    if (dt.Rows.Count > 0)
                    {
                        perfil = dt.Rows[0][0].ToString();
                    }
            }
            catch (Exception e)
            {
                error = " ocurrio un error en la validacion  del perfil " + e.ToString();
            }
        }

        /// <summary>
        /// Looks up the branch and regional code of a user and of an actuation. Each comes from the
        /// first row of a join with GN_ARBOL, limited to TAR_CODI 2, ARB_CODI other than '0' and
        /// ARB_MOVI 'S'. The regional code is the first two characters of ARB_CODI. Outputs with no
        /// matching row keep their incoming values, the method does not compare them itself, and
        /// exceptions end up as text in error.
        /// </summary>
        public static void validar_sucursales(Int64 IdActuacion, string Usuario, ref string sucursal_usuario, ref string regional_usuario, ref string sucursal_actuacion, ref string regional_actuacion, ref string error)
        {
            try
            {
                DataTable dt;
                string Command = " SELECT   substring (GN_ARBOL.ARB_CODI,1,2) as regional, GenUsuario.ARB_SUCU as sucursal " +
                            " FROM         GenUsuario INNER JOIN " +
                            " GN_ARBOL ON GenUsuario.ARB_SUCU = GN_ARBOL.ARB_CONT " +
                            " WHERE GenUsuario.codigoUsuario = @usuario " +
	                        " and  (GN_ARBOL.TAR_CODI = 2) AND (GN_ARBOL.ARB_CODI <> '0') " +
	                        " AND (GN_ARBOL.ARB_MOVI = 'S')";

                List<SqlParameter> parameter = new List<SqlParameter>();
                parameter.Add(new SqlParameter("@usuario", Usuario.ToString()));
                dt = CALMEVIAAccesoDatos.EjecutarConsulta(Command, parameter);
                if (dt.Rows.Count > 0)
                {
                    sucursal_usuario = dt.Rows[0][1].ToString();
                    regional_usuario = dt.Rows[0][0].ToString();
                }

                DataTable dt1;
                 Command = " SELECT substring (GN_ARBOL.ARB_CODI,1,2),  AcpActuacion.ARB_SUCU " +
                            " FROM         AcpActuacion INNER JOIN " +
                            " GN_ARBOL ON AcpActuacion.ARB_SUCU = GN_ARBOL.ARB_CONT " +
                            " WHERE AcpActuacion.idAcpActuacion = @idacpactuacion " +
	                        " and  (GN_ARBOL.TAR_CODI = 2) AND (GN_ARBOL.ARB_CODI <> '0') " +
	                        " AND (GN_ARBOL.ARB_MOVI = 'S')";

                List<SqlParameter> parameter1 = new List<SqlParameter>();
                parameter1.Add(new SqlParameter("@idacpactuacion", IdActuacion.ToString()));
                dt1 = CALMEVIAAccesoDatos.EjecutarConsulta(Command, parameter1);
                if (dt1.Rows.Count > 0)
                {
                    sucursal_actuacion = dt1.Rows[0][1].ToString();
                    regional_actuacion = dt1.Rows[0][0].ToString();
                }
            }
            catch (Exception e)
            {
                error = " ocurrio un error en validacion de sucursales " + e.ToString();
            }

        }

        /// <summary>
        /// Sets bandera for a case that holds an 'AAC-005' actuation. If the user who registered
        /// that actuation is listed in Usuario_Migracion, only perfil '1000' gets '1', and others
        /// get '0' with a message. If the user is not listed, bandera is '1'. A case with no
        /// 'AAC-005' actuation leaves bandera and error as the caller set them.
        /// </summary>
        public static void Validacion_usuario_migracion(string codigocaso, string usuario, ref string bandera, ref string error, ref string perfil)
        {
            try
                {
                    DataTable dt;
                    string Command = "SELECT     AcpActuacion.usuarioAuditoria FROM         BenCaso INNER JOIN " +
                                    "AcpActuacion ON BenCaso.idBenCaso = AcpActuacion.idBenCaso INNER JOIN " +
                                    "AcpTipoActuacion ON AcpActuacion.idAcpTipoActuacion = AcpTipoActuacion.idAcpTipoActuacion WHERE     ((AcpTipoActuacion.codigoTipoActuacion = 'AAC-005') AND (BenCaso.codigocaso = @codigoCaso))";
                    List<SqlParameter> parameter = new List<SqlParameter>();
                    parameter.Add(new SqlParameter("@codigoCaso", codigocaso.ToString()));
                    dt = CALMEVIAAccesoDatos.EjecutarConsulta(Command, parameter);
                    if (dt.Rows.Count > 0)
                    {
                        // When a case has several 'AAC-005' actuations, only the auditing user of
                        // the first returned row is checked.
                        string usuario_registro_migracion = dt.Rows[0][0].ToString();
                        Command = " select Usuario_Auditoria from Usuario_Migracion " +
                        " where Usuario_Auditoria = @usuarioAuditoria " ;

                        List<SqlParameter> parameter1 = new List<SqlParameter>();
                              parameter1.Add(new SqlParameter("@usuarioAuditoria", usuario_registro_migracion.ToString()));
                        dt = CALMEVIAAccesoDatosAdminSIM.EjecutarConsulta(Command, parameter1);
                        if (dt.Rows.Count > 0)
                        {
                            if (perfil == "1000")
                            {
                                bandera = "1";
                            }
                            else
                            {
                                bandera = "0";
                                error = " La Peticion es migrada por lo cual solo puede ser modificada por un administrador";
                            }
                        }
                        else
                        {
                            bandera = "1";
                        }
                    }
                }
                catch (Exception e)
                {
                    error = " ocurrio un error en la validacion  de migracion " + e.ToString();
                }
        }

        /// <summary>
        /// Same flag logic for annulment: any 'AAC-010' actuation on the case limits changes to
        /// perfil '1000', and a case without one gets bandera '1'. Unlike the migration check, this
        /// one sets bandera in every case except when the query throws, where only error is set.
        /// </summary>
        public static void Validacion_Anulacion(string codigocaso, string usuario, ref string bandera, ref string error, ref string perfil)
        {
            try 
            {
                DataTable dt;

                string Command = "SELECT     AcpActuacion.usuarioAuditoria FROM         BenCaso INNER JOIN " +
                                      "AcpActuacion ON BenCaso.idBenCaso = AcpActuacion.idBenCaso INNER JOIN " +
                                      "AcpTipoActuacion ON AcpActuacion.idAcpTipoActuacion = AcpTipoActuacion.idAcpTipoActuacion WHERE     ((AcpTipoActuacion.codigoTipoActuacion = 'AAC-010') AND (BenCaso.codigocaso = @codigoCaso))";
                List<SqlParameter> parameter = new List<SqlParameter>();
                parameter.Add(new SqlParameter("@codigoCaso", codigocaso.ToString()));
                dt = CALMEVIAAccesoDatos.EjecutarConsulta(Command, parameter);
                    if (dt.Rows.Count > 0)
                    {
                        if (perfil == "1000")
                        {
                            bandera = "1";
                        }
                        else
                        {
                            bandera = "0";
                            error = " La Peticion  tiene una actuacion de anulacion  por lo cual solo puede ser modificada por un administrador";
                        }
                    }
                    else
                    {
                        bandera = "1";
                    }
                }
                catch (Exception e)
                {
                    error = " ocurrio un error en la validacion de anulacion  " + e.ToString();
                }

        }

        /// <summary>
        /// Records a recalculation in RecalculoEstados with a random id, the case code, ticket,
        /// time and user. Nothing is returned. A row count other than 1, or an exception, is
        /// reported through error; a successful insert leaves error as passed.
        /// </summary>
        public static void InsertLogRecalculo(string codigocaso, string Ticket, string usuario, ref string error)
        {
            try
            {
                Random numeroRd = new Random(DateTime.Now.Millisecond);
                string sentencia;
                // Draws from 10000 to 99998 with the current millisecond as seed, so two calls in
                // the same millisecond produce the same id.
                long idReculculolog = numeroRd.Next(10000, 99999);
                sentencia = "INSERT INTO [RecalculoEstados]" +
                            "  ([IdRecalculo]" +
                            "  ,[IdCaso]" +
                            "  ,[Ticket]" +
                            "  ,[FechaEjecución]" +
                            "  ,[UsuarioEjecuto])" +
                            "  VALUES" +
                            "  ( @IdRecalculo,@IdCaso,@Ticket,@FechaEjecución,@UsuarioEjecuto )";

                List<SqlParameter> parameter = new List<SqlParameter>();
                parameter.Add(new SqlParameter("@IdRecalculo", idReculculolog));
                parameter.Add(new SqlParameter("IdCaso", codigocaso.ToString()));
                parameter.Add(new SqlParameter("@Ticket ", Ticket.ToString()));
                parameter.Add(new SqlParameter("@FechaEjecución", DateTime.Now));
                parameter.Add(new SqlParameter("@UsuarioEjecuto", usuario.ToString()));
                int regAfectados = CALMEVIAAccesoDatosAdminSIM.EjecutarSentencia(sentencia, parameter);

                if (regAfectados != 1)
                {
                    error = " ocurrio un error en insercion del log de Recalculo de estado de actuaciones ";
                }
            }
            catch (Exception e)
            {
                error = " ocurrio un error en insercion del log de Recalculo de estado de actuaciones " + e.ToString();
            }
        }
        #endregion

    }
}
