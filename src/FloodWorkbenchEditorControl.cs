/*
 * Hosts an editor inside a DevExpress docking layout. The layout has a left tab group of three
 * tree views, a right property panel, a bottom tab group holding an error list and a run log, and
 * a tabbed document area with a map control and a tabular container. The constructor builds the
 * layout, creates a GUI controller and hands it every view, and this control swaps the visible
 * tabular and property views and shows or selects panels on request. Activating a left panel
 * changes MapMode and refreshes that panel's tree. The host's document calls load and save through
 * the controller's Root, and Root's change notices only reach Host once OnInitialUpdate has
 * subscribed to them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Microsoft.VisualC.MFC;
using LANNOLOR.SetupEditorEx.Gui;
using LANNOLOR.SetupEditorEx.Data;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.MapSuite.Core;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    public class FloodWorkbenchEditorControl : UserControl, IView, ILannolorSeEditor, IHelpProvider
    {
        #region Private Variables
        private System.ComponentModel.IContainer components;
        private LannolorSeWorkspaceTreeview workspaceTree;
        private FloodEditorDockManager dockManagerMain;
        private DevExpress.XtraBars.Docking.DockPanel dockPanelProperty;
        private DevExpress.XtraBars.Docking.ControlContainer dockPanelProperty_Container;
        private DevExpress.XtraBars.Docking.DockPanel dockPanelData;
        private DevExpress.XtraBars.Docking.ControlContainer dockPanelData_Container;
        private DevExpress.XtraBars.Docking.DockPanel dockPanelSymbology;
        private DevExpress.XtraBars.Docking.ControlContainer dockPanelSymbology_Container;
        private DevExpress.XtraBars.Docking.DockPanel panelContainer1;
        private DevExpress.XtraBars.Docking.DockPanel dockPanelTools;
        private DevExpress.XtraBars.Docking.ControlContainer dockPanelTools_Container;
        private DevExpress.XtraBars.Docking2010.DocumentManager documentManagerMain;
        private FEditorTabbedView tabbedView1;
        private DevExpress.XtraBars.Docking2010.Views.Tabbed.DocumentGroup documentGroup1;
        private DevExpress.XtraBars.Docking2010.Views.Tabbed.Document Map;
        private DevExpress.XtraBars.Docking2010.Views.Tabbed.Document Tabular;

        private DevExpress.XtraBars.Docking.DockPanel dockPanelValidation;
        private DevExpress.XtraBars.Docking.ControlContainer dockPanelValidation_Container;
        private DevExpress.XtraBars.Docking.DockPanel dockPanelSimulation;
        private DevExpress.XtraBars.Docking.ControlContainer dockPanelSimulation_Container;
        private DevExpress.XtraBars.Docking.DockPanel panelContainer2;

        /// <summary>
        /// Created at field initialization rather than in InitializeComponent; the tabbed view
        /// receives it through tabbedView1_QueryControl, and the constructor passes the same
        /// instance to the controller.
        /// </summary>
        private MapControl mapControl = new MapControl();
        /// <summary>
        /// Same pattern as mapControl: one instance, shared by the Tabular document and the
        /// controller, whose TabularView is replaced by SetTabularControl.
        /// </summary>
        private TabularViewContainer tabularViewContainer = new TabularViewContainer();
        private LannolorSeWorkspaceTreeview floodToolTreeview;
        private LannolorSeWorkspaceTreeview symbologyTreeview;
        private LannolorSeErrorListView lannolorSeErrorListViewValidation;
        private LannolorSeRunLogView lannolorSeSimulationView;
        #endregion
        public FloodWorkbenchEditorGuiController EditorController { get; private set; }
        public TabularControlBase CurrentTabular { get; set; }
        public PropertyViewBase CurrentProperty { get; set; }
        /// <summary>
        /// Changed only in dockManagerMain_ActivePanelChanged, so it records which left panel was
        /// last activated and keeps a repeated activation from refreshing the tree again.
        /// </summary>
        internal MapMode MapMode { get; private set; }

        public FloodWorkbenchEditorControl()
        {
            InitializeComponent();

            // These values replace the -1 that InitializeComponent assigns to each tree, so the
            // assignments must stay after InitializeComponent.
            workspaceTree.NIDD = 0;
            floodToolTreeview.NIDD = 2;
            symbologyTreeview.NIDD = 1;

            // The controller is wired to every view before any host call, because OnInitialUpdate
            // and the document methods reach the views only through it.
            EditorController = new FloodWorkbenchEditorGuiController();
            EditorController.FloodControl = this;
            EditorController.LannolorSeWorkspaceTreeview = workspaceTree;
            EditorController.FloodToolTreeView = floodToolTreeview;
            EditorController.SymbologyTreeView = symbologyTreeview;
            EditorController.LannolorSeErrorListView = lannolorSeErrorListViewValidation;
            EditorController.LannolorSeRunLogView = lannolorSeSimulationView;
            EditorController.FloodWorkbenchControl = this;
            EditorController.TabularViewContainer = tabularViewContainer;
            EditorController.MapControl = mapControl;
            // Each tree gets a provider that asks the controller at request time, so its help ID
            // can follow the controller's state; the error list and run log providers return fixed
            // IDs.
            EditorController.LannolorSeWorkspaceTreeview.HelpProvider = new WorkspaceTreeviewHelpProvider(EditorController);
            EditorController.FloodToolTreeView.HelpProvider = new FloodToolTreeViewHelpProvider(EditorController);
            EditorController.SymbologyTreeView.HelpProvider = new SymbologyTreeviewHelpProvider(EditorController);
            EditorController.LannolorSeErrorListView.HelpProvider = new ErrorListViewHelpProvider();
            EditorController.LannolorSeRunLogView.HelpProvider = new RunLogViewHelpProvider();
        }

        #region UI methods

        /// <summary>
        /// Sets which tabulare control is visible
        /// </summary>
        /// <param name="control"></param>
        public void SetTabularControl(TabularControlBase control)
        {
            // The previous view is deactivated only if it is a TabularControlBase; control itself
            // must be non-null, or setting IsActive throws before anything is swapped.
            TabularControlBase ctrlBase = this.tabularViewContainer.TabularView as TabularControlBase;
            if (ctrlBase != null)
                ctrlBase.IsActive = false;
            control.IsActive = true;
            this.tabularViewContainer.TabularView = control;
            CurrentTabular = control;
        }
        /// <summary>
        /// Sets which property controlu is visible
        /// </summary>
        /// <param name="control"></param>
        public void SetPropertyControl(PropertyViewBase control)
        {
            // Every PropertyViewBase in the container is marked inactive before removal, so at
            // most one view stays active after the swap.
            foreach (Control ctrl in dockPanelProperty_Container.Controls)
            {
                if (ctrl is PropertyViewBase)
                {
                    PropertyViewBase pview = ctrl as PropertyViewBase;
                    pview.IsActive = false;
                }
            }
            // Clear detaches the old views without disposing them, leaving their lifetime to
            // whoever created them.
            this.dockPanelProperty_Container.Controls.Clear();            
            this.dockPanelProperty_Container.Controls.Add(control);
            control.IsActive = true;
            control.Dock = DockStyle.Fill;
            CurrentProperty = control;
        }

        /// <summary>
        /// The tabbed view asks for each document's content on demand; only Map and Tabular are
        /// answered, and any other document is left with no control.
        /// </summary>
        private void tabbedView1_QueryControl(object sender, DevExpress.XtraBars.Docking2010.Views.QueryControlEventArgs e)
        {
            if (e.Document == Tabular)
            {
                e.Control = this.tabularViewContainer;
            }
            else if (e.Document == Map)
            {
                e.Control = this.mapControl;
            }
        }

        /// <summary>
        /// Sets the current tab
        /// </summary>
        /// <param name="tab"></param>
        public void SetSelectedTabPage(PanelEnum tab)
        {
            // Tab groups passed to ShowPanel: it may dock the requested panel as a tab onto
            // another visible member of its group. The property panel is shown with no group.
            DevExpress.XtraBars.Docking.DockPanel[] bottomPanels = 
                new DevExpress.XtraBars.Docking.DockPanel[] {dockPanelValidation,dockPanelSimulation};

            DevExpress.XtraBars.Docking.DockPanel[] leftPanels =
                new DevExpress.XtraBars.Docking.DockPanel[] { dockPanelData, dockPanelTools };

            switch (tab)
            { 
                case PanelEnum.PanelData:
                    ShowPanel(dockPanelData, true, true, leftPanels);
                    break;
                case PanelEnum.PanelSymbology:                    
                    break;
                case PanelEnum.PanelTools:
                    ShowPanel(dockPanelTools, true, true, leftPanels);
                    break;
                case PanelEnum.PanelMap:
                    // Map and Tabular are documents rather than dock panels, so they are activated
                    // through the tabbed view's controller instead of ShowPanel.
                    tabbedView1.Controller.Activate(Map);
                    break;
                case PanelEnum.PanelTabular:
                    tabbedView1.Controller.Activate(Tabular);
                    break;
                case PanelEnum.PanelProperty:
                    ShowPanel(dockPanelProperty, true, true, null);
                    break;
                case PanelEnum.PanelValidation:
                    ShowPanel(dockPanelValidation, true, true, bottomPanels);
                    break;
                case PanelEnum.PanelSimulation:
                    ShowPanel(dockPanelSimulation, true, true, bottomPanels);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Turns a panels visible off/on
        /// </summary>
        /// <param name="panel"></param>
        private void InvertPanelVisible(DevExpress.XtraBars.Docking.DockPanel panel)
        {
            // A panel without a parent container just flips between Visible and Hidden.
            if (panel.ParentPanel == null)
            {
                panel.Visibility = panel.Visibility == DevExpress.XtraBars.Docking.DockVisibility.Visible ? DevExpress.XtraBars.Docking.DockVisibility.Hidden : DevExpress.XtraBars.Docking.DockVisibility.Visible;
            }
            else 
            {
                if (panel.ParentPanel.Visibility == DevExpress.XtraBars.Docking.DockVisibility.Hidden)
                {
                    // When the parent is hidden, the panel is set Hidden and then Visible, so the
                    // final assignment is a real change even when the panel's own value already
                    // reads Visible.
                    panel.Visibility = DevExpress.XtraBars.Docking.DockVisibility.Hidden;
                    panel.Visibility = DevExpress.XtraBars.Docking.DockVisibility.Visible;
                }
                else
                {
                    panel.Visibility = DevExpress.XtraBars.Docking.DockVisibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Turns a panels visible off/on
        /// </summary>
        /// <param name="panel"></param>
        private void ShowPanel(DevExpress.XtraBars.Docking.DockPanel panel, bool show, bool select, DevExpress.XtraBars.Docking.DockPanel[] tabGroup)
        {
            // show decides the target state and select decides whether the panel also gets focus.
            // Only panels with no parent take the show value directly; a child of a visible parent
            // is left as it is when show is true.
            if (panel.ParentPanel == null)
            {
                panel.Visibility = show ? DevExpress.XtraBars.Docking.DockVisibility.Visible : DevExpress.XtraBars.Docking.DockVisibility.Hidden;
            }
            else
            {
                // Example: panelContainer2 is hidden and Simulation has been pulled out and is
                // visible with no parent; showing Validation docks it as a tab onto Simulation
                // before Show, so it appears beside that panel.
                if (panel.ParentPanel.Visibility == DevExpress.XtraBars.Docking.DockVisibility.Hidden && show)
                {
                    if (tabGroup != null && tabGroup.Length > 0)
                    {
                        foreach (DevExpress.XtraBars.Docking.DockPanel pnl in tabGroup)
                        {
                            // The first other group member that is visible, and whose own parent
                            // is absent or visible, becomes the tab host; the loop stops at that
                            // one.
                            if (pnl != panel && pnl.Visibility == DevExpress.XtraBars.Docking.DockVisibility.Visible)
                            {
                                if (pnl.ParentPanel == null
                                    || (pnl.ParentPanel != null && pnl.ParentPanel.Visibility == DevExpress.XtraBars.Docking.DockVisibility.Visible))
                                {
                                    panel.DockAsTab(pnl);
                                    break;
                                }
                            }
                        }
                    }
                    panel.Show();
                }
                else if (panel.ParentPanel.Visibility != DevExpress.XtraBars.Docking.DockVisibility.Hidden && show == false)
                    panel.Visibility = DevExpress.XtraBars.Docking.DockVisibility.Hidden;
            }
            if (select)
            {
                // Selecting sets the manager's active panel, which raises ActivePanelChanged, and
                // also makes the panel the front tab of its container.
                dockManagerMain.ActivePanel = panel;
                if (panel.ParentPanel != null)
                {
                    panel.ParentPanel.ActiveChild = panel;
                }
            }
        }

        private bool IsPanelHidden(DevExpress.XtraBars.Docking.DockPanel panel)
        {
            // A panel counts as hidden when either it or its parent container is hidden.
            return panel.Visibility == DevExpress.XtraBars.Docking.DockVisibility.Hidden
                 || (panel.ParentPanel != null && panel.ParentPanel.Visibility == DevExpress.XtraBars.Docking.DockVisibility.Hidden);
        }

        private void DockPanel_Leave(object sender, EventArgs e)
        {
            DevExpress.XtraBars.Docking.DockPanel panel = sender as DevExpress.XtraBars.Docking.DockPanel;
            // Screen bounds are taken before the branch, because the auto-hide-parent case
            // compares them with the cursor position.
            System.Drawing.Rectangle panelscreen = panel.RectangleToScreen(panel.Bounds);

            // An auto-hidden panel slides back in as soon as focus leaves it.
            if (panel.Visibility == DevExpress.XtraBars.Docking.DockVisibility.AutoHide)
            {
                panel.HideSliding();
            }
            else if (panel.Parent is DevExpress.XtraBars.Docking.DockPanel && (panel.Parent as DevExpress.XtraBars.Docking.DockPanel).Visibility == DevExpress.XtraBars.Docking.DockVisibility.AutoHide)
            {
                // For a panel inside an auto-hidden container, it slides in only when the cursor
                // is outside the panel's screen rectangle widened on the docked side.
                DevExpress.XtraBars.Docking.DockingStyle dock = (panel.Parent as DevExpress.XtraBars.Docking.DockPanel).Dock;
                Point mousepos = Cursor.Position;
                // Convert.ToInt32 of each comparison gives 1 or 0, so each margin applies only on
                // the matching side. Example: docked Left, Left 100, cursor X 75: 75 < 100 - 30 =
                // 70 is false, so this test does not hide the panel.
                if (mousepos.X < panelscreen.Left - (Convert.ToInt32(dock == DevExpress.XtraBars.Docking.DockingStyle.Left) * 30)
                    || mousepos.X > panelscreen.Right + (Convert.ToInt32(dock == DevExpress.XtraBars.Docking.DockingStyle.Right) * 30)
                    || mousepos.Y < panelscreen.Top - 30 - (Convert.ToInt32(dock == DevExpress.XtraBars.Docking.DockingStyle.Top) * 85)
                    || mousepos.Y > panelscreen.Bottom - (Convert.ToInt32(dock == DevExpress.XtraBars.Docking.DockingStyle.Top) * 25)
                    )
                {
                    panel.HideSliding();
                }
            }
        }

        private void DockPanel_Enter(object sender, System.EventArgs e)
        {
            DevExpress.XtraBars.Docking.DockPanel panel = sender as DevExpress.XtraBars.Docking.DockPanel;

            // Focus entering a panel that sits in an auto-hide strip, directly or through its
            // parent container, slides the panel out so the focused content can be seen; only
            // Validation and Data subscribe to Enter.
            if (panel.Parent is DevExpress.XtraBars.Docking.AutoHideControl)
            {
                panel.Show();
            }
            else if (panel.Parent is DevExpress.XtraBars.Docking.DockPanel
                && (panel.Parent as DevExpress.XtraBars.Docking.DockPanel).Parent is DevExpress.XtraBars.Docking.AutoHideControl)
            {
                panel.Show();
            }
        }

        private void dockManagerMain_ActivePanelChanged(object sender, DevExpress.XtraBars.Docking.ActivePanelChangedEventArgs e)
        {
            if (e.Panel == null)
                return;
            // Only the manager's own panels are named with this prefix; any other panel that
            // becomes active leaves MapMode unchanged.
            if (e.Panel.Name.StartsWith("dockPanel"))
            {
                if (e.Panel == dockPanelData)
                {
                    if(this.MapMode != MapMode.Data)
                    {
                        this.MapMode = MapMode.Data;
                        // Switching back to Data also points the controller's workspace tree at
                        // workspaceTree again before the refresh.
                        this.EditorController.LannolorSeWorkspaceTreeview = this.workspaceTree;
                        this.workspaceTree.RefreshCurrentNode();
                    }
                }
                else if (e.Panel == dockPanelSymbology)
                {
                    if (this.MapMode != MapMode.Symbology)
                    {
                        this.MapMode = MapMode.Symbology;
                        this.symbologyTreeview.RefreshCurrentNode();
                    }
                }
                else if (e.Panel == dockPanelTools)
                {
                    if (this.MapMode != MapMode.Tools)
                    {
                        this.MapMode = MapMode.Tools;
                        this.floodToolTreeview.RefreshCurrentNode();
                    }
                }
            }
        }
        #endregion

        #region Auto generated

        /// <summary>
        /// The components container owns the dock manager, document manager, tabbed view, group and
        /// documents created in InitializeComponent.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Private helper class
        /// <summary>
        /// This provider and the next two answer help for one tree each by asking the shared
        /// controller; with no controller they return false and leave helpID unchanged.
        /// </summary>
        private class WorkspaceTreeviewHelpProvider : IHelpProvider
        {
            private FloodWorkbenchEditorGuiController _Controller;

            #region IHelpProvider Members

            bool IHelpProvider.GetHelpID(Control ctrl, ref int helpID)
            {
                if (_Controller == null)
                    return false;
                helpID = _Controller.GetHelpTopicIDOfLannolorSeWorkspaceTreeview();
                return true;
            }

            #endregion
            public WorkspaceTreeviewHelpProvider(FloodWorkbenchEditorGuiController controller)
            {
                this._Controller = controller;
            }
        }

        private class FloodToolTreeViewHelpProvider : IHelpProvider
        {
            private FloodWorkbenchEditorGuiController _Controller;

            #region IHelpProvider Members

            bool IHelpProvider.GetHelpID(Control ctrl, ref int helpID)
            {
                if (_Controller == null)
                    return false;
                helpID = _Controller.GetHelpTopicIDOfFloodToolTreeView();
                return true;
            }

            #endregion
            public FloodToolTreeViewHelpProvider(FloodWorkbenchEditorGuiController controller)
            {
                this._Controller = controller;
            }
        }

        private class SymbologyTreeviewHelpProvider : IHelpProvider
        {
            private FloodWorkbenchEditorGuiController _Controller;

            #region IHelpProvider Members

            bool IHelpProvider.GetHelpID(Control ctrl, ref int helpID)
            {
                if (_Controller == null)
                    return false;
                helpID = _Controller.GetHelpTopicIDOfSymbologyTreeView();
                return true;
            }

            #endregion
            public SymbologyTreeviewHelpProvider(FloodWorkbenchEditorGuiController controller)
            {
                this._Controller = controller;
            }
        }

        private class ErrorListViewHelpProvider : IHelpProvider
        {
            #region IHelpProvider Members

            /// <summary>
            /// Returns the same ID that GetHelpID gives for the validation container.
            /// </summary>
            bool IHelpProvider.GetHelpID(Control ctrl, ref int helpID)
            {
                helpID = 1032;
                return true;
            }

            #endregion
        }

        private class RunLogViewHelpProvider : IHelpProvider
        {
            #region IHelpProvider Members

            /// <summary>
            /// Returns the same ID that GetHelpID gives for the simulation container.
            /// </summary>
            bool IHelpProvider.GetHelpID(Control ctrl, ref int helpID)
            {
                helpID = 1033;
                return true;
            }
            #endregion
        }

        #endregion

        #region IView Members

        public void OnActivateView(bool activate)
        {
            
        }

        public void OnInitialUpdate()
        {
            // The controller is initialized first, then the handler is attached to Root, so
            // modification notices flow to Host from here on.
            this.EditorController.Initialize();
            EditorController.Root.NoticeFileChanged += new EventHandler(Root_NoticeFileChanged);
        }

        void Root_NoticeFileChanged(object sender, EventArgs e)
        {
            // Host must be assigned before Root raises NoticeFileChanged; the handler forwards
            // Root's IsModified flag.
            this.Host.OnDataChanged(EditorController.Root.IsModified);
        }

        public void OnUpdate()
        {
            
        }

        #endregion

        #region ILannolorSeEditor Members

        public ILannolorSeEditorHost Host { get; set; }

        public bool OnCloseDocument()
        {
            return true;
        }

        public bool OnNewDocument()
        {
            return true;
        }

        /// <summary>
        /// Load failures are shown to the user in a message box and reported to the host as false
        /// instead of propagating.
        /// </summary>
        public bool OnOpenDocument(string filePath)
        {
            try
            {
                this.EditorController.Root.Load(filePath);
                return true;            
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
        }

        public bool OnSaveDocument(string filePath)
        {
            try
            {
                string ResultFolder = string.Empty;
                // When no project result root is found, an empty folder is passed, so
                // PopulateResultFolder runs on every save either way.
                if (LannolorSeUtil.GetProjectResultRoot(ref ResultFolder))
                {
                    EditorController.Root.PopulateResultFolder(ResultFolder, filePath);
                }
                else
                {
                    EditorController.Root.PopulateResultFolder(string.Empty, filePath);
                }


                // This synchronized controller call runs before Save; an exception from any step
                // shows a message and returns false.
                this.EditorController.Syncer.RunSynced(FloodWorkbenchEditorGuiController.SP_Dummy, EditorController, this.EditorController.Root);
                if (this.EditorController.Root.Save(filePath))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
        }

        public void Undo()
        {
        }

        public void Redo()
        {
        }
        #endregion

        #region IHelpProvider Members

        /// <summary>
        /// The active-panel checks come first, so while a tree panel is active its tree's help ID
        /// wins even when ctrl is another container. The fixed IDs are reached only when none of
        /// the three trees' panels is active, and false is returned for any unmatched control.
        /// </summary>
        public bool GetHelpID(Control ctrl, ref int helpID)
        {
            if (dockManagerMain.ActivePanel == dockPanelData)
            {
                helpID = this.EditorController.GetHelpTopicIDOfLannolorSeWorkspaceTreeview();
                return true;
            }
            else if(dockManagerMain.ActivePanel == dockPanelSymbology)
            {
                helpID = this.EditorController.GetHelpTopicIDOfSymbologyTreeView();
                return true;
            }
            else if (dockManagerMain.ActivePanel == dockPanelTools)
            {
                helpID = this.EditorController.GetHelpTopicIDOfFloodToolTreeView();
                return true;
            }
            else if (ctrl == dockPanelData_Container)
            {
                helpID = 1000;
                return true;
            }
            else if (ctrl == dockPanelSymbology_Container)
            {
                helpID = 1017;
                return true;
            }
            else if (ctrl == dockPanelTools_Container)
            {
                helpID = 1025;
                return true;
            }
            else if (ctrl == dockPanelValidation_Container)
            {
                helpID = 1032;
                return true;
            }
            else if (ctrl == dockPanelSimulation_Container)
            {
                helpID = 1033;
                return true;
            }
            else if (ctrl == dockPanelProperty_Container)
            {
                helpID = 1031;
                return true;
            }
            return false;
        }
        #endregion
        /// <summary>
        /// Builds the layout: Data, Symbology and Tools tabbed on the left with Tools in front,
        /// Property docked right, Validation and Simulation tabbed at the bottom, and Map and
        /// Tabular as documents that cannot be closed, docked or floated. Leave is wired on every
        /// panel, but Enter only on Validation and Data.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FloodWorkbenchEditorControl));
            this.workspaceTree = new LANNOLOR.SetupEditorEx.Gui.LannolorSeWorkspaceTreeview();
            this.dockManagerMain = new LANNOLOR.FloodWorkbenchEditor.Gui.FloodEditorDockManager(this.components);
            this.panelContainer2 = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanelSimulation = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanelSimulation_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            this.lannolorSeSimulationView = new LANNOLOR.SetupEditorEx.Gui.LannolorSeRunLogView();
            this.dockPanelValidation = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanelValidation_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            this.lannolorSeErrorListViewValidation = new LANNOLOR.SetupEditorEx.Gui.LannolorSeErrorListView();
            this.dockPanelProperty = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanelProperty_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            this.panelContainer1 = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanelTools = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanelTools_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            this.floodToolTreeview = new LANNOLOR.SetupEditorEx.Gui.LannolorSeWorkspaceTreeview();
            this.dockPanelData = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanelData_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            this.dockPanelSymbology = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanelSymbology_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            this.symbologyTreeview = new LANNOLOR.SetupEditorEx.Gui.LannolorSeWorkspaceTreeview();
            this.documentManagerMain = new DevExpress.XtraBars.Docking2010.DocumentManager(this.components);
            this.tabbedView1 = new LANNOLOR.FloodWorkbenchEditor.Gui.FEditorTabbedView(this.components);
            this.documentGroup1 = new DevExpress.XtraBars.Docking2010.Views.Tabbed.DocumentGroup(this.components);
            this.Map = new DevExpress.XtraBars.Docking2010.Views.Tabbed.Document(this.components);
            this.Tabular = new DevExpress.XtraBars.Docking2010.Views.Tabbed.Document(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dockManagerMain)).BeginInit();
            this.panelContainer2.SuspendLayout();
            this.dockPanelSimulation.SuspendLayout();
            this.dockPanelSimulation_Container.SuspendLayout();
            this.dockPanelValidation.SuspendLayout();
            this.dockPanelValidation_Container.SuspendLayout();
            this.dockPanelProperty.SuspendLayout();
            this.panelContainer1.SuspendLayout();
            this.dockPanelTools.SuspendLayout();
            this.dockPanelTools_Container.SuspendLayout();
            this.dockPanelData.SuspendLayout();
            this.dockPanelData_Container.SuspendLayout();
            this.dockPanelSymbology.SuspendLayout();
            this.dockPanelSymbology_Container.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.documentManagerMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabbedView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.documentGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Map)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Tabular)).BeginInit();
            this.SuspendLayout();
            // 
            // workspaceTree
            // 
            resources.ApplyResources(this.workspaceTree, "workspaceTree");
            this.workspaceTree.HideSelection = false;
            this.workspaceTree.Name = "workspaceTree";
            this.workspaceTree.NIDD = -1;
            // 
            // dockManagerMain
            // 
            this.dockManagerMain.Form = this;
            this.dockManagerMain.RootPanels.AddRange(new DevExpress.XtraBars.Docking.DockPanel[] {
            this.panelContainer2,
            this.dockPanelProperty,
            this.panelContainer1});
            this.dockManagerMain.TopZIndexControls.AddRange(new string[] {
            "DevExpress.XtraBars.BarDockControl",
            "DevExpress.XtraBars.StandaloneBarDockControl",
            "System.Windows.Forms.StatusBar",
            "System.Windows.Forms.MenuStrip",
            "System.Windows.Forms.StatusStrip",
            "DevExpress.XtraBars.Ribbon.RibbonStatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonControl"});
            this.dockManagerMain.ActivePanelChanged += new DevExpress.XtraBars.Docking.ActivePanelChangedEventHandler(this.dockManagerMain_ActivePanelChanged);
            // 
            // panelContainer2
            // 
            this.panelContainer2.ActiveChild = this.dockPanelValidation;
            this.panelContainer2.Controls.Add(this.dockPanelValidation);
            this.panelContainer2.Controls.Add(this.dockPanelSimulation);
            this.panelContainer2.Dock = DevExpress.XtraBars.Docking.DockingStyle.Bottom;
            this.panelContainer2.FloatVertical = true;
            this.panelContainer2.ID = new System.Guid("3f0c9825-4ce3-4ae0-82c5-9d5164fd183d");
            resources.ApplyResources(this.panelContainer2, "panelContainer2");
            this.panelContainer2.Name = "panelContainer2";
            this.panelContainer2.OriginalSize = new System.Drawing.Size(200, 200);
            this.panelContainer2.Tabbed = true;
            // 
            // dockPanelSimulation
            // 
            this.dockPanelSimulation.Controls.Add(this.dockPanelSimulation_Container);
            this.dockPanelSimulation.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.dockPanelSimulation.FloatVertical = true;
            this.dockPanelSimulation.ID = new System.Guid("5246a3d8-e99a-4298-b438-6aa9d8bab345");
            resources.ApplyResources(this.dockPanelSimulation, "dockPanelSimulation");
            this.dockPanelSimulation.Name = "dockPanelSimulation";
            this.dockPanelSimulation.OriginalSize = new System.Drawing.Size(200, 200);
            this.dockPanelSimulation.Leave += new System.EventHandler(this.DockPanel_Leave);
            // 
            // dockPanelSimulation_Container
            // 
            this.dockPanelSimulation_Container.Controls.Add(this.lannolorSeSimulationView);
            resources.ApplyResources(this.dockPanelSimulation_Container, "dockPanelSimulation_Container");
            this.dockPanelSimulation_Container.Name = "dockPanelSimulation_Container";
            // 
            // lannolorSeSimulationView
            // 
            resources.ApplyResources(this.lannolorSeSimulationView, "lannolorSeSimulationView");
            this.lannolorSeSimulationView.Name = "lannolorSeSimulationView";
            // 
            // dockPanelValidation
            // 
            this.dockPanelValidation.Controls.Add(this.dockPanelValidation_Container);
            this.dockPanelValidation.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.dockPanelValidation.FloatVertical = true;
            this.dockPanelValidation.ID = new System.Guid("730b2a7a-45ff-4dc0-9ff7-0deca9d1d989");
            resources.ApplyResources(this.dockPanelValidation, "dockPanelValidation");
            this.dockPanelValidation.Name = "dockPanelValidation";
            this.dockPanelValidation.OriginalSize = new System.Drawing.Size(200, 200);
            this.dockPanelValidation.Enter += new System.EventHandler(this.DockPanel_Enter);
            this.dockPanelValidation.Leave += new System.EventHandler(this.DockPanel_Leave);
            // 
            // dockPanelValidation_Container
            // 
            this.dockPanelValidation_Container.Controls.Add(this.lannolorSeErrorListViewValidation);
            resources.ApplyResources(this.dockPanelValidation_Container, "dockPanelValidation_Container");
            this.dockPanelValidation_Container.Name = "dockPanelValidation_Container";
            // 
            // lannolorSeErrorListViewValidation
            // 
            resources.ApplyResources(this.lannolorSeErrorListViewValidation, "lannolorSeErrorListViewValidation");
            this.lannolorSeErrorListViewValidation.FormattingEnabled = true;
            this.lannolorSeErrorListViewValidation.Name = "lannolorSeErrorListViewValidation";
            // 
            // dockPanelProperty
            // 
            this.dockPanelProperty.Controls.Add(this.dockPanelProperty_Container);
            this.dockPanelProperty.Dock = DevExpress.XtraBars.Docking.DockingStyle.Right;
            this.dockPanelProperty.ID = new System.Guid("25214421-67cf-4dad-98d3-46822ca0998b");
            resources.ApplyResources(this.dockPanelProperty, "dockPanelProperty");
            this.dockPanelProperty.Name = "dockPanelProperty";
            this.dockPanelProperty.OriginalSize = new System.Drawing.Size(221, 200);
            this.dockPanelProperty.Leave += new System.EventHandler(this.DockPanel_Leave);
            // 
            // dockPanelProperty_Container
            // 
            resources.ApplyResources(this.dockPanelProperty_Container, "dockPanelProperty_Container");
            this.dockPanelProperty_Container.Name = "dockPanelProperty_Container";
            // 
            // panelContainer1
            // 
            this.panelContainer1.ActiveChild = this.dockPanelTools;
            this.panelContainer1.Controls.Add(this.dockPanelData);
            this.panelContainer1.Controls.Add(this.dockPanelSymbology);
            this.panelContainer1.Controls.Add(this.dockPanelTools);
            this.panelContainer1.Dock = DevExpress.XtraBars.Docking.DockingStyle.Left;
            this.panelContainer1.FloatVertical = true;
            this.panelContainer1.ID = new System.Guid("77bef3f3-1ae0-4810-bd14-b451a6cc3aaa");
            resources.ApplyResources(this.panelContainer1, "panelContainer1");
            this.panelContainer1.Name = "panelContainer1";
            this.panelContainer1.OriginalSize = new System.Drawing.Size(228, 200);
            this.panelContainer1.Tabbed = true;
            // 
            // dockPanelTools
            // 
            this.dockPanelTools.Controls.Add(this.dockPanelTools_Container);
            this.dockPanelTools.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.dockPanelTools.ID = new System.Guid("92db3540-0d08-4638-a5cb-9a46631dd3b5");
            resources.ApplyResources(this.dockPanelTools, "dockPanelTools");
            this.dockPanelTools.Name = "dockPanelTools";
            this.dockPanelTools.OriginalSize = new System.Drawing.Size(255, 606);
            this.dockPanelTools.Leave += new System.EventHandler(this.DockPanel_Leave);
            // 
            // dockPanelTools_Container
            // 
            this.dockPanelTools_Container.Controls.Add(this.floodToolTreeview);
            resources.ApplyResources(this.dockPanelTools_Container, "dockPanelTools_Container");
            this.dockPanelTools_Container.Name = "dockPanelTools_Container";
            // 
            // floodToolTreeview
            // 
            resources.ApplyResources(this.floodToolTreeview, "floodToolTreeview");
            this.floodToolTreeview.HideSelection = false;
            this.floodToolTreeview.Name = "floodToolTreeview";
            this.floodToolTreeview.NIDD = -1;
            // 
            // dockPanelData
            // 
            this.dockPanelData.Controls.Add(this.dockPanelData_Container);
            this.dockPanelData.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.dockPanelData.FloatVertical = true;
            this.dockPanelData.ID = new System.Guid("18b1a04f-c312-480e-8217-f307be1d6b59");
            resources.ApplyResources(this.dockPanelData, "dockPanelData");
            this.dockPanelData.Name = "dockPanelData";
            this.dockPanelData.OriginalSize = new System.Drawing.Size(255, 606);
            this.dockPanelData.Enter += new System.EventHandler(this.DockPanel_Enter);
            this.dockPanelData.Leave += new System.EventHandler(this.DockPanel_Leave);
            // 
            // dockPanelData_Container
            // 
            this.dockPanelData_Container.Controls.Add(this.workspaceTree);
            resources.ApplyResources(this.dockPanelData_Container, "dockPanelData_Container");
            this.dockPanelData_Container.Name = "dockPanelData_Container";
            // 
            // dockPanelSymbology
            // 
            this.dockPanelSymbology.Controls.Add(this.dockPanelSymbology_Container);
            this.dockPanelSymbology.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.dockPanelSymbology.ID = new System.Guid("2c3912c4-403d-4f71-936e-2798875f4793");
            resources.ApplyResources(this.dockPanelSymbology, "dockPanelSymbology");
            this.dockPanelSymbology.Name = "dockPanelSymbology";
            this.dockPanelSymbology.OriginalSize = new System.Drawing.Size(255, 606);
            this.dockPanelSymbology.Leave += new System.EventHandler(this.DockPanel_Leave);
            // 
            // dockPanelSymbology_Container
            // 
            this.dockPanelSymbology_Container.Controls.Add(this.symbologyTreeview);
            resources.ApplyResources(this.dockPanelSymbology_Container, "dockPanelSymbology_Container");
            this.dockPanelSymbology_Container.Name = "dockPanelSymbology_Container";
            // 
            // symbologyTreeview
            // 
            resources.ApplyResources(this.symbologyTreeview, "symbologyTreeview");
            this.symbologyTreeview.HideSelection = false;
            this.symbologyTreeview.Name = "symbologyTreeview";
            this.symbologyTreeview.NIDD = -1;
            // 
            // documentManagerMain
            // 
            this.documentManagerMain.ContainerControl = this;
            this.documentManagerMain.View = this.tabbedView1;
            this.documentManagerMain.ViewCollection.AddRange(new DevExpress.XtraBars.Docking2010.Views.BaseView[] {
            this.tabbedView1});
            // 
            // tabbedView1
            // 
            this.tabbedView1.DocumentGroupProperties.HeaderLocation = global::DevExpress.XtraTab.TabHeaderLocation.Bottom;
            this.tabbedView1.DocumentGroups.AddRange(new DevExpress.XtraBars.Docking2010.Views.Tabbed.DocumentGroup[] {
            this.documentGroup1});
            this.tabbedView1.Documents.AddRange(new DevExpress.XtraBars.Docking2010.Views.BaseDocument[] {
            this.Map,
            this.Tabular});
            this.tabbedView1.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.tabbedView1.QueryControl += new DevExpress.XtraBars.Docking2010.Views.QueryControlEventHandler(this.tabbedView1_QueryControl);
            // 
            // documentGroup1
            // 
            this.documentGroup1.Items.AddRange(new DevExpress.XtraBars.Docking2010.Views.Tabbed.Document[] {
            this.Map,
            this.Tabular});
            // 
            // Map
            // 
            this.Map.Caption = "Map";
            this.Map.ControlName = "documentMap";
            this.Map.Properties.AllowClose = DevExpress.Utils.DefaultBoolean.False;
            this.Map.Properties.AllowDock = DevExpress.Utils.DefaultBoolean.False;
            this.Map.Properties.AllowDockFill = DevExpress.Utils.DefaultBoolean.False;
            this.Map.Properties.AllowFloat = DevExpress.Utils.DefaultBoolean.False;
            // 
            // Tabular
            // 
            this.Tabular.Caption = "Tabular";
            this.Tabular.ControlName = "documentTabular";
            this.Tabular.Properties.AllowClose = DevExpress.Utils.DefaultBoolean.False;
            this.Tabular.Properties.AllowDock = DevExpress.Utils.DefaultBoolean.False;
            this.Tabular.Properties.AllowDockFill = DevExpress.Utils.DefaultBoolean.False;
            this.Tabular.Properties.AllowFloat = DevExpress.Utils.DefaultBoolean.False;
            // 
            // FloodWorkbenchEditorControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelContainer1);
            this.Controls.Add(this.dockPanelProperty);
            this.Controls.Add(this.panelContainer2);
            this.Name = "FloodWorkbenchEditorControl";
            ((System.ComponentModel.ISupportInitialize)(this.dockManagerMain)).EndInit();
            this.panelContainer2.ResumeLayout(false);
            this.dockPanelSimulation.ResumeLayout(false);
            this.dockPanelSimulation_Container.ResumeLayout(false);
            this.dockPanelValidation.ResumeLayout(false);
            this.dockPanelValidation_Container.ResumeLayout(false);
            this.dockPanelProperty.ResumeLayout(false);
            this.panelContainer1.ResumeLayout(false);
            this.dockPanelTools.ResumeLayout(false);
            this.dockPanelTools_Container.ResumeLayout(false);
            this.dockPanelData.ResumeLayout(false);
            this.dockPanelData_Container.ResumeLayout(false);
            this.dockPanelSymbology.ResumeLayout(false);
            this.dockPanelSymbology_Container.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.documentManagerMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabbedView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.documentGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Map)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Tabular)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion 
    }
}
