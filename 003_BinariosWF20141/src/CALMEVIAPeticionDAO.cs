/*
 * Holds static data-access methods for petitions (BenCaso cases), beneficiaries and professionals.
 * Each method builds parameterized SQL text or names a stored procedure, then hands it with a
 * SqlParameter list to one of several static access classes (CALMEVIAAccesoDatos,
 * CALMEVIAAccesoDatosAdminSIM, CALMEVIAAccesoDatosCambioFechaPeticion, CALMEVIAAccesoDatosBenDup),
 * and each class serves its own set of tables. Lookups either map the first result row into a
 * CALMEVIAPeticion or return the DataTable, and they signal "no match" differently: some throw,
 * some return null, some return an empty table. The date-change feature reads a petition with
 * buscarPeticion, changes it with ActualizarPeticion, and logs both steps through InsertarLog.
 * Mass reassignment and closing read worksheet rows and combine a case table with a professional
 * table. Merging two beneficiaries runs a procedure and, when the procedure reports success,
 * writes a multi-table audit trail in one block.
 */
using System; using System.Data; using System.Data.SqlClient; using System.Text; using System.Xml; using System.Collections.Generic; using JalmeRen; namespace JalmeRen { 
	/// <summary> 
	/// CLASE PARA GESTIÓN PETICIONES
	/// </summary>
	public class CALMEVIAPeticionDAO { 
		/// <summary>
		/// Método que busca los datos del profesional registrado de una petición dado su código.
		/// </summary>
		/// <returns></returns> 
public static DataTable BuscarPetProfReg(string CodigoCaso) { string SQL = " select idBenCaso, idProfesional_Reportado_en, ARB_CONT_REPORTADO_EN, ARB_CONT_DIRECCIONADO_A as ARB_CONT_QUIENDIRECCIONÓ, IdAcpEstado, IDPROPROFESIONAL AS IdProfesionaldireccionó " +
" FROM   BenCaso " +"WHERE  (BenCaso.codigoCaso = @codigoCaso)";
 // Fetches one case by codigoCaso. The aliases ARB_CONT_QUIENDIRECCIONÓ and
 // IdProfesionaldireccionó rename the case's current branch and professional columns, and
 // DireccionarPeticion reads them back from this table under exactly those names.
 List<SqlParameter> parametros = new List<SqlParameter>();
 // The case code travels as a typed parameter, so its text never becomes part of the SQL
 // statement.
 parametros.Add(new SqlParameter("@codigoCaso", CodigoCaso));
 // An empty result is turned into null rather than an empty table, so callers must test for null
 // before reading Rows[0].
 DataTable DT = CALMEVIAAccesoDatos.EjecutarConsulta(SQL, parametros); if (DT.Rows.Count > 0) {
		 return DT;
 }
 else {  return null; }
 }
/// <summary>
/// Reads the PETICIONESDIRECCIONAR worksheet from the file found at Directorio through
/// EjecutarConsultaArchivoPlano, with no parameters. It runs the same query as
/// BuscarPetDireccionamientoMasivo and returns null when the sheet has no data rows.
/// </summary>
public static DataTable BuscarPetProfRegMasivo(string Directorio) { string SQL = "SELECT ProfesionalaDireccionar, TipoDoc, NumeroDoCProDireccionar, NroPetición, Ticket " +
"FROM [PETICIONESDIRECCIONAR$]";
 // The bracketed table name ending in $ is the usual way to address an Excel worksheet as a table;
 // the column headers in the sheet must match the selected names.
 DataTable DT = CALMEVIAAccesoDatos.EjecutarConsultaArchivoPlano(SQL, null,Directorio); if (DT.Rows.Count > 0) {
		 return DT;
 }
 else {  return null; }
 }
/// <summary>
/// Reassigns a case. The same idproprofesional goes into three BenCaso columns and the same
/// ARB_CONT into both branch columns. The case's actuations of one fixed type then get that
/// professional and branch, and an audit entry is written. The result is the sum of rows changed by
/// the two updates: one case row plus two actuation rows returns 3. The audit insert is not
/// counted.
/// </summary>
public static int ActualizaProfRegpet(long idproprofesional, long idbencaso, int ARB_CONT, string CodigoCaso, string UsuarioAuditoria, string Numeroticket) { string SQL = "UPDATE BenCaso SET  IDPROPROFESIONAL = @idProprofesional, ARB_CONT_DIRECCIONADO_A = @ARB_CONT_DIRECCIONADO_A , ARB_CONT_REPORTADO_EN = @ARB_CONT_REPORTADO_EN , idProProfesionalDirecciono = @idProProfesionalDirecciono , idProfesional_Reportado_en = @idProfesional_Reportado_en WHERE (idbencaso =@idbencaso)";
 List<SqlParameter> parametros = new List<SqlParameter>();
 parametros.Add(new SqlParameter("@idProprofesional",idproprofesional));
 parametros.Add(new SqlParameter("@ARB_CONT_DIRECCIONADO_A",ARB_CONT));
 parametros.Add(new SqlParameter("@ARB_CONT_REPORTADO_EN",ARB_CONT));
 parametros.Add(new SqlParameter("@idProProfesionalDirecciono",idproprofesional));
 parametros.Add(new SqlParameter("@idProfesional_Reportado_en",idproprofesional));
 parametros.Add(new SqlParameter("@idbencaso",idbencaso));
 // Runs first because its row count decides below whether the audit entry is written.
 int Actualizado = CALMEVIAAccesoDatos.EjecutarSentencia(SQL, parametros);
  // Touches only the AcpActuacion rows of this case that have the single actuation type fixed in
  // the WHERE clause. It runs even when the BenCaso update above changed no row.
  string SQL3 = "UPDATE    AcpActuacion " +"SET ARB_SUCU = @ARB_SUCU, idProProfesional = @idProProfesional " +"WHERE(idAcpTipoActuacion = 121390025714085) AND (idBenCaso = @idBenCaso) ";
 List<SqlParameter> parametros3 = new List<SqlParameter>();
 parametros3.Add(new SqlParameter("@ARB_SUCU",ARB_CONT));
 parametros3.Add(new SqlParameter("@idProprofesional",idproprofesional));
 parametros3.Add(new SqlParameter("@idbencaso",idbencaso));
 // Its count is added to the result, so callers get 0 only when neither update matched anything.
 int Actualizado3 = CALMEVIAAccesoDatos.EjecutarSentencia(SQL3, parametros3);
 // The audit row is written only when exactly one BenCaso row was updated. With an unknown
 // idbencaso the count is 0 and nothing is logged, although the actuation update has already run.
 // The log timestamp comes from the database's getdate().
 if (Actualizado == 1) {  string SQL2 = "INSERT INTO LogCambiarProfRegpet " +"(FechaAuditoria, UsuarioAuditoria, Numeroticket, CodigoCaso)" +"VALUES  (getdate(), @UsuarioAuditoria, @Numeroticket, @CodigoCaso)";
 List<SqlParameter> parametros2 = new List<SqlParameter>();
 parametros2.Add(new SqlParameter("@UsuarioAuditoria", UsuarioAuditoria));
 parametros2.Add(new SqlParameter("@Numeroticket", Numeroticket));
 parametros2.Add(new SqlParameter("@CodigoCaso", CodigoCaso));
 // The log goes through CALMEVIAAccesoDatosAdminSIM, a different access class from the two
 // updates, so it runs as a separate call. Its row count is discarded.
 int Actualizado2 = CALMEVIAAccesoDatosAdminSIM.EjecutarSentencia(SQL2, parametros2);
 }
 return Actualizado + Actualizado3; }
/// <summary> 
/// Obtiene una registro bensociofamiliar dada un tipo documento y un documento de identidad
/// </summary>
/// <param name="tipodoc">Tipo documento</param>
/// <param name="numdocben">Documento de identidad</param>
/// <returns>Objeto con todos las datos de la peticion</returns>
     public static CALMEVIAPeticion buscarPeticionBensociofamiliar(string tipodoc, string numdocben)
           {
  
             // Builds the beneficiary lookup on the VwBenPeticion view. Only the condition on the
             // document number changes with the document type.
             StringBuilder SQL = new StringBuilder();
             SQL.Append("SELECT IdBeneficiario ,IdGenPersona,NumeroDocumento ,NombreBeneficiario ,TipoIdentificacion,");
             SQL.Append(" fechaCreacion, TIP_CODI,  ");
             SQL.Append(" fechaNacimiento, numeroHistoriaBeneficiario, ARB_NOMB,usuarioAuditoriaBen, fechaAuditoriaBen, sexo");
             SQL.Append(" FROM VwBenPeticion");
             SQL.Append(" where TipoIdentificacion=@TipoIdent and ");
             // For type SD the number is compared with LIKE and a leading wildcard, so a stored
             // number with extra characters before the entered value still matches. Every other
             // type needs an exact match.
             if (tipodoc == "SD")
             {
                 SQL.Append(" NumeroDocumento like '%'+ @NumeroDocumento+'' ");
             }
             else
             {
                 SQL.Append(" NumeroDocumento=@NumeroDocumento ");
             }
             // Both values are bound as parameters, including in the LIKE branch, where the
             // database builds the wildcard pattern from the parameter.
             List<SqlParameter> parametros = new List<SqlParameter>();
             parametros.Add(new SqlParameter("@TipoIdent", tipodoc));
             parametros.Add(new SqlParameter("@NumeroDocumento", numdocben));
             DataTable DT = CALMEVIAAccesoDatos.EjecutarConsulta(SQL.ToString(), parametros);
             // Only the first row is used when several match, which the SD wildcard makes
             // possible. With no rows the method throws instead of returning null.
             if (DT.Rows.Count >= 1)
             {
                 CALMEVIAPeticion InformacionPeticion = new CALMEVIAPeticion();
                     DataRow DR = DT.Rows[0];
                     // The ids are read as text and parsed, so each column must hold a numeric
                     // value.
                     InformacionPeticion.IdBeneficiario = Int64.Parse(DR["IdBeneficiario"].ToString());
                     InformacionPeticion.IdGenPersona = Int64.Parse(DR["IdGenPersona"].ToString());

                     InformacionPeticion.NombreBeneficiario = DR["NombreBeneficiario"].ToString();
                     InformacionPeticion.Tipodocumento = DR["TipoIdentificacion"].ToString().Trim();
                     if (InformacionPeticion.Tipodocumento == "SD")//Validación Documento SD es S999999
                     {
                         // Precondition: the stored SD number has at least four characters. The
                         // first four are dropped and surrounding spaces trimmed, so a stored
                         // 'ABCD  4521 ' becomes '4521'.
                         String numident = DR["NumeroDocumento"].ToString();
                         numident = numident.Substring(4);
                         numident = numident.TrimStart();
                         InformacionPeticion.Numerodocben = numident.TrimEnd();
                     }
                     else
                     {
                         InformacionPeticion.Numerodocben = DR["NumeroDocumento"].ToString();
                     }
                     // ConvertirFecha turns the creation-date text into a DateTime. The birth date
                     // stays as text, and the audit date below goes through DateTime.Parse.
                     InformacionPeticion.FechaCreacionBen = CALMEVIAUtilidades.ConvertirFecha(DR["fechaCreacion"].ToString());
                     InformacionPeticion.FechaNacBen = DR["fechaNacimiento"].ToString();

                     // DateTime.Parse reads the column text using the current thread culture.
                     InformacionPeticion.FechaRegBen = DateTime.Parse(DR["fechaAuditoriaBen"].ToString());

                     InformacionPeticion.NumHistoriaBen = DR["numeroHistoriaBeneficiario"].ToString();

                     InformacionPeticion.SucursalBen = DR["ARB_NOMB"].ToString();

                     InformacionPeticion.UsuarioAuditoriaBeneficiario = DR["usuarioAuditoriaBen"].ToString();

                     InformacionPeticion.sexoben =DR["sexo"].ToString();
                   
                     return InformacionPeticion;
             }
             else
             {
                 throw new Exception("Dentro del SIM no existe una petición con ese número asociado y/o número de beneficiario.");
             }
         }
     
    /// <summary>
    /// crear registro de bensociofamiliar
    /// </summary>
    /// <param name="UsuarioAuditoria">usuario de auditoria</param>
    /// <param name="FechaAuditoria">fecha de auditoria</param>
    /// <param name="idBenBeneficiario">id del casobeneficiario</param>
    /// <returns></returns>
     public static int Creabensociofamiliar(string UsuarioAuditoria, DateTime FechaAuditoria, long idBenBeneficiario)
     {
         
         // Inserts a placeholder socio-family record with tipoAuditoria 'C'. The new key is
         // computed inside the statement as the largest idBenSocioFamiliar plus one, and ISNULL
         // makes it 1 on an empty table. All other columns get zero ids, 'N' flags or single-space
         // texts. Only the audit user, the audit date and the beneficiary id come from the caller.
         string SQL2 ="INSERT INTO BenSocioFamiliar(tipoAuditoria, usuarioAuditoria, fechaAuditoria, idBenSocioFamiliar, idBenBeneficiario, idGenTipologiaFamiliar, interpretacionGenograma, idGenTipoVivienda, idGenIngresoFamiliar, numeroHabitaciones, numeroResidentesTecho, idGenTenenciaVivienda, energia, acueductoAlcantarillado, manejoBasuras, gasDomiciliario, descripcionAspectosPsicologicos, dinamicaFamiliar, valoracionInicial, intervencionSugerida, aspectoSocialOtrosParientes, relacionesFamilia, gruposComunidad, apoyoRecibidoComunidad, gruposReligiososPertenecen, apoyoRecibidoReligioso, grupoFrecuenta, recibeApoyoGrupoFrecuenta, quienesEnteradosApoyoCALMEVIA, queOpinan, condicionesEntornoViven, circunstanciasRiesgo, circunstanciasFactoresProtectores, ProcesosJudiciales, miembroFamiliaCarcel, motivoCarcel, otrasActividadesFamilia, estabilidadLaboralFamilia, violenciaIntrafamilia, tipoViolenciaIntrafamiliar, contextoRedApoyoSocial, conceptoValoracion, cabezaFamilia, estrato) "+
"VALUES     ('C',@UsuarioAuditoria, @FechaAuditoria,(select ISNULL(MAX(idBenSocioFamiliar), 0) from BenSocioFamiliar)+1,@idBenBeneficiario,0,' ',0,0,0,0,0,'N','N','N','N',' ',' ',' ',' ',' ',' ',' ',' ',' ',' ',' ',' ',' ',' ',' ',' ',' ',' ','N',' ',' ',' ','N',' ','R',' ',' ',' ')";
        List<SqlParameter> parametros2 = new List<SqlParameter>();
        parametros2.Add(new SqlParameter("@UsuarioAuditoria", UsuarioAuditoria));
        parametros2.Add(new SqlParameter("@FechaAuditoria", FechaAuditoria));
        parametros2.Add(new SqlParameter("@idBenBeneficiario", idBenBeneficiario));

        // Nothing here checks whether the beneficiary already has a record; ValidaBenSociofamiliar
        // answers that before calling this method.
        int Actualiza = CALMEVIAAccesoDatos.EjecutarSentencia(SQL2, parametros2);
        return Actualiza;// retornara 1 si se actualizo el beneficiario
    }
/// <summary> 
/// Metodo para validar la información sociofamiliar de un beneficiario dado el idbenbeneficiario
/// </summary>
/// <param name="Idbenbeneficiario"></param>
/// <returns></returns>
   public static bool ValidaBenSociofamiliar(long Idbenbeneficiario)
     {
         
             // Tests existence only: it returns true as soon as any BenSocioFamiliar row refers to
             // the beneficiary, however many there are.
             string SQL = "SELECT idBenSocioFamiliar "+"FROM  BenSocioFamiliar  WHERE (idBenBeneficiario = @idbenbeneficiario)";
             List<SqlParameter> parametros = new List<SqlParameter>();
             parametros.Add(new SqlParameter("@Idbenbeneficiario", Idbenbeneficiario));
             DataTable Validar = CALMEVIAAccesoDatos.EjecutarConsulta(SQL, parametros);
             if (Validar.Rows.Count > 0)
             {
                 return true;
             }
             else
             {
                 return false;
             }
     }
     /// <summary>
     /// Metodo para buscar el Id del registro dentro de la tabla de logs el cual se necesitará consultar en la tabla IdMigradoAnt
     /// </summary>
     /// <param name="numPeticion">Numero de la peticion</param>
     /// <param name="tipodoc">tipo de documento</param>
     /// <param name="numdocben">numero de documento</param>
     /// <param name="Usuario"></param>
     /// <returns>IdLog</returns>
     public static long buscarIdLog(string numPeticion, string tipodoc, string numdocben, string Usuario)
     {
         // Finds the log entry of a date change. Only rows with Accion 'M' for this petition
         // number, document type and document number match, using the same SD wildcard rule as the
         // beneficiary lookups.
         StringBuilder SQL = new StringBuilder();
         SQL.Append("SELECT IdLogActividades FROM CALMEVIA_ACTPET_LOGACT ");
         SQL.Append(" where CodigoPeticion=@NumeroPeticion and ");
         if (tipodoc == "SD")
         {
             SQL.Append(" NumeroDocBeneficiario like '%'+ @NumeroDocumento+'' ");
         }
         else
         {
             SQL.Append(" NumeroDocBeneficiario=@NumeroDocumento ");
         }
         // The document type is filtered in every branch, so the same number under another type
         // never matches.
         SQL.Append(" and Accion='M' and TipoDoc=@TipoDoc");
         
         List<SqlParameter> parametros = new List<SqlParameter>();
         parametros.Add(new SqlParameter("@NumeroPeticion", numPeticion));
         parametros.Add(new SqlParameter("@NumeroDocumento", numdocben));
         parametros.Add(new SqlParameter("@TipoDoc", tipodoc));
         
         // EjecutarEscalar on the date-change access class returns the first column of the result
         // as a long.
         long idLog= CALMEVIAAccesoDatosCambioFechaPeticion.EjecutarEscalar(SQL.ToString(), parametros);
         return idLog;
    }
     /// <summary>
     /// Metodo para buscar el IdMigracion dentro de la tabla de Logs para poder consultar en la tabla IdMigradoAnt
     /// </summary>
     /// <param name="idLog"></param>
     /// <returns>long IdMigracion</returns>
     public static long buscarIdMigLog(long idLog)
     {
         // Reads the IdMigracion stored on one log entry, such as the key that buscarIdLog
         // returns.
         StringBuilder SQL = new StringBuilder();
         SQL.Append("SELECT IdMigracion FROM CALMEVIA_ACTPET_LOGACT WHERE IdLogActividades=@idLog ");        
         List<SqlParameter> parametros = new List<SqlParameter>();
         parametros.Add(new SqlParameter("@idLog", idLog));
         long idMigracion = CALMEVIAAccesoDatosCambioFechaPeticion.EjecutarEscalar(SQL.ToString(), parametros);
         return idMigracion;
     }
     /// <summary>
     /// Metodo para verificar si el id con el cual se esta haciendo la consulta ya esta registrado en la tabla de logs
     /// </summary>
     /// <param name="idTxt">Id a validar</param>
     /// <returns>Boolean</returns>
     public static Boolean IdRegistrado(long idTxt)
     {
         // Returns true when at least one log entry already carries this IdMigracion. IdValido, by
         // contrast, checks the id table itself.
         StringBuilder SQL = new StringBuilder();
         SQL.Append("SELECT IdMigracion FROM CALMEVIA_ACTPET_LOGACT WHERE IdMigracion=@idTxt ");
         List<SqlParameter> parametros = new List<SqlParameter>();
         parametros.Add(new SqlParameter("@idTxt", idTxt));
         DataTable consulta = CALMEVIAAccesoDatosCambioFechaPeticion.EjecutarConsulta(SQL.ToString(), parametros);
         if (consulta.Rows.Count >= 1)
         {
             return true;
         }
         return false;
     }
     /// <summary>
     /// Metodo para verificar si el id ingresado por el usuario existe en la tabla IdMigradoAnt
     /// </summary>
     /// <param name="idTxt">(long) El Id ingresado por el usuario</param>
     /// <returns>(Boolean) Si existe o no existe</returns>
     public static Boolean IdValido(long idTxt)
     {
         // Checks the id table CALMEVIA_ACTPET_IDMIGRACION, the same table that NuevoId and
         // TraerIdGenerado read.
         StringBuilder SQL = new StringBuilder();
         SQL.Append("SELECT Id FROM CALMEVIA_ACTPET_IDMIGRACION WHERE Id=@idTxt");
         List<SqlParameter> parametros = new List<SqlParameter>();
         parametros.Add(new SqlParameter("@idTxt", idTxt));
         DataTable consulta = CALMEVIAAccesoDatosCambioFechaPeticion.EjecutarConsulta(SQL.ToString(), parametros);
         if (consulta.Rows.Count >= 1)
         {
             return true;
         }
         return false;
     }
     /// <summary>
     /// Metodo para traer el id generado para una peticion
     /// </summary>
     /// <param name="NumPeticion">Numero de la peticion</param>
     /// <returns>Id generado, o 0 si no existe</returns>
     public static long TraerIdGenerado(string NumPeticion)
     {
         // Looks up the id assigned to a petition number.
         StringBuilder SQL = new StringBuilder();
         SQL.Append("SELECT Id FROM CALMEVIA_ACTPET_IDMIGRACION where NumPeticion=@NumPeticion");
         List<SqlParameter> parametros = new List<SqlParameter>();
         parametros.Add(new SqlParameter("@NumPeticion", NumPeticion));
         DataTable consulta = CALMEVIAAccesoDatosCambioFechaPeticion.EjecutarConsulta(SQL.ToString(), parametros);
         // When several rows share the petition number, the first one returned is used. Returning
         // 0 for no row means a stored Id of 0 cannot be told apart from a missing one.
         if (consulta.Rows.Count >= 1)
         {
             return Convert.ToInt64(consulta.Rows[0]["Id"].ToString());
         }
         return 0;
     }
     /// <summary>
     /// Proposes the next id as the current maximum plus one: a largest Id of 57 gives 58. The
     /// value is only computed here; InsertarNuevoId stores it later.
     /// </summary>
     public static long NuevoId()
     {
         StringBuilder SQL = new StringBuilder();
         SQL.Append(" SELECT     MAX(Id) AS NuevoId   FROM         CALMEVIA_ACTPET_IDMIGRACION");
         List<SqlParameter> parametros = new List<SqlParameter>();
         long id = CALMEVIAAccesoDatosCambioFechaPeticion.EjecutarEscalar(SQL.ToString(), parametros);
         return id + 1;
     }
     /// <summary>
     /// Passes the new id, the user's name, zonal centre and regional office, the reason and the
     /// petition number to the sp_GenerarId procedure. The creation time comes from the application
     /// server's clock, not the database's.
     /// </summary>
     public static void InsertarNuevoId(CALMEVIAUsuario usuario, long NuevoId, string Motivo,string NumPeticion)
     {
         DateTime FechaCreacion = DateTime.Now;
         StringBuilder SQL = new StringBuilder();
         // With EjecutarStoredProcedure the text is the procedure name, not a SQL statement.
         SQL.Append("sp_GenerarId");
         List<SqlParameter> parametros = new List<SqlParameter>();
         parametros.Add(new SqlParameter("@CreadoPor", usuario.NombreUsuario));
         parametros.Add(new SqlParameter("@CZ",usuario.CentroZonal));
         parametros.Add(new SqlParameter("@Regional",usuario.Regional));
         parametros.Add(new SqlParameter("@FechaCreado", FechaCreacion));
         parametros.Add(new SqlParameter("@Id", NuevoId));
         parametros.Add(new SqlParameter("@Motivo", Motivo));
         parametros.Add(new SqlParameter("@NumPeticion", NumPeticion));
         CALMEVIAAccesoDatosCambioFechaPeticion.EjecutarStoredProcedure(SQL.ToString(), parametros);
     }
     /// <summary>
     /// Metodo para insertar o actualizar Log en la base de datos
     /// </summary>
     /// <param name="codigoUsuario">usuario</param>
     /// <param name="IdPeticion">Id de la Peticion</param>
     /// <param name="CodigoPeticion">Numero de peticion</param>
     /// <param name="IdBeneficiario">Id del Beneficiario</param>
     /// <param name="FechaRegistroPeticion">Fecha de registro de la peticion</param>
     /// <param name="numeroDocBen">Numero de Documento del Beneficario</param>
     /// <param name="nuevaFechaReg">nueva fecha de registro</param>
     /// <param name="modo">Modo</param>
     /// <param name="tipodoc">Tipo de documento</param>
     /// <param name="idMigracion">Numero anterior de Id Migracion</param>
     /// <returns></returns>
     public static int InsertarLog(string codigoUsuario, long IdPeticion, string CodigoPeticion, long IdBeneficiario, DateTime FechaRegistroPeticion, string numeroDocBen, DateTime nuevaFechaReg, char modo,string tipodoc,long idMigracion,string centroZonal,string regional)
     {
         // Writes one consultation or change entry through a stored procedure chosen by modo. Both
         // procedures get the same base parameters; the change procedure also gets the new
         // registration date.
         StringBuilder SQL = new StringBuilder();
         List<SqlParameter> parametros = new List<SqlParameter>();      
         // @IdLog is sent as DBNull and declared InputOutput so the procedure can write back the
         // key of the entry it handled. That key is read after the call.
         SqlParameter idlog = new SqlParameter("@IdLog", SqlDbType.BigInt);
         idlog.Value = DBNull.Value;
         idlog.Direction = ParameterDirection.InputOutput;
         parametros.Add(idlog);
         parametros.Add(new SqlParameter("@codigoUsuario", codigoUsuario));
         // The log time comes from the application server's clock, not from the database.
         parametros.Add(new SqlParameter("@fecha", System.DateTime.Now));
         parametros.Add(new SqlParameter("@IdPeticion", IdPeticion));
         parametros.Add(new SqlParameter("@CodigoPeticion", CodigoPeticion));
         parametros.Add(new SqlParameter("@IdBeneficiario", IdBeneficiario));
         parametros.Add(new SqlParameter("@FechaRegistroPeticion", FechaRegistroPeticion));
         parametros.Add(new SqlParameter("@NumeroDocBeneficiario", numeroDocBen));
         parametros.Add(new SqlParameter("@TipoDoc",tipodoc));
         // buscarPeticion passes 0 here; ActualizarPeticion passes the migration id chosen by its
         // caller.
         parametros.Add(new SqlParameter("@IdMigracion",idMigracion));
         parametros.Add(new SqlParameter("@CentroZonal", centroZonal));
         parametros.Add(new SqlParameter("@Regional", regional));
         // 'M' selects the change procedure, which alone receives @NuevaFechaRegistro. 'C' selects
         // the consultation procedure, so nuevaFechaReg is ignored in that mode.
         if (modo == 'M')
         {
             SQL.Append("sp_InsertarActualizacionFechaPeticion");
             parametros.Add(new SqlParameter("@NuevaFechaRegistro", nuevaFechaReg));              
         }
         else if (modo == 'C')
         {
             SQL.Append("sp_InsertarConsultaFechaPeticion");            
         }
         CALMEVIAAccesoDatosCambioFechaPeticion.EjecutarStoredProcedure(SQL.ToString(), parametros);
         // The BigInt output is narrowed with Convert.ToInt32, which throws OverflowException once
         // the key exceeds Int32.MaxValue.
         return Convert.ToInt32(idlog.Value);
     }
    /// <summary>
    /// Metodo para buscar una peticion dado su numero, tipodoc y numero doc del beneficiario
    /// asi como guardar en la base de datos el log de consulta
    /// </summary>
    /// <param name="numPeticion">numero de la peticion</param>
    /// <param name="tipodoc">tipodocumento del beneficiario</param>
    /// <param name="numdocben">numero de documento del beneficiario</param>
    /// <param name="Usuario">usuario que generó el log</param>
    /// <param name="centroZonal">centro zonal</param>
    /// <param name="regional">regional</param>
    /// <returns></returns>
     public static CALMEVIAPeticion buscarPeticion(string numPeticion, string tipodoc, string numdocben,string Usuario, string centroZonal, string regional)
           {
  
             // Uses the same view as the beneficiary lookup, also filtered by petition number. The
             // order of the SELECT list matters because the fields are read below by column
             // position.
             StringBuilder SQL = new StringBuilder();
             SQL.Append("SELECT IdCaso ,NumeroPeticion ,IdBeneficiario ,NumeroDocumento ,NombreBeneficiario ,TipoIdentificacion,");
             SQL.Append(" usuarioAuditoriaPeticion,usuarioAuditoriaBen,fechaRegistroPeticion, fechaCreacion, TIP_CODI, nombreTipoPeticion, ");
             SQL.Append(" nombreEstado, fechaNacimiento, numeroHistoriaBeneficiario, ARB_NOMB");
             SQL.Append(" FROM VwBenPeticion");
             SQL.Append(" where NumeroPeticion=@NumeroPeticion and TipoIdentificacion=@TipoIdent and ");
             if (tipodoc == "SD")
             {
                 SQL.Append(" NumeroDocumento like '%'+ @NumeroDocumento+'' ");
             }
             else
             {
                 SQL.Append(" NumeroDocumento=@NumeroDocumento ");
             }

             List<SqlParameter> parametros = new List<SqlParameter>();
             parametros.Add(new SqlParameter("@NumeroPeticion", numPeticion));
             parametros.Add(new SqlParameter("@TipoIdent", tipodoc));
             parametros.Add(new SqlParameter("@NumeroDocumento", numdocben));
             DataTable DT = CALMEVIAAccesoDatos.EjecutarConsulta(SQL.ToString(), parametros);

             if (DT.Rows.Count >= 1)
             {
                 CALMEVIAPeticion InformacionPeticion = new CALMEVIAPeticion();
                 // Positions used: 0 IdCaso, 1 NumeroPeticion, 2 IdBeneficiario, 3
                 // NumeroDocumento, 4 NombreBeneficiario, 5 TipoIdentificacion, 6 and 7 the audit
                 // users, 8 fechaRegistroPeticion, 9 fechaCreacion, 10 TIP_CODI, 11 to 15 the
                 // type, state, birth date, history number and branch. Inserting or moving a
                 // selected column shifts every index after it.
                 InformacionPeticion.IdPeticion = Int64.Parse(DT.Rows[0][0].ToString());
                 InformacionPeticion.NumPeticion = DT.Rows[0][1].ToString().Trim();
                 InformacionPeticion.IdBeneficiario = Int64.Parse(DT.Rows[0][2].ToString());
                 InformacionPeticion.NombreBeneficiario = DT.Rows[0][4].ToString();
                 // Column 10 (TIP_CODI) is parsed as the integer document-type id, while
                 // Tipodocumento keeps the trimmed abbreviation from column 5.
                 InformacionPeticion.IdTipodocBeneficiario = Int32.Parse(DT.Rows[0][10].ToString());
                 InformacionPeticion.Tipodocumento = DT.Rows[0][5].ToString().Trim();
                 if (InformacionPeticion.Tipodocumento == "SD")//Validación Documento SD es S999999
                 {
                     String numident = DT.Rows[0][3].ToString();
                     numident = numident.Substring(4);
                     numident = numident.TrimStart();
                     InformacionPeticion.Numerodocben = numident.TrimEnd();
                 }
                 else
                 {
                     InformacionPeticion.Numerodocben = DT.Rows[0][3].ToString();
                 }
                 InformacionPeticion.UsuarioAuditoriaPeticion = DT.Rows[0][6].ToString();
                 InformacionPeticion.UsuarioAuditoriaBeneficiario = DT.Rows[0][7].ToString();
                 // FechaRegPeticion keeps the full stored time; ActualizarPeticion relies on that
                 // time of day when it moves the date.
                 InformacionPeticion.FechaRegPeticion = CALMEVIAUtilidades.ConvertirFecha(DT.Rows[0][8].ToString());
                 InformacionPeticion.FechaCreacionBen = CALMEVIAUtilidades.ConvertirFecha(DT.Rows[0][9].ToString());
                 InformacionPeticion.TipoPet = DT.Rows[0][11].ToString();
                 InformacionPeticion.EstadoPet = DT.Rows[0][12].ToString();
                 InformacionPeticion.FechaNacBen = DT.Rows[0][13].ToString();
                 InformacionPeticion.NumHistoriaBen = DT.Rows[0][14].ToString();
                 InformacionPeticion.SucursalBen = DT.Rows[0][15].ToString();
                 
                 // Every successful lookup is logged as a consultation ('C') with IdMigracion 0.
                 // The log records the document number as the user entered it, not the trimmed
                 // Numerodocben.
                 int idlog =InsertarLog(Usuario, InformacionPeticion.IdPeticion, InformacionPeticion.NumPeticion, InformacionPeticion.IdBeneficiario, InformacionPeticion.FechaRegPeticion, numdocben, DateTime.Now, 'C',tipodoc,0,centroZonal,regional);
                 return InformacionPeticion;
             }
             else
             {
                 throw new Exception("Dentro del SIM no existe una petición con ese número asociado y/o número de beneficiario.");
             }
         }
    /// <summary>
    /// Metodo para actualizar la peticion en la base de datos de acuerdo a la fecha ingresada por el usuario
    /// </summary>
    /// <param name="objpeticion">Petición a actualizar</param>
    /// <param name="fechaNueva">Fecha nueva</param>
    /// <param name="Usuario">usuario que genera la operación</param>
    /// <param name="idMigrado">idMigrado</param>
    /// <param name="centroZonal"></param>
    /// <param name="regional"></param>
    /// <returns></returns>
     public static int ActualizarPeticion(CALMEVIAPeticion objpeticion, DateTime fechaNueva,string Usuario ,long idMigrado,string centroZonal,string regional)
     {
         StringBuilder SQL = new StringBuilder();
         SQL.Append("sp_ActualizarFechaRegPeticion");
         List<SqlParameter> parametros = new List<SqlParameter>();
         DateTime fechapeticion=objpeticion.FechaRegPeticion;
         // Keeps the stored time of day and takes only the calendar day from fechaNueva. A
         // petition registered at 10:15:30.250 is still at 10:15:30.250 on the new day, whatever
         // time fechaNueva carries.
         DateTime fechapeticionActualizada = new DateTime(fechaNueva.Year,fechaNueva.Month,fechaNueva.Day,fechapeticion.Hour,fechapeticion.Minute,fechapeticion.Second,fechapeticion.Millisecond);
         parametros.Add(new SqlParameter("@fechaRegPet", fechapeticionActualizada));
         parametros.Add(new SqlParameter("@idBenCaso", objpeticion.IdPeticion));
         parametros.Add(new SqlParameter("@CodigoCaso",objpeticion.NumPeticion));
         parametros.Add(new SqlParameter("@idBen", objpeticion.IdBeneficiario));
         parametros.Add(new SqlParameter("@usuario",Usuario));
         // If the procedure call throws, the exception leaves the method before InsertarLog runs,
         // so no change entry is written for a failed update.
         int actualiza = CALMEVIAAccesoDatos.EjecutarStoredProcedure(SQL.ToString(), parametros);
         // The log receives the original registration date from objpeticion and fechaNueva as
         // given, in 'M' mode with the caller's migration id. It goes through a different access
         // class than the update.
         int idlog = InsertarLog(Usuario, objpeticion.IdPeticion, objpeticion.NumPeticion, objpeticion.IdBeneficiario, objpeticion.FechaRegPeticion, objpeticion.Numerodocben, fechaNueva, 'M',objpeticion.Tipodocumento,idMigrado,centroZonal,regional);
         return actualiza; 
     }
    /// <summary>
    /// Metodo para actualizar el id migracion que pertenece a un registro en especifico de la tabla de logs
    /// </summary>
    /// <param name="idLog">Log a modificar</param>
    /// <param name="idMigracion">Número a insertar</param>
    /// <returns></returns>
     public static int ActualizarIdMigracion(long idLog, long idMigracion,string centroZonal,string regional)
     {
         // Links one log entry to a migration id through sp_ActualizarIdMigracion, also passing
         // the zonal centre and regional office. It returns the count that EjecutarStoredProcedure
         // reports.
         StringBuilder SQL = new StringBuilder();
         SQL.Append("sp_ActualizarIdMigracion");
         List<SqlParameter> parametros = new List<SqlParameter>();
         parametros.Add(new SqlParameter("@IdLog", idLog));
         parametros.Add(new SqlParameter("@IdMigracion", idMigracion));
         parametros.Add(new SqlParameter("@CentroZonal", centroZonal));
         parametros.Add(new SqlParameter("@Regional", regional)); 
         int Actualiza = CALMEVIAAccesoDatosCambioFechaPeticion.EjecutarStoredProcedure(SQL.ToString(), parametros);
         return Actualiza;
     }
     /// <summary>
     /// Busca todas las peticiones que tiene el beneficiario pasado
     /// </summary>
     /// <param name="idBenBeneficiario">Id del beneficiario del cual se quiere buscar sus peticiones</param>
     /// <returns>(DataTable) tabla con todas las peticiones del beneficiario</returns>
     public static DataTable buscarPeticionesBen(long idBenBeneficiario)
     {
         // Finds cases through the person, not the beneficiary: BenCaso joins GenPersona on
         // idGenPersona, so every case of the person behind this beneficiary is returned.
         StringBuilder SQL = new StringBuilder();
         SQL.Append(" SELECT BenCaso.codigoCaso, BenBeneficiario.idBenBeneficiario FROM BenCaso INNER JOIN");
         SQL.Append(" GenPersona ON BenCaso.idGenPersona = GenPersona.idGenPersona INNER JOIN ");
 SQL.Append(" BenBeneficiario ON GenPersona.idGenPersona = BenBeneficiario.idGenPersona");
SQL.Append(" WHERE     (BenBeneficiario.idBenBeneficiario = @idBenBeneficiario)");
         List<SqlParameter> parametros = new List<SqlParameter>();
         parametros.Add(new SqlParameter("@idBenBeneficiario", idBenBeneficiario));
         // The result goes back even when empty. Its codigoCaso column is what
         // insertLogPeticionesBen reads as CodigoCaso, because DataRow lookups by name ignore
         // case.
         DataTable DT = CALMEVIAAccesoDatosBenDup.EjecutarConsulta(SQL.ToString(), parametros);    
         return DT;
     }
    /// <summary>
    /// Metodo para buscar la información de un beneficiario dado su tipo y numero de documento
    /// </summary>
    /// <param name="tipodoc"></param>
    /// <param name="numdocben"></param>
    /// <returns></returns>
     public static CALMEVIAPeticion buscarbeneficiario(string tipodoc, string numdocben)
     {

         // Queries the base tables through an inline subquery named Beneficiario on the BenDup
         // access class, which lets the outer filter use the TipoIdentificacion and
         // NumeroDocumento aliases.
         StringBuilder SQL = new StringBuilder();
         SQL.Append("SELECT     IdBeneficiario, NumeroDocumento, primerNombre AS primerNombreben, segundoNombre AS segundoNombreben, primerApellido AS primerApellidoben, ");
SQL.Append(" segundoApellido AS segundoApellidoben, NombreBeneficiario, direccionResidencia, telefonoResidencia, sexo, TipoIdentificacion, usuarioAuditoriaBen, fechaCreacion, ");
SQL.Append(" TIP_CODI, fechaNacimiento, fechaAuditoriaBen, numeroHistoriaBeneficiario, ARB_NOMB, ARB_NI01, ARB_NI02, ARB_NI03, idGenPersona, ARB_CONT, ARB_CODI, ");
SQL.Append(" ARB_NO01 FROM (SELECT     BenBeneficiario.idBenBeneficiario AS IdBeneficiario, GenPersona.numeroDocIdentificacion AS NumeroDocumento, GenPersona.primerNombre, ");
SQL.Append(" GenPersona.segundoNombre, GenPersona.primerApellido, GenPersona.segundoApellido, GenPersona.primerNombre + ' ' + GenPersona.segundoNombre + ' ' + GenPersona.primerApellido + ' ' + GenPersona.segundoApellido AS NombreBeneficiario, ");
SQL.Append(" GenPersona.direccionResidencia, GenPersona.telefonoResidencia, GenPersona.sexo, GN_TIPDO.TIP_ABRE AS TipoIdentificacion, ");
// CONVERT style 101 returns each date as ten characters of mm/dd/yyyy text.
SQL.Append(" BenBeneficiario.usuarioAuditoria AS usuarioAuditoriaBen, CONVERT(varchar(10), BenBeneficiario.fechaCreacion, 101) AS fechaCreacion,");
SQL.Append(" GN_TIPDO.TIP_CODI, CONVERT(varchar(10), GenPersona.fechaNacimiento, 101) AS fechaNacimiento, CONVERT(varchar(10), ");
SQL.Append(" BenBeneficiario.fechaAuditoria, 101) AS fechaAuditoriaBen, BenBeneficiario.numeroHistoriaBeneficiario, GN_ARBOL.ARB_NOMB, GN_ARBOL.ARB_NI01,");
SQL.Append(" GN_ARBOL.ARB_NI02, GN_ARBOL.ARB_NI03, GenPersona.idGenPersona, GN_ARBOL.ARB_CONT, GN_ARBOL.ARB_CODI, GN_ARBOL.ARB_NO01");
// The RIGHT OUTER JOIN keeps beneficiaries whose company and branch pair (EMP_CODI, ARB_SUCU) has
// no GN_ARBOL row. Their branch columns then come back as NULL.
SQL.Append(" FROM GN_ARBOL RIGHT OUTER JOIN BenBeneficiario INNER JOIN GenPersona ON BenBeneficiario.idGenPersona = GenPersona.idGenPersona INNER JOIN");
SQL.Append(" GN_TIPDO ON GenPersona.TIP_CODI = GN_TIPDO.TIP_CODI ON GN_ARBOL.EMP_CODI = BenBeneficiario.EMP_CODI AND ");
SQL.Append(" GN_ARBOL.ARB_CONT = BenBeneficiario.ARB_SUCU) AS Beneficiario");
             SQL.Append(" where (TipoIdentificacion=@TipoIdent) and ");
             if (tipodoc == "SD")
             {
                 SQL.Append(" (NumeroDocumento like '%'+ @NumeroDocumento+'' )");
             }
             else
             {
                 SQL.Append(" (NumeroDocumento=@NumeroDocumento )");
             }
             // The parameters and the SD wildcard rule match those of
             // buscarPeticionBensociofamiliar, but here the rows come from the tables rather than
             // the view.
             List<SqlParameter> parametros = new List<SqlParameter>();
             parametros.Add(new SqlParameter("@TipoIdent", tipodoc));
             parametros.Add(new SqlParameter("@NumeroDocumento", numdocben));
             DataTable DT = CALMEVIAAccesoDatosBenDup.EjecutarConsulta(SQL.ToString(), parametros);
             // Only the first match is used. When none match, the method throws with the same
             // message as the petition lookups.
             if (DT.Rows.Count >= 1)
             {
                 CALMEVIAPeticion InformacionPeticion = new CALMEVIAPeticion();
              
                     DataRow DR = DT.Rows[0];
                     InformacionPeticion.IdBeneficiario = Int64.Parse(DR["IdBeneficiario"].ToString());
                     InformacionPeticion.IdGenPersona = Int64.Parse(DR["IdGenPersona"].ToString());

                     InformacionPeticion.NombreBeneficiario = DR["NombreBeneficiario"].ToString();
                     InformacionPeticion.Tipodocumento = DR["TipoIdentificacion"].ToString().Trim();
                     if (InformacionPeticion.Tipodocumento == "SD")//Validación Documento SD es S999999
                     {
                         String numident = DR["NumeroDocumento"].ToString();
                         numident = numident.Substring(4);
                         numident = numident.TrimStart();
                         InformacionPeticion.Numerodocben = numident.TrimEnd();
                     }
                     else
                     {
                         InformacionPeticion.Numerodocben = DR["NumeroDocumento"].ToString();
                     }
                     InformacionPeticion.FechaCreacionBen = CALMEVIAUtilidades.ConvertirFecha(DR["fechaCreacion"].ToString());
                     InformacionPeticion.FechaNacBen = DR["fechaNacimiento"].ToString();

                     InformacionPeticion.NumHistoriaBen = DR["numeroHistoriaBeneficiario"].ToString();

                     InformacionPeticion.SucursalBen = DR["ARB_NOMB"].ToString();
                     // Besides the branch name, this lookup fills the branch code, the regional
                     // name from ARB_NO01, and the separate name, address, phone and sex fields.
                     // insertLogBeneficiariosUnificados later copies those fields into the merge
                     // log.
                     InformacionPeticion.CodigoSucursalBen = DR["ARB_CODI"].ToString();
                                               
                     InformacionPeticion.Regional = DR["ARB_NO01"].ToString();

                     InformacionPeticion.primernombreben = DR["primerNombreBen"].ToString();
                     InformacionPeticion.segundonombreben = DR["segundoNombreBen"].ToString();
                     InformacionPeticion.primerapellidoben = DR["primerApellidoBen"].ToString();
                     InformacionPeticion.segundoapellidoben = DR["segundoApellidoBen"].ToString();
                     InformacionPeticion.direccionresidenciaben = DR["direccionresidencia"].ToString();
                     InformacionPeticion.telefonoresidenciaben = DR["telefonoresidencia"].ToString();
                     InformacionPeticion.sexoben = DR["sexo"].ToString();
                   
                     return InformacionPeticion;
             }
             else
             {
                 throw new Exception("Dentro del SIM no existe una petición con ese número asociado y/o número de beneficiario.");
             }
         }
     /// <summary>
     /// Función para llamar al proceso de unificación de beneficiarios Duplicados
     /// </summary>
     /// <param name="idusuario"></param>
     /// <param name="Ben1">Beneficiario que prevalecera</param>
     /// <param name="Ben2">Beneficiario que se unifica y queda inactivo</param>
     /// <param name="Pet1">tabla con las peticiones del beneficiario que prevalecera</param>
     /// <param name="Pet2">tabla con las peticiones del beneficiario que NO prevalecera</param>
     /// <param name="Mensaje">Mensaje de resultado generado por el SIM, junto con el resultado del LOG de auditoria</param>
     /// <param name="Rol">Tipo de validacion</param>
     /// <returns>Mensaje resultado de la operación</returns>
         public static string UnificarBenDuplicados(long idusuario,CALMEVIAPeticion Ben1,CALMEVIAPeticion Ben2,DataTable Pet1, DataTable Pet2, ref string Mensaje, string Rol)
     {
         // Ben1 is sent as the beneficiary that stays and Ben2 as the one that leaves, so swapping
         // the arguments reverses the merge.
         StringBuilder SQL = new StringBuilder();
         SQL.Append("UnionBeneficiario");
         List<SqlParameter> parametros = new List<SqlParameter>();
         parametros.Add(new SqlParameter("@id_beneficiarioqueda", Ben1.IdBeneficiario));
         parametros.Add(new SqlParameter("@id_beneficiariosale", Ben2.IdBeneficiario));
         parametros.Add(new SqlParameter("@Tipovalidacion", Rol));
         // @mensajesalida is a 4000-character VARCHAR output parameter that starts as DBNull.
         // Mensaje is passed by reference so the procedure's reply reaches the check below.
         parametros.Add(new SqlParameter("@mensajesalida", SqlDbType.VarChar, 4000, ParameterDirection.Output, true, 0, 0, "", DataRowVersion.Default, DBNull.Value));
         CALMEVIAAccesoDatosBenDup.EjecutarStoredProcedure(SQL.ToString(), parametros, ref Mensaje);
         // The audit log is written only when the reply equals this exact text. Any other wording,
         // spacing or letter case counts as no success, and the reply is returned unchanged.
         if (Mensaje == "BENEFICIARIO UNIFICADO SATISFACTORIAMENTE")//por tanto se grabara el log para esta operacion
         {
            string MensajeLog="";
            // LogUnificacionBen catches its own errors and reports them in MensajeLog, so a failed
            // log does not undo the merge. Its text is appended after a space.
            LogUnificacionBen(idusuario, Ben1, Ben2, Pet1, Pet2, ref MensajeLog);
            Mensaje = Mensaje+" "+MensajeLog;
         }
         return Mensaje;
     }
         public static string DesligaAfectado(string CodigoCaso, string Perfil, string QuienSolicita, string usuario, ref string Mensaje)
         {
             // Calls the DesligaPeticion procedure for one case with the validation profile, the
             // requester and the user who performs it, and returns the procedure's output message.
             StringBuilder SQL = new StringBuilder();
             SQL.Append("DesligaPeticion");
             List<SqlParameter> parametros = new List<SqlParameter>();
             // Each argument is a string already; calling ToString on a null argument throws
             // NullReferenceException before any database call.
             parametros.Add(new SqlParameter("@codigocaso", CodigoCaso.ToString()));
             parametros.Add(new SqlParameter("@tipovalidacion", Perfil.ToString()));
             parametros.Add(new SqlParameter("@solicita",QuienSolicita.ToString()));
             parametros.Add(new SqlParameter("@realiza", usuario.ToString()));
             parametros.Add(new SqlParameter("@mensajesalida", SqlDbType.VarChar, 4000, ParameterDirection.Output, true, 0, 0, "", DataRowVersion.Default, DBNull.Value));
             CALMEVIAAccesoDatosBenDup.EjecutarStoredProcedure(SQL.ToString(), parametros, ref Mensaje);
             return Mensaje;
         }
     /// <summary>
     /// Función para insertar log de unificación beneficiarios
     /// </summary>
     /// <param name="idusuario">id de usaurio en el SIM</param>
     /// <param name="Ben1">beneficiario que queda</param>
     /// <param name="Ben2">beneficiario que sale</param>
     /// <param name="Pet1">peticiones del beneficiario que queda</param>
     /// <param name="Pet2">peticiones del beneficiario que sale</param>
     /// <param name="MensajeLog">salida</param>
         public static void LogUnificacionBen(long idusuario, CALMEVIAPeticion Ben1, CALMEVIAPeticion Ben2, DataTable Pet1, DataTable Pet2,ref string MensajeLog)
         {
             try
             {
                 // Computes the next header key: the largest IdLogUnificacionBen plus one, or 1000
                 // when the table is empty. A maximum of 1041 gives 1042. This query runs before
                 // the block starts.
                 string SQLmax = "select 'max' = case WHEN max (IdLogUnificacionBen) is NOT NULL THEN  max (IdLogUnificacionBen)+1 WHEN max (IdLogUnificacionBen) is NULL THEN  1000 end from LogUnificacionBen";
                 DataTable DTmax = CALMEVIAAccesoDatosAdminSIM.EjecutarConsulta(SQLmax, null);
                 long idmax = long.Parse(DTmax.Rows[0][0].ToString());            
                 
                 // From here, statements sent with EjecutarSentenciaBloque belong to one block.
                 // The block ends with Commit after the last insert or with Rollback in the catch.
                 CALMEVIAAccesoDatosAdminSIM.IniciarEjecucionBloque();
                 string SQL = "INSERT INTO LogUnificacionBen (IdLogUnificacionBen, IdUsuarioUnificador, FechaUnificacion) "+
"VALUES  (@IdLogUnificacionBen,@IdUsuarioUnificador,getdate())";
                 List<SqlParameter> parametros1 = new List<SqlParameter>();
                 parametros1.Add(new SqlParameter("@IdLogUnificacionBen", idmax));
                 parametros1.Add(new SqlParameter("@IdUsuarioUnificador", idusuario));
                 // The header row must exist first because the beneficiary rows below carry its
                 // key idmax.
                 int UnifLog = CALMEVIAAccesoDatosAdminSIM.EjecutarSentenciaBloque(SQL, parametros1);

                 // The beneficiary counter is read the same way (maximum plus one, or 1000) and
                 // passed by reference to the insert helper, which advances it.
                 string SQLmax2 = "select 'max' = case WHEN max (IdLogBenunificado) is NOT NULL THEN  max (IdLogBenunificado)+1 WHEN max (IdLogBenunificado) is NULL THEN  1000 end from LogBeneficiariosUnificados";
                 DataTable DTmax2 = CALMEVIAAccesoDatosAdminSIM.EjecutarConsulta(SQLmax2, null);
                 long idmax2 = long.Parse(DTmax2.Rows[0][0].ToString());
                 
                 // Ben1 is inserted before Ben2, so with idmax2 = 1000 they get 1000 and 1001.
                 // Each returned id links that beneficiary's cases below. A helper call that
                 // inserts no row returns 0 and leaves the counter unchanged.
                 long iduni1 = insertLogBeneficiariosUnificados(Ben1, idmax, ref idmax2);
                 long iduni2 = insertLogBeneficiariosUnificados(Ben2, idmax, ref idmax2);
                 // The case counter is read once and shared by both case tables, so their rows
                 // form one continuous sequence.
                 string SQLmax3 = "select 'max' = case WHEN max (IdLogPeticionesBen) is NOT NULL THEN  max (IdLogPeticionesBen)+1 WHEN max (IdLogPeticionesBen) is NULL THEN  1000 end from LogPeticionesBen";
                 DataTable DTmax3 = CALMEVIAAccesoDatosAdminSIM.EjecutarConsulta(SQLmax3, null);
                 long idmax3 = long.Parse(DTmax3.Rows[0][0].ToString());
                 
                 // With idmax3 = 1000 and two cases in Pet1, Pet1's cases get 1000 and 1001 and
                 // Pet2's start at 1002.
                 insertLogPeticionesBen(Pet1, iduni1, Ben1,ref idmax3);
                 insertLogPeticionesBen(Pet2, iduni2, Ben2,ref idmax3);
                 
                 // Commit happens only after every insert has run without an exception.
                 CALMEVIAAccesoDatosAdminSIM.TerminarEjecucionBloque(TipoFinalizacion.Commit);
             }
             catch (Exception ex)
             {
                 // Any exception, including one from a max query or a parse, rolls the block back
                 // and is reported only through MensajeLog. Nothing is rethrown to the caller.
                 CALMEVIAAccesoDatosAdminSIM.TerminarEjecucionBloque(TipoFinalizacion.Rollback);
                 MensajeLog = "Error grabando LOG de auditoria: " + ex.Message.ToString(); 
             }
         }
         /// <summary>
         /// Copies the beneficiary fields that buscarbeneficiario fills, plus _Permanece, into
         /// LogBeneficiariosUnificados under the header key, inside the current block. When exactly
         /// one row is inserted it returns the id it used and advances the counter, so a counter of
         /// 1005 returns 1005 and becomes 1006. Otherwise it returns 0 and leaves the counter
         /// unchanged.
         /// </summary>
         public static long insertLogBeneficiariosUnificados(CALMEVIAPeticion Ben1, long IdLogUnificacionBen,ref long IdLogBenunificado)
{

string SQL =" INSERT INTO LogBeneficiariosUnificados (IdLogBenunificado, IdLogUnificacionBen, idBenbeneficaiario, TIP_ABRE, numeroDocIdentificacion, primerNombre, segundoNombre, primerApellido, segundoApellido,direccionResidencia, telefonoResidencia, sexo, fechaNacimiento, ARB_SUCU, NumeroHistoriaBen, Permanece) "+
"VALUES     (@IdLogBenunificado, @IdLogUnificacionBen,@idBenbeneficaiario,@TIP_ABRE,@numeroDocIdentificacion,@primerNombre,@segundoNombre,@primerApellido,@segundoApellido,@direccionResidencia,@telefonoResidencia,@sexo, CONVERT(DATETIME, @fechaNacimiento, 102),@ARB_SUCU,@NumeroHistoriaBen,@Permanece)";
List<SqlParameter> parametros2 = new List<SqlParameter>();
parametros2.Add(new SqlParameter("@IdLogBenunificado", IdLogBenunificado));
parametros2.Add(new SqlParameter("@IdLogUnificacionBen", IdLogUnificacionBen));
parametros2.Add(new SqlParameter("@idBenbeneficaiario", Ben1.IdBeneficiario));
parametros2.Add(new SqlParameter("@TIP_ABRE", Ben1.Tipodocumento));
parametros2.Add(new SqlParameter("@numeroDocIdentificacion", Ben1.Numerodocben));
parametros2.Add(new SqlParameter("@primerNombre", Ben1.primernombreben));
parametros2.Add(new SqlParameter("@segundoNombre", Ben1.segundonombreben));
parametros2.Add(new SqlParameter("@primerApellido", Ben1.primerapellidoben));
parametros2.Add(new SqlParameter("@segundoApellido", Ben1.segundoapellidoben));
parametros2.Add(new SqlParameter("@direccionResidencia", Ben1.direccionresidenciaben));
parametros2.Add(new SqlParameter("@telefonoResidencia", Ben1.telefonoresidenciaben));
parametros2.Add(new SqlParameter("@sexo", Ben1.sexoben));
// FechaNacBen is text, and the statement converts it to DATETIME in the database with CONVERT
// style 102.
parametros2.Add(new SqlParameter("@fechaNacimiento", Ben1.FechaNacBen.ToString()));
parametros2.Add(new SqlParameter("@ARB_SUCU", Ben1.SucursalBen));
parametros2.Add(new SqlParameter("@NumeroHistoriaBen", Ben1.NumHistoriaBen));
// _Permanece comes from the CALMEVIAPeticion object as given; this method does not set it.
parametros2.Add(new SqlParameter("@Permanece", Ben1._Permanece));
int insert = CALMEVIAAccesoDatosAdminSIM.EjecutarSentenciaBloque(SQL, parametros2);
if (insert == 1)
{
    long id = IdLogBenunificado;
    IdLogBenunificado = IdLogBenunificado + 1;
    return id;
}
return 0;
}

/// <summary>
/// Writes one LogPeticionesBen row per row of Pet, each linked to the beneficiary entry
/// IdLogBenunificado and numbered from the shared counter. A null table writes nothing and leaves
/// the counter unchanged.
/// </summary>
public static void insertLogPeticionesBen(DataTable Pet, long IdLogBenunificado, CALMEVIAPeticion Ben,ref long IdLogPeticionesBen)
{
string SQL =" INSERT INTO LogPeticionesBen  (IdLogPeticionesBen, IdLogBenunificado, CodigoCaso) "+
"VALUES (@IdLogPeticionesBen, @IdLogBenunificado, @CodigoCaso)";
if (Pet != null)
{
    foreach (DataRow DR in Pet.Rows)
    {
        List<SqlParameter> parametros2 = new List<SqlParameter>();
        parametros2.Add(new SqlParameter("@IdLogPeticionesBen", IdLogPeticionesBen));
        parametros2.Add(new SqlParameter("@IdLogBenunificado", IdLogBenunificado));
        // DR["CodigoCaso"] finds the codigoCaso column of buscarPeticionesBen because DataRow
        // lookups by name ignore case.
        parametros2.Add(new SqlParameter("@CodigoCaso", DR["CodigoCaso"]));
        int insert = CALMEVIAAccesoDatosAdminSIM.EjecutarSentenciaBloque(SQL, parametros2);
        // The counter advances after every row whatever the insert reports, so the numbers stay
        // consecutive across both calls from LogUnificacionBen.
        IdLogPeticionesBen = IdLogPeticionesBen + 1;
    }
}
}
     /// <summary>
     /// busca la sucursal de un profesional dado su idproprofesional
     /// </summary>
     /// <param name="idproprofesional"></param>
     /// <returns></returns>
     public static DataTable buscaSucursalprofesional(long idproprofesional)
     {
         // Returns the professional's id and branch ARB_CONT. Unlike BuscarIdProfesional, it
         // signals no match with an empty table, not null.
         string SQL = "SELECT     idProProfesional, ARB_CONT "+"FROM ProProfesional  WHERE     (idProProfesional = @idProProfesional)";
         List<SqlParameter> parametros = new List<SqlParameter>();
         parametros.Add(new SqlParameter("@idProProfesional", idproprofesional));
         DataTable DT = CALMEVIAAccesoDatos.EjecutarConsulta(SQL, parametros);
         return DT;
     }
     /// <summary>
     /// busca el profesional dado su documento
     /// </summary>
     /// <param name="NumDocProf"></param>
     /// <returns></returns>
     public static DataTable BuscarIdProfesional(string NumDocProf) { string SQL =
 "SELECT     ProProfesional.idProProfesional, GN_TIPDO.TIP_ABRE, GenPersona.numeroDocIdentificacion, GenPersona.primerNombre, GenPersona.segundoNombre, GenPersona.primerApellido, GenPersona.segundoApellido, GenUsuario.ARB_SUCU, VGenSucursales.ARB_NOMB, VGenSucursales.ARB_CODI, VGenSucursales.ARB_CONT " +
"FROM         ProProfesional INNER JOIN GenUsuario ON ProProfesional.idProProfesional = GenUsuario.idProProfesional INNER JOIN GenPersona ON GenUsuario.idGenPersona = GenPersona.idGenPersona INNER JOIN GN_TIPDO ON GenPersona.TIP_CODI = GN_TIPDO.TIP_CODI INNER JOIN VGenSucursales ON GenUsuario.ARB_SUCU = VGenSucursales.ARB_CONT " +
"WHERE     (GenPersona.numeroDocIdentificacion = @numeroDocIdentificacion)";
 // Matches by document number only, not by type, so people with the same number under different
 // types all come back. The inner joins also require a GenUsuario row and a VGenSucursales branch
 // for the person.
 List<SqlParameter> parametros = new List<SqlParameter>();
 parametros.Add(new SqlParameter("@numeroDocIdentificacion", NumDocProf));
 // Returns null rather than an empty table when nothing matches. DireccionarPeticion and
 // CerrarPeticion read only the first row, by the column names selected above.
 DataTable DT = CALMEVIAAccesoDatos.EjecutarConsulta(SQL, parametros); if (DT.Rows.Count > 0) {
		 return DT;
 }
 else {  return null; }
 }
         /// <summary>
         /// busca los datos de una genpersona dado su id
         /// </summary>
         /// <param name="Idgenpersona"></param>
         /// <returns></returns>
     public static DataTable buscarGenpersona(string Idgenpersona)
     {

         // Returns the person's document type, document number and name parts. An empty table
         // means no person has that id.
         StringBuilder SQL = new StringBuilder();
         SQL.Append("SELECT      TIP_CODI, numeroDocIdentificacion, primerNombre, segundoNombre, primerApellido, segundoApellido FROM GenPersona WHERE (idGenPersona = @IdGenpersona)");
           List<SqlParameter> parametros = new List<SqlParameter>();
         // The id arrives as a string, so it is bound as a text parameter, and the database
         // converts it to compare with idGenPersona.
         parametros.Add(new SqlParameter("@Idgenpersona", Idgenpersona));
       DataTable DT = CALMEVIAAccesoDatos.EjecutarConsulta(SQL.ToString(), parametros);
       
         return DT;
     }
     /// <summary>
     /// update de la tabla bencaso por reasgnacion
     /// </summary>
     /// <param name="IdProprofesionalDirecciona"></param>
     /// <param name="ARB_CONT_DIRECCIONADO_A"></param>
     /// <param name="IdProfesionaldireccionó"></param>
     /// <param name="idBenCaso"></param>
     public static void ActualizarpetDireccionada(long IdProprofesionalDirecciona, string ARB_CONT_DIRECCIONADO_A, long IdProfesionaldireccionó, long idBenCaso)
     {
         // Sets the case's professional, target branch and directing professional, and forces
         // idAcpEstado to a fixed state. It stamps fechaUltimaActuacion and fechaauditoria with
         // getdate() and sets UsuarioAuditoria to the literal 'Admin'. DireccionarPeticion writes
         // the same state literal into its actuation row, so the two must change together.
         string SQL = "UPDATE BenCaso SET  IDPROPROFESIONAL = @IdProprofesionalDirecciona, ARB_CONT_DIRECCIONADO_A = @ARB_CONT_DIRECCIONADO_A,idProProfesionalDirecciono = @IdProfesionaldireccionó , idAcpEstado = 121281787192187, fechaUltimaActuacion = getdate(), UsuarioAuditoria='Admin', fechaauditoria= getdate()  WHERE (idBenCaso = @idBenCaso)";
         List<SqlParameter> parametros = new List<SqlParameter>();
         parametros.Add(new SqlParameter("@IdProprofesionalDirecciona", IdProprofesionalDirecciona));
         parametros.Add(new SqlParameter("@ARB_CONT_DIRECCIONADO_A", ARB_CONT_DIRECCIONADO_A));
         parametros.Add(new SqlParameter("@IdProfesionaldireccionó", IdProfesionaldireccionó));
         parametros.Add(new SqlParameter("@idbencaso", idBenCaso));
         // The affected-row count is kept in a local and not returned.
         int Actualizado = CALMEVIAAccesoDatos.EjecutarSentencia(SQL, parametros);
     }
/// <summary>
/// carga el archivo excel donde se especifican las peticiones a direccionar
/// </summary>
/// <param name="Directorio"></param>
/// <returns></returns>
      public static DataTable BuscarPetDireccionamientoMasivo(string Directorio) { string SQL = "SELECT ProfesionalaDireccionar, TipoDoc, NumeroDoCProDireccionar, NroPetición, Ticket " +
"FROM [PETICIONESDIRECCIONAR$]";
 // Returns null when the PETICIONESDIRECCIONAR sheet has no data rows, exactly as
 // BuscarPetProfRegMasivo does.
 DataTable DT = CALMEVIAAccesoDatos.EjecutarConsultaArchivoPlano(SQL, null,Directorio); if (DT.Rows.Count > 0) {
		 return DT;
 }
 else {  return null; }
 }/// <summary>
 /// direcciona las peticiones que vienen en el DT Pet
 /// </summary>
 /// <param name="Pet"></param>
 /// <param name="proprofesional"></param>
 /// <param name="Ticket"></param>
 /// <param name="usuario"></param>
 public static void DireccionarPeticion(DataTable Pet, DataTable proprofesional, string Ticket, string usuario)
     {
         //ARMAR EL DT CON CABEZECERAS NECESARIAS PARA LA ACTUACION
         DataTable dt = new DataTable();
         // Builds a one-row table of actuation fields for InsertActuaciones. Columns added by name
         // only are string columns, so every value below is stored as text.
         dt.Columns.Add("tipoAuditoria");
         dt.Columns.Add("idBenCaso");
         dt.Columns.Add("idAcpEstado");
         dt.Columns.Add("idProProfesional");
         dt.Columns.Add("idAcpTipoActuacion");
         dt.Columns.Add("EMP_CODI");
         dt.Columns.Add("ARB_SUCU");
         dt.Columns.Add("descripcion");
         dt.Columns.Add("comentarios");
         dt.Columns.Add("documentoAsociado");
         dt.Columns.Add("indAplicado");
         dt.Columns.Add("hora");
         dt.Columns.Add("claseActuacion");
         dt.Columns.Add("profesionalDirecciona");
         DataRow DR = dt.NewRow(); DR["tipoAuditoria"] = "C";
         // Only the first row of Pet and of proprofesional is used. Pet must carry IdBencaso,
         // IdProfesionaldireccionó and ARB_CONT_QUIENDIRECCIONÓ, which is the shape
         // BuscarPetProfReg returns.
         DR["idBenCaso"] = Pet.Rows[0]["IdBencaso"].ToString();
         // Uses the same fixed state literal that ActualizarpetDireccionada writes into BenCaso;
         // idAcpTipoActuacion and EMP_CODI are fixed literals as well.
         DR["idAcpEstado"] ="121281787192187";
         // The actuation is recorded under the professional and branch the case had before the
         // reassignment. The new branch goes into the description and the new professional's name
         // into profesionalDirecciona.
         DR["idProProfesional"] = Pet.Rows[0]["IdProfesionaldireccionó"].ToString();
         DR["idAcpTipoActuacion"] = "121281828348457";
         DR["EMP_CODI"] = "234";
         DR["ARB_SUCU"] = Pet.Rows[0]["ARB_CONT_QUIENDIRECCIONÓ"].ToString();
         // With ARB_CODI "045" and ARB_NOMB "Centro", the text reads "La petición fue direccionada
         // a la sucursal: 045--Centro".
         DR["descripcion"] = "La petición fue direccionada a la sucursal: " + proprofesional.Rows[0]["ARB_CODI"].ToString() + "--" + proprofesional.Rows[0]["ARB_NOMB"].ToString() + "";
         DR["comentarios"] = "Direccionado Por solicitud Ticket " + Ticket;
         DR["documentoAsociado"] = "";
         DR["indAplicado"] = "N";
         // Every mass actuation gets the fixed hour 12:00 and indAplicado 'N'.
         DR["hora"] = "12:00";
         DR["claseActuacion"] = "";
         DR["profesionalDirecciona"] = proprofesional.Rows[0]["primerNombre"].ToString() + " " + proprofesional.Rows[0]["segundoNombre"].ToString() + " " + proprofesional.Rows[0]["primerApellido"].ToString() + " " + proprofesional.Rows[0]["segundoApellido"].ToString() + "";
         dt.Rows.Add(DR);
         // BenCaso is updated before the actuation is inserted. The two calls are not grouped in a
         // block here, so each one commits or fails on its own.
         CALMEVIAPeticionDAO.ActualizarpetDireccionada(long.Parse(proprofesional.Rows[0]["Idproprofesional"].ToString()), proprofesional.Rows[0]["ARB_CONT"].ToString(), long.Parse(Pet.Rows[0]["IdProfesionaldireccionó"].ToString()), long.Parse(Pet.Rows[0]["IdBencaso"].ToString()));
         CALMEVIAOperacionesActuaciones.InsertActuaciones(dt, usuario);
     }
     /*CERRAR PETICION MASIVO-INICIO METODOS*/
         /// <summary>
         /// carga el archivo excel donde se especifican las peticiones a cerrar
         /// </summary>
         /// <param name="Directorio"></param>
         /// <returns></returns>
         public static DataTable BuscarPetCierreMasivo(string Directorio)
         {
             string SQL = "SELECT ProfesionalCierraPeticion, TipoDoc, NumeroDoCProCierraPeticion, NroPeticion, DescripcionActuacion, Ticket " +
"FROM [CierrePeticionesMasivo$]";
             // Reads the CierrePeticionesMasivo sheet, which carries the actuation description and
             // ticket per petition in addition to the professional and petition columns.
             DataTable DT = CALMEVIAAccesoDatos.EjecutarConsultaArchivoPlano(SQL, null, Directorio);
             if (DT.Rows.Count > 0)
             {
                 return DT;
             }
             else { return null; }
         }
         
         /// <summary>
         /// update de la tabla bencaso por cerrada
         /// </summary>
         /// <param name="idBenCaso"></param>
         public static void ActualizarpetCerrada(long idBenCaso)
         {
             // Moves the case to a fixed state id and stamps both dates with getdate() and the
             // audit user with 'Admin'. CerrarPeticion puts the same state literal into its
             // actuation row.
             string SQL = "UPDATE BenCaso SET  idAcpEstado = 121281795601556, fechaUltimaActuacion = getdate(), UsuarioAuditoria='Admin', fechaauditoria= getdate()  WHERE (idBenCaso = @idBenCaso)";
             List<SqlParameter> parametros = new List<SqlParameter>();
             parametros.Add(new SqlParameter("@idbencaso", idBenCaso));
             // The affected-row count is kept in a local and not returned.
             int Actualizado = CALMEVIAAccesoDatos.EjecutarSentencia(SQL, parametros);
         }/// <summary>
         /// cierra las peticiones que vienen en el DT Pet
         /// </summary>
         /// <param name="Pet"></param>
         /// <param name="proprofesional"></param>
         /// <param name="Ticket"></param>
         /// <param name="DescripcionActuacion"></param>
         /// <param name="usuario"></param>
         public static void CerrarPeticion(DataTable Pet, DataTable proprofesional, string Ticket, string DescripcionActuacion, string usuario)
         {
             //ARMAR EL DT CON CABEZECERAS NECESARIAS PARA LA ACTUACION
             DataTable dt = new DataTable();
             // Uses the same column set as DireccionarPeticion, so InsertActuaciones receives one
             // schema for both operations.
             dt.Columns.Add("tipoAuditoria");
             dt.Columns.Add("idBenCaso");
             dt.Columns.Add("idAcpEstado");
             dt.Columns.Add("idProProfesional");
             dt.Columns.Add("idAcpTipoActuacion");
             dt.Columns.Add("EMP_CODI");
             dt.Columns.Add("ARB_SUCU");
             dt.Columns.Add("descripcion");
             dt.Columns.Add("comentarios");
             dt.Columns.Add("documentoAsociado");
             dt.Columns.Add("indAplicado");
             dt.Columns.Add("hora");
             dt.Columns.Add("claseActuacion");
             dt.Columns.Add("profesionalDirecciona");
             DataRow DR = dt.NewRow(); DR["tipoAuditoria"] = "C";
             DR["idBenCaso"] = Pet.Rows[0]["IdBencaso"].ToString();
             DR["idAcpEstado"] = "121281795601556";
             // Unlike a reassignment, the closing actuation is recorded under the professional and
             // branch taken from proprofesional, the professional named in the sheet.
             DR["idProProfesional"] = proprofesional.Rows[0]["idProProfesional"].ToString();
             // The actuation type literal differs from the one DireccionarPeticion uses, while the
             // state literal matches ActualizarpetCerrada.
             DR["idAcpTipoActuacion"] = "121281887053114";
             DR["EMP_CODI"] = "234";
             DR["ARB_SUCU"] = proprofesional.Rows[0]["ARB_CONT"].ToString();
             // The sheet's description text becomes the actuation description, and the ticket goes
             // into comentarios.
             DR["descripcion"] = DescripcionActuacion.ToString();
             DR["comentarios"] = "Peticion Cerrada Por solicitud Ticket " + Ticket;
             DR["documentoAsociado"] = "";
             DR["indAplicado"] = "N";
             DR["hora"] = "12:00";
             DR["claseActuacion"] = "";
             DR["profesionalDirecciona"] = "";
             dt.Rows.Add(DR);
             // Follows the same order as a reassignment: the case state changes first, then the
             // actuation is inserted in a separate call.
             CALMEVIAPeticionDAO.ActualizarpetCerrada(long.Parse(Pet.Rows[0]["IdBencaso"].ToString()));
             CALMEVIAOperacionesActuaciones.InsertActuaciones(dt, usuario);
         }
/*CERRAR PETICION MASIVO-FIN METODOS*/ 	} 
															
} 
