namespace EvdaTo
{
    public partial class Administracion
    {
        protected global::System.Web.UI.WebControls.Panel Panel11;

        protected global::AjaxControlToolkit.TabContainer TabContainer1;

        protected global::AjaxControlToolkit.TabPanel TabPanel1;

        protected global::System.Web.UI.UpdatePanel UpdatePanel2;

        protected global::AjaxControlToolkit.ComboBox CBoxUsuarios;

        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSourceUsuariospermiso;

        protected global::System.Web.UI.UpdatePanel UpdatePanel5;

        protected global::System.Web.UI.WebControls.GridView GrvPermisosmenu;

        protected global::System.Web.UI.WebControls.ImageButton IbtAplicarpermiso;

        protected global::Cooperator.Framework.Web.Controls.MsgBox MsgBox1;

        protected global::AjaxControlToolkit.TabPanel TabPanel2;

        protected global::System.Web.UI.UpdatePanel UpdatePanel4;

        protected global::System.Web.UI.WebControls.DetailsView DtviewRegMenu;

        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
    }
}
