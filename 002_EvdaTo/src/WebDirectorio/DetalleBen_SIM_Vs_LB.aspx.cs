/*
 * Shows one of four beneficiary lists kept in session by unit and type, and lets the user pair a
 * listed beneficiary with person records found in SIM. The choice is then written back through the
 * DAO. Page_Load reloads the list on every request, so the command handlers that run afterwards
 * can scan listaben for the clicked id. CargarbenSIM turns the matches into a comma list in
 * HFidPersona, which the handlers filter through IdsNumericos into the data source's IN clause.
 * HiddenField3 keeps the clicked id until a confirm button posts.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using JalmeRen;

namespace EvdaTo.WebDirectorio
{
    public partial class DetalleBen_SIM_Vs_LB : System.Web.UI.Page
    {
        /// <summary>
        /// Filled from session on each request by CargarBen; CargarbenSIM reads it.
        /// </summary>
        DataTable listaben = new DataTable();
        /// <summary>
        /// Stays empty unless CargarbenSIM finds the clicked id under type 1, 2 or 3.
        /// </summary>
        DataTable listabenSIM = new DataTable();

        protected void Page_Load(object sender, EventArgs e)
        {
            CargarBen();
        }

        /// <summary>
        /// Session "Tipo" picks the key suffix and the header: "1" gives NT, "2" gives N, "3" gives
        /// NomApe and "4" gives NSIM, appended to the Idunidad value. For example, unit "15" with
        /// type "2" reads Session["15N"]. Any other type, or a missing key, leaves the grid
        /// unbound.
        /// </summary>
        private void CargarBen()
        {

            if (Session["Tipo"] != null)
            {
                if (Session["Idunidad"] != null)
                {
                    switch (Session["Tipo"].ToString())
                    {
                        case "1":

                            listaben = (DataTable)Session[Session["Idunidad"].ToString() + "NT"];
                            ASPxRoundPanel1.HeaderText = "Detalle Beneficiarios que estan en SIM por Tipo Y Numero de Documento";

                            ASPxGrVben.DataSource = listaben;
                            ASPxGrVben.DataBind();

                            break;
                        case "2":

                            listaben = (DataTable)Session[Session["Idunidad"].ToString() + "N"];
                            ASPxRoundPanel1.HeaderText = "Detalle Beneficiarios que estan en SIM por Numero de Documento";

                            ASPxGrVben.DataSource = listaben;
                            ASPxGrVben.DataBind();

                            break;
                        case "3":

                            listaben = (DataTable)Session[Session["Idunidad"].ToString() + "NomApe"];
                            ASPxRoundPanel1.HeaderText = "Detalle Beneficiarios que estan en SIM por Nombres y Apellidos";

                            ASPxGrVben.DataSource = listaben;
                            ASPxGrVben.DataBind();
                            break;
                        case "4":

                            listaben = (DataTable)Session[Session["Idunidad"].ToString() + "NSIM"];
                            ASPxRoundPanel1.HeaderText = "Detalle Beneficiarios No Encontrados en SIM";

                            ASPxGrVben.DataSource = listaben;
                            // For the not-found list, column index 13 is hidden before DataBind.
                            ASPxGrVben.Columns[13].Visible = false;
                            ASPxGrVben.DataBind();
                            break;
                    }
                }

            }

        }

        /// <summary>
        /// Keeps only the comma-separated parts that parse as long and rebuilds them, so " 12, x,7"
        /// becomes "12,7". With no valid part it returns "NULL", and IN(NULL) in SQL matches no
        /// row.
        /// </summary>
        private static string IdsNumericos(string valor)
        {
            System.Collections.Generic.List<string> ids = new System.Collections.Generic.List<string>();
            foreach (string parte in (valor ?? "").Split(','))
            {
                long id;
                if (long.TryParse(parte.Trim(), out id))
                {
                    ids.Add(id.ToString());
                }
            }
            return ids.Count == 0 ? "NULL" : string.Join(",", ids.ToArray());
        }

        protected void ASPxBtBenSIM_Command(object sender, CommandEventArgs e)
        {
            // Stored so the confirm handlers, which run on a later postback, know which listed
            // beneficiary was chosen.
            HiddenField3.Value = e.CommandArgument.ToString();
            CargarbenSIM(e.CommandArgument.ToString());
            SqlDataSourceBenSIM.SelectCommand = " SELECT DwCalmeviaSimProduccion.dbo.GenPersona.idGenPersona, DwCalmeviaSimProduccion.dbo.GN_TIPDO.TIP_ABRE, " +
                        "  DwCalmeviaSimProduccion.dbo.GenPersona.numeroDocIdentificacion, DwCalmeviaSimProduccion.dbo.GenPersona.primerNombre, " +
                        "  DwCalmeviaSimProduccion.dbo.GenPersona.segundoNombre, DwCalmeviaSimProduccion.dbo.GenPersona.primerApellido,  " +
                        "  DwCalmeviaSimProduccion.dbo.GenPersona.segundoApellido, DwCalmeviaSimProduccion.dbo.GenPersona.fechaNacimiento , DwCalmeviaSimProduccion.dbo.GN_TIPDO.TIP_CODI FROM DwCalmeviaSimProduccion.dbo.GenPersona WITH (nolock) " +
                                                                        "  INNER JOIN DwCalmeviaSimProduccion.dbo.GN_TIPDO ON DwCalmeviaSimProduccion.dbo.GenPersona.TIP_CODI = DwCalmeviaSimProduccion.dbo.GN_TIPDO.TIP_CODI WHERE (DwCalmeviaSimProduccion.dbo.GenPersona.idGenPersona IN(" + IdsNumericos(HFidPersona.Value) + "))";
            // Both grids rebind after the select command changes, so they show the persons whose
            // ids were just found.
            ASPxGridView1.DataBind();
            ASPxGridView2.DataBind();
        }

        protected void ASPxGrVben_PageIndexChanged(object sender, EventArgs e)
        {
            CargarBen();
        }

        /// <summary>
        /// Finds the listed row whose ID_CALMEVIA_CUP_GENPERSONA equals the argument and searches
        /// SIM with mode 5, 6 or 7 according to the type; if several rows match, the last one wins.
        /// It then writes the found Idgenpersona values to HFidPersona joined by commas. For
        /// example, ids 10 and 20 give "10,20", and no result gives "".
        /// </summary>
        protected void CargarbenSIM(string idgenpersona)
        {
            foreach (DataRow benlb in listaben.Rows)
            {
                if (benlb["ID_CALMEVIA_CUP_GENPERSONA"].ToString() == idgenpersona)
                {
                    switch (Session["Tipo"].ToString())
                    {
                        case "1":

                            listabenSIM = CALMEVIAOperacionesBen_SIMvsLBDAO.buscaBeneficiarioSIM(benlb, 5);
                            break;
                        case "2":

                            listabenSIM = CALMEVIAOperacionesBen_SIMvsLBDAO.buscaBeneficiarioSIM(benlb, 6);
                            break;
                        case "3":

                            listabenSIM = CALMEVIAOperacionesBen_SIMvsLBDAO.buscaBeneficiarioSIM(benlb, 7);
                            break;

                    }
                }
            }
            int cont = 0;
            HFidPersona.Value = "";
            foreach (DataRow beneficiario in listabenSIM.Rows)
            {
                cont = cont + 1;
                HFidPersona.Value = HFidPersona.Value + beneficiario["Idgenpersona"].ToString();
                // The comma goes only between items, never after the last one.
                if (cont < listabenSIM.Rows.Count){
                    HFidPersona.Value = HFidPersona.Value + ",";
                }
                
                
            }




        }

        protected void ASPxBActualizarLB_Command(object sender, CommandEventArgs e)
        {
            HiddenField3.Value = e.CommandArgument.ToString();
            CargarbenSIM(e.CommandArgument.ToString());
            SqlDataSourceBenSIM.SelectCommand = " SELECT DwCalmeviaSimProduccion.dbo.GenPersona.idGenPersona, DwCalmeviaSimProduccion.dbo.GN_TIPDO.TIP_ABRE, " +
                        "  DwCalmeviaSimProduccion.dbo.GenPersona.numeroDocIdentificacion, DwCalmeviaSimProduccion.dbo.GenPersona.primerNombre, " +
                        "  DwCalmeviaSimProduccion.dbo.GenPersona.segundoNombre, DwCalmeviaSimProduccion.dbo.GenPersona.primerApellido,  " +
                        "  DwCalmeviaSimProduccion.dbo.GenPersona.segundoApellido, DwCalmeviaSimProduccion.dbo.GenPersona.fechaNacimiento , DwCalmeviaSimProduccion.dbo.GN_TIPDO.TIP_CODI FROM DwCalmeviaSimProduccion.dbo.GenPersona WITH (nolock) " +
                                                                        "  INNER JOIN DwCalmeviaSimProduccion.dbo.GN_TIPDO ON DwCalmeviaSimProduccion.dbo.GenPersona.TIP_CODI = DwCalmeviaSimProduccion.dbo.GN_TIPDO.TIP_CODI WHERE (DwCalmeviaSimProduccion.dbo.GenPersona.idGenPersona IN(" + IdsNumericos(HFidPersona.Value) + "))";
            // Only the selection combo is rebound here, unlike ASPxBtBenSIM_Command, which rebinds
            // the grids.
            ASPxComboBox1.DataBind();
        }

        protected void ASPxButtonaConfirmar_Click(object sender, EventArgs e)
        {
            // Nothing happens until a person is picked in the combo.
            if (ASPxComboBox1.Value != null && ASPxComboBox1.Value.ToString() != "")
            {
                string idgenpersnat = ASPxComboBox1.Value.ToString();
                // HiddenField3 still holds the listed id from the earlier command; it is passed
                // together with the first row of the chosen person's record.
                CALMEVIAOperacionesBen_SIMvsLBDAO.ActualizarBenlineabase(HiddenField3.Value, CALMEVIAPeticionDAO.buscarGenpersona(idgenpersnat).Rows[0]);
                // Redirecting to the list page ends this request and returns the user to the
                // overview.
                Response.Redirect("~/WebDirectorio/Ben_SIM_vs_LB.aspx");
            }



        }

        /// <summary>
        /// Same steps as ASPxBActualizarLB_Command: it records the id, collects the matches and
        /// rebinds ASPxComboBox1.
        /// </summary>
        protected void ASPxBActualizarSIM_Command(object sender, CommandEventArgs e)
        {
            HiddenField3.Value = e.CommandArgument.ToString();
            CargarbenSIM(e.CommandArgument.ToString());
            SqlDataSourceBenSIM.SelectCommand = " SELECT DwCalmeviaSimProduccion.dbo.GenPersona.idGenPersona, DwCalmeviaSimProduccion.dbo.GN_TIPDO.TIP_ABRE, " +
                        "  DwCalmeviaSimProduccion.dbo.GenPersona.numeroDocIdentificacion, DwCalmeviaSimProduccion.dbo.GenPersona.primerNombre, " +
                        "  DwCalmeviaSimProduccion.dbo.GenPersona.segundoNombre, DwCalmeviaSimProduccion.dbo.GenPersona.primerApellido,  " +
                        "  DwCalmeviaSimProduccion.dbo.GenPersona.segundoApellido, DwCalmeviaSimProduccion.dbo.GenPersona.fechaNacimiento , DwCalmeviaSimProduccion.dbo.GN_TIPDO.TIP_CODI FROM DwCalmeviaSimProduccion.dbo.GenPersona WITH (nolock) " +
                                                                        "  INNER JOIN DwCalmeviaSimProduccion.dbo.GN_TIPDO ON DwCalmeviaSimProduccion.dbo.GenPersona.TIP_CODI = DwCalmeviaSimProduccion.dbo.GN_TIPDO.TIP_CODI WHERE (DwCalmeviaSimProduccion.dbo.GenPersona.idGenPersona IN(" + IdsNumericos(HFidPersona.Value) + "))";
            ASPxComboBox1.DataBind();
        }
  
        protected void ASPxButtonConfirmar1_Click(object sender, EventArgs e)
        {
            if (ASPxComboBox2.Value != null && ASPxComboBox2.Value.ToString() != "")
            {
                // The cast holds when the data source returns a DataView; its first row is the
                // record passed to ActualizarBenSIM along with the id picked in ASPxComboBox2.
                DataView view = (DataView)SqlDataSource3.Select(new DataSourceSelectArguments());
                DataTable d = view.Table;

                string idgenpersonaLB = ASPxComboBox2.Value.ToString();
                CALMEVIAOperacionesBen_SIMvsLBDAO.ActualizarBenSIM(idgenpersonaLB, d.Rows[0]);
                Response.Redirect("~/WebDirectorio/Ben_SIM_vs_LB.aspx");

            }


        }


    }
}
