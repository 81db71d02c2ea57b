/*
 * Shows a DataTable through a DataView, so typing in the filter box only hides rows and leaves the
 * table untouched. OK, or a double-click on a data row when picking, copies the selected rows into
 * SelectedRows before the form closes. Cancel closes without that copy, so SelectedRows stays
 * empty. Pick runs this as a modal dialog and returns the chosen rows as a new table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace Nucleus_GateWay
{
    /// <summary>
    /// The list dialog of the gateway, search and picker classes: a grid of a table with a filter box that narrows
    /// the rows on every column, and OK / Cancel. SelectedRows holds the picked rows after OK.
    /// </summary>
    public class GridDialog : Form
    {
        private readonly DataGridView oGrid = new DataGridView();
        private readonly TextBox txtFilter = new TextBox();
        private readonly DataTable oTable;
        public List<DataRow> SelectedRows = new List<DataRow>();

        public GridDialog(string sCaption, DataTable oDt, bool bMultiSelect, bool bPick)
        {
            oTable = oDt;
            Text = sCaption;
            Width = 720;
            Height = 460;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            oGrid.Dock = DockStyle.Fill;
            oGrid.ReadOnly = true;
            oGrid.AllowUserToAddRows = false;
            oGrid.AllowUserToDeleteRows = false;
            oGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            oGrid.MultiSelect = bMultiSelect;
            oGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            oGrid.DataSource = new DataView(oDt);
            // RowIndex is -1 on the header row, so double-clicking the header does nothing.
            oGrid.CellDoubleClick += (s, e) => { if (bPick && e.RowIndex >= 0) Close(DialogResult.OK); };
            txtFilter.Dock = DockStyle.Top;
            txtFilter.TextChanged += (s, e) => ApplyFilter();
            FlowLayoutPanel oButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button btnOk = new Button { Text = "OK" };
            btnOk.Click += (s, e) => Close(DialogResult.OK);
            oButtons.Controls.Add(btnCancel);
            oButtons.Controls.Add(btnOk);
            // The Fill grid is added first because WinForms docks later-added controls first. The
            // filter box and button bar therefore take the top and bottom edges, and the grid
            // fills what remains.
            Controls.Add(oGrid);
            if (bPick) Controls.Add(txtFilter);
            Controls.Add(oButtons);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        private void ApplyFilter()
        {
            // Quotes are doubled and the LIKE wildcards are wrapped in brackets so they match
            // literally. For example, 50% becomes 50[%], and the filter reads CONVERT([DOC_NO],
            // 'System.String') LIKE '%50[%]%' OR ... across every column.
            string s = txtFilter.Text.Replace("'", "''").Replace("[", "[[]").Replace("*", "[*]").Replace("%", "[%]");
            ((DataView)oGrid.DataSource).RowFilter = s.Length == 0 ? string.Empty : string.Join(" OR ",
                oTable.Columns.Cast<DataColumn>().Select(c => "CONVERT([" + c.ColumnName + "], 'System.String') LIKE '%" + s + "%'"));
        }

        private void Close(DialogResult eResult)
        {
            // Only rows visible under the current filter can be selected. Setting DialogResult is
            // what ends the modal loop.
            SelectedRows = oGrid.SelectedRows.Cast<DataGridViewRow>().Select(r => ((DataRowView)r.DataBoundItem).Row).ToList();
            DialogResult = eResult;
        }

        /// <summary>Shows the rows; the picked rows (copies, same columns) or null when cancelled.</summary>
        public static DataTable Pick(string sCaption, DataTable oDt, bool bMultiSelect)
        {
            using (GridDialog oDlg = new GridDialog(sCaption, oDt, bMultiSelect, true))
            {
                if (oDlg.ShowDialog() != DialogResult.OK) return null;
                // OK with nothing selected gives an empty table with the same columns, not null.
                DataTable oResult = oDt.Clone();
                foreach (DataRow r in oDlg.SelectedRows) oResult.ImportRow(r);
                return oResult;
            }
        }
    }
}
