namespace EvdaTo.WebDirectorio
{
    public partial class DetalleBen_SIM_Vs_LB
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::DevExpress.Web.ASPxRoundPanel.ASPxRoundPanel ASPxRoundPanel1;

        protected global::DevExpress.Web.ASPxGridView.ASPxGridView ASPxGrVben;

        protected global::DevExpress.Web.ASPxPopupControl.ASPxPopupControl ASPxPopupControlBenEdit;

        protected global::DevExpress.Web.ASPxPopupControl.PopupControlContentControl PopupControlContentControl2;

        protected global::DevExpress.Web.ASPxRoundPanel.ASPxRoundPanel ASPxRoundPanel2;

        protected global::DevExpress.Web.ASPxPanel.PanelContent PanelContent1;

        protected global::DevExpress.Web.ASPxGridView.ASPxGridView ASPxGridView2;

        protected global::DevExpress.Web.ASPxRoundPanel.ASPxRoundPanel ASPxRoundPanel3;

        protected global::DevExpress.Web.ASPxPanel.PanelContent PanelContent2;

        protected global::DevExpress.Web.ASPxGridView.ASPxGridView ASPxGridView1;

        protected global::DevExpress.Web.ASPxPopupControl.ASPxPopupControl ASPxPopupControlSelectBenSIM;

        protected global::DevExpress.Web.ASPxPopupControl.PopupControlContentControl PopupControlContentControl1;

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
