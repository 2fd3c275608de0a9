/*
 * Reconciles beneficiaries between the línea base database and SIM, and writes corrected identity
 * data in either direction. ComparaBen_SIMvsLB takes rows shaped like the output of
 * buscarBeneficiariosLineabase and, for each row, calls buscaBeneficiarioSIM with search types 0,
 * 1, 2 and 3 in that order, stopping at the first that reports a match. The row is then copied
 * into one of five result tables and counted in the shared CALMEVIAOperacionesBen_SIMvsLB object.
 * ConsultarUnidades lists units for a regional and centro zonal. ActualizarBenlineabase and
 * ActualizarBenSIM translate document type codes with mutually inverse tables before updating the
 * other side. Línea base queries go through CALMEVIAAccesoDatosLineaBase, the SIM search and
 * BenSIMLlenar through CALMEVIAAccesoDatosAdminSIM, and the SIM update through
 * CALMEVIAAccesoDatos.
 */
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;

namespace JalmeRen
{
    public class CALMEVIAOperacionesBen_SIMvsLBDAO
    {
        /// <summary>
        /// Totales is read and written through its properties. Counters are added to, not reset, so
        /// pass a new instance per run. Each input row must carry every column copied below, plus
        /// the name and document columns read by buscaBeneficiarioSIM. Each row costs one to four
        /// round trips to SIM, e.g. a row found only by type 3 issues four queries.
        /// </summary>
        public static void ComparaBen_SIMvsLB(DataTable beneficirios, ref CALMEVIAOperacionesBen_SIMvsLB Totales)
        {

            // Set from the row count before the loop, so the cascade counters must add back up to
            // it. This is a check that holds only if each row takes exactly one branch below.
            Totales.TotalbenLB = beneficirios.Rows.Count;

            // All five tables share the same 15 string-typed columns, because Columns.Add with
            // only a name defaults to string. This keeps them interchangeable for display or
            // export; a column added to one should be added to all.
            DataTable dtbenencontradosNTdoc = new DataTable();//Datatable encontrados por nombres con todo y tipo de documento
            dtbenencontradosNTdoc.Columns.Add("ID_CALMEVIA_CUP_GENPERSONA");
            dtbenencontradosNTdoc.Columns.Add("UNIDAD");
            dtbenencontradosNTdoc.Columns.Add("TipoDoc");
            dtbenencontradosNTdoc.Columns.Add("NumeroDocumento");
            dtbenencontradosNTdoc.Columns.Add("identificacion");
            dtbenencontradosNTdoc.Columns.Add("PrimerNombre");
            dtbenencontradosNTdoc.Columns.Add("SegundoNombre");
            dtbenencontradosNTdoc.Columns.Add("PrimerApellido");
            dtbenencontradosNTdoc.Columns.Add("SegundoApellido");
            dtbenencontradosNTdoc.Columns.Add("BENEFICIARIO");
            dtbenencontradosNTdoc.Columns.Add("FechaNacimiento");
            dtbenencontradosNTdoc.Columns.Add("Rubro");
            dtbenencontradosNTdoc.Columns.Add("Modalidad");
            dtbenencontradosNTdoc.Columns.Add("FechaEgresoInst");
            dtbenencontradosNTdoc.Columns.Add("Estado");

            DataTable dtbenencontradosNdocumentoSImeroNoImporta = new DataTable();//Datatable encontrados por nombres sin tipo de documento pero si con numero de documento
            dtbenencontradosNdocumentoSImeroNoImporta.Columns.Add("ID_CALMEVIA_CUP_GENPERSONA");
            dtbenencontradosNdocumentoSImeroNoImporta.Columns.Add("UNIDAD");
            dtbenencontradosNdocumentoSImeroNoImporta.Columns.Add("TipoDoc");
            dtbenencontradosNdocumentoSImeroNoImporta.Columns.Add("NumeroDocumento");
            dtbenencontradosNdocumentoSImeroNoImporta.Columns.Add("identificacion");
            dtbenencontradosNdocumentoSImeroNoImporta.Columns.Add("PrimerNombre");
            dtbenencontradosNdocumentoSImeroNoImporta.Columns.Add("SegundoNombre");
            dtbenencontradosNdocumentoSImeroNoImporta.Columns.Add("PrimerApellido");
            dtbenencontradosNdocumentoSImeroNoImporta.Columns.Add("SegundoApellido");
            dtbenencontradosNdocumentoSImeroNoImporta.Columns.Add("BENEFICIARIO");
            dtbenencontradosNdocumentoSImeroNoImporta.Columns.Add("FechaNacimiento");
            dtbenencontradosNdocumentoSImeroNoImporta.Columns.Add("Rubro");
            dtbenencontradosNdocumentoSImeroNoImporta.Columns.Add("Modalidad");
            dtbenencontradosNdocumentoSImeroNoImporta.Columns.Add("FechaEgresoInst");
            dtbenencontradosNdocumentoSImeroNoImporta.Columns.Add("Estado");

            // Receives rows matched only by search type 3 and is exposed as
            // DTTotalbenencontradosNomAPe.
            DataTable dtbenencontradosNomMayor = new DataTable();
            dtbenencontradosNomMayor.Columns.Add("ID_CALMEVIA_CUP_GENPERSONA");
            dtbenencontradosNomMayor.Columns.Add("UNIDAD");
            dtbenencontradosNomMayor.Columns.Add("TipoDoc");
            dtbenencontradosNomMayor.Columns.Add("NumeroDocumento");
            dtbenencontradosNomMayor.Columns.Add("identificacion");
            dtbenencontradosNomMayor.Columns.Add("PrimerNombre");
            dtbenencontradosNomMayor.Columns.Add("SegundoNombre");
            dtbenencontradosNomMayor.Columns.Add("PrimerApellido");
            dtbenencontradosNomMayor.Columns.Add("SegundoApellido");
            dtbenencontradosNomMayor.Columns.Add("BENEFICIARIO");
            dtbenencontradosNomMayor.Columns.Add("FechaNacimiento");
            dtbenencontradosNomMayor.Columns.Add("Rubro");
            dtbenencontradosNomMayor.Columns.Add("Modalidad");
            dtbenencontradosNomMayor.Columns.Add("FechaEgresoInst");
            dtbenencontradosNomMayor.Columns.Add("Estado");

            DataTable dtbenNoencontradosNomyApellidos = new DataTable();//Datatable NO encontrados por nombres y apellidos con tipo de documento y numero de documento
            dtbenNoencontradosNomyApellidos.Columns.Add("ID_CALMEVIA_CUP_GENPERSONA");
            dtbenNoencontradosNomyApellidos.Columns.Add("UNIDAD");
            dtbenNoencontradosNomyApellidos.Columns.Add("TipoDoc");
            dtbenNoencontradosNomyApellidos.Columns.Add("NumeroDocumento");
            dtbenNoencontradosNomyApellidos.Columns.Add("identificacion");
            dtbenNoencontradosNomyApellidos.Columns.Add("PrimerNombre");
            dtbenNoencontradosNomyApellidos.Columns.Add("SegundoNombre");
            dtbenNoencontradosNomyApellidos.Columns.Add("PrimerApellido");
            dtbenNoencontradosNomyApellidos.Columns.Add("SegundoApellido");
            dtbenNoencontradosNomyApellidos.Columns.Add("BENEFICIARIO");
            dtbenNoencontradosNomyApellidos.Columns.Add("FechaNacimiento");
            dtbenNoencontradosNomyApellidos.Columns.Add("Rubro");
            dtbenNoencontradosNomyApellidos.Columns.Add("Modalidad");
            dtbenNoencontradosNomyApellidos.Columns.Add("FechaEgresoInst");
            dtbenNoencontradosNomyApellidos.Columns.Add("Estado");

            // Receives rows matched by search type 0 and is exposed as DTTotalConciliados.
            DataTable conciliados = new DataTable();
            conciliados.Columns.Add("ID_CALMEVIA_CUP_GENPERSONA");
            conciliados.Columns.Add("UNIDAD");
            conciliados.Columns.Add("TipoDoc");
            conciliados.Columns.Add("NumeroDocumento");
            conciliados.Columns.Add("identificacion");
            conciliados.Columns.Add("PrimerNombre");
            conciliados.Columns.Add("SegundoNombre");
            conciliados.Columns.Add("PrimerApellido");
            conciliados.Columns.Add("SegundoApellido");
            conciliados.Columns.Add("BENEFICIARIO");
            conciliados.Columns.Add("FechaNacimiento");
            conciliados.Columns.Add("Rubro");
            conciliados.Columns.Add("Modalidad");
            conciliados.Columns.Add("FechaEgresoInst");
            conciliados.Columns.Add("Estado");

            // Order of the checks matters: a row matching several types lands only in the table of
            // the lowest type number, so reordering the calls changes which table and counter each
            // row goes to.
            foreach (DataRow BenLB in beneficirios.Rows)
            {
                //busca por numero de documento y tipo de documento
                DataTable dtexistesim = buscaBeneficiarioSIM(BenLB, 0);
                // Expects the procedure result to have at least one row with an ExisteSIM value
                // parsable as int. An empty result or non-numeric value throws here and aborts the
                // loop, leaving Totales with the counters and tables of the rows already
                // processed.
                if (int.Parse(dtexistesim.Rows[0]["ExisteSIM"].ToString()) > 0)
                {
                    // Every value is copied with ToString, so a DBNull in the source row becomes
                    // an empty string in the result table.
                    DataRow dr_encontrados = conciliados.NewRow();
                    dr_encontrados["ID_CALMEVIA_CUP_GENPERSONA"] = BenLB["ID_CALMEVIA_CUP_GENPERSONA"].ToString();
                    dr_encontrados["UNIDAD"] = BenLB["UNIDAD"].ToString();
                    dr_encontrados["TipoDoc"] = BenLB["TipoDoc"].ToString();
                    dr_encontrados["NumeroDocumento"] = BenLB["NumeroDocumento"].ToString();
                    dr_encontrados["identificacion"] = BenLB["identificacion"].ToString();
                    dr_encontrados["PrimerNombre"] = BenLB["PrimerNombre"].ToString();
                    dr_encontrados["SegundoNombre"] = BenLB["SegundoNombre"].ToString();
                    dr_encontrados["PrimerApellido"] = BenLB["PrimerApellido"].ToString();
                    dr_encontrados["SegundoApellido"] = BenLB["SegundoApellido"].ToString();
                    dr_encontrados["BENEFICIARIO"] = BenLB["BENEFICIARIO"].ToString();
                    dr_encontrados["FechaNacimiento"] = BenLB["FechaNacimiento"].ToString();
                    dr_encontrados["Rubro"] = BenLB["Rubro"].ToString();
                    dr_encontrados["Modalidad"] = BenLB["Modalidad"].ToString();
                    dr_encontrados["FechaEgresoInst"] = BenLB["FechaEgresoInst"].ToString();
                    conciliados.Rows.Add(dr_encontrados);//agrega beneficiario a datatable de exitentes en SIM
                    // TotalConciliados always matches the row count of conciliados, because both
                    // change only in this branch.
                    Totales.TotalConciliados += 1;
                }
                else
                {
                    // Type 1 is tried only when type 0 returned a count of zero.
                    DataTable dtexistesimNtd = buscaBeneficiarioSIM(BenLB, 1);
                    if (int.Parse(dtexistesimNtd.Rows[0]["ExisteSIM"].ToString()) > 0)
                    {
                        DataRow dr_encontradosNTdoc = dtbenencontradosNTdoc.NewRow();
                        dr_encontradosNTdoc["ID_CALMEVIA_CUP_GENPERSONA"] = BenLB["ID_CALMEVIA_CUP_GENPERSONA"].ToString();
                        dr_encontradosNTdoc["UNIDAD"] = BenLB["UNIDAD"].ToString();
                        dr_encontradosNTdoc["TipoDoc"] = BenLB["TipoDoc"].ToString();
                        dr_encontradosNTdoc["NumeroDocumento"] = BenLB["NumeroDocumento"].ToString();
                        dr_encontradosNTdoc["identificacion"] = BenLB["identificacion"].ToString();
                        dr_encontradosNTdoc["PrimerNombre"] = BenLB["PrimerNombre"].ToString();
                        dr_encontradosNTdoc["SegundoNombre"] = BenLB["SegundoNombre"].ToString();
                        dr_encontradosNTdoc["PrimerApellido"] = BenLB["PrimerApellido"].ToString();
                        dr_encontradosNTdoc["SegundoApellido"] = BenLB["SegundoApellido"].ToString();
                        dr_encontradosNTdoc["BENEFICIARIO"] = BenLB["BENEFICIARIO"].ToString();
                        dr_encontradosNTdoc["FechaNacimiento"] = BenLB["FechaNacimiento"].ToString();
                        dr_encontradosNTdoc["Rubro"] = BenLB["Rubro"].ToString();
                        dr_encontradosNTdoc["Modalidad"] = BenLB["Modalidad"].ToString();
                        dr_encontradosNTdoc["FechaEgresoInst"] = BenLB["FechaEgresoInst"].ToString();
                        dtbenencontradosNTdoc.Rows.Add(dr_encontradosNTdoc);//agrega beneficiario a datatable de exitentes en SIM
                        // Counts only type 1 matches, not all rows found in SIM. The overall found
                        // count is TotalConciliados + Totalbenencontrados + TotalbenencontradosN +
                        // TotalbenencontradosNomAPe.
                        Totales.Totalbenencontrados += 1;
                    }
                    else
                    {
                        // Type 2 is reached only when types 0 and 1 both returned zero.
                        DataTable dtexistesimNDocN = buscaBeneficiarioSIM(BenLB, 2);
                        if (int.Parse(dtexistesimNDocN.Rows[0]["ExisteSIM"].ToString()) > 0)
                        {
                            DataRow dr_encontradosNdoc = dtbenencontradosNdocumentoSImeroNoImporta.NewRow();
                            dr_encontradosNdoc["ID_CALMEVIA_CUP_GENPERSONA"] = BenLB["ID_CALMEVIA_CUP_GENPERSONA"].ToString();
                            dr_encontradosNdoc["UNIDAD"] = BenLB["UNIDAD"].ToString();
                            dr_encontradosNdoc["TipoDoc"] = BenLB["TipoDoc"].ToString();
                            dr_encontradosNdoc["NumeroDocumento"] = BenLB["NumeroDocumento"].ToString();
                            dr_encontradosNdoc["identificacion"] = BenLB["identificacion"].ToString();
                            dr_encontradosNdoc["PrimerNombre"] = BenLB["PrimerNombre"].ToString();
                            dr_encontradosNdoc["SegundoNombre"] = BenLB["SegundoNombre"].ToString();
                            dr_encontradosNdoc["PrimerApellido"] = BenLB["PrimerApellido"].ToString();
                            dr_encontradosNdoc["SegundoApellido"] = BenLB["SegundoApellido"].ToString();
                            dr_encontradosNdoc["BENEFICIARIO"] = BenLB["BENEFICIARIO"].ToString();
                            dr_encontradosNdoc["FechaNacimiento"] = BenLB["FechaNacimiento"].ToString();
                            dr_encontradosNdoc["Rubro"] = BenLB["Rubro"].ToString();
                            dr_encontradosNdoc["Modalidad"] = BenLB["Modalidad"].ToString();
                            dr_encontradosNdoc["FechaEgresoInst"] = BenLB["FechaEgresoInst"].ToString();
                            dtbenencontradosNdocumentoSImeroNoImporta.Rows.Add(dr_encontradosNdoc);//agrega beneficiario a datatable de exitentes en SIM
                            // Tracks the row count of dtbenencontradosNdocumentoSImeroNoImporta,
                            // which is exposed as DTBenEncontradosNdoc.
                            Totales.TotalbenencontradosN += 1;
                        }
                        else
                        {
                            // Counted before the type 3 query, so a row found by type 3 is still
                            // included here. Keep this increment ahead of the branch so the total
                            // stays equal to the sum of the two type 3 outcome counters.
                            Totales.TotalbenNoencontradosN += 1;
                            // Last search type tried; its outcome decides between the type 3
                            // matched table and the not-found table.
                            DataTable dtexistesimNdocNtdoc = buscaBeneficiarioSIM(BenLB, 3);
                            if (int.Parse(dtexistesimNdocNtdoc.Rows[0]["ExisteSIM"].ToString()) > 0)
                            {
                                DataRow dr_encontradosNomAPe = dtbenencontradosNomMayor.NewRow();
                                dr_encontradosNomAPe["ID_CALMEVIA_CUP_GENPERSONA"] = BenLB["ID_CALMEVIA_CUP_GENPERSONA"].ToString();
                                dr_encontradosNomAPe["UNIDAD"] = BenLB["UNIDAD"].ToString();
                                dr_encontradosNomAPe["TipoDoc"] = BenLB["TipoDoc"].ToString();
                                dr_encontradosNomAPe["NumeroDocumento"] = BenLB["NumeroDocumento"].ToString();
                                dr_encontradosNomAPe["identificacion"] = BenLB["identificacion"].ToString();
                                dr_encontradosNomAPe["PrimerNombre"] = BenLB["PrimerNombre"].ToString();
                                dr_encontradosNomAPe["SegundoNombre"] = BenLB["SegundoNombre"].ToString();
                                dr_encontradosNomAPe["PrimerApellido"] = BenLB["PrimerApellido"].ToString();
                                dr_encontradosNomAPe["SegundoApellido"] = BenLB["SegundoApellido"].ToString();
                                dr_encontradosNomAPe["BENEFICIARIO"] = BenLB["BENEFICIARIO"].ToString();
                                dr_encontradosNomAPe["FechaNacimiento"] = BenLB["FechaNacimiento"].ToString();
                                dr_encontradosNomAPe["Rubro"] = BenLB["Rubro"].ToString();
                                dr_encontradosNomAPe["Modalidad"] = BenLB["Modalidad"].ToString();
                                dr_encontradosNomAPe["FechaEgresoInst"] = BenLB["FechaEgresoInst"].ToString();
                                dtbenencontradosNomMayor.Rows.Add(dr_encontradosNomAPe);//agrega beneficiario a datatable de exitentes en SIM
                                Totales.TotalbenencontradosNomAPe += 1;
                            }
                            else
                            {
                                // Both not-found counters change only here, so on a fresh Totales
                                // they stay equal to each other and to the row count of
                                // dtbenNoencontradosNomyApellidos.
                                Totales.TotalbenNoencontradosNomAPe += 1;
                                Totales.TotalbenNoencontrados += 1;//acumular cuando no haya encontrado el beneficiario
                                DataRow dr_noencontradosNomAPe = dtbenNoencontradosNomyApellidos.NewRow();
                                dr_noencontradosNomAPe["ID_CALMEVIA_CUP_GENPERSONA"] = BenLB["ID_CALMEVIA_CUP_GENPERSONA"].ToString();
                                dr_noencontradosNomAPe["UNIDAD"] = BenLB["UNIDAD"].ToString();
                                dr_noencontradosNomAPe["TipoDoc"] = BenLB["TipoDoc"].ToString();
                                dr_noencontradosNomAPe["NumeroDocumento"] = BenLB["NumeroDocumento"].ToString();
                                dr_noencontradosNomAPe["identificacion"] = BenLB["identificacion"].ToString();
                                dr_noencontradosNomAPe["PrimerNombre"] = BenLB["PrimerNombre"].ToString();
                                dr_noencontradosNomAPe["SegundoNombre"] = BenLB["SegundoNombre"].ToString();
                                dr_noencontradosNomAPe["PrimerApellido"] = BenLB["PrimerApellido"].ToString();
                                dr_noencontradosNomAPe["SegundoApellido"] = BenLB["SegundoApellido"].ToString();
                                dr_noencontradosNomAPe["BENEFICIARIO"] = BenLB["BENEFICIARIO"].ToString();
                                dr_noencontradosNomAPe["FechaNacimiento"] = BenLB["FechaNacimiento"].ToString();
                                dr_noencontradosNomAPe["Rubro"] = BenLB["Rubro"].ToString();
                                dr_noencontradosNomAPe["Modalidad"] = BenLB["Modalidad"].ToString();
                                dr_noencontradosNomAPe["FechaEgresoInst"] = BenLB["FechaEgresoInst"].ToString();
                                dtbenNoencontradosNomyApellidos.Rows.Add(dr_noencontradosNomAPe);//agrega beneficiario a datatable de NO exitentes en SIM
                            }
                        }
                    }
                }
                // These assignments sit inside the loop, so they run once per row and always store
                // the same five table references. Because of this, Totales already points at the
                // partly filled tables if a later row throws. With an empty input they never run
                // and the table properties keep whatever they held before.
                Totales.DTTotalConciliados = conciliados;
                Totales.DTBenEncontradosNTdoc = dtbenencontradosNTdoc;
                Totales.DTBenEncontradosNdoc = dtbenencontradosNdocumentoSImeroNoImporta;
                Totales.DTTotalbenencontradosNomAPe = dtbenencontradosNomMayor;
                Totales.DTTotalbenNoencontrados = dtbenNoencontradosNomyApellidos;
            }
        }

