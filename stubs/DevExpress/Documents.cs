// Stand-in for the DevExpress UI library: document manager and tabbed view (documents as pages of a WinForms TabControl).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraTab;

namespace DevExpress.XtraBars.Docking2010
{
    public class DocumentManager : Component, ISupportInitialize
    {
        ContainerControl host;
        BaseView view;
        bool initializing;

        public DocumentManager(IContainer container) { container?.Add(this); }

        public ContainerControl ContainerControl { get => host; set { host = value; Attach(); } }
        public BaseView View { get => view; set { view = value; Attach(); } }
        public List<BaseView> ViewCollection { get; } = new List<BaseView>();

        void ISupportInitialize.BeginInit() { initializing = true; }
        void ISupportInitialize.EndInit() { initializing = false; Attach(); }

        void Attach() { if (!initializing && host != null && view != null) view.Attach(host); }
    }
}

namespace DevExpress.XtraBars.Docking2010.Views
{
    public abstract class BaseView : Component
    {
        protected BaseView(IContainer container) { container?.Add(this); }

        public event QueryControlEventHandler QueryControl;

        internal Control RaiseQueryControl(BaseDocument document)
        {
            QueryControlEventArgs e = new QueryControlEventArgs(document);
            QueryControl?.Invoke(this, e);
            return e.Control;
        }

        internal abstract void Attach(ContainerControl host);
    }

    public abstract class BaseDocument : Component
    {
        string caption;
        internal bool queried;
        internal Action changed;

        protected BaseDocument(IContainer container) { container?.Add(this); }

        public string Caption { get => caption; set { caption = value; changed?.Invoke(); } }
    }

    public class QueryControlEventArgs : EventArgs
    {
        public QueryControlEventArgs(BaseDocument document) { Document = document; }
        public BaseDocument Document { get; }
        public Control Control { get; set; }
    }

    public delegate void QueryControlEventHandler(object sender, QueryControlEventArgs e);
}

namespace DevExpress.XtraBars.Docking2010.Views.Tabbed
{
    public class DocumentGroupProperties
    {
        public TabHeaderLocation HeaderLocation { get; set; } = TabHeaderLocation.Top;
    }

    /// <summary>
    /// This stub stores these flags but never reads them, unlike DevExpress, which applies them to
    /// a document's tab, such as whether it can be closed, docked or floated.
    /// </summary>
    public class DocumentProperties
    {
        public DefaultBoolean AllowClose { get; set; }
        public DefaultBoolean AllowDock { get; set; }
        public DefaultBoolean AllowDockFill { get; set; }
        public DefaultBoolean AllowFloat { get; set; }
    }

    public class TabbedViewController
    {
        readonly TabbedView view;
        internal TabbedViewController(TabbedView view) { this.view = view; }
        public bool Activate(BaseDocument document) => view.Activate(document);
    }

    public class TabbedView : BaseView, ISupportInitialize
    {
        ContainerControl host;
        TabControl tabs;

        public TabbedView(IContainer container) : base(container) { Controller = new TabbedViewController(this); }

        public DocumentGroupProperties DocumentGroupProperties { get; } = new DocumentGroupProperties();
        public List<DocumentGroup> DocumentGroups { get; } = new List<DocumentGroup>();
        public List<BaseDocument> Documents { get; } = new List<BaseDocument>();
        /// <summary>
        /// This stub never reads Orientation, unlike DevExpress, which uses it to lay out document
        /// groups side by side or one above another.
        /// </summary>
        public Orientation Orientation { get; set; }
        public TabbedViewController Controller { get; }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { Sync(); }

        internal override void Attach(ContainerControl host) { this.host = host; Sync(); }

        // One tab per document (Documents and the groups' Items); QueryControl is raised once per document.
        void Sync()
        {
            if (host == null) return;
            if (tabs == null) { tabs = new TabControl { Dock = DockStyle.Fill }; host.Controls.Add(tabs); }
            tabs.Alignment = (TabAlignment)DocumentGroupProperties.HeaderLocation; // same member order
            tabs.BringToFront(); // docked last: fills what the dock panels leave
            // This stub puts every document of every group into one TabControl, unlike DevExpress,
            // which gives each DocumentGroup its own tab area.
            foreach (BaseDocument d in Documents.Concat(DocumentGroups.SelectMany(g => g.Items)).Distinct().ToList())
            {
                d.changed = Sync;
                TabPage page = Page(d);
                if (page == null) { page = new TabPage { Tag = d }; tabs.TabPages.Add(page); }
                page.Text = d.Caption ?? "";
                if (d.queried) continue;
                d.queried = true;
                Control c = RaiseQueryControl(d);
                if (c != null) { c.Dock = DockStyle.Fill; page.Controls.Add(c); }
            }
        }

        TabPage Page(BaseDocument d) => tabs?.TabPages.Cast<TabPage>().FirstOrDefault(p => p.Tag == d);

        internal bool Activate(BaseDocument document)
        {
            TabPage page = Page(document);
            if (page == null) return false;
            tabs.SelectedTab = page;
            return true;
        }
    }

    public class DocumentGroup : Component, ISupportInitialize
    {
        public DocumentGroup(IContainer container) { container?.Add(this); }
        public List<Document> Items { get; } = new List<Document>();
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class Document : BaseDocument, ISupportInitialize
    {
        public Document(IContainer container) : base(container) { }
        public string ControlName { get; set; }
        public DocumentProperties Properties { get; } = new DocumentProperties();
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }
}
