// Stand-in for the AJAX Control Toolkit (AjaxControlToolkit, not served): only the controls and members
// that the site's pages, designer files and markup use, built on System.Web's own controls.
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    /// <summary>The page's ScriptManager.</summary>
    public class ToolkitScriptManager : ScriptManager
    {
    }

    /// <summary>Rounds the corners of the target control (CSS border-radius).</summary>
    public class RoundedCornersExtender : Control
    {
        public string TargetControlID { get; set; }
        public int Radius { get; set; } = 5;

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            WebControl target = NamingContainer.FindControl(TargetControlID) as WebControl;
            if (target != null) target.Style["border-radius"] = Radius + "px";
        }
    }

    /// <summary>Shows the target validator's message beside its control (the validator shows it itself here).</summary>
    public class ValidatorCalloutExtender : Control
    {
        public string TargetControlID { get; set; }
    }

    /// <summary>A drop-down list with data binding, SelectedValue and post-back.</summary>
    public class ComboBox : DropDownList
    {
    }

    /// <summary>A tab of a TabContainer: its header and its ContentTemplate.</summary>
    [ParseChildren(true)]
    public class TabPanel : WebControl, INamingContainer
    {
        public TabPanel() : base(HtmlTextWriterTag.Div) { }

        public string HeaderText { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty), TemplateInstance(TemplateInstance.Single)]
        public ITemplate ContentTemplate { get; set; }

        protected override void OnInit(EventArgs e)
        {
            if (ContentTemplate != null) ContentTemplate.InstantiateIn(this);
            base.OnInit(e);
        }
    }

    /// <summary>Tabs: a link per TabPanel; the active one is shown.</summary>
    [ParseChildren(typeof(TabPanel))]
    public class TabContainer : WebControl, IPostBackEventHandler
    {
        public TabContainer() : base(HtmlTextWriterTag.Div) { }

        public int ActiveTabIndex
        {
            get { return ViewState["ActiveTabIndex"] == null ? 0 : (int)ViewState["ActiveTabIndex"]; }
            set { ViewState["ActiveTabIndex"] = value; }
        }

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            ActiveTabIndex = int.Parse(eventArgument);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write("<div class=\"ajax__tab_header\">");
            int index = 0;
            foreach (Control control in Controls)
            {
                TabPanel panel = control as TabPanel;
                if (panel == null) continue;
                string text = HttpUtility.HtmlEncode(panel.HeaderText);
                writer.Write(index == ActiveTabIndex ? " <b>[" + text + "]</b> "
                    : " <a href=\"javascript:" + Page.ClientScript.GetPostBackEventReference(this, index.ToString()) + "\">" + text + "</a> ");
                panel.Visible = index++ == ActiveTabIndex;
            }
            writer.Write("</div>");
            base.RenderContents(writer);
        }
    }
}
