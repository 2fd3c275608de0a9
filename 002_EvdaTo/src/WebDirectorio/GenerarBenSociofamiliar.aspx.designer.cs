namespace EvdaTo.WebDirectorio
{
    public partial class GenerarBenSociofamiliar
    {
        protected global::System.Web.UI.WebControls.DropDownList LstTipoDoc;
        protected global::System.Web.UI.WebControls.TextBox TxtNumDocumento;
        protected global::System.Web.UI.WebControls.Panel PnDatosIngreso;
        protected global::System.Web.UI.WebControls.TextBox TxtIdBen;
        protected global::System.Web.UI.WebControls.TextBox TxtIdGenP;
        protected global::System.Web.UI.WebControls.TextBox TxtDocBen;
        protected global::System.Web.UI.WebControls.TextBox txtNumHistoria;
        protected global::System.Web.UI.WebControls.TextBox TxtNombreBen;
        protected global::System.Web.UI.WebControls.TextBox txtFechaNac;
        protected global::System.Web.UI.WebControls.TextBox TxtFechaBen;
        protected global::System.Web.UI.WebControls.TextBox TxtSucursalBen;
        protected global::Cooperator.Framework.Web.Controls.MsgBox MsgBox1;
    }
}
