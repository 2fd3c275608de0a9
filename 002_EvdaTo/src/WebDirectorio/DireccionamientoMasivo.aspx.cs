/*
 * Redirects peticiones in bulk from an uploaded .xls file. The upload is saved under C:\temp with
 * a unique prefix, and CALMEVIAPeticionDAO reads it into a DataTable. DireccionarPetMasivo then
 * processes each row, and the saved file is deleted afterwards. Page_Load takes the session user,
 * whose name DireccionarPetMasivo passes to every redirection. The summary alert's OK handler
 * reloads the page.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using JalmeRen;
using System.Data;
using System.IO;

namespace EvdaTo.WebDirectorio
{
    public partial class DireccionamientoMasivo : System.Web.UI.Page
    {
        /// <summary>
        /// Set in Page_Load only when Session["Usuario"] exists. Otherwise it stays null, the
        /// Usuario.NombreUsuario access in DireccionarPetMasivo throws, and the inner catch of
        /// BtnAdjuntarArchivo_Click reports the error.
        /// </summary>
        private CALMEVIAUsuario Usuario;

        protected void Page_Load(object sender, EventArgs e)
        {
                if (Session["Usuario"] != null)
                {
                    Usuario = (CALMEVIAUsuario)Session["Usuario"];
                    HiddenField1.Value = Usuario.NombreUsuario;
                }
        }

        protected void BtnAdjuntarArchivo_Click(object sender, EventArgs e)
        {
            var filename = "C:\\temp\\";
            if (fupArchivoCargar.HasFile)
            {
                try
                {
                    // The "N" format gives 32 hex digits without hyphens, so two uploads of
                    // "datos.xls" become different files such as C:\temp\<guid>_datos.xls.
                    // Path.GetFileName drops any client-side directory part.
                    filename += Guid.NewGuid().ToString("N") + "_" + Path.GetFileName(fupArchivoCargar.FileName);
                    var extension = Path.GetExtension(fupArchivoCargar.FileName);
                    
                    
                    // The comparison is ordinal, so ".XLS" and ".xlsx" fall to the else branch and
                    // are rejected.
                    if (extension == ".xls")
                    {
                        fupArchivoCargar.PostedFile.SaveAs(filename);

                        try
                        {
                            var dtPetDireccionar = CALMEVIAPeticionDAO.BuscarPetDireccionamientoMasivo(filename);
                            // A null table and an empty table both produce the same error message.
                            if (dtPetDireccionar != null)
                            {
                                if (dtPetDireccionar.Rows.Count > 0)
                                {
                                    DireccionarPetMasivo(dtPetDireccionar);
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
                            // This inner catch lets execution continue to File.Delete, so read or
                            // redirection errors do not leave the saved copy behind.
                            MsgBox1.ShowAlert("Error Consultando archivo Seleccionado: " + CALMEVIAUtilidades.DarFormatoMensajeError(ex.Message), "AlerrActProfRegPet", Cooperator.Framework.Web.Controls.AlertOption.OkCancel, Cooperator.Framework.Web.Controls.AlertType.Success);
                        }
                        // This is reached after success or the inner catch. If SaveAs throws,
                        // control jumps to the outer catch and never gets here.
                        File.Delete(filename);
                        
                    }
                    else
                    {
                        throw new Exception("El archivo seleccionado no es de tipo Excel xls por favor seleccione otro archivo e intente nuevamente");
                    }
                    
                }
                catch (Exception ex)
                {
                    MsgBox1.ShowAlert("Error cargando archivo Seleccionado: " + CALMEVIAUtilidades.DarFormatoMensajeError(ex.Message), "AlerrActProfRegPet",Cooperator.Framework.Web.Controls.AlertOption.OkCancel, Cooperator.Framework.Web.Controls.AlertType.Success);
                }
            }
            else
            {
                // The message is sent as a client-side alert because there is no file to report
                // through MsgBox1.
                ScriptManager.RegisterClientScriptBlock(this.Page, this.Page.GetType(), "ErrorAdjuntarArchivo", "alert('No se ha seleccionado ningún archivo.');", true);
            }
        }

        protected void DireccionarPetMasivo(DataTable PetDireccionar)
        {
            // numregistrosexito counts the rows whose petición lookup returned a table. The
            // outcome of DireccionarPeticion itself is not checked here.
            int numregistrosexito = 0;
            string nopeticionesnodireccionadas = "";
            foreach (DataRow row in PetDireccionar.Rows)
            {
                // The row's NroPetición locates the petición. A null result marks the row as not
                // redirected.
                DataTable dtSelPetDere = CALMEVIAPeticionDAO.BuscarPetProfReg(row["NroPetición"].ToString());
                if (dtSelPetDere != null)
                {
                    DataTable dtSelProfesional = CALMEVIAPeticionDAO.BuscarIdProfesional(row["NumeroDoCProDireccionar"].ToString());
                    // The document number in NumeroDoCProDireccionar is resolved to a professional
                    // first. Then the petición, that professional, the row's Ticket and the
                    // session user name are passed to DireccionarPeticion.
                    CALMEVIAPeticionDAO.DireccionarPeticion(dtSelPetDere, dtSelProfesional, row["Ticket"].ToString(),Usuario.NombreUsuario);

                    numregistrosexito++;
                }
                else
                {
                    // Each missing number is appended with a leading " ,". For example, missing
                    // 101 and 102 give " ,101 ,102".
                    nopeticionesnodireccionadas = nopeticionesnodireccionadas + " ," + row["NroPetición"].ToString();
                }
            }
            // The caller only passes non-empty tables, so equality here means every row found its
            // petición. Otherwise the message also lists the missing numbers.
            if (numregistrosexito == PetDireccionar.Rows.Count)
            {
                MsgBox1.ShowAlert("Peticiones Direccionadas  con exito con exito " + numregistrosexito + " de " + PetDireccionar.Rows.Count.ToString() + "  peticiciones del archivo ", "AlerrActProfRegPet", Cooperator.Framework.Web.Controls.AlertOption.OkCancel, Cooperator.Framework.Web.Controls.AlertType.Success);
            }
            else
            {
                MsgBox1.ShowAlert("Peticiones Direccionadas  con exito con exito " + numregistrosexito + " de " + PetDireccionar.Rows.Count.ToString() + "  peticiciones del archivo. Peticiones no Direccionadas: " + nopeticionesnodireccionadas.ToString(), "AlerrActProfRegPet", Cooperator.Framework.Web.Controls.AlertOption.OkCancel, Cooperator.Framework.Web.Controls.AlertType.Success);
            
            }
        }

        protected void MsgBox1_OkChosen(object sender, Cooperator.Framework.Web.Controls.MsgBoxEventArgs e)
        {
            // Reloading by redirect starts the page fresh after the user accepts the alert.
            Response.Redirect("~/WebDirectorio/DireccionamientoMasivo.aspx");
        }
    }
}
