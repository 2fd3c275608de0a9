// Stand-in for the DevExpress ASP.NET controls (DevExpress.Web, not served): only the types and members
// that the site's pages, designer files and markup use, built on System.Web's own controls.
// The grid is a GridView: it shows and pages its rows, edits and deletes through its data source.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.Data;

namespace DevExpress.Web.ASPxGridView
{
    public class ASPxGridViewPagerSettings
    {
        private readonly ASPxGridView _grid;
        internal ASPxGridViewPagerSettings(ASPxGridView grid) { _grid = grid; }

        [NotifyParentProperty(true)]
        public int PageSize
        {
            get { return _grid.PageSize; }
            // Setting a page size here also turns paging on. DevExpress's ASPxGridView pages by
            // default with 10 rows a page, but this stub's grid shows all rows on one page until
            // PageSize is set.
            set { _grid.PageSize = value; _grid.AllowPaging = true; }
        }
    }

    public class ASPxGridViewDetailSettings
    {
        /// <summary>Shows each row's detail (the DetailRow template) under it.</summary>
        [NotifyParentProperty(true)]
        public bool ShowDetailRow { get; set; }
    }

    public class ASPxGridViewDetailRows
    {
        private readonly ASPxGridView _grid;
        internal ASPxGridViewDetailRows(ASPxGridView grid) { _grid = grid; }

        /// <summary>Rows whose detail is shown: every row, when the grid shows details.</summary>
        public int VisibleCount
        {
            // Here every row counts once ShowDetailRow is on, because OnRowDataBound renders each
            // row's detail at once. In DevExpress's grid, detail rows start collapsed and
            // VisibleCount counts only the expanded ones.
            get { return _grid.SettingsDetail.ShowDetailRow ? _grid.VisibleRowCount : 0; }
        }
    }

    public class ASPxGridViewCustomCallbackEventArgs : EventArgs
    {
        public ASPxGridViewCustomCallbackEventArgs(string parameters) { Parameters = parameters; }
        public string Parameters { get; private set; }
    }

    public delegate void ASPxGridViewCustomCallbackEventHandler(object sender, ASPxGridViewCustomCallbackEventArgs e);

    [ParseChildren(true)]
    public class ASPxGridView : GridView
    {
        private readonly ASPxGridViewPagerSettings _pager;
        private readonly ASPxGridViewDetailRows _detailRows;
        private readonly ASPxGridViewDetailSettings _detail = new ASPxGridViewDetailSettings();

        public ASPxGridView()
        {
            _pager = new ASPxGridViewPagerSettings(this);
            _detailRows = new ASPxGridViewDetailRows(this);
            AutoGenerateColumns = false;
        }

        public event ASPxGridViewCustomCallbackEventHandler CustomCallback;
        public new event ASPxDataUpdatingEventHandler RowUpdating;
        public new event ASPxDataDeletingEventHandler RowDeleting;
        public event ASPxDataInsertingEventHandler RowInserting;

        public string KeyFieldName
        {
            get { return DataKeyNames.Length > 0 ? DataKeyNames[0] : ""; }
            set { DataKeyNames = new[] { value }; }
        }

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ASPxGridViewPagerSettings SettingsPager
        {
            get { return _pager; }
        }