        /// <summary>
        /// Runs the BENSIMllenar stored procedure on the SIM admin connection with no parameters
        /// and returns nothing. Any result or error handling is left to
        /// CALMEVIAAccesoDatosAdminSIM.
        /// </summary>
        public static void BenSIMLlenar()
        {
            CALMEVIAAccesoDatosAdminSIM.EjecutarStoredProcedure("BENSIMllenar", null);
        }


        /// <summary>
        /// Runs BuscarBeneficiario for one row with the given search type (0 to 3, as used by
        /// ComparaBen_SIMvsLB) and returns the raw result table. The caller reads
        /// Rows[0]["ExisteSIM"] as a match count, so the procedure's first result set must supply
        /// that column.
        /// </summary>
        public static DataTable buscaBeneficiarioSIM(DataRow ben, int tipobusqueda)
        {
            // Each procedure argument is bound by name to a SqlParameter of the same name, so the
            // parameter list below must keep these names. The order of additions does not matter.
            string query = "EXEC\t [dbo].[BuscarBeneficiario]\t" +
            "@NumDoc = @NumDoc, @TipDoc = @TipDoc, @TipoBusqueda = @TipoBusqueda, @primerNombre = @primerNombre, @segundoNombre = @segundoNombre, @primerApellido = @primerApellido, @segundoApellido = @segundoApellido, " +
            "@MensajeError = @MensajeError";

            List<SqlParameter> ListaParametros = new List<SqlParameter>();

            // Raw column values are passed as objects rather than strings, so a DBNull in the row
            // is sent to the procedure as SQL NULL.
            ListaParametros.Add(new SqlParameter("@NumDoc", ben["NumeroDocumento"]));
            ListaParametros.Add(new SqlParameter("@TipDoc", ben["TipoDoc"]));
            ListaParametros.Add(new SqlParameter("@TipoBusqueda", tipobusqueda));
            ListaParametros.Add(new SqlParameter("@primerNombre", ben["primerNombre"]));
            ListaParametros.Add(new SqlParameter("@segundoNombre", ben["segundoNombre"]));
            ListaParametros.Add(new SqlParameter("@primerApellido", ben["primerApellido"]));
            ListaParametros.Add(new SqlParameter("@segundoApellido", ben["segundoApellido"]));
            // Sent as an input value of one space. It is not marked as output, so nothing the
            // procedure puts in it is read back here.
            ListaParametros.Add(new SqlParameter("@MensajeError", " "));

            DataTable Dt_DatosSesion = CALMEVIAAccesoDatosAdminSIM.EjecutarConsulta(query, ListaParametros);
            return Dt_DatosSesion;
        }

