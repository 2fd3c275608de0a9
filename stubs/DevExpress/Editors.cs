// Part of the DevExpress stand-in (see ASPxGridView.cs): editors, panels, popups, menu, upload, page control.
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web.ASPxEditors
{
    public class ASPxButton : Button
    {
    }

    public class ASPxLabel : Label
    {
    }

    public class EditClientSideEvents
    {
        /// <summary>function (s, e) run when the selection changes; s.GetValue() is the new value.</summary>
        [NotifyParentProperty(true)]
        public string SelectedIndexChanged { get; set; }
    }

    /// <summary>A drop-down list; Value is the selected value, TextField/ValueField name the data fields.</summary>
    public class ASPxComboBox : DropDownList
    {
        private readonly EditClientSideEvents _clientSideEvents = new EditClientSideEvents();

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public EditClientSideEvents ClientSideEvents
        {
            get { return _clientSideEvents; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // The handler gets as s only an object whose single member is GetValue, and as e an
            // empty object; in the library, s is the full client-side combo box object and e
            // carries the event's own members, so a handler that calls anything else on them fails
            // here.
            if (!string.IsNullOrEmpty(_clientSideEvents.SelectedIndexChanged))
                Attributes["onchange"] = "(" + _clientSideEvents.SelectedIndexChanged + ")({ GetValue: function () { return document.getElementById('"
                    + ClientID + "').value; } }, {});";
            base.AddAttributesToRender(writer);
        }

        /// <summary>Nothing is chosen until the user or the code chooses (a DropDownList would choose its first item): the list
        /// then shows an empty choice, so that choosing the first item raises SelectedIndexChanged.</summary>
        public override int SelectedIndex
        {
            get
            {
                for (int i = 0; i < Items.Count; i++)
                    if (Items[i].Selected) return i;
                return -1;
            }
            set { base.SelectedIndex = value; }
        }

        /// <summary>An empty value posted while nothing is chosen (the browser shows and posts the first item) is no choice.</summary>
        protected override bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            return (SelectedIndex >= 0 || postCollection[postDataKey] != "") && base.LoadPostData(postDataKey, postCollection);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (SelectedIndex < 0 && Items.FindByValue("") == null)
            {
                Page.ClientScript.RegisterForEventValidation(UniqueID, "");
                writer.Write("<option selected=\"selected\" value=\"\"></option>");
            }
            base.RenderContents(writer);
        }

        public object Value
        {
            get { return SelectedItem == null ? null : SelectedItem.Value; }
            set { ClearSelection(); ListItem item = Items.FindByValue(Convert.ToString(value)); if (item != null) item.Selected = true; }
        }

        public override string Text
        {
            get { return SelectedItem == null ? "" : SelectedItem.Text; }
            set { base.Text = value; }
        }

        public string TextField { get { return DataTextField; } set { DataTextField = value; } }
        public string ValueField { get { return DataValueField; } set { DataValueField = value; } }
    }
}

namespace DevExpress.Web.ASPxRoundPanel
{
    /// <summary>A panel with a header.</summary>
    public class ASPxRoundPanel : Panel
    {
        public string HeaderText
        {
            get { return (string)ViewState["HeaderText"] ?? ""; }
            set { ViewState["HeaderText"] = value; }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write("<div class=\"dxrpHeader\"><b>" + HttpUtility.HtmlEncode(HeaderText) + "</b></div>");
            base.RenderContents(writer);
        }
    }
}

namespace DevExpress.Web.ASPxPanel
{
    public class ASPxPanel : Panel
    {
    }

    public class PanelContent : Panel
    {
    }
}

namespace DevExpress.Web.ASPxLoadingPanel
{
    /// <summary>The "loading" notice; shown by the page while it waits.</summary>
    public class ASPxLoadingPanel : WebControl
    {
        public string Text { get; set; }

        /// <summary>
        /// The notice is always rendered hidden and no client-side object is created for it, so
        /// page script has nothing to call to show it; the library's loading panel is shown and
        /// hidden through its client-side methods.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div id=\"" + ClientID + "\" style=\"display:none\">" + HttpUtility.HtmlEncode(Text ?? "Cargando...") + "</div>");
        }
    }
}

namespace DevExpress.Web.ASPxPopupControl
{
    public class PopupWindowCallbackArgs : EventArgs
    {
    }

    public delegate void PopupWindowCallbackEventHandler(object source, PopupWindowCallbackArgs e);

    /// <summary>A window of the page, shown when ShowOnPageLoad is set. Nothing in the site calls back to it.</summary>
    public class ASPxPopupControl : Panel
    {
        /// <summary>
        /// The event can be subscribed to but is never raised here, whereas the library raises it
        /// on a window callback from the client.
        /// </summary>
        public event PopupWindowCallbackEventHandler WindowCallback;

        public string HeaderText
        {
            get { return (string)ViewState["HeaderText"] ?? ""; }
            set { ViewState["HeaderText"] = value; }
        }

        public bool ShowOnPageLoad
        {
            get { return ViewState["ShowOnPageLoad"] != null && (bool)ViewState["ShowOnPageLoad"]; }
            set { ViewState["ShowOnPageLoad"] = value; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            Style["border"] = "1px solid #666"; Style["padding"] = "8px"; Style["margin"] = "6px 0";
            if (!ShowOnPageLoad) Style["display"] = "none";
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write("<div><b>" + HttpUtility.HtmlEncode(HeaderText) + "</b> <a href=\"#\" onclick=\"document.getElementById('"
                + ClientID + "').style.display='none';return false;\">[x]</a></div>");
            base.RenderContents(writer);
        }
    }

    public class PopupControlContentControl : Panel
    {
    }
}

namespace DevExpress.Web.ASPxMenu
{
    public class MenuItemCollection : System.Collections.Generic.List<MenuItem>
    {
    }

