namespace EvdaTo.WebDirectorio
{
    public partial class Ben_SIMvsLB
    {
        protected global::DevExpress.Web.ASPxRoundPanel.ASPxRoundPanel ASPxRpComparar;
        protected global::System.Web.UI.WebControls.HiddenField HiddenField1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource2;
        protected global::Cooperator.Framework.Web.Controls.MsgBox MsgBox1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel2;
        protected global::DevExpress.Web.ASPxEditors.ASPxComboBox ASPxCBoxRegional;
        protected global::System.Web.UI.UpdatePanel UpdatePanel3;
        protected global::DevExpress.Web.ASPxEditors.ASPxComboBox ASPxCBoxSucursal;
        protected global::DevExpress.Web.ASPxEditors.ASPxButton btnPdfExport;
        protected global::DevExpress.Web.ASPxEditors.ASPxButton btnXlsExport;
        protected global::DevExpress.Web.ASPxEditors.ASPxButton btnXlsxExport;
        protected global::DevExpress.Web.ASPxEditors.ASPxButton btnRtfExport;
        protected global::DevExpress.Web.ASPxEditors.ASPxButton btnCsvExport;
        protected global::DevExpress.Web.ASPxGridView.Export.ASPxGridViewExporter gridExport;
        protected global::DevExpress.Web.ASPxGridView.ASPxGridView ASPxGrvUnidades;
        protected global::DevExpress.Web.ASPxPopupControl.ASPxPopupControl ASPxPopupControl4;
        protected global::DevExpress.Web.ASPxPopupControl.PopupControlContentControl PopupControlContentControl1;
        protected global::DevExpress.Web.ASPxPopupControl.ASPxPopupControl ASPxPopupControl5;
        protected global::DevExpress.Web.ASPxPopupControl.PopupControlContentControl PopupControlContentControl2;
        protected global::DevExpress.Web.ASPxRoundPanel.ASPxRoundPanel ASPxRoundPanel1;
        protected global::DevExpress.Web.ASPxGridView.ASPxGridView ASPxGrVben;
        protected global::DevExpress.Web.ASPxPopupControl.ASPxPopupControl ASPxPopupControlBenEdit;
        protected global::DevExpress.Web.ASPxRoundPanel.ASPxRoundPanel ASPxRoundPanel2;
        protected global::DevExpress.Web.ASPxGridView.ASPxGridView ASPxGridView2;
        protected global::DevExpress.Web.ASPxRoundPanel.ASPxRoundPanel ASPxRoundPanel3;
        protected global::DevExpress.Web.ASPxGridView.ASPxGridView ASPxGridView1;
        protected global::DevExpress.Web.ASPxPopupControl.ASPxPopupControl ASPxPopupControlSelectBenSIM;
        protected global::DevExpress.Web.ASPxEditors.ASPxComboBox ASPxComboBox1;
        protected global::DevExpress.Web.ASPxEditors.ASPxButton ASPxButtonConfirmar;
        protected global::DevExpress.Web.ASPxPopupControl.ASPxPopupControl ASPxPopupControlSelectBenSIM1;
        protected global::DevExpress.Web.ASPxEditors.ASPxComboBox ASPxComboBox2;
        protected global::DevExpress.Web.ASPxEditors.ASPxButton ASPxButtonConfirmar1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSourceBenSIM;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource3;
        protected global::System.Web.UI.WebControls.HiddenField HiddenField3;
        protected global::System.Web.UI.WebControls.HiddenField HFidPersona;
    }
}
