/*
 * Compares line-base beneficiaries with SIM records for the service units of a chosen regional and
 * branch, and lets the user reconcile mismatches. Choosing a regional and then sending a grid
 * callback with a branch code runs CargarGrvunidades, which computes counts for each unit and
 * caches the unit table, plus five detail tables per unit, in Session. The count buttons store a
 * unit id and a type code from 0 to 4 in Session, and CargarBen shows the matching detail table.
 * Buttons on a beneficiary row then call CargarbenSIM, which collects candidate SIM person ids
 * into HFidPersona for the SIM query built from IdsPersonaValidos. The confirm buttons write the
 * chosen match and set Session["Recargar"] so that the next Page_Load rebuilds the unit grid from
 * the stored regional and branch.
 */
using System;
using System.Web.UI.WebControls;
using JalmeRen;
using DevExpress.Web.ASPxGridView;
using DevExpress.Web.ASPxPopupControl;
using Cooperator.Framework.Web.Controls;
using System.Data;
using System.Data.SqlClient;
using DevExpress.Web.Data;
using System.Linq;

namespace EvdaTo.WebDirectorio
{
    public partial class Ben_SIMvsLB : System.Web.UI.Page
    {
        /// <summary>
        /// Filled by CargarBen on each request; the page object is new for every request, so this
        /// table starts empty unless CargarBen runs first.
        /// </summary>
        private DataTable listaben = new DataTable();
        /// <summary>
        /// Candidate SIM rows found by CargarbenSIM; it stays empty for type codes 0 and 4, so
        /// HFidPersona ends up empty.
        /// </summary>
        private DataTable listabenSIM = new DataTable();

        /// <summary>
        /// Rebinds on every request from Session because the grids hold no data of their own
        /// between postbacks.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["Recargar"] != null)
            {
                // True only right after a successful confirm; the whole comparison is then
                // recomputed with the stored regional and branch.
                if ((bool)Session["Recargar"]==true)
                {
                    ASPxCBoxRegional.Value = Session["regional"].ToString();
                    ASPxCBoxSucursal.Value = Session["Sucursal"].ToString();
                    CargarGrvunidades(Session["Sucursal"].ToString(), Session["regional"].ToString());
                    
                }
                else {
                    // The normal path reuses the cached unit table instead of querying and
                    // comparing again.
                    ASPxGrvUnidades.DataSource = Session["UDSLB"];
                    ASPxGrvUnidades.KeyFieldName = "ID_CALMEVIA_CUP_UNIDADSERVICIO";
                    ASPxGrvUnidades.DataBind();
                }
            }
            // Both a unit and a type must already be chosen before the detail grid is rebuilt.
            if (Session["idUnidad"]!=null & Session["tipo"] != null)
            {
                CargarBen();
            }
          
