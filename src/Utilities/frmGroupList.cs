/*
 * Builds a modal picker over every row of USER_GROUP_MSTR. The constructor loads the rows into a
 * private data set with a CHK column starting at 0, and binds them to a grid with a tick box and a
 * read-only description. Only the OK click publishes that data set through oDsGroups, so after
 * Cancel it stays null.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Shared;

namespace Utilities
{
    /// <summary>Picks user groups (USER_GROUP_MSTR): oDsGroups holds GROUP_CODE, GROUP_DESC and CHK (1 ticked) after OK, null after Cancel.</summary>
    public class frmGroupList : Form
    {
        public DataSet oDsGroups;
        private readonly DataSet oDsList = new DataSet();

        public frmGroupList(ref Tools roTools)
        {
            Text = "User Groups";
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(420, 400);
            ShowInTaskbar = false;
            string sErr = string.Empty;
            // On failure the error is only shown and oDsList gets no table. The grid is then left
            // unbound, and OK still hands back a data set with no tables.
            if (roTools.GetData(roTools.Native, new string[] { "*,SELECT 0 AS CHK, GROUP_CODE, GROUP_DESC FROM USER_GROUP_MSTR ORDER BY GROUP_DESC" }, ref oDsList, ref sErr) != 1)
                MessageBox.Show(sErr, roTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            DataGridView oGrid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, AutoGenerateColumns = false };
            // FalseValue 0 and TrueValue 1 keep CHK as the integers the query produced, so callers
            // test CHK = 1.
            oGrid.Columns.Add(new DataGridViewCheckBoxColumn { DataPropertyName = "CHK", HeaderText = "", Width = 30, FalseValue = 0, TrueValue = 1, AutoSizeMode = DataGridViewAutoSizeColumnMode.None });
            oGrid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "GROUP_DESC", HeaderText = "Group", ReadOnly = true });
            if (oDsList.Tables.Count > 0) oGrid.DataSource = oDsList.Tables[0];
            FlowLayoutPanel oButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            Button oCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button oOk = new Button { Text = "OK", DialogResult = DialogResult.OK };
            oOk.Click += delegate
            {
                // EndEdit pushes a tick still being edited into the bound row before it is handed
                // out, and AcceptChanges then marks every row unchanged.
                oGrid.EndEdit();
                oDsList.AcceptChanges();
                oDsGroups = oDsList;
            };
            oButtons.Controls.Add(oCancel);
            oButtons.Controls.Add(oOk);
            Controls.Add(oGrid);
            Controls.Add(oButtons);
            AcceptButton = oOk;
            CancelButton = oCancel;
        }
    }
}