        public ASPxGridViewDetailRows DetailRows
        {
            get { return _detailRows; }
        }

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ASPxGridViewDetailSettings SettingsDetail
        {
            get { return _detail; }
        }

        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridViewDetailRowTemplateContainer))]
        public ITemplate DetailRow { get; set; }

        /// <summary>Rows that the grid's data holds, on every page.</summary>
        public int VisibleRowCount
        {
            get { return ViewState["VisibleRowCount"] == null ? 0 : (int)ViewState["VisibleRowCount"]; }
            private set { ViewState["VisibleRowCount"] = value; }
        }

        /// <summary>The key of the master row, for a grid shown in a master row's detail.</summary>
        public object GetMasterRowKeyValue()
        {
            GridViewDetailRowTemplateContainer container = NamingContainer as GridViewDetailRowTemplateContainer;
            return container == null ? null : container.KeyValue;
        }

        protected override void PerformDataBinding(IEnumerable data)
        {
            int count = 0;
            if (data != null)
            {
                ICollection collection = data as ICollection;
                if (collection != null) count = collection.Count;
                else foreach (object item in data) count++;
            }
            VisibleRowCount = count;
            base.PerformDataBinding(data);
        }

        protected override void OnRowDataBound(GridViewRowEventArgs e)
        {
            base.OnRowDataBound(e);
            if (e.Row.RowType != DataControlRowType.DataRow || !SettingsDetail.ShowDetailRow || DetailRow == null) return;
            GridViewDetailRowTemplateContainer container = new GridViewDetailRowTemplateContainer(
                e.Row.DataItem, DataKeys.Count > e.Row.RowIndex && DataKeyNames.Length > 0 ? DataKeys[e.Row.RowIndex].Value : null);
            DetailRow.InstantiateIn(container);
            TableCell cell = e.Row.Cells[e.Row.Cells.Count - 1];
            cell.Controls.Add(container);
            container.DataBind();
        }

        protected override void OnRowUpdating(GridViewUpdateEventArgs e)
        {
            base.OnRowUpdating(e);
            if (RowUpdating == null) return;
            ASPxDataUpdatingEventArgs args = new ASPxDataUpdatingEventArgs(e.Keys, e.OldValues, e.NewValues);
            RowUpdating(this, args);
            e.Cancel = args.Cancel;
        }

        protected override void OnRowDeleting(GridViewDeleteEventArgs e)
        {
            base.OnRowDeleting(e);
            if (RowDeleting == null) return;
            ASPxDataDeletingEventArgs args = new ASPxDataDeletingEventArgs(e.Keys, e.Values);
            RowDeleting(this, args);
            e.Cancel = args.Cancel;
        }

        /// <summary>The grid shows an empty row to fill in (the command column's New button).</summary>
        public bool IsNewRowEditing
        {
            get { return ViewState["IsNewRowEditing"] != null && (bool)ViewState["IsNewRowEditing"]; }
            set { ViewState["IsNewRowEditing"] = value; ShowFooter = value; }
        }

        /// <summary>The new row: a text box per data column, and Insert / Cancel in the command column.</summary>
        protected override void OnRowCreated(GridViewRowEventArgs e)
        {
            base.OnRowCreated(e);
            if (e.Row.RowType == DataControlRowType.Header)
                for (int i = 0; i < Columns.Count; i++)
                    if (Columns[i] is GridViewCommandColumn && ((GridViewCommandColumn)Columns[i]).ShowNewButton)
                        e.Row.Cells[i].Controls.Add(new LinkButton { Text = "Nuevo", CommandName = "NewRow", CausesValidation = false });
            if (e.Row.RowType != DataControlRowType.Footer || !IsNewRowEditing) return;
            for (int i = 0; i < Columns.Count; i++)
            {
                GridViewDataTextColumn column = Columns[i] as GridViewDataTextColumn;
                if (column != null && !column.ReadOnly && column.Visible)
                    e.Row.Cells[i].Controls.Add(new TextBox { ID = "Nuevo_" + column.FieldName });
                else if (Columns[i] is GridViewCommandColumn)
                {
                    e.Row.Cells[i].Controls.Add(new LinkButton { Text = "Insertar", CommandName = "InsertRow", CausesValidation = false });
                    e.Row.Cells[i].Controls.Add(new LiteralControl(" "));
                    e.Row.Cells[i].Controls.Add(new LinkButton { Text = "Cancelar", CommandName = "CancelNewRow", CausesValidation = false });
                }
            }
        }

        protected override void OnRowCommand(GridViewCommandEventArgs e)
        {
            base.OnRowCommand(e);
            if (e.CommandName == "NewRow") { IsNewRowEditing = true; EditIndex = -1; RequiresDataBinding = true; }
            else if (e.CommandName == "CancelNewRow") { IsNewRowEditing = false; RequiresDataBinding = true; }
            else if (e.CommandName == "InsertRow")
            {
                OrderedDictionary values = new OrderedDictionary();
                foreach (DataControlField field in Columns)
                {
                    GridViewDataTextColumn column = field as GridViewDataTextColumn;
                    TextBox box = column == null ? null : FooterRow.FindControl("Nuevo_" + column.FieldName) as TextBox;
                    if (box != null) values[column.FieldName] = box.Text;
                }
                IsNewRowEditing = false;
                InsertRow(values);
            }
        }

        /// <summary>Inserts a row through the data source, after the RowInserting event.</summary>
        public void InsertRow(IOrderedDictionary values)
        {
            ASPxDataInsertingEventArgs args = new ASPxDataInsertingEventArgs(values);
            if (RowInserting != null) RowInserting(this, args);
            if (args.Cancel) return;
            OrderedDictionary named = new OrderedDictionary();
            foreach (DictionaryEntry entry in args.NewValues) named[(string)entry.Key] = entry.Value;
            GetData().Insert(named, (affected, ex) => { RequiresDataBinding = true; return ex == null; });
        }

        /// <summary>The header and the rows of the grid's data columns as shown, for the exporter.</summary>
        public List<string[]> ExportRows()
        {
            List<DataControlField> fields = Columns.Cast<DataControlField>().Where(f => f.Visible && (f is BoundField || f is GridViewDataColumn && ((GridViewDataColumn)f).FieldName != "")).ToList();
            List<string[]> rows = new List<string[]> { fields.Select(f => f.HeaderText != "" ? f.HeaderText : Field(f)).ToArray() };
            IEnumerable data = DataSource is IListSource ? ((IListSource)DataSource).GetList() : DataSource as IEnumerable;
            if (data == null && DataSourceID != "")
                GetData().Select(DataSourceSelectArguments.Empty, result => data = result);
            foreach (object item in data ?? new object[0])
                rows.Add(fields.Select(f => Convert.ToString(DataBinder.Eval(item, Field(f)))).ToArray());
            return rows;
        }

        private static string Field(DataControlField field)
        {
            return field is BoundField ? ((BoundField)field).DataField : ((GridViewDataColumn)field).FieldName;
        }

        /// <summary>Raised before the grid asks its data source for rows (a detail grid takes its master's key here).</summary>
        public event EventHandler BeforePerformDataSelect;

        /// <summary>Grids selecting now, on this thread.</summary>
        [ThreadStatic]
        private static int _selecting;

        protected override void PerformSelect()
        {
            if (BeforePerformDataSelect != null) BeforePerformDataSelect(this, EventArgs.Empty);
            _selecting++;
            try { base.PerformSelect(); }
            finally { _selecting--; }
        }

        /// <summary>What a select itself changes in its data source's parameters is no new data: the detail grids of all the
        /// rows share one data source and each selects with its own master row's key (rebinding on that, each would rebind
        /// the others, endlessly), and a grid's first select on a page changes its session parameters' values.</summary>
        protected override void OnDataSourceViewChanged(object sender, EventArgs e)
        {
            if (_selecting == 0) base.OnDataSourceViewChanged(sender, e);
        }

        /// <summary>The grid's client object (ClientInstanceName): PerformCallback(parameters) raises CustomCallback.</summary>
        public string ClientInstanceName { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (string.IsNullOrEmpty(ClientInstanceName)) return;
            Page.ClientScript.GetPostBackEventReference(this, "");
            // PerformCallback here posts the whole form through __doPostBack with the argument
            // "CB|" plus the parameters, so the full page runs and re-renders. In DevExpress's
            // grid, PerformCallback sends a callback that updates only the grid.
            Page.ClientScript.RegisterStartupScript(typeof(ASPxGridView), ClientID, "window['" + ClientInstanceName + "'] = { PerformCallback: function (p) { __doPostBack('"
                + UniqueID + "', 'CB|' + p); } };", true);
        }

        /// <summary>Pages by itself when bound to a DataSource: the page's PageIndexChanged rebinds it.</summary>
        protected override void OnPageIndexChanging(GridViewPageEventArgs e)
        {
        }

        /// <summary>Postbacks: "CB|parameters" raise CustomCallback, the rest are GridView's own.</summary>
        protected override void RaisePostBackEvent(string eventArgument)
        {
            if (eventArgument != null && eventArgument.StartsWith("CB|"))
            {
                if (CustomCallback != null) CustomCallback(this, new ASPxGridViewCustomCallbackEventArgs(eventArgument.Substring(3)));
                return;
            }
            base.RaisePostBackEvent(eventArgument);
        }
    }

    public class GridViewDetailRowTemplateContainer : Control, INamingContainer, IDataItemContainer
    {
        public GridViewDetailRowTemplateContainer(object dataItem, object keyValue) { DataItem = dataItem; KeyValue = keyValue; }
        public object DataItem { get; private set; }
        public object KeyValue { get; private set; }
        public int DataItemIndex { get { return 0; } }
        public int DisplayIndex { get { return 0; } }
    }

    /// <summary>A column that shows a field: FieldName and Caption.</summary>
    public class GridViewDataTextColumn : BoundField
    {
        public string FieldName { get { return DataField; } set { DataField = value; } }
        public string Caption { get { return HeaderText; } set { HeaderText = value; } }
    }

    /// <summary>A column with a template for each row (DataItemTemplate).</summary>
    public class GridViewDataColumn : TemplateField
    {
        public string FieldName { get { return SortExpression; } set { SortExpression = value; } }
        public string Caption { get { return HeaderText; } set { HeaderText = value; } }

        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridViewRow))]
        public ITemplate DataItemTemplate { get { return ItemTemplate; } set { ItemTemplate = value; } }
    }

    /// <summary>Edit and delete buttons of each row; New in the header.</summary>
    public class GridViewCommandColumn : CommandField
    {
        public bool ShowNewButton { get; set; }
    }
}

