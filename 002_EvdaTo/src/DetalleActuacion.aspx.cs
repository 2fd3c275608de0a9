/*
 * Edits an actuation in a DetailsView and records each edit. Page_Load keeps HiddenField1 set to
 * the session user name. Before the update is applied, ItemUpdating warns when the first field
 * changed and reads the current database row for the actuation. It then updates the petition state
 * through the code in TextBox13 and writes a log entry with that row, the request's Ticket value
 * and the action "Editar".
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Microsoft.Reporting.WebForms;
using JalmeRen;

namespace EvdaTo
{
    public partial class DetalleActuacion : System.Web.UI.Page
    {

        /// <summary>
        /// Ticket and codigoc are filled only inside ItemUpdating, for the current request.
        /// </summary>
        string Ticket;
        CALMEVIAUsuario Usuario;
        TextBox codigoc;

        protected void Page_Load(object sender, EventArgs e)
        {
            // El usuario de auditoría es el de la sesión en cada envío, no el del campo oculto enviado.
            if (Session["Usuario"] != null)
            {
                Usuario = (CALMEVIAUsuario)Session["Usuario"];
                HiddenField1.Value = Usuario.NombreUsuario;
            }
            else if (IsPostBack)
                Response.Redirect("~/Login.aspx");
        }
        

        protected void dtvPeticion_ItemUpdated(object sender, DetailsViewUpdatedEventArgs e)
        {

        }
        protected void dtvPeticion_ItemUpdating(object sender, DetailsViewUpdateEventArgs e)
        {
            // Field 0 is compared, and the message speaks of the professional; indexes 0 and 7
            // both follow the field order of the DetailsView.
            if (e.OldValues[0].ToString() != e.NewValues[0].ToString())
            {
                MsgBox1.ShowAlert("Recuerde si el profesional que seleccionó pertenence a otra sucursal diferente a la de la actuación no olvide actualizar antes tambien la sucursal si lo considera pertinente", "AlertSucursal", Cooperator.Framework.Web.Controls.AlertOption.OK, Cooperator.Framework.Web.Controls.AlertType.Warning);
            }
            codigoc = (TextBox)dtvPeticion.FindControl("TextBox13");
            // Request[...] looks the name up in the query string, form, cookies and server
            // variables.
            Ticket = Request["Ticket"].ToString();
            String usuarioCargue = "actualizacion";
            String strSql = "SELECT * FROM AcpActuacion WHERE (idAcpActuacion = @idAcpActuacion)";
            List<SqlParameter> parametros = new List<SqlParameter>();
            // ItemUpdating fires before the data source update, so this query captures the row as
            // it was before the edit, and that snapshot is what InsertLogAct stores.
            parametros.Add(new SqlParameter("@idAcpActuacion", Int64.Parse(e.OldValues[7].ToString())));
            DataTable dtvReporte = JalmeRen.CALMEVIAAccesoDatos.EjecutarConsulta(strSql, parametros);
            CALMEVIAOperacionesActuaciones.ActulizaEstadoPet(codigoc.Text.ToString(),HiddenField1.Value, usuarioCargue);
            CALMEVIAOperacionesActuaciones.InsertLogAct(dtvReporte, Ticket, "Editar", HiddenField1.Value);
        }

        protected void dtvPeticion_DataBinding(object sender, EventArgs e)
        {

        }
        protected void ImageButton1_Click(object sender, ImageClickEventArgs e)
        {
            // Passing true keeps the posted form and query string available to the target page.
            Server.Transfer("~/WebDirectorio/BorrarActuaciones.aspx", true);
        }



    }
}