        /// <summary>
        /// Returns one row per active ('A') beneficiary-to-unit assignment for the given unit id
        /// and centro zonal code. The column aliases match the names ComparaBen_SIMvsLB copies.
        /// Because every join is INNER, a beneficiary missing any linked record (document type,
        /// service, modality, centro zonal) is left out. A beneficiary with several active
        /// assignments in the unit appears once per assignment.
        /// </summary>
        public static DataTable buscarBeneficiariosLineabase(string UDSLB, string sucursal)//Beneficiarios por sucursal y unidad
        {
            StringBuilder sQuery2 = new StringBuilder();
            sQuery2.Append("SELECT    CALMEVIA_CUP_GENPERSONA.ID_CALMEVIA_CUP_GENPERSONA, CALMEVIA_CUP_UNIDADSERVICIO.Nombre AS UNIDAD, CALMEVIA_CUP_PARAMETROS.Nombre AS TipoDoc, CALMEVIA_CUP_GENPERSONA.NumeroDocumento,");
            // identificacion concatenates the trimmed document type name and number with no
            // separator, e.g. type name 'X ' and number ' 123' give 'X123'. Under SQL Server's
            // default null handling, a NULL in either part makes the whole value NULL.
            sQuery2.Append("          ltrim(rtrim(CALMEVIA_CUP_PARAMETROS.Nombre)) +  ltrim(rtrim(CALMEVIA_CUP_GENPERSONA.NumeroDocumento)) AS identificacion, CALMEVIA_CUP_GENPERSONA.PrimerNombre,");
            sQuery2.Append("          CALMEVIA_CUP_GENPERSONA.SegundoNombre, CALMEVIA_CUP_GENPERSONA.PrimerApellido, CALMEVIA_CUP_GENPERSONA.SegundoApellido,");
            // ISNULL turns each missing name part into an empty string but keeps the separating
            // spaces. For example, parts 'A', NULL, 'C', 'D' give 'A  C D' with a double space.
            sQuery2.Append("          ISNULL(CALMEVIA_CUP_GENPERSONA.PrimerNombre, '') + ' ' + ISNULL(CALMEVIA_CUP_GENPERSONA.SegundoNombre, '')");
            sQuery2.Append("          + ' ' + ISNULL(CALMEVIA_CUP_GENPERSONA.PrimerApellido, '') + ' ' + ISNULL(CALMEVIA_CUP_GENPERSONA.SegundoApellido, '') AS BENEFICIARIO,");
            sQuery2.Append("          CALMEVIA_CUP_BENEFICIARIO.FechaNacimiento, CALMEVIA_CUP_SERVICIO.Rubro, CALMEVIA_CUP_MODALIDAD.Modalidad, CALMEVIA_CUP_BENXUNIDAD.FechaEgresoInst");
            sQuery2.Append(" FROM         CALMEVIA_CUP_BENEFICIARIO INNER JOIN");
            sQuery2.Append("          CALMEVIA_CUP_BENXUNIDAD ON CALMEVIA_CUP_BENEFICIARIO.ID_CALMEVIA_CUP_BENEFICIARIO = CALMEVIA_CUP_BENXUNIDAD.IdBeneficiario INNER JOIN");
            sQuery2.Append("          CALMEVIA_CUP_GENPERSONA ON CALMEVIA_CUP_BENEFICIARIO.IdGenPersona = CALMEVIA_CUP_GENPERSONA.ID_CALMEVIA_CUP_GENPERSONA INNER JOIN");
            sQuery2.Append("          CALMEVIA_CUP_SERVICIOXUNIDAD ON ");
            sQuery2.Append("          CALMEVIA_CUP_BENXUNIDAD.IdServicioXUnidad = CALMEVIA_CUP_SERVICIOXUNIDAD.ID_CALMEVIA_CUP_SERVICIOXUNIDAD INNER JOIN");
            sQuery2.Append("          CALMEVIA_CUP_UNIDADSERVICIO ON ");
            sQuery2.Append("          CALMEVIA_CUP_SERVICIOXUNIDAD.IdUnidadServicio = CALMEVIA_CUP_UNIDADSERVICIO.ID_CALMEVIA_CUP_UNIDADSERVICIO INNER JOIN");
            sQuery2.Append("          CALMEVIA_CUP_PARAMETROS ON CALMEVIA_CUP_GENPERSONA.IdTipo_Documento = CALMEVIA_CUP_PARAMETROS.ID_CALMEVIA_CUP_PARAMETROS INNER JOIN");
            sQuery2.Append("          CALMEVIA_CUP_SERVICIOXCONTRATO ON ");
            sQuery2.Append("          CALMEVIA_CUP_SERVICIOXUNIDAD.IdCALMEVIAServicioxContrato = CALMEVIA_CUP_SERVICIOXCONTRATO.ID_CALMEVIA_CUP_SERVICIOXCONTRATO INNER JOIN");
            sQuery2.Append("          CALMEVIA_CUP_SERVICIO ON CALMEVIA_CUP_SERVICIOXCONTRATO.IdServicio = CALMEVIA_CUP_SERVICIO.ID_CALMEVIA_CUP_SERVICIO INNER JOIN");
            sQuery2.Append("          CALMEVIA_CUP_MODALIDAD ON CALMEVIA_CUP_SERVICIO.IdModalidad = CALMEVIA_CUP_MODALIDAD.ID_CALMEVIA_CUP_MODALIDAD INNER JOIN");
            sQuery2.Append("          CALMEVIA_CUP_LST_CZ ON CALMEVIA_CUP_BENEFICIARIO.IdCentroZonal = CALMEVIA_CUP_LST_CZ.ID_CALMEVIA_CUP_LST_CZ");
            // Only the unit id and centro zonal code are bound as parameters. The estado filter is
            // fixed in the text.
            sQuery2.Append(" WHERE     (CALMEVIA_CUP_BENXUNIDAD.Estado = 'A') AND (CALMEVIA_CUP_UNIDADSERVICIO.ID_CALMEVIA_CUP_UNIDADSERVICIO = @UDSLB) AND ");
            sQuery2.Append("          (CALMEVIA_CUP_LST_CZ.Codigo = @CZ)");
            List<SqlParameter> ListaParametros = new List<SqlParameter>();
            ListaParametros.Add(new SqlParameter("@UDSLB", UDSLB));
            ListaParametros.Add(new SqlParameter("@CZ", sucursal));
            // Runs on the línea base connection, while the SIM-side search in buscaBeneficiarioSIM
            // uses CALMEVIAAccesoDatosAdminSIM.
            DataTable Dt_DatosSesion = CALMEVIAAccesoDatosLineaBase.EjecutarConsulta(sQuery2.ToString(), ListaParametros);
            return Dt_DatosSesion;
        }

