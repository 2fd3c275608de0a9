/*
 * Copies a chosen professional profile, together with its authorized actuaciones, through
 * CALMEVIAOperacionesPerfilProfesional. The dropdown is filled only on the first load. The add
 * handler reads the selected profile row and its permissions, then copies the profile. It copies
 * the permissions against the id that CopiarPerfil returns. Success needs a positive id and an
 * exact match on the returned message. If either check fails, any profile already created is
 * deleted again before the error is shown.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using AjaxControlToolkit;
using JalmeRen;
using Cooperator.Framework.Web.Controls;

namespace EvdaTo.WebDirectorio
{
    public partial class CargarperfilProfesional : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding only on the first request keeps the user's selection across postbacks.
            if (!IsPostBack)
            {
                CBoxPerfil.DataSource = CALMEVIAOperacionesPerfilProfesional.ConsultarperfilesProfesionales();
                // The column names are read from the result's schema. Column 1 becomes the visible
                // text and column 0 the value, which the click handler converts with
                // Convert.ToInt64.
                CBoxPerfil.DataTextField = CALMEVIAOperacionesPerfilProfesional.ConsultarperfilesProfesionales().Columns[1].ToString();
                CBoxPerfil.DataValueField = CALMEVIAOperacionesPerfilProfesional.ConsultarperfilesProfesionales().Columns[0].ToString();
                CBoxPerfil.DataBind();
            }
        }

        protected void IbtAgregarperfil_Click(object sender, ImageClickEventArgs e)
        {
            try
            {
                // Rows[0] throws if the profile query returns no rows, and that exception is shown
                // by the catch below.
                var dr = CALMEVIAOperacionesPerfilProfesional.ConsultaPerfil(Convert.ToInt64(CBoxPerfil.SelectedValue.ToString())).Rows[0];
                var dtPermisos = CALMEVIAOperacionesPerfilProfesional.ConsultaActuacionesAutPerfil(Convert.ToInt64(CBoxPerfil.SelectedValue.ToString())); 
                var resultadoCargaPerfil =CALMEVIAOperacionesPerfilProfesional.CopiarPerfil(dr);
                var resultadoCargaPermisos = CALMEVIAOperacionesPerfilProfesional.CopiarActuacionesAutPerfil(dtPermisos, resultadoCargaPerfil);
                // The permissions result is compared as an exact, case-sensitive string, so any
                // other wording counts as failure.
                if (resultadoCargaPerfil > 0 && resultadoCargaPermisos == "Actuaciones Autorizadas a perfil Cargadas En SIM Producción")
                {
                    MsgBox1.ShowAlert("Perfile Cargado " + dr["nombrePerfilProfesional"] + " En SIM Producción. Actuaciones Permitidas a Perfil" + resultadoCargaPermisos, " AlertPerfil", AlertOption.YesNo, AlertType.Success);
                }
                else
                {
                    if (resultadoCargaPerfil > 0)
                    {
                        // A profile row created without matching permissions is removed using the
                        // id CopiarPerfil returned.
                        CALMEVIAOperacionesPerfilProfesional.BorraPerfil(resultadoCargaPerfil);
                    }
                    MsgBox1.ShowAlert("Error Cargando perfiles y/o actuaciones permitidas. Consulte con el Administrador del Sistema", " AlertPerfil", AlertOption.YesNo, AlertType.Error);
                }
            }
            catch (Exception ex)
            {
                MsgBox1.ShowAlert("Error Cargando perfiles y/o actuaciones permitidas: !" + ex.Message, " AlertPerfil", AlertOption.YesNo, AlertType.Error);
            }
        }

    }
}
