namespace MigracionML.Controles
{
    public partial class Migracion_produccion1
    {
        protected global::DevExpress.Web.ASPxLoadingPanel.ASPxLoadingPanel lpMigracion_Produccion1;
        protected global::DevExpress.Web.ASPxRoundPanel.ASPxRoundPanel ASPxRoundPanel1;
        protected global::DevExpress.Web.ASPxEditors.ASPxLabel label_fec_inicio;
        protected global::DevExpress.Web.ASPxEditors.ASPxButton Butt_ejecucion_pro;
        protected global::DevExpress.Web.ASPxPanel.ASPxPanel Panel_pasos_pro;
        protected global::DevExpress.Web.ASPxPanel.PanelContent PanelContent2;
        protected global::DevExpress.Web.ASPxEditors.ASPxLabel Label_Reg_peticion;
        protected global::DevExpress.Web.ASPxEditors.ASPxLabel Label_Reg_Pge;
        protected global::DevExpress.Web.ASPxEditors.ASPxLabel Label_Reg_Actuaciones;
        protected global::DevExpress.Web.ASPxEditors.ASPxLabel Label_Actu_Pos_mig;
        protected global::DevExpress.Web.ASPxEditors.ASPxLabel Label_Truc_log;
        protected global::DevExpress.Web.ASPxEditors.ASPxLabel Label_Errores;
        protected global::DevExpress.Web.ASPxGridView.ASPxGridView Grd_Errores;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
    }
}
