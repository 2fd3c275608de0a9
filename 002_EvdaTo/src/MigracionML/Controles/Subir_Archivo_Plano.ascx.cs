/*
 * User control for the file step of the migration: the user picks month and year, uploads an
 * Access .mdb file into a configured folder, and then runs processing through the migration web
 * service. State lives in the session. paso_ejecutado decides on every load whether the step is
 * still open (1) or already done (above 1), and Id_Migracion names the header row used by
 * ML_Negocio. A successful run calls two service operations in order, stores the audit user and
 * step 2 as OK, and sets paso_ejecutado to "2".
 */
using System;
using System.Web;
using System.Web.UI;
using System.IO;
using DevExpress.Web.ASPxUploadControl;
using DevExpress.Web.ASPxEditors;
using System.Configuration;
using EvdaTo.ServicioMigracionML;


namespace MigracionML.Controles
{
    public partial class Subir_Archivo_Plano : System.Web.UI.UserControl
    {


        /// <summary>
        /// Filled by ref from the migration header in Page_Load; btnProcesarArchivo_Click uses its
        /// own local mes instead.
        /// </summary>
        String mes = "";
        String anno = "";
        /// <summary>
        /// A DateTimeOffset, so its ToString text carries the UTC offset, and that text is what
        /// gets stored as the step date.
        /// </summary>
        DateTimeOffset fecha_actual;
        string fecha_ejecucion;
        string fecha_ejecucion_paso;
        

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included; Session["paso_ejecutado"] and
            // Session["Id_Migracion"] must already be set, since a missing key makes ToString
            // throw.
            if (int.Parse(Session["paso_ejecutado"].ToString()) > 1)
            {
                ASPxRoundPanel3.Visible = true;
                dulSubirArchivo.Enabled = false;
                //habilitar el grid
                grid.Visible = true;
                grid.DataBind();
                // Step already done: month, year and the step date come from the database, and the
                // inputs stay locked.
                MigracionML.Clases.ML_Negocio.buscar_mes_anno_ejecutado(ref mes, ref anno, Session["Id_Migracion"].ToString());

                CBoxMes.Text = mes.ToString();
                CBoxAnno.Text = anno.ToString();

                CBoxMes.Enabled = false;
                CBoxAnno.Enabled = false;

                MigracionML.Clases.ML_Negocio.buscar_fecha_ejecu_paso(ref fecha_ejecucion_paso, "2", Session["Id_Migracion"].ToString());
                ASPxLabel1.Text = fecha_ejecucion_paso.ToString();
            }

            //Aqui muestro control
            if (int.Parse(Session["paso_ejecutado"].ToString()) == 1)
            {
                ASPxRoundPanel3.Visible = true;
                // Step still open: the label shows the current server time and the results grid
                // stays hidden.
                DateTime fechaActual = DateTime.Now;
                ASPxLabel1.Text = fechaActual.ToString();
                grid.Visible = false;
            }
        }
       
        protected void detailGrid_DataSelect(object sender, EventArgs e)
        {
            Session["NumIntIML"] = (sender as DevExpress.Web.ASPxGridView.ASPxGridView).GetMasterRowKeyValue();
        }
        protected void dulSubirArchivo_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {
            CBoxMes.Enabled = false;
            CBoxAnno.Enabled = false;

            // Every valid upload is saved under one fixed name in this folder, deleting the
            // previous file first, so only the latest upload remains; an invalid upload saves
            // nothing.
            string rutaOrigenMigracion = ConfigurationManager.AppSettings["RutaArchivoOrigenMigracion"];

            string nuevoArchivo = Path.Combine(rutaOrigenMigracion, "basedatosCalmevia.mdb");

            if (e.UploadedFile.IsValid)
            {
                if (File.Exists(nuevoArchivo))
                    File.Delete(nuevoArchivo);
                e.UploadedFile.SaveAs(nuevoArchivo);
                
            }
            CBoxMes.Enabled = false;
            CBoxAnno.Enabled = false;
        }

       

