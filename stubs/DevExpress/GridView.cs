// Stand-in for the DevExpress grid (DevExpress.Web.ASPxGridView) and its row-deleting arguments
// (DevExpress.Web.Data): a bound HTML table with columns, selection check boxes, filter row, paging, edit form
// and detail row templates, and the server events the pages handle. Its data, page, edit row, filter row,
// column state and detail rows travel in a hidden input (gzip+base64 JSON), its selected keys in another, so
// that callbacks and postbacks find the grid as the client last saw it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxClasses;
using DevExpress.Web.Data;

namespace DevExpress.Web.Data
{
    /// <summary>
    /// DevExpress's deleting arguments also carry a Values dictionary with the row's field values,
    /// but this stub fills only Keys. It does so only when KeyFieldName names a column of the bound
    /// data; otherwise Keys is empty.
    /// </summary>
    public class ASPxDataDeletingEventArgs : CancelEventArgs
    {
        public OrderedDictionary Keys { get; } = new OrderedDictionary();
    }

    public delegate void ASPxDataDeletingEventHandler(object sender, ASPxDataDeletingEventArgs e);
}

namespace DevExpress.Web.ASPxGridView
{
    /// <summary>
    /// DevExpress lists many row types, such as header, group, filter, detail and edit form, and
    /// raises HtmlRowCreated for each of them. This stub has Data alone and raises HtmlRowCreated
    /// only for data rows, so RowType always reads Data.
    /// </summary>
    public enum GridViewRowType { Data }

    [ParseChildren(true), PersistChildren(false)]
    public class GridViewColumn
    {
        bool visible = true;
        int visibleIndex = -1;
        public string Caption { get; set; }
        public bool Visible { get { return visible; } set { visible = value; } }
        /// <summary>Position among the shown columns; a negative value hides the column.</summary>
        public int VisibleIndex { get { return visibleIndex; } set { visibleIndex = value; visible = value >= 0; } }
    }

    public class GridViewDataColumn : GridViewColumn { public string FieldName { get; set; } }
    public class GridViewDataTextColumn : GridViewDataColumn { }

    public class GridViewCommandColumnButton
    {
        public bool Visible { get; set; }
        public string Text { get; set; }
    }

    public class GridViewCommandColumn : GridViewColumn
    {
        public bool ShowSelectCheckbox { get; set; }
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridViewCommandColumnButton EditButton { get; } = new GridViewCommandColumnButton { Text = "Edit" };
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridViewCommandColumnButton DeleteButton { get; } = new GridViewCommandColumnButton { Text = "Delete" };
    }

    public class GridViewColumnCollection : Collection<GridViewColumn>
    {
        /// <summary>The column with this field name or caption (case-insensitive).</summary>
        public GridViewColumn this[string name]
        {
            get
            {
                Func<string, bool> same = s => s != null && string.Equals(s, name, StringComparison.OrdinalIgnoreCase);
                return this.FirstOrDefault(c => same((c as GridViewDataColumn)?.FieldName)) ?? this.FirstOrDefault(c => same(c.Caption));
            }
        }
    }

    public class ASPxGridViewSettings { public bool ShowFilterRow { get; set; } }
    public class ASPxGridViewPagerSettings { public int PageSize { get; set; } = 10; }
    public class ASPxGridViewDetailSettings { public bool ShowDetailRow { get; set; } }

    public class GridViewBaseTemplateContainer : Control, INamingContainer, IDataItemContainer
    {
        internal GridViewBaseTemplateContainer(ASPxGridView grid, int visibleIndex, object dataItem) { Grid = grid; VisibleIndex = visibleIndex; DataItem = dataItem; }
        public ASPxGridView Grid { get; private set; }
        public int VisibleIndex { get; private set; }
        public object DataItem { get; private set; }
        public int DataItemIndex { get { return VisibleIndex; } }
        public int DisplayIndex { get { return VisibleIndex; } }
    }
    public class GridViewEditFormTemplateContainer : GridViewBaseTemplateContainer
    {
        internal GridViewEditFormTemplateContainer(ASPxGridView g, int i, object d) : base(g, i, d) { }
    }
    public class GridViewDetailRowTemplateContainer : GridViewBaseTemplateContainer
    {
        internal GridViewDetailRowTemplateContainer(ASPxGridView g, int i, object d) : base(g, i, d) { }
    }

