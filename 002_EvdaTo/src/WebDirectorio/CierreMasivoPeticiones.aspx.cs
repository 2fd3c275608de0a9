/*
 * Closes peticiones in bulk from an uploaded .xls file. BtnAdjuntarArchivo_Click saves the upload
 * under a unique name and reads its rows through CALMEVIAPeticionDAO. CierrePetMasivo closes each
 * row whose peticion is found, and the file is deleted after reading. The session user loaded in
 * Page_Load supplies the closing user name. A summary reports how many rows were closed and which
 * were not. Choosing OK in the message box reloads the page.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Data;
using System.IO;
using Cooperator.Framework.Web.Controls;
using JalmeRen;

namespace EvdaTo.WebDirectorio
{
    public partial class CierreMasivoPeticiones : System.Web.UI.Page
    {

        /// <summary>
        /// Null when the session has no user. CierrePetMasivo reads its NombreUsuario for each
        /// closed row.
        /// </summary>
        private CALMEVIAUsuario Usuario;

        /// <summary>
        /// Metodo que se ejecuta al cargar la pagina.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["Usuario"] != null)
            {
                Usuario  = (CALMEVIAUsuario)Session["Usuario"];
                HiddenField1.Value = Usuario.NombreUsuario;
            }
        }

        /// <summary>
        /// Metodoq la cual carga la informacion del Excel subido por la interfaz.
        /// </summary>
        protected void BtnAdjuntarArchivo_Click(object sender, EventArgs e)
        {
                
            // All uploads are saved under this fixed folder.
            string filePath = "C:\\temp\\";
                
            if (fupArchivoCargar.HasFile)
            {
                try
                {
                    // A 32-hex-digit GUID prefix keeps two uploads with the same file name from
                    // overwriting each other.
                    filePath += Guid.NewGuid().ToString("N") + "_" + fupArchivoCargar.FileName;
                    string fileExtension = Path.GetExtension(fupArchivoCargar.FileName);
                    // Exact, case-sensitive match, so ".XLS" and ".xlsx" are rejected.
                    if (fileExtension==".xls")
                    {
                        fupArchivoCargar.PostedFile.SaveAs(filePath);
                        try
                        {
                            DataTable PetCerrar=CALMEVIAPeticionDAO.BuscarPetCierreMasivo(filePath);
                            // A null table and an empty one produce the same message.
                            if (PetCerrar!=null)
                            {
                                if (PetCerrar.Rows.Count>0)
                                {   
                                    CierrePetMasivo(PetCerrar);
                                }
                                else
                                {
                                    throw new Exception("El archivo seleccionado no tiene Registros o existen errores en su formato que impiden su consulta");
                                }
                            }
                            else
                            {
                                throw new Exception("El archivo seleccionado no tiene Registros o existen errores en su formato que impiden su consulta");
                            }
                        }
                        catch (Exception ex)
                        {
                             // The inner catch lets the File.Delete below run even when reading or
                             // closing fails. A failure in SaveAs instead goes to the outer catch
                             // and skips the delete.
                             MsgBox2.ShowAlert("Error Consultando archivo Seleccionado: " + CALMEVIAUtilidades.DarFormatoMensajeError(ex.Message), "AlerrActProfRegPet", AlertOption.None, AlertType.None);
                        }
                        File.Delete(filePath);
                    }
                    else
	                {
                        // Sent to the outer catch, which shows it as a load error.
                        throw new Exception("El archivo seleccionado no es de tipo Excel xls por favor seleccione otro archivo e intente nuevamente");
	                }
                }
                catch (Exception ex)
                {
                    MsgBox2.ShowAlert("Error cargando archivo Seleccionado: " + CALMEVIAUtilidades.DarFormatoMensajeError(ex.Message), "AlerrActProfRegPet", AlertOption.None, AlertType.None);
                }
            }
            else
            {
                // No file selected: a client alert is shown and nothing is read.
                ScriptManager.RegisterClientScriptBlock(this.Page, this.Page.GetType(), "ErrorAdjuntarArchivo", "alert('No se ha seleccionado ningún archivo.');", true);
            }
        }


        /// <summary>
        /// Cierre masivo de las peticiones.
        /// </summary>
        /// <param name="PetCerrar"></param>
        protected void CierrePetMasivo(DataTable PetCerrar)
        {
            int contcerrar = 0;
            string petnocerradas = "";

            foreach (DataRow item in PetCerrar.Rows)
            {

                // Each row is matched by NroPeticion. A null result leaves that peticion open and
                // adds its number to the report.
                DataTable PetProfReg = CALMEVIAPeticionDAO.BuscarPetProfReg(item["NroPeticion"].ToString());
                if (PetProfReg != null)
                {
                    // Finds the closing professional by the document number in the row.
                    DataTable IDProfesional = CALMEVIAPeticionDAO.BuscarIdProfesional(item["NumeroDoCProCierraPeticion"].ToString());

                    // The ticket, description and session user name go with each closing.
                    CALMEVIAPeticionDAO.CerrarPeticion(PetProfReg, IDProfesional, item["Ticket"].ToString(), item["DescripcionActuacion"].ToString(), Usuario.NombreUsuario);
                    contcerrar++;
                }
                else
	            {
                    // Rows 10 and 12 not found give " ,10 ,12".
                    petnocerradas += " ," + item["NroPeticion"].ToString();
	            }
            }

            // The two messages differ only in listing the numbers that were not closed.
            if (contcerrar == PetCerrar.Rows.Count)
            {
                MsgBox2.ShowAlert("Peticiones Cerradas  con exito " + contcerrar + " de " + PetCerrar.Rows.Count + "  peticiciones del archivo ", "AlerrActProfRegPet", AlertOption.None, AlertType.None);
            }
            else
            {
                MsgBox2.ShowAlert("Peticiones Cerradas  con exito " + contcerrar + " de " + PetCerrar.Rows.Count + "  peticiciones del archivo. Peticiones no Cerradas: " + petnocerradas.ToString(), "AlerrActProfRegPet", AlertOption.None, AlertType.None);
            }
        }

        protected void MsgBox2_OkChosen(object sender, MsgBoxEventArgs e)
        {
            // Reloads the page so the next upload starts from an empty form.
            Response.Redirect("~/WebDirectorio/CierreMasivoPeticiones.aspx");
        }

    }
}
