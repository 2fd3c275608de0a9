/*
 * Shows the premigration step of a migration and lets the user run it once.
 * Session["paso_ejecutado"] holds the last completed step number as text, and Page_Load reads it
 * on every request. The button calls two web service operations in sequence. The second runs only
 * after the first returns "Success", and each outcome is recorded as step "3" with state "OK" or
 * "Fallo". Only a full success sets the session step to "3", which makes later loads disable the
 * button.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Cooperator.Framework.Web.Controls;
using DevExpress.Web.ASPxEditors;
using EvdaTo.ServicioMigracionML;
using MigracionML.Clases;
using MigracionML;

namespace MigracionML.Controles
{
    public partial class Premigracion : System.Web.UI.UserControl
    {
        System.DateTime fecha_actual;
        /// <summary>
        /// Filled by reference from ML_Negocio with the stored date of step 3.
        /// </summary>
        string fecha_ejecucion_paso;


        protected void Page_Load(object sender, EventArgs e)
        {
            // Shown as the start time until a stored step-3 date replaces it.
            fecha_actual = DateTime.Now;
            label_fec_inicio.Text = Convert.ToString(fecha_actual);

            // int.Parse throws if the session value is missing or not a number. At step 3 or later
            // the run is already done: the button is disabled, the error grid is shown and the
            // stored execution date replaces the current time.
            if (int.Parse(Session["paso_ejecutado"].ToString()) >= 3)
            {
                Butt_ejecucion_pre.Enabled = false;

                Grd_Errores.DataBind();
                Grd_Errores.Visible = true;

                ML_Negocio.buscar_fecha_ejecu_paso(ref fecha_ejecucion_paso, "3", Session["Id_Migracion"].ToString());
                label_fec_inicio.Text = fecha_ejecucion_paso.ToString();
            }
            // At step 2 the step-results panel stays hidden until the button is pressed.
            if (int.Parse(Session["paso_ejecutado"].ToString()) == 2)///que no se han ejecutado los parametros, ni la premigracion
            {
                Panel_pasos_pre.Visible = false;
                fecha_actual = DateTime.Now;
            }
        }

        protected void Butt_ejecucion_pre_Click(object sender, EventArgs e)
        {
            Grd_Errores.Visible = true;
            fecha_actual = DateTime.Now;
            Panel_pasos_pre.Visible = true;
            string resul;
            string estado = "";

            using (ServicioMigracionML servicio = new ServicioMigracionML())
            {
                try
                {
                    // 7,200,000 milliseconds is two hours per service call.
                    servicio.Timeout = 7200000;
                    resul = servicio.EjecutarPremigracionInicialesParametros();

                    // Only the exact string "Success" counts as success.
                    if (resul == "Success")
                    {
                        Label_Inici_Parametros.Text = "OK";
                        resul = servicio.EjecutarPremigracionCasos(Session["Usuario_Auditoria"].ToString());

                        if (resul == "Success")
                        {
                            Label_Premigracion.Text = "OK";
                            estado = "OK";
                            // Records the click time, not the end time, as the step date.
                            ML_Negocio.insertar_nuevo_paso_migracion(fecha_actual.ToString(), "3",estado);

                            Butt_ejecucion_pre.Enabled = false;
                            // Next Page_Load sees 3 and keeps the button disabled.
                            Session["paso_ejecutado"] = "3";
                        }
                        else
                        {
                            Label_Premigracion.Text = servicio.ObtenerError() + "ERROR";
                            estado = "Fallo";
                            // The session step is left unchanged, so the button stays enabled for
                            // another attempt.
                            ML_Negocio.insertar_nuevo_paso_migracion(fecha_actual.ToString(), "3", estado);                        
                        }
                    }
                    else
                    {
                        Label_Inici_Parametros.Text = servicio.ObtenerError() + "ERROR";
                        estado = "Fallo";
                        ML_Negocio.insertar_nuevo_paso_migracion(fecha_actual.ToString(), "3", estado);                      
                    }

                    //ESTO ES IMPORTANTE NO BORRAR
                    Grd_Errores.DataBind();
                    if (Grd_Errores.DetailRows.VisibleCount > 0)
                    {
                        Grd_Errores.Visible = true;
                    }

                }
                catch (Exception ex)
                {
                    // The message is JavaScript-encoded so quotes or line breaks in it cannot
                    // break the alert script.
                    ScriptManager.RegisterClientScriptBlock(this.Page, this.Page.GetType(), "ErrorAdjuntarArchivo", "alert('Error Ejecutando el Proceso de Premigración: " + HttpUtility.JavaScriptStringEncode(ex.Message) + "');", true);
                }
            }
        }

        protected void SqlDataSource1_Selecting(object sender, SqlDataSourceSelectingEventArgs e)
        {

        }

    }

}
