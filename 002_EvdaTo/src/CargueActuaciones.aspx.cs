/*
 * Copies a chosen actuación type, with its templates, through CALMEVIAOperacionesActuaciones
 * inside one data block. The block commits on success and rolls back on any exception. The combo
 * box is filled only on the first request, and the OK button of either alert leads back to the
 * default page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using JalmeRen;
using System.Data;
using System.Data.SqlClient;

namespace EvdaTo
{
    public partial class CargueActuaciones : System.Web.UI.Page
    {
      
        protected void Page_Load(object sender, EventArgs e)
        {

            if (!Page.IsPostBack)
            {
               
                CBoxactuaciones.DataSource = CALMEVIAOperacionesActuaciones.ConsultarActuaciones();

                // ConsultarActuaciones is called three times. Column 1 supplies the shown text and
                // column 0 the value, which the click handler parses as a long.
                CBoxactuaciones.DataTextField = CALMEVIAOperacionesActuaciones.ConsultarActuaciones().Columns[1].ToString();
                CBoxactuaciones.DataValueField = CALMEVIAOperacionesActuaciones.ConsultarActuaciones().Columns[0].ToString();
                CBoxactuaciones.DataBind();

            }
        }

        protected void IbtAgregarActuacion_Click(object sender, ImageClickEventArgs e)
        {
            try
            {

                // Rows[0] throws when the selected id returns no row, and the parse throws on
                // non-numeric text; both exceptions land in the catch. Both reads run before the
                // block starts.
                DataRow InfoActuacion = CALMEVIAOperacionesActuaciones.ConsultaActuacion(Convert.ToInt64(CBoxactuaciones.SelectedValue.ToString())).Rows[0];
                DataTable InfoPlantillas = CALMEVIAOperacionesActuaciones.ConsultaPlantillasActuación(Convert.ToInt64(CBoxactuaciones.SelectedValue.ToString()));
                CALMEVIAAccesoDatos.IniciarEjecucionBloque();
                CALMEVIAOperacionesActuaciones.CopiarTipoActuacion(InfoActuacion, InfoPlantillas);
                CALMEVIAAccesoDatos.TerminarEjecucionBloque(TipoFinalizacion.Commit);
                MsgBox1.ShowAlert("Actuación Cargada Con Exito en SIM Producción", " AlertPerfilUsuario", Cooperator.Framework.Web.Controls.AlertOption.Ok, Cooperator.Framework.Web.Controls.AlertType.Warning);
            }
            catch (Exception f)
            {
                CALMEVIAAccesoDatos.TerminarEjecucionBloque(TipoFinalizacion.Rollback);
                MsgBox1.ShowAlert("Error Cargando el Tipo de Actuación: ************" + f.Message + " ************", " AlertPerfilUsuario", Cooperator.Framework.Web.Controls.AlertOption.OkCancel, Cooperator.Framework.Web.Controls.AlertType.Warning);
            }
        }
        protected void MsgBox1_OkChosen(object sender, Cooperator.Framework.Web.Controls.MsgBoxEventArgs e)
        {
            Response.Redirect("~/WebDirectorio/default.aspx");
        }
    }
}
