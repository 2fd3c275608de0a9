namespace EvdaTo
{
    public partial class Principal
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::AjaxControlToolkit.ToolkitScriptManager AjaxControlToolkit;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;

        protected global::System.Web.UI.WebControls.Label LbUsuario;

        protected global::System.Web.UI.WebControls.Label LblSucursal;

        protected global::System.Web.UI.WebControls.Label TxtFecha;

        protected global::System.Web.UI.WebControls.ImageButton btnLogOut;

        protected global::System.Web.UI.WebControls.Panel Panel10;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::DevExpress.Web.ASPxMenu.ASPxMenu ASPxMenu1;

        protected global::System.Web.UI.UpdateProgress UpdateProgress1;

        protected global::AjaxControlToolkit.RoundedCornersExtender Panel10_RoundedCornersExtender;

        protected global::System.Web.UI.WebControls.Panel Panel1;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder2;
    }
}
