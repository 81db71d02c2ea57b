/*
 * Tests the grid, tree list and nav bar types the forms are built on; only the editor test shows a
 * window. The constructor fills a three-row table and wires three columns into a grid view on a
 * grid control. Each test binds the table or its default view, then checks how row handles, focus,
 * selection, edits, filters, exports and deletes map back onto the table's rows. All grid state
 * lives in the instance fields, and xUnit builds these anew for every test, so no test sees
 * another's sort, filter or handlers.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraNavBar;
using DevExpress.XtraTreeList;
using Xunit;

namespace Transmittal.Tests
{
    // The DevExpress stand-in (stubs/DevExpress): the grid, tree list and nav bar rules the forms rely on. No window is shown.
    public class DevExpressStandInTests
    {
        readonly DataTable table = new DataTable();
        readonly GridControl grid = new GridControl();
        readonly GridView view = new GridView();
        readonly GridColumn colId = new GridColumn { FieldName = "IDOC_ID", Caption = "Id", VisibleIndex = 0 };
        readonly GridColumn colNo = new GridColumn { FieldName = "DOC_NO", Caption = "Number", VisibleIndex = 1 };
        /// <summary>
        /// The check column's editor maps a stored 1 to checked and 0 to unchecked; the export test
        /// relies on this to print True for a row whose CHK is 1.
        /// </summary>
        readonly GridColumn colChk = new GridColumn { FieldName = "CHK", Caption = "Send", ColumnEdit = new RepositoryItemCheckEdit { ValueChecked = 1, ValueUnchecked = 0 } };

        public DevExpressStandInTests()
        {
            table.Columns.Add("IDOC_ID", typeof(int));
            table.Columns.Add("DOC_NO");
            table.Columns.Add("CHK", typeof(int));
            // Rows go in as 3, 1, 2, so unsorted handle 0 is id 3; CHK is i % 2, giving 1, 1, 0,
            // and DOC_NO is D-3, D-1, D-2.
            foreach (int i in new[] { 3, 1, 2 }) table.Rows.Add(i, "D-" + i, i % 2);
            table.AcceptChanges();
            view.Columns.AddRange(new[] { colId, colNo, colChk });
            // Each test sets DataSource on the grid, and the columns see its rows only through
            // this view.
            grid.MainView = view;
        }

        [Fact]
        public void RowHandlesFollowTheViewsSortAndFilterAndFocusStaysOnItsRow()
        {
            grid.DataSource = table.DefaultView;
            // Binding focuses handle 0, which with no sort is the first inserted row, id 3.
            Assert.Equal(0, view.FocusedRowHandle);
            Assert.Equal(3, view.GetDataRow(0)["IDOC_ID"]);

            // Sorting reorders the handles to ids 1, 2, 3; focus follows its row, so the focused
            // handle moves from 0 to 2.
            colId.SortOrder = ColumnSortOrder.Ascending;
            Assert.Equal(new object[] { 1, 2, 3 }, Enumerable.Range(0, 3).Select(h => view.GetRowCellValue(h, colId)).ToArray());
            Assert.Equal(2, view.FocusedRowHandle); // still the row with IDOC_ID 3
            Assert.Same(colId, view.SortedColumns.Single());

            // The filter hides id 2, leaving two visible handles for ids 1 and 3; the focused row,
            // id 3, stays visible and keeps focus.
            view.ActiveFilterString = "[IDOC_ID] <> 2";
            Assert.Equal(2, view.RowCount);
            Assert.Equal(3, view.GetFocusedDataRow()["IDOC_ID"]);
            Assert.Equal(3, ((DataView)view.DataSource).Count); // the bound view itself is not filtered
            // A handle past the visible rows yields null rather than throwing.
            Assert.Null(view.GetDataRow(5));
        }

        [Fact]
        public void BindingFocusesTheFirstRowAndACellWriteReachesTheRowWithItsEvent()
        {
            int iFocusEvents = 0, iCountEvents = 0;
            DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs changed = null;
            // The handlers are attached before binding so that the binding itself is counted: one
            // focus change and one row count change.
            view.FocusedRowChanged += (s, e) => iFocusEvents++;
            view.RowCountChanged += (s, e) => iCountEvents++;
            view.CellValueChanged += (s, e) => changed = e;
            grid.DataSource = table;
            Assert.Equal((1, 1), (iFocusEvents, iCountEvents));

            // With no sort, handle 1 is table row 1 (id 1), so the write lands there and the event
            // reports that handle and column.
            view.SetRowCellValue(1, colNo, "X-1");
            Assert.Equal("X-1", table.Rows[1]["DOC_NO"]);
            Assert.Equal((1, "Number"), (changed.RowHandle, changed.Column.Caption));
        }

        [Fact]
        public void TheEditorOpenOnACellPostsItsTextAlsoInAReadOnlyColumn()
        {
            // frmReplaceMultipleFiles puts the picked file's name into the open editor of a read-only column.
            using (var form = new Form())
            {
                grid.Dock = DockStyle.Fill;
                form.Controls.Add(grid);
                // The form is shown so the grid has a window in which ShowEditor can open an
                // in-place editor.
                form.Show();
                grid.DataSource = table;
                // ReadOnly is set after binding; ShowEditor still opens on focused row 0, and
                // PostEditor writes the editor's text into table row 0.
                colNo.OptionsColumn.ReadOnly = true;
                view.FocusedColumn = colNo;
                view.ShowEditor();
                view.ActiveEditor.Text = "C:\\new.pdf";
                view.PostEditor();
                Assert.Equal("C:\\new.pdf", table.Rows[0]["DOC_NO"]);
                // Closing the editor leaves no active editor.
                view.CloseEditor();
                Assert.Null(view.ActiveEditor);
            }
        }

        [Fact]
        public void SelectionIsTheFocusedRowUnlessMultiSelectAndDeletingRemovesTheRows()
        {
            grid.DataSource = table.DefaultView;
            // Without MultiSelect the selection is just the focused row, handle 2.
            view.FocusedRowHandle = 2;
            Assert.Equal(new[] { 2 }, view.GetSelectedRows());

            view.OptionsSelection.MultiSelect = true;
            int iEvents = 0;
            view.SelectionChanged += (s, e) => iEvents++;
            // ClearSelection and the two SelectRow calls raise SelectionChanged once each, which
            // gives three events for two selected rows.
            view.ClearSelection();
            view.SelectRow(0);
            view.SelectRow(1);
            Assert.Equal(new[] { 0, 1 }, view.GetSelectedRows());
            Assert.Equal((2, 3), (view.SelectedRowsCount, iEvents));
            view.FocusedRowHandle = 1; // focus moved by code selects that row only
            Assert.Equal(new[] { 1 }, view.GetSelectedRows());

            // Re-selecting handle 0 makes the selection handles 0 and 1 (ids 3 and 1); deleting
            // them leaves only id 2, now at handle 0.
            view.SelectRow(0);
            view.DeleteSelectedRows();
            Assert.Equal(1, view.RowCount);
            Assert.Equal(2, view.GetDataRow(0)["IDOC_ID"]);
        }

        [Fact]
        public void ExportsWriteTheVisibleColumnsInOrderAndTheRowsAsShown()
        {
            grid.DataSource = table.DefaultView;
            // Moving the check column to index 0 and hiding DOC_NO makes the exported columns Send
            // then Id.
            colChk.VisibleIndex = 0;
            colNo.Visible = false;
            // A new directory per run keeps the three export files apart; the finally deletes it
            // with its contents even when an assertion fails.
            string sDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(sDir);
            try
            {
                view.ExportToHtml(Path.Combine(sDir, "g.html"));
                view.ExportToXls(Path.Combine(sDir, "g.xls"));
                view.ExportToPdf(Path.Combine(sDir, "g.pdf"));
                string sHtml = File.ReadAllText(Path.Combine(sDir, "g.html"));
                Assert.Contains("<tr><th>Send</th><th>Id</th></tr>", sHtml);
                // Unsorted, row id 3 comes first, and its CHK of 1 is rendered through the check
                // editor as True.
                Assert.Contains("<tr><td>True</td><td>3</td></tr>", sHtml);
                // The xls file is read as text; an int cell is written with the Number type.
                Assert.Contains("<Cell><Data ss:Type=\"Number\">3</Data></Cell>", File.ReadAllText(Path.Combine(sDir, "g.xls")));
                string sPdf = File.ReadAllText(Path.Combine(sDir, "g.pdf"));
                Assert.StartsWith("%PDF-1.4", sPdf);
                // In the PDF the visible captions form one text line, joined by three spaces.
                Assert.Contains("(Send   Id) Tj", sPdf);
                Assert.EndsWith("%%EOF\n", sPdf);
            }
            finally { Directory.Delete(sDir, true); }
        }

        [Fact]
        public void TheAutoFilterRowFiltersByTheTypedStartAndHidingItDropsTheFilter()
        {
            grid.DataSource = table.DefaultView;
            view.OptionsView.ShowAutoFilterRow = true;
            // Turning the auto filter row on adds one Panel to the grid's controls, holding a
            // TextBox per column tagged with its column; the DOC_NO box is found by that tag.
            TextBox box = grid.Controls.OfType<Panel>().Single().Controls.OfType<TextBox>().Single(b => b.Tag == colNo);
            // Text matches by its start: D-1 keeps only D-1, because D-2 and D-3 do not begin with
            // it.
            box.Text = "D-1";
            Assert.Equal(1, view.RowCount);
            // Hiding the row drops its filter, so all three rows return.
            view.OptionsView.ShowAutoFilterRow = false;
            Assert.Equal(3, view.RowCount);
        }

        [Fact]
        public void TreeListNodesStandForTheRowsOfItsDataSource()
        {
            var tree = new TreeList();
            int iEvents = 0;
            tree.FocusedNodeChanged += (s, e) => iEvents++;
            // Binding makes one node per row of the view, focuses the first node (one
            // FocusedNodeChanged) and selects it.
            tree.DataSource = table.DefaultView;
            Assert.Equal((3, 1, 1), (tree.Nodes.Count, tree.Selection.Count, iEvents));
            Assert.Same(tree.Nodes.FirstNode, tree.FocusedNode);
            Assert.Equal("D-3", tree.Selection[0]["DOC_NO"]);
            // An index past the selection gives null.
            Assert.Null(tree.Selection[1]);

            // Node 1 is row id 1, so SetValue writes through to table row 1.
            tree.Nodes[1].SetValue("DOC_NO", "R-1");
            Assert.Equal("R-1", table.Rows[1]["DOC_NO"]);
            // Deleting the focused D-3 node also removes its row from the table's view, and focus
            // passes to the node now first, R-1.
            tree.DeleteNode(tree.Selection[0]);
            Assert.Equal((2, 2), (tree.Nodes.Count, table.DefaultView.Count));
            Assert.Equal("R-1", tree.FocusedNode["DOC_NO"]);
            // ClearNodes empties both the nodes and the selection.
            tree.ClearNodes();
            Assert.Equal((0, 0), (tree.Nodes.Count, tree.Selection.Count));
        }

        [Fact]
        public void CollapsingANavBarGroupHidesItsContainerAndRaisesGroupCollapsed()
        {
            var bar = new NavBarControl { Width = 200, Height = 400 };
            var group = new NavBarGroup { Caption = "Documents", GroupClientHeight = 100 };
            var container = new NavBarGroupControlContainer();
            // The container is placed in the bar's controls and then tied to the group, whose
            // client height it takes once the bar lays out.
            bar.Controls.Add(container);
            bar.Groups.AddRange(new[] { group });
            group.ControlContainer = container;
            group.Expanded = true;
            NavBarGroup collapsed = null;
            bar.GroupCollapsed += (s, e) => collapsed = e.Group;
            // Layout applies the expanded state, showing the container at 100 pixels.
            bar.PerformLayout();
            Assert.Equal((true, 100), (container.Visible, container.Height));
            // Collapsing hides the container at once and raises GroupCollapsed for this group,
            // with no further layout call.
            group.Expanded = false;
            Assert.Equal((false, group), (container.Visible, collapsed));
        }
    }
}
