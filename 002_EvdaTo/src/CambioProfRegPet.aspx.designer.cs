namespace EvdaTo
{
    public partial class CambioProfRegPet
    {
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;
        protected global::AjaxControlToolkit.ValidatorCalloutExtender RequiredFieldValidator3_ValidatorCalloutExtender;
        protected global::System.Web.UI.WebControls.TextBox TxBPeticion;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator4;
        protected global::AjaxControlToolkit.ValidatorCalloutExtender RequiredFieldValidator4_ValidatorCalloutExtender;
        protected global::System.Web.UI.WebControls.TextBox txbticket;
        protected global::System.Web.UI.WebControls.ImageButton IbtBuscarPet0;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Panel Panel11;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator5;
        protected global::AjaxControlToolkit.ValidatorCalloutExtender RequiredFieldValidator5_ValidatorCalloutExtender;
        protected global::System.Web.UI.WebControls.TextBox TxbDocProf;
        protected global::System.Web.UI.WebControls.ImageButton IbtBuscarProfRegPet;
        protected global::System.Web.UI.WebControls.ImageButton IbtGuardarProRegPet;
        protected global::System.Web.UI.WebControls.ImageButton IbtCancelar;
        protected global::System.Web.UI.WebControls.TextBox TxbProfesional;
        protected global::System.Web.UI.WebControls.TextBox TxbIdProprofesional;
        protected global::System.Web.UI.WebControls.TextBox TxbSucursalPet;
        protected global::System.Web.UI.WebControls.TextBox TxbARB_CONT;
        protected global::Cooperator.Framework.Web.Controls.MsgBox MsgBox2;
        protected global::Cooperator.Framework.Web.Controls.MsgBox MsgBox1;
        protected global::System.Web.UI.WebControls.HiddenField HDFIdbencaso;
        protected global::System.Web.UI.WebControls.HiddenField HiddenField1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource3;
    }
}
