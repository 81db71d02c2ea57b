/*
 * Drives the transmittal window through WindowDriver and checks both what the window shows and
 * what lands in the database. Each test opens a new driver whose Answer callback does two things:
 * in any GridDialog it picks the row matching the current sFilter, and it answers Yes to every
 * other dialog. Pick sets that filter before clicking the button that opens the grid. TestData
 * creates users, projects, types, lists and stored transmittals through the driver's Tools, and
 * w.Query reads the tables back with @p0-style parameters. OpenByNumber loads a stored transmittal
 * by its number and is the starting point for the open, edit and delete tests.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Nucleus_GateWay;
using Xunit;

namespace Transmittal.Tests
{
    /// <summary>Creating, numbering, saving, opening, editing, deleting and clearing a transmittal in the transmittal window.</summary>
    [Collection("Windows")]
    public class TransmittalCreateTests
    {
        /// <summary>
        /// This is the row filter the Answer callback applies to whichever GridDialog comes next.
        /// It is one field shared by all dialogs, so it must hold the wanted row before each click
        /// that opens one.
        /// </summary>
        string sFilter = string.Empty;

        WindowDriver Open()
        {
            WindowDriver w = new WindowDriver();
            // Any dialog that is not a grid gets Yes.
            w.Answer = f => f is GridDialog ? WindowDriver.Pick(f, sFilter) : DialogResult.Yes;
            return w;
        }

        void Pick(WindowDriver w, string sControl, string sRow)
        {
            // The filter is set before the click because the dialog opens, and is answered, during
            // the click.
            sFilter = sRow;
            w.Click(sControl);
        }

        [Fact]
        public void CreatedTransmittalIsNumberedAndSavedWithItsDistribution()
        {
            using (WindowDriver w = Open())
            {
                // Three distinct users, one each for the To, CC and distribution-list roles, so
                // the TO_CC_DL check below can tell them apart.
                string sTo = TestData.User(w.Tools, "To user"), sCc = TestData.User(w.Tools, "CC user"), sDl = TestData.User(w.Tools, "List user");
                TestData.Project p = TestData.ProjectWithType(w.Tools, 3, sTo, sCc, sDl);
                string sList = TestData.DistributionList(w.Tools, 2, sDl);
                // Index 2 is saved as TRANS_CATEGORY 3, as asserted below.
                w.Get<ComboBox>("cboTC").SelectedIndex = 2;
                Pick(w, "cmdTT", p.TypeCode);
                // Picking the type fills the type code, order number and LCS description from the
                // project.
                Assert.Equal(new[] { p.TypeCode, p.OrderNo, p.LcsDesc }, new[] { "txtTT", "txtON", "txtLCS" }.Select(s => w.Get<TextBox>(s).Text).ToArray());
                Pick(w, "cmdTo", sTo);
                Pick(w, "cmdCC", sCc);
                Pick(w, "btnDistributionList", sList);
                w.Type("txtDescription", "Drawings for review");
                w.Type("txtTransRemarks", "First issue");
                w.Click("btnGenerateTrnNo");
                // The first generated number is the order number, then "-T-", then a three-digit
                // sequence starting at 001.
                Assert.Equal(p.OrderNo + "-T-001", w.Get<TextBox>("txtTN").Text);
                w.Click("cmdSave");
                Assert.Equal(new[] { "M_4240" }, w.Messages);
                Label lblCreatedOn = w.Get<Label>("lblCreatedOn");
                // The created-on text must fit within the label's width at the label's font.
                Assert.True(TextRenderer.MeasureText(lblCreatedOn.Text, lblCreatedOn.Font).Width <= lblCreatedOn.Width, lblCreatedOn.Text);
                DataTable oDt = w.Query("SELECT TM.TRANS_ID, TM.TRANS_TYPE_CODE, TM.TRANS_CATEGORY, TM.PROJECT_ID, TM.LCS_CODE, TM.TRANS_DESC, TM.REMARKS, TM.TRANS_STATUS, DLM.DIST_LIST_CODE"
                    + " FROM TRANSMITTAL_MST TM LEFT JOIN DISTRIBUTION_LIST_MSTR DLM ON DLM.DIST_LIST_ID = TM.DISTRIBUTION_LIST_ID WHERE TM.TRANS_REF_NO = @p0", p.OrderNo + "-T-001");
                // Skip(1) drops TRANS_ID, which is checked against the window below; the rest must
                // match the type, category 3, project, LCS, texts, status 0 and list code.
                Assert.Equal(new object[] { p.TypeCode, 3, p.OrderId, p.LcsCode, "Drawings for review", "First issue", 0, sList }, oDt.Rows[0].ItemArray.Skip(1).ToArray());
                // The window keeps the new TRANS_ID in the number box's Tag.
                Assert.Equal(oDt.Rows[0][0].ToString(), w.Get<TextBox>("txtTN").Tag.ToString());
                DataTable oUsers = w.Query("SELECT USER_ID, TO_CC_DL FROM TRANS_TO_CC_DL_DET WHERE TRANS_ID = @p0 ORDER BY TO_CC_DL", oDt.Rows[0][0]);
                // TO_CC_DL is 0 for the To user, 1 for the CC user and 2 for the user brought in
                // through the distribution list, each in its own row.
                Assert.Equal(new[] { sTo + ":0", sCc + ":1", sDl + ":2" }, oUsers.Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1]).ToArray());

                // A type with two templates on the project: Save asks for one, whose number takes the type code.
                TestData.Project q = TestData.OtherType(w.Tools, p, 3);
                // This module 23 template builds numbers from the type code and a three-digit
                // sequence; its description is what sFilter selects later.
                int iTemplateId = Convert.ToInt32(w.Query("INSERT INTO NGEN_TEMPLATE_MASTER (MODULE_ID, TEMPLATE_DESC, TEMPLATE_FORMAT) VALUES (23, @p0, '[TRANS_TYPE_CODE]-[SEQ:3]') RETURNING TEMPLATE_ID", "Type numbers " + q.TypeCode).Rows[0][0]);
                TestData.Execute(w.Tools, "INSERT INTO ORDER_TRANSMITTAL_TYPES (ORDER_ID, TRANS_TYPE_CODE, NUM_TEMPLATE_ID) VALUES (@p0, @p1, @p2)", q.OrderId, q.TypeCode, iTemplateId);
                // cmdCreate starts a new transmittal in the same window.
                w.Click("cmdCreate");
                w.Get<ComboBox>("cboTC").SelectedIndex = 2;
                Pick(w, "cmdTT", q.TypeCode);
                Pick(w, "cmdTo", sTo);
                Pick(w, "btnDistributionList", sList);
                w.Type("txtDescription", "Drawings for quote");
                // Save opens a grid of templates, so the filter must name this template before the
                // click.
                sFilter = "Type numbers " + q.TypeCode;
                w.Click("cmdSave");
                // The format [TRANS_TYPE_CODE]-[SEQ:3], with the first sequence value, gives the
                // type code plus "-001".
                Assert.Equal(q.TypeCode + "-001", w.Get<TextBox>("txtTN").Text);
            }
        }

        /// <summary>A stored transmittal (TestData.Transmittal) opened as a user does: number typed in the cleared window, Enter.</summary>
        static int OpenByNumber(WindowDriver w, out string sNumber)
        {
            string sTo = TestData.User(w.Tools, "To user");
            // The transmittal uses a type made by TransmittalType with 0, has one To user and no
            // CC users.
            int iTransId = TestData.Transmittal(w.Tools, TestData.TransmittalType(w.Tools, 0), new[] { sTo }, new string[0]);
            sNumber = w.Query("SELECT TRANS_REF_NO FROM TRANSMITTAL_MST WHERE TRANS_ID = @p0", iTransId).Rows[0][0].ToString();
            w.Type("txtTN", sNumber);
            // The key handler is called directly with an Enter key event.
            w.Call("txtTN_KeyDown", w.Get<TextBox>("txtTN"), new KeyEventArgs(Keys.Enter));
            return iTransId;
        }

        [Fact]
        public void TypedNumberOpensOnEnterAndClearEmptiesTheWindow()
        {
            using (WindowDriver w = Open())
            {
                int iTransId = OpenByNumber(w, out string sNumber);
                // The Tag holds the loaded TRANS_ID as text.
                Assert.Equal(iTransId.ToString(), w.Get<TextBox>("txtTN").Tag);
                Assert.Equal("Transmittal " + iTransId, w.Get<TextBox>("txtDescription").Text);
                w.Click("cmdClear");
                // Clear also makes the number box editable again, so another number can be typed.
                Assert.Equal(new[] { "", "", "" }, new[] { "txtTN", "txtDescription", "txtTT" }.Select(s => w.Get<TextBox>(s).Text).ToArray());
                Assert.False(w.Get<TextBox>("txtTN").ReadOnly);
                w.Type("txtTN", sNumber + "X");
                w.Call("txtTN_KeyDown", w.Get<TextBox>("txtTN"), new KeyEventArgs(Keys.Enter));
                // An unknown number only shows this message, and the description stays empty.
                Assert.Equal(new[] { "Invalid Transmittal Number" }, w.Messages);
                Assert.Equal("", w.Get<TextBox>("txtDescription").Text);
            }
        }

        [Fact]
        public void EditedDescriptionIsSaved()
        {
            using (WindowDriver w = Open())
            {
                int iTransId = OpenByNumber(w, out string sNumber);
                w.Click("btnEdit");
                // Edit makes the description editable.
                Assert.False(w.Get<TextBox>("txtDescription").ReadOnly);
                w.Type("txtDescription", "Revised description");
                w.Click("cmdSave");
                Assert.Equal(new[] { "M_4240" }, w.Messages);
                // Besides the new description, PROJECT_ID is expected to read -1 after the save.
                Assert.Equal(new object[] { "Revised description", -1 }, w.Query("SELECT TRANS_DESC, PROJECT_ID FROM TRANSMITTAL_MST WHERE TRANS_ID = @p0", iTransId).Rows[0].ItemArray);
            }
        }

        [Fact]
        public void DeletedTransmittalIsRemovedAndTheWindowCleared()
        {
            using (WindowDriver w = Open())
            {
                int iTransId = OpenByNumber(w, out string sNumber);
                w.Click("cmdDelete");
                // Two messages are expected, in this order, with every non-grid dialog answered
                // Yes by the callback.
                Assert.Equal(new[] { "M_233", "M_646" }, w.Messages);
                Assert.Equal(0, w.Query("SELECT TRANS_ID FROM TRANSMITTAL_MST WHERE TRANS_ID = @p0", iTransId).Rows.Count);
                // The window is cleared after the delete.
                Assert.Equal("", w.Get<TextBox>("txtTN").Text);
            }
        }

        [Fact]
        public void SaveWithoutTypeIsRefused()
        {
            using (WindowDriver w = Open())
            {
                // The row count is taken first so the test can show that the refused save wrote
                // nothing.
                long lBefore = System.Convert.ToInt64(w.Query("SELECT COUNT(*) FROM TRANSMITTAL_MST").Rows[0][0]);
                w.Type("txtDescription", "No type");
                w.Click("cmdSave");
                // Without a type, Save stops with this message and adds no row.
                Assert.Equal(new[] { "Transmittal Type has not been assigned." }, w.Messages);
                Assert.Equal(lBefore, System.Convert.ToInt64(w.Query("SELECT COUNT(*) FROM TRANSMITTAL_MST").Rows[0][0]));
            }
        }
    }
}
