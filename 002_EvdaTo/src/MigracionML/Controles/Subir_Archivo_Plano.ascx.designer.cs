namespace MigracionML.Controles
{
    public partial class Subir_Archivo_Plano
    {
        protected global::DevExpress.Web.ASPxLoadingPanel.ASPxLoadingPanel lpSubir_Archivo_Plano;
        protected global::DevExpress.Web.ASPxPanel.ASPxPanel ASPxPanel1;
        protected global::DevExpress.Web.ASPxRoundPanel.ASPxRoundPanel ASPxRoundPanel1;
        protected global::DevExpress.Web.ASPxRoundPanel.ASPxRoundPanel ASPxRoundPanel3;
        protected global::DevExpress.Web.ASPxEditors.ASPxComboBox CBoxMes;
        protected global::DevExpress.Web.ASPxEditors.ASPxComboBox CBoxAnno;
        protected global::DevExpress.Web.ASPxEditors.ASPxLabel ASPxLabel1;
        protected global::DevExpress.Web.ASPxUploadControl.ASPxUploadControl dulSubirArchivo;
        protected global::DevExpress.Web.ASPxEditors.ASPxButton btnProcesarArchivo;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Label Carga_archivo;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label Seleccion_casos;
        protected global::DevExpress.Web.ASPxGridView.ASPxGridView grid;
        protected global::System.Web.UI.WebControls.SqlDataSource detailDataSource;
        protected global::System.Web.UI.WebControls.SqlDataSource masterDataSource;
    }
}
