/*
 * Unlinks an affected person from a case after a yes/no confirmation. The button only opens the
 * confirm box. On Yes, the handler reads the session user, looks up that user's profile code and
 * maps it to a letter. It then calls the data layer with the case code, the requester and the user
 * name, and shows the text returned through the ref argument. On No, it reports the cancellation.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using JalmeRen;
using System.Security.Principal;




namespace MelriZo
{
    public partial class DesligarAfectado : System.Web.UI.Page
    {
        /// <summary>
        /// Page fields are reset on each request, so Usuario is set only during the first GET; the
        /// Yes handler reads the session itself.
        /// </summary>
        CALMEVIAUsuario Usuario;
        String perfil;
        
       

        

  
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {

                if (Session["Usuario"] != null)
                {

                    Usuario = (CALMEVIAUsuario)Session["Usuario"];
                    HiddenField3.Value = Usuario.NombreUsuario;
                    HiddenField2.Value = perfil;
                   
                }                
            }
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            // No work happens here; the answer arrives as MsgBox1_YesChosen or MsgBox1_NOChosen on
            // a later postback.
            MsgBox1.ShowConfirm(" Esta Seguro que desea Desligar el Afectado ", "",Cooperator.Framework.Web.Controls.ConfirmOption.YesNo);
            
        }
        protected void MsgBox1_YesChosen(object sender, Cooperator.Framework.Web.Controls.MsgBoxEventArgs e)
        {

            string _Perfil="";
            string error = "";
            string idMenu = "1003";
            string _CodigoCaso="";
            string _QuienSolicita ="";
            // Casting a missing session entry yields null, which the check below turns into an
            // alert instead of a call without a user.
            CALMEVIAUsuario _Usuario = (CALMEVIAUsuario)Session["Usuario"];
            if (_Usuario == null)
            {
                MsgBox1.ShowAlert("No existe usuario en sesión.", "MsgSessionUser", Cooperator.Framework.Web.Controls.AlertOption.OK, Cooperator.Framework.Web.Controls.AlertType.Error);
                return;
            }

            // Fills _Perfil and error by ref from the user name; idMenu is passed by ref too,
            // starting at "1003".
            CALMEVIASeguridad.busca_perfil(_Usuario.NombreUsuario, ref _Perfil, ref error, ref idMenu);


            string Sp_Salida = " ";
            string Str_salida = null;
            _CodigoCaso = txt_CodigoCaso.Text;
            _QuienSolicita = txt_QuienSolicita.Text;


            try
            {
                // Profile code 1000 is stored as "A" and 1001 as "R"; any other code, including an
                // empty one, is passed on unchanged.
                if(_Perfil == "1000")
                {
                    _Perfil = "A"; //Manejo del perfil que se va a grabar
                }
                else if(_Perfil == "1001")
                {
                    _Perfil = "R";
                }
                // The message shown comes back in Str_salida; the return value is used only in the
                // error text below.
                Sp_Salida = CALMEVIAPeticionDAO.DesligaAfectado(_CodigoCaso, _Perfil, _QuienSolicita, _Usuario.NombreUsuario, ref Str_salida);


                MsgBox1.ShowAlert(Str_salida.ToString(), "", Cooperator.Framework.Web.Controls.AlertOption.OK, Cooperator.Framework.Web.Controls.AlertType.Error);

                }
            catch (Exception ex)
            {
                // Sp_Salida still holds its initial single space if the exception came before the
                // call returned, so the alert then shows that space followed by the exception
                // message.
                MsgBox1.ShowAlert(Sp_Salida.ToString() + ex.Message, "Resultado unificación Beneficiarios", Cooperator.Framework.Web.Controls.AlertOption.OK, Cooperator.Framework.Web.Controls.AlertType.Error);
            }
            finally
            {

            }

        }
        protected void MsgBox1_NOChosen(object sender, Cooperator.Framework.Web.Controls.MsgBoxEventArgs e)
        {
            MsgBox1.ShowAlert("Operaciòn Cancelada por el Usuario"," ",Cooperator.Framework.Web.Controls.AlertOption.OK, Cooperator.Framework.Web.Controls.AlertType.Error);
        }
    }
}
