using System.Data;
using System.Windows.Forms;
using Shared;

namespace Document
{
    /// <summary>A message over a grid of rows (e.g. documents that block a release); ReleaseTrans is true when the user chose to release anyway.</summary>
    public class frmMessageBoxWithGrid : DocForm
    {
        public string sMessage = string.Empty;
        public DataSet oDsData;
        public bool CallFromTransmittal, ReleaseTrans;

        public frmMessageBoxWithGrid(ref Tools roTools) : base(ref roTools, "Transmittal")
        {
            oGrid.ReadOnly = true;
            Label lbl = new Label { Dock = DockStyle.Top, Height = 48 };
            Controls.Add(lbl);
            AddButton("Cancel", (s, e) => Close());
            Button btnRelease = AddButton("Release", (s, e) => { ReleaseTrans = true; Close(); });
            Load += (s, e) =>
            {
                lbl.Text = sMessage;
                btnRelease.Visible = CallFromTransmittal;
                if (oDsData != null && oDsData.Tables.Count > 0) oGrid.DataSource = oDsData.Tables[0];
            };
        }
    }
}
