namespace EvdaTo.CALMEVIAControles
{
    public partial class Programa
    {
        protected global::System.Web.UI.WebControls.Label LblPrograma;
        protected global::System.Web.UI.WebControls.WebParts.WebPartZone WebPartZone1;
        protected global::System.Web.UI.WebControls.WebParts.EditorZone EditorZone1;
        protected global::System.Web.UI.WebControls.WebParts.ConnectionsZone ConnectionsZone1;
        protected global::System.Web.UI.WebControls.WebParts.CatalogZone CatalogZone1;
    }
}
