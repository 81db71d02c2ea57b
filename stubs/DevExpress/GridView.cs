// Stands in for the DevExpress WinForms control suite: XtraGrid's GridView, the display of a column view in the grid control's
// DataGridView (virtual mode): columns, focus and selection both ways, header-click sorting, in-cell editing through the
// columns' repository items, written from the callers in src/.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>
    /// Displays the view's rows in a DataGridView in virtual mode. LayoutShown builds one
    /// DataGridView column for each visible GridColumn. RowsShown, FocusShown and SelectionShown
    /// copy the row count, focus and selection across while the syncing flag is set. The On…
    /// handlers pass clicks, keys, resizes and moves back into the view. ShowEditor places a
    /// TextEdit over the focused cell, and PostEditor writes its value back. Grouping, menus, the
    /// filter editor and many of the options are only stored here.
    /// </summary>
    public class ColumnHeaderCustomDrawEventArgs : EventArgs
    {
        public ColumnHeaderCustomDrawEventArgs(Graphics graphics, Rectangle bounds, GridColumn column) { Graphics = graphics; Bounds = bounds; Column = column; }
        public Graphics Graphics { get; }
        public Rectangle Bounds { get; }
        public GridColumn Column { get; }
        /// <summary>Set by a handler that painted the header itself.</summary>
        public bool Handled { get; set; }
    }
    public delegate void ColumnHeaderCustomDrawEventHandler(object sender, ColumnHeaderCustomDrawEventArgs e);

    public class GridOptionsView
    {
        bool showAutoFilterRow;
        internal Action Changed;
        public bool ColumnAutoWidth { get; set; } = true;
        /// <summary>
        /// Only stored: this stub shows no group panel, while DevExpress shows one above the column
        /// headers by default.
        /// </summary>
        public bool ShowGroupPanel { get; set; } = true;
        /// <summary>Shows a row of text boxes above the rows; a row is shown when each column's value starts with the text typed there.
        /// Hiding the row drops its conditions.</summary>
        public bool ShowAutoFilterRow { get => showAutoFilterRow; set { showAutoFilterRow = value; Changed?.Invoke(); } }
        public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
    }

    public class GridOptionsCustomization
    {
        public bool AllowFilter { get; set; } = true;
        public bool AllowColumnMoving { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public bool AllowSort { get; set; } = true;
    }

    public class GridOptionsFilter
    {
        public bool AllowFilterEditor { get; set; } = true;
        public bool AllowColumnMRUFilterList { get; set; } = true;
        public bool AllowMRUFilterList { get; set; } = true;
    }

    /// <summary>
    /// No flag here is read: this stub shows no column, footer or group panel context menus, while
    /// DevExpress opens them on right-click when they are enabled.
    /// </summary>
    public class GridOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
        public bool EnableGroupPanelMenu { get; set; } = true;
        public bool ShowDateTimeGroupIntervalItems { get; set; } = true;
        public bool ShowGroupSortSummaryItems { get; set; } = true;
    }

}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    /// <summary>What lies at a point of the grid control: a column header (InColumn) and the column there.</summary>
    public class GridHitInfo
    {
        /// <summary>
        /// Only column headers are detected in this stub, while DevExpress's GridHitInfo also
        /// reports rows, cells and other areas of the grid.
        /// </summary>
        public bool InColumn { get; internal set; }
        public GridColumn Column { get; internal set; }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>Shows the view's rows in the grid control's DataGridView. A click on an editable cell opens the column's editor
    /// (a check box cell toggles at once); a header click sorts by that column (Shift adds it to the sort).</summary>
    public class GridView : ColumnView
    {
        DataGridView dgv;
        TextEdit editor;
        GridColumn editorColumn;
        DataRow editorRow;
        bool syncing, posting;

        public GridView() { OptionsView.Changed = OnFilterRowToggled; }

        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsFilter OptionsFilter { get; } = new GridOptionsFilter();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
        public int GroupCount { get; set; }
        /// <summary>The value of the outermost group column (the first GroupCount sort columns group) at the row.</summary>
        public object GetGroupRowValue(int rowHandle) => GroupCount > 0 && SortInfo.Count > 0 ? GetRowCellValue(rowHandle, SortInfo[0].Column) : null;
        public ItemList<GridSummaryItem> GroupSummary { get; } = new ItemList<GridSummaryItem>();
        public Rectangle CustomizationFormBounds { get; set; }
        /// <summary>
        /// BestFitColumns in this stub ignores this value and always measures all cells, while
        /// DevExpress uses it to limit how many rows a best fit measures.
        /// </summary>
        public int BestFitMaxRowCount { get; set; } = -1;
        public ShowButtonModeEnum ShowButtonMode { get; set; }
        public event EventHandler DoubleClick;
        public event MouseEventHandler MouseDown;
        public event ColumnHeaderCustomDrawEventHandler CustomDrawColumnHeader;
#pragma warning disable CS0067 // group rows are not shown by this stand-in, so this is never raised
        public event RowObjectCustomDrawEventHandler CustomDrawGroupRow;
#pragma warning restore CS0067

        /// <summary>The editor open on the focused cell, or null.</summary>
        public TextEdit ActiveEditor => editor;

        /// <summary>Opens the focused cell's editor (the column's ColumnEdit, else a text editor) over the cell.</summary>
        public void ShowEditor()
        {
            CloseEditor();
            GridColumn c = FocusedColumn;
            int ci = DisplayIndex(c), h = FocusedRowHandle;
            if (ci < 0 || h < 0 || !OptionsBehavior.Editable || !c.OptionsColumn.AllowEdit || c.ColumnEdit is RepositoryItemCheckEdit) return;
            Rectangle r = dgv.GetCellDisplayRectangle(ci, h, false);
            if (r.IsEmpty) return;
            TextEdit ed = (c.ColumnEdit ?? new RepositoryItemTextEdit()).CreateEditor(GetRowCellValue(h, c), ReadOnlyCell(c));
            ed.Bounds = r;
            ed.Closing = post => { if (editor != ed) return; if (post) CloseEditor(); else HideEditor(); };
            ed.Leave += (s, e) => { if (!ed.PopupOpen) ed.Close(true); };
            editor = ed;
            editorColumn = c;
            editorRow = GetDataRow(h);
            dgv.Controls.Add(ed);
            ed.Focus();
        }

        /// <summary>Writes the open editor's value into its cell (raising CellValueChanged when it differs); the editor stays open.
        /// A read-only cell's editor takes no typing, but a value code puts into it is posted.</summary>
        public void PostEditor()
        {
            if (editor == null || posting) return;
            int h = IndexOf(editorRow);
            string f = editorColumn.FieldName;
            if (h < 0 || !editorRow.Table.Columns.Contains(f)) return;
            object v = editor.EditValue;
            if (editorRow.Table.Columns[f].DataType == typeof(string) && v != null && !(v is string)) v = editor.Properties.EditText(v);
            if (SameValue(editorRow[f], v) || !editor.Properties.OnValidating(editor)) return;
            posting = true;
            try { SetRowCellValue(h, editorColumn, v); }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is ArgumentException || ex is OverflowException) { /* not a value of the field's type: the editor keeps it */ }
            finally { posting = false; }
        }

        public void CloseEditor() { PostEditor(); HideEditor(); }

        public void HideEditor()
        {
            TextEdit ed = editor;
            if (ed == null) return;
            editor = null;
            editorRow = null;
            bool hadFocus = ed.ContainsFocus;
            ed.Parent?.Controls.Remove(ed);
            ed.Dispose();
            if (hadFocus) dgv?.Focus();
        }

        /// <summary>With updateEditorValue, the open editor shows its cell's current value again.</summary>
        public void RefreshEditor(bool updateEditorValue)
        {
            if (editor != null && updateEditorValue) editor.Reset(editorRow != null && editorRow.Table.Columns.Contains(editorColumn.FieldName) ? editorRow[editorColumn.FieldName] : null);
        }

        /// <summary>Sizes the columns to their contents (when columns do not fill the width).</summary>
        public void BestFitColumns()
        {
            if (dgv == null || OptionsView.ColumnAutoWidth) return;
            dgv.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
            foreach (DataGridViewColumn col in dgv.Columns) ((GridColumn)col.Tag).width = col.Width;
        }

        /// <summary>The column chooser: a tool window listing the columns allowed in it; checking one shows it in the grid.</summary>
        public void ShowCustomization()
        {
            // DevExpress's Customization Form lists the hidden columns, which are dragged back
            // onto the headers. This stub lists every allowed column with a check box instead.
            List<GridColumn> cols = Columns.Where(c => c.OptionsColumn.ShowInCustomizationForm).ToList();
            var list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
            foreach (GridColumn c in cols) list.Items.Add(c.HeaderText, c.Visible);
            list.ItemCheck += (s, e) => cols[e.Index].Visible = e.NewValue == CheckState.Checked;
            var form = new Form { Text = "Customization", FormBorderStyle = FormBorderStyle.SizableToolWindow, ShowInTaskbar = false, StartPosition = FormStartPosition.Manual, Owner = dgv?.FindForm(),
                Bounds = CustomizationFormBounds.IsEmpty ? new Rectangle(Cursor.Position, new Size(216, 178)) : CustomizationFormBounds };
            form.Controls.Add(list);
            form.Show();
        }

        /// <summary>pt is in the grid control's client coordinates.</summary>
        public GridHitInfo CalcHitInfo(Point pt)
        {
            var hit = new GridHitInfo();
            if (dgv == null) return hit;
            DataGridView.HitTestInfo h = dgv.HitTest(pt.X - dgv.Left, pt.Y - dgv.Top);
            hit.Column = ColumnAt(h.ColumnIndex);
            hit.InColumn = h.Type == DataGridViewHitTestType.ColumnHeader && hit.Column != null;
            return hit;
        }

        // ---- display ----
        internal void Attach(DataGridView grid)
        {
            HideEditor();
            dgv = grid;
            LayoutShown();
        }

        bool ReadOnlyCell(GridColumn c) => OptionsBehavior.ReadOnly || c.OptionsColumn.ReadOnly;
        int DisplayIndex(GridColumn c) => dgv == null || c == null ? -1 : dgv.Columns.Cast<DataGridViewColumn>().Where(x => x.Tag == c).Select(x => x.Index).DefaultIfEmpty(-1).First();
        GridColumn ColumnAt(int index) => index >= 0 && index < dgv.ColumnCount ? dgv.Columns[index].Tag as GridColumn : null;

        // Changing the DataGridView from inside one of its own events can be refused as re-entrant; then it is done right after.
        void Ui(Action a)
        {
            try { a(); }
            catch (InvalidOperationException) when (dgv.IsHandleCreated) { dgv.BeginInvoke(a); }
        }

        internal override void Bind() { HideEditor(); base.Bind(); }
        internal override void BeforeFocusChange() => CloseEditor();

        internal override void LayoutShown()
        {
            if (dgv == null) return;
            CloseEditor();
            List<GridColumn> cols = VisibleColumns.ToList();
            Ui(() =>
            {
                syncing = true;
                try
                {
                    if (!dgv.Columns.Cast<DataGridViewColumn>().Select(x => x.Tag).SequenceEqual(cols))
                    {
                        dgv.Columns.Clear();
                        foreach (GridColumn c in cols) dgv.Columns.Add(new DataGridViewTextBoxColumn { Tag = c, SortMode = DataGridViewColumnSortMode.Programmatic });
                    }
                    foreach (DataGridViewColumn col in dgv.Columns)
                    {
                        var c = (GridColumn)col.Tag;
                        col.HeaderText = c.HeaderText;
                        col.Width = Math.Max(c.Width, col.MinimumWidth);
                        col.HeaderCell.SortGlyphDirection = c.SortOrder == ColumnSortOrder.Ascending ? SortOrder.Ascending : c.SortOrder == ColumnSortOrder.Descending ? SortOrder.Descending : SortOrder.None;
                        HorzAlignment a = c.AppearanceCell.Options.UseTextOptions ? c.AppearanceCell.TextOptions.HAlignment : HorzAlignment.Default;
                        col.DefaultCellStyle.Alignment = a == HorzAlignment.Center ? DataGridViewContentAlignment.MiddleCenter : a == HorzAlignment.Far ? DataGridViewContentAlignment.MiddleRight : DataGridViewContentAlignment.MiddleLeft;
                    }
                    dgv.AutoSizeColumnsMode = OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
                    dgv.AllowUserToOrderColumns = OptionsCustomization.AllowColumnMoving;
                    dgv.MultiSelect = OptionsSelection.MultiSelect;
                }
                finally { syncing = false; }
            });
            ShowFilterRow();
        }

        void OnFilterRowToggled()
        {
            if (!OptionsView.ShowAutoFilterRow && AutoFilter.Count > 0) { AutoFilter.Clear(); RefreshData(); }
            ShowFilterRow();
        }

        void ShowFilterRow()
        {
            Panel row = GridControl?.FilterRow;
            if (row == null || dgv == null) return;
            row.Visible = OptionsView.ShowAutoFilterRow;
            List<GridColumn> cols = VisibleColumns.ToList();
            if (!row.Controls.Cast<Control>().Select(x => x.Tag).SequenceEqual(cols))
            {
                foreach (Control old in row.Controls.Cast<Control>().ToList()) old.Dispose();
                foreach (GridColumn c in cols)
                {
                    var box = new TextBox { Tag = c, Enabled = c.OptionsFilter.AllowAutoFilter, Text = AutoFilter.TryGetValue(c, out string t) ? t : "" };
                    box.TextChanged += (s, e) => { AutoFilter[c] = box.Text; RefreshData(); };
                    row.Controls.Add(box);
                }
            }
            PlaceFilterRow();
        }

        internal void PlaceFilterRow()
        {
            Panel row = GridControl?.FilterRow;
            if (row == null || !row.Visible || dgv == null) return;
            foreach (Control box in row.Controls)
            {
                int i = DisplayIndex((GridColumn)box.Tag);
                Rectangle r = i < 0 ? Rectangle.Empty : dgv.GetColumnDisplayRectangle(i, false);
                box.Visible = r.Width > 0;
                box.SetBounds(r.X, 0, r.Width, row.Height);
            }
        }

        internal void OnScroll() { CloseEditor(); PlaceFilterRow(); }

        internal override void RowsShown()
        {
            if (dgv == null) return;
            if (editor != null && IndexOf(editorRow) < 0) HideEditor();
            Ui(() =>
            {
                syncing = true;
                try
                {
                    int n = dgv.ColumnCount > 0 ? RowCount : 0;
                    if (dgv.RowCount != n) dgv.RowCount = n;
                    dgv.Invalidate();
                }
                finally { syncing = false; }
                FocusShown();
                SelectionShown();
            });
        }

        internal override void FocusShown()
        {
            if (dgv == null || dgv.RowCount != RowCount) return;
            int ci = DisplayIndex(FocusedColumn), h = FocusedRowHandle;
            Ui(() =>
            {
                syncing = true;
                try { if (dgv.RowCount == RowCount) dgv.CurrentCell = h >= 0 && ci >= 0 ? dgv[ci, h] : null; }
                finally { syncing = false; }
            });
        }

        internal override void SelectionShown()
        {
            if (dgv == null || dgv.RowCount != RowCount) return;
            var sel = new HashSet<int>(GetSelectedRows());
            Ui(() =>
            {
                syncing = true;
                try { for (int i = 0; i < dgv.RowCount; i++) if (dgv.Rows[i].Selected != sel.Contains(i)) dgv.Rows[i].Selected = sel.Contains(i); }
                finally { syncing = false; }
            });
        }

        internal void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
        {
            GridColumn c = ColumnAt(e.ColumnIndex);
            if (c != null) e.Value = c.ColumnEdit is RepositoryItemCheckEdit ? "" : c.Text(GetRowCellValue(e.RowIndex, c));
        }

        internal void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            GridColumn c = ColumnAt(e.ColumnIndex);
            if (c == null) return;
            if (e.RowIndex < 0)
            {
                if (CustomDrawColumnHeader == null) return;
                var a = new ColumnHeaderCustomDrawEventArgs(e.Graphics, e.CellBounds, c);
                CustomDrawColumnHeader(this, a);
                e.Handled = a.Handled;
                return;
            }
            object v = GetRowCellValue(e.RowIndex, c);
            Rectangle b = e.CellBounds;
            if (c.ColumnEdit is RepositoryItemCheckEdit ce)
            {
                e.PaintBackground(e.ClipBounds, (e.State & DataGridViewElementStates.Selected) != 0);
                ControlPaint.DrawCheckBox(e.Graphics, b.X + (b.Width - 13) / 2, b.Y + (b.Height - 13) / 2, 13, 13, ce.IsChecked(v) ? ButtonState.Checked | ButtonState.Flat : ButtonState.Flat);
                e.Handled = true;
            }
            else if (c.ColumnEdit is RepositoryItemImageComboBox ic && ic.SmallImages is ImageList il && ic.Find(v) is ImageComboBoxItem item && item.ImageIndex >= 0 && item.ImageIndex < il.Images.Count)
            {
                e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
                e.Graphics.DrawImage(il.Images[item.ImageIndex], b.X + 2, b.Y + (b.Height - il.ImageSize.Height) / 2);
                e.Handled = true;
            }
        }

        internal void OnCurrentCellChanged()
        {
            if (syncing || dgv?.CurrentCell == null) return;
            int h = dgv.CurrentCell.RowIndex;
            GridColumn c = ColumnAt(dgv.CurrentCell.ColumnIndex);
            if (h != FocusedRowHandle && !MoveFocus(h, false)) { FocusShown(); return; }
            if (c != null && c != FocusedColumn) SetFocusedColumn(c, false);
        }

        internal void OnDisplaySelectionChanged()
        {
            if (!syncing && dgv != null && OptionsSelection.MultiSelect) SetSelection(dgv.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index));
        }

        internal void OnCellClick(DataGridViewCellEventArgs e)
        {
            GridColumn c = ColumnAt(e.ColumnIndex);
            if (c == null || e.RowIndex < 0 || e.RowIndex != FocusedRowHandle || (Control.ModifierKeys & (Keys.Control | Keys.Shift)) != 0) return;
            if (c.ColumnEdit is RepositoryItemCheckEdit) ToggleCheck(c); else ShowEditor();
        }

        internal void OnKeyDown(KeyEventArgs e)
        {
            GridColumn c = FocusedColumn;
            if (c == null || FocusedRowHandle < 0) return;
            if (e.KeyCode == Keys.Space && c.ColumnEdit is RepositoryItemCheckEdit) ToggleCheck(c);
            else if (e.KeyCode == Keys.F2) ShowEditor();
            else return;
            e.Handled = true;
        }

        void ToggleCheck(GridColumn c)
        {
            var ce = (RepositoryItemCheckEdit)c.ColumnEdit;
            if (!OptionsBehavior.Editable || !c.OptionsColumn.AllowEdit || ReadOnlyCell(c)) return;
            ce.OnClick(this);
            if (!ce.OnValidating(this)) return;
            int h = FocusedRowHandle;
            SetRowCellValue(h, c, ce.IsChecked(GetRowCellValue(h, c)) ? ce.ValueUnchecked : ce.ValueChecked);
            ce.OnChanged(this);
        }

        internal void OnHeaderClick(DataGridViewCellMouseEventArgs e)
        {
            GridColumn c = ColumnAt(e.ColumnIndex);
            if (c == null || e.Button != MouseButtons.Left || !OptionsCustomization.AllowSort || c.OptionsColumn.AllowSort == DefaultBoolean.False) return;
            ColumnSortOrder order = c.SortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
            BeginUpdate();
            try
            {
                // Without Shift, every other column's sort order is cleared here, including any
                // grouping columns, whereas DevExpress keeps the sort of grouped columns.
                if ((Control.ModifierKeys & Keys.Shift) == 0) foreach (GridColumn x in Columns) if (x != c) x.SortOrder = ColumnSortOrder.None;
                c.SortOrder = order;
            }
            finally { EndUpdate(); }
        }

        internal void OnColumnResized(DataGridViewColumn col)
        {
            if (!syncing && col.Tag is GridColumn c) c.width = col.Width;
            PlaceFilterRow();
        }

        internal void OnColumnMoved()
        {
            if (syncing || dgv == null) return;
            foreach (DataGridViewColumn col in dgv.Columns) ((GridColumn)col.Tag).visibleIndex = col.DisplayIndex;
        }

        internal void OnDoubleClick(EventArgs e) => DoubleClick?.Invoke(this, e);
        internal void OnMouseDown(MouseEventArgs e) => MouseDown?.Invoke(this, e);
    }
}