    public class GridViewTemplates
    {
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridViewEditFormTemplateContainer))]
        public ITemplate EditForm { get; set; }
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridViewDetailRowTemplateContainer))]
        public ITemplate DetailRow { get; set; }
    }

    public class GridViewSelection
    {
        readonly ASPxGridView grid;
        internal GridViewSelection(ASPxGridView grid) { this.grid = grid; }
        public bool IsRowSelected(int visibleIndex) { return grid.IsSelected(visibleIndex); }
    }

    public class ASPxGridViewCustomCallbackEventArgs : EventArgs
    {
        public ASPxGridViewCustomCallbackEventArgs(string parameters) { Parameters = parameters; }
        public string Parameters { get; private set; }
    }

    public class ASPxGridViewTableRowEventArgs : EventArgs
    {
        readonly DataRow row;
        internal ASPxGridViewTableRowEventArgs(TableRow tableRow, int visibleIndex, DataRow row)
        {
            Row = tableRow; VisibleIndex = visibleIndex; this.row = row;
        }
        public TableRow Row { get; private set; }
        public GridViewRowType RowType { get { return GridViewRowType.Data; } }
        public int VisibleIndex { get; private set; }
        public object GetValue(string fieldName) { return row.Table.Columns.Contains(fieldName) ? row[fieldName] : null; }
    }

    public class ASPxGridViewEditFormEventArgs : EventArgs
    {
        internal ASPxGridViewEditFormEventArgs(Control editForm) { EditForm = editForm; }
        public Control EditForm { get; private set; }
    }

    /// <summary>
    /// DevExpress's version tells a handler the button type and the row's visible index, and this
    /// stub offers neither, only the button object. A handler can tell Edit from Delete only by
    /// comparing Button with the column's EditButton or DeleteButton, and it cannot tell which row
    /// the button is on.
    /// </summary>
    public class ASPxGridViewCommandButtonEventArgs : EventArgs
    {
        internal ASPxGridViewCommandButtonEventArgs(GridViewCommandColumnButton button) { Button = button; Visible = button.Visible; }
        public GridViewCommandColumnButton Button { get; private set; }
        public bool Visible { get; set; }
    }

    /// <summary>
    /// DevExpress's arguments carry the column, the typed value, the kind of event and the criteria
    /// to apply, and a handler may replace that criteria. Here they are empty, so a handler learns
    /// nothing of the column and can change nothing, and the stub's own contains match always
    /// applies.
    /// </summary>
    public class ASPxGridViewAutoFilterEventArgs : EventArgs { }

    public delegate void ASPxGridViewCustomCallbackEventHandler(object sender, ASPxGridViewCustomCallbackEventArgs e);
    public delegate void ASPxGridViewTableRowEventHandler(object sender, ASPxGridViewTableRowEventArgs e);
    public delegate void ASPxGridViewEditFormEventHandler(object sender, ASPxGridViewEditFormEventArgs e);
    public delegate void ASPxGridViewCommandButtonEventHandler(object sender, ASPxGridViewCommandButtonEventArgs e);
    public delegate void ASPxGridViewAutoFilterEventHandler(object sender, ASPxGridViewAutoFilterEventArgs e);

    /// <summary>What the grid keeps between requests (see the file comment).</summary>
    internal sealed class GridState
    {
        public string[] C { get; set; }      // column names
        public string[] T { get; set; }      // column types
        public string[][] R { get; set; }    // row values (invariant text, null for DBNull)
        public int E { get; set; }           // editing visible index
        public int P { get; set; }           // page index
        public bool F { get; set; }          // filter row shown
        public string X { get; set; }        // FilterExpression set by code
        public bool[] V { get; set; }        // Columns[i].Visible
        public string[] N { get; set; }      // Columns[i].Caption
        public string[] D { get; set; }      // keys of expanded detail rows
    }

    public class ASPxGridView : ASPxWebControl, INamingContainer
    {
        DataTable table;
        List<DataRow> rows;
        int pageIndex;
        string extraFilter;
        GridViewEditFormTemplateContainer editForm;
        readonly HashSet<string> selected = new HashSet<string>(), expanded = new HashSet<string>();
        readonly Dictionary<string, string> filters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public ASPxGridView() : base(HtmlTextWriterTag.Div)
        {
            Selection = new GridViewSelection(this);
            EditingRowVisibleIndex = -1;
            AutoGenerateColumns = true;
        }
        protected override string ClientType { get { return "grid"; } }
        protected override bool HasCallback { get { return true; } }

        public string KeyFieldName { get; set; }
        public bool AutoGenerateColumns { get; set; }
        public string Caption { get; set; }
        public object DataSource { get; set; }
        [PersistenceMode(PersistenceMode.InnerProperty)] public GridViewColumnCollection Columns { get; } = new GridViewColumnCollection();
        [PersistenceMode(PersistenceMode.InnerProperty)] public ASPxGridViewSettings Settings { get; } = new ASPxGridViewSettings();
        [PersistenceMode(PersistenceMode.InnerProperty)] public ASPxGridViewPagerSettings SettingsPager { get; } = new ASPxGridViewPagerSettings();
        [PersistenceMode(PersistenceMode.InnerProperty)] public ASPxGridViewDetailSettings SettingsDetail { get; } = new ASPxGridViewDetailSettings();
        [PersistenceMode(PersistenceMode.InnerProperty)] public GridViewTemplates Templates { get; } = new GridViewTemplates();
        public GridViewSelection Selection { get; private set; }
        public int EditingRowVisibleIndex { get; private set; }
        public int VisibleRowCount { get { return Rows.Count; } }

        public event ASPxGridViewCustomCallbackEventHandler CustomCallback;
        public event ASPxGridViewTableRowEventHandler HtmlRowCreated;
        public event ASPxGridViewEditFormEventHandler HtmlEditFormCreated;
        public event ASPxDataDeletingEventHandler RowDeleting;
        public event ASPxGridViewCommandButtonEventHandler CommandButtonInitialize;
        public event ASPxGridViewAutoFilterEventHandler ProcessColumnAutoFilter;

        /// <summary>Filter row conditions (text contained in the column, any case) and the code's expression.</summary>
        public string FilterExpression
        {
            get
            {
                // Each filter row value is matched anywhere in the column's text through a
                // DataView LIKE, whereas DevExpress's default auto-filter condition for text
                // columns is begins-with. The expression set by code is also handed to DataView,
                // so it must use ADO.NET DataColumn expression syntax rather than the DevExpress
                // criteria language that the real grid parses.
                var parts = filters.Where(f => f.Value != "" && table != null && table.Columns.Contains(f.Key))
                    .Select(f => "Convert([" + f.Key.Replace("\\", "\\\\").Replace("]", "\\]") + "], 'System.String') LIKE '%" +
                        Regex.Replace(f.Value, @"[\*%\[\]]", "[$0]").Replace("'", "''") + "%'").ToList();
                if (!string.IsNullOrEmpty(extraFilter)) parts.Add("(" + extraFilter + ")");
                return string.Join(" AND ", parts);
            }
            set { filters.Clear(); extraFilter = value; rows = null; }
        }

        /// <summary>The visible (filtered) rows in data order.</summary>
        List<DataRow> Rows
        {
            get
            {
                if (rows == null)
                    rows = table == null ? new List<DataRow>() : new DataView(table, FilterExpression, "", DataViewRowState.CurrentRows)
                        .Cast<DataRowView>().Select(v => v.Row).ToList();
                return rows;
            }
        }

        public override void DataBind()
        {
            OnDataBinding(EventArgs.Empty);
            table = DxClient.ToTable(DataSource);
            rows = null;
        }

        /// <summary>Rows are shown in data order and never sorted, so there is no sort to clear.</summary>
        public void ClearSort() { }

        public object GetRowValues(int visibleIndex, params string[] fieldNames)
        {
            if (visibleIndex < 0 || visibleIndex >= Rows.Count) return null;
            DataRow r = Rows[visibleIndex];
            var values = fieldNames.Select(f => r.Table.Columns.Contains(f) ? r[f] : null).ToArray();
            return values.Length == 1 ? values[0] : values;
        }

        /// <summary>Values of the master row of the detail row template this grid sits in.</summary>
        public object GetMasterRowFieldValues(params string[] fieldNames)
        {
            for (Control c = Parent; c != null; c = c.Parent)
            {
                var d = c as GridViewDetailRowTemplateContainer;
                if (d != null) return d.Grid.GetRowValues(d.VisibleIndex, fieldNames);
            }
            return null;
        }

        public Control FindEditFormTemplateControl(string id) { return editForm == null ? null : editForm.FindControl(id); }

        public void StartEdit(int visibleIndex)
        {
            CancelEdit();
            EditingRowVisibleIndex = visibleIndex;
            pageIndex = visibleIndex / SettingsPager.PageSize;
            if (Templates.EditForm == null) return;
            // The template's Eval("Field") reads the row through a row view (a DataRow has no properties by column name).
            DataRow r = visibleIndex < Rows.Count ? Rows[visibleIndex] : null;
            object item = r == null ? null : new DataView(r.Table).Cast<DataRowView>().First(v => v.Row == r);
            editForm = new GridViewEditFormTemplateContainer(this, visibleIndex, item) { ID = "DXEF" };
            Templates.EditForm.InstantiateIn(editForm);
            Controls.Add(editForm);
            editForm.DataBind();
        }

        public void CancelEdit()
        {
            EditingRowVisibleIndex = -1;
            if (editForm != null) Controls.Remove(editForm);
            editForm = null;
        }

        public void DeleteRow(int visibleIndex)
        {
            if (visibleIndex < 0 || visibleIndex >= Rows.Count) return;
            DataRow r = Rows[visibleIndex];
            var e = new ASPxDataDeletingEventArgs();
            if (!string.IsNullOrEmpty(KeyFieldName) && r.Table.Columns.Contains(KeyFieldName)) e.Keys[KeyFieldName] = r[KeyFieldName];
            if (RowDeleting != null) RowDeleting(this, e);
            if (e.Cancel) return;
            selected.Remove(KeyOf(r));
            r.Delete();
            r.Table.AcceptChanges();
            rows = null;
        }

        internal bool IsSelected(int visibleIndex)
        {
            return visibleIndex >= 0 && visibleIndex < Rows.Count && selected.Contains(KeyOf(Rows[visibleIndex]));
        }

        string KeyOf(DataRow r)
        {
            return !string.IsNullOrEmpty(KeyFieldName) && r.Table.Columns.Contains(KeyFieldName)
                ? Convert.ToString(r[KeyFieldName], CultureInfo.InvariantCulture) : r.Table.Rows.IndexOf(r).ToString();
        }

        /// <summary>The declared columns, or one text column per data column when none are declared.</summary>
        List<GridViewColumn> AllColumns()
        {
            if (Columns.Count > 0 || !AutoGenerateColumns || table == null) return Columns.ToList();
            return table.Columns.Cast<DataColumn>().Select(c => (GridViewColumn)new GridViewDataTextColumn { FieldName = c.ColumnName }).ToList();
        }

        protected override void OnInit(EventArgs e)
        {
            // State first, so that an Init handler that binds the grid wins over the posted rows.
            if (Page != null && Page.IsPostBack) LoadState(Page.Request.Form);
            base.OnInit(e);
        }

        void LoadState(NameValueCollection form)
        {
            string s = form[UniqueID + "$DXS"];
            if (string.IsNullOrEmpty(s)) return;
            GridState st;
            using (var gz = new GZipStream(new MemoryStream(Convert.FromBase64String(s)), CompressionMode.Decompress))
            using (var r = new StreamReader(gz, Encoding.UTF8))
                st = DxClient.Json.Deserialize<GridState>(r.ReadToEnd());
            if (st.C != null)
            {
                table = new DataTable();
                for (int i = 0; i < st.C.Length; i++) table.Columns.Add(st.C[i], Type.GetType(st.T[i]) ?? typeof(string));
                foreach (var values in st.R)
                    table.Rows.Add(values.Select((v, i) => v == null ? DBNull.Value : table.Columns[i].DataType == typeof(DateTime)
                        ? DateTime.Parse(v, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
                        : Convert.ChangeType(v, table.Columns[i].DataType, CultureInfo.InvariantCulture)).ToArray());
                table.AcceptChanges();
            }
            pageIndex = st.P;
            Settings.ShowFilterRow = st.F;
            extraFilter = st.X;
            if (st.V != null && st.V.Length == Columns.Count)
                for (int i = 0; i < Columns.Count; i++) { Columns[i].Visible = st.V[i]; Columns[i].Caption = st.N[i]; }
            expanded.UnionWith(st.D ?? new string[0]);
            string keys = form[UniqueID + "$DXK"];
            if (!string.IsNullOrEmpty(keys)) selected.UnionWith(DxClient.Json.Deserialize<string[]>(keys));
            var all = AllColumns();
            for (int i = 0; i < all.Count && Settings.ShowFilterRow; i++)
            {
                var dc = all[i] as GridViewDataColumn;
                string f = form[UniqueID + "$DXF" + i];
                if (f != null && dc != null && !string.IsNullOrEmpty(dc.FieldName)) filters[dc.FieldName] = f.Trim();
            }
            rows = null;
            if (st.E >= 0) StartEdit(st.E);
        }

        string SaveState()
        {
            var st = new GridState
            {
                E = EditingRowVisibleIndex, P = pageIndex, F = Settings.ShowFilterRow, X = extraFilter, D = expanded.ToArray(),
                V = Columns.Select(c => c.Visible).ToArray(), N = Columns.Select(c => c.Caption).ToArray()
            };
            if (table != null)
            {
                var cols = table.Columns.Cast<DataColumn>().ToList();
                st.C = cols.Select(c => c.ColumnName).ToArray();
                st.T = cols.Select(c => typeof(IConvertible).IsAssignableFrom(c.DataType) ? c.DataType.FullName : "System.String").ToArray();
                st.R = table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted)
                    .Select(r => r.ItemArray.Select(v => v == null || v is DBNull ? null : v is DateTime ? ((DateTime)v).ToString("o")
                        : Convert.ToString(v, CultureInfo.InvariantCulture)).ToArray()).ToArray();
            }
            var ms = new MemoryStream();
            using (var gz = new GZipStream(ms, CompressionMode.Compress))
            {
                byte[] b = Encoding.UTF8.GetBytes(DxClient.Json.Serialize(st));
                gz.Write(b, 0, b.Length);
            }
            return Convert.ToBase64String(ms.ToArray());
        }

        /// <summary>Commands from the client: C|parameter (PerformCallback), E|i (StartEditRow), X| (CancelEdit),
        /// D|i (DeleteRow), P|n (page), F| (apply the filter row), R|i (expand or collapse a detail row).</summary>
        protected override void OnClientCallback(string argument)
        {
            int bar = argument.IndexOf('|');
            string cmd = bar < 0 ? argument : argument.Substring(0, bar), p = bar < 0 ? "" : argument.Substring(bar + 1);
            int i;
            int.TryParse(p, out i);
            switch (cmd)
            {
                case "C": if (CustomCallback != null) CustomCallback(this, new ASPxGridViewCustomCallbackEventArgs(p)); break;
                case "E": StartEdit(i); break;
                case "X": CancelEdit(); break;
                case "D": DeleteRow(i); break;
                case "P": pageIndex = i; break;
                case "F":
                    pageIndex = 0;
                    foreach (var c in AllColumns().OfType<GridViewDataColumn>().Where(c => c.FieldName != null && filters.ContainsKey(c.FieldName)).ToList())
                        if (ProcessColumnAutoFilter != null) ProcessColumnAutoFilter(this, new ASPxGridViewAutoFilterEventArgs());
                    break;
                case "R":
                    if (i < 0 || i >= Rows.Count) break;
                    string key = KeyOf(Rows[i]);
                    if (!expanded.Remove(key)) expanded.Add(key);
                    break;
            }
        }

        static string Enc(string s) { return HttpUtility.HtmlEncode(s ?? ""); }

        protected override void Render(HtmlTextWriter w)
        {
            var all = AllColumns();
            var cols = all.Select((c, i) => new { c, i }).Where(x => x.c.Visible)
                .OrderBy(x => x.c.VisibleIndex >= 0 ? x.c.VisibleIndex : x.i).Select(x => x.c).ToList();
            bool detail = SettingsDetail.ShowDetailRow && Templates.DetailRow != null;
            int span = Math.Max(1, cols.Count + (detail ? 1 : 0));
            string me = "dx.get('" + ClientID + "')";

            AddAttributesToRender(w);
            w.AddAttribute("data-dxgv", "1");
            w.RenderBeginTag(HtmlTextWriterTag.Div);
            w.Write("<table cellspacing=\"0\" cellpadding=\"3\" border=\"1\" style=\"border-collapse:collapse;width:100%\">");
            if (!string.IsNullOrEmpty(Caption)) w.Write("<caption>" + Enc(Caption) + "</caption>");
            // Headers here are plain text cells with nothing to click, whereas in DevExpress
            // clicking a column header sorts the rows by that column.
            w.Write("<tr class=\"dxgvHeader\">" + (detail ? "<th></th>" : ""));
            foreach (var c in cols)
                w.Write("<th>" + Enc(c.Caption ?? (c as GridViewDataColumn)?.FieldName) + "</th>");
            w.Write("</tr>");
            if (Settings.ShowFilterRow)
            {
                w.Write("<tr class=\"dxgvFilterRow\">" + (detail ? "<td></td>" : ""));
                foreach (var c in cols)
                {
                    var dc = c as GridViewDataColumn;
                    string v = null;
                    if (dc == null || string.IsNullOrEmpty(dc.FieldName)) { w.Write("<td></td>"); continue; }
                    filters.TryGetValue(dc.FieldName, out v);
                    w.Write("<td><input type=\"text\" name=\"" + UniqueID + "$DXF" + all.IndexOf(c) + "\" value=\"" + HttpUtility.HtmlAttributeEncode(v ?? "") +
                        "\" style=\"width:95%\" onkeydown=\"if(event.keyCode==13){" + me + ".cmd('F|');return false;}\" onchange=\"" + me + ".cmd('F|')\" /></td>");
                }
                w.Write("</tr>");
            }

            int size = SettingsPager.PageSize, pages = Math.Max(1, (Rows.Count + size - 1) / size);
            pageIndex = Math.Max(0, Math.Min(pageIndex, pages - 1));
            int last = Math.Min(Rows.Count, (pageIndex + 1) * size);
            for (int vi = pageIndex * size; vi < last; vi++)
            {
                DataRow r = Rows[vi];
                string key = KeyOf(r);
                if (vi == EditingRowVisibleIndex && editForm != null)
                {
                    if (HtmlEditFormCreated != null) HtmlEditFormCreated(this, new ASPxGridViewEditFormEventArgs(editForm));
                    w.Write("<tr class=\"dxgvEditForm\" data-vi=\"" + vi + "\" data-key=\"" + HttpUtility.HtmlAttributeEncode(key) + "\"><td colspan=\"" + span + "\">");
                    editForm.RenderControl(w);
                    w.Write("</td></tr>");
                    continue;
                }
                var tr = new TableRow { CssClass = "dxgvDataRow" };
                tr.Attributes["data-vi"] = vi.ToString();
                tr.Attributes["data-key"] = key;
                if (detail)
                    tr.Cells.Add(new TableCell { Text = "<a href=\"javascript:void(0)\" onclick=\"" + me + ".cmd('R|" + vi + "')\">" + (expanded.Contains(key) ? "&#8722;" : "+") + "</a>" });
                foreach (var c in cols)
                {
                    var cell = new TableCell();
                    var cc = c as GridViewCommandColumn;
                    if (cc != null)
                    {
                        if (cc.ShowSelectCheckbox)
                            cell.Controls.Add(new LiteralControl("<input type=\"checkbox\" onclick=\"dx.sel(this,'" + ClientID + "')\"" + (selected.Contains(key) ? " checked=\"checked\"" : "") + " />"));
                        AddButton(cell, cc.EditButton, me + ".StartEditRow(" + vi + ")");
                        AddButton(cell, cc.DeleteButton, me + ".DeleteRow(" + vi + ")");
                    }
                    else
                    {
                        var dc = c as GridViewDataColumn;
                        string s = dc != null && dc.FieldName != null && r.Table.Columns.Contains(dc.FieldName) ? Convert.ToString(r[dc.FieldName]) : "";
                        cell.Text = s == "" ? "&nbsp;" : Enc(s);
                    }
                    tr.Cells.Add(cell);
                }
                if (HtmlRowCreated != null) HtmlRowCreated(this, new ASPxGridViewTableRowEventArgs(tr, vi, r));
                tr.RenderControl(w);
                if (detail && expanded.Contains(key))
                {
                    var dr = new GridViewDetailRowTemplateContainer(this, vi, r) { ID = "DXDR" + vi };
                    Templates.DetailRow.InstantiateIn(dr);
                    Controls.Add(dr);
                    w.Write("<tr class=\"dxgvDetailRow\"><td colspan=\"" + span + "\">");
                    dr.RenderControl(w);
                    w.Write("</td></tr>");
                }
            }
            if (Rows.Count == 0) w.Write("<tr><td colspan=\"" + span + "\">No data to display</td></tr>");
            w.Write("</table>");
            if (pages > 1)
            {
                w.Write("<div class=\"dxgvPager\" style=\"padding:3px\">");
                if (pageIndex > 0) w.Write("<a href=\"javascript:void(0)\" onclick=\"" + me + ".cmd('P|" + (pageIndex - 1) + "')\">&lt; Prev</a> ");
                w.Write("Page " + (pageIndex + 1) + " of " + pages + " (" + Rows.Count + " items)");
                if (pageIndex < pages - 1) w.Write(" <a href=\"javascript:void(0)\" onclick=\"" + me + ".cmd('P|" + (pageIndex + 1) + "')\">Next &gt;</a>");
                w.Write("</div>");
            }
            w.Write("<input type=\"hidden\" name=\"" + UniqueID + "$DXS\" value=\"" + SaveState() + "\" />");
            w.Write("<input type=\"hidden\" name=\"" + UniqueID + "$DXK\" id=\"" + ClientID + "_K\" value=\"" + HttpUtility.HtmlAttributeEncode(DxClient.Json.Serialize(selected.ToArray())) + "\" />");
            WriteInit(w, null);
            w.RenderEndTag();
        }

        void AddButton(TableCell cell, GridViewCommandColumnButton button, string script)
        {
            if (!button.Visible) return;
            var e = new ASPxGridViewCommandButtonEventArgs(button);
            if (CommandButtonInitialize != null) CommandButtonInitialize(this, e);
            if (e.Visible) cell.Controls.Add(new LiteralControl(" <a href=\"javascript:void(0)\" onclick=\"" + script + "\">" + Enc(button.Text) + "</a>"));
        }
    }
}
