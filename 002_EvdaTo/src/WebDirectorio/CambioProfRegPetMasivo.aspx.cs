using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using JalmeRen;
using System.Data;
using System.Data.SqlClient;
namespace EvdaTo.WebDirectorio
{
    public partial class CambioProfRegPetMasivo : System.Web.UI.Page
    {
        CALMEVIAUsuario Usuario;
        protected void Page_Load(object sender, EventArgs e)
        {
            // El usuario de auditoría es el de la sesión en cada envío, no el del campo oculto enviado.
            if (Session["Usuario"] != null)
            {
                Usuario = (CALMEVIAUsuario)Session["Usuario"];
                HiddenField1.Value = Usuario.NombreUsuario;
            }
            else if (IsPostBack)
                Response.Redirect("~/Login.aspx");
        }

        /// <summary>
        /// The upload gets a GUID prefix so two users sending files with the same name do not
        /// overwrite each other before the temp file is deleted.
        /// </summary>
        protected void BtnAdjuntarArchivo_Click(object sender, EventArgs e)
        {
           string destination = @"c:\temp\";
           if (fupArchivoCargar.HasFile)
           {
               destination = destination + Guid.NewGuid().ToString("N") + "_" + fupArchivoCargar.FileName;
               fupArchivoCargar.PostedFile.SaveAs(destination);
               DataTable PetActprofNulo = CALMEVIAPeticionDAO.BuscarPetProfRegMasivo(destination);
               ActualizaProRegPetmasivo(PetActprofNulo);
               System.IO.File.Delete(destination);
           }
            else
           {
               ScriptManager.RegisterClientScriptBlock(Page, Page.GetType(), "ErrorAdjuntarArchivo", "alert('No se ha seleccionado ningún archivo.');", true);
           }
       }
        protected void ActualizaProRegPetmasivo(DataTable PetActprofNulo)
        {
            int RowCount=0;
            foreach (DataRow petProfNulo in PetActprofNulo.Rows )
            {
                DataTable PetProfReg = CALMEVIAPeticionDAO.BuscarPetProfReg(petProfNulo["NroPetición"].ToString());
                if (PetProfReg != null)
                {
                    // Requests whose idProfesional_Reportado_en is "0" are left untouched; only
                    // the first row of the lookup is read.
                    if (PetProfReg.Rows[0]["idProfesional_Reportado_en"].ToString() != "0")
                    {
                        DataTable IdProfesional = CALMEVIAPeticionDAO.BuscarIdProfesional(petProfNulo["NumeroDoCProDireccionar"].ToString());
                        // The audit user passed here is HiddenField1, which Page_Load refreshes
                        // from the session on every request. A null professional lookup skips the
                        // row without counting it.
                        if (IdProfesional != null)
                        RowCount = RowCount + CALMEVIAPeticionDAO.ActualizaProfRegpet(long.Parse(IdProfesional.Rows[0]["idProProfesional"].ToString()), long.Parse(PetProfReg.Rows[0]["idBenCaso"].ToString()), int.Parse(IdProfesional.Rows[0]["ARB_CONT"].ToString()), petProfNulo["NroPetición"].ToString(), HiddenField1.Value.ToString(), petProfNulo["Ticket"].ToString());
                    }
                }
               
            }
            // The message shows half of the summed update count, so 8 affected rows reported by
            // the updates appear as 4.
            MsgBox1.ShowAlert("Profesional que registra y su Sucursal Actualizados con exito en " + (RowCount/2).ToString() + " peticiciones del archivo ", "AlerrActProfRegPet", Cooperator.Framework.Web.Controls.AlertOption.OkCancel, Cooperator.Framework.Web.Controls.AlertType.Warning);
        }
        protected void MsgBox1_OkChosen(object sender, Cooperator.Framework.Web.Controls.MsgBoxEventArgs e)
        {
            Response.Redirect("~/WebDirectorio/CambioProfRegPetmasivo.aspx");
        }
    }
}
