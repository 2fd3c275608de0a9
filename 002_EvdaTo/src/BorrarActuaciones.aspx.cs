/*
 * Lets a user look up a case by its code, list the actuaciones recorded for it, open one for
 * editing or delete it, and recalculate the case state. On every postback, Page_Load reloads the
 * session user and the profile from CALMEVIASeguridad into HiddenField1 and HiddenField2, and the
 * grid, details view and recalculation handlers read those fields as the acting user and profile.
 * boton_buscar gates loading: the profile lookup and Validacion_Anulacion must both succeed before
 * CargarGrillaActuacionesPet fills the grid and details view. Editar and Eliminar compare the
 * user's branch and regional with the actuación's before transferring or deleting, and Session
 * carries the case code and ticket across a transfer.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using JalmeRen;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;


namespace EvdaTo
{
    public partial class BorrarActuaciones : System.Web.UI.Page
    {
        /// <summary>
        /// Session user for the current request; set in Page_Load and not kept between requests,
        /// because the page object is rebuilt for each one.
        /// </summary>
        CALMEVIAUsuario Usuario;
        /// <summary>
        /// Profile code filled by busca_perfil; boton_buscar also passes it by ref to
        /// Validacion_Anulacion, which may change it again.
        /// </summary>
        String perfil;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs before any control event handler of the postback, so RowCommand, the
            // DetailsView handlers and Cal_estados_Click all read the hidden field values written
            // here.
            if (IsPostBack)
            {
                // El usuario y el perfil de los comandos son los de la sesión, no los de los campos ocultos enviados.
                string Mensaje = "", idMenu = "1004";
                Usuario = (CALMEVIAUsuario)Session["Usuario"];
                if (Usuario == null) Response.Redirect("~/Login.aspx");
                HiddenField1.Value = Usuario.NombreUsuario;
                // Fills the perfil field by ref for the session user, with idMenu set to 1004;
                // boton_buscar repeats the same lookup.
                CALMEVIASeguridad.busca_perfil(Usuario.NombreUsuario, ref perfil, ref Mensaje, ref idMenu);
                HiddenField2.Value = perfil;
            }
            if (!IsPostBack)
            {
                if (Session["Usuario"] != null)
                {
                    Usuario = (CALMEVIAUsuario)Session["Usuario"];
                    HiddenField1.Value = Usuario.NombreUsuario;
                    HiddenField2.Value = perfil;

                    // PreviousPage is non-null when this page was reached through Server.Transfer
                    // or a cross-page post. In that case the case code and ticket that the Editar
                    // command saved in Session are restored and the search is rerun.
                    if (PreviousPage != null)
                    {
                        // Any exception here is swallowed, including a NullReferenceException from
                        // a missing Session entry or a failure inside boton_buscar, and the page
                        // opens with whatever was already filled.
                        try
                        {
                            TextBox1.Text = Session["CodigoCaso"].ToString();
                            txbticket.Text = Session["Ticket"].ToString();
                            boton_buscar();
                        }
                        catch (Exception)
                        {
                        }
                    }

                }
            }

        }

        /// <summary>
        /// Fills the actuaciones grid and the case details view for the case code in TextBox1. The
        /// Eliminar branches call it again after a delete so the grid matches the stored data.
        /// </summary>
        public void CargarGrillaActuacionesPet() 
        {
            try
            {
                GrdVActuacionesPet.DataSource = CALMEVIAOperacionesActuaciones.ConsultaActucionesPet(TextBox1.Text.ToString());
                GrdVActuacionesPet.DataBind();

                // Joins the case to its reporting professional's person record, its state and its
                // reporting branch. It builds the professional's name from the four name parts
                // joined by single spaces, and a part equal to ' ' becomes empty; for example, the
                // parts A, ' ', B, C give 'A  B C', with two spaces after A.
                string sql = @" SELECT    AcpEstado.nombreEstado, VGenSucursales.ARB_NOMB,  CASE GenPersona.primerNombre  WHEN ' ' THEN ''  WHEN NULL THEN ''  ELSE  GenPersona.primerNombre  END+' '+CASE GenPersona.segundoNombre  WHEN ' ' THEN ''     WHEN NULL THEN ''     ELSE  GenPersona.segundoNombre    END+' '+CASE GenPersona.primerApellido  WHEN ' ' THEN ''   WHEN NULL THEN ''     ELSE  GenPersona.primerApellido   END+' '+CASE GenPersona.segundoApellido  WHEN ' ' THEN ''    WHEN NULL THEN ''     ELSE  GenPersona.segundoApellido   END  AS Profesional    FROM         BenCaso INNER JOIN     ProProfesional ON BenCaso.idProfesional_Reportado_en = ProProfesional.idProProfesional INNER JOIN    GenUsuario ON ProProfesional.idProProfesional = GenUsuario.idProProfesional INNER JOIN    GenPersona ON GenUsuario.idGenPersona = GenPersona.idGenPersona INNER JOIN    AcpEstado ON BenCaso.idAcpEstado = AcpEstado.idAcpEstado INNER JOIN       VGenSucursales ON BenCaso.ARB_CONT_REPORTADO_EN = VGenSucursales.ARB_CONT WHERE  (BenCaso.codigoCaso = @codigoCaso)";
                List<SqlParameter> parametros = new List<SqlParameter>();
                // The case code is passed as a SQL parameter, so its text is never spliced into
                // the query string.
                parametros.Add(new SqlParameter("@codigoCaso", TextBox1.Text.ToString()));
                dtvPeticion.DataSource = CALMEVIAAccesoDatos.EjecutarConsulta(sql, parametros);
                dtvPeticion.DataBind();

            }
            catch (Exception ex)
            {
                // A failure in either query shows its message in a warning alert and leaves
                // whatever was bound before.
                MsgBox1.ShowAlert(ex.Message, "AlertBorrarActuación", Cooperator.Framework.Web.Controls.AlertOption.Ok, Cooperator.Framework.Web.Controls.AlertType.Warning);
            } 
        }

        protected void IbtAgregarperfil_Click(object sender, ImageClickEventArgs e)
        {
           boton_buscar();
        }

        /// <summary>
        /// Runs the case search and needs a user in Session["Usuario"], because the profile lookup
        /// dereferences it. Despite its name, the ticket local holds the case code from TextBox1,
        /// and that value is what Validacion_Anulacion receives.
        /// </summary>
        public void boton_buscar()
        {
            string ticket = TextBox1.Text.ToString();

            string validacion = "";
            string Mensaje = "";
            string idMenu = "1004";
            CALMEVIAUsuario usuario_direccionador = (CALMEVIAUsuario)Session["Usuario"];

            // Refreshes perfil and HiddenField2 before validation. A non-empty Mensaje from this
            // lookup stops the search and is shown in the alert.
            CALMEVIASeguridad.busca_perfil(usuario_direccionador.NombreUsuario, ref perfil, ref Mensaje, ref idMenu);
            HiddenField2.Value = perfil;
            if (Mensaje == "")
            {
                // Validacion_Anulacion fills validacion and Mensaje and takes perfil by ref, so it
                // may change the field after HiddenField2 has already been set from the lookup
                // above.
                CALMEVIAOperacionesActuaciones.Validacion_Anulacion(ticket, usuario_direccionador.NombreUsuario, ref validacion, ref Mensaje, ref perfil);
                // Only the exact value "1" loads the grid and shows the recalculation button; any
                // other value shows the Mensaje returned with it.
                if (validacion == "1")
                {
                  
                    if (validacion == "1")
                    {
                        CargarGrillaActuacionesPet();
                        Cal_estados.Visible = true;
                    }
                    else
                    {
                        MsgBox1.ShowAlert(Mensaje.ToString(), "AlertBorrarActuación", Cooperator.Framework.Web.Controls.AlertOption.Ok, Cooperator.Framework.Web.Controls.AlertType.Warning);
                    }
                }
                else
                {
                    MsgBox1.ShowAlert(Mensaje.ToString(), "AlertBorrarActuación", Cooperator.Framework.Web.Controls.AlertOption.Ok, Cooperator.Framework.Web.Controls.AlertType.Warning);
                }

            }
            else
            {
                MsgBox1.ShowAlert(Mensaje.ToString(), "AlertBorrarActuación", Cooperator.Framework.Web.Controls.AlertOption.Ok, Cooperator.Framework.Web.Controls.AlertType.Warning);

            }
        }



        /// <summary>
        /// Handles the grid's Editar and Eliminar commands. CommandArgument carries the actuación
        /// id, and long.Parse throws on non-numeric text, which nothing here catches. Any other
        /// command name falls through both blocks and does nothing.
        /// </summary>
        protected void GrdVActuacionesPet_RowCommand(object sender, GridViewCommandEventArgs e)
        {
           
                string commandName = e.CommandName.ToString();
                string value = e.CommandArgument.ToString();
                string ticket = txbticket.Text;

                string sucursalUsuario = "";
                string regionalUsuario = "";
                string error = "";
                string sucursalActuacion = "";
                string regionalActuacion = "";
                // This local perfil hides the field and is taken from HiddenField2, which
                // Page_Load has just rewritten from the session user.
                string perfil = HiddenField2.Value;

                if (e.CommandName == "Editar")
                {
                    // Saving the case code and ticket lets Page_Load or Load_Complete restore them
                    // and rerun the search when the user is sent back here from the detail page.
                    Session.Add("CodigoCaso", TextBox1.Text);
                    Session.Add("Ticket", txbticket.Text);

                    CALMEVIAUsuario usuario_direccionador = (CALMEVIAUsuario)Session["Usuario"];

                    // validar_sucursales uses the actuación id and the user name from
                    // HiddenField1, and fills by ref the user's and the actuación's branch and
                    // regional. The profile checks below compare those values.
                    CALMEVIAOperacionesActuaciones.validar_sucursales(long.Parse(e.CommandArgument.ToString()), HiddenField1.Value.ToString(), ref sucursalUsuario, ref regionalUsuario, ref sucursalActuacion, ref regionalActuacion, ref error);


                    // Profile 1000 passes with no location check. Server.Transfer ends processing
                    // of this request, so the later profile checks are not reached after a
                    // transfer. A profile other than 1000, 1001 or 1002 does nothing.
                    if (perfil == "1000")
                    {
                        SqlDataSourceAct.InsertParameters.Add("@idacpactuacion", value);
                        Server.Transfer("~/WebDirectorio/DetalleActuacion.aspx" + "?IdAcpActuacion=" + e.CommandArgument.ToString() + "&Ticket=" + txbticket.Text);
                    }
                        if (perfil == "1001")
                        {
                            // Profile 1001 may open only actuaciones whose regional matches the
                            // user's; profile 1002 below requires a matching branch instead.
                            if (regionalUsuario == regionalActuacion)
                            {
                                SqlDataSourceAct.InsertParameters.Add("@idacpactuacion", value);
                                Server.Transfer("~/WebDirectorio/DetalleActuacion.aspx" + "?IdAcpActuacion=" + e.CommandArgument.ToString() + "&Ticket=" + txbticket.Text);
                            }
                            else
                            {
                                MsgBox1.ShowAlert("Esta Actuacion no se encuentra registrada en su regional", "AlertBorrarActuación", Cooperator.Framework.Web.Controls.AlertOption.Ok, Cooperator.Framework.Web.Controls.AlertType.Warning);
                            }
                        }
                            if (perfil == "1002")
                            {
                                if(sucursalUsuario == sucursalActuacion)
                                {
                                    SqlDataSourceAct.InsertParameters.Add("@idacpactuacion", value);
                                    Server.Transfer("~/WebDirectorio/DetalleActuacion.aspx" + "?IdAcpActuacion=" + e.CommandArgument.ToString() + "&Ticket=" + txbticket.Text);
                                }
                                else
                                {
                                    MsgBox1.ShowAlert("Esta Actuacion no se encuentra registrada en su sucursal", "AlertBorrarActuación", Cooperator.Framework.Web.Controls.AlertOption.Ok, Cooperator.Framework.Web.Controls.AlertType.Warning);
                                }
                           }
                    
                }
                // Deleting follows the same profile rules as Editar, but calls BorraActuacionPet
                // and reloads the grid and details view instead of transferring.
                if (e.CommandName == "Eliminar")
                {
                    perfil = HiddenField2.Value;

                    CALMEVIAOperacionesActuaciones.validar_sucursales(long.Parse(e.CommandArgument.ToString()), HiddenField1.Value.ToString(), ref sucursalUsuario, ref regionalUsuario, ref sucursalActuacion, ref regionalActuacion, ref error);

                    if (perfil == "1000")
                    {
                        try
                        {
                            // BorraActuacionPet receives the id, case code, user, ticket and
                            // profile, and returns the message shown to the user. The grid is
                            // reloaded before the alert so it reflects the stored data after the
                            // call.
                            string validacion = CALMEVIAOperacionesActuaciones.BorraActuacionPet(long.Parse(e.CommandArgument.ToString()),TextBox1.Text, HiddenField1.Value.ToString(),txbticket.Text,perfil);
                            CargarGrillaActuacionesPet();
                            MsgBox1.ShowAlert(validacion, "AlertBorrarActuación", Cooperator.Framework.Web.Controls.AlertOption.Ok, Cooperator.Framework.Web.Controls.AlertType.Warning);
                        }
                        catch (Exception ex)
                        {
                            // A failing delete shows its exception message and skips the reload.
                            MsgBox1.ShowAlert(ex.Message, "AlertBorrarActuación", Cooperator.Framework.Web.Controls.AlertOption.Ok, Cooperator.Framework.Web.Controls.AlertType.Warning);
                        }
                       
                    }
                    if (perfil == "1001")
                    {
                        if (regionalUsuario == regionalActuacion)
                        {
                            try
                            {
                                string validacion = CALMEVIAOperacionesActuaciones.BorraActuacionPet(long.Parse(e.CommandArgument.ToString()), TextBox1.Text, HiddenField1.Value.ToString(), txbticket.Text,perfil);
                                CargarGrillaActuacionesPet();
                                MsgBox1.ShowAlert(validacion, "AlertBorrarActuación", Cooperator.Framework.Web.Controls.AlertOption.Ok, Cooperator.Framework.Web.Controls.AlertType.Warning);
                            }
                            catch (Exception ex)
                            {
                                MsgBox1.ShowAlert(ex.Message, "AlertBorrarActuación", Cooperator.Framework.Web.Controls.AlertOption.Ok, Cooperator.Framework.Web.Controls.AlertType.Warning);
                            }
                        }
                        else
                        {
                            MsgBox1.ShowAlert("Esta Actuacion no se encuentra registrada en su regional", "AlertBorrarActuación", Cooperator.Framework.Web.Controls.AlertOption.Ok, Cooperator.Framework.Web.Controls.AlertType.Warning);
                        }
                    }
                    if (perfil == "1002")
                    {
                        // Profile 1002 compares branches rather than regionals.
                        if (sucursalUsuario == sucursalActuacion)
                        {
                            try
                            {
                                string validacion = CALMEVIAOperacionesActuaciones.BorraActuacionPet(long.Parse(e.CommandArgument.ToString()), TextBox1.Text, HiddenField1.Value.ToString(), txbticket.Text,perfil);
                                CargarGrillaActuacionesPet();
                                MsgBox1.ShowAlert(validacion, "AlertBorrarActuación", Cooperator.Framework.Web.Controls.AlertOption.Ok, Cooperator.Framework.Web.Controls.AlertType.Warning);
                            }
                            catch (Exception ex)
                            {
                                MsgBox1.ShowAlert(ex.Message, "AlertBorrarActuación", Cooperator.Framework.Web.Controls.AlertOption.Ok, Cooperator.Framework.Web.Controls.AlertType.Warning);
                            }
                           
                        }
                        else
                        {
                            MsgBox1.ShowAlert("Esta Actuacion no se encuentra registrada en su regional", "AlertBorrarActuación", Cooperator.Framework.Web.Controls.AlertOption.Ok, Cooperator.Framework.Web.Controls.AlertType.Warning);
                        }
                    }
                   
                }
            
        }

        /// <summary>
        /// ItemUpdated runs after the data source has saved the edited row, so the query below
        /// reads the actuación as it is stored after the edit. The old value at index 6 must hold
        /// the actuación id, and TextBox13 must exist in the details view; otherwise the parse or
        /// the text access fails.
        /// </summary>
        protected void dtvPeticion_ItemUpdated(object sender, DetailsViewUpdatedEventArgs e)
        {
           Cooperator.Framework.Web.Controls.TextBox txbestado = (Cooperator.Framework.Web.Controls.TextBox)dtvPeticion.FindControl("TextBox13");
            // Request["Ticket"] looks in the query string, form, cookies and server variables in
            // turn; when none of them holds the key, the ticket box is used.
            string ticket = Request["Ticket"] ?? txbticket.Text;
            string tipo = "actualizar";
            string sqlAct = "SELECT * FROM AcpActuacion WHERE (idAcpActuacion = @idAcpActuacion)";
            List<SqlParameter> parmetrosAct = new List<SqlParameter>();
            parmetrosAct.Add(new SqlParameter("@idAcpActuacion", long.Parse(e.OldValues[6].ToString())));
            DataTable DatosAnAct = CALMEVIAAccesoDatos.EjecutarConsulta(sqlAct, parmetrosAct);
           
            
            // The state is updated with type "actualizar", and then the row snapshot is written to
            // the log under the "Editar" action with the user from HiddenField1.
            CALMEVIAOperacionesActuaciones.ActulizaEstadoPet(txbestado.Text.ToString(), HiddenField1.Value, tipo);
            CALMEVIAOperacionesActuaciones.InsertLogAct(DatosAnAct, ticket, "Editar", HiddenField1.Value);

        }
        protected void ImageButton1_Click(object sender, ImageClickEventArgs e)
        {
            Response.Redirect("~/WebDirectorio/BorrarActuaciones.aspx");

        }
        /// <summary>
        /// Warns when the first field differs between the old and new values. The update is not
        /// cancelled, so it goes ahead after the reminder.
        /// </summary>
        protected void dtvPeticion_ItemUpdating(object sender, DetailsViewUpdateEventArgs e)
        {
            if ((e.OldValues[0].ToString() != e.NewValues[0].ToString()))
            {
                MsgBox1.ShowAlert("Recuerde si el profesional que seleccionó pertenence a otra sucursal diferente a la de la actuación no olvide actualizar antes tambien la sucursal si lo considera pertinente", "AlertSucursal", Cooperator.Framework.Web.Controls.AlertOption.Ok, Cooperator.Framework.Web.Controls.AlertType.Warning);

            }
        }
        /// <summary>
        /// Does the same as dtvPeticion_ItemUpdated, except that the state update type is
        /// "actualizacion"; it also reads TextBox13 from dtvPeticion.
        /// </summary>
        protected void dtvPeticion0_ItemUpdated(object sender, DetailsViewUpdatedEventArgs e)
        {
            Cooperator.Framework.Web.Controls.TextBox txbestado = (Cooperator.Framework.Web.Controls.TextBox)dtvPeticion.FindControl("TextBox13");
            string ticket = Request["Ticket"] ?? txbticket.Text;
            string tipo = "actualizacion";

            string sqlAct = "SELECT * FROM AcpActuacion WHERE (idAcpActuacion = @idAcpActuacion)";
            List<SqlParameter> parmetrosAct = new List<SqlParameter>();
            parmetrosAct.Add(new SqlParameter("@idAcpActuacion", long.Parse(e.OldValues[6].ToString())));
            DataTable DatosAnAct = CALMEVIAAccesoDatos.EjecutarConsulta(sqlAct, parmetrosAct);

            CALMEVIAOperacionesActuaciones.ActulizaEstadoPet(txbestado.Text.ToString(), HiddenField1.Value, tipo);
            CALMEVIAOperacionesActuaciones.InsertLogAct(DatosAnAct, ticket, "Editar", HiddenField1.Value);
        }



        /// <summary>
        /// Shows the same reminder as dtvPeticion_ItemUpdating, and the update is again not
        /// cancelled.
        /// </summary>
        protected void dtvPeticion0_ItemUpdating(object sender, DetailsViewUpdateEventArgs e)
        {
            if ((e.OldValues[0].ToString() != e.NewValues[0].ToString()))
            {
                MsgBox1.ShowAlert("Recuerde si el profesional que seleccionó pertenence a otra sucursal diferente a la de la actuación no olvide actualizar antes tambien la sucursal si lo considera pertinente", "AlertSucursal", Cooperator.Framework.Web.Controls.AlertOption.Ok, Cooperator.Framework.Web.Controls.AlertType.Warning);

            }
        }
        /// <summary>
        /// Recalculates the case state using the case code from TextBox1 with type "recalculo" and
        /// logs the recalculation with the ticket and user. It then reruns boton_buscar so the grid
        /// and details view show the new state.
        /// </summary>
        protected void Cal_estados_Click(object sender, EventArgs e)
        {
            string sucurpa="";
            string tipo = "recalculo";
            Cooperator.Framework.Web.Controls.TextBox txbestado = (Cooperator.Framework.Web.Controls.TextBox)dtvPeticion.FindControl("TextBox13");
            string ticket = txbticket.Text;
            CALMEVIAOperacionesActuaciones.ActulizaEstadoPet(TextBox1.Text, HiddenField1.Value, tipo);
            CALMEVIAOperacionesActuaciones.InsertLogRecalculo(TextBox1.Text, ticket,HiddenField1.Value.ToString(),ref sucurpa);
            boton_buscar();  
        }
        protected void GrdVActuacionesPet_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        protected void TextBox1_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Repeats the transfer restore from Page_Load but is not limited to first requests:
        /// whenever it runs with PreviousPage set, the case code and ticket come back from Session
        /// and the search reruns, with any failure swallowed.
        /// </summary>
        protected void Load_Complete(object sender, EventArgs e)
        {
            if (PreviousPage != null)
            {
                try
                {
                    TextBox1.Text = Session["CodigoCaso"].ToString();
                    txbticket.Text = Session["Ticket"].ToString();
                    boton_buscar();
                }
                catch (Exception)
                {
                }
            }

        }
    }
}
