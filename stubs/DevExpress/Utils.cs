// Stands in for the DevExpress WinForms control suite: shared types of DevExpress.Utils and DevExpress.Data,
// written from the callers in src/ (appearance, formats, sort order, selection events).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { Default, True, False }
    public enum FormatType { None, Numeric, DateTime, Custom }
    public enum HorzAlignment { Default, Near, Center, Far }

    /// <summary>How a value is turned into text: a .NET format string applied when FormatType is set.</summary>
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; } = "";
        internal bool Active => FormatType != FormatType.None && !string.IsNullOrEmpty(FormatString);
        internal string Format(object v) => v == null || v is DBNull ? "" : Active && v is IFormattable f ? f.ToString(FormatString, null) : Convert.ToString(v);
    }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseTextOptions { get; set; }
    }

    public class TextOptions { public HorzAlignment HAlignment { get; set; } }

    public class AppearanceObject
    {
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Font Font { get; set; }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();
    }

    /// <summary>A designer collection (AddRange of arrays) that tells its owner when it changes.</summary>
    public class ItemList<T> : Collection<T>
    {
        internal Action<T> Added;
        internal Action Changed;
        public void AddRange(T[] items) { foreach (T item in items) Add(item); }
        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); Added?.Invoke(item); Changed?.Invoke(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(); }
        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(); }
    }

    internal static class ColumnOrder
    {
        /// <summary>Puts column c at position index among the visible columns (a negative index hides it) and renumbers them 0..n-1.</summary>
        internal static void Move<T>(IEnumerable<T> all, T c, int index, Func<T, int> get, Action<T, int> set)
        {
            List<T> vis = all.Where(x => !Equals(x, c) && get(x) >= 0).OrderBy(get).ToList();
            if (index >= 0) vis.Insert(Math.Min(index, vis.Count), c); else set(c, -1);
            for (int i = 0; i < vis.Count; i++) set(vis[i], i);
        }
    }
}

namespace DevExpress.Data
{
    public enum ColumnSortOrder { None, Ascending, Descending }
    public enum SummaryItemType { Sum, Min, Max, Count, Average, Custom, None }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(CollectionChangeAction action, int controllerRow) { Action = action; ControllerRow = controllerRow; }
        public CollectionChangeAction Action { get; }
        public int ControllerRow { get; }
    }
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}
