namespace EvdaTo
{
    public partial class CargueActuaciones
    {
        protected AjaxControlToolkit.ComboBox CBoxactuaciones;
        protected global::System.Web.UI.WebControls.ImageButton IbtAgregarActuacion;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected Cooperator.Framework.Web.Controls.MsgBox MsgBox1;
    }
}
