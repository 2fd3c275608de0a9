namespace EvdaTo
{
    public partial class Default
    {
        protected global::System.Web.UI.WebControls.Panel Panel2;

        protected global::System.Web.UI.WebControls.Image Image1;

        protected global::Cooperator.Framework.Web.Controls.MsgBox MsgBox1;
    }
}
