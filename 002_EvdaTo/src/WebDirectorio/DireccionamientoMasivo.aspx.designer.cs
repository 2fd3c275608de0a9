namespace EvdaTo.WebDirectorio
{
    public partial class DireccionamientoMasivo
    {
        protected global::System.Web.UI.WebControls.HiddenField HiddenField1;
        protected global::System.Web.UI.WebControls.FileUpload fupArchivoCargar;
        protected global::Cooperator.Framework.Web.Controls.MsgBox MsgBox1;
    }
}
