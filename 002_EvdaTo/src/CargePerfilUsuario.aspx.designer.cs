namespace EvdaTo
{
    public partial class CarguePerfilUsuario
    {
        protected global::AjaxControlToolkit.ComboBox CBoxPerfil;
        protected global::System.Web.UI.WebControls.ImageButton IbtAgregarperfil;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::Cooperator.Framework.Web.Controls.MsgBox MsgBox1;
    }
}
