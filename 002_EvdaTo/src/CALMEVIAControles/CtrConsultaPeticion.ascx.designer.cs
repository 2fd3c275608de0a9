namespace EvdaTo.CALMEVIAControles
{
    public partial class CtrConsultaPeticion
    {
        protected global::System.Web.UI.WebControls.DropDownList LstTipoDoc;
        protected global::System.Web.UI.WebControls.TextBox TxtNumDocumento;
        protected global::System.Web.UI.WebControls.DropDownList LstTipoDoc2;
        protected global::System.Web.UI.WebControls.TextBox TxtNumDocumento2;
        protected global::System.Web.UI.WebControls.Button Button1;
        protected global::System.Web.UI.WebControls.Panel PnDatosIngreso;
        protected global::System.Web.UI.WebControls.TextBox TxtIdBen;
        protected global::System.Web.UI.WebControls.TextBox TxtIdGenP;
        protected global::System.Web.UI.WebControls.TextBox TxtDocBen;
        protected global::System.Web.UI.WebControls.TextBox txtNumHistoria;
        protected global::System.Web.UI.WebControls.TextBox TxtNombreBen;
        protected global::System.Web.UI.WebControls.TextBox txtFechaNac;
        protected global::System.Web.UI.WebControls.TextBox TxtFechaBen;
        protected global::System.Web.UI.WebControls.TextBox TxtCodigoSucursalBen;
        protected global::System.Web.UI.WebControls.TextBox TxtSucursalBen;
        protected global::System.Web.UI.WebControls.TextBox TxtRegionalBen;
        protected global::System.Web.UI.WebControls.TextBox TxtIdBen2;
        protected global::System.Web.UI.WebControls.TextBox TxtIdGenP2;
        protected global::System.Web.UI.WebControls.TextBox TxtDocBen2;
        protected global::System.Web.UI.WebControls.TextBox TxtNumHistoria2;
        protected global::System.Web.UI.WebControls.TextBox TxtNombreBen2;
        protected global::System.Web.UI.WebControls.TextBox TxtFechaNac2;
        protected global::System.Web.UI.WebControls.TextBox TxtFechaBen2;
        protected global::System.Web.UI.WebControls.TextBox TxtCodigoSucursalBen2;
        protected global::System.Web.UI.WebControls.TextBox TxtSucursalBen2;
        protected global::System.Web.UI.WebControls.TextBox TxtRegionalBen2;
        protected global::System.Web.UI.WebControls.Button Button2;
        protected global::Cooperator.Framework.Web.Controls.MsgBox MsgBox1;
    }
}
