namespace EvdaTo
{
    public partial class BorrarActuaciones
    {
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::System.Web.UI.WebControls.TextBox TextBox1;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected global::System.Web.UI.WebControls.TextBox txbticket;
        protected global::System.Web.UI.WebControls.ImageButton IbtBuscarActPet;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.DetailsView dtvPeticion;
        protected global::System.Web.UI.WebControls.Button Cal_estados;
        protected global::System.Web.UI.WebControls.Panel Panel2;
        protected global::System.Web.UI.WebControls.HiddenField HiddenField1;
        protected global::System.Web.UI.WebControls.HiddenField HiddenField2;
        protected Cooperator.Framework.Web.Controls.MsgBox MsgBox1;
        protected global::System.Web.UI.WebControls.GridView GrdVActuacionesPet;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSourceAct;
    }
}
