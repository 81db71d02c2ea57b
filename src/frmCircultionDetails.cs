/*
 * A dialog for editing copy counts held in two caller-supplied DataSets: one row per user on the
 * first tab and one row per group on the second. The constructor keeps references to the caller's
 * DataSets, and Load binds the first table of each to its grid, so any edits change the caller's
 * data directly. ForUpdate decides whether the grids and the Add, Remove and OK buttons can be
 * used. Adding groups goes through a group-picker dialog and appends only groups not already
 * listed. Cancel hides the form and sets isCancel, while OK commits any open cell edit and closes.
 */
using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using Shared;
using Utilities;
using WMsg;

namespace Transmittal
{
    public partial class frmCircultionDetails : Form
    {
        #region Variables
        /// <summary>
        /// Its starting empty DataSet is replaced by the caller's in the constructor. Only
        /// Tables[0] is bound, and the grid columns read USER_NAME, LOGIN_NAME and NO_OF_COPIES.
        /// </summary>
        public DataSet oDsCirc = new DataSet();
        /// <summary>
        /// Tables[0] must have GROUP_CODE, GROUP_DESC and NO_OF_COPIES columns, because Load binds
        /// it and the add handler fills these fields.
        /// </summary>
        private DataSet oDsGrpCirculations_Dtls = null;
        private Tools oTools;
        /// <summary>
        /// Only the Cancel handler sets this. That handler hides the form rather than disposing it,
        /// so the caller can still read the flag.
        /// </summary>
        public bool isCancel = false;
        /// <summary>
        /// Only Load reads this flag, so it must be set before the form is first shown.
        /// </summary>
        public bool ForUpdate = false;
        #endregion

        #region Contructor
        public frmCircultionDetails(ref Tools roTools, ref DataSet oDsCirculation, ref DataSet oDsGrp_Circulation)
        {
            // The designer builds the controls before the fields are assigned, so Load finds both
            // grids ready to bind.
            InitializeComponent();
            oTools = roTools;
            oDsCirc = oDsCirculation;
            oDsGrpCirculations_Dtls = oDsGrp_Circulation;
        }
        #endregion

        #region Events
        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                isCancel = true;
                // Hide does not close the form, so the instance and its bound data stay usable by
                // the caller.
                this.Hide();
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "btnCancel_Click", this.Name, "Transmittal");
                }
                catch { }
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                // PostEditor writes a value still open in a spin editor into the bound row.
                // Without it, the last copy count typed would not reach the DataSet.
                gridView.PostEditor();
                gvGroupCirculation.PostEditor();
                this.Close();
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                }
                catch { }
            }
        }

        #endregion

        private void frmCircultionDetails_Load(object sender, EventArgs e)
        {
            try
            {
                tab_Circulation.SelectedTab = tbpUser;
                grdCirculationDetails.MainView = gridView;
                // If the DataSet has no tables, this throws, and the catch only logs the error.
                grdCirculationDetails.DataSource = oDsCirc.Tables[0].DefaultView;

                grdGroupCirculationDetails.MainView = gvGroupCirculation;
                grdGroupCirculationDetails.DataSource = oDsGrpCirculations_Dtls.Tables[0].DefaultView;

                // In read-only mode, OK is also disabled, so the dialog can only be left through
                // Cancel or the window frame.
                if (ForUpdate)
                {
                    btnAddGroup.Enabled = true;
                    btnRemoveGrps.Enabled = true;
                    btnOk.Enabled = true;
                    gridView.OptionsBehavior.Editable = true;
                    gvGroupCirculation.OptionsBehavior.Editable = true;
                }
                else
                {
                    btnAddGroup.Enabled = false;
                    btnRemoveGrps.Enabled = false;
                    btnOk.Enabled = false;
                    gridView.OptionsBehavior.Editable = false;
                    gvGroupCirculation.OptionsBehavior.Editable = false;
                }

                CWEIManager objSecurity = null;
                object objFormInstance = null;
                objSecurity = new CWEIManager(ref oTools);
                objFormInstance = this;
                string strSecurityMessage = string.Empty;

                // The security manager gets the module name, the form name and this form by
                // reference. A result other than 1 leads to no action here.
                if (objSecurity.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name, this.Name, ref objFormInstance, ref strSecurityMessage) != 1)
                {
                }
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                }
                catch { }
            }
        }

        private void btnAddGroup_Click(object sender, EventArgs e)
        {

            try
            {
                DataRow[] drSelected = null;
                frmGroupList frm = new frmGroupList(ref oTools);
                frm.ShowDialog();

                if (frm.oDsGroups != null && frm.oDsGroups.Tables.Count > 0 && frm.oDsGroups.Tables[0].Rows.Count>0 )
                {
                    // Only rows whose CHK value is 1 count as picked. If the picker returns no
                    // table or no rows, drSelected stays null and nothing is added.
                    drSelected = frm.oDsGroups.Tables[0].Select("CHK = 1");
                }

                if (drSelected != null && drSelected.Length > 0)
                {
                    string group_code = string.Empty;
                    for (int cnt = 0; cnt < drSelected.Length; cnt++)
                    {
                        // The code passes through CompileSQL before it is used both in the Select
                        // filter and in the stored row, so lookups and stored values take the same
                        // form.
                        group_code = oTools.CompileSQL(drSelected[cnt]["GROUP_CODE"].ToString().Trim());

                        DataRow[] drRows = null;

                        // When the group table is empty, drRows stays null and the group is added
                        // without a lookup. For example, picking A and B while A is listed adds
                        // only B.
                        if (oDsGrpCirculations_Dtls != null && oDsGrpCirculations_Dtls.Tables.Count > 0 && oDsGrpCirculations_Dtls.Tables[0].Rows.Count > 0)
                            drRows = oDsGrpCirculations_Dtls.Tables[0].Select("GROUP_CODE = '" + group_code + "'");

                        if (drRows == null || drRows.Length == 0)
                        {
                            DataRow dr = oDsGrpCirculations_Dtls.Tables[0].NewRow();
                            dr["GROUP_CODE"] = group_code;
                            dr["GROUP_DESC"] = oTools.CompileSQL(drSelected[cnt]["GROUP_DESC"].ToString().Trim());
                            // The copy count starts as DBNull for the user to fill in through the
                            // spin editor, which allows 0 to 999.
                            dr["NO_OF_COPIES"] = DBNull.Value;
                            oDsGrpCirculations_Dtls.Tables[0].Rows.Add(dr);
                            // AcceptChanges marks the new row as Unchanged, so the row will not
                            // show as Added in the table's change tracking.
                            oDsGrpCirculations_Dtls.Tables[0].AcceptChanges();
                        }
                    }

                    grdGroupCirculationDetails.RefreshDataSource();
                }
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void btnRemoveGrps_Click(object sender, EventArgs e)
        {
            try
            {
                
                    // The view allows multi-select, so several groups can be removed at once.
                    if (gvGroupCirculation.SelectedRowsCount > 0)
                    {
                        if (MessageBox.Show(MsgManager.GetMessage("M_367"), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            gvGroupCirculation.DeleteSelectedRows();
                            // Committing here removes the deleted rows from the table entirely,
                            // instead of leaving them marked as Deleted.
                            oDsGrpCirculations_Dtls.AcceptChanges();
                        }
                    }
                    else
                    {
                        MessageBox.Show(MsgManager.GetMessage("M_2827"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
