/*
 * Shows migrations whose state is "En proceso" and lets the user either start a new migration or
 * continue the one already running. Every load rebinds the grid. If the grid is empty, only the
 * new-migration button is shown and the executed step in Session is reset to "0". Otherwise the
 * running migration's id, audit user and last executed step are looked up through ML_Negocio and
 * stored in Session. The new-migration handler inserts the migration and its step 1 only when that
 * stored step is "0". Both click handlers end by setting Session["Migracion"] to "Continua" and
 * disabling their own button.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DevExpress.Web.ASPxGridView;
using JalmeRen;

namespace MigracionML
{
    public partial class Migraciones_Realizadas : System.Web.UI.UserControl
    {
        /// <summary>
        /// Id_Migracion, usuario_aud and paso are filled through ref parameters in Page_Load and
        /// last only one request, so their values reach later requests only through Session.
        /// </summary>
        string usuario_aud;
        string Estado = "En proceso";
        string Id_Migracion = "";
        string paso = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            label_Error.Text = "";
            // The grid is bound before VisibleRowCount is read so the count reflects fresh data;
            // this also runs on postbacks, so button visibility is recomputed on every request.
            grid_Migraciones_enproceso.DataBind();
            if (grid_Migraciones_enproceso.VisibleRowCount == 0)
            {
                Butt_Nueva_Migracion.Visible=true;
                Butt_Continuar_Migracion.Visible = false;
                grid_Migraciones_enproceso.Visible=false;
                // "0" is the value Butt_Nueva_Migracion_Click checks before it inserts a new
                // migration.
                Session["paso_ejecutado"] = "0";
            }
            else
            {
                Butt_Nueva_Migracion.Visible = false;
                Butt_Continuar_Migracion.Visible = true;
                grid_Migraciones_enproceso.Visible = true;
                try
                {
                    // Estado ("En proceso") selects which migration is looked up; the id and audit
                    // user come back through the ref arguments and feed the step lookup below.
                    MigracionML.Clases.ML_Negocio.buscar_migracion_En_Ejecucion(Estado, ref Id_Migracion, ref usuario_aud);
                    Session["Id_Migracion"] = Id_Migracion.ToString();
                    Session["Usuario_Auditoria"] = usuario_aud.ToString();

                    MigracionML.Clases.ML_Negocio.buscar_ultimo_paso_ejecutado(ref paso, Id_Migracion);

                    Session["paso_ejecutado"] = paso.ToString();
                }
                catch (Exception ex)
                {
                    label_Error.Text = "Error creando la nueva migración: " + ex.Message;
                }

            }

           
        }
        protected void Butt_Nueva_Migracion_Click(object sender, EventArgs e)
        {
            // The value stays "Nueva" unless the inserts below succeed, which switch it to
            // "Continua".
            Session["Migracion"]="Nueva";

            DateTime fecha = System.DateTime.Now;
            string Fecha_de_Ejecucion = fecha.ToString();
            string Estado_Proceso_Migracion = "En proceso";
            try
            {
                if (Session["paso_ejecutado"] == "0")
                {
                    // The migration row and its first step share the same Fecha_de_Ejecucion
                    // string, and the session step moves to "1" only after both inserts return.
                    MigracionML.Clases.ML_Negocio.insertar_nueva_migracion(Fecha_de_Ejecucion, "", 0, Estado_Proceso_Migracion);
                    MigracionML.Clases.ML_Negocio.insertar_nuevo_paso_migracion(Fecha_de_Ejecucion, "1", "OK");
                    Session["paso_ejecutado"] = "1";
                    
                    Session["Migracion"] = "Continua";
                    Butt_Nueva_Migracion.Enabled = false;
                }
            }
            catch(Exception ex)
            {
                // JavaScriptStringEncode escapes quotes in the exception text so it cannot break
                // the alert's string literal.
                ScriptManager.RegisterClientScriptBlock(this.Page, this.Page.GetType(), "ErrorAdjuntarArchivo", "alert('Error Ejecutando el Proceso: " + HttpUtility.JavaScriptStringEncode(ex.Message) + "');", true);
            }

        }
        protected void detailGrid_DataSelect(object sender, EventArgs e)
        {
            // The master row's key is saved when a detail grid loads its data.
            Session["Id_Migracion_ML"] = (sender as ASPxGridView).GetMasterRowKeyValue();
        }
        protected void Butt_Continuar_Migracion_Click(object sender, EventArgs e)
        {
            Session["Migracion"] = "Continua";
            Butt_Continuar_Migracion.Enabled = false;
        }
        protected void SqlDataSource1_Selecting(object sender, SqlDataSourceSelectingEventArgs e)
        {

        }
        protected void SqlDataSource2_Selecting(object sender, SqlDataSourceSelectingEventArgs e)
        {

        }
    }
}
