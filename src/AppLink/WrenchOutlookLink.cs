using System;
using System.Data;
using System.IO;

namespace AppLink
{
    /// <summary>Outlook (by COM, ProgID Outlook.Application): saves the mails selected in Outlook as files.</summary>
    public class WrenchOutlookLink
    {
        /// <summary>
        /// Table MailDetails (MAILFILEPATH): the selected mails of Outlook's active window saved to the temp folder.
        /// Without Outlook the table is empty and rsErr says so.
        /// </summary>
        public DataSet Get_SelectedMails(int iMode, Shared.NucleusEnumerators.Admin.SaveAsType eSaveAs, Shared.NucleusEnumerators.Admin.AttachmentsValue eAttachments, ref string rsErr)
        {
            DataSet oDs = new DataSet();
            DataTable oDt = oDs.Tables.Add("MailDetails");
            oDt.Columns.Add("MAILFILEPATH", typeof(string));
            try
            {
                Type t = Type.GetTypeFromProgID("Outlook.Application");
                if (t == null) throw new Exception("Outlook is not installed.");
                dynamic oApp = Activator.CreateInstance(t);
                dynamic oSel = oApp.ActiveExplorer().Selection;
                for (int i = 1; i <= (int)oSel.Count; i++)
                {
                    string sPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".msg");
                    oSel.Item(i).SaveAs(sPath, 3);
                    oDt.Rows.Add(sPath);
                }
            }
            catch (Exception ex)
            {
                rsErr = "Outlook is not available: " + ex.Message;
            }
            return oDs;
        }
    }
}