        /// <summary>
        /// Lists active units of one centro zonal within one regional, ordered by unit name. Each
        /// unit comes with its contact fields, the responsible person's number and full name, and
        /// the regional name. The regional is reached through the unit's services and their
        /// contracts, so a unit with no service linked to a contract in that regional is not
        /// returned.
        /// </summary>
        public static DataTable ConsultarUnidades(string regional, string sucur)
        {
            StringBuilder sQuery = new StringBuilder();
            // DISTINCT collapses the duplicate rows that the service and contract joins produce
            // when a unit has several services. It only works while no selected column varies per
            // service.
            sQuery.Append(" SELECT DISTINCT ");
            sQuery.Append("          CALMEVIA_CUP_UNIDADSERVICIO.ID_CALMEVIA_CUP_UNIDADSERVICIO, CALMEVIA_CUP_UNIDADSERVICIO.Nombre AS UNIDAD, ");
            sQuery.Append("          CALMEVIA_CUP_UNIDADSERVICIO.Direccion, CALMEVIA_CUP_UNIDADSERVICIO.Telefono, CALMEVIA_CUP_UNIDADSERVICIO.CorreoElectronico, ");
            sQuery.Append("          CALMEVIA_CUP_GENPERSONA.NumeroDocumento, ISNULL(CALMEVIA_CUP_GENPERSONA.PrimerNombre, '') ");
            sQuery.Append("          + ' ' + ISNULL(CALMEVIA_CUP_GENPERSONA.SegundoNombre, '') + ' ' + ISNULL(CALMEVIA_CUP_GENPERSONA.PrimerApellido, '') ");
            sQuery.Append("          + ' ' + ISNULL(CALMEVIA_CUP_GENPERSONA.SegundoApellido, '') AS RESPONSABLE, CALMEVIA_CUP_LST_REGIONAL.Nombre AS REGIONAL");
            sQuery.Append(" FROM         CALMEVIA_CUP_LST_REGIONAL INNER JOIN");
            // Nested join syntax: SERVICIOXCONTRATO is joined to CONTRATO first, and that pair is
            // then joined to SERVICIOXUNIDAD. The regional matches on the contract's IdRegional,
            // while the centro zonal matches on the unit's own IdCentroZonal.
            sQuery.Append("          CALMEVIA_CUP_UNIDADSERVICIO INNER JOIN");
            sQuery.Append("          CALMEVIA_CUP_GENPERSONA ON CALMEVIA_CUP_UNIDADSERVICIO.IdResponsable = CALMEVIA_CUP_GENPERSONA.ID_CALMEVIA_CUP_GENPERSONA INNER JOIN");
            sQuery.Append("          CALMEVIA_CUP_SERVICIOXUNIDAD ON ");
            sQuery.Append("          CALMEVIA_CUP_UNIDADSERVICIO.ID_CALMEVIA_CUP_UNIDADSERVICIO = CALMEVIA_CUP_SERVICIOXUNIDAD.IdUnidadServicio INNER JOIN");
            sQuery.Append("          CALMEVIA_CUP_SERVICIOXCONTRATO INNER JOIN");
            sQuery.Append("          CALMEVIA_CUP_CONTRATO ON CALMEVIA_CUP_SERVICIOXCONTRATO.IdContrato = CALMEVIA_CUP_CONTRATO.ID_CALMEVIA_CUP_CONTRATO ON ");
            sQuery.Append("          CALMEVIA_CUP_SERVICIOXUNIDAD.IdCALMEVIAServicioxContrato = CALMEVIA_CUP_SERVICIOXCONTRATO.ID_CALMEVIA_CUP_SERVICIOXCONTRATO ON ");
            sQuery.Append("          CALMEVIA_CUP_LST_REGIONAL.ID_CALMEVIA_CUP_LST_REGIONAL = CALMEVIA_CUP_CONTRATO.IdRegional INNER JOIN");
            sQuery.Append("          CALMEVIA_CUP_LST_CZ ON CALMEVIA_CUP_UNIDADSERVICIO.IdCentroZonal = CALMEVIA_CUP_LST_CZ.ID_CALMEVIA_CUP_LST_CZ");
            sQuery.Append(" WHERE     (CALMEVIA_CUP_UNIDADSERVICIO.Estado = 'A') AND (CALMEVIA_CUP_LST_CZ.Codigo = @CZ) AND (CALMEVIA_CUP_LST_REGIONAL.Codigo = @REG)");
            sQuery.Append(" ORDER BY UNIDAD");
            List<SqlParameter> sp = new List<SqlParameter>();
            sp.Add(new SqlParameter("@REG", regional));
            sp.Add(new SqlParameter("@CZ", sucur));
            // Uses the línea base connection, like buscarBeneficiariosLineabase.
            DataTable dtCZ = CALMEVIAAccesoDatosLineaBase.EjecutarConsulta(sQuery.ToString(),sp);
            return dtCZ;
        }

