/*
 * Lets a signed-in user set the registering professional and branch on a petition whose current
 * registering professional id is 0. The steps run in order. First, buscarpet looks up the petition
 * by number, keeps its idbencaso in a hidden field and shows the edit panel. Next, the
 * professional search by document fills the id, name and branch and switches the page to save
 * mode. Last, save sends those values with the session user and ticket to the data layer.
 * Accepting the result message clears the form.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using JalmeRen;

namespace EvdaTo
{
    public partial class CambioProfRegPet : System.Web.UI.Page
    {
        /// <summary>
        /// Page objects are rebuilt on every request, so this field only holds the user for the
        /// current request.
        /// </summary>
        CALMEVIAUsuario Usuario;

        /// <summary>
        /// Runs before any click handler, so HiddenField1 is current by the time the save handler
        /// reads it. Without a session user a first GET still renders; only a postback is sent to
        /// the login page.
        /// </summary>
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

        protected void IbtBuscarPet_Click(object sender, ImageClickEventArgs e)
        {
            // Stops when page validation failed, so the lookup runs only on input that passed the
            // validators.
            if (!Page.IsValid) return;
            buscarpet();
        }

        protected void LimpiarCampos()
        {
            TxbIdProprofesional.Text = "";
            TxbSucursalPet.Text = "";
            TxbProfesional.Text = "";
            TxbDocProf.Text = "";
            Panel11.Visible = false;
            TxBPeticion.Text = "";
            txbticket.Text = "";
            TxbARB_CONT.Text = "";
        }

        protected void buscarpet()
        {
            // A null table means no match; otherwise only the first row is examined.
            DataTable DtPeticion = CALMEVIAPeticionDAO.BuscarPetProfReg(TxBPeticion.Text);
            if (DtPeticion == null)
            {
                Label2.Text = "No se encontró la petición " + Server.HtmlEncode(TxBPeticion.Text);
                Panel11.Visible = false;
            }
            else if (DtPeticion.Rows[0]["idProfesional_Reportado_en"].ToString() == "0")
            {
                // Only a petition whose idProfesional_Reportado_en reads "0" may be edited. Its
                // idbencaso goes into a hidden field because the save handler runs on a later
                // postback and needs it.
                Panel11.Visible = true;
                HDFIdbencaso.Value = DtPeticion.Rows[0]["idbencaso"].ToString();
                Label2.Text = "";
            }
            else
            {
                Label2.Text = "La petición Seleccionada Tiene un profesional que registra diferente de Nulo por lo tanto no se puede cambiar el profesional que registra";
                Panel11.Visible = false;
            }
        }

        protected void IbtEditarProfRegPet_Click(object sender, ImageClickEventArgs e)
        {
            Activar_Desactivar(true);
        }

        protected void IbtCancelar_Click(object sender, ImageClickEventArgs e)
        {
            Activar_Desactivar(false);
            TxbIdProprofesional.Text = "";
            TxbSucursalPet.Text = "";
            TxbProfesional.Text = "";
            TxbDocProf.Text = "";
            TxbARB_CONT.Text = "";
        }

        protected void Activar_Desactivar(bool Estado)
        {
            // True is save mode, with save and cancel shown and the professional search hidden;
            // false returns to search mode.
            IbtBuscarProfRegPet.Visible = !Estado;
            IbtGuardarProRegPet.Visible = Estado;
            IbtCancelar.Visible = Estado;
        }

        protected void IbtGuardarProRegPet_Click(object sender, ImageClickEventArgs e)
        {
            // An empty id means the professional search has not filled the form yet.
            // TxbIdProprofesional, HDFIdbencaso and TxbARB_CONT are parsed as numbers below.
            if (TxbIdProprofesional.Text == "")
            {
                MsgBox2.ShowAlert("Busque el profesional por su numero de documento antes de guardar", "AlerrActProfRegPet", Cooperator.Framework.Web.Controls.AlertOption.OKCancel, Cooperator.Framework.Web.Controls.AlertType.Warning);
                return;
            }
            // The data layer reports success as 2, and any other value is shown as an error. The
            // auditing user is HiddenField1, which Page_Load refreshed from the session on this
            // same postback.
            int Resultado = CALMEVIAPeticionDAO.ActualizaProfRegpet(Int64.Parse(TxbIdProprofesional.Text), Int64.Parse(HDFIdbencaso.Value), int.Parse(TxbARB_CONT.Text), TxBPeticion.Text.ToString(), HiddenField1.Value.ToString(), txbticket.Text);
            if (Resultado == 2)
            {
                MsgBox1.ShowAlert("Profesional que registra y su Sucursal Actualizados con exito en petición Numero: " + TxBPeticion.Text, "AlerrActProfRegPet", Cooperator.Framework.Web.Controls.AlertOption.OKCancel, Cooperator.Framework.Web.Controls.AlertType.Warning);
            }
            else
            {
                MsgBox1.ShowAlert("Error Actualizando Profesional que Registra petición: " + TxBPeticion.Text + " Verifique los datos de profesional seleccionado e intente nuevamente", "AlerrActProfRegPet", Cooperator.Framework.Web.Controls.AlertOption.OKCancel, Cooperator.Framework.Web.Controls.AlertType.Warning);
            }
            // Either way the buttons return to search mode; fields are cleared only when the user
            // accepts MsgBox1.
            Activar_Desactivar(false);
        }

        /// <summary>
        /// Accepting the save result message empties the inputs and hides the edit panel for the
        /// next petition.
        /// </summary>
        protected void MsgBox1_OkChosen(object sender, Cooperator.Framework.Web.Controls.MsgBoxEventArgs e)
        {
            LimpiarCampos();
        }

        protected void IbtBuscarProfRegPet_Click(object sender, ImageClickEventArgs e)
        {
            if (!Page.IsValid) return;
            DataTable DtProfesional = CALMEVIAPeticionDAO.BuscarIdProfesional(TxbDocProf.Text);
            if (DtProfesional != null)
            {
                // Joins the four name parts with single spaces, so an empty middle name leaves a
                // double space: "A", "", "B", "C" give "A  B C".
                TxbProfesional.Text = DtProfesional.Rows[0]["primerNombre"].ToString() + " " +
                                      DtProfesional.Rows[0]["segundoNombre"].ToString() + " " +
                                      DtProfesional.Rows[0]["primerApellido"].ToString() + " " +
                                      DtProfesional.Rows[0]["segundoApellido"].ToString();
                TxbSucursalPet.Text = DtProfesional.Rows[0]["ARB_NOMB"].ToString();
                TxbIdProprofesional.Text = DtProfesional.Rows[0]["idProProfesional"].ToString();
                // ARB_SUCU becomes TxbARB_CONT, the branch code the save handler parses as an int;
                // ARB_NOMB is only the displayed branch name.
                TxbARB_CONT.Text = DtProfesional.Rows[0]["ARB_SUCU"].ToString();
                // Save mode is entered only after a match, so the save button appears with the
                // professional id already filled.
                Activar_Desactivar(true);
            }
            else
            {
                MsgBox2.ShowAlert("No se encontró ningun profesional con el numero de documento por favor intente nuevamente", "AlerrActProfRegPet", Cooperator.Framework.Web.Controls.AlertOption.OKCancel, Cooperator.Framework.Web.Controls.AlertType.Warning);
            }
        }
    }
}
