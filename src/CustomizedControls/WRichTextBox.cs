/*
 * Suggests entries while the user types separated entries. Each text change takes the entry
 * between the last separator and the caret and matches it against both suggestion tables. The
 * matches go into one reused ListBox placed just under the box on a host control. Arrow keys move
 * through that list and Escape hides it. Enter, a hooked key or a click replaces the typed entry
 * with the chosen one and adds the separator. The list state in oList is shared by the key
 * handling, Choose and OnLeave.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace CustomizedControls
{
    /// <summary>
    /// A text box of separated entries (recipients) that suggests entries while typing: the text after the last
    /// KeySeparator is looked up in the DisplayMember column of SuggestionData and SuggestionUserData, the matches are
    /// listed under the box (on ParentControl), and a hooked key, Enter or a click puts the chosen entry and the separator in.
    /// </summary>
    public class WRichTextBox : RichTextBox
    {
        private ListBox oList;

        public string DisplayMember { get; set; } = string.Empty;
        public string ValueMember { get; set; } = string.Empty;
        public List<Keys> HookedKeys { get; set; } = new List<Keys>();
        public string KeySeparator { get; set; } = ";";
        /// <summary>The control (a form) the suggestion list is shown on; the box's form when not set.</summary>
        public object ParentControl { get; set; }
        public int SuggestionBoxLeft { get; set; }
        /// <summary>Width of the list; 0 takes the width of the box.</summary>
        public int SuggestionBoxWidth { get; set; }
        public DataTable SuggestionData { get; set; }
        public DataTable SuggestionUserData { get; set; }

        public WRichTextBox()
        {
            Multiline = true;
        }

        private string CurrentEntry
        {
            get
            {
                // Only the text before the caret counts, cut after the last separator and trimmed
                // at the start; "ann; bo" with the caret at the end gives "bo", and with no
                // separator (iSep -1) the whole text is used.
                string sText = Text.Substring(0, Math.Min(SelectionStart, Text.Length));
                int iSep = string.IsNullOrEmpty(KeySeparator) ? -1 : sText.LastIndexOf(KeySeparator, StringComparison.Ordinal);
                return sText.Substring(iSep + 1).TrimStart();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Text set while the box is unfocused or read-only opens no list.
            if (Focused && !ReadOnly) ShowSuggestions(CurrentEntry);
        }

        private void ShowSuggestions(string sEntry)
        {
            List<string> lstFound = new List<string>();
            if (sEntry.Length > 0)
            {
                foreach (DataTable oDt in new DataTable[] { SuggestionData, SuggestionUserData })
                {
                    if (oDt == null || oDt.Columns.Count == 0) continue;
                    // A table without the DisplayMember column is matched on its first column;
                    // matching is a case-insensitive substring test, and a value already found in
                    // SuggestionData is not listed twice.
                    string sCol = oDt.Columns.Contains(DisplayMember) ? DisplayMember : oDt.Columns[0].ColumnName;
                    foreach (DataRow oDr in oDt.Rows)
                    {
                        string sValue = oDr[sCol].ToString();
                        if (sValue.IndexOf(sEntry, StringComparison.OrdinalIgnoreCase) >= 0 && !lstFound.Contains(sValue)) lstFound.Add(sValue);
                    }
                }
            }
            if (lstFound.Count == 0)
            {
                HideSuggestions();
                return;
            }
            // The host is ParentControl if it is a control, else the form, else the direct parent;
            // with none the list is not shown.
            Control oHost = ParentControl as Control ?? FindForm() ?? Parent;
            if (oHost == null) return;
            // The list and its handlers are made once and then reused, so the handlers are never
            // attached twice.
            if (oList == null)
            {
                oList = new ListBox { IntegralHeight = true };
                oList.Click += delegate { Choose(); };
                oList.KeyDown += delegate(object s, KeyEventArgs k) { if (k.KeyCode == Keys.Return) Choose(); };
            }
            if (oList.Parent != oHost) oHost.Controls.Add(oList);
            oList.BeginUpdate();
            oList.Items.Clear();
            oList.Items.AddRange(lstFound.ToArray());
            oList.EndUpdate();
            Point oPos = oHost.PointToClient(PointToScreen(new Point(0, Height)));
            // The list is placed under the box in host coordinates and shows at most 8 rows; 3
            // matches with ItemHeight 13 give 3*13+4 = 43 pixels.
            oList.SetBounds(SuggestionBoxLeft > 0 ? SuggestionBoxLeft : oPos.X, oPos.Y, SuggestionBoxWidth > 0 ? SuggestionBoxWidth : Width, Math.Min(lstFound.Count, 8) * oList.ItemHeight + 4);
            // The first match is preselected so Enter or a hooked key can choose it at once.
            oList.SelectedIndex = 0;
            oList.Visible = true;
            oList.BringToFront();
        }

        private void HideSuggestions()
        {
            if (oList != null) oList.Visible = false;
        }

        /// <summary>Replaces the entry being typed with the chosen suggestion, followed by the separator.</summary>
        private void Choose()
        {
            if (oList == null || !oList.Visible || oList.SelectedItem == null) return;
            string sBefore = Text.Substring(0, Math.Min(SelectionStart, Text.Length));
            int iSep = string.IsNullOrEmpty(KeySeparator) ? -1 : sBefore.LastIndexOf(KeySeparator, StringComparison.Ordinal);
            // For "ann; bo" with the caret at the end, iSep is 3, so the head is "ann; "; choosing
            // "bob" gives "ann; bob; ", and any text after the caret is kept.
            string sHead = iSep < 0 ? string.Empty : sBefore.Substring(0, iSep + KeySeparator.Length) + " ";
            string sNew = sHead + oList.SelectedItem + KeySeparator + " ";
            HideSuggestions();
            Text = sNew + Text.Substring(sBefore.Length);
            SelectionStart = sNew.Length;
            Focus();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (oList != null && oList.Visible)
            {
                if (keyData == Keys.Down || keyData == Keys.Up)
                {
                    // The index is clamped so Up on the first row and Down on the last row stay
                    // put.
                    oList.SelectedIndex = Math.Max(0, Math.Min(oList.Items.Count - 1, oList.SelectedIndex + (keyData == Keys.Down ? 1 : -1)));
                    return true;
                }
                if (keyData == Keys.Escape)
                {
                    HideSuggestions();
                    return true;
                }
                // Enter and hooked keys are taken only while the list is visible; otherwise they
                // go to the box as usual.
                if (HookedKeys.Contains(keyData) || keyData == Keys.Return)
                {
                    Choose();
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            // The list stays open if the mouse is over it, so a click on it can still reach
            // Choose.
            if (oList != null && oList.Parent != null && !oList.Bounds.Contains(oList.Parent.PointToClient(Cursor.Position))) HideSuggestions();
        }
    }
}
