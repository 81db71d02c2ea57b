/*
 * Builds a checklist dialog of fixed distribution options, pre-ticked from the caller's current
 * option rows, and turns the ticked rows into a new DISTRIBUTION_OPTION table when OK is pressed.
 * The constructor fills the bound table oDtOptions, the grid edits it in place, and Collect reads
 * it back into oDsDistOption.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Shared;

namespace Transmittal
{
    /// <summary>
    /// The distribution options of a transmittal: which kinds of files go out with its documents, each with or without
    /// their reference documents. Opens with the current rows (DOC_TYPE, NEED_REF_DOC) checked; after OK, oDsDistOption
    /// holds the checked ones.
    /// </summary>
    public class frmDistributionOption : Form
    {
        /// <summary>
        /// Stays null until OK succeeds; each successful OK replaces it with a new DataSet.
        /// </summary>
        public DataSet oDsDistOption;
        private Tools oTools;
        private readonly DataTable oDtOptions = new DataTable("OPTIONS");
        // DOC_TYPE codes and names as the transmittal window shows them (bindDistributionOption)
        private static readonly object[][] aOptions = { new object[] { 1, "Documents" }, new object[] { -1, "Reference Documents" }, new object[] { 6, "Attachments" },
            new object[] { 18, "Transmittal Attachments" }, new object[] { 7, "Comments" }, new object[] { 5, "Client Comments" },
            new object[] { 3, "Squad Check Comments" }, new object[] { 8, "Specter" }, new object[] { 9, "Markups" } };

        public frmDistributionOption(ref Tools roTools, DataSet oDsCurrent)
        {
            oTools = roTools;
            Text = "Distribution Options";
            Width = 460;
            Height = 380;
            StartPosition = FormStartPosition.CenterParent;
            oDtOptions.Columns.Add("SELECTED", typeof(bool));
            oDtOptions.Columns.Add("DOC_TYPE", typeof(int));
            oDtOptions.Columns.Add("DESCRIPTION", typeof(string));
            oDtOptions.Columns.Add("NEED_REF_DOC", typeof(bool));
            // Only the first table of oDsCurrent is read; with no DataSet or no table, every
            // option starts unticked.
            DataTable oDtCur = oDsCurrent != null && oDsCurrent.Tables.Count > 0 ? oDsCurrent.Tables[0] : null;
            foreach (object[] a in aOptions)
            {
                // Deleted rows are skipped because reading their fields throws; when several rows
                // share a DOC_TYPE, the first one wins.
                DataRow oCur = oDtCur == null ? null : oDtCur.Rows.Cast<DataRow>().FirstOrDefault(r => r.RowState != DataRowState.Deleted && oTools.ConvertToInt(r["DOC_TYPE"].ToString()) == (int)a[0]);
                // For example, a current row with DOC_TYPE 6 and NEED_REF_DOC 1 ticks both boxes
                // of Attachments; a DOC_TYPE missing from the current rows leaves both boxes
                // unticked.
                oDtOptions.Rows.Add(oCur != null, a[0], a[1], oCur != null && oTools.ConvertToInt(oCur["NEED_REF_DOC"].ToString()) == 1);
            }
            DataGridView oGrid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, DataSource = oDtOptions };
            // The grid generates its columns during binding, so they can be hidden and renamed
            // only once binding completes.
            oGrid.DataBindingComplete += (s, e) =>
            {
                oGrid.Columns["DOC_TYPE"].Visible = false;
                oGrid.Columns["DESCRIPTION"].ReadOnly = true;
                oGrid.Columns["SELECTED"].HeaderText = "Send";
                oGrid.Columns["DESCRIPTION"].HeaderText = "Files";
                oGrid.Columns["NEED_REF_DOC"].HeaderText = "With reference documents";
            };
            FlowLayoutPanel oButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button btnOk = new Button { Text = "OK" };
            // EndEdit commits a checkbox that is still being edited. The dialog closes only when
            // Collect returns 1; otherwise it stays open.
            btnOk.Click += (s, e) => { oGrid.EndEdit(); if (Collect() == 1) DialogResult = DialogResult.OK; };
            oButtons.Controls.Add(btnCancel);
            oButtons.Controls.Add(btnOk);
            Controls.Add(oGrid);
            Controls.Add(oButtons);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        private int Collect()
        {
            try
            {
                // Pushes any uncommitted row edit into oDtOptions before its rows are read.
                BindingContext[oDtOptions].EndCurrentEdit();
                DataTable oDt = new DataTable("DISTRIBUTION_OPTION");
                oDt.Columns.Add("DOC_TYPE", typeof(int));
                oDt.Columns.Add("NEED_REF_DOC", typeof(int));
                // Ticked Documents with reference documents and ticked Comments without them give
                // rows (1, 1) and (7, 0); a DBNull flag is not a bool, so it counts as unticked.
                foreach (DataRow r in oDtOptions.Rows)
                    if (r["SELECTED"] is bool && (bool)r["SELECTED"]) oDt.Rows.Add(r["DOC_TYPE"], r["NEED_REF_DOC"] is bool && (bool)r["NEED_REF_DOC"] ? 1 : 0);
                oDsDistOption = new DataSet();
                oDsDistOption.Tables.Add(oDt);
                return 1;
            }
            catch (Exception ex)
            {
                // On failure oDsDistOption keeps its earlier value.
                oTools.ErrorLog(ex.ToString(), ex.Message, "Collect", this.Name, "Transmittal");
                return -1;
            }
        }
    }
}
