namespace MigracionML.Controles
{
    public partial class Premigracion
    {
        protected global::DevExpress.Web.ASPxLoadingPanel.ASPxLoadingPanel lpMigracion_Produccion1;
        protected global::DevExpress.Web.ASPxRoundPanel.ASPxRoundPanel Panel_Migraciones_realizadas;
        protected global::DevExpress.Web.ASPxEditors.ASPxLabel label_fec_inicio;
        protected global::DevExpress.Web.ASPxEditors.ASPxButton Butt_ejecucion_pre;
        protected global::DevExpress.Web.ASPxPanel.ASPxPanel Panel_pasos_pre;
        protected global::DevExpress.Web.ASPxEditors.ASPxLabel Label_Inici_Parametros;
        protected global::DevExpress.Web.ASPxEditors.ASPxLabel Label_Premigracion;
        protected global::DevExpress.Web.ASPxGridView.ASPxGridView Grd_Errores;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
    }
}
