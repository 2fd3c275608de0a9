namespace MigracionML
{
    public partial class Migraciones_Realizadas
    {
        protected global::System.Web.UI.WebControls.Label label_Error;
        protected global::DevExpress.Web.ASPxGridView.ASPxGridView grid_Migraciones_enproceso;
        protected global::System.Web.UI.WebControls.Button Butt_Nueva_Migracion;
        protected global::System.Web.UI.WebControls.Button Butt_Continuar_Migracion;
    }
}
