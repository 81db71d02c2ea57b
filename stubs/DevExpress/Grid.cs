// Stands in for the DevExpress WinForms control suite: XtraGrid (GridControl, GridColumn, and the column view's data model:
// row handles over the view's sorted / filtered rows, focus, selection, cell values and their events), written from the callers in src/.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraGrid
{
    /// <summary>
    /// Imitates XtraGrid. A GridControl hosts a WinForms DataGridView and passes that grid's events
    /// to its main view when the view is a GridView. A ColumnView keeps its own DataView over the
    /// data source, filtered and sorted from its columns, and a row handle is a position in that
    /// DataView. Column edits, filter changes and resets of the source view all end in Rebuild,
    /// which BeginUpdate holds back until the last EndUpdate. Focus and selection are kept as
    /// DataRows, so they follow their rows through a rebuild.
    /// </summary>
    public enum ColumnSortMode { Default, Value, DisplayText, Custom }

    public class GridLevelNode
    {
        public string RelationName { get; set; } = "";
        public ItemList<GridLevelNode> Nodes { get; } = new ItemList<GridLevelNode>();
    }

    public class GridSummaryItem
    {
        public GridSummaryItem(SummaryItemType summaryType, string fieldName, string displayFormat) { SummaryType = summaryType; FieldName = fieldName; DisplayFormat = displayFormat; }
        public SummaryItemType SummaryType { get; set; }
        public string FieldName { get; set; }
        public string DisplayFormat { get; set; }
    }

    public class GridGroupSummaryItem : GridSummaryItem
    {
        public GridGroupSummaryItem(SummaryItemType summaryType, string fieldName, GridColumn showInGroupColumnFooter, string displayFormat)
            : base(summaryType, fieldName, displayFormat) { ShowInGroupColumnFooter = showInGroupColumnFooter; }
        public GridColumn ShowInGroupColumnFooter { get; set; }
    }

    /// <summary>Shows the rows of DataSource (a DataView, a DataTable, or a DataSet with DataMember) under its MainView's
    /// visible columns, in a DataGridView (with the view's auto-filter row above it when shown).</summary>
    public class GridControl : UserControl, ISupportInitialize
    {
        internal readonly DataGridView Grid = new DataGridView
        {
            Dock = DockStyle.Fill, VirtualMode = true, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, AllowUserToResizeRows = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect, EditMode = DataGridViewEditMode.EditProgrammatically, RowHeadersWidth = 24, BackgroundColor = SystemColors.Window
        };
        internal readonly Panel FilterRow = new Panel { Dock = DockStyle.Top, Height = 22, Visible = false };
        object dataSource;
        string dataMember = "";
        BaseView mainView;

        public GridControl()
        {
            Controls.Add(Grid);
            Controls.Add(FilterRow);
            Grid.BringToFront();
            Grid.CellValueNeeded += (s, e) => View?.OnCellValueNeeded(e);
            Grid.CellPainting += (s, e) => View?.OnCellPainting(e);
            Grid.CurrentCellChanged += (s, e) => View?.OnCurrentCellChanged();
            Grid.SelectionChanged += (s, e) => View?.OnDisplaySelectionChanged();
            Grid.CellClick += (s, e) => View?.OnCellClick(e);
            Grid.ColumnHeaderMouseClick += (s, e) => View?.OnHeaderClick(e);
            Grid.ColumnWidthChanged += (s, e) => View?.OnColumnResized(e.Column);
            Grid.Resize += (s, e) => View?.PlaceFilterRow();
            Grid.ColumnDisplayIndexChanged += (s, e) => View?.OnColumnMoved();
            Grid.Scroll += (s, e) => View?.OnScroll();
            Grid.KeyDown += (s, e) => View?.OnKeyDown(e);
            Grid.DoubleClick += (s, e) => { View?.OnDoubleClick(e); OnDoubleClick(e); };
            Grid.MouseDown += (s, e) => { View?.OnMouseDown(e); OnMouseDown(e); };
            Grid.MouseUp += (s, e) => OnMouseUp(e);
            Grid.Click += (s, e) => OnClick(e);
            Grid.MouseDoubleClick += (s, e) => OnMouseDoubleClick(e);
        }

        GridView View => mainView as GridView;
        public object DataSource { get => dataSource; set { dataSource = value; (mainView as ColumnView)?.Bind(); } }
        public string DataMember { get => dataMember; set { dataMember = value ?? ""; (mainView as ColumnView)?.Bind(); } }
        public BaseView MainView
        {
            get => mainView;
            set
            {
                if (mainView == value) return;
                View?.Attach(null);
                mainView = value;
                if (value == null) { Grid.Columns.Clear(); return; }
                value.GridControl = this;
                View?.Attach(Grid);
                (value as ColumnView)?.Bind();
            }
        }
        /// <summary>
        /// In this stub both give the main view, whereas the real control's FocusedView can be a
        /// detail view that has the focus.
        /// </summary>
        public BaseView FocusedView => mainView;
        public BaseView DefaultView => mainView;
        public ItemList<BaseView> ViewCollection { get; } = new ItemList<BaseView>();
        public ItemList<RepositoryItem> RepositoryItems { get; } = new ItemList<RepositoryItem>();
        public GridLevelNode LevelTree { get; } = new GridLevelNode();
        public override ContextMenuStrip ContextMenuStrip { get => base.ContextMenuStrip; set { base.ContextMenuStrip = value; Grid.ContextMenuStrip = value; } }

        /// <summary>Reads the rows of the data source again (after changes the grid was not told about).</summary>
        public void RefreshDataSource() => (mainView as ColumnView)?.RefreshData();
        // The views defer their own layout between their BeginInit and EndInit; the control itself has nothing to defer.
        public void BeginInit() { }
        public void EndInit() => (mainView as ColumnView)?.RefreshData();

        internal DataView SourceView()
        {
            switch (dataSource)
            {
                case DataView dv: return dv;
                case DataTable t: return t.DefaultView;
                case DataSet ds:
                    DataTable mt = ds.Tables.Contains(dataMember) ? ds.Tables[dataMember] : ds.Tables.Count > 0 && dataMember.Length == 0 ? ds.Tables[0] : null;
                    return mt?.DefaultView;
                default: return null;
            }
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool AllowFocus { get; set; } = true;
        public bool AllowMove { get; set; } = true;
        public bool AllowShowHide { get; set; } = true;
        public bool AllowSize { get; set; } = true;
        public bool AllowIncrementalSearch { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool ShowInCustomizationForm { get; set; } = true;
        public DefaultBoolean AllowGroup { get; set; }
        public DefaultBoolean AllowSort { get; set; }
    }

    public class OptionsColumnFilter
    {
        public bool AllowAutoFilter { get; set; } = true;
        public bool AllowFilter { get; set; } = true;
    }

    /// <summary>A column of a view: shows FieldName of each row under Caption. It is shown when Visible, at VisibleIndex among the
    /// visible columns (setting VisibleIndex shows it and shifts the others; -1 hides it); a new column is hidden.</summary>
    public class GridColumn : Component
    {
        string caption = "", fieldName = "";
        internal int visibleIndex = -1, width = 75;
        ColumnSortOrder sortOrder;
        RepositoryItem columnEdit;

        public string Name { get; set; } = "";
        public string Caption { get => caption; set { caption = value ?? ""; Changed(); } }
        public string FieldName { get => fieldName; set { fieldName = value ?? ""; Changed(); } }
        public int Width { get => width; set { width = value; Changed(); } }
        public RepositoryItem ColumnEdit { get => columnEdit; set { columnEdit = value; Changed(); } }
        public bool Visible { get => visibleIndex >= 0; set { if (value != Visible) VisibleIndex = value ? int.MaxValue : -1; } }
        public int VisibleIndex
        {
            get => visibleIndex;
            set
            {
                if (View == null) { visibleIndex = value < 0 ? -1 : value; return; }
                ColumnOrder.Move(View.Columns, this, value, c => c.visibleIndex, (c, i) => c.visibleIndex = i);
                Changed();
            }
        }
        /// <summary>Ascending / Descending sorts the view by this column (after the columns with a lower SortIndex).</summary>
        public ColumnSortOrder SortOrder
        {
            get => sortOrder;
            set
            {
                if (value == sortOrder) return;
                List<GridColumn> sorted = View?.SortedColumns.Where(c => c != this).ToList() ?? new List<GridColumn>();
                sortOrder = value;
                if (value == ColumnSortOrder.None) SortIndex = -1; else if (SortIndex < 0) SortIndex = sorted.Count;
                if (value == ColumnSortOrder.None) for (int i = 0; i < sorted.Count; i++) sorted[i].SortIndex = i;
                Changed();
            }
        }
        public int SortIndex { get; set; } = -1;
        /// <summary>
        /// This stub's sorting never reads SortMode and always sorts by the values in the DataView.
        /// The real view sorts by display text for DisplayText and raises CustomColumnSort for
        /// Custom.
        /// </summary>
        public ColumnSortMode SortMode { get; set; }
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public OptionsColumnFilter OptionsFilter { get; } = new OptionsColumnFilter();
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public ColumnView View { get; internal set; }

        void Changed() => View?.OnColumnChanged();
        internal string HeaderText => caption.Length > 0 ? caption : fieldName;
        /// <summary>The cell text of a value: the column's DisplayFormat, else its editor's display text.</summary>
        internal string Text(object v) => !DisplayFormat.Active && columnEdit != null ? columnEdit.DisplayText(v) : DisplayFormat.Format(v);
    }

    public class GridColumnSortInfo
    {
        public GridColumnSortInfo(GridColumn column, ColumnSortOrder sortOrder) { Column = column; SortOrder = sortOrder; }
        public GridColumn Column { get; }
        public ColumnSortOrder SortOrder { get; }
    }

    public class GridColumnCollection : ItemList<GridColumn>
    {
        /// <summary>The column bound to fieldName, or null.</summary>
        public GridColumn this[string fieldName] => this.FirstOrDefault(c => string.Equals(c.FieldName, fieldName, StringComparison.OrdinalIgnoreCase));
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedCell, ShowForFocusedRow, ShowOnlyInEditor }
    public enum ShowFilterPanelMode { Default, ShowAlways, Never }

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle) { PrevFocusedRowHandle = prevFocusedRowHandle; FocusedRowHandle = focusedRowHandle; }
        public int PrevFocusedRowHandle { get; }
        public int FocusedRowHandle { get; }
    }
    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    public class FocusedColumnChangedEventArgs : EventArgs
    {
        public FocusedColumnChangedEventArgs(GridColumn prevFocusedColumn, GridColumn focusedColumn) { PrevFocusedColumn = prevFocusedColumn; FocusedColumn = focusedColumn; }
        public GridColumn PrevFocusedColumn { get; }
        public GridColumn FocusedColumn { get; }
    }
    public delegate void FocusedColumnChangedEventHandler(object sender, FocusedColumnChangedEventArgs e);

    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value) { RowHandle = rowHandle; Column = column; Value = value; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object Value { get; }
    }
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    /// <summary>Raised before focus leaves a row whose cells were changed; set Valid = false (and ErrorText) to keep the focus there.</summary>
    public class ValidateRowEventArgs : EventArgs
    {
        public ValidateRowEventArgs(int rowHandle, object row) { RowHandle = rowHandle; Row = row; }
        public int RowHandle { get; }
        public object Row { get; }
        public bool Valid { get; set; } = true;
        public string ErrorText { get; set; } = "";
    }
    public delegate void ValidateRowEventHandler(object sender, ValidateRowEventArgs e);

    public class RowObjectCustomDrawEventArgs : EventArgs
    {
        public RowObjectCustomDrawEventArgs(Graphics graphics, Rectangle bounds, int rowHandle) { Graphics = graphics; Bounds = bounds; RowHandle = rowHandle; }
        public Graphics Graphics { get; }
        public Rectangle Bounds { get; }
        public int RowHandle { get; }
        public bool Handled { get; set; }
        /// <summary>What the row shows; the painter draws it as a plain row.</summary>
        public object Info { get; set; }
        public ObjectPainter Painter => new ObjectPainter(this);
    }
    public class ObjectPainter
    {
        readonly RowObjectCustomDrawEventArgs args;
        internal ObjectPainter(RowObjectCustomDrawEventArgs e) { args = e; }
        public void DrawObject(object info)
        {
            args.Graphics.FillRectangle(SystemBrushes.Control, args.Bounds);
            TextRenderer.DrawText(args.Graphics, Convert.ToString(info), SystemFonts.DefaultFont, args.Bounds, SystemColors.ControlText, TextFormatFlags.VerticalCenter);
        }
    }
    public delegate void RowObjectCustomDrawEventHandler(object sender, RowObjectCustomDrawEventArgs e);

    public abstract class BaseView : Component, ISupportInitialize
    {
        public GridControl GridControl { get; set; }
        public string Name { get; set; } = "";
        /// <summary>The grid control's data source, as it was set.</summary>
        public object DataSource => GridControl?.DataSource;
        public abstract int RowCount { get; }
        public abstract void BeginInit();
        public abstract void EndInit();
    }

    public class GridOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool ReadOnly { get; set; }
        public DefaultBoolean AllowAddRows { get; set; }
        public DefaultBoolean AllowDeleteRows { get; set; }
    }

    public class GridOptionsSelection
    {
        public bool MultiSelect { get; set; }
        public bool EnableAppearanceFocusedCell { get; set; } = true;
    }

    public class OptionsLayoutGrid { public bool StoreDataSettings { get; set; } = true; }

    /// <summary>The rows of the grid's data source as the view shows them: filtered by the source view's RowFilter and
    /// ActiveFilterString, sorted by the sorted columns (else by the source view's Sort). A row handle is a row's position there.</summary>
    public class ColumnView : BaseView
    {
        internal const int InvalidRowHandle = int.MinValue;
        DataView rows, hooked;
        DataRow focusedRow;
        int focused = InvalidRowHandle, lastCount, lockCount, selectionLock;
        GridColumn focusedColumn;
        readonly List<DataRow> selected = new List<DataRow>();
        bool dirty, resetPending, selectionDirty, rowModified, filterEnabled = true;
        string filter = "";
        /// <summary>The auto-filter row's texts: a row is shown when each such column's text starts with its text.</summary>
        internal readonly Dictionary<GridColumn, string> AutoFilter = new Dictionary<GridColumn, string>();

        public ColumnView()
        {
            Columns.Added = c => { c.View = this; if (c.visibleIndex >= 0) c.VisibleIndex = c.visibleIndex; };
            Columns.Changed = OnColumnChanged;
            SortInfo.Added = s => s.Column.SortOrder = s.SortOrder;
        }

        public GridColumnCollection Columns { get; } = new GridColumnCollection();
        public ItemList<GridColumnSortInfo> SortInfo { get; } = new ItemList<GridColumnSortInfo>();
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public OptionsLayoutGrid OptionsLayout { get; } = new OptionsLayoutGrid();
        public IList<GridColumn> SortedColumns => Columns.Where(c => c.SortOrder != ColumnSortOrder.None).OrderBy(c => c.SortIndex).ToList().AsReadOnly();
        internal IEnumerable<GridColumn> VisibleColumns => Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex);
        public override int RowCount => rows?.Count ?? 0;

        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event FocusedColumnChangedEventHandler FocusedColumnChanged;
        public event CellValueChangedEventHandler CellValueChanged;
        public event SelectionChangedEventHandler SelectionChanged;
        public event ValidateRowEventHandler ValidateRow;
        public event EventHandler RowCountChanged;
        /// <summary>A column's caption, field, width, editor, visibility, order or sort changed.</summary>
        public event EventHandler ColumnChanged;

        /// <summary>A DataView RowFilter expression over the rows, e.g. "[DOC_NO] LIKE 'A%'".</summary>
        public string ActiveFilterString
        {
            get => filter;
            set
            {
                // The real view reads ActiveFilterString in the DevExpress criteria language. This
                // stub takes DataView RowFilter syntax instead and checks it by building and
                // dropping a DataView over the table, so a bad expression throws here before the
                // filter is stored.
                DataView src = GridControl?.SourceView();
                if (src != null && !string.IsNullOrEmpty(value)) new DataView(src.Table, value, "", DataViewRowState.CurrentRows).Dispose();
                filter = value ?? "";
                Rebuild(false);
            }
        }
        public bool ActiveFilterEnabled { get => filterEnabled; set { filterEnabled = value; Rebuild(false); } }

        public int FocusedRowHandle { get => focused; set => MoveFocus(value, true); }
        public GridColumn FocusedColumn
        {
            get => focusedColumn != null && focusedColumn.Visible && Columns.Contains(focusedColumn) ? focusedColumn : VisibleColumns.FirstOrDefault();
            set => SetFocusedColumn(value, true);
        }

        public DataRow GetDataRow(int rowHandle) => rowHandle >= 0 && rowHandle < RowCount ? rows[rowHandle].Row : null;
        public DataRow GetFocusedDataRow() => GetDataRow(focused);
        public object GetRowCellValue(int rowHandle, GridColumn column) => GetRowCellValue(rowHandle, column?.FieldName);
        public object GetRowCellValue(int rowHandle, string fieldName)
        {
            DataRow r = GetDataRow(rowHandle);
            return r != null && fieldName != null && r.Table.Columns.Contains(fieldName) ? r[fieldName] : null;
        }
        public object GetFocusedRowCellValue(GridColumn column) => GetRowCellValue(focused, column);
        public object GetFocusedRowCellValue(string fieldName) => GetRowCellValue(focused, fieldName);
        public void SetRowCellValue(int rowHandle, string fieldName, object value) => SetRowCellValue(rowHandle, Columns[fieldName], value);
        /// <summary>Writes the value (converted to the field's type) into the row and raises CellValueChanged; the row then counts as modified for ValidateRow.</summary>
        public void SetRowCellValue(int rowHandle, GridColumn column, object value)
        {
            DataRow r = GetDataRow(rowHandle);
            if (r == null || column == null || !r.Table.Columns.Contains(column.FieldName)) return;
            DataColumn dc = r.Table.Columns[column.FieldName];
            object v = ToColumn(value, dc.DataType);
            if (SameValue(r[dc], v)) return;
            r[dc] = v;
            if (r == focusedRow) rowModified = true;
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(rowHandle, column, value));
        }

        /// <summary>With MultiSelect the selected rows' handles in row order, else the focused row's.</summary>
        public int[] GetSelectedRows()
        {
            if (!OptionsSelection.MultiSelect) return focused >= 0 ? new[] { focused } : new int[0];
            return selected.Select(IndexOf).Where(h => h >= 0).OrderBy(h => h).ToArray();
        }
        public int SelectedRowsCount => GetSelectedRows().Length;
        public void SelectRow(int rowHandle)
        {
            DataRow r = GetDataRow(rowHandle);
            if (r == null || selected.Contains(r)) return;
            selected.Add(r);
            SelectionDone(CollectionChangeAction.Add, rowHandle, true);
        }
        public void ClearSelection()
        {
            if (selected.Count == 0) return;
            selected.Clear();
            SelectionDone(CollectionChangeAction.Refresh, InvalidRowHandle, true);
        }
        /// <summary>Deletes the selected rows from the data source.</summary>
        public void DeleteSelectedRows()
        {
            BeginUpdate();
            try { foreach (DataRow r in GetSelectedRows().Select(GetDataRow).ToList()) r.Delete(); }
            finally { EndUpdate(); }
        }
        public void BeginSelection() => selectionLock++;
        public void EndSelection()
        {
            if (selectionLock > 0 && --selectionLock == 0 && selectionDirty) SelectionDone(CollectionChangeAction.Refresh, InvalidRowHandle, false);
        }
        /// <summary>BeginUpdate / BeginDataUpdate / BeginInit hold layout and row updates until the matching End call.</summary>
        public void BeginUpdate() => lockCount++;
        public void EndUpdate()
        {
            if (lockCount == 0 || --lockCount > 0 || !dirty) return;
            dirty = false;
            LayoutShown();
            Rebuild(resetPending);
        }
        public void BeginDataUpdate() => BeginUpdate();
        public void EndDataUpdate() => EndUpdate();
        public override void BeginInit() => BeginUpdate();
        public override void EndInit() => EndUpdate();
        /// <summary>Reads the rows again, keeping the focused row.</summary>
        public void RefreshData() => Rebuild(false);

        public void SaveLayoutToXml(string xmlFile)
        {
            // Writes a Layout root with one Column element per column, which is not the XML format
            // the real view saves; a layout file from the real grid has no such Column elements,
            // so restoring it here changes no column.
            var doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Layout");
            doc.AppendChild(root);
            if (OptionsLayout.StoreDataSettings) root.SetAttribute("Filter", filter);
            foreach (GridColumn c in Columns)
            {
                XmlElement e = doc.CreateElement("Column");
                e.SetAttribute("Name", c.Name);
                e.SetAttribute("VisibleIndex", c.VisibleIndex.ToString(CultureInfo.InvariantCulture));
                e.SetAttribute("Width", c.Width.ToString(CultureInfo.InvariantCulture));
                if (OptionsLayout.StoreDataSettings) { e.SetAttribute("SortOrder", c.SortOrder.ToString()); e.SetAttribute("SortIndex", c.SortIndex.ToString(CultureInfo.InvariantCulture)); }
                root.AppendChild(e);
            }
            doc.Save(xmlFile);
        }
        /// <summary>Applies the column order, widths (and sort and filter, when stored) saved by SaveLayoutToXml, matching columns by Name.</summary>
        public void RestoreLayoutFromXml(string xmlFile)
        {
            var doc = new XmlDocument();
            doc.Load(xmlFile);
            BeginUpdate();
            try
            {
                List<XmlElement> items = doc.DocumentElement.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "Column").ToList();
                foreach (XmlElement e in items.OrderBy(e => int.Parse(e.GetAttribute("VisibleIndex"), CultureInfo.InvariantCulture)))
                {
                    GridColumn c = Columns.FirstOrDefault(x => x.Name == e.GetAttribute("Name"));
                    if (c == null) continue;
                    c.Width = int.Parse(e.GetAttribute("Width"), CultureInfo.InvariantCulture);
                    c.VisibleIndex = int.Parse(e.GetAttribute("VisibleIndex"), CultureInfo.InvariantCulture);
                    if (e.HasAttribute("SortOrder")) { c.SortIndex = int.Parse(e.GetAttribute("SortIndex"), CultureInfo.InvariantCulture); c.SortOrder = (ColumnSortOrder)Enum.Parse(typeof(ColumnSortOrder), e.GetAttribute("SortOrder")); }
                }
                if (doc.DocumentElement.HasAttribute("Filter")) filter = doc.DocumentElement.GetAttribute("Filter");
                dirty = true;
            }
            finally { EndUpdate(); }
        }

        // ---- internals shared with the display (GridView) ----
        internal int IndexOf(DataRow r)
        {
            for (int i = 0; r != null && i < RowCount; i++) if (rows[i].Row == r) return i;
            return -1;
        }

        internal virtual void LayoutShown() { }
        internal virtual void RowsShown() { }
        internal virtual void FocusShown() { }
        internal virtual void SelectionShown() { }
        internal virtual void BeforeFocusChange() { }

        internal void OnColumnChanged()
        {
            if (lockCount > 0) { dirty = true; return; }
            LayoutShown();
            Rebuild(false);
            ColumnChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The data source was set: the first row gets the focus and the selection.</summary>
        internal virtual void Bind() => Rebuild(true);

        internal void Rebuild(bool reset)
        {
            if (lockCount > 0) { dirty = true; resetPending |= reset; return; }
            resetPending = false;
            DataView src = GridControl?.SourceView();
            if (hooked != src)
            {
                if (hooked != null) hooked.ListChanged -= OnSourceListChanged;
                hooked = src;
                if (src != null) src.ListChanged += OnSourceListChanged;
            }
            if (rows != null) { rows.ListChanged -= OnListChanged; rows.Dispose(); }
            rows = src == null ? null : new DataView(src.Table, RowFilter(src), SortText(src), src.RowStateFilter);
            if (rows != null) rows.ListChanged += OnListChanged;
            if (reset) { selected.Clear(); rowModified = false; }
            Refocus(reset ? null : focusedRow, reset);
        }

        string RowFilter(DataView src)
        {
            IEnumerable<string> auto = AutoFilter.Where(kv => kv.Value.Length > 0 && src.Table.Columns.Contains(kv.Key.FieldName))
                .Select(kv => "CONVERT([" + kv.Key.FieldName + "], 'System.String') LIKE '" + LikeText(kv.Value) + "*'");
            string[] parts = new[] { src.RowFilter, filterEnabled ? filter : "" }.Concat(auto).Where(p => !string.IsNullOrEmpty(p)).ToArray();
            return parts.Length == 1 ? parts[0] : string.Join(" AND ", parts.Select(p => "(" + p + ")"));
        }

        static string LikeText(string s) => string.Concat(s.Select(ch => ch == '\'' ? "''" : ch == '*' || ch == '%' || ch == '[' || ch == ']' ? "[" + ch + "]" : ch.ToString()));

        string SortText(DataView src)
        {
            string[] keys = SortedColumns.Where(c => src.Table.Columns.Contains(c.FieldName))
                .Select(c => "[" + c.FieldName + "]" + (c.SortOrder == ColumnSortOrder.Descending ? " DESC" : " ASC")).ToArray();
            return keys.Length > 0 ? string.Join(", ", keys) : src.Sort;
        }

        /// <summary>After the rows changed: focus stays on the same data row if it is still shown, else on the row at the old position.</summary>
        void Refocus(DataRow keep, bool reset)
        {
            int old = focused;
            selected.RemoveAll(r => IndexOf(r) < 0);
            int k = IndexOf(keep);
            int h = RowCount == 0 ? InvalidRowHandle : k >= 0 ? k : reset || old < 0 ? 0 : Math.Min(old, RowCount - 1);
            bool rowChanged = GetDataRow(h) != focusedRow;
            focused = h;
            focusedRow = GetDataRow(h);
            if (reset && focusedRow != null) selected.Add(focusedRow);
            RowsShown();
            if (h != old || rowChanged) FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(old, h));
            if (RowCount != lastCount) { lastCount = RowCount; RowCountChanged?.Invoke(this, EventArgs.Empty); }
        }

        void OnListChanged(object sender, ListChangedEventArgs e)
        {
            if (lockCount > 0) { dirty = true; return; }
            if (e.ListChangedType == ListChangedType.ItemChanged) RowsShown();
            else Refocus(focusedRow, false);
        }

        void OnSourceListChanged(object sender, ListChangedEventArgs e)
        {
            // The source view's own RowFilter / Sort or its columns changed; row changes arrive through the view's own rows.
            if (e.ListChangedType == ListChangedType.Reset || e.ListChangedType.ToString().StartsWith("PropertyDescriptor")) Rebuild(false);
        }

        /// <summary>Moves the focused row. From code the selection becomes that row; the display reports user selections itself.
        /// Returns false when ValidateRow keeps the focus on a modified row.</summary>
        internal bool MoveFocus(int handle, bool fromCode)
        {
            if (handle == focused) return true;
            BeforeFocusChange(); // closes the editor, which may post a value (and a handler may even rebind the rows)
            if (handle != InvalidRowHandle) handle = RowCount == 0 ? InvalidRowHandle : Math.Max(0, Math.Min(handle, RowCount - 1));
            if (handle == focused) return true;
            if (rowModified && focusedRow != null)
            {
                var e = new ValidateRowEventArgs(focused, rows[focused]);
                ValidateRow?.Invoke(this, e);
                // When a row is invalid, this stub shows only ErrorText, or nothing if it is
                // empty, and keeps the focus. The real view asks whether to correct the value and
                // can discard the row's changes.
                if (!e.Valid) { if (e.ErrorText.Length > 0) MessageBox.Show(e.ErrorText); return false; }
            }
            rowModified = false;
            int old = focused;
            focused = handle;
            focusedRow = GetDataRow(handle);
            if (fromCode) { FocusShown(); SelectOnly(handle); }
            FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(old, handle));
            return true;
        }

        internal void SetFocusedColumn(GridColumn c, bool fromCode)
        {
            GridColumn old = FocusedColumn;
            focusedColumn = c;
            if (old == FocusedColumn) return;
            BeforeFocusChange();
            if (fromCode) FocusShown();
            FocusedColumnChanged?.Invoke(this, new FocusedColumnChangedEventArgs(old, FocusedColumn));
        }

        void SelectOnly(int handle)
        {
            DataRow r = GetDataRow(handle);
            if (selected.Count == (r == null ? 0 : 1) && (r == null || selected[0] == r)) return;
            selected.Clear();
            if (r != null) selected.Add(r);
            SelectionDone(CollectionChangeAction.Refresh, handle, true);
        }

        /// <summary>The display reports the rows the user selected.</summary>
        internal void SetSelection(IEnumerable<int> handles)
        {
            List<DataRow> now = handles.Select(GetDataRow).Where(r => r != null).Distinct().ToList();
            if (now.Count == selected.Count && now.All(selected.Contains)) return;
            selected.Clear();
            selected.AddRange(now);
            SelectionDone(CollectionChangeAction.Refresh, focused, false);
        }

        void SelectionDone(CollectionChangeAction action, int handle, bool show)
        {
            if (show) SelectionShown();
            if (selectionLock > 0) { selectionDirty = true; return; }
            selectionDirty = false;
            if (OptionsSelection.MultiSelect) SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(action, handle));
        }

        /// <summary>Writes the visible columns' captions and the rows as shown to an Excel workbook (SpreadsheetML).</summary>
        public void ExportToXls(string filePath) => ExportWriter.Xls(filePath, ExportRows());
        /// <summary>Writes the rows as shown as an HTML table.</summary>
        public void ExportToHtml(string filePath) => ExportWriter.Html(filePath, ExportRows());
        /// <summary>Writes the rows as shown as lines of text in a PDF.</summary>
        public void ExportToPdf(string filePath) => ExportWriter.Pdf(filePath, ExportRows());

        /// <summary>The header row and the rows as shown: numbers stay numbers, other cells become their display text.</summary>
        internal List<object[]> ExportRows()
        {
            List<GridColumn> cols = VisibleColumns.ToList();
            var list = new List<object[]> { cols.Select(c => (object)c.HeaderText).ToArray() };
            for (int h = 0; h < RowCount; h++)
                list.Add(cols.Select(c =>
                {
                    object v = GetRowCellValue(h, c);
                    return v != null && (v is int || v is long || v is short || v is decimal || v is double || v is float) && c.ColumnEdit == null && !c.DisplayFormat.Active ? v : c.Text(v);
                }).ToArray());
            return list;
        }

        internal static bool SameValue(object a, object b)
        {
            bool blankA = a == null || a is DBNull || a is string sa && sa.Length == 0, blankB = b == null || b is DBNull || b is string sb && sb.Length == 0;
            return blankA || blankB ? blankA && blankB : RepositoryItem.Same(a, b);
        }

        static object ToColumn(object v, Type t)
        {
            if (v == null || v is DBNull || v is string s0 && s0.Length == 0 && t != typeof(string)) return DBNull.Value;
            if (t.IsInstanceOfType(v)) return v;
            if (t == typeof(string)) return Convert.ToString(v);
            if (t == typeof(bool) && v is string s1) return s1 == "1" || string.Equals(s1, "true", StringComparison.OrdinalIgnoreCase);
            return Convert.ChangeType(v, t);
        }
    }
}