    public class MenuItem
    {
        private readonly MenuItemCollection _items = new MenuItemCollection();

        public MenuItem(string text, string name, string imageUrl, string navigateUrl)
        {
            Text = text; Name = name; ImageUrl = imageUrl; NavigateUrl = navigateUrl;
        }

        public string Text { get; set; }
        public string Name { get; set; }
        public string ImageUrl { get; set; }
        public string NavigateUrl { get; set; }
        public MenuItemCollection Items { get { return _items; } }
    }

    /// <summary>A horizontal menu: each item a link, its Items a list that opens under it; kept across postbacks.</summary>
    public class ASPxMenu : WebControl
    {
        public ASPxMenu() : base(HtmlTextWriterTag.Ul) { }

        private MenuItemCollection _items = new MenuItemCollection();

        public MenuItemCollection Items
        {
            get { return _items; }
        }

        private static object[] Save(MenuItemCollection items)
        {
            return items.ConvertAll(i => (object)new object[] { i.Text, i.Name, i.ImageUrl, i.NavigateUrl, Save(i.Items) }).ToArray();
        }

        private static void Load(MenuItemCollection items, object[] saved)
        {
            foreach (object[] i in saved)
            {
                MenuItem item = new MenuItem((string)i[0], (string)i[1], (string)i[2], (string)i[3]);
                Load(item.Items, (object[])i[4]);
                items.Add(item);
            }
        }

        protected override object SaveViewState()
        {
            return new Pair(base.SaveViewState(), Save(_items));
        }

        protected override void LoadViewState(object savedState)
        {
            Pair state = (Pair)savedState;
            base.LoadViewState(state.First);
            _items = new MenuItemCollection();
            Load(_items, (object[])state.Second);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            CssClass = (CssClass + " dxMenu").Trim();
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            RenderItems(writer, Items);
        }

        private void RenderItems(HtmlTextWriter writer, MenuItemCollection items)
        {
            foreach (MenuItem item in items)
            {
                writer.Write("<li>");
                string url = "#";
                if (!string.IsNullOrEmpty(item.NavigateUrl))
                {
                    int query = item.NavigateUrl.IndexOf('?');
                    url = query < 0 ? ResolveUrl(item.NavigateUrl) : ResolveUrl(item.NavigateUrl.Substring(0, query)) + item.NavigateUrl.Substring(query);
                }
                writer.Write("<a href=\"" + HttpUtility.HtmlAttributeEncode(url) + "\">");
                if (!string.IsNullOrEmpty(item.ImageUrl))
                    writer.Write("<img src=\"" + HttpUtility.HtmlAttributeEncode(ResolveUrl(item.ImageUrl)) + "\" alt=\"\" /> ");
                writer.Write(HttpUtility.HtmlEncode(item.Text) + "</a>");
                if (item.Items.Count > 0)
                {
                    writer.Write("<ul>");
                    RenderItems(writer, item.Items);
                    writer.Write("</ul>");
                }
                writer.Write("</li>");
            }
        }
    }
}

namespace DevExpress.Web.ASPxUploadControl
{
    public class UploadedFile
    {
        private readonly HttpPostedFile _file;
        internal UploadedFile(HttpPostedFile file) { _file = file; }

        /// <summary>
        /// Only checks that a file arrived and is not empty; the library's IsValid also applies the
        /// control's validation settings, such as size and extension limits.
        /// </summary>
        public bool IsValid { get { return _file != null && _file.ContentLength > 0; } }
        public void SaveAs(string fileName) { _file.SaveAs(fileName); }
    }

    public class FileUploadCompleteEventArgs : EventArgs
    {
        public FileUploadCompleteEventArgs(UploadedFile file) { UploadedFile = file; }
        public UploadedFile UploadedFile { get; private set; }
    }

    public delegate void FileUploadCompleteEventHandler(object sender, FileUploadCompleteEventArgs e);

    /// <summary>A file input; FileUploadComplete is raised when the form posts a file in it.</summary>
    public class ASPxUploadControl : FileUpload
    {
        public event FileUploadCompleteEventHandler FileUploadComplete;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The event fires during the ordinary postback's Load, and only when a file was
            // posted; it is never raised for an empty input.
            if (Page.IsPostBack && HasFile && FileUploadComplete != null)
                FileUploadComplete(this, new FileUploadCompleteEventArgs(new UploadedFile(PostedFile)));
        }
    }
}

namespace DevExpress.Web.ASPxTabControl
{
    /// <summary>A page of an ASPxPageControl.</summary>
    [ParseChildren(false), PersistChildren(true)]
    public class TabPage : Panel
    {
        public string Text { get; set; }
    }

    /// <summary>Tabs: a link per TabPage; the active page is shown.</summary>
    [ParseChildren(false), PersistChildren(true)]
    public class ASPxPageControl : WebControl, IPostBackEventHandler
    {
        public ASPxPageControl() : base(HtmlTextWriterTag.Div) { }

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
            int index = 0;
            writer.Write("<div class=\"dxtcTabs\">");
            foreach (Control control in Controls)
            {
                TabPage page = control as TabPage;
                if (page == null) continue;
                string text = HttpUtility.HtmlEncode(page.Text);
                // Each inactive tab is a link that posts the page back, and only the active page
                // is rendered; the library's page control switches tabs on the client by default,
                // with no round trip.
                writer.Write(index == ActiveTabIndex ? " <b>[" + text + "]</b> "
                    : " <a href=\"javascript:" + Page.ClientScript.GetPostBackEventReference(this, index.ToString()) + "\">" + text + "</a> ");
                page.Visible = index++ == ActiveTabIndex;
            }
            writer.Write("</div>");
            base.RenderContents(writer);
        }
    }
}
