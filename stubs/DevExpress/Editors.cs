// Stands in for the DevExpress WinForms control suite: XtraEditors (the in-cell TextEdit editor, editor buttons and
// their events, the repository items that grid columns edit with), written from the callers in src/.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Glyph, Ellipsis, Combo, DropDown, SpinUp, SpinDown, Delete, OK, Close }
    public enum BorderStyles { Default, NoBorder, Simple }
    public enum ShowDropDown { Never, SingleClick, DoubleClick }
    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

    public class EditorButton
    {
        public EditorButton() : this(ButtonPredefines.Ellipsis) { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        public ButtonPredefines Kind { get; set; }
        public string Caption { get; set; } = "";
        public bool Visible { get; set; } = true;
        /// <summary>Position in the owning item's Buttons.</summary>
        public int Index { get; internal set; }
        internal string Glyph => Kind == ButtonPredefines.Glyph ? Caption : Kind == ButtonPredefines.Ellipsis ? "..." : Kind == ButtonPredefines.SpinUp ? "+"
            : Kind == ButtonPredefines.SpinDown ? "-" : Kind == ButtonPredefines.Delete || Kind == ButtonPredefines.Close ? "x" : Kind == ButtonPredefines.OK ? "OK" : "v";
    }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; }
    }
    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class ChangingEventArgs : CancelEventArgs
    {
        public ChangingEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
        public object OldValue { get; }
        public object NewValue { get; set; }
    }
    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);

    /// <summary>Lets a handler turn the typed text into the edit value (set Value and Handled).</summary>
    public class ConvertEditValueEventArgs : EventArgs
    {
        public ConvertEditValueEventArgs(object value) { Value = value; }
        public object Value { get; set; }
        public bool Handled { get; set; }
    }
    public delegate void ConvertEditValueEventHandler(object sender, ConvertEditValueEventArgs e);

    public class LookUpColumnInfo
    {
        public LookUpColumnInfo(string fieldName, string caption) { FieldName = fieldName; Caption = caption; }
        public string FieldName { get; set; }
        public string Caption { get; set; }
    }

    public class ImageComboBoxItem
    {
        public ImageComboBoxItem(string description, object value, int imageIndex) { Description = description; Value = value; ImageIndex = imageIndex; }
        public string Description { get; set; }
        public object Value { get; set; }
        public int ImageIndex { get; set; }
        public override string ToString() => Description;
    }

    /// <summary>
    /// The mask is not applied while typing in this stub, unlike DevExpress, which restricts input
    /// to it. Only the date item reads EditMask, and only as a format for parsing.
    /// </summary>
    public class MaskProperties { public string EditMask { get; set; } = ""; }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>Settings and events of an editor; a grid column edits its cells with the item set as its ColumnEdit.</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        public string Name { get; set; } = "";
        public bool ReadOnly { get; set; }
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public FormatInfo EditFormat { get; } = new FormatInfo();
        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;
        public event ConvertEditValueEventHandler ParseEditValue;
        public event KeyEventHandler KeyDown;
        public event EventHandler Click;
        public event EventHandler Leave;
        /// <summary>Raised before an edited value is written to its cell; Cancel keeps the cell as it was.</summary>
        public event CancelEventHandler Validating;
        // Item settings take effect as they are set, so there is nothing to defer between BeginInit and EndInit.
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        internal virtual string DisplayText(object v) => DisplayFormat.Format(v);
        internal virtual string EditText(object v) => EditFormat.Active ? EditFormat.Format(v) : DisplayText(v);
        internal virtual object ParseText(string text) => text;
        internal object Parse(object sender, string text)
        {
            var e = new ConvertEditValueEventArgs(text);
            ParseEditValue?.Invoke(sender, e);
            return e.Handled ? e.Value : ParseText(text);
        }
        internal virtual IEnumerable<EditorButton> EditorButtons => Enumerable.Empty<EditorButton>();
        internal virtual Control CreatePopup(TextEdit editor) => null;
        internal virtual TextEdit CreateEditor(object value, bool readOnly) => new TextEdit(this, value, readOnly);
        internal bool OnValidating(object sender)
        {
            var e = new CancelEventArgs();
            Validating?.Invoke(sender, e);
            return !e.Cancel;
        }
        internal bool OnChanging(object sender, object oldValue, object newValue)
        {
            var e = new ChangingEventArgs(oldValue, newValue);
            EditValueChanging?.Invoke(sender, e);
            return !e.Cancel;
        }
        internal void OnChanged(object sender) => EditValueChanged?.Invoke(sender, EventArgs.Empty);
        internal void OnKeyDown(object sender, KeyEventArgs e) => KeyDown?.Invoke(sender, e);
        internal void OnClick(object sender) => Click?.Invoke(sender, EventArgs.Empty);
        internal void OnLeave(object sender) => Leave?.Invoke(sender, EventArgs.Empty);
        internal static bool Same(object a, object b) => Equals(a, b) || a != null && b != null && !(a is DBNull) && !(b is DBNull)
            && Convert.ToString(a, CultureInfo.InvariantCulture) == Convert.ToString(b, CultureInfo.InvariantCulture);
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        public object ValueChecked { get; set; } = true;
        public object ValueUnchecked { get; set; } = false;
        internal bool IsChecked(object v) => v is bool b ? b : Same(v, ValueChecked);
        /// <summary>
        /// A check cell is shown and edited here as the text True or False in a text box, whereas
        /// DevExpress draws and toggles a check box.
        /// </summary>
        internal override string DisplayText(object v) => IsChecked(v) ? "True" : "False";
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        public int MaxLength { get; set; }
        public MaskProperties Mask { get; } = new MaskProperties();
        public string EditMask { get => Mask.EditMask; set => Mask.EditMask = value ?? ""; }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        public RepositoryItemButtonEdit() { Buttons.Changed = () => { for (int i = 0; i < Buttons.Count; i++) Buttons[i].Index = i; }; }
        public ItemList<EditorButton> Buttons { get; } = new ItemList<EditorButton>();
        public TextEditStyles TextEditStyle { get; set; }
        public event ButtonPressedEventHandler ButtonClick;
        internal override IEnumerable<EditorButton> EditorButtons => Buttons.Where(b => b.Visible);
        internal void OnButtonClick(object sender, EditorButton b) => ButtonClick?.Invoke(sender, new ButtonPressedEventArgs(b));
    }

    /// <summary>An item whose editor drops down a popup: from its first button, from a click on the text (ShowDropDown) or F4.</summary>
    public class RepositoryItemPopupBase : RepositoryItemButtonEdit
    {
        public ShowDropDown ShowDropDown { get; set; } = ShowDropDown.SingleClick;
        public event CancelEventHandler QueryPopUp;
        internal bool CanPopup(object sender)
        {
            var e = new CancelEventArgs();
            QueryPopUp?.Invoke(sender, e);
            return !e.Cancel;
        }
        internal override IEnumerable<EditorButton> EditorButtons => Buttons.Count > 0 ? base.EditorButtons : new[] { new EditorButton(ButtonPredefines.Combo) };
    }

    public class RepositoryItemComboBox : RepositoryItemPopupBase
    {
        public List<object> Items { get; } = new List<object>();
        public event EventHandler SelectedValueChanged;
        internal virtual object ValueOf(object item) => item;
        internal override Control CreatePopup(TextEdit editor) =>
            PopupHost.List(editor, Items.Select(i => new KeyValuePair<object, string>(ValueOf(i), Convert.ToString(i))), 0, () => SelectedValueChanged?.Invoke(editor, EventArgs.Empty));
    }

    public class RepositoryItemImageComboBox : RepositoryItemComboBox
    {
        /// <summary>An ImageList whose images the items' ImageIndex points at.</summary>
        public object SmallImages { get; set; }
        /// <summary>
        /// ImageIndex and SmallImages are stored but never drawn in this stub, and the popup lists
        /// descriptions only. DevExpress shows each item's image from SmallImages beside its
        /// description.
        /// </summary>
        internal ImageComboBoxItem Find(object v) => Items.OfType<ImageComboBoxItem>().FirstOrDefault(i => Same(i.Value, v));
        internal override object ValueOf(object item) => item is ImageComboBoxItem i ? i.Value : item;
        internal override string DisplayText(object v) => Find(v)?.Description ?? base.DisplayText(v);
        internal override object ParseText(string text) => Items.OfType<ImageComboBoxItem>().FirstOrDefault(i => i.Description == text && text.Length > 0)?.Value ?? text;
    }

    public class RepositoryItemDateEdit : RepositoryItemPopupBase
    {
        public RepositoryItemButtonEdit VistaTimeProperties { get; } = new RepositoryItemButtonEdit();
        internal override TextEdit CreateEditor(object value, bool readOnly) => new DateEdit(this, value, readOnly);
        internal override string DisplayText(object v) => v is DateTime d && !DisplayFormat.Active ? d.ToShortDateString() : base.DisplayText(v);
        internal override object ParseText(string text)
        {
            if (text.Trim().Length == 0) return null;
            string[] formats = new[] { EditFormat.FormatString, EditMask, DisplayFormat.FormatString }.Where(f => !string.IsNullOrEmpty(f)).ToArray();
            if (formats.Length > 0 && DateTime.TryParseExact(text, formats, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime d)) return d;
            return DateTime.TryParse(text, out d) ? d : (object)text;
        }
        internal override Control CreatePopup(TextEdit editor)
        {
            var cal = new MonthCalendar { MaxSelectionCount = 1 };
            if (editor.EditValue is DateTime cur) cal.SetDate(cur);
            cal.DateSelected += (s, e) => { editor.EditValue = e.Start.Date + (editor.EditValue is DateTime old ? old.TimeOfDay : TimeSpan.Zero); PopupHost.Close(cal); };
            return cal;
        }
    }

    public class RepositoryItemLookUpEdit : RepositoryItemPopupBase
    {
        public RepositoryItemLookUpEdit() { Columns = new ItemList<LookUpColumnInfo>(); }
        public object DataSource { get; set; }
        public string DisplayMember { get; set; } = "";
        public string ValueMember { get; set; } = "";
        /// <summary>
        /// Columns, ShowHeader, ShowFooter and AllowNullInput are stored but ignored here. The
        /// popup is a plain list of DisplayMember texts, whereas DevExpress drops down a table with
        /// the configured columns and header.
        /// </summary>
        public ItemList<LookUpColumnInfo> Columns { get; }
        public int PopupWidth { get; set; }
        public bool ShowFooter { get; set; } = true;
        public bool ShowHeader { get; set; } = true;
        public DefaultBoolean AllowNullInput { get; set; }
        IEnumerable<DataRowView> Rows => (DataSource as DataView ?? (DataSource as DataTable)?.DefaultView)?.Cast<DataRowView>() ?? Enumerable.Empty<DataRowView>();
        static object Field(DataRowView r, string name) => r.Row.Table.Columns.Contains(name) ? r[name] : null;
        internal override string DisplayText(object v)
        {
            DataRowView r = Rows.FirstOrDefault(x => Same(Field(x, ValueMember), v));
            return r != null ? Convert.ToString(Field(r, DisplayMember)) : base.DisplayText(v);
        }
        internal override object ParseText(string text)
        {
            if (text.Length == 0) return null;
            DataRowView r = Rows.FirstOrDefault(x => Convert.ToString(Field(x, DisplayMember)) == text);
            return r != null ? Field(r, ValueMember) : text;
        }
        internal override Control CreatePopup(TextEdit editor) =>
            PopupHost.List(editor, Rows.Select(r => new KeyValuePair<object, string>(Field(r, ValueMember), Convert.ToString(Field(r, DisplayMember)))), PopupWidth, null);
    }

    public class RepositoryItemMemoExEdit : RepositoryItemPopupBase
    {
        public bool ShowIcon { get; set; } = true;
        internal override Control CreatePopup(TextEdit editor)
        {
            var box = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, Size = new Size(Math.Max(300, editor.Width), 150), Text = editor.Text, ReadOnly = editor.Locked };
            PopupHost.OnClosed(box, () => { if (!editor.Locked && !editor.IsDisposed) editor.Text = box.Text; });
            return box;
        }
    }

    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        public decimal MaxValue { get; set; }
        public decimal MinValue { get; set; }
        public bool IsFloatValue { get; set; } = true;
        internal override IEnumerable<EditorButton> EditorButtons => new[] { new EditorButton(ButtonPredefines.SpinUp), new EditorButton(ButtonPredefines.SpinDown) };
        internal override object ParseText(string text)
        {
            if (text.Trim().Length == 0) return null;
            if (!decimal.TryParse(text, out decimal d)) return text;
            if (!IsFloatValue) d = Math.Round(d);
            // Both limits 0 means no limits.
            return MinValue == 0 && MaxValue == 0 ? d : Math.Max(MinValue, Math.Min(MaxValue, d));
        }
    }
}

