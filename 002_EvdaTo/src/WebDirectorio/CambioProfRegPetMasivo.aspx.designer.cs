namespace EvdaTo.WebDirectorio
{
    public partial class CambioProfRegPetMasivo
    {
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.FileUpload fupArchivoCargar;
        protected global::System.Web.UI.WebControls.Button BtnAdjuntarArchivo;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected Cooperator.Framework.Web.Controls.MsgBox MsgBox1;
        protected global::System.Web.UI.WebControls.HiddenField HiddenField1;
    }
}
