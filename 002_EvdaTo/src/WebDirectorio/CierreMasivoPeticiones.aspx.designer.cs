namespace EvdaTo.WebDirectorio
{
    public partial class CierreMasivoPeticiones
    {
        protected global::DevExpress.Web.ASPxRoundPanel.ASPxRoundPanel ASPxRoundPanel1;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.FileUpload fupArchivoCargar;
        protected global::System.Web.UI.WebControls.Button BtnAdjuntarArchivo;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::Cooperator.Framework.Web.Controls.MsgBox MsgBox2;
        protected global::System.Web.UI.WebControls.HiddenField HiddenField1;
    }
}