        /// <summary>
        /// Copies identity data from a SIM-shaped row (TIP_CODI, numeroDocIdentificacion and the
        /// four name columns) onto the línea base person with the given id. It returns the value
        /// from EjecutarSentencia. Cadena is passed by reference as required by that call, but this
        /// method does not read it afterwards.
        /// </summary>
        public static int ActualizarBenlineabase(string ID_CALMEVIA_CUP_GENPERSONA, DataRow Ben)
        {
            string Cadena = " ";
            StringBuilder registro = new StringBuilder();
            registro.Append("UPDATE CALMEVIA_CUP_GENPERSONA SET IdTipo_Documento =@IdTipo_Documento , NumeroDocumento =@NumeroDocumento , PrimerNombre =@PrimerNombre , SegundoNombre =@SegundoNombre , PrimerApellido =@PrimerApellido , SegundoApellido =@SegundoApellido "
            +
            " WHERE (ID_CALMEVIA_CUP_GENPERSONA = @ID_CALMEVIA_CUP_GENPERSONA)");
            
            List<SqlParameter> ListaParametros = new List<SqlParameter>();

            string tipodoc = "";
            // Translates a SIM TIP_CODI into a línea base IdTipo_Documento, e.g. "12" becomes "3".
            // This table is the exact inverse of the one in ActualizarBenSIM, so both must change
            // together to keep round trips consistent.
            switch (Ben["TIP_CODI"].ToString())
            {
                case "2":
                    tipodoc = "1";
                    break;
                case "12":
                    tipodoc = "3";
                    break;
                case "10":
                    tipodoc = "6";
                    break;
                case "1":
                    tipodoc = "7";
                    break;
                case "4":
                    tipodoc = "8";
                    break;
                case "7":
                    tipodoc = "15";
                    break;
                case "9":
                    tipodoc = "125";
                    break;
                default:
                    // Thrown before any database call, so an unmapped code leaves the record
                    // untouched. An empty or DBNull TIP_CODI becomes "" through ToString and also
                    // lands here.
                    throw new System.Exception("El tipo de documento " + Ben["TIP_CODI"] + " no tiene equivalente en Línea Base");
            }
            ListaParametros.Add(new SqlParameter("@IdTipo_Documento", tipodoc));
            // ToString turns DBNull into an empty string, so a NULL number or name in SIM is
            // written as '' rather than NULL.
            ListaParametros.Add(new SqlParameter("@NumeroDocumento", Ben["numeroDocIdentificacion"].ToString()));
            ListaParametros.Add(new SqlParameter("@PrimerNombre", Ben["PrimerNombre"].ToString()));
            ListaParametros.Add(new SqlParameter("@SegundoNombre", Ben["SegundoNombre"].ToString()));
            ListaParametros.Add(new SqlParameter("@PrimerApellido", Ben["PrimerApellido"].ToString()));
            ListaParametros.Add(new SqlParameter("@SegundoApellido", Ben["SegundoApellido"].ToString()));
            ListaParametros.Add(new SqlParameter("@ID_CALMEVIA_CUP_GENPERSONA", ID_CALMEVIA_CUP_GENPERSONA));

            int RetorNom = CALMEVIAAccesoDatosLineaBase.EjecutarSentencia(registro.ToString(), ListaParametros, ref Cadena);
            return RetorNom;
        }

