/*
 * Checks that a new window opens without messages and offers one category per TRANSMITTAL_CATEGORY
 * row.
 */
using System.Data;
using System.Windows.Forms;
using Xunit;

namespace Transmittal.Tests
{
    [Collection("Windows")]
    public class TransmittalWindowTests
    {
        [Fact]
        public void WindowOpensWithTheCategoriesOfTheDatabase()
        {
            using (var w = new WindowDriver())
            {
                DataTable oDt = w.Query("SELECT TC_ID FROM TRANSMITTAL_CATEGORY");
                // The check below needs at least one category to mean anything.
                Assert.True(oDt.Rows.Count > 0);
                Assert.Equal(oDt.Rows.Count, w.Get<ComboBox>("cboTC").Items.Count);
                Assert.Empty(w.Messages);
            }
        }
    }
}
