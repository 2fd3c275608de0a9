/*
 * Lets a user look up a petition by its number and the beneficiary's document, then change its
 * registration date together with a migration Id. For a petition already changed this way, only
 * the migration Id can be replaced, and the centre-zone coordinator profile instead gets a panel
 * that generates new Ids. Page_Load copies the logged-in user's centre, regional and profile into
 * session-backed properties, and the later handlers pass these to the data layer. Button1_Click
 * must run first: it stores the found petition or log Id in session. Button2_Click, the
 * confirmation handler MsgBox1_YesChosen and BtnGuardarID_Click read those values on later
 * postbacks. The date change takes two steps: Button2_Click validates and asks for confirmation,
 * and the Yes answer performs the update.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using JalmeRen;
using Cooperator.Framework.Web.Controls;

namespace EvdaTo.CALMEVIAControles
{
    public class CambioFechapeticion : System.Web.UI.Page
    {
        /// <summary>
        /// Loaded from session on every Page_Load; BtRegional_Click and BtGenerarId_Click read it,
        /// so they depend on that load having run earlier in the same request.
        /// </summary>
        CALMEVIAUsuario usuario;

        protected Panel PnInicio;
        protected Cooperator.Framework.Web.Controls.TextBox TxtNumPeticion;
        protected DropDownList LstTipoDoc;
        protected System.Web.UI.WebControls.TextBox TxtNumDocumento;
        protected System.Web.UI.WebControls.Button Button1;
        protected Panel PnDatosIngreso;
        protected System.Web.UI.WebControls.TextBox TxtPeticion;
        protected System.Web.UI.WebControls.TextBox TxtFechaPet;
        protected System.Web.UI.WebControls.TextBox TxtTipoPet;
        protected System.Web.UI.WebControls.TextBox TxtEstadoPet;
        protected System.Web.UI.WebControls.TextBox TxtDocBen;
        protected System.Web.UI.WebControls.TextBox txtNumHistoria;
        protected System.Web.UI.WebControls.TextBox TxtNombreBen;
        protected System.Web.UI.WebControls.TextBox txtFechaNac;
        protected System.Web.UI.WebControls.TextBox TxtFechaBen;
        protected System.Web.UI.WebControls.TextBox TxtSucursalBen;
        protected DateBox DateBox1;
        protected System.Web.UI.WebControls.TextBox TxtId1;
        protected System.Web.UI.WebControls.Button Button2;
        protected ImageButton BtGeneral;
        protected ImageButton BtRegional;
        protected Panel PnIdMigracion;
        protected System.Web.UI.WebControls.TextBox TxtIdMigracion;
        protected System.Web.UI.WebControls.Button BtnGuardarID;
        protected Panel PnGenerarId;
        protected System.Web.UI.WebControls.TextBox TxtMotivo;
        protected System.Web.UI.WebControls.TextBox TxtPeticionx;
        protected System.Web.UI.WebControls.Button BtGenerarId;
        protected System.Web.UI.WebControls.TextBox TxtIdGenerado;
        protected MsgBox MsgBox1;

        /// <summary>
        /// Kept in session so the value survives between postbacks; reading it before it has been
        /// set throws, because a missing session entry cannot be unboxed to Int64.
        /// </summary>
        public Int64 IdPeticion
        {
            set { Session.Add("Peticion", value); }
            get { return (Int64)Session["Peticion"]; }
        }

        /// <summary>
        /// Set by Button1_Click when the petition already has a change log, and read on a later
        /// postback by BtnGuardarID_Click to pick the log row whose migration Id is replaced.
        /// </summary>
        public Int64 IdLog
        {
            set { Session.Add("IdLog", value); }
            get { return (Int64)Session["IdLog"]; }
        }

        /// <summary>
        /// Refreshed from the session user on every load and passed with regional to the data-layer
        /// searches and updates as the user's scope.
        /// </summary>
        public string centroZonal
        {
            set { Session.Add("CZ", value); }
            get { return (string)Session["CZ"]; }
        }
        public string regional
        {
            set { Session.Add("Reg", value); }
            get { return (string)Session["Reg"]; }
        }
        public string perfil
        {
            set { Session.Add("sPerfil", value); }
            get { return (string)Session["sPerfil"]; }
        }
        public string codigoPerfil
        {
            set { Session.Add("scodigoPerfil", value); }
            get { return (string)Session["scodigoPerfil"]; }
        }
        public Int64 IdBeneficiario
        {
            set { Session.Add("Beneficiario", value); }
            get { return (Int64)Session["Beneficiario"]; }
        }

        public CALMEVIAPeticion ObjPeticion
        {
            set { Session.Add("Peticion", value); }
            get { return (CALMEVIAPeticion)Session["Peticion"]; }
        }

        /// <summary>
        /// The getter returns the name of the user object the login page stores under this key;
        /// that name is what the data layer receives as the acting user.
        /// </summary>
        public String Usuario
        {
            set { Session.Add("Usuario", value); }
            get { return ((CALMEVIAUsuario)Session["Usuario"]).NombreUsuario; }
        }

        /// <summary>
        /// Runs on every request, postbacks included, so the user check and the coordinator panel
        /// layout are applied again each time.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            usuario = (CALMEVIAUsuario)Session["usuario"];

            //Cuando No existe usuario en la sesión redirecciona al Login.aspx
            if (usuario == null){ MsgBox1.ShowAlert("No existe usuario en sesión.", "MsgSessionUser", AlertOption.Accept, AlertType.Error); Response.Redirect("Login.aspx"); return; }

            centroZonal = usuario.CentroZonal;
            regional = usuario.Regional;
            perfil = usuario.Perfil;
            codigoPerfil = usuario.CodigoPerfil;

            // The coordinator profile sees only the Id-generation panel: search, data, migration
            // panels and the search button are hidden. Every other profile has that panel hidden
            // and keeps the rest of the layout.
            if (codigoPerfil == "CoordCenZon")
            {
              PnGenerarId.Visible = true;
              PnDatosIngreso.Visible = false;
              PnIdMigracion.Visible = false;
              PnInicio.Visible = false;
              Button1.Visible = false;
            }
            else { PnGenerarId.Visible = false; }
        }

        /// <summary>
        /// Fills the document-type list on Init, showing DESCRIPCION with IDTIPDOC as the value. A
        /// placeholder is then put first with value 999, which Button1_Click treats as no
        /// selection.
        /// </summary>
        protected void LstTipoDoc_OnInit(object sender, EventArgs e){
            try{
                LstTipoDoc.DataSource = CALMEVIAParametros.ObtenerTiposDocumentoBen();
                LstTipoDoc.DataTextField = "DESCRIPCION";
                LstTipoDoc.DataValueField = "IDTIPDOC";
                LstTipoDoc.DataBind();
                ListItem items = new ListItem("Seleccione un Tipo de Documento", "999");
                items.Attributes.Add("class", "LbRtas");
                LstTipoDoc.Items.Insert(0, items);
                LstTipoDoc.SelectedValue = "999";
            }
            catch (Exception ex){ MsgBox1.ShowAlert("CtrBenDatosBasicos.ascx. Falla en LstTipoDoc_Init." + ex.Message, "1", AlertOption.Accept, AlertType.Info); 
            }
        }

        /// <summary>
        /// Requires all three search fields, then branches on whether this petition already has a
        /// change log: either it opens the migration Id panel or it loads the petition for a date
        /// change.
        /// </summary>
        protected void Button1_Click(object sender, EventArgs e)
        {
            if (TxtNumPeticion.Text == "" || LstTipoDoc.SelectedValue == "999" || TxtNumDocumento.Text == "")
            {
                MsgBox1.ShowAlert("Todos los campos son obligatorios", "MsgValidarCampos", AlertOption.Accept, AlertType.Error); return;
            }
            else
            {
                #region Buscar Datos Petición
                try
                {
                    string NumPeticion = TxtNumPeticion.Text.Trim();
                    string NumDocumento = TxtNumDocumento.Text.Trim();
                    // The search uses the type's display text, not its IDTIPDOC value, so the list
                    // text must match what the data layer expects.
                    string TipoDocumento = LstTipoDoc.SelectedItem.Text.Trim();
                    //Verificar si la petición ya se ha modificado mediante esta opcion
                    Int64 Id_Log = CALMEVIAPeticionDAO.buscarIdLog(NumPeticion, TipoDocumento, NumDocumento, Usuario);
                    // A positive log Id means the petition was already changed here. Its date
                    // cannot change again, but after the warning the migration Id panel opens so
                    // the stored Id can be replaced.
                    if (Id_Log > 0)
                    {
                        MsgBox1.ShowAlert("La petición No. " + NumPeticion + " ya fue modificada. El sistema sólo permite una modificación por petición.", "MsgExBuscarPet", AlertOption.Accept, AlertType.Warning);                        
                        //Actualización Identificador de migración
                        CALMEVIAPeticion _objpet = CALMEVIAPeticionDAO.buscarPeticion(NumPeticion, TipoDocumento, NumDocumento, Usuario, centroZonal, regional);
                        CALMEVIAUsuario user = (CALMEVIAUsuario)Session["usuario"];

                        // Only the user recorded as having entered the beneficiary may go on; the
                        // names are compared as exact strings.
                        if(user.NombreUsuario != _objpet.UsuarioAuditoriaBeneficiario)
                        {
                            MsgBox1.ShowAlert("El usuario conectado no coincide con el usuario que ingreso el beneficiario. Por esta razón no puede Actualizar el IdMigracion.", "MsgUsAPet", AlertOption.Accept, AlertType.Error);
                            return;
                        }

                        IdLog = Id_Log;
                        PnIdMigracion.Visible = true;
                        // Shows the migration Id currently stored on that log row as the starting
                        // value for BtnGuardarID_Click.
                        TxtIdMigracion.Text = CALMEVIAPeticionDAO.buscarIdMigLog(IdLog).ToString();
                    }
                    else
                    {
                        //Buscar datos de la petición 
                        CALMEVIAPeticion _objpeticion = CALMEVIAPeticionDAO.buscarPeticion(NumPeticion, TipoDocumento, NumDocumento, Usuario, centroZonal, regional);
                        CALMEVIAUsuario user = (CALMEVIAUsuario)Session["usuario"];

                        // Same ownership rule as the other branch: a different user cannot load
                        // the petition for a date change.
                        if(user.NombreUsuario != _objpeticion.UsuarioAuditoriaBeneficiario)
                        {
                            MsgBox1.ShowAlert("El usuario conectado no coincide con el usuario que ingreso el beneficiario. Por esta razón no puede modificar la petición.", "MsgUsAPet", AlertOption.Accept, AlertType.Error);
                            return;
                        }

                        LlenarCampos(_objpeticion);

                        // If an Id was already generated for this petition number, it is shown and
                        // locked so the date change must use it; otherwise the user types one into
                        // TxtId1.
                        Int64 idGen = CALMEVIAPeticionDAO.TraerIdGenerado(NumPeticion);

                        if(idGen > 0)
                        {
                            TxtId1.Text = idGen.ToString();
                            TxtId1.Enabled = false;
                        }                        
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the lookups or the checks above ends here and is shown as
                    // a warning with its message.
                    MsgBox1.ShowAlert(ex.Message, "MsgExBuscarPet", AlertOption.Accept, AlertType.Warning);
                }
                #endregion
            }
        }

        /// <summary>
        /// Copies the found petition into the read-only fields, formatting both dates as
        /// MM/dd/yyyy, and saves the petition in session for the confirmation step. The document
        /// type name comes from the list's current selection, so the list must still hold the type
        /// used in the search.
        /// </summary>
        private void LlenarCampos(CALMEVIAPeticion _objpeticion)
        {
            IdPeticion = _objpeticion.IdPeticion;
            IdBeneficiario = _objpeticion.IdBeneficiario;
            PnDatosIngreso.Visible = true;
            TxtPeticion.Text = _objpeticion.NumPeticion.Trim();
            TxtFechaPet.Text = String.Format("{0:MM/dd/yyyy}", _objpeticion.FechaRegPeticion);
            TxtTipoPet.Text = _objpeticion.TipoPet;
            TxtEstadoPet.Text = _objpeticion.EstadoPet;
            TxtDocBen.Text = LstTipoDoc.SelectedItem.Text + " " + _objpeticion.Numerodocben;
            txtNumHistoria.Text = _objpeticion.NumHistoriaBen;
            TxtNombreBen.Text = _objpeticion.NombreBeneficiario;
            txtFechaNac.Text = _objpeticion.FechaNacBen;
            TxtFechaBen.Text = String.Format("{0:MM/dd/yyyy}", _objpeticion.FechaCreacionBen);
            TxtSucursalBen.Text = _objpeticion.SucursalBen;
            _objpeticion.Tipodocumento = LstTipoDoc.SelectedItem.Text;
            ObjPeticion = _objpeticion;
            MsgBox1.ShowAlert("Tenga en cuenta que la fecha de registro de la petición debe ser posterior a la fecha de nacimiento del beneficiario: "+txtFechaNac.Text,"MSGFechaNacBen", AlertOption.Accept, AlertType.Warning);            
        }

        /// <summary>
        /// Validates the new date and the migration Id, then only opens a Yes/No confirmation. The
        /// update itself happens in MsgBox1_YesChosen on the next postback, which reads DateBox1
        /// and TxtId1 again.
        /// </summary>
        protected void Button2_Click(object sender, EventArgs e){
            #region Validar Fecha
            if (DateBox1.Text == "" || DateBox1.Text == null)
            { MsgBox1.ShowAlert("La nueva fecha de registro de la petición, NO puede ser vacía.", "MSGConfFecha", AlertOption.Accept, AlertType.Error);                return; }

            try{
                // A parse failure raised here is reported to the user as a wrong MM/dd/aaaa
                // format.
                DateBox1.Value = CALMEVIAUtilidades.ConvertirFecha(DateBox1.Text);
            }
            catch (Exception ex)
            { MsgBox1.ShowAlert("La fecha no se encuentra en el formato correcto (MM/dd/aaaa). Por favor seleccione la fecha con el calendario del lado derecho", "MsgFecha", AlertOption.Accept, AlertType.Error); return; }

            // Compares midnight of the chosen day with the current moment, so any day up to and
            // including today passes and tomorrow fails.
            if (DateBox1.Value.Date > DateTime.Now)
            { MsgBox1.ShowAlert("La fecha de registro de la petición, no puede ser mayor al de día de hoy. Por favor seleccione la fecha con el calendario del lado derecho", "MSGConfFecha", AlertOption.Accept, AlertType.Error); return; }

            // Rewritten as MM/dd/yyyy so the confirmation text and the second parse in
            // MsgBox1_YesChosen see one format.
            DateBox1.Text = String.Format("{0:MM/dd/yyyy}", DateBox1.Value.Date);
            #endregion

            #region Validar Id Migracion
            if (TxtId1.Text == "" || TxtId1.Text == null)
            { MsgBox1.ShowAlert("El Id de Migración, NO puede ser vacía.", "MsgExBuscarPet", AlertOption.Accept, AlertType.Error); return; }

            // Parsed here only to confirm the text is numeric; a non-number or a value outside
            // Int64 range stops the handler with an alert.
            try{ Int64 IdMi = Convert.ToInt64(TxtId1.Text); }
            catch (Exception ex)
            { MsgBox1.ShowAlert("El Id no es un dato valido. Por favor ingrese un valor númerico", "MsgFecha", AlertOption.Accept, AlertType.Error); return; }

            // The Id must pass the data layer's validity check and must not be assigned elsewhere,
            // the same two checks BtnGuardarID_Click applies.
            if (!CALMEVIAPeticionDAO.IdValido(Convert.ToInt64(TxtId1.Text)))
            { MsgBox1.ShowAlert("El Id ingresado no es valido. Favor verificar en el archivo Excel.", "MsgExBuscarPet", AlertOption.Accept, AlertType.Error); return; }

            if (CALMEVIAPeticionDAO.IdRegistrado(Convert.ToInt64(TxtId1.Text)))
            { MsgBox1.ShowAlert("El Id ingresado ya esta asignado a otro registro.", "MsgExBuscarPet", AlertOption.Accept, AlertType.Error); return; }
            #endregion

            String mensaje = "¿Está seguro que desea cambiar la fecha de la petición No. " + ObjPeticion.NumPeticion + " registrada el " + TxtFechaPet.Text + " por la nueva fecha " + DateBox1.Text + " ?";
            // Nothing is saved here; a Yes answer raises MsgBox1_YesChosen.
            MsgBox1.ShowConfirm(mensaje, "MSGConfFecha", ConfirmOption.YesNo, DefaultButton.YesButton);
        }

        /// <summary>
        /// Performs the date change after confirmation, using the petition saved by LlenarCampos
        /// and the date and Id still in the form, without repeating Button2_Click's checks. An
        /// update count above zero means success and hides the data panel; zero or less shows a
        /// failure alert.
        /// </summary>
        protected void MsgBox1_YesChosen(object sender, MsgBoxEventArgs e)
        {
            DateTime _fechaEdit = CALMEVIAUtilidades.ConvertirFecha(DateBox1.Text);
            CALMEVIAPeticion _objpeticion = ObjPeticion;
            #region Cambio de Fecha
            try
            {
                // Null when the session no longer holds the petition; then nothing is updated and
                // no message is shown.
                if (_objpeticion != null)
                {
                    Int64 idMigrador = Convert.ToInt64(TxtId1.Text);
                    if (CALMEVIAPeticionDAO.ActualizarPeticion(_objpeticion, _fechaEdit, Usuario, idMigrador, centroZonal, regional) > 0)
                    {
                        string Mensaje = "La fecha de la petición No. " + _objpeticion.NumPeticion + " fue actualizada correctamente. Ya puede continuar con el registro de actuaciones de fechas posteriores al " + DateBox1.Text;
                        MsgBox1.ShowAlert(Mensaje, "MsgActPet", AlertOption.Accept, AlertType.Info);
                        PnDatosIngreso.Visible = false;
                    }
                    else
                        MsgBox1.ShowAlert("La fecha NO pudo ser modificada contacte al Administrador", "MsgActPet", AlertOption.Accept, AlertType.Info);
                }
            }
            catch (Exception ex) { MsgBox1.ShowAlert("Falla al modificar la fecha: " + ex.Message.Trim(), "MsgActPet", AlertOption.Accept, AlertType.Info); }
            #endregion
        }

        /// <summary>
        /// Normalises the typed date. DateBox1.Value is reformatted as MM/dd/yyyy, then the text is
        /// split at fixed positions 0–1, 3–4 and 6–9 into month, day and year, which match that
        /// format. The DateTime is then rebuilt from those parts.
        /// </summary>
        protected void DateBox1_TextChanged(object sender, EventArgs e)
        {
            if (DateBox1.Text != "")
            {
                DateBox1.Text = String.Format("{0:MM/dd/yyyy}", DateBox1.Value.Date);


                int month = Convert.ToInt16(DateBox1.Text.Substring(0, 2));
                int day = Convert.ToInt16(DateBox1.Text.Substring(3, 2));
                int year = Convert.ToInt16(DateBox1.Text.Substring(6, 4));
                try
                {
                    // An impossible month or day makes the DateTime constructor throw, which the
                    // catch reports as a format error.
                    DateTime fechaRegistro = new DateTime(year, month, day);
                    DateBox1.Value = fechaRegistro;
                    DateBox1.Text = String.Format("{0:MM/dd/yyyy}", DateBox1.Value.Date);
                }
                catch (Exception ex)
                {
                    MsgBox1.ShowAlert("La fecha no se encuentra en el formato correcto (MM/dd/aaaa). Por favor seleccione la fecha con el calendario del lado derecho", "MsgFecha", AlertOption.Accept, AlertType.Error);
                }
            }
        }

        /// <summary>
        /// Replaces the migration Id on the log row chosen by Button1_Click, after the same
        /// validity and uniqueness checks as the date change. A non-numeric entry throws in
        /// Convert.ToInt64 and is shown by the catch.
        /// </summary>
        protected void BtnGuardarID_Click(object sender, EventArgs e)
        {
            if (TxtIdMigracion.Text == "")
            { MsgBox1.ShowAlert("Ingrese el ID de Migracion", "MsgValidarCampos", AlertOption.Accept, AlertType.Error); return; }

            try
            {
                Int64 IdMigrador = Convert.ToInt64(TxtIdMigracion.Text.Trim());

                if (!CALMEVIAPeticionDAO.IdValido(IdMigrador))
                { MsgBox1.ShowAlert("El Id ingresado no es valido. Favor verificar en el archivo Excel.", "MsgExBuscarPet", AlertOption.Accept, AlertType.Error); return; }

                if (CALMEVIAPeticionDAO.IdRegistrado(IdMigrador))
                { MsgBox1.ShowAlert("El Id ingresado ya esta asignado a otro registro.", "MsgExBuscarPet", AlertOption.Accept, AlertType.Error); return; }

                // A positive update count means the row changed; zero or less is reported as a
                // failure.
                if (CALMEVIAPeticionDAO.ActualizarIdMigracion(IdLog, IdMigrador, centroZonal, regional) > 0)
                    MsgBox1.ShowAlert("El ID de Migracion ha sido actualizado correctamente.", "1", AlertOption.Accept, AlertType.Info);
                else
                    MsgBox1.ShowAlert("El ID de Migracion NO pudo ser actualizado contacte al Administrador", "1", AlertOption.Accept, AlertType.Error);
            }
            catch (Exception ex)
            { MsgBox1.ShowAlert(ex.Message, "MsgExBuscarPet", AlertOption.Accept, AlertType.Warning); }
        }

        protected void BtGeneral_Click(object sender, ImageClickEventArgs e)
        {
            // Fixed name of the general workbook, served from ArchivosExcel by DownloadFile.
            string file_xlsx = "Regionales";
            DownloadFile(file_xlsx);
        }

        protected void BtRegional_Click(object sender, ImageClickEventArgs e)
        {
            // The user's regional is the workbook name; usuario comes from Page_Load in this
            // request.
            String file_xlsx = usuario.Regional;
            DownloadFile(file_xlsx);
        }

        /// <summary>
        /// Sends ArchivosExcel/&lt;name&gt;.xlsx under the application root as a download. If the
        /// name is empty or the file does not exist, nothing is written and the page renders as
        /// usual.
        /// </summary>
        public void DownloadFile(string reg)
        {
            string FilePath = "ArchivosExcel/";

            FilePath = FilePath + reg + ".xlsx";


            if (!string.IsNullOrEmpty(reg))
            {
                string path = Server.MapPath(FilePath);
                System.IO.FileInfo toDownload = new System.IO.FileInfo(path);

                if (toDownload.Exists)
                {
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + toDownload.Name);
                    Response.AddHeader("Content-Length", toDownload.Length.ToString());
                    Response.ContentType = "application/octet-stream";
                    Response.WriteFile(FilePath);

                    // Ends the response so no page markup is appended after the file bytes.
                    Response.End();
                }
            }
        }

        /// <summary>
        /// Takes a new Id from the data layer and requires both a reason and a petition number. It
        /// records the Id with the user, reason and petition, then shows the Id and clears the two
        /// inputs for the next request.
        /// </summary>
        protected void BtGenerarId_Click(object sender, EventArgs e)
        {
            Int64 _idGen = CALMEVIAPeticionDAO.NuevoId();

            if (TxtMotivo.Text == "")
            { MsgBox1.ShowAlert("El Motivo no puede ser vacio. Favor ingresar el Motivo.", "MsgExBuscarPet", AlertOption.Accept, AlertType.Error); return; }

            if (TxtPeticionx.Text == "")
            { MsgBox1.ShowAlert("El Número de Petición no puede ser vacio. Favor ingresar el Motivo.", "MsgExBuscarPet", AlertOption.Accept, AlertType.Error); return; }

            CALMEVIAPeticionDAO.InsertarNuevoId(usuario, _idGen, TxtMotivo.Text, TxtPeticionx.Text);
            TxtIdGenerado.Text = _idGen.ToString();
            TxtMotivo.Text = string.Empty;
            TxtPeticionx.Text = string.Empty;

            String Mensaje = "El Id generado por el sistema es: " + TxtIdGenerado.Text + " ";
            MsgBox1.ShowAlert(Mensaje, "MsgActPet", AlertOption.Accept, AlertType.Info);
        }
    }

}
