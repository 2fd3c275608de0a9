/*
 * Lets a user look up two beneficiaries by document type and number, shows their data side by
 * side, and merges them according to the logged-in user's profile. The controls' page object is
 * rebuilt on every request, so working state lives in session: most properties here just read and
 * write fixed session keys. Page_Load restores the user and, on postbacks, the two looked-up
 * records. Button1_Click must run first. It fetches both beneficiaries, stores them and fills the
 * panel. Button2_Click1 later checks the profile and location before calling the merge, then
 * clears the form in every outcome.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Cooperator.Framework.Web.Controls;
using JalmeRen;

namespace EvdaTo.CALMEVIAControles
{
    public partial class CtrConsultaPeticion : System.Web.UI.UserControl
    {
        #region Session

        /// <summary>
        /// Id Peticion seleccionada
        /// </summary>
        public Int64 IdPeticion
        {
            // HttpSessionState.Add overwrites an existing item with the same name, so repeated
            // sets simply replace the value.
            set
            {
                Session.Add("Peticion", value);
            }
            get
            {
                // Unboxing requires the "Peticion" key to hold an Int64. That key is also written
                // by ObjPeticion with a CALMEVIAPeticion, so the value depends on which setter ran
                // last.
                return  (Int64) Session["Peticion"];
            }
        }
     
         /// <summary>
        /// Id LOG
        /// </summary>
        public Int64 IdLog
        {
            set
            {
                Session.Add("IdLog", value);
            }
            get
            {
                return (Int64)Session["IdLog"];
            }
        }

       /// <summary>
        /// Centro Zonal
        /// </summary>
        public string centroZonal
        {
            set
            {
                Session.Add("CZ", value);
            }
            get
            {
                // A string cast yields null when the key is absent, so unlike the Int64 getters
                // this does not throw before a user is loaded.
                return (String)Session["CZ"];
            }
        }

        /// <summary>
        /// Regional
        /// </summary>
        public string regional
        {
            set
            {
                Session.Add("Reg", value);
            }
            get
            {
                return (String)Session["Reg"];
            }
        }

        /// <summary>
        /// Beneficiario
        /// </summary>
        public Int64 IdBeneficiario
        {
            set
            {
                // Written by both LlenarCampos and LlenarCampos2, so after Button1_Click it holds
                // the second beneficiary's id.
                Session.Add("Beneficiario", value);
            }
            get
            {
                return (Int64)Session["Beneficiario"];
            }
        }
        #endregion


        /// <summary>
        /// Per-request copy of the session user, reloaded in each Page_Load.
        /// </summary>
        CALMEVIAUsuario usuario;

        /// <summary>
        /// Beneficiary record that is kept in the merge (_Permanece is true). Instance fields are
        /// lost between requests, so Page_Load reloads it from session on postback.
        /// </summary>
        public CALMEVIAPeticion objPeticion1;

        /// <summary>
        /// Beneficiary record marked with _Permanece false, passed as the second record to the
        /// merge.
        /// </summary>
        public CALMEVIAPeticion objPeticion2;

        /// <summary>
        /// Shares the "Peticion" key with IdPeticion. Set last by LlenarCampos2, so after a search
        /// it holds the second beneficiary.
        /// </summary>
        public CALMEVIAPeticion ObjPeticion
        {
            set
            {
                Session.Add("Peticion", value);
            }
            get
            {
                return (CALMEVIAPeticion)Session["Peticion"];
            }
        }

        /// <summary>
        /// The setter stores a plain string, but the getter casts the same "Usuario" key to
        /// CALMEVIAUsuario (as Usuario1 stores it) and returns its user name. It throws if the key
        /// is empty.
        /// </summary>
        public String Usuario
        {
            set
            {
                Session.Add("Usuario", value);
            }
            get
            {
                return ((CALMEVIAUsuario)Session["Usuario"]).NombreUsuario;
            }
        }

        public CALMEVIAUsuario Usuario1
        {
            set
            {
                Session.Add("Usuario", value);
            }
            get
            {
                return (CALMEVIAUsuario)Session["Usuario"];
            }
        }

        /// <summary>
        /// Carga pagina consulta de peticion
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            
            // Reads the user stored at login. Its centro zonal and regional are copied into
            // session through the properties below.
            usuario = (CALMEVIAUsuario)Session["usuario"];
            if (usuario != null)
            {
                centroZonal = usuario.CentroZonal;
                regional = usuario.Regional;
            }
            // Only postbacks restore the two records. Button2_Click1 runs in a later request than
            // the search and needs them.
            if (IsPostBack)
            {
                objPeticion1 = (CALMEVIAPeticion)Session["objPeticion1"];
                objPeticion2 = (CALMEVIAPeticion)Session["objPeticion2"];
            }
            if (usuario == null)
            {
                MsgBox1.ShowAlert("No existe usuario en sesión.", "MsgSessionUser", AlertOption.Ok, AlertType.Warning);
                // Response.Redirect(string) ends the current response, so nothing after this runs
                // for a request without a user.
                Response.Redirect("Login.aspx");
            }
        }

        /// <summary>
        /// Método para llenar el combo tipododocumento
        /// </summary>
        protected void LstTipoDoc_OnInit(Object sender, EventArgs e)
        {
            try
            {
                // Each item shows the DESCRIPCION column and carries the IDTIPDOC column as its
                // value.
                this.LstTipoDoc.DataSource = JalmeRen.CALMEVIAParametros.ObtenerTiposDocumentoBen();
                this.LstTipoDoc.DataTextField = "DESCRIPCION";
                this.LstTipoDoc.DataValueField = "IDTIPDOC";
                this.LstTipoDoc.DataBind();

                // Placeholder inserted at index 0 with value "999". Button1_Click and
                // LimpiarCampos rely on this value meaning "no type chosen".
                ListItem itemSelTipDoc = new ListItem("Seleccione un Tipo de Documento", "999");
                itemSelTipDoc.Attributes.Add("class", "LbRtas");
                LstTipoDoc.Items.Insert(0, itemSelTipDoc);
                LstTipoDoc.SelectedValue = "999";
            }
            catch (Exception ex)
            {
                this.MsgBox1.ShowAlert("CtrBenDatosBasicos.ascx. Falla en LstTipoDoc_Init." + ex.Message, "1", AlertOption.Ok, AlertType.None);
            }
        }

        /// <summary>
        /// Método para llenar el combo tipododocumento
        /// </summary>
        protected void LstTipoDoc2_OnInit(Object sender, EventArgs e)
        {
            try
            {
                this.LstTipoDoc2.DataSource = JalmeRen.CALMEVIAParametros.ObtenerTiposDocumentoBen();
                this.LstTipoDoc2.DataTextField = "DESCRIPCION";
                this.LstTipoDoc2.DataValueField = "IDTIPDOC";
                this.LstTipoDoc2.DataBind();

                ListItem itemSelTipDoc = new ListItem("Seleccione un Tipo de Documento", "999");
                itemSelTipDoc.Attributes.Add("class", "LbRtas");
                LstTipoDoc2.Items.Insert(0, itemSelTipDoc);
                // Same list and placeholder as LstTipoDoc, for the second beneficiary.
                LstTipoDoc2.SelectedValue = "999";
            }
            catch (Exception ex)
            {
                MsgBox1.ShowAlert("CtrBenDatosBasicos.ascx. Falla en LstTipoDoc_Init." + ex.Message, "1", AlertOption.Ok, AlertType.None);
            }
        }
        /// <summary>
        /// Buscar y enmascarar peticion seleccionada
        /// </summary>
        protected void Button1_Click(object Sender, EventArgs e)
        {
            //Se valida que obtenga un valor distinto de cero en el combo
            if (LstTipoDoc.SelectedValue == "999" || TxtNumDocumento.Text == "" || LstTipoDoc2.SelectedValue == "999" || TxtNumDocumento2.Text == "")
            {
                // Reached if either list still shows "999" or either number box is empty. No
                // search is made.
                MsgBox1.ShowAlert("Todos los campos son obligatorios", "MsgValidarCampos", AlertOption.Ok, AlertType.Warning);
            }
            else
            {
                try
                {
                    // instancia de la peticion y muestro datos
                    string numDocumento = TxtNumDocumento.Text.Trim();
                    // The type is passed by its displayed text, not its IDTIPDOC value.
                    string tipoDocumento = LstTipoDoc.SelectedItem.Text.Trim();
                    string numDocumento2 = TxtNumDocumento2.Text.Trim();
                    string tipoDocumento2 = LstTipoDoc2.SelectedItem.Text.Trim();
                    
                    // The first search is the beneficiary that remains. An exception from either
                    // search goes to the catch below with no panel shown.
                    objPeticion1 = CALMEVIAPeticionDAO.buscarbeneficiario(tipoDocumento, numDocumento);
                    objPeticion1._Permanece = true;
                    objPeticion2 = CALMEVIAPeticionDAO.buscarbeneficiario(tipoDocumento2, numDocumento2);
                    objPeticion2._Permanece = false;

                    // Kept in session so Page_Load can restore them for the merge postback.
                    Session.Add("objPeticion1", objPeticion1);
                    Session.Add("objPeticion2", objPeticion2);

                    PnDatosIngreso.Visible = true;
                    // Order matters: each fill call overwrites IdBeneficiario and ObjPeticion, so
                    // the second beneficiary's values are what remain in session.
                    LlenarCampos(objPeticion1);
                    LlenarCampos2(objPeticion2);

                    
                }
                catch (Exception ex)
                {
                    MsgBox1.ShowAlert(ex.Message, "MsgExBuscarPet", AlertOption.Ok, AlertType.Error);
                }
            }
        }

        /// <summary>
        /// Llenar campos con los datos de la peticion
        /// </summary>
        private void LlenarCampos(CALMEVIAPeticion _objpeticion)
        {
            IdBeneficiario = _objpeticion.IdBeneficiario;
            TxtIdBen.Text = _objpeticion.IdBeneficiario.ToString();
            TxtIdGenP.Text = _objpeticion.IdGenPersona.ToString();
            // Shows the selected type text, a space, then the document number, for example "TYPE
            // 123".
            TxtDocBen.Text = LstTipoDoc.SelectedItem.Text + " " + _objpeticion.Numerodocben;
            txtNumHistoria.Text = _objpeticion.NumHistoriaBen;
            TxtNombreBen.Text = _objpeticion.NombreBeneficiario;
            txtFechaNac.Text = _objpeticion.FechaNacBen;
            // Month-first format: day 5 of month 3 prints as "03/05/" followed by the four-digit
            // year.
            TxtFechaBen.Text = String.Format("{0:MM/dd/yyyy}", _objpeticion.FechaCreacionBen);
            TxtSucursalBen.Text = _objpeticion.SucursalBen;
            TxtCodigoSucursalBen.Text = _objpeticion.CodigoSucursalBen;
            // The regional and sucursal boxes are what Button2_Click1 compares with the user's
            // Regional and CentroZonal.
            TxtRegionalBen.Text = _objpeticion.Regional;

            // Records on the object the type text used in the search.
            _objpeticion.Tipodocumento = LstTipoDoc.SelectedItem.Text;

            ObjPeticion = _objpeticion;
        }

        /// <summary>
        /// Llenar campos con los datos de la peticion
        /// </summary>
        private void LlenarCampos2(CALMEVIAPeticion _objpeticion)
        {
            IdBeneficiario = _objpeticion.IdBeneficiario;
            TxtIdBen2.Text = _objpeticion.IdBeneficiario.ToString();
            TxtIdGenP2.Text = _objpeticion.IdGenPersona.ToString();
            TxtDocBen2.Text = LstTipoDoc2.SelectedItem.Text + " " + _objpeticion.Numerodocben;
            TxtNumHistoria2.Text = _objpeticion.NumHistoriaBen;
            TxtNombreBen2.Text = _objpeticion.NombreBeneficiario;
            TxtFechaNac2.Text = _objpeticion.FechaNacBen;
            TxtFechaBen2.Text = String.Format("{0:MM/dd/yyyy}", _objpeticion.FechaCreacionBen);
            TxtSucursalBen2.Text = _objpeticion.SucursalBen;
            TxtCodigoSucursalBen2.Text = _objpeticion.CodigoSucursalBen;
            TxtRegionalBen2.Text = _objpeticion.Regional;

            _objpeticion.Tipodocumento = LstTipoDoc2.SelectedItem.Text;

            // Overwrites what LlenarCampos stored, leaving the second beneficiary in ObjPeticion.
            ObjPeticion = _objpeticion;
        }

        /// <summary>
        /// Limpia todos los campos
        /// </summary>
        private void LimpiarCampos()
        {
            TxtIdBen.Text = "";
            TxtIdGenP.Text = "";
            TxtDocBen.Text = "";
            txtNumHistoria.Text = "";
            TxtNombreBen.Text = "";
            txtFechaNac.Text = "";
            TxtFechaBen.Text = "";
            TxtSucursalBen.Text = "";
            TxtCodigoSucursalBen.Text = "";
            TxtRegionalBen.Text = "";
            // Selecting "999" works because the OnInit handlers inserted that placeholder item.
            LstTipoDoc.SelectedValue = "999";
            TxtNumDocumento.Text = "";

            TxtIdBen2.Text = "";
            TxtIdGenP2.Text = "";
            TxtDocBen2.Text = "";
            TxtNumHistoria2.Text = "";
            TxtNombreBen2.Text = "";
            TxtFechaNac2.Text = "";
            TxtFechaBen2.Text = "";
            TxtSucursalBen2.Text = "";
            TxtCodigoSucursalBen2.Text = "";
            TxtRegionalBen2.Text = "";
            // Both forms return to their initial, empty state.
            LstTipoDoc2.SelectedValue = "999";
            TxtNumDocumento2.Text = "";
        }

        /// <summary>
        /// Merges the two beneficiaries found by Button1_Click. Whether the merge runs depends on
        /// the profile code returned by busca_perfil and, for some profiles, on where both
        /// beneficiaries belong.
        /// </summary>
        protected void Button2_Click1(object sender, EventArgs e)
        {
            //se consulta perfil
            string perfil = "";
            string error = "";
            // Passed by ref together with perfil and error. busca_perfil fills perfil, which
            // selects the case below.
            string idMenu = "1003";
            // Runs outside the try block, so an exception here is not shown in MsgBox1 and skips
            // the cleanup in finally.
            JalmeRen.CALMEVIASeguridad.busca_perfil(Usuario.ToString(), ref perfil, ref error, ref idMenu);

            string respuesta = "";
            try
            {
                // Only "1000", "1001" and "1002" are handled. Any other perfil, including an empty
                // one, merges nothing, and finally still clears the form.
                switch (perfil)
                {
                    // No location check for this profile. Each merge call first loads the
                    // peticiones of both beneficiaries by id. A null objPeticion1 or objPeticion2,
                    // as after a postback with no search, throws into the catch.
                    case "1000":
                        ///personal nivel central
                        //Se llama el metodo para unificar el beneficiario

                        CALMEVIAPeticionDAO.UnificarBenDuplicados(Usuario1.IdGenUsuario,objPeticion1 ,objPeticion2, CALMEVIAPeticionDAO.buscarPeticionesBen(objPeticion1.IdBeneficiario), CALMEVIAPeticionDAO.buscarPeticionesBen(objPeticion2.IdBeneficiario), ref respuesta, perfil);
                        // respuesta is filled by the merge through ref and shown as its result.
                        MsgBox1.ShowAlert(respuesta, "Resultado unificación Beneficiarios", AlertOption.Ok, AlertType.Warning);
                        
                        break;

                    // Both regional boxes must equal the user's Regional exactly (case-sensitive
                    // string comparison). If either differs, nothing is merged.
                    case "1001":
                        ///Regional
                        ///Se valida que la regional de los beneficiarios corresponda con la del usuario loagueado
                        if (TxtRegionalBen.Text == Usuario1.Regional && TxtRegionalBen2.Text == Usuario1.Regional)
                        {                     
                            //Se llama el metodo para unificar el beneficiario
                            CALMEVIAPeticionDAO.UnificarBenDuplicados(Usuario1.IdGenUsuario, objPeticion1, objPeticion2, CALMEVIAPeticionDAO.buscarPeticionesBen(objPeticion1.IdBeneficiario), CALMEVIAPeticionDAO.buscarPeticionesBen(objPeticion2.IdBeneficiario), ref respuesta, perfil);
                            MsgBox1.ShowAlert(respuesta, "Resultado unificación Beneficiarios", AlertOption.Ok, AlertType.Warning);
                        }
                        else
                        {
                            MsgBox1.ShowAlert("Beneficiario no puede ser unificado satisfactoriamente por que uno de los beneficiarios o el profesional pertnecen a una regional diferente", "XXX", AlertOption.Ok, AlertType.Warning);
                        }
                        break;
                    // Same rule as "1001", but the sucursal boxes are compared with the user's
                    // CentroZonal.
                    case "1002":
                        ///Centro zonal
                        if (TxtSucursalBen.Text == Usuario1.CentroZonal && TxtSucursalBen2.Text == Usuario1.CentroZonal)
                        {
                            //Se llama el metodo para unificar el beneficiario
                            CALMEVIAPeticionDAO.UnificarBenDuplicados(Usuario1.IdGenUsuario, objPeticion1, objPeticion2, CALMEVIAPeticionDAO.buscarPeticionesBen(objPeticion1.IdBeneficiario), CALMEVIAPeticionDAO.buscarPeticionesBen(objPeticion2.IdBeneficiario), ref respuesta, perfil);
                            MsgBox1.ShowAlert(respuesta, "Resultado unificación Beneficiarios", AlertOption.Ok, AlertType.Warning);
                        }
                        else
                        {
                            MsgBox1.ShowAlert("Beneficiario no puede ser unificado satisfactoriamente por que uno de los beneficiarios o el profesional pertnecen a un un Centro Zonal diferente", "XXX", AlertOption.Ok, AlertType.Warning);
                        }
                        break;
                }
               
            }
            catch (Exception ex)
            {
                MsgBox1.ShowAlert(ex.Message, "Resultado unificación Beneficiarios", AlertOption.Ok, AlertType.Warning);
            }
            finally
            {
                // Runs after a merge, a refusal or an exception alike. The form is emptied and the
                // panel hidden, but objPeticion1 and objPeticion2 stay in session.
                LimpiarCampos();
                
                PnDatosIngreso.Visible = false;
            }
        }
    }
}