namespace DevExpress.XtraEditors
{
    /// <summary>The editor a grid opens over a cell: a text box plus the item's buttons. EditValue is the parsed text,
    /// raises the item's EditValueChanging / EditValueChanged / ButtonClick / KeyDown / Click / Leave with this editor as sender.</summary>
    public class TextEdit : Control
    {
        readonly TextBox box = new TextBox { BorderStyle = BorderStyle.None, Dock = DockStyle.Fill };
        object value;
        bool quiet;
        /// <summary>Set by the grid: called with true to post the value and close, false to close without posting.</summary>
        internal Action<bool> Closing;
        internal bool PopupOpen;
        /// <summary>The cell or item is read-only: no typing, spinning or picking (a memo popup still shows the text).</summary>
        internal readonly bool Locked;

        /// <summary>
        /// Here a TextEdit can only be built through a repository item for a grid cell, whereas
        /// DevExpress's TextEdit has a public parameterless constructor and can also sit on a form
        /// as a standalone control.
        /// </summary>
        internal TextEdit(RepositoryItem item, object editValue, bool readOnly)
        {
            Properties = item;
            Locked = readOnly || item.ReadOnly;
            BackColor = SystemColors.Window;
            foreach (EditorButton b in item.EditorButtons.Reverse())
            {
                var btn = new Button { Text = b.Glyph, Dock = DockStyle.Right, Width = 20, TabStop = false, FlatStyle = FlatStyle.Flat };
                btn.Click += (s, e) => OnButton(b);
                Controls.Add(btn);
            }
            Controls.Add(box);
            box.BringToFront();
            if (item is RepositoryItemTextEdit te && te.MaxLength > 0) box.MaxLength = te.MaxLength;
            box.ReadOnly = Locked || item is RepositoryItemButtonEdit be && be.TextEditStyle != TextEditStyles.Standard;
            SetValue(editValue, false, false);
            box.TextChanged += (s, e) => { if (!quiet) SetValue(Properties.Parse(this, box.Text), true, true); };
            box.KeyDown += OnKey;
            box.Click += (s, e) => { Properties.OnClick(this); if ((Properties as RepositoryItemPopupBase)?.ShowDropDown == ShowDropDown.SingleClick && box.ReadOnly) Popup(); };
            box.DoubleClick += (s, e) => { if ((Properties as RepositoryItemPopupBase)?.ShowDropDown == ShowDropDown.DoubleClick && box.ReadOnly) Popup(); };
            box.Leave += (s, e) => Properties.OnLeave(this);
        }

