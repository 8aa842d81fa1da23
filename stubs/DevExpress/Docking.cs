// Stand-in for the DevExpress UI library: dock manager and dock panels, built on plain WinForms controls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraBars.Docking
{
    public enum DockVisibility { Visible, Hidden, AutoHide }

    public enum DockingStyle { Float, Top, Bottom, Left, Right, Fill }

    public class ActivePanelChangedEventArgs : EventArgs
    {
        public ActivePanelChangedEventArgs(DockPanel panel) { Panel = panel; }
        public DockPanel Panel { get; }
    }

    public delegate void ActivePanelChangedEventHandler(object sender, ActivePanelChangedEventArgs e);

    public class DockPanelCollection : Collection<DockPanel>
    {
        readonly DockManager manager;
        internal DockPanelCollection(DockManager manager) { this.manager = manager; }
        public void AddRange(DockPanel[] panels) { foreach (DockPanel p in panels) Add(p); }
        protected override void InsertItem(int index, DockPanel item) { base.InsertItem(index, item); item.manager = manager; }
    }

    public class DockManager : Component, ISupportInitialize
    {
        readonly Dictionary<DockingStyle, AutoHideControl> strips = new Dictionary<DockingStyle, AutoHideControl>();
        ContainerControl form;
        DockPanel active;
        internal bool initializing;

        public DockManager(IContainer container)
        {
            RootPanels = new DockPanelCollection(this);
            container?.Add(this);
        }

        public ContainerControl Form { get => form; set { form = value; Arrange(); } }
        public DockPanelCollection RootPanels { get; }
        /// <summary>
        /// This stub never reads these names, unlike DevExpress, where the controls listed here are
        /// kept above the dock panels in z-order.
        /// </summary>
        public StringCollection TopZIndexControls { get; } = new StringCollection();
        public event ActivePanelChangedEventHandler ActivePanelChanged;

        // Setting it brings the panel's tab forward and raises ActivePanelChanged (not while initializing).
        public DockPanel ActivePanel
        {
            get => active;
            set
            {
                if (value == active) return;
                active = value;
                DockPanel parent = value?.ParentPanel;
                if (parent != null && parent.ActiveChild != value) parent.ActiveChild = value;
                if (!initializing) ActivePanelChanged?.Invoke(this, new ActivePanelChangedEventArgs(value));
            }
        }

        void ISupportInitialize.BeginInit() { initializing = true; }
        void ISupportInitialize.EndInit() { initializing = false; Arrange(); }

        // Root panels go onto the form at their edges; Fill controls (the documents) are brought
        // to the front so that WinForms docks them last and they take the remaining space.
        internal void Arrange()
        {
            if (initializing || form == null) return;
            foreach (DockPanel p in RootPanels)
            {
                if (p.Parent == null) form.Controls.Add(p);
                p.ApplyDock();
            }
            foreach (Control c in form.Controls.Cast<Control>().Where(c => c.Dock == DockStyle.Fill).ToList())
                c.BringToFront();
        }

        internal AutoHideControl Strip(DockingStyle side)
        {
            if (form == null) return null;
            if (!strips.TryGetValue(side, out AutoHideControl s))
            {
                strips[side] = s = new AutoHideControl(side);
                form.Controls.Add(s);
                s.SendToBack(); // docked first: outermost
            }
            return s;
        }
    }

    public class DockPanel : Panel
    {
        internal DockManager manager;
        DockingStyle dock = DockingStyle.Float;
        DockVisibility visibility = DockVisibility.Visible;
        Size originalSize = new Size(200, 200);
        DockPanel activeChild;
        bool tabbed, syncing;
        TabControl tabs; // tab header strip of a tabbed container; the child panels stay direct children

        public Guid ID { get; set; }
        public bool FloatVertical { get; set; }
        public DockPanel ParentPanel => Parent as DockPanel;
        internal DockManager Manager => manager ?? ParentPanel?.Manager;
        IEnumerable<DockPanel> Children => Controls.OfType<DockPanel>();
        internal static string Caption(DockPanel p) => !string.IsNullOrEmpty(p.Text) ? p.Text : p.activeChild != null ? Caption(p.activeChild) : p.Name;

        public new DockingStyle Dock { get => dock; set { dock = value; ApplyDock(); } }
        public Size OriginalSize { get => originalSize; set { originalSize = value; ApplyDock(); } }
        public bool Tabbed { get => tabbed; set { tabbed = value; SyncTabs(); } }
        public DockPanel ActiveChild { get => activeChild; set { activeChild = value; SyncTabs(); } }

        public DockVisibility Visibility
        {
            get => visibility;
            set
            {
                if (value == visibility) return;
                visibility = value;
                DockPanel parent = ParentPanel;
                if (parent == null) { ApplyRootVisibility(); return; }
                // A child shows through its container: the container hides with its last child and shows again with any.
                if (value == DockVisibility.Hidden)
                {
                    if (parent.activeChild == this) parent.activeChild = null;
                    if (parent.Children.All(c => c.visibility == DockVisibility.Hidden)) parent.Visibility = DockVisibility.Hidden;
                }
                else if (value == DockVisibility.AutoHide) parent.Visibility = DockVisibility.AutoHide;
                else if (parent.visibility == DockVisibility.Hidden) parent.Visibility = DockVisibility.Visible;
                parent.SyncTabs();
            }
        }

        // Shows the panel; a tab is brought forward, an auto-hidden panel slides open.
        public new void Show()
        {
            if (visibility == DockVisibility.Hidden) Visibility = DockVisibility.Visible;
            DockPanel parent = ParentPanel;
            if (parent != null) { parent.ActiveChild = this; parent.Show(); }
            else if (Parent is AutoHideControl strip) strip.SlideOpen(this);
        }

        public void HideSliding()
        {
            if (ParentPanel != null) ParentPanel.HideSliding();
            else (Parent as AutoHideControl)?.SlideClose();
        }

        // Moves this panel into panel's tab group (a root panel first gets a new tabbed container).
        public DockPanel DockAsTab(DockPanel panel)
        {
            DockPanel target = panel.ParentPanel;
            DockManager m = Manager ?? panel.Manager;
            if (target == null)
            {
                target = new DockPanel { Tabbed = true, dock = panel.dock, originalSize = panel.originalSize, visibility = panel.visibility };
                Control host = panel.Parent;
                if (host != null)
                {
                    int index = host.Controls.GetChildIndex(panel);
                    host.Controls.Add(target);
                    host.Controls.SetChildIndex(target, index);
                }
                if (m != null) { target.manager = m; int i = m.RootPanels.IndexOf(panel); if (i >= 0) m.RootPanels[i] = target; }
                target.ApplyDock();
                panel.manager = null;
                target.Controls.Add(panel);
            }
            m?.RootPanels.Remove(this);
            manager = null;
            dock = DockingStyle.Fill;
            visibility = DockVisibility.Visible;
            target.Controls.Add(this);
            target.ActiveChild = this;
            return target;
        }

        internal void ApplyDock()
        {
            DockingStyle d = ParentPanel != null || Parent is AutoHideControl ? DockingStyle.Fill : dock;
            switch (d)
            {
                case DockingStyle.Left: base.Dock = DockStyle.Left; Width = originalSize.Width; break;
                case DockingStyle.Right: base.Dock = DockStyle.Right; Width = originalSize.Width; break;
                case DockingStyle.Top: base.Dock = DockStyle.Top; Height = originalSize.Height; break;
                case DockingStyle.Bottom: base.Dock = DockStyle.Bottom; Height = originalSize.Height; break;
                case DockingStyle.Fill: base.Dock = DockStyle.Fill; break;
                // A Float root panel is only undocked in place on the form in this stub
                // (DockStyle.None), unlike DevExpress, which moves a floating panel into its own
                // float window.
                default: base.Dock = DockStyle.None; break;
            }
        }

        void ApplyRootVisibility()
        {
            DockManager m = Manager;
            if (visibility == DockVisibility.AutoHide)
            {
                AutoHideControl strip = m?.Strip(dock);
                if (strip != null) strip.Add(this); else Visible = false;
                return;
            }
            if (Parent is AutoHideControl old && m?.Form != null)
            {
                old.Remove(this);
                m.Form.Controls.Add(this);
                m.Arrange();
            }
            Visible = visibility == DockVisibility.Visible;
        }

        // Shows the active child (or the first shown one) and rebuilds the tab headers.
        internal void SyncTabs()
        {
            List<DockPanel> shown = Children.Where(c => c.visibility != DockVisibility.Hidden).ToList();
            DockPanel front = shown.Contains(activeChild) ? activeChild : shown.FirstOrDefault();
            foreach (DockPanel c in Children) c.Visible = c == front;
            if (tabbed && tabs == null)
            {
                tabs = new TabControl { Dock = DockStyle.Bottom, Alignment = TabAlignment.Bottom };
                tabs.Height = Font.Height + 14;
                tabs.SelectedIndexChanged += (s, e) =>
                {
                    if (syncing || !(tabs.SelectedTab?.Tag is DockPanel p)) return;
                    ActiveChild = p;
                    DockManager m = Manager;
                    if (m != null && !m.initializing) m.ActivePanel = p;
                };
                Controls.Add(tabs);
                tabs.SendToBack(); // docked before the Fill children
            }
            if (tabs == null) return;
            syncing = true;
            try
            {
                if (!tabs.TabPages.Cast<TabPage>().Select(t => t.Tag).SequenceEqual(shown))
                {
                    tabs.TabPages.Clear();
                    foreach (DockPanel c in shown) tabs.TabPages.Add(new TabPage(Caption(c)) { Tag = c });
                }
                foreach (TabPage t in tabs.TabPages) t.Text = Caption((DockPanel)t.Tag);
                if (front != null) tabs.SelectedIndex = shown.IndexOf(front);
            }
            finally { syncing = false; }
        }

        // A leaf panel that receives focus or a click becomes the manager's active panel.
        internal void Activate()
        {
            DockManager m = Manager;
            if (m != null && !m.initializing && !Children.Any()) m.ActivePanel = this;
        }

        protected override void OnEnter(EventArgs e) { base.OnEnter(e); Activate(); }
        protected override void OnMouseDown(MouseEventArgs e) { base.OnMouseDown(e); Activate(); }
        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); ParentPanel?.SyncTabs(); }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is DockPanel p) { p.ApplyDock(); SyncTabs(); }
            else if (e.Control is ControlContainer) e.Control.Dock = DockStyle.Fill;
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            if (e.Control is DockPanel) SyncTabs();
        }
    }

    // The client area of a dock panel; its content fills it.
    public class ControlContainer : Panel
    {
        public ControlContainer() { Dock = DockStyle.Fill; }
        protected override void OnControlAdded(ControlEventArgs e) { base.OnControlAdded(e); e.Control.Dock = DockStyle.Fill; }
        protected override void OnMouseDown(MouseEventArgs e) { base.OnMouseDown(e); (Parent as DockPanel)?.Activate(); }
    }

    // Edge strip holding auto-hidden root panels: one button per panel; an opened panel shows beside the buttons.
    public class AutoHideControl : Panel
    {
        readonly Panel bar = new Panel();
        readonly bool vertical;
        readonly int thickness;
        DockPanel open;

        internal AutoHideControl(DockingStyle side)
        {
            vertical = side != DockingStyle.Top && side != DockingStyle.Bottom;
            thickness = vertical ? 80 : 25;
            Dock = side == DockingStyle.Right ? DockStyle.Right : side == DockingStyle.Top ? DockStyle.Top
                : side == DockingStyle.Bottom ? DockStyle.Bottom : DockStyle.Left;
            bar.Dock = Dock;
            if (vertical) bar.Width = thickness; else bar.Height = thickness;
            Controls.Add(bar);
            Fit();
        }

        internal void Add(DockPanel p)
        {
            Visible = true; // Mono: a panel hidden inside a parent without a handle does not paint when shown later
            Controls.Add(p);
            p.Visible = false;
            p.ApplyDock();
            p.BringToFront(); // docked after the button bar
            Button b = new Button { Text = DockPanel.Caption(p), Tag = p, Dock = vertical ? DockStyle.Top : DockStyle.Left };
            if (vertical) b.Height = 24; else b.Width = 80;
            b.Click += (s, e) => p.Show();
            bar.Controls.Add(b);
            b.BringToFront(); // keeps the buttons in the order added
            Fit();
        }

        internal void Remove(DockPanel p)
        {
            if (open == p) open = null;
            Controls.Remove(p);
            foreach (Control b in bar.Controls.Cast<Control>().Where(b => b.Tag == p).ToList()) bar.Controls.Remove(b);
            Fit();
        }

        internal void SlideOpen(DockPanel p)
        {
            if (open != null && open != p) open.Visible = false;
            open = p;
            p.Visible = true;
            Fit();
        }

        internal void SlideClose()
        {
            if (open != null) open.Visible = false;
            open = null;
            Fit();
        }

        void Fit()
        {
            int size = thickness + (open == null ? 0 : vertical ? open.OriginalSize.Width : open.OriginalSize.Height);
            if (vertical) Width = size; else Height = size;
            Visible = bar.Controls.Count > 0;
        }
    }
}