            // Reset here so the full rebuild happens only once after an update.
            Session["Recargar"] = false;


        }
        /// <summary>
        /// Loads the line-base beneficiaries of one unit and branch, and the DAO fills the counts
        /// and detail tables of the returned object from that table.
        /// </summary>
        public static CALMEVIAOperacionesBen_SIMvsLB CompararbenxSucursal(string UDSLB,string sucu )
        {
            DataTable dtL = JalmeRen.CALMEVIAOperacionesBen_SIMvsLBDAO.buscarBeneficiariosLineabase(UDSLB, sucu);
            CALMEVIAOperacionesBen_SIMvsLB obj = new CALMEVIAOperacionesBen_SIMvsLB();
            CALMEVIAOperacionesBen_SIMvsLBDAO.ComparaBen_SIMvsLB(dtL, ref obj);
            return obj;
        }
         protected void ASPxCBoxRegional_SelectedIndexChanged(object sender, EventArgs e)
        {
                ASPxCBoxSucursal.Enabled = true;
                HiddenField1.Value = ASPxCBoxRegional.Value.ToString();
                // CargarGrvunidades later reads this key from the grid callback, so a regional
                // must be chosen before any callback or the ToString call throws.
                Session.Add("Regional", ASPxCBoxRegional.Value.ToString());
         }
        protected void ASPxGrvUnidades_CustomCallback(object sender, ASPxGridViewCustomCallbackEventArgs e)
        {
            // The client sends the branch code as the callback parameter.
            CargarGrvunidades(e.Parameters, Session["Regional"].ToString());
        }
        protected void ASPxGrvUnidades_PageIndexChanged(object sender, EventArgs e)
        {
            ASPxGrvUnidades.DataSource = Session["UDSLB"];
            ASPxGrvUnidades.KeyFieldName = "ID_CALMEVIA_CUP_UNIDADSERVICIO";
            ASPxGrvUnidades.DataBind();
        }
        protected void ASPxPopupControl4_WindowCallback(object source, PopupWindowCallbackArgs e)
        {

        }
        /// <summary>
        /// The five count buttons differ only in the type code stored: 1 for NT, 2 for N, 3 for
        /// NomApe, 4 for NSIM and 0 for Conciliados; CargarBen maps each code to one cached table.
        /// </summary>
        protected void ASPxBT_Command(object sender, CommandEventArgs e)
        {
            Session.Add("idUnidad", e.CommandArgument.ToString());
            Session.Add("tipo", "1");
            CargarBen();
        }
        protected void ASPxBN_Command(object sender, CommandEventArgs e)
        {
            Session.Add("idUnidad", e.CommandArgument.ToString());
            Session.Add("tipo", "2");
            CargarBen();
        }
        protected void ASPxBTNomApe_Command(object sender, CommandEventArgs e)
        {
            Session.Add("idUnidad", e.CommandArgument.ToString());
            Session.Add("tipo", "3");
            CargarBen();
        }
        protected void ASPxBTNSIM_Command(object sender, CommandEventArgs e)
        {
            Session.Add("idUnidad", e.CommandArgument.ToString());
            Session.Add("tipo", "4");
            CargarBen();
        }
        protected void ASPxBConciliados_Command(object sender, CommandEventArgs e)
        {
            Session.Add("idUnidad", e.CommandArgument.ToString());
            Session.Add("tipo", "0");
            CargarBen();
        }
        protected void Act_Inact_BotonesGrid()
        {
        }
        protected void ASPxGrvUnidades_DataBound(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Runs one comparison per unit, so its cost grows with the number of units returned for
        /// the regional and branch.
        /// </summary>
        protected void CargarGrvunidades(string Codsucursal ,string regional)
        {
            DataTable dt = CALMEVIAOperacionesBen_SIMvsLBDAO.ConsultarUnidades(regional,Codsucursal);
            // The count columns are added untyped, so they hold the string values set below.
            dt.Columns.Add("TotalbenLB");
            dt.Columns.Add("TotalSIMNT");
            dt.Columns.Add("TotalSIMN");
            dt.Columns.Add("TotalSIMNomApe");
            dt.Columns.Add("TotalNoSIM");
            dt.Columns.Add("TotalConciliados");
            foreach (DataRow row in dt.Rows){
                // Example: for a unit id of 17, the detail tables are stored under "17NT", "17N",
                // "17NomApe", "17NSIM" and "17Conciliados", the keys that CargarBen builds.
                CALMEVIAOperacionesBen_SIMvsLB obj = CompararbenxSucursal(row["ID_CALMEVIA_CUP_UNIDADSERVICIO"].ToString() ,Codsucursal);
                row["TotalbenLB"] = obj.TotalbenLB.ToString();
                row["TotalSIMNT"] = obj.Totalbenencontrados.ToString();
                row["TotalSIMN"] = obj.TotalbenencontradosN.ToString();
                row["TotalSIMNomApe"] = obj.TotalbenencontradosNomAPe.ToString();
                row["TotalNoSIM"] = obj.TotalbenNoencontrados.ToString();
                row["TotalConciliados"] = obj.TotalConciliados.ToString();
                // Session.Add replaces any earlier value under the same key, so recomputing
                // overwrites the tables of a previous branch.
                Session.Add(row["ID_CALMEVIA_CUP_UNIDADSERVICIO"].ToString() + "NT", obj.DTBenEncontradosNTdoc);
                Session.Add(row["ID_CALMEVIA_CUP_UNIDADSERVICIO"].ToString() + "N", obj.DTBenEncontradosNdoc);
                Session.Add(row["ID_CALMEVIA_CUP_UNIDADSERVICIO"].ToString() + "NomApe", obj.DTTotalbenencontradosNomAPe);
                Session.Add(row["ID_CALMEVIA_CUP_UNIDADSERVICIO"].ToString() + "NSIM", obj.DTTotalbenNoencontrados);
                Session.Add(row["ID_CALMEVIA_CUP_UNIDADSERVICIO"].ToString() + "Conciliados", obj.DTTotalConciliados);
            }
            // The cached table is what Page_Load and paging rebind without recomputing.
            Session.Add("UDSLB", dt);
            ASPxGrvUnidades.DataSource = Session["UDSLB"];
            ASPxGrvUnidades.KeyFieldName = "ID_CALMEVIA_CUP_UNIDADSERVICIO";
            ASPxGrvUnidades.DataBind();
            Act_Inact_BotonesGrid();
        }
        protected void ASPxCBoxSucursal_SelectedIndexChanged(object sender, EventArgs e)
        {
            Session.Add("Sucursal", ASPxCBoxSucursal.Value.ToString());
        }
        /// <summary>
        /// Each export writes the data bound to the grid linked to gridExport straight to the
        /// response in the named format.
        /// </summary>
        protected void btnPdfExport_Click(object sender, EventArgs e)
        {
            gridExport.WritePdfToResponse();
        }
        protected void btnXlsExport_Click(object sender, EventArgs e)
        {
            gridExport.WriteXlsToResponse();
        }
        protected void btnXlsxExport_Click(object sender, EventArgs e)
        {
            gridExport.WriteXlsxToResponse();
        }
        protected void btnRtfExport_Click(object sender, EventArgs e)
        {
            gridExport.WriteRtfToResponse();
        }
        protected void btnCsvExport_Click(object sender, EventArgs e)
        {
            gridExport.WriteCsvToResponse();
        }
        /// <summary>
        /// ASP.NET session keys are case-insensitive, so "Tipo" and "Idunidad" read the values
        /// stored as "tipo" and "idUnidad"; an unknown code leaves the grid unchanged.
        /// </summary>
        private void CargarBen()
            {
              if (Session["Tipo"]!=null)
            {
                if (Session["Idunidad"] != null)
                {
                    switch (Session["Tipo"].ToString())
                    {
                        case "0":
                             {
                                listaben = (DataTable)Session[(Session["Idunidad"].ToString()) + "Conciliados"];
                                ASPxRoundPanel1.HeaderText = "Detalle Beneficiarios Conciliados";
                                ASPxGrVben.DataSource = listaben;
                                // Column 13 is hidden for the conciliated and not-found lists and
                                // shown for the three found-in-SIM lists.
                                ASPxGrVben.Columns[13].Visible = false;
                                ASPxGrVben.DataBind();
                                break;
                            }
                        case "1":
                            {
                                listaben = (DataTable)Session[(Session["Idunidad"].ToString()) + "NT"];
                                ASPxRoundPanel1.HeaderText = "Detalle Beneficiarios que estan en SIM por Tipo Y Numero de Documento";
                                ASPxGrVben.DataSource = listaben;
                                ASPxGrVben.Columns[13].Visible = true;
                                ASPxGrVben.DataBind();
                                break;
                            }
                        case "2":
                            {
                                listaben = (DataTable)Session[(Session["Idunidad"].ToString()) + "N"];
                                ASPxRoundPanel1.HeaderText = "Detalle Beneficiarios que estan en SIM por Numero de Documento";
                                ASPxGrVben.DataSource = listaben;
                                ASPxGrVben.Columns[13].Visible = true;
                                ASPxGrVben.DataBind();
                                break;
                            }
                        case "3":
                            {
                                listaben = (DataTable)Session[(Session["Idunidad"].ToString()) + "NomApe"];
                                ASPxRoundPanel1.HeaderText = "Detalle Beneficiarios que estan en SIM por Nombres y Apellidos";
                                ASPxGrVben.DataSource = listaben;
                                ASPxGrVben.Columns[13].Visible = true;
                                ASPxGrVben.DataBind();
                                break;
                            }
                        case "4":
                            {
                                listaben = (DataTable)Session[(Session["Idunidad"].ToString()) + "NSIM"];
                                ASPxRoundPanel1.HeaderText = "Detalle Beneficiarios No Encontrados en SIM";
                                ASPxGrVben.DataSource = listaben;
                                ASPxGrVben.Columns[13].Visible = false;
                                ASPxGrVben.DataBind();
                                break;
                            }
                    }
                }
              }
            }

        /// <summary>
        /// Keeps only the comma-separated parts of HFidPersona that parse as long, for example "10,
        /// x,20" gives "10,20"; it returns an empty string when none parse.
        /// </summary>
        private string IdsPersonaValidos()
        {
            string ids = "";
            foreach (string id in HFidPersona.Value.Split(','))
            {
                long valor;
                if (long.TryParse(id.Trim(), out valor))
                    ids += (ids == "" ? "" : ",") + valor.ToString();
            }
            return ids;
        }

        /// <summary>
        /// CargarBen must run first in this request, because CargarbenSIM searches listaben, which
        /// is empty on a new page object.
        /// </summary>
        protected void ASPxBtBenSIM_Command(object sender, CommandEventArgs e)
        {
            HiddenField3.Value = e.CommandArgument.ToString();
            CargarBen();
            CargarbenSIM(e.CommandArgument.ToString());
            // The IN list is built from IdsPersonaValidos, so only numeric ids reach the query
            // text.
            SqlDataSourceBenSIM.SelectCommand = "SELECT DwCalmeviaSimProduccion.dbo.GenPersona.idGenPersona, DwCalmeviaSimProduccion.dbo.GN_TIPDO.TIP_ABRE, DwCalmeviaSimProduccion.dbo.GenPersona.numeroDocIdentificacion, DwCalmeviaSimProduccion.dbo.GenPersona.primerNombre, DwCalmeviaSimProduccion.dbo.GenPersona.segundoNombre, DwCalmeviaSimProduccion.dbo.GenPersona.primerApellido, DwCalmeviaSimProduccion.dbo.GenPersona.segundoApellido, DwCalmeviaSimProduccion.dbo.GenPersona.fechaNacimiento, DwCalmeviaSimProduccion.dbo.GN_TIPDO.TIP_CODI FROM DwCalmeviaSimProduccion.dbo.GenPersona WITH (nolock) INNER JOIN DwCalmeviaSimProduccion.dbo.GN_TIPDO ON DwCalmeviaSimProduccion.dbo.GenPersona.TIP_CODI = DwCalmeviaSimProduccion.dbo.GN_TIPDO.TIP_CODI WHERE (DwCalmeviaSimProduccion.dbo.GenPersona.idGenPersona IN (" + IdsPersonaValidos() + "))";
            ASPxGridView1.DataBind();
            ASPxGridView2.DataBind();
        }

        protected void ASPxGrVben_PageIndexChanged(object sender, EventArgs e)
        {
            CargarBen();
        }
        /// <summary>
        /// Finds the row in listaben whose person id equals the argument and asks the DAO for SIM
        /// candidates with a search code chosen by the type; if several rows match, the last one
        /// wins.
        /// </summary>
        protected void CargarbenSIM(string idgenpersona)
        {
            
            foreach (DataRow row in listaben.Rows)
            {
                if (row["ID_CALMEVIA_CUP_GENPERSONA"].ToString()==idgenpersona){
                    switch (Session["Tipo"].ToString())
                    {
                        case "1":
                            {
                                // Type codes 1, 2 and 3 pass 5, 6 and 7 as the second argument.
                                listabenSIM = CALMEVIAOperacionesBen_SIMvsLBDAO.buscaBeneficiarioSIM(row, 5);
                            }
                            break;
                        case "2":
                            {
                                listabenSIM = CALMEVIAOperacionesBen_SIMvsLBDAO.buscaBeneficiarioSIM(row, 6);
                            }
                            break;
                        case "3":
                            {
                                listabenSIM = CALMEVIAOperacionesBen_SIMvsLBDAO.buscaBeneficiarioSIM(row, 7);
                            }
                            break;
                    }
                }
            }
            // Joins the candidate ids with commas and no trailing comma, for example three rows
            // with ids 10, 20 and 30 give "10,20,30".
            Int32 i = 0;
            HFidPersona.Value = "";
            foreach (DataRow row in listabenSIM.Rows)
            {
             i++;
             HFidPersona.Value += row["Idgenpersona"].ToString();
             if (i < listabenSIM.Rows.Count)
             {
                 HFidPersona.Value += ",";
             }
            }
        }
        /// <summary>
        /// Same preparation as the SIM button, but it binds the selection combo that
        /// ASPxButtonaConfirmar_Click reads.
        /// </summary>
        protected void ASPxBActualizarLB_Command(object sender, CommandEventArgs e)
        {
            HiddenField3.Value = e.CommandArgument.ToString();
            CargarBen();
            CargarbenSIM(e.CommandArgument.ToString());
            SqlDataSourceBenSIM.SelectCommand = "SELECT DwCalmeviaSimProduccion.dbo.GenPersona.idGenPersona, DwCalmeviaSimProduccion.dbo.GN_TIPDO.TIP_ABRE, DwCalmeviaSimProduccion.dbo.GenPersona.numeroDocIdentificacion, DwCalmeviaSimProduccion.dbo.GenPersona.primerNombre, DwCalmeviaSimProduccion.dbo.GenPersona.segundoNombre, DwCalmeviaSimProduccion.dbo.GenPersona.primerApellido, DwCalmeviaSimProduccion.dbo.GenPersona.segundoApellido, DwCalmeviaSimProduccion.dbo.GenPersona.fechaNacimiento, DwCalmeviaSimProduccion.dbo.GN_TIPDO.TIP_CODI FROM DwCalmeviaSimProduccion.dbo.GenPersona WITH (nolock) INNER JOIN DwCalmeviaSimProduccion.dbo.GN_TIPDO ON DwCalmeviaSimProduccion.dbo.GenPersona.TIP_CODI = DwCalmeviaSimProduccion.dbo.GN_TIPDO.TIP_CODI WHERE (DwCalmeviaSimProduccion.dbo.GenPersona.idGenPersona IN (" + IdsPersonaValidos() + "))";
            ASPxComboBox1.DataBind();
        }
        /// <summary>
        /// Updates the line-base beneficiary stored in HiddenField3 with the SIM person chosen in
        /// ASPxComboBox1.
        /// </summary>
        protected void ASPxButtonaConfirmar_Click(object sender, EventArgs e)
        {
            try
            {
                if (ASPxComboBox1.Value != null && ASPxComboBox1.Value.ToString() != "")
                {
                    string idgenpersona = ASPxComboBox1.Value.ToString();
                    // Rows[0] assumes the lookup finds the person; an empty result throws and is
                    // reported by the catch below.
                    int Resp = CALMEVIAOperacionesBen_SIMvsLBDAO.ActualizarBenlineabase(HiddenField3.Value, CALMEVIAPeticionDAO.buscarGenpersona(idgenpersona).Rows[0]);
                    if (Resp == 1)
                    {
                        Session.Add("Recargar", true);
                        MsgBox1.ShowAlert("Beneficiario Actualizado Satisfactoriamente", "Alert_Conciliacion",
                            AlertOption.Ok,
                        AlertType.Info);
                    }
                    // Runs whenever a value was chosen and the update did not throw, whatever Resp
                    // is.
                    CALMEVIAOperacionesBen_SIMvsLBDAO.BenSIMLlenar();
                }
            }
            catch (Exception ex) {
                MsgBox1.ShowAlert("Error Actualizando Beneficiario, Por favor contacte al administrador de la aplicación. Detalle Error: " + ex.Message, "Alert_Conciliacion", AlertOption.Error, AlertType.Error);
            }
        }
        /// <summary>
        /// Prepares the candidate list just like ASPxBActualizarLB_Command, storing the beneficiary
        /// id in HiddenField3.
        /// </summary>
        protected void ASPxBActualizarSIM_Command(object sender, CommandEventArgs e)
        {
            HiddenField3.Value = e.CommandArgument.ToString();
            CargarBen();
            CargarbenSIM(e.CommandArgument.ToString());
            SqlDataSourceBenSIM.SelectCommand = "SELECT DwCalmeviaSimProduccion.dbo.GenPersona.idGenPersona, DwCalmeviaSimProduccion.dbo.GN_TIPDO.TIP_ABRE, DwCalmeviaSimProduccion.dbo.GenPersona.numeroDocIdentificacion, DwCalmeviaSimProduccion.dbo.GenPersona.primerNombre, DwCalmeviaSimProduccion.dbo.GenPersona.segundoNombre, DwCalmeviaSimProduccion.dbo.GenPersona.primerApellido, DwCalmeviaSimProduccion.dbo.GenPersona.segundoApellido, DwCalmeviaSimProduccion.dbo.GenPersona.fechaNacimiento, DwCalmeviaSimProduccion.dbo.GN_TIPDO.TIP_CODI FROM DwCalmeviaSimProduccion.dbo.GenPersona WITH (nolock) INNER JOIN DwCalmeviaSimProduccion.dbo.GN_TIPDO ON DwCalmeviaSimProduccion.dbo.GenPersona.TIP_CODI = DwCalmeviaSimProduccion.dbo.GN_TIPDO.TIP_CODI WHERE (DwCalmeviaSimProduccion.dbo.GenPersona.idGenPersona IN (" + IdsPersonaValidos() + "))";
            ASPxComboBox1.DataBind();
        }
        /// <summary>
        /// Updates the SIM record chosen in ASPxComboBox2 with the first row returned by
        /// SqlDataSource3.
        /// </summary>
        protected void ASPxButtonConfirmar1_Click(object sender, EventArgs e)
        {
            try
            {
                if (ASPxComboBox2.Value != null && ASPxComboBox2.Value.ToString() != "")
                {
                    // The cast works only when the data source returns a DataView, which it does
                    // in DataSet mode.
                    DataView dv = (DataView)SqlDataSource3.Select(new System.Web.UI.DataSourceSelectArguments());
                    DataTable dt = dv.Table;
                    string idgenpersonaLB = ASPxComboBox2.Value.ToString();
                    // A result of 1 is treated as success; any other value shows no message.
                    int Resp = CALMEVIAOperacionesBen_SIMvsLBDAO.ActualizarBenSIM(idgenpersonaLB, dt.Rows[0]);
                    if (Resp == 1)
                    {
                        Session.Add("Recargar", true);
                        MsgBox1.ShowAlert("Beneficiario Actualizado Satisfactoriamente", "Alert_Conciliacion",
                            AlertOption.Ok,
                        AlertType.Info);
                    }
                    CALMEVIAOperacionesBen_SIMvsLBDAO.BenSIMLlenar();
                }
            }
            catch (Exception ex)
            {
                MsgBox1.ShowAlert("Error Actualizando Beneficiario, Por favor contacte al administrador de la aplicación. Detalle Error: " + ex.Message, "Alert_Conciliacion", AlertOption.Error, AlertType.Error);
            }
        }
        /// <summary>
        /// Runs when the user confirms the alert and leaves for the page at that path.
        /// </summary>
        protected void MsgBox1_OkChosen(object sender, MsgBoxEventArgs e)
        {
            Response.Redirect("~/WebDirectorio/Ben_SIM_vs_LB.aspx");
        }
        /// <summary>
        /// Rebuilds the SIM query from HFidPersona before rebinding the two grids.
        /// </summary>
        protected void ASPxGridView1_RowUpdating(object sender, ASPxDataUpdatingEventArgs e)
        {
            SqlDataSourceBenSIM.SelectCommand = "SELECT DwCalmeviaSimProduccion.dbo.GenPersona.idGenPersona, DwCalmeviaSimProduccion.dbo.GN_TIPDO.TIP_ABRE, DwCalmeviaSimProduccion.dbo.GenPersona.numeroDocIdentificacion, DwCalmeviaSimProduccion.dbo.GenPersona.primerNombre, DwCalmeviaSimProduccion.dbo.GenPersona.segundoNombre, DwCalmeviaSimProduccion.dbo.GenPersona.primerApellido, DwCalmeviaSimProduccion.dbo.GenPersona.segundoApellido, DwCalmeviaSimProduccion.dbo.GenPersona.fechaNacimiento, DwCalmeviaSimProduccion.dbo.GN_TIPDO.TIP_CODI FROM DwCalmeviaSimProduccion.dbo.GenPersona WITH (nolock) INNER JOIN DwCalmeviaSimProduccion.dbo.GN_TIPDO ON DwCalmeviaSimProduccion.dbo.GenPersona.TIP_CODI = DwCalmeviaSimProduccion.dbo.GN_TIPDO.TIP_CODI WHERE (DwCalmeviaSimProduccion.dbo.GenPersona.idGenPersona IN (" + IdsPersonaValidos() + "))";
            ASPxGridView1.DataBind();
            ASPxGridView2.DataBind();
        }
    }
    
}
