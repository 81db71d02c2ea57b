/*
 * Shows a caption, a read-only full-row grid and an OK button in a dialog. The constructor builds
 * the controls first, then binds the grid to the first table's default view only when a table
 * exists.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Utilities
{
    /// <summary>Read-only list of rows (the first table of a data set) under a caption, ordered by a key column; id columns (*_ID) are not shown.</summary>
    public class frmHelpGrid : Form
    {
        public frmHelpGrid(string sCaption, DataSet oDs, string sKeyColumn)
        {
            Text = "Details";
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(720, 420);
            MinimizeBox = false;
            ShowInTaskbar = false;
            DataGridView oGrid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            Button oOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right, Width = 90 };
            Panel oBottom = new Panel { Dock = DockStyle.Bottom, Height = 34, Padding = new Padding(6) };
            oBottom.Controls.Add(oOk);
            Controls.Add(oGrid);
            Controls.Add(oBottom);
            Controls.Add(new Label { Text = sCaption, Dock = DockStyle.Top, Height = 32, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(6, 0, 0, 0) });
            AcceptButton = oOk;
            if (oDs == null || oDs.Tables.Count == 0) return;
            DataView oDv = oDs.Tables[0].DefaultView;
            // The brackets let a key column with spaces or other special characters work in the
            // sort expression. An empty or absent key keeps the table's own row order, and the
            // sort is set on the table's shared DefaultView.
            if (!string.IsNullOrEmpty(sKeyColumn) && oDs.Tables[0].Columns.Contains(sKeyColumn)) oDv.Sort = "[" + sKeyColumn + "]";
            // Columns are generated only during binding, so they are hidden once binding
            // completes. The test ignores case, so CUSTOMER_ID and order_id are both hidden while
            // IDENTITY stays visible.
            oGrid.DataBindingComplete += delegate
            {
                foreach (DataGridViewColumn oCol in oGrid.Columns) if (oCol.DataPropertyName.ToUpper().EndsWith("_ID")) oCol.Visible = false;
            };
            oGrid.DataSource = oDv;
        }
    }
}
