/*
 * Shows a message with an icon, a button row chosen by UIFrom and an optional grid of detail rows.
 * The caller sets the public fields after construction and before showing the form, because all
 * controls are built in OnLoad from their values. The DialogResult property then gives the chosen
 * button's name as text, for example "Yes".
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Shared;

namespace Utilities
{
    /// <summary>
    /// A question with the rows it is about, shown on request ("Show Details"). The buttons follow UIFrom:
    /// "frmTransmittal" Yes / No / Ignore, otherwise OK / Cancel; "TransDocLcs" also offers "Do not show again" (iDontShow).
    /// DialogResult is the name of the button chosen ("OK", "Cancel", "Yes", "No", "Ignore").
    /// </summary>
    public class frmMessageDetails : Form
    {
        public string sShowMessage = string.Empty;
        public string sDetailedMsg = string.Empty;
        public string UIFrom = string.Empty;
        public DataSet oDsDetails;
        public DataSet oDsValues;
        /// <summary>1 when "Do not show again" was ticked.</summary>
        public int iDontShow;
        private readonly MessageBoxIcon eIcon;
        private readonly Tools oTools;

        public frmMessageDetails(MessageBoxIcon eIcon, ref Tools roTools)
        {
            this.eIcon = eIcon;
            oTools = roTools;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.Sizable;
            MinimizeBox = false;
            ShowInTaskbar = false;
            Size = new Size(560, 210);
        }

        /// <summary>
        /// Because this uses new, it hides Form.DialogResult only for callers holding this type;
        /// code that holds the form as Form still gets the enum.
        /// </summary>
        public new string DialogResult
        {
            get { return base.DialogResult.ToString(); }
        }

        protected override void OnLoad(EventArgs e)
        {
            Text = oTools != null ? oTools.ApplicationName : "Message";
            // Warning shares Exclamation's enum value and Stop shares Error's, so they pick those
            // icons; every other value shows Information.
            Icon oIcon = eIcon == MessageBoxIcon.Question ? SystemIcons.Question : eIcon == MessageBoxIcon.Exclamation ? SystemIcons.Exclamation
                : eIcon == MessageBoxIcon.Error ? SystemIcons.Error : SystemIcons.Information;
            // oDsDetails wins when both are set, and only its first table is shown.
            DataSet oDs = oDsDetails ?? oDsValues;
            DataGridView oGrid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false, Visible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells };
            if (oDs != null && oDs.Tables.Count > 0) oGrid.DataSource = oDs.Tables[0];
            Label oDetail = new Label { Text = sDetailedMsg, Dock = DockStyle.Top, Height = 24, Visible = false };
            Panel oTop = new Panel { Dock = DockStyle.Top, Height = 90 };
            oTop.Controls.Add(new Label { Text = sShowMessage, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft });
            oTop.Controls.Add(new PictureBox { Image = oIcon.ToBitmap(), Dock = DockStyle.Left, Width = 56, SizeMode = PictureBoxSizeMode.CenterImage });
            FlowLayoutPanel oButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            // Buttons go into a right-to-left flow, so the first added sits rightmost. Reading
            // from the left, the transmittal set shows Yes, No, Ignore and the other set shows OK,
            // Cancel, with Show Details and the check box further left.
            System.Windows.Forms.DialogResult[] aeResults = UIFrom == "frmTransmittal"
                ? new[] { System.Windows.Forms.DialogResult.Ignore, System.Windows.Forms.DialogResult.No, System.Windows.Forms.DialogResult.Yes }
                : new[] { System.Windows.Forms.DialogResult.Cancel, System.Windows.Forms.DialogResult.OK };
            foreach (System.Windows.Forms.DialogResult eResult in aeResults)
                oButtons.Controls.Add(new Button { Text = eResult.ToString(), DialogResult = eResult, Width = 80 });
            if (oDs != null && oDs.Tables.Count > 0)
            {
                Button oShow = new Button { Text = "Show Details", Width = 100 };
                oShow.Click += delegate
                {
                    // The grid and the detail line toggle together, and the form grows from 210 to
                    // 460 pixels high while they are visible.
                    oGrid.Visible = oDetail.Visible = !oGrid.Visible;
                    Height = oGrid.Visible ? 460 : 210;
                    oShow.Text = oGrid.Visible ? "Hide Details" : "Show Details";
                };
                oButtons.Controls.Add(oShow);
            }
            if (UIFrom == "TransDocLcs")
            {
                CheckBox oDont = new CheckBox { Text = "Do not show again", AutoSize = true, Margin = new Padding(12, 8, 3, 3) };
                // iDontShow follows every tick change, so its last value holds whichever button
                // closes the form.
                oDont.CheckedChanged += delegate { iDontShow = oDont.Checked ? 1 : 0; };
                oButtons.Controls.Add(oDont);
            }
            // Docked controls are laid out from the last added back to the first. The buttons take
            // the bottom edge and the top panel the top edge, the detail label docks beneath that
            // panel, and the filling grid gets the rest.
            Controls.Add(oGrid);
            Controls.Add(oDetail);
            Controls.Add(oTop);
            Controls.Add(oButtons);
            base.OnLoad(e);
        }
    }
}
