// Stands in for the DevExpress WinForms control suite: XtraNavBar (a NavBarControl stacking its groups: a header button per group
// and, while the group is open, its control container), written from the callers in src/.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraNavBar.ViewInfo;

namespace DevExpress.XtraNavBar.ViewInfo
{
    /// <summary>Explorer-bar view: every expanded group shows its container GroupClientHeight high; a header click expands or collapses it.</summary>
    public class AdvExplorerBarViewInfoRegistrator { }
    /// <summary>Navigation-pane view: only the active group shows its container, filling the height left by the headers; a header click activates it.</summary>
    public class NavigationPaneViewInfoRegistrator { }
}

namespace DevExpress.XtraNavBar
{
    public enum NavBarGroupStyle { Default, LargeIconsText, SmallIconsText, LargeIconsList, SmallIconsList, ControlContainer }
    public enum NavBarDragDrop { None, Default, AllowDrag, AllowDrop }

    public class NavBarGroupEventArgs : EventArgs
    {
        public NavBarGroupEventArgs(NavBarGroup group) { Group = group; }
        public NavBarGroup Group { get; }
    }
    public delegate void NavBarGroupEventHandler(object sender, NavBarGroupEventArgs e);

    public class NavBarAppearances { public AppearanceObject GroupHeader { get; } = new AppearanceObject(); }
    public class OptionsNavPane
    {
        /// <summary>
        /// This option and ShowOverflowPanel are only stored. The navigation pane in this stub has
        /// no overflow panel and ignores ExpandedWidth, unlike the real navigation pane.
        /// </summary>
        public int ExpandedWidth { get; set; }
        public bool ShowOverflowPanel { get; set; } = true;
    }

    /// <summary>The panel a group shows its controls in.</summary>
    public class NavBarGroupControlContainer : Panel { }

    public class NavBarGroup : Component
    {
        string caption = "";
        bool expanded, visible = true;
        int groupClientHeight = 100;
        NavBarGroupControlContainer controlContainer;

        public string Name { get; set; } = "";
        public string Caption { get => caption; set { caption = value ?? ""; Changed(); } }
        public bool Visible { get => visible; set { visible = value; Changed(); } }
        public int GroupClientHeight { get => groupClientHeight; set { groupClientHeight = value; Changed(); } }
        public NavBarGroupControlContainer ControlContainer { get => controlContainer; set { controlContainer = value; Changed(); } }
        /// <summary>Raises the nav bar's GroupExpanded / GroupCollapsed when it changes.</summary>
        public bool Expanded
        {
            get => expanded;
            set { if (value == expanded) return; expanded = value; NavBar?.OnGroupExpanded(this); }
        }
        /// <summary>
        /// The style is only stored. Every group in this stub shows its ControlContainer whatever
        /// the style, while the real control lists the group's items for the styles other than
        /// ControlContainer.
        /// </summary>
        public NavBarGroupStyle GroupStyle { get; set; }
        public bool NavigationPaneVisible { get; set; } = true;
        public NavBarDragDrop DragDropFlags { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceBackground { get; } = new AppearanceObject();
        public NavBarControl NavBar { get; internal set; }
        void Changed() => NavBar?.PerformLayout();
    }

    public class NavBarControl : Control, ISupportInitialize
    {
        /// <summary>
        /// Every group header here is a flat button of this fixed height that shows only the
        /// caption. The real control sizes and paints its headers from the skin and can show images
        /// in them.
        /// </summary>
        const int HeaderHeight = 22;
        readonly Dictionary<NavBarGroup, Button> headers = new Dictionary<NavBarGroup, Button>();
        NavBarGroup activeGroup;
        object view = new AdvExplorerBarViewInfoRegistrator();
        bool initializing;

        public NavBarControl()
        {
            Groups.Added = g =>
            {
                g.NavBar = this;
                var b = new Button { FlatStyle = FlatStyle.Flat, TextAlign = ContentAlignment.MiddleLeft, TabStop = false };
                b.Click += (s, e) => { if (view is NavigationPaneViewInfoRegistrator) ActiveGroup = g; else g.Expanded = !g.Expanded; };
                b.MouseDown += (s, e) => OnMouseDown(new MouseEventArgs(e.Button, e.Clicks, e.X + b.Left, e.Y + b.Top, e.Delta));
                headers[g] = b;
                Controls.Add(b);
            };
            Groups.Changed = () => PerformLayout();
        }

        public ItemList<NavBarGroup> Groups { get; } = new ItemList<NavBarGroup>();
        public NavBarGroup ActiveGroup { get => activeGroup ?? Groups.FirstOrDefault(g => g.Visible); set { activeGroup = value; PerformLayout(); } }
        /// <summary>An AdvExplorerBarViewInfoRegistrator or a NavigationPaneViewInfoRegistrator.</summary>
        public object View { get => view; set { view = value; PerformLayout(); } }
        public NavBarAppearances Appearance { get; } = new NavBarAppearances();
        /// <summary>
        /// The border style is only stored. No border is drawn in this stub, unlike the real
        /// control.
        /// </summary>
        public BorderStyles BorderStyle { get; set; }
        public OptionsNavPane OptionsNavPane { get; } = new OptionsNavPane();
        public event NavBarGroupEventHandler GroupExpanded;
        public event NavBarGroupEventHandler GroupCollapsed;

        public void BeginInit() { initializing = true; SuspendLayout(); }
        public void EndInit() { initializing = false; ResumeLayout(true); }
        /// <summary>Lays the groups out once the control exists, even when its size never changes after loading.</summary>
        protected override void OnHandleCreated(EventArgs e) { base.OnHandleCreated(e); PerformLayout(); }

        internal void OnGroupExpanded(NavBarGroup g)
        {
            PerformLayout();
            if (!initializing) (g.Expanded ? GroupExpanded : GroupCollapsed)?.Invoke(this, new NavBarGroupEventArgs(g));
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            bool pane = view is NavigationPaneViewInfoRegistrator;
            int shown = Groups.Count(g => g.Visible), y = 0, w = ClientSize.Width;
            foreach (NavBarGroup g in Groups)
            {
                Button b = headers[g];
                NavBarGroupControlContainer c = g.ControlContainer;
                if (c != null && c.Parent != this) Controls.Add(c);
                b.Visible = g.Visible;
                bool open = g.Visible && (pane ? g == ActiveGroup : g.Expanded);
                if (c != null) c.Visible = open;
                if (!g.Visible) continue;
                b.Text = g.Caption;
                if (Appearance.GroupHeader.Options.UseBackColor) b.BackColor = Appearance.GroupHeader.BackColor;
                if (g.Appearance.Options.UseFont && g.Appearance.Font != null) b.Font = g.Appearance.Font;
                b.Bounds = new Rectangle(0, y, w, HeaderHeight);
                y += HeaderHeight;
                if (!open || c == null) continue;
                int h = pane ? Math.Max(0, ClientSize.Height - HeaderHeight * shown) : g.GroupClientHeight;
                c.Bounds = new Rectangle(0, y, w, h);
                y += h;
            }
        }
    }
}
