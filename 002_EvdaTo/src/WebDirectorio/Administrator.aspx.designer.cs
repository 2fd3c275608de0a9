namespace EvdaTo.WebDirectorio
{
    public partial class Administrator
    {
        protected global::DevExpress.Web.ASPxTabControl.ASPxPageControl ASPxPageControl1;
        protected global::DevExpress.Web.ASPxEditors.ASPxComboBox ASPxCBoxUsuarios;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSourceUsuariospermiso;
        protected global::System.Web.UI.WebControls.HiddenField HiddenField1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel5;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource2;
        protected global::DevExpress.Web.ASPxGridView.ASPxGridView ASPxGrvPermisos;
        protected global::Cooperator.Framework.Web.Controls.MsgBox MsgBox1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel4;
        protected global::DevExpress.Web.ASPxGridView.ASPxGridView ASPxGrVRegprograma;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
    }
}