        public RepositoryItem Properties { get; }
        public object EditValue { get => value; set => SetValue(value, true, false); }
        public override string Text { get => box.Text; set => box.Text = value ?? ""; }
        /// <summary>Shows v without raising the change events.</summary>
        internal void Reset(object v) => SetValue(v, false, false);
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); box.Focus(); }

        void SetValue(object v, bool raise, bool fromText)
        {
            bool changed = !Equals(v, value);
            if (raise && changed && !Properties.OnChanging(this, value, v))
            {
                if (fromText) Show(value);
                return;
            }
            value = v;
            if (!fromText) Show(v);
            if (raise && changed) Properties.OnChanged(this);
        }

        void Show(object v)
        {
            quiet = true;
            box.Text = Properties.EditText(v);
            quiet = false;
        }

        void OnButton(EditorButton b)
        {
            if (b.Kind == ButtonPredefines.SpinUp || b.Kind == ButtonPredefines.SpinDown) { Spin(b.Kind == ButtonPredefines.SpinUp ? 1 : -1); return; }
            (Properties as RepositoryItemButtonEdit)?.OnButtonClick(this, b);
            if (b.Index == 0 && !IsDisposed) Popup();
        }

        void Spin(int step)
        {
            if (Locked) return;
            decimal cur = 0;
            try { if (value != null && !(value is DBNull)) cur = Convert.ToDecimal(value); } catch (FormatException) { }
            EditValue = Properties.ParseText((cur + step).ToString(CultureInfo.CurrentCulture));
        }

        internal void Popup()
        {
            if (PopupOpen || Locked && !(Properties is RepositoryItemMemoExEdit) || !(Properties is RepositoryItemPopupBase pb) || !pb.CanPopup(this)) return;
            Control content = Properties.CreatePopup(this);
            if (content != null) PopupHost.Show(this, content);
        }

        void OnKey(object sender, KeyEventArgs e)
        {
            Properties.OnKeyDown(this, e);
            if (e.Handled) return;
            if (e.KeyCode == Keys.F4 || e.Alt && e.KeyCode == Keys.Down) Popup();
            else if (Properties is RepositoryItemSpinEdit && (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)) Spin(e.KeyCode == Keys.Up ? 1 : -1);
            else if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape) Close(e.KeyCode == Keys.Enter);
            else return;
            e.Handled = true;
        }

        internal void Close(bool post)
        {
            // Deferred, so that the editor is not disposed inside one of its own event handlers.
            if (IsHandleCreated) BeginInvoke(new Action(() => Closing?.Invoke(post)));
            else Closing?.Invoke(post);
        }
    }

    /// <summary>The editor of a date cell: a TextEdit whose popup is a calendar.</summary>
    public class DateEdit : TextEdit
    {
        internal DateEdit(RepositoryItem item, object editValue, bool readOnly) : base(item, editValue, readOnly) { }
        public void ShowPopup() => Popup();
    }
}