        protected void btnProcesarArchivo_Click(object sender, EventArgs e)
        {
            string fecha = ASPxLabel1.Text;
            string mes = CBoxMes.SelectedItem.ToString();
            string annio = CBoxAnno.SelectedItem.ToString();
            string estado = "En proceso";


            ServicioMigracionML WSMigracion = null;
            try
            {

                Label2.Visible = true;
                Label1.Visible = true;
                Carga_archivo.Visible = true;
                Seleccion_casos.Visible = true;

                // The Timeout set next is in milliseconds: 7,200,000 ms allows two hours per
                // service call.
                WSMigracion = new ServicioMigracionML();
                //asignar el tiempo de vencimiento de la operacion
                WSMigracion.Timeout = 7200000;

                // The package step runs only if loading the file returns exactly "Success"; any
                // other text records no step and shows the service's error.
                string texto = WSMigracion.CargueArchivoConValidaciones();
              
                if (texto == "Success")
                {
                    Carga_archivo.Text = "Ok";

                    // A failure here is logged as step 2 with result "Fallo", which
                    // buscar_ultimo_paso_ejecutado ignores because it counts only OK steps.
                    texto = WSMigracion.EjecutarPaqueteCasos2011yNoMigrados();

                    if (texto == "Success")
                    {
                        texto = "OK";
                        Seleccion_casos.Text = "Ok";
                        //actualizo maestro y paso, en encabezado de tabla y en Paso ejecutado en session
                        fecha_actual = DateTimeOffset.Now.DateTime;
                        fecha_ejecucion = fecha_actual.ToString();
                        estado = "OK";
                        //obtengo el usuario de la aplicación
                        string _Usuario_Auditoria = "MenPGE_" + mes.Substring(0,3) +"_"+ annio.ToString();
                        // The audit user is "MenPGE_", the first three letters of the month, "_"
                        // and the year; month "Marzo" gives the prefix "MenPGE_Mar_".
                        Session["Usuario_Auditoria"] = _Usuario_Auditoria.ToString();
                        // The header update keys on Id_Migracion, while the step insert that
                        // follows finds the header by its 'En proceso' state.
                        MigracionML.Clases.ML_Negocio.Actualiza_Usuario_Auditoria(mes, annio, Session["Usuario_Auditoria"].ToString(), Session["Id_Migracion"].ToString());
                        MigracionML.Clases.ML_Negocio.insertar_nuevo_paso_migracion(fecha_ejecucion, "2", estado);

                        //habilitar el grid
                        grid.Visible = true;
                        grid.DataBind();

                        //deshabilitar
                        dulSubirArchivo.Enabled = false;
                        // Locks the inputs so the step cannot be rerun from this page; setting
                        // paso_ejecutado to "2" right after makes later loads take the finished
                        // branch in Page_Load.
                        btnProcesarArchivo.Enabled = false;
                        CBoxMes.Enabled = false;
                        CBoxAnno.Enabled = false;
                        //aumenta el paso a ejecutar
                        Session["paso_ejecutado"] = "2";
                    }
                    else
                    {
                        texto = "no" ;
                        Seleccion_casos.Text = "Error ejecutando Paquete Casos 2011 y No MIgrados: " + WSMigracion.ObtenerError();
                        fecha_actual = DateTimeOffset.Now.DateTime;
                        fecha_ejecucion = fecha_actual.ToString();
                        estado = "Fallo";
                        MigracionML.Clases.ML_Negocio.insertar_nuevo_paso_migracion(fecha_ejecucion, "2", estado);
                    }
                }

                else
                {
                    ScriptManager.RegisterClientScriptBlock(this.Page, this.Page.GetType(), "ErrorCargandoArchivo", "alert(' No se procesó el archivo de Medicina Legal');", true);
                    Carga_archivo.Text = "Se produjo un error al procesar el archivo: " + WSMigracion.ObtenerError();
                }
            }
            catch (Exception ex)
            {
                // The exception text is JavaScript-encoded because it is placed inside a quoted
                // alert string.
                ScriptManager.RegisterClientScriptBlock(this.Page, this.Page.GetType(), "ErrorAdjuntarArchivo", "alert('Error Ejecutando el Proceso: " + HttpUtility.JavaScriptStringEncode(ex.Message) + "');", true);
            }
            finally
            {
                // Disposes the proxy whether or not a call failed.
                if (WSMigracion != null)
                    WSMigracion.Dispose();
            }

        }
    }
}
