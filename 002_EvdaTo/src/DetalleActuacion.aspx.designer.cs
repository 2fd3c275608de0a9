namespace EvdaTo
{
    public partial class DetalleActuacion
    {
        protected global::System.Web.UI.WebControls.ImageButton ImageButton1;
        protected global::System.Web.UI.WebControls.DetailsView dtvPeticion;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSourceAct;
        protected global::System.Web.UI.WebControls.HiddenField HiddenField1;
        protected global::Cooperator.Framework.Web.Controls.MsgBox MsgBox1;
    }
}
