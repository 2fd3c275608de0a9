/*
 * Looks up a beneficiary's petición by document type and number, shows its data, and creates a
 * BenSocioFamiliar record when none exists. The properties in the session region keep the
 * petición, the beneficiary id and the user in Session so they survive postbacks. Button1_Click
 * searches and stores ObjPeticion. Button2_Click reads ObjPeticion back, so it depends on an
 * earlier successful search in the same session. LstTipoDoc is filled during its Init with a "999"
 * placeholder that the search treats as no selection.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using JalmeRen;
using Cooperator.Framework.Web.Controls;

namespace EvdaTo.WebDirectorio
{
    public partial class GenerarBenSociofamiliar : System.Web.UI.Page
    {
        /// <summary>
        /// Unboxing reads Session["Beneficiario"] directly, so the getter throws if LlenarCampos
        /// has not yet stored a value.
        /// </summary>
        public long IdBeneficiario
        {
            get { return (long) Session["Beneficiario"]; }
            set { Session.Add("Beneficiario", value); }
        }

        #region Variables de Sesion

        public CALMEVIAPeticion ObjPeticion
        {
            get { return (CALMEVIAPeticion)Session["Peticion"]; }
            set { Session.Add("Peticion", value); }
        }

        public String Usuario
        {
            // The getter expects a CALMEVIAUsuario object under "Usuario" and returns only its
            // NombreUsuario.
            get { return ((CALMEVIAUsuario)Session["Usuario"]).NombreUsuario; }
            set { Session.Add("Usuario", value); }
        }


        #endregion

        

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            
            // "999" is the placeholder value inserted by LstTipoDoc_OnInit, so both a real type
            // and a number are required.
            if (LstTipoDoc.SelectedValue == "999" || TxtNumDocumento.Text == "")
            {
                MsgBox1.ShowAlert("Todos los campos son obligatorios", "MsgValidarCampos",AlertOption.YesNo, AlertType.Warning);
            }
            else
            {
                try
                {
                    var numdocben = TxtNumDocumento.Text.Trim();
                    // The search receives the type's display text, not its IDTIPDOC value.
                    var tipodocben = LstTipoDoc.SelectedItem.Text.Trim();

                    ObjPeticion = CALMEVIAPeticionDAO.buscarPeticionBensociofamiliar(tipodocben, numdocben);
                    
                    PnDatosIngreso.Visible = true;
                    // LlenarCampos runs only when buscarPeticionBensociofamiliar returns without
                    // throwing. A thrown message is shown as-is by the catch below.
                    LlenarCampos(ObjPeticion);
                }
                catch (Exception ex)
                {
                    MsgBox1.ShowAlert(ex.Message, "MsgExBuscarPet", AlertOption.YesNo, AlertType.Error);    
                }
            
            }
        }
        private void LlenarCampos(CALMEVIAPeticion _objpeticion)
        {
            // The id is also kept in its own Session key, separate from the stored petición
            // object.
            IdBeneficiario = _objpeticion.IdBeneficiario;
            TxtIdBen.Text = _objpeticion.IdBeneficiario.ToString();
            TxtIdGenP.Text = _objpeticion.IdGenPersona.ToString();
            TxtDocBen.Text = LstTipoDoc.SelectedItem.Text + " " + _objpeticion.Numerodocben;
            txtNumHistoria.Text = _objpeticion.NumHistoriaBen;
            TxtNombreBen.Text = _objpeticion.NombreBeneficiario;
            txtFechaNac.Text = _objpeticion.FechaNacBen;
            // The creation date is formatted month first, as MM/dd/yyyy.
            TxtFechaBen.Text = String.Format("{0:MM/dd/yyyy}", _objpeticion.FechaCreacionBen);
            TxtSucursalBen.Text = _objpeticion.SucursalBen;
            // The selected type text is copied onto the petición and the object is stored back, so
            // Session holds the version carrying Tipodocumento.
            _objpeticion.Tipodocumento = LstTipoDoc.SelectedItem.Text;
            ObjPeticion = _objpeticion;
        }

        /// <summary>
        /// This runs on every request. Init comes before posted values are loaded, so on postback
        /// the user's choice still replaces the "999" default set here.
        /// </summary>
        protected void LstTipoDoc_OnInit(object sender, EventArgs e)
        {
            try
            {
                LstTipoDoc.DataSource = CALMEVIAParametros.ObtenerTiposDocumentoBen();
                LstTipoDoc.DataTextField = "DESCRIPCION";
                LstTipoDoc.DataValueField = "IDTIPDOC";
                LstTipoDoc.DataBind();
                var itemSelTipDoc = new ListItem("Seleccione un Tipo de Documento", "999");
                itemSelTipDoc.Attributes.Add("class", "LbRtas");
                LstTipoDoc.Items.Insert(0, itemSelTipDoc);
                LstTipoDoc.SelectedValue = "999";
            }
            catch (Exception ex)
            {
                MsgBox1.ShowAlert("CtrBenDatosBasicos.ascx. Falla en LstTipoDoc_Init." + ex.Message, "1", AlertOption.YesNo, AlertType.Success);
            }
        }
        protected void Button2_Click(object sender, EventArgs e)
        {
            try
            {
                // A true result means the beneficiary already has a BenSocioFamiliar record and
                // leads to the error branch below.
                var valida = CALMEVIAPeticionDAO.ValidaBenSociofamiliar(ObjPeticion.IdBeneficiario);
                if (!valida)
                {
                    // The audit user, registration date and beneficiary id all come from the
                    // petición found by the last search.
                    var creaben = CALMEVIAPeticionDAO.Creabensociofamiliar(ObjPeticion.UsuarioAuditoriaBeneficiario, ObjPeticion.FechaRegBen, ObjPeticion.IdBeneficiario); 
                    // Only a return value of exactly 1 counts as a successful creation.
                    if (creaben == 1)
                    {
                        MsgBox1.ShowAlert("Registro BenSocioFamiliar creado Satisfactoriamente", "MsgExBuscarPet", AlertOption.YesNo, AlertType.Error);


                    }
                    else
                    {
                        MsgBox1.ShowAlert("Error Creando Registro BenSocioFamiliar Por favor intente nuevamente o reporte la falla al administrador", "MsgExBuscarPet",AlertOption.YesNo, AlertType.Error);
                    }
                }
                else
                {
                    MsgBox1.ShowAlert("Error realizando la operación Beneficiario ya tiene registro de Bensociofamiliar", "MsgExBuscarPet", AlertOption.OkCancel, AlertType.Error);    
                }
            }
            catch (Exception ex)
            {
                MsgBox1.ShowAlert(
                    "Error Creando Registro BenSocioFamiliar Por favor intente nuevamente o reporte la falla al administrador" +
                    CALMEVIAUtilidades.DarFormatoMensajeError(ex.Message), "MsgError", AlertOption.YesNo, AlertType.Error);
            }
        }

        protected void MsgBox1_OkChosen(object sender, Cooperator.Framework.Web.Controls.MsgBoxEventArgs e)
        {
            // Redirecting clears the form, but the petición and beneficiary id remain in Session.
            Response.Redirect("~/WebDirectorio/GenerarBenSociofamiliar.aspx");
        }
    }
}
