// Stand-in for the Web Parts zones of System.Web (Mono's System.Web has none): the zones that
// Programa.ascx declares, compiled into the site's assembly when not building on Windows.
// Each renders as a block with its header and the controls placed in it.
namespace System.Web.UI.WebControls.WebParts
{
    [ParseChildren(false), PersistChildren(true)]
    public abstract class ZoneStandIn : WebControl
    {
        protected ZoneStandIn() : base(HtmlTextWriterTag.Div) { }

        public string HeaderText { get; set; }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(HeaderText)) writer.Write("<div class=\"zoneHeader\">" + HttpUtility.HtmlEncode(HeaderText) + "</div>");
            base.RenderContents(writer);
        }
    }

    public class WebPartZone : ZoneStandIn { }
    public class EditorZone : ZoneStandIn { }
    public class ConnectionsZone : ZoneStandIn { }
    public class CatalogZone : ZoneStandIn { }
}
