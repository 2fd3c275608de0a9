namespace EvdaTo
{
    public partial class main
    {
        protected global::Cooperator.Framework.Web.Controls.MsgBox MsgBox1;
        protected global::EvdaTo.CALMEVIAControles.CtrConsultaPeticion CtrConsultaPeticion1;
    }
}