namespace DevExpress.Web.Data
{
    public class ASPxDataEventArgs : CancelEventArgs
    {
        public ASPxDataEventArgs(IOrderedDictionary keys, IOrderedDictionary oldValues, IOrderedDictionary newValues)
        {
            Keys = keys ?? new OrderedDictionary();
            OldValues = oldValues ?? new OrderedDictionary();
            NewValues = newValues ?? new OrderedDictionary();
        }
        public IOrderedDictionary Keys { get; private set; }
        public IOrderedDictionary OldValues { get; private set; }
        public IOrderedDictionary NewValues { get; private set; }
    }

    public class ASPxDataUpdatingEventArgs : ASPxDataEventArgs
    {
        public ASPxDataUpdatingEventArgs(IOrderedDictionary keys, IOrderedDictionary oldValues, IOrderedDictionary newValues) : base(keys, oldValues, newValues) { }
    }

    public class ASPxDataDeletingEventArgs : ASPxDataEventArgs
    {
        public ASPxDataDeletingEventArgs(IOrderedDictionary keys, IOrderedDictionary values) : base(keys, values, null) { }
    }

    public class ASPxDataInsertingEventArgs : ASPxDataEventArgs
    {
        public ASPxDataInsertingEventArgs(IOrderedDictionary newValues) : base(null, null, newValues) { }
    }

    public delegate void ASPxDataUpdatingEventHandler(object sender, ASPxDataUpdatingEventArgs e);
    public delegate void ASPxDataDeletingEventHandler(object sender, ASPxDataDeletingEventArgs e);
    public delegate void ASPxDataInsertingEventHandler(object sender, ASPxDataInsertingEventArgs e);
}
