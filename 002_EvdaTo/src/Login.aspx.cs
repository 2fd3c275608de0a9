/*
 * Checks the entered user name and password through the security layer and keeps the returned user
 * object in session under Usuario for the other pages. It then issues a non-persistent
 * forms-authentication cookie. With a ReturnUrl in the query string the user goes back there,
 * otherwise to the directory start page. An exception shows a formatted error in lblMensaje.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using JalmeRen;

namespace EvdaTo
{
    public class Login : System.Web.UI.Page
    {
        protected Label lblBienvenida;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected TextBox txtUsuario;
        protected RequiredFieldValidator RequiredFieldValidator2;
        protected TextBox txtContrasena;
        protected ImageButton btnIngresar;
        protected ValidationSummary ValidationSummary1;
        protected Label lblMensaje;

        protected void btnIngresar_Click(object sender, ImageClickEventArgs e)
        {
            CALMEVIAUsuario usu = null;
            try
            {
                usu = CALMEVIASeguridad.ValidarIngreso(txtUsuario.Text, txtContrasena.Text);
                lblMensaje.Text = "Usuario  " + usu.NombreUsuario.ToString();
                Session.Add("Usuario", usu);
                if (Request.QueryString["ReturnUrl"] != null)
                {
                    // RedirectFromLoginPage both sets the cookie and sends the browser to
                    // ReturnUrl.
                    FormsAuthentication.RedirectFromLoginPage(txtUsuario.Text, false);
                }
                else
                {
                    FormsAuthentication.SetAuthCookie(txtUsuario.Text, false);
                    Response.Redirect("~/WebDirectorio/default.aspx");
                }
            }
            catch (Exception ex)
            {
                lblMensaje.Text = "Error procesando la solicitud: " + CALMEVIAUtilidades.DarFormatoMensajeError(ex.Message);
                lblMensaje.Visible = true;
            }
        }
    }
}
