/*
 * Page_Load requires a CALMEVIAUsuario in Session["usuario"]; when none is found, it shows an
 * alert and redirects to Login.aspx.
 */
using System;
using JalmeRen;
using Cooperator.Framework.Web.Controls;

namespace EvdaTo
{
    public partial class main : System.Web.UI.Page
    {
        CALMEVIAUsuario usuario;
        protected void Page_Load(object sender, EventArgs e)
        {
            usuario = (CALMEVIAUsuario)Session["usuario"];
            if (usuario == null)
            {
                MsgBox1.ShowAlert("No existe usuario en sesión.", "MsgSessionUser",
                            AlertOption.Info,
                        AlertType.Info);
                Response.Redirect("Login.aspx");
            }
        }
    }
}
