namespace MelriZo
{
    public partial class DesligarAfectado
    {
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::System.Web.UI.WebControls.TextBox txt_CodigoCaso;
        protected global::System.Web.UI.WebControls.TextBox txt_QuienSolicita;
        protected global::System.Web.UI.WebControls.Button Button1;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.HiddenField HiddenField2;
        protected global::System.Web.UI.WebControls.HiddenField HiddenField3;
        protected global::System.Web.UI.WebControls.Panel Panel2;
        protected global::Cooperator.Framework.Web.Controls.MsgBox MsgBox1;
    }
}