        /// <summary>
        /// Reverse of ActualizarBenlineabase. It takes a línea base-shaped row (IdTipo_Documento,
        /// NumeroDocumento and the four name columns) and updates the person with the given id in
        /// the GenPersona table, which the statement addresses by full database name. The
        /// affected-row value from CALMEVIAAccesoDatos.EjecutarSentencia is returned as is.
        /// </summary>
        public static int ActualizarBenSIM(string IdGenpersona, DataRow Ben)
        {
            StringBuilder registro = new StringBuilder();
            registro.Append("UPDATE DwCalmeviaSimProduccion.dbo.GenPersona SET TIP_CODI = @TIP_CODI, numeroDocIdentificacion = @numeroDocIdentificacion, primerNombre = @primerNombre, segundoNombre = @segundoNombre, primerApellido = @primerApellido, segundoApellido = @segundoApellido" +
                " WHERE (idGenPersona = @idGenPersona)");
            List<SqlParameter> ListaParametros = new List<SqlParameter>();

            string tipodoc = "";
            // Inverse of the table in ActualizarBenlineabase, e.g. "3" becomes "12". Any code
            // outside these seven throws before the update runs.
            switch (Ben["IdTipo_Documento"].ToString())
            {
                case "1":
                    tipodoc = "2";
                    break;
                case "3":
                    tipodoc = "12";
                    break;
                case "6":
                    tipodoc = "10";
                    break;
                case "7":
                    tipodoc = "1";
                    break;
                case "8":
                    tipodoc = "4";
                    break;
                case "15":
                    tipodoc = "7";
                    break;
                case "125":
                    tipodoc = "9";
                    break;
                default:
                    throw new System.Exception("El tipo de documento " + Ben["IdTipo_Documento"] + " no tiene equivalente en SIM");
            }
            ListaParametros.Add(new SqlParameter("@TIP_CODI", tipodoc));
            // As in the other direction, ToString writes a DBNull source value as an empty string.
            ListaParametros.Add(new SqlParameter("@numeroDocIdentificacion", Ben["NumeroDocumento"].ToString()));
            ListaParametros.Add(new SqlParameter("@PrimerNombre", Ben["PrimerNombre"].ToString()));
            ListaParametros.Add(new SqlParameter("@SegundoNombre", Ben["SegundoNombre"].ToString()));
            ListaParametros.Add(new SqlParameter("@PrimerApellido", Ben["PrimerApellido"].ToString()));
            ListaParametros.Add(new SqlParameter("@SegundoApellido", Ben["SegundoApellido"].ToString()));
            ListaParametros.Add(new SqlParameter("@IdGenpersona", IdGenpersona));
            int RetorNom = CALMEVIAAccesoDatos.EjecutarSentencia(registro.ToString(), ListaParametros);
            return RetorNom;
        }
    }
}