namespace DevExpress.XtraEditors.Popup
{
    /// <summary>Shows an editor's drop-down content (list, calendar, memo) under the editor.</summary>
    internal static class PopupHost
    {
        internal static void Show(TextEdit owner, Control content)
        {
            var drop = new ToolStripDropDown { Padding = Padding.Empty };
            drop.Items.Add(new ToolStripControlHost(content) { AutoSize = false, Size = content.Size, Margin = Padding.Empty, Padding = Padding.Empty });
            owner.PopupOpen = true;
            drop.Closed += (s, e) => { owner.PopupOpen = false; (content.Tag as Action)?.Invoke(); drop.BeginInvoke(new Action(drop.Dispose)); };
            drop.Show(owner, new Point(0, owner.Height));
            content.Focus();
        }

        internal static void OnClosed(Control content, Action closed) => content.Tag = closed;

        internal static void Close(Control content)
        {
            for (Control p = content.Parent; p != null; p = p.Parent) if (p is ToolStripDropDown d) { d.Close(); return; }
        }

        /// <summary>A list of (value, text) pairs; a click puts the value into the editor and closes the popup.</summary>
        internal static Control List(TextEdit owner, IEnumerable<KeyValuePair<object, string>> items, int width, Action picked)
        {
            List<KeyValuePair<object, string>> values = items.ToList();
            var list = new ListBox { Width = Math.Max(width, owner.Width), Height = 120, IntegralHeight = false };
            foreach (KeyValuePair<object, string> kv in values) list.Items.Add(kv.Value);
            list.Click += (s, e) =>
            {
                if (list.SelectedIndex < 0) return;
                owner.EditValue = values[list.SelectedIndex].Key;
                picked?.Invoke();
                Close(list);
            };
            return list;
        }
    }
}
