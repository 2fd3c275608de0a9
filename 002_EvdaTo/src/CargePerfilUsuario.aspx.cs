/*
 * Copies an existing user profile and its authorized programs into a new profile. The combo is
 * bound on the first request, using column 1 of the profile table as text and column 0 as value.
 * The click handler copies the selected profile row, then copies its permissions onto the new id.
 * If the permissions copy does not report success, it deletes the newly created profile again.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using JalmeRen;

namespace EvdaTo
{
    public partial class CarguePerfilUsuario : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                
                
                // Bound only on the first request, so a postback does not rebind the list and lose
                // the selection.
                CBoxPerfil.DataSource = CALMEVIAOperacionesPerfilUsuario.ConsultarperfilesUsuario();
                CBoxPerfil.DataTextField = CALMEVIAOperacionesPerfilUsuario.ConsultarperfilesUsuario().Columns[1].ToString();
                CBoxPerfil.DataValueField = CALMEVIAOperacionesPerfilUsuario.ConsultarperfilesUsuario().Columns[0].ToString();
                CBoxPerfil.DataBind();
            }

        }

        protected void IbtAgregarperfil_Click(object sender, ImageClickEventArgs e)
        {
            try
            {

                // The selected value is the profile id; Convert.ToInt64 throws on non-numeric
                // text, which the catch below reports. Only the first row of the profile query is
                // copied.
                DataRow DtConsultaPerfilUsuario = CALMEVIAOperacionesPerfilUsuario.ConsultaPerfilUsuario(Convert.ToInt64(CBoxPerfil.SelectedValue.ToString())).Rows[0];
                DataTable DtConsultapermisosPerfil = CALMEVIAOperacionesPerfilUsuario.ConsultapermisosPerfil(Convert.ToInt64(CBoxPerfil.SelectedValue.ToString()));


                Int64 IdPerfilUsuario = CALMEVIAOperacionesPerfilUsuario.CopiarPerfilUsuario(DtConsultaPerfilUsuario);

                String Result = CALMEVIAOperacionesPerfilUsuario.CopiarPermisosUsuario(DtConsultapermisosPerfil,IdPerfilUsuario);
                // Success needs both a positive new id and exactly this result text from the
                // permissions copy; any other text counts as failure.
                if (IdPerfilUsuario >0 && Result == "programas Autorizados a perfil Cargadas En SIM Producción")
                {

                    MsgBox1.ShowAlert("Perfil Usuario:  " + DtConsultaPerfilUsuario["nombrePerfil"] + " Cargado en SIM Producción. " + Result, "AlertPerfilUsuario", Cooperator.Framework.Web.Controls.AlertOption.OK, Cooperator.Framework.Web.Controls.AlertType.Warning);
                }
                else
                {
                    if (IdPerfilUsuario > 0)
                    {
                        // Removes the profile just created so a failed permissions copy does not
                        // leave a copied profile without its programs.
                        CALMEVIAOperacionesPerfilUsuario.BorraPerfilUsuario(IdPerfilUsuario);
                    }
                    MsgBox1.ShowAlert("Error Cargando perfiles Usuario y/o programas  permitidos. Consulte con el Administrador del Sistema", "AlertPerfilUsuario", Cooperator.Framework.Web.Controls.AlertOption.OK, Cooperator.Framework.Web.Controls.AlertType.Warning);


                }

            }
            catch (Exception ex)
            {
                MsgBox1.ShowAlert("Error Cargando perfiles Usuario y/o programas permitidos: !" + ex.Message, " AlertPerfilUsuario", Cooperator.Framework.Web.Controls.AlertOption.OK, Cooperator.Framework.Web.Controls.AlertType.Warning);
            }



        }
    }
}
