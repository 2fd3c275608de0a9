/*
 * Guards the start page: when the session holds no user object under "Usuario", it raises a
 * warning and redirects to the login page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Cooperator.Framework.Web.Controls;



using JalmeRen;




namespace EvdaTo
{
    public partial class Default : System.Web.UI.Page
    {
        private CALMEVIAUsuario usuario;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The cast returns null when the key is missing, which the check below catches.
            usuario = (CALMEVIAUsuario)Session["Usuario"];
            if (usuario == null)
            {
                MsgBox1.ShowAlert("No existe usuario en sesión.", "MsgSessionUser", AlertOption.OkCancel, AlertType.Warning);
                Response.Redirect("~/Login.aspx");
            }
        }

    }
}
