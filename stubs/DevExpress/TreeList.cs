// Stands in for the DevExpress WinForms control suite: XtraTreeList (a TreeList bound to a DataView or DataTable, one node per
// row, the focused node, the selection, node values by column or field name), shown in a ListView; written from the callers in src/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList.Columns
{
    /// <summary>
    /// These options are only stored. This stub has no cell editing, no column moving and no
    /// customization form, so AllowEdit, ReadOnly, AllowMove and the customization flags change
    /// nothing.
    /// </summary>
    public class TreeListOptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool AllowMove { get; set; } = true;
        public bool AllowMoveToCustomizationForm { get; set; } = true;
        public bool ShowInCustomizationForm { get; set; } = true;
    }

    /// <summary>A column of a tree list: shows FieldName of each node under Caption, when Visible, at VisibleIndex; a new column is hidden.</summary>
    public class TreeListColumn : Component
    {
        string caption = "", fieldName = "";
        internal int visibleIndex = -1;
        int width = 75;
        public string Name { get; set; } = "";
        public string Caption { get => caption; set { caption = value ?? ""; Changed(); } }
        public string FieldName { get => fieldName; set { fieldName = value ?? ""; Changed(); } }
        public int Width { get => width; set { width = value; Changed(); } }
        public bool Visible { get => visibleIndex >= 0; set { if (value != Visible) VisibleIndex = value ? int.MaxValue : -1; } }
        public int VisibleIndex
        {
            get => visibleIndex;
            set
            {
                if (TreeList == null) { visibleIndex = value < 0 ? -1 : value; return; }
                ColumnOrder.Move(TreeList.Columns, this, value, c => c.visibleIndex, (c, i) => c.visibleIndex = i);
                Changed();
            }
        }
        public TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();
        public TreeList TreeList { get; internal set; }
        internal string HeaderText => caption.Length > 0 ? caption : fieldName;
        void Changed() => TreeList?.ShowNodes();
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    /// <summary>A node stands for one row of the tree list's data source; its values are that row's fields.</summary>
    public class TreeListNode
    {
        internal TreeListNode(TreeList treeList, DataRow row) { TreeList = treeList; Row = row; }
        internal DataRow Row { get; }
        public TreeList TreeList { get; }
        /// <summary>A value by TreeListColumn, field name or column index.</summary>
        public object this[object column] { get => GetValue(column); set => SetValue(column, value); }
        public object GetValue(object column)
        {
            string f = TreeList.FieldOf(column);
            return f != null && (Row.RowState & (DataRowState.Deleted | DataRowState.Detached)) == 0 && Row.Table.Columns.Contains(f) ? Row[f] : null;
        }
        public void SetValue(object column, object value)
        {
            string f = TreeList.FieldOf(column);
            if (f != null && Row.Table.Columns.Contains(f)) Row[f] = value ?? DBNull.Value;
        }
    }

    public class TreeListNodes : IEnumerable<TreeListNode>
    {
        internal readonly List<TreeListNode> List = new List<TreeListNode>();
        public int Count => List.Count;
        public TreeListNode this[int index] => index >= 0 && index < List.Count ? List[index] : null;
        public TreeListNode FirstNode => this[0];
        public TreeListNode LastNode => this[Count - 1];
        public IEnumerator<TreeListNode> GetEnumerator() => List.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace DevExpress.XtraTreeList
{
    public class FocusedNodeChangedEventArgs : EventArgs
    {
        public FocusedNodeChangedEventArgs(TreeListNode oldNode, TreeListNode node) { OldNode = oldNode; Node = node; }
        public TreeListNode OldNode { get; }
        public TreeListNode Node { get; }
    }
    public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);

    /// <summary>
    /// Editable is only stored. Cells in this stub are shown in a read-only ListView, unlike the
    /// real tree list, where Editable allows in-place editing.
    /// </summary>
    public class TreeListOptionsBehavior { public bool Editable { get; set; } = true; }
    public class TreeListOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
    }
    public class TreeListOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool MultiSelect { get; set; }
    }
    public class TreeListOptionsView
    {
        public bool ShowColumns { get; set; } = true;
        /// <summary>
        /// ShowIndicator and ShowRoot are only stored. This stub draws no indicator column and no
        /// root lines.
        /// </summary>
        public bool ShowIndicator { get; set; } = true;
        public bool ShowRoot { get; set; } = true;
    }

    /// <summary>The selected nodes: with MultiSelect the rows selected in the list, else the focused node. Out of range gives null.</summary>
    public class TreeListMultiSelection : IEnumerable<TreeListNode>
    {
        readonly List<TreeListNode> nodes;
        internal TreeListMultiSelection(IEnumerable<TreeListNode> nodes) { this.nodes = nodes.ToList(); }
        public int Count => nodes.Count;
        public TreeListNode this[int index] => index >= 0 && index < nodes.Count ? nodes[index] : null;
        public IEnumerator<TreeListNode> GetEnumerator() => nodes.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Shows a node for each row of DataSource (a DataView or DataTable) in a ListView. The rows here carry no
    /// parent field, so all nodes are top-level; KeyFieldName and RootValue are kept as set. Binding focuses the first node.</summary>
    public class TreeList : UserControl, ISupportInitialize
    {
        readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false };
        object dataSource;
        DataView bound;
        string keyFieldName = "";
        TreeListNode focusedNode;
        Dictionary<DataRow, TreeListNode> byRow = new Dictionary<DataRow, TreeListNode>();
        bool syncing;

        public TreeList()
        {
            Columns.Added = c => { c.TreeList = this; if (c.visibleIndex >= 0) c.VisibleIndex = c.visibleIndex; };
            Columns.Changed = ShowNodes;
            Controls.Add(list);
            list.SelectedIndexChanged += (s, e) => OnListSelect();
            list.DragEnter += (s, e) => OnDragEnter(e);
            list.DragOver += (s, e) => OnDragOver(e);
            list.DragDrop += (s, e) => OnDragDrop(e);
            list.MouseDown += (s, e) => OnMouseDown(e);
            list.MouseUp += (s, e) => OnMouseUp(e);
            list.Click += (s, e) => OnClick(e);
            list.DoubleClick += (s, e) => OnDoubleClick(e);
        }

        public ItemList<TreeListColumn> Columns { get; } = new ItemList<TreeListColumn>();
        public object DataSource { get => dataSource; set { dataSource = value; RefreshDataSource(); } }
        public string KeyFieldName { get => keyFieldName; set => keyFieldName = value ?? ""; }
        public object RootValue { get; set; }
        public TreeListNodes Nodes { get; } = new TreeListNodes();
        public TreeListNode FocusedNode { get => focusedNode; set => FocusNode(value, true); }
        public TreeListMultiSelection Selection => new TreeListMultiSelection(OptionsSelection.MultiSelect
            ? list.Items.Cast<ListViewItem>().Where(i => i.Selected).Select(i => (TreeListNode)i.Tag)
            : focusedNode != null ? new[] { focusedNode } : new TreeListNode[0]);
        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
        public TreeListOptionsMenu OptionsMenu { get; } = new TreeListOptionsMenu();
        public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();
        public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
        public event FocusedNodeChangedEventHandler FocusedNodeChanged;
        public override bool AllowDrop { get => base.AllowDrop; set { base.AllowDrop = value; list.AllowDrop = value; } }
        public override ContextMenuStrip ContextMenuStrip { get => base.ContextMenuStrip; set { base.ContextMenuStrip = value; list.ContextMenuStrip = value; } }
        // Columns and options are read when the nodes are shown, so nothing needs deferring during initialization.
        public void BeginInit() { }
        public void EndInit() => ShowNodes();

        /// <summary>Reads the data source's rows again; the focused node stays if its row is still there.</summary>
        public void RefreshDataSource()
        {
            DataView dv = dataSource as DataView ?? (dataSource as DataTable)?.DefaultView;
            if (bound != dv)
            {
                if (bound != null) bound.ListChanged -= OnListChanged;
                bound = dv;
                if (dv != null) dv.ListChanged += OnListChanged;
            }
            BuildNodes();
        }

        /// <summary>Removes the node and the data source row it stands for.</summary>
        public void DeleteNode(TreeListNode node)
        {
            if (node != null && byRow.ContainsKey(node.Row)) node.Row.Delete();
        }

        /// <summary>Removes all nodes and the data source rows they stand for.</summary>
        public void ClearNodes()
        {
            if (bound != null) bound.ListChanged -= OnListChanged;
            foreach (TreeListNode n in Nodes.List) n.Row.Delete();
            if (bound != null) bound.ListChanged += OnListChanged;
            BuildNodes();
        }

        internal string FieldOf(object column)
        {
            switch (column)
            {
                case TreeListColumn c: return c.FieldName;
                case string s: return s;
                case int i: return i >= 0 && i < Columns.Count ? Columns[i].FieldName : null;
                default: return null;
            }
        }

        void BuildNodes()
        {
            int oldIndex = focusedNode == null ? 0 : Nodes.List.IndexOf(focusedNode);
            var map = new Dictionary<DataRow, TreeListNode>();
            Nodes.List.Clear();
            if (bound != null)
                foreach (DataRowView r in bound)
                {
                    TreeListNode n = byRow.TryGetValue(r.Row, out TreeListNode had) ? had : new TreeListNode(this, r.Row);
                    map[r.Row] = n;
                    Nodes.List.Add(n);
                }
            byRow = map;
            ShowNodes();
            FocusNode(focusedNode != null && map.ContainsKey(focusedNode.Row) ? focusedNode : Nodes[Math.Max(0, Math.Min(oldIndex, Nodes.Count - 1))], true);
        }

        internal void ShowNodes()
        {
            List<TreeListColumn> cols = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();
            syncing = true;
            list.BeginUpdate();
            try
            {
                list.HeaderStyle = OptionsView.ShowColumns ? ColumnHeaderStyle.Nonclickable : ColumnHeaderStyle.None;
                list.MultiSelect = OptionsSelection.MultiSelect;
                list.Columns.Clear();
                foreach (TreeListColumn c in cols) list.Columns.Add(c.HeaderText, c.Width);
                list.Items.Clear();
                // Each cell's text is Convert.ToString of the node's value, with no display format
                // or editor applied as in the real control. A node's row gets one empty cell when
                // no column is visible.
                foreach (TreeListNode n in Nodes)
                    list.Items.Add(new ListViewItem(cols.Select(c => Convert.ToString(n.GetValue(c))).DefaultIfEmpty("").ToArray()) { Tag = n, Selected = n == focusedNode });
            }
            finally { list.EndUpdate(); syncing = false; }
        }

        void FocusNode(TreeListNode node, bool fromCode)
        {
            if (node != null && !byRow.ContainsKey(node.Row)) return;
            TreeListNode old = focusedNode;
            focusedNode = node;
            if (fromCode)
            {
                syncing = true;
                try { foreach (ListViewItem i in list.Items) i.Selected = i.Tag == node; }
                finally { syncing = false; }
            }
            if (old != node) FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs(old, node));
        }

        void OnListSelect()
        {
            if (syncing) return;
            ListViewItem item = list.FocusedItem != null && list.FocusedItem.Selected ? list.FocusedItem : list.Items.Cast<ListViewItem>().FirstOrDefault(i => i.Selected);
            if (item != null) FocusNode((TreeListNode)item.Tag, false);
        }

        void OnListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemChanged) ShowNodes(); else BuildNodes();
        }
    }
}
