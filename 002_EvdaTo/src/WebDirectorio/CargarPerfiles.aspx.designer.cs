namespace EvdaTo.WebDirectorio
{
    public partial class CargarperfilProfesional
    {
        protected global::AjaxControlToolkit.ComboBox CBoxPerfil;
        protected global::Cooperator.Framework.Web.Controls.MsgBox MsgBox1;
    }
}
