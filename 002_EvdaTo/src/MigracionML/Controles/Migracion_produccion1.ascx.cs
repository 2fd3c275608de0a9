/*
 * Runs the production migration as four web-service steps in fixed order, starting each one only
 * when the previous one returned exactly "Success". Each step writes OK or the service's error
 * text to its own label, and the first failure stops the chain and also shows the error as a
 * browser alert. Every path through the chain records one step row with ML_Negocio, using the
 * click time and OK or Fallo. Only full success marks the migration in Session["Id_Migracion"] as
 * Completado. Afterwards the error grid is rebound and the run button is disabled.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MigracionML.Clases;

namespace MigracionML.Controles
{
    public partial class Migracion_produccion1 : System.Web.UI.UserControl
    {
        /// <summary>
        /// Time shown on each load and stamped on the step record. It is reset at the click, so the
        /// record carries the moment the run began.
        /// </summary>
        DateTime fecha_actual;
        protected void Page_Load(object sender, EventArgs e)
        {
            fecha_actual = DateTime.Now;
            label_fec_inicio.Text = fecha_actual.ToString();
        }

        protected void Butt_ejecucion_pro_Click(object sender, EventArgs e)
        {
            Grd_Errores.Visible = true;
            fecha_actual = DateTime.Now;
            Panel_pasos_pro.Visible = true;
            using (EvdaTo.ServicioMigracionML.ServicioMigracionML servicio_migracion = new EvdaTo.ServicioMigracionML.ServicioMigracionML())
            {
     
                try
                {
                    string respuesta;
                    string respuesta_pos = "";
                    // Timeout is in milliseconds, so each of the service calls below may wait up
                    // to two hours (7,200,000 / 3,600,000) before timing out.
                    servicio_migracion.Timeout = 7200000;

                    
                    // The audit user comes from Session. If it is missing, ToString throws and the
                    // outer catch shows the alert, so no step runs.
                    respuesta = servicio_migracion.EjecutarMigracionProduccionRegPeticion(Session["Usuario_Auditoria"].ToString());
                    if (respuesta == "Success")
                    {
                        Label_Reg_peticion.Text = "OK";
                        respuesta = servicio_migracion.EjecutarMigracionProduccionRegistrarSolPGE(Session["Usuario_Auditoria"].ToString());
                        if (respuesta == "Success")
                        {
                            Label_Reg_Pge.Text = "OK";
                            respuesta = servicio_migracion.EjecutarMigracionProduccionOtrasActuaciones(Session["Usuario_Auditoria"].ToString());
                            if (respuesta == "Success")
                            {
                                Label_Reg_Actuaciones.Text = "OK";
                                respuesta = servicio_migracion.EjecutarMigracionProduccionActPostMigracion(Session["Usuario_Auditoria"].ToString());
                                if (respuesta == "Success")
                                {
                                    Label_Actu_Pos_mig.Text = "OK";
                                    respuesta_pos = "OK";
                                    // Step number 4 is passed on success and on every failure
                                    // branch, so the record shows the outcome but not which call
                                    // failed; the labels show that.
                                    ML_Negocio.insertar_nuevo_paso_migracion(fecha_actual.ToString(), "4", respuesta_pos);
                           
                                    ML_Negocio.Actualiza_Estado_Migracion("Completado", Session["Id_Migracion"].ToString());

                                    Butt_ejecucion_pro.Enabled = false;
                               
                                }
                                else
                                {
                                    Label_Actu_Pos_mig.Text = "ERROR: " + servicio_migracion.ObtenerError();
                                    respuesta_pos = "Fallo";
                                    ML_Negocio.insertar_nuevo_paso_migracion(fecha_actual.ToString(), "4", respuesta_pos);
                                    // JavaScriptStringEncode escapes the error text so that quotes
                                    // or line breaks in it cannot end the alert's single-quoted
                                    // string.
                                    ScriptManager.RegisterClientScriptBlock(Page, Page.GetType(), "ErrorMigracionProduccion", "alert('Error Procesos PostMigración: " + HttpUtility.JavaScriptStringEncode(servicio_migracion.ObtenerError()) + "');", true);
                                }
                            }
                            else
                            {
                                Label_Reg_Actuaciones.Text = "ERROR: " + servicio_migracion.ObtenerError();
                                respuesta_pos = "Fallo";
                                ML_Negocio.insertar_nuevo_paso_migracion(fecha_actual.ToString(), "4", respuesta_pos);
                                ScriptManager.RegisterClientScriptBlock(Page, Page.GetType(), "ErrorMigracionProduccion", "alert('Error Procesos Migración de Otras Actuaciones: " + HttpUtility.JavaScriptStringEncode(servicio_migracion.ObtenerError()) + "');", true);
                            }
                        }
                        else
                        {
                            Label_Reg_Pge.Text = "ERROR: " + servicio_migracion.ObtenerError();
                            respuesta_pos = "Fallo";
                            ML_Negocio.insertar_nuevo_paso_migracion(fecha_actual.ToString(), "4", respuesta_pos);
                            ScriptManager.RegisterClientScriptBlock(Page, Page.GetType(), "ErrorMigracionProduccion", "alert('Error Procesos Migración de Solicitud de PGE: " + HttpUtility.JavaScriptStringEncode(servicio_migracion.ObtenerError()) + "');", true);
                        }
                    }
                    else
                    {
                        Label_Reg_peticion.Text = "ERROR: " + servicio_migracion.ObtenerError();
                        respuesta_pos = "Fallo";
                        ML_Negocio.insertar_nuevo_paso_migracion(fecha_actual.ToString(), "4", respuesta_pos);
                        ScriptManager.RegisterClientScriptBlock(Page, Page.GetType(), "ErrorMigracionProduccion", "alert('Error Procesos Migración de Registro de Petición: " + HttpUtility.JavaScriptStringEncode(servicio_migracion.ObtenerError()) + "');", true);
                    }
                    // Runs after any outcome of the chain, so the error grid is rebound and the
                    // button disabled even after a failed step.
                    Grd_Errores.DataBind();
                    if (Grd_Errores.DetailRows.VisibleCount > 0)
                    {
                        Grd_Errores.Visible = true;
                    }

                    Panel_pasos_pro.Visible = true;
                    Butt_ejecucion_pro.Enabled = false;
                }
                catch (Exception ex)
                {
                    // Exceptions from the service calls or from ML_Negocio end up here and show
                    // only an alert; labels set before the exception keep their values.
                    ScriptManager.RegisterClientScriptBlock(Page, Page.GetType(), "ErrorAdjuntarArchivo", "alert('Error Ejecutando el Proceso de Migración a Producción: " + HttpUtility.JavaScriptStringEncode(ex.Message) + "');", true);
                }
            }
        }
    }
}
