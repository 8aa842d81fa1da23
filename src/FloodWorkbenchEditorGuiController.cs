/*
 * Connects a flood editor's map, tree views, error list, run log and tabular and property panels
 * to one shared RootPfs data model. The constructor creates the root, a DEMManager, an empty
 * plugin collection and a SyncPump with its sync points and rules. The GUI properties must be
 * assigned before Initialize runs. Initialize binds the trees, map plugins and tools. After that,
 * tree selections open panels found by type name and cached, sync ends revalidate and refresh the
 * trees and error list, and ApplyGlobalPalette builds one 61-step colour scale and legend from
 * every visible grid and mesh layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ThinkGeo.MapSuite.Core;

using LANNOLOR.SetupEditorEx.Gui;
using LANNOLOR.SetupEditorEx.Data;
using LANNOLOR.Projections;
using ThinkGeo.MapSuite.DesktopEdition;
using LANNOLOR.MHydro.CatchmentDelineation.Data;
using LANNOLOR.MHydro.CatchmentDelineation.GUI;
using System.Drawing;
using LANNOLOR.Generic.MikeZero.MzChart;

using System.Reflection;


namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    /// <summary>
    /// Holds no data of its own beyond the panel caches and the reflected type list. Everything
    /// else is shared through Root, the plugins and the views that the host assigns.
    /// </summary>
    public class FloodWorkbenchEditorGuiController
    {
        /// <summary>
        /// Dummy sync point (no context with application data)
        /// </summary>
        public const string SP_Dummy = "FloodWorkbenchEditorGuiController.SP_Dummy";
        /// <summary>
        /// True only while Initialize runs. ApplyGlobalPalette returns at once while it is set, so
        /// palettes are built a single time, after all plugins and trees exist.
        /// </summary>
        private bool isInitializing = false;


        #region regien: property

        /// <summary>
        /// Created once in the constructor and handed to every tree and to the error list. All
        /// panels therefore edit and validate the same object graph.
        /// </summary>
        public LANNOLOR.FloodWorkbenchEditor.Data.RootPfs Root { get; private set; }
        /// <summary>
        /// Number of anchor colours in the scale. With PaletteColorSubCol = 4 this gives (16-1)*4+1
        /// = 61 colours and 61 class bounds.
        /// </summary>
        private const int PaletteColorRainbow = 16;
        /// <summary>
        /// 16 / 4 = 4, so each pair of neighbouring anchors is four slots apart: the anchor itself
        /// plus three blended colours.
        /// </summary>
        private const int PaletteColorSubCol = PaletteColorRainbow / 4;

        /// <summary>
        /// These three trees share one AfterSelect handler, which tells them apart by NIDD: 0 is
        /// this workspace tree, 1 the symbology tree and 2 the tool tree. All three must be set
        /// before Initialize.
        /// </summary>
        public LANNOLOR.SetupEditorEx.Gui.LannolorSeWorkspaceTreeview LannolorSeWorkspaceTreeview { get; set; }
        public LANNOLOR.SetupEditorEx.Gui.LannolorSeWorkspaceTreeview FloodToolTreeView { get; set; }
        public LANNOLOR.SetupEditorEx.Gui.LannolorSeWorkspaceTreeview SymbologyTreeView { get; set; }

        public LannolorSeErrorListView LannolorSeErrorListView { get; set; }

        public LANNOLOR.SetupEditorEx.Gui.LannolorSeRunLogView LannolorSeRunLogView { get; set; }

        /// <summary>
        /// Used for tab selection and for hosting tabular and property panels. CurrentMapMode reads
        /// the separate FloodControl property instead, so both must be assigned.
        /// </summary>
        public FloodWorkbenchEditorControl FloodWorkbenchControl { get; set; }

        public TabularViewContainer TabularViewContainer { get; set; }

        public DEMManager DEMManager { get; private set; }

        //====================
        public MapControl MapControl { get; set; }
        /// <summary>
        /// Plugins are looked up by their type's Name throughout this class, as in
        /// PlugIns[typeof(RiverResultsPlugIn).Name]. A plugin type can therefore be registered only
        /// once per lookup name.
        /// </summary>
        public MapPlugInCollection<FloodMapPlugInBase> PlugIns { get; private set; }
        public FloodWorkbenchEditorControl FloodControl { get; set; }
        /// <summary>
        /// Created and filled with sync points in the constructor. Its SyncEnded event is hooked
        /// only near the end of Initialize.
        /// </summary>
        public LANNOLOR.SetupEditorEx.Gui.SyncPump Syncer { get; private set; }
        #endregion




        /// <summary>
        /// Cache of tabular panels keyed by the runtime class name a pfs reports. Each type is
        /// created once and then reused for every selection that maps to it.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, TabularControlBase> tabularControlDict = new Dictionary<string, TabularControlBase>();
        /// <summary>
        /// Cache of property panels keyed the same way, filled lazily by GetPropertyView.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, PropertyViewBase> propertyControlDict = new Dictionary<string, PropertyViewBase>();

        /// <summary>
        /// C:tor
        /// </summary>
        public FloodWorkbenchEditorGuiController()
        {
            // The root must exist before Initialize, which hands it to the trees.
            Root = new LANNOLOR.FloodWorkbenchEditor.Data.RootPfs();//this is the top node

            // Starts as the executing assembly's types. GetTabularControl and GetPropertyView look
            // panel types up by simple Name in this array, and AddAssemblyTypes can widen it.
            assemblyTypes = Assembly.GetExecutingAssembly().GetTypes();
            DEMManager = new DEMManager(this);

            // Initialize plugins(they are not controls like tabview controls)
            this.PlugIns = new MapPlugInCollection<FloodMapPlugInBase>();

            this.Syncer = new SyncPump();
            // Sync points and rules are registered here, before any view can raise a sync.
            InitSyncMap(this.Syncer);
          

           
        }


        /// <summary>
        /// Must run after MapControl, all trees, the error list, FloodWorkbenchControl,
        /// FloodControl and TabularViewContainer are assigned. Every one of them is dereferenced
        /// here or in the handlers hooked here.
        /// </summary>
        public void Initialize()
        {
            //make msg loop run
            Application.DoEvents();

            // The map control is initialised before InitPlugIns because each plugin's Initialize
            // receives MapControl.
            isInitializing = true;

            
            //Initialize class instances
            this.MapControl.Initialize(this);

            //----------------------------------
            //Initialize plugins
            //----------------------------------
            this.InitPlugIns();


            this.MapControl.Map.Visible = true;


            // Selecting the symbology tab and then the workspace tab leaves the workspace tab
            // selected.
            this.FloodWorkbenchControl.SetSelectedTabPage(LANNOLOR.FloodWorkbenchEditor.Data.PanelEnum.SymbologyTreeView);
            this.FloodWorkbenchControl.SetSelectedTabPage(LANNOLOR.FloodWorkbenchEditor.Data.PanelEnum.WorkSpaceTreeView);



            // Init dhiseworkspace treeview->

            this.LannolorSeWorkspaceTreeview.PfsRoot = Root;//this RootPFS is the datamodel hierarchy parent node
            // PfsRoot is assigned before SetData on each view, so the data is read from the shared
            // Root.
            this.LannolorSeWorkspaceTreeview.SetData();

            this.SymbologyTreeView.PfsRoot = Root;
            this.SymbologyTreeView.SetData();
            LannolorSeErrorListView.PfsRoot = Root;
            LannolorSeErrorListView.SetData();

            // The same handler serves all three trees and reads the sender's NIDD to pick the
            // right title and validation.
            this.LannolorSeWorkspaceTreeview.AfterSelect += this.LannolorSeWorkspaceTreeview_AfterSelect;
            SymbologyTreeView.AfterSelect += LannolorSeWorkspaceTreeview_AfterSelect;

            // Tool configuration is loaded only after the workspace and symbology trees are bound,
            // and before the tool tree is bound.
            ToolsManager manager = new ToolsManager(this);
            string errMsg = string.Empty;

            // On failure the error text is shown and no tools are registered, but initialization
            // still goes on.
            if (manager.LoadToolConfig(ref errMsg))
            {
                manager.RegisterTools();
               
            }
            else
            {
                MessageBox.Show(errMsg);
            }

            // The tool tree gets the same root and handler as the other two trees.
            FloodToolTreeView.PfsRoot = Root;
            FloodToolTreeView.SetData();
            FloodToolTreeView.AfterSelect += LannolorSeWorkspaceTreeview_AfterSelect;
            

            

            //*********************************
            //syncer
            //***********************************
            Syncer.SyncEnded += Syncer_SyncEnded;

            // Cleared before ApplyGlobalPalette so that this call actually builds the palette and
            // legend.
            isInitializing = false;

            ApplyGlobalPalette();

            // Validates with both numeric arguments 0, the workspace tree's NIDD, and then reloads
            // the error list so it shows the result.
            this.Root.Validate(false, 0, 0);
            this.LannolorSeErrorListView.SetData();


            // Selecting the first node raises AfterSelect, which opens the matching panels once
            // initialization is done.
            this.LannolorSeWorkspaceTreeview.SelectFirstNode();

            this.LannolorSeWorkspaceTreeview.ExpandAll();


        }


        /// <summary>
        /// Returns -1 when no tabular panel for the selected item has been created yet or the panel
        /// reports no help ID. The lookup only reads the cache and never creates a panel.
        /// </summary>
        public int GetHelpTopicIDOfLannolorSeWorkspaceTreeview()
        {
            // Uses NIDD 0, the value that AfterSelect passes for the workspace tree, so the key
            // matches the one used to cache the panel.
            String key = LannolorSeWorkspaceTreeview.SelectedPfs.GetDlgRuntimeClassName(0);// Assumes NIDD == 0 forever.

            TabularControlBase tv;
            // On a miss TryGetValue sets tv to null, which leads to the -1 return.
            tabularControlDict.TryGetValue(key, out tv);
            if (tv == null)
                return -1;
            int helpTopicID = -1;
            // The cached panel must implement IHelpProvider for this cast to succeed.
            if (!((IHelpProvider)tv).GetHelpID(tv, ref helpTopicID))
            {
                return -1;
            }

            return helpTopicID;
        }


        /// <summary>
        /// Same lookup as for the workspace tree, keyed with NIDD 2 for the tool tree.
        /// </summary>
        public int GetHelpTopicIDOfFloodToolTreeView()
        {
            // SelectedPfs must not be null here, because it is dereferenced directly.
            String key = FloodToolTreeView.SelectedPfs.GetDlgRuntimeClassName(2);

            TabularControlBase tv;
            tabularControlDict.TryGetValue(key, out tv);
            if (tv == null)
                return -1;
            int helpTopicID = -1;
            if (!((IHelpProvider)tv).GetHelpID(tv, ref helpTopicID))
            {
                return -1;
            }

            return helpTopicID;
        }


        /// <summary>
        /// The symbology tree always maps to the same help topic, whatever node is selected.
        /// </summary>
        public int GetHelpTopicIDOfSymbologyTreeView()
        {
            //always symbology template form
            return 1017;
        }






        /// <summary>
        /// Does nothing when no run log view has been assigned. Otherwise the log view attaches to
        /// the launcher and the run tab is brought to the front.
        /// </summary>
        public void Launch(LannolorEngineSimpleLauncher launcher)
        {
            if (LannolorSeRunLogView != null)
            {
                // The editor engine is now listening to engine events
                LannolorSeRunLogView.AttachEngineRun(launcher);
                FloodWorkbenchControl.SetSelectedTabPage(LANNOLOR.FloodWorkbenchEditor.Data.PanelEnum.EngineRunView);

            }

        }


        /// <summary>
        /// Reads the mode from FloodControl. Syncer_SyncEnded uses it to choose which tree to
        /// validate and refresh.
        /// </summary>
        internal MapMode CurrentMapMode
        {
            get { return FloodControl.MapMode; }
        }


        /// <summary>
        /// pfs must implement IMapObjectSymbology, because the result of the as cast is
        /// dereferenced at once. Only the four map-object lists below redraw their plugin. Any
        /// other pfs still updates its symbol, but an empty overlay array is passed to RefreshMap.
        /// </summary>
        public void CommitSymbologyChange(LannolorSePfsBase pfs)
        {
            (pfs as LANNOLOR.FloodWorkbenchEditor.Data.IMapObjectSymbology).MapSymbology.UpdateCurrentSymbol();

            List<Overlay> overlays = new List<Overlay>();
            // The comparisons are by reference against the list objects held by Root.
            if (pfs == Root.RiverResultsList)
            {
                // LoadMapObject(false) is called before the overlay is collected, so the refresh
                // draws the reloaded features.
                FloodMapPlugInBase plugIn = this.PlugIns[typeof(RiverResultsPlugIn).Name];
                plugIn.LoadMapObject(false);
                overlays.Add(plugIn.Overlay);
            }
            else if (pfs == Root.CrossSectionList)
            {
                FloodMapPlugInBase plugIn = this.PlugIns[typeof(CrossSectionPlugIn).Name];
                plugIn.LoadMapObject(false);
                overlays.Add(plugIn.Overlay);
            }
            else if (pfs == Root.Dikes)
            {
                FloodMapPlugInBase plugIn = this.PlugIns[typeof(ShapeFileOverlayPlugIn).Name];
                plugIn.LoadMapObject(false);
                overlays.Add(plugIn.Overlay);
            }
            else if (pfs == Root.Buildings)
            {
                FloodMapPlugInBase plugIn = this.PlugIns[typeof(BuildingsPlugIn).Name];
                plugIn.LoadMapObject(false);
                overlays.Add(plugIn.Overlay);
            }

            // Only the overlays collected above are refreshed, not the whole map.
            Util.RefreshMap(MapControl.Map, overlays.ToArray());
        }


        /// <summary>
        /// Unlike the single-pfs overload, this one also copies each list's ShowSymbol flag into
        /// its map-object visibility before the plugin reloads. It then refreshes all four overlays
        /// in a single call.
        /// </summary>
        public void CommitSymbologyChange()
        {
            List<Overlay> overlays = new List<Overlay>();

            //river results
            Root.RiverResultsList.MapSymbology.UpdateCurrentSymbol();
            // Visibility is set after UpdateCurrentSymbol, so it reflects the symbology just
            // committed.
            Root.RiverResultsList.SetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex, Root.RiverResultsList.MapSymbology.ShowSymbol);
            FloodMapPlugInBase riverPlugIn = this.PlugIns[typeof(RiverResultsPlugIn).Name];
            riverPlugIn.LoadMapObject(false);
            overlays.Add(riverPlugIn.Overlay);

            //cross sections
            Root.CrossSectionList.MapSymbology.UpdateCurrentSymbol();
            Root.CrossSectionList.SetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex, Root.CrossSectionList.MapSymbology.ShowSymbol);
            FloodMapPlugInBase crossSectionPlugIn = this.PlugIns[typeof(CrossSectionPlugIn).Name];
            crossSectionPlugIn.LoadMapObject(false);
            overlays.Add(crossSectionPlugIn.Overlay);

            //dikes
            Root.Dikes.MapSymbology.UpdateCurrentSymbol();
            Root.Dikes.SetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex, Root.Dikes.MapSymbology.ShowSymbol);
            FloodMapPlugInBase dikePlugIn = this.PlugIns[typeof(ShapeFileOverlayPlugIn).Name];
            dikePlugIn.LoadMapObject(false);
            overlays.Add(dikePlugIn.Overlay);

            //buildings
            Root.Buildings.MapSymbology.UpdateCurrentSymbol();
            Root.Buildings.SetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex, Root.Buildings.MapSymbology.ShowSymbol);
            FloodMapPlugInBase buildingPlugIn = this.PlugIns[typeof(BuildingsPlugIn).Name];
            buildingPlugIn.LoadMapObject(false);
            overlays.Add(buildingPlugIn.Overlay);

            Util.RefreshMap(MapControl.Map, overlays.ToArray());
        }




        /// <summary>
        /// Runs after each sync pass. In Data mode it revalidates with NIDD 0 and reloads the
        /// workspace tree, and in Tools mode it does the same with NIDD 2 and the tool tree. Any
        /// other mode revalidates neither.
        /// </summary>
        void Syncer_SyncEnded(object sender, SyncContext context)
        {
            if (this.CurrentMapMode == MapMode.Data)
            {
                this.Root.Validate(false, 0, 0);
                this.LannolorSeWorkspaceTreeview.SetData();
            }
            else if (this.CurrentMapMode == MapMode.Tools)
            {
                Root.Validate(false, 2, 2);
                FloodToolTreeView.SetData();
            }

            // The symbology tree and the error list are reloaded whatever the mode.
            SymbologyTreeView.SetData();

            this.LannolorSeErrorListView.SetData();
            // The panel title is refreshed only in Data mode and only when the workspace tree has
            // a selection, which avoids a null dereference.
            if (this.CurrentMapMode == MapMode.Data && this.LannolorSeWorkspaceTreeview.SelectedPfs != null)
            {
                this.TabularViewContainer.Text = this.LannolorSeWorkspaceTreeview.SelectedPfs.GetTitle((int)PfsTitleIndex.WorkspaceTitle);
            }
        }



        /// <summary>
        /// Set in the constructor and replaced, never edited in place, by AddAssemblyTypes.
        /// </summary>
        private System.Type[] assemblyTypes;


        /// <summary>
        /// Add types to the controller so that external assembly types can be found. 
        /// </summary>
        /// <param name="newTypeList">The type to add</param>
        public void AddAssemblyTypes(List<System.Type> newTypeList)
        {
           // The list is copied, extended and stored back as a new array. Duplicate types are not
           // filtered, and lookups take the first type whose Name matches.
           List<System.Type> types = assemblyTypes.ToList();
           types.AddRange(newTypeList);

           assemblyTypes = types.ToArray();
        }




        /// <summary>
        /// Shared by the workspace, symbology and tool trees. Nodes whose Tag is not a
        /// LannolorSePfsBase are ignored.
        /// </summary>
        private void LannolorSeWorkspaceTreeview_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // most of the "trees" in this editor has .Tag and .NIDD
            LannolorSePfsBase selectedPfs = e.Node.Tag as LannolorSePfsBase;
            if (selectedPfs == null)
            {
                return;
            }


            // The sender is expected to be one of the three trees. senderTree is dereferenced
            // without a null check just below.
            LannolorSeWorkspaceTreeview senderTree = sender as LannolorSeWorkspaceTreeview;

            // The panel type name depends on both the pfs and the tree's NIDD, so one pfs can open
            // different panels from different trees.
            TabularControlBase tabularControl = this.GetTabularControl(selectedPfs.GetDlgRuntimeClassName(senderTree.NIDD));
            if (tabularControl != null)
            {
                // Pfs is assigned before the panel is hosted and before SetData, so SetData reads
                // the newly selected item.
                tabularControl.Pfs = selectedPfs;

                this.FloodWorkbenchControl.SetTabularControl(tabularControl);

                tabularControl.SetData();

                // Only panels with AutoFocus set switch the view to the tabular tab; others load
                // without changing the tab.
                if (tabularControl.AutoFocus)
                {
                    this.FloodWorkbenchControl.SetSelectedTabPage(LANNOLOR.FloodWorkbenchEditor.Data.PanelEnum.TabularView);
                }
            }

            // Property panels are resolved the same way, with their own runtime class name and
            // their own cache.
            PropertyViewBase propertyView = this.GetPropertyView(selectedPfs.GetPropertyViewRuntimeClassName(senderTree.NIDD));
            if (propertyView != null)
            {
                propertyView.Pfs = selectedPfs;

                this.FloodWorkbenchControl.SetPropertyControl(propertyView);
                propertyView.SetData();
            }


            // The title and validation follow the sender's NIDD. Symbology selections (NIDD 1)
            // only change the title and skip validation.
            if (senderTree.NIDD == 0)
            {
                // Reads SelectedPfs from the workspace tree itself rather than using selectedPfs
                // from the event.
                this.TabularViewContainer.Text = this.LannolorSeWorkspaceTreeview.SelectedPfs.GetTitle((int)PfsTitleIndex.WorkspaceTitle);
                this.Root.Validate(false, 0, 0);
                this.LannolorSeErrorListView.SetData();
            }
            else if (senderTree.NIDD == 2)
            {
                this.TabularViewContainer.Text = this.FloodToolTreeView.SelectedPfs.GetTitle((int)PfsTitleIndex.WorkspaceTitle);
                this.Root.Validate(false, 2, 2);
                this.LannolorSeErrorListView.SetData();
            }
            else if (senderTree.NIDD == 1)
            {
                this.TabularViewContainer.Text = this.SymbologyTreeView.SelectedPfs.GetTitle((int)PfsTitleIndex.SymbologyTitle);
            } 
        }


        /// <summary>
        /// Returns the cached panel for name, or builds one by reflection, prepares it and caches
        /// it. Later calls with the same name return that same instance.
        /// </summary>
        private TabularControlBase GetTabularControl(string name)
        {
            if (tabularControlDict.ContainsKey(name))
                return tabularControlDict[name];
            // First throws InvalidOperationException when no type in assemblyTypes has this simple
            // Name. Types from other assemblies must be added through AddAssemblyTypes before they
            // are selected.
            System.Type tabControlType = this.assemblyTypes.First(t => t.Name == name);
            TabularControlBase tabularControl = (TabularControlBase)Activator.CreateInstance(tabControlType);
            // Forcing handle creation makes the control fully built before it is sized and hosted.
            if (!tabularControl.IsHandleCreated)
                 tabularControl.CreateControl();
            // Pins the minimum size to the size the control has right after creation, so the
            // hosting layout cannot shrink it below that.
            tabularControl.MinimumSize = tabularControl.Size;
            tabularControl.Controller = this;
            // Cached under the requested name, so GetHelpTopicID* can find it later by the same
            // key.
            tabularControlDict.Add(name, tabularControl);
            return tabularControl;
        }

        /// <summary>
        /// Same lookup and caching as GetTabularControl. It creates no handle and sets no minimum
        /// size.
        /// </summary>
        private PropertyViewBase GetPropertyView(string name)
        {
            if (propertyControlDict.ContainsKey(name))
                return propertyControlDict[name];
            // Throws the same way when no type has this Name.
            System.Type propertyViewType = this.assemblyTypes.First(t => t.Name == name);
            PropertyViewBase propView = (PropertyViewBase)Activator.CreateInstance(propertyViewType);

            propView.Controller = this;
            propertyControlDict.Add(name, propView);

            return propView;
        }




        /// <summary>
        /// Registers ten plugins and then initialises each with the map control.
        /// MapControl.Initialize must already have run, as Initialize does.
        /// </summary>
        private void InitPlugIns()
        {
            #region regien: create plugins

            // Create plugins

            this.PlugIns.Add(new RiverResultsPlugIn(this));
            this.PlugIns.Add(new CrossSectionPlugIn(this));
            this.PlugIns.Add(new ShapeFileOverlayPlugIn(this));
            this.PlugIns.Add(new BuildingsPlugIn(this));
            this.PlugIns.Add(new BackgroundMapPlugIn(this));
            this.PlugIns.Add(new ResultsCartesianGridPlugIn(this));
            this.PlugIns.Add(new FlexibleMeshPlugIn(this));

            this.PlugIns.Add(new TopoCartesianGridPlugIn(this));
            this.PlugIns.Add(new FlexibleMeshTopoPlugIn(this));
            this.PlugIns.Add(new TopoAdditionalAreaPlugIn(this));

            #endregion
            #region regien: initialize plugins

            // Initialize plugins

            foreach (FloodMapPlugInBase plugIn in this.PlugIns)
            {
                // The first argument is passed as null for every plugin.
                plugIn.Initialize(null, this.MapControl);
            }
            #endregion


        }

        /// <summary>
        /// Counts visible layers in the five grid and mesh plugins only. The river, cross-section,
        /// shape-file, building and background plugins are not counted.
        /// </summary>
        public int GetVisibleMzChartLayerCount()
        {
            int visibleNum = 0;


            // Each lookup casts with as, so every one of these five plugins must be registered by
            // InitPlugIns before this is called.
            ResultsCartesianGridPlugIn plugin = this.PlugIns[typeof(ResultsCartesianGridPlugIn).Name] as ResultsCartesianGridPlugIn;
            foreach (OrthoRotatedGridLayer layer in plugin.DictLayerList.Values)
            {
                if (layer.Visible)
                    visibleNum++;
            }

            FlexibleMeshPlugIn mplugin = this.PlugIns[typeof(FlexibleMeshPlugIn).Name] as FlexibleMeshPlugIn;
            foreach (DfsuFileLayer layer in mplugin.DictLayerList.Values)
            {
                if (layer.Visible)
                    visibleNum++;
            }

            FlexibleMeshTopoPlugIn mTopoplugin = this.PlugIns[typeof(FlexibleMeshTopoPlugIn).Name] as FlexibleMeshTopoPlugIn;
            foreach (MeshFileLayer layer in mTopoplugin.DictLayerList.Values)
            {
                if (layer.Visible)
                    visibleNum++;
            }

            TopoCartesianGridPlugIn cplugin = this.PlugIns[typeof(TopoCartesianGridPlugIn).Name] as TopoCartesianGridPlugIn;
            foreach (OrthoRotatedGridLayer layer in cplugin.DictLayerList.Values)
            {
                if (layer.Visible)
                    visibleNum++;
            }


            TopoAdditionalAreaPlugIn additionalAreaPlugIn = this.PlugIns[typeof(TopoAdditionalAreaPlugIn).Name] as TopoAdditionalAreaPlugIn;
            foreach (OrthoRotatedGridLayer layer in additionalAreaPlugIn.DictLayerList.Values)
            {
                if (layer.Visible)
                    visibleNum++;
            }


            return visibleNum;

        }



        //***************************************************************
        //update palette
        //****************************************************************

        public void ApplyGlobalPalette()
        {
            // Skipped during Initialize, which calls it again once the flag is cleared.
            if (isInitializing)
                return;

            // Colours and class bounds both have 61 entries, so index k of one pairs with index k
            // of the other.
            Color[] colors = CreatePaletteColors();
            float[] classes = CreatePaletteClassification();
            // null means no visible layer gave a usable value. The legend overlay is hidden, and
            // layer palettes and the legend are left as they were.
            if (classes == null)
            {
                MapControl.SymbologyAdornmentOverlay.IsVisible = false;
                return;
            }
            // Palettes are applied only to visible layers, the same set whose values built the
            // classes, so every shown layer shares one scale.
            MapControl.SymbologyAdornmentOverlay.IsVisible = true;

            //results
            ResultsCartesianGridPlugIn plugin = this.PlugIns[typeof(ResultsCartesianGridPlugIn).Name] as ResultsCartesianGridPlugIn;
            // Each visible layer gets the sub-step count along with the full colour and class
            // arrays.
            foreach (OrthoRotatedGridLayer layer in plugin.DictLayerList.Values)
            {
                if (layer.Visible)
                    layer.CreatePalette(PaletteColorSubCol, colors, classes);

            }


            FlexibleMeshPlugIn mplugin = this.PlugIns[typeof(FlexibleMeshPlugIn).Name] as FlexibleMeshPlugIn;
            foreach (DfsuFileLayer layer in mplugin.DictLayerList.Values)
            {
                if (layer.Visible)
                    layer.CreatePalette(PaletteColorSubCol, colors, classes);
            }

            //damage
            FlexibleMeshTopoPlugIn mTopoplugin = PlugIns[typeof(FlexibleMeshTopoPlugIn).Name] as FlexibleMeshTopoPlugIn;
            foreach (MeshFileLayer layer in mTopoplugin.DictLayerList.Values)
            {
                if (layer.Visible)
                    layer.CreatePalette(PaletteColorSubCol, colors, classes);
            }

            //topo grid
            TopoCartesianGridPlugIn cplugin = this.PlugIns[typeof(TopoCartesianGridPlugIn).Name] as TopoCartesianGridPlugIn;
            foreach (OrthoRotatedGridLayer layer in cplugin.DictLayerList.Values)
            {
                if (layer.Visible)
                    layer.CreatePalette(PaletteColorSubCol, colors, classes);
            }


            //topo additional Area
            TopoAdditionalAreaPlugIn additionalAreaPlugIn = this.PlugIns[typeof(TopoAdditionalAreaPlugIn).Name] as TopoAdditionalAreaPlugIn;
            foreach (OrthoRotatedGridLayer layer in additionalAreaPlugIn.DictLayerList.Values)
            {
                if (layer.Visible)
                    layer.CreatePalette(PaletteColorSubCol, colors, classes);
            }


            //update legends, new legend for update
            MapControl.SymbologyLegendLayer.LegendItems.Clear();

            // Each legend row uses the anchor colour at index i*4 and spans classes[i*4] to
            // classes[i*4+4]. For example, row 0 shows classes[0] to classes[4] in colors[0]. Even
            // without any skip the loop reaches i = 14 and ends there, so there are at most 14
            // closed ranges plus one open ">=" row.
            for (int i = 0; i < PaletteColorRainbow; i++)
            {
                // When rows are merged, the colour and lower bound stay those of the first row in
                // the run. With classes[4] == classes[0], the row shows classes[0] to classes[8]
                // in colors[0], and the next row starts at i = 2.
                Color currentColor = colors[i * PaletteColorSubCol];
                float lowerBound = classes[i * PaletteColorSubCol];
                float upperBound = classes[i * PaletteColorSubCol + PaletteColorSubCol];
                // When the range would be empty (upperBound == lowerBound), the loop skips ahead
                // so that repeated class bounds become one legend row. It stops at i == 14 so that
                // i*4+4 never goes past index 60.
                while (upperBound == lowerBound && i < PaletteColorRainbow - 2)
                {
                    i++;
                    upperBound = classes[i * PaletteColorSubCol + PaletteColorSubCol];
                }
                // Once the skip reaches i == 14, the last row is written as an open
                // ">= lowerBound" range and the loop ends. Without the break, the loop would add
                // rows for i = 15, whose upper bound would be index 64, beyond the 61 entries.
                if (i == PaletteColorRainbow - 2)
                {
                    // In this last row lowerBound is classes[56] when no skip happened. It is
                    // earlier when the merge loop began from a lower row.
                    AddLegendItem(string.Format(">= {0}", lowerBound.ToString("0.000")), currentColor);
                    break;
                }

                AddLegendItem(string.Format("{0} - {1}", lowerBound.ToString("0.000"), upperBound.ToString("0.000")), currentColor);
            }

            // Fixed height for the legend, whatever number of rows were added.
            MapControl.SymbologyLegendLayer.Height = 430;

            // Only the symbology adornment overlay is redrawn.
            Util.RefreshMap(MapControl.Map, MapControl.SymbologyAdornmentOverlay);
        }


        /// <summary>
        /// Adds one legend row: a filled square in colour c followed by the text.
        /// </summary>
        private void AddLegendItem(string legendText, Color c)
        {
            LegendItem legend = new LegendItem();
            // The GeoColor is built from the alpha, red, green and blue components of the
            // System.Drawing colour.
            legend.ImageStyle = new AreaStyle(new GeoSolidBrush(new GeoColor(c.A, c.R, c.G, c.B)));
            // Texts shorter than 26 characters use 7.8 pt. A long range such as "-1234567.000 -
            // 12345678.000" (27 characters) drops to 5.8 pt.
            float fontSize = legendText.Length < 26 ? 7.8f : 5.8f;
            legend.TextStyle = new TextStyle(legendText, new GeoFont("Arial", fontSize), new GeoSolidBrush(GeoColor.SimpleColors.Black));
            legend.ImageRightPadding = 2.5f;
            legend.ImageLeftPadding = 5;
            legend.TextStyle.ForceHorizontalLabelForLine = true;
            this.MapControl.SymbologyLegendLayer.LegendItems.Add(legend);
        }


        #region regien: Syncer
        /// <summary>
        /// Registers every sync point name the editor uses, then two rules among the
        /// coordinate-system points.
        /// </summary>
        private void InitSyncMap(SyncPump syncer)
        {
            // The dummy point belongs to no application data.
            syncer.AddSyncPoint(FloodWorkbenchEditorGuiController.SP_Dummy);

            #region regien: dataset and attribute objects

            // Each data list gets the same four points: Current, HideAndShow, Delete and General.
            syncer.AddSyncPoint("RiverResultsListPfs.Current");
            syncer.AddSyncPoint("RiverResultsListPfs.HideAndShow");
            syncer.AddSyncPoint("RiverResultsListPfs.Delete");
            syncer.AddSyncPoint("RiverResultsListPfs.General");


            //GridResLayerList
            syncer.AddSyncPoint("CartesianGridListPfs.Current");
            syncer.AddSyncPoint("CartesianGridListPfs.Delete");
            syncer.AddSyncPoint("CartesianGridListPfs.HideAndShow");
            syncer.AddSyncPoint("CartesianGridListPfs.General");

            syncer.AddSyncPoint("FlexibleMeshListPfs.Current");
            syncer.AddSyncPoint("FlexibleMeshListPfs.Delete");
            syncer.AddSyncPoint("FlexibleMeshListPfs.HideAndShow");
            syncer.AddSyncPoint("FlexibleMeshListPfs.General");


            //GridDamageLayerList
            syncer.AddSyncPoint("CartesianGridTopoList.Delete");
            syncer.AddSyncPoint("CartesianGridTopoList.Current");
            syncer.AddSyncPoint("CartesianGridTopoList.HideAndShow");
            syncer.AddSyncPoint("CartesianGridTopoList.General");


            syncer.AddSyncPoint("FlexibleMeshTopoListPfs.Current");
            syncer.AddSyncPoint("FlexibleMeshTopoListPfs.Delete");
            syncer.AddSyncPoint("FlexibleMeshTopoListPfs.HideAndShow");
            syncer.AddSyncPoint("FlexibleMeshTopoListPfs.General");



            //CrossSectionList
            syncer.AddSyncPoint("CrossSectionListPfs.Current");
            syncer.AddSyncPoint("CrossSectionListPfs.Delete");
            syncer.AddSyncPoint("CrossSectionListPfs.HideAndShow");
            syncer.AddSyncPoint("CrossSectionListPfs.General");

            //FloodedAreasList
            syncer.AddSyncPoint("AdditionalFloodedAreaListPfs.Delete");
            syncer.AddSyncPoint("AdditionalFloodedAreaListPfs.Current");
            syncer.AddSyncPoint("AdditionalFloodedAreaListPfs.HideAndShow");
            syncer.AddSyncPoint("AdditionalFloodedAreaListPfs.General");
            //Dikes
            syncer.AddSyncPoint("DikeListPfs.General");
            syncer.AddSyncPoint("DikeListPfs.Current");
            syncer.AddSyncPoint("DikeListPfs.Delete");
            syncer.AddSyncPoint("DikeListPfs.HideAndShow");
            //Buildings
            syncer.AddSyncPoint("BuildingListPfs.General");
            syncer.AddSyncPoint("BuildingListPfs.Current");
            syncer.AddSyncPoint("BuildingListPfs.Delete");
            syncer.AddSyncPoint("BuildingListPfs.HideAndShow");

            //Projection
            syncer.AddSyncPoint("CoordSys.Projection");
            syncer.AddSyncPoint("CoordSys.Extent");
            syncer.AddSyncPoint("CoordSys.ProjAffected");
            syncer.AddSyncPoint("CoordSys.All");

            //working area
            syncer.AddSyncPoint("WorkingAreaPfs.General");

            //background map
            syncer.AddSyncPoint("BackgroundMapPfs.General");
            #endregion
            #region regien: dataset sync rules


            

            // Links CoordSys.Projection with CoordSys.ProjAffected.
            syncer.AddSyncRule("CoordSys.Projection",
                           new string[] { "CoordSys.ProjAffected" },
                           null);


            // Links CoordSys.All with both CoordSys.Projection and CoordSys.Extent.
            syncer.AddSyncRule("CoordSys.All",
                           new string[] { "CoordSys.Projection", "CoordSys.Extent" },
                           null);


            #endregion
            #region regien: GUI sync rules

            // gui sync
            syncer.AddSyncPoint("GeneralSymbolTabularControl.TabProp");
            #endregion
        }
        #endregion

        #region regien: helper methods
        /// <summary>
        /// Returns the union of all usable plugin extents. A plugin's extent is usable only when it
        /// is non-null and both width and height exceed 0.00001. The first loop seeds the result
        /// from the first usable extent, and the second loop widens it with the rest.
        /// </summary>
        public RectangleShape GetPlugInsExtent()
        {
            //calc plugin extension
            using (IEnumerator<FloodMapPlugInBase> plugInEnumerator = this.PlugIns.GetEnumerator())
            {
                RectangleShape extent;
                // An empty default rectangle is what the method returns when no plugin is
                // enumerated.
                RectangleShape result = new RectangleShape();


                while (plugInEnumerator.MoveNext())
                {
                    extent = plugInEnumerator.Current.WorldExtent;

                    // Extents at or below 0.00001 in either dimension are skipped, so a point or
                    // line extent never seeds or widens the result.
                    if (extent != null && extent.Width > 0.00001 && extent.Height > 0.00001)
                    {
                        result = extent;
                        break;
                    }
                }

                // When Current is null here, the default rectangle is returned without running the
                // second loop.
                if (plugInEnumerator.Current == null)
                {
                    return result;
                }

                // Goes on from the plugin after the seed, so the seed is not visited twice.
                while (plugInEnumerator.MoveNext())
                {
                    extent = plugInEnumerator.Current.WorldExtent;

                    if (extent != null && extent.Width > 0.00001 && extent.Height > 0.00001)
                    {
                        // ExpandToInclude widens result in place.
                        result.ExpandToInclude(extent);
                    }

                }

                return result;
            }
        }

        //***************************************************************
        //create palette
        //****************************************************************
        #region regien: create palette colors

        private float[] CreatePaletteClassification()
        {
            // With 16 rainbow colours and 4 sub-steps, this gives (16-1)*4+1 = 61 class bounds.
            // That matches the colour count from CreatePaletteColors, so classes[k] pairs with
            // colors[k].
            const int PaletteColorCount = (PaletteColorRainbow - 1) * PaletteColorSubCol + 1;//eg: spectrum of 0-60

            // Collects values from every visible layer of four result and topo plugins, sorts
            // them, and derives 61 ascending class bounds. Returns null when nothing was
            // collected.
            List<float> values = new List<float>();

            //results
            ResultsCartesianGridPlugIn plugin = this.PlugIns[typeof(ResultsCartesianGridPlugIn).Name] as ResultsCartesianGridPlugIn;
            foreach (OrthoRotatedGridLayer layer in plugin.DictLayerList.Values)
            {
                if (layer.Visible)
                {
                    //add all values of this visible layer
                    float? deleteV = layer.GetDeleteValue();
                    float[] layerValues = layer.GetRawData();//raw values
                    foreach (float rValue in layerValues)
                    {
                        // Because && binds tighter than ||, a value is kept when the layer has a
                        // delete value and |value| is larger than |delete value|, or when the
                        // value is exactly 0. With no delete value, only zeros are kept.
                        if ((deleteV != null && Math.Abs(rValue) > Math.Abs((float)deleteV) || rValue == 0))
                        {
                            values.Add(rValue);
                        }
                    }
                }
            }


            FlexibleMeshPlugIn mplugin = this.PlugIns[typeof(FlexibleMeshPlugIn).Name] as FlexibleMeshPlugIn;
            foreach (DfsuFileLayer layer in mplugin.DictLayerList.Values)
            {
                if (layer.Visible)
                {
                    float? deleteV = layer.GetDeleteValue();
                    float[] layerValues = layer.GetRawData();
                    foreach (float rValue in layerValues)
                    {
                        if ((deleteV != null && Math.Abs(rValue) > Math.Abs((float)deleteV) || rValue == 0))
                        {
                            values.Add(rValue);
                        }
                    }
                }
            }

            //damages
            FlexibleMeshTopoPlugIn mTopoplugin = this.PlugIns[typeof(FlexibleMeshTopoPlugIn).Name] as FlexibleMeshTopoPlugIn;
            foreach (MeshFileLayer layer in mTopoplugin.DictLayerList.Values)
            {
                if (layer.Visible)
                {
                    float? deleteV = layer.GetDeleteValue();
                    float[] layerValues = layer.GetRawData();
                    foreach (float rValue in layerValues)
                    {
                        if ((deleteV != null && Math.Abs(rValue) > Math.Abs((float)deleteV) || rValue == 0))
                        {
                            values.Add(rValue);
                        }
                    }
                }
            }


            TopoAdditionalAreaPlugIn additionalAreaPlugIn = this.PlugIns[typeof(TopoAdditionalAreaPlugIn).Name] as TopoAdditionalAreaPlugIn;
            foreach (OrthoRotatedGridLayer layer in additionalAreaPlugIn.DictLayerList.Values)
            {
                if (layer.Visible)
                {
                    float? deleteV = layer.GetDeleteValue();
                    float[] layerValues = layer.GetRawData();
                    foreach (float rValue in layerValues)
                    {
                        if ((deleteV != null && Math.Abs(rValue) > Math.Abs((float)deleteV) || rValue == 0))
                        {
                            values.Add(rValue);
                        }
                    }
                }
            }


            TopoCartesianGridPlugIn cplugin = this.PlugIns[typeof(TopoCartesianGridPlugIn).Name] as TopoCartesianGridPlugIn;
            foreach (OrthoRotatedGridLayer layer in cplugin.DictLayerList.Values)
            {
                if (layer.Visible)
                {
                    float? deleteV = layer.GetDeleteValue();
                    float[] layerValues = layer.GetRawData();
                    foreach (float rValue in layerValues)
                    {
                        if ((deleteV != null && Math.Abs(rValue) > Math.Abs((float)deleteV) || rValue == 0))
                        {
                            values.Add(rValue);
                        }
                    }
                }
            }

            //sort all
            if (values.Count == 0)
                return null;
            else
                values.Sort();

            // After the sort, the first and last entries are the minimum and maximum.
            float minV = values[0];
            float maxV = values[values.Count - 1];
            // A single repeated value would give a zero-width range. For example, all values 2.0
            // become the range 1.5 to 2.5, so step = 1/60.
            if (minV == maxV)
            {
                minV += -0.5f;
                maxV += +0.5f;
            }

            // One bound per colour slot, 61 in all.
            float[] palette = new float[PaletteColorCount];

            // With more than 610 values (61*10), bounds are taken at fixed ranks in the sorted
            // list, which gives classes with equal counts. For example, 6100 values give rankStep =
            // 100, so the bounds are values[0], values[100], … values[6000].
            if (values.Count > PaletteColorCount * 10)
            {
                // Integer division keeps the top index 60*rankStep inside the list. For example,
                // 700 values give rankStep = 11, so the last bound is values[660].
                int rankStep = values.Count / PaletteColorCount;
                for (int i = 0; i < PaletteColorCount; i++)
                    palette[i] = values[i * rankStep];
            }
            else
            {
                // For 610 values or fewer, the bounds are spread evenly from min to max in 60
                // equal steps.
                double step = (maxV - minV) / (PaletteColorCount - 1);
                for (int i = 0; i < PaletteColorCount; i++)
                {
                    palette[i] = (float)(minV + i * step);
                    // Snaps float rounding noise to exactly 0. For example, with min -3 and max 3,
                    // step is 0.1, and i = 30 may give a tiny non-zero value, which becomes 0.
                    if (Math.Abs(palette[i] / step) < 0.000000000000001)
                        palette[i] = 0;
                }
            }

            // Nudges any bound equal to the one before it by a tiny amount, so repeated ranks from
            // the rank branch do not give equal neighbours.
            for (int i = 1; i < PaletteColorCount; i++)
            {
                if (palette[i] == palette[i - 1])
                    palette[i] += 0.000000000000001f;
            }
            return palette;
        }

        /// <summary>
        /// Create the palette colors used with "CreatePaletteClassification()";
        /// </summary>
        /// <returns></returns>
        public Color[] CreatePaletteColors()
        {
            // Same 61-slot count as CreatePaletteClassification, so colors[k] matches classes[k].
            const int PaletteColorCount = (PaletteColorRainbow - 1) * PaletteColorSubCol + 1;//eg: spectrum of 0-60


            // The 16 anchor colours go into every fourth slot (0, 4, …, 60), and the slots between
            // them are filled by the blend loop below.
            Color[] colors = new Color[PaletteColorCount];

            //continues "rainbow" color palette - 16 colors
            colors[0 * PaletteColorSubCol] = Color.FromArgb(128, 0, 128);
            colors[1 * PaletteColorSubCol] = Color.FromArgb(85, 0, 171);
            colors[2 * PaletteColorSubCol] = Color.FromArgb(42, 0, 213);
            colors[3 * PaletteColorSubCol] = Color.FromArgb(0, 0, 255);

            colors[4 * PaletteColorSubCol] = Color.FromArgb(0, 56, 225);
            colors[5 * PaletteColorSubCol] = Color.FromArgb(0, 111, 195);
            colors[6 * PaletteColorSubCol] = Color.FromArgb(0, 166, 166);

            colors[7 * PaletteColorSubCol] = Color.FromArgb(0, 196, 110);
            colors[8 * PaletteColorSubCol] = Color.FromArgb(0, 226, 55);
            colors[9 * PaletteColorSubCol] = Color.FromArgb(0, 255, 0);

            colors[10 * PaletteColorSubCol] = Color.FromArgb(85, 255, 0);
            colors[11 * PaletteColorSubCol] = Color.FromArgb(170, 255, 0);
            colors[12 * PaletteColorSubCol] = Color.FromArgb(255, 255, 0);

            colors[13 * PaletteColorSubCol] = Color.FromArgb(255, 170, 0);

            colors[14 * PaletteColorSubCol] = Color.FromArgb(255, 85, 0);

            colors[15 * PaletteColorSubCol] = Color.FromArgb(255, 0, 0);

            //mixing, 4 steps between each pair of rainbow colors
            for (int rainbowIndex = 0; rainbowIndex < PaletteColorRainbow-1; rainbowIndex++)
            {

                // Reads the two neighbouring anchors 4 slots apart for each of the 15 gaps.
                byte r0 = colors[rainbowIndex * PaletteColorSubCol].R;
                byte r1 = colors[(rainbowIndex + 1) * PaletteColorSubCol].R;
                byte g0 = colors[rainbowIndex * PaletteColorSubCol].G;
                byte g1 = colors[(rainbowIndex + 1) * PaletteColorSubCol].G;
                byte b0 = colors[rainbowIndex * PaletteColorSubCol].B;
                byte b1 = colors[(rainbowIndex + 1) * PaletteColorSubCol].B;

                // blendStep 1 to 3 fills the three slots between two anchors, leaving the anchors
                // themselves untouched.
                for (int blendStep = 1; blendStep < PaletteColorSubCol; blendStep++)
                {
                    // Weighted integer average. For slot 1 between (128,0,128) and (85,0,171), red
                    // is (128*3+85)/4 = 117 and blue is (128*3+171)/4 = 138, so the colour is
                    // (117,0,138).
                    byte red = (byte)((r0 * (PaletteColorSubCol - blendStep) + r1 * blendStep) / PaletteColorSubCol); 
                    byte green = (byte)((g0 * (PaletteColorSubCol - blendStep) + g1 * blendStep) / PaletteColorSubCol);
                    byte blue = (byte)((b0 * (PaletteColorSubCol - blendStep) + b1 * blendStep) / PaletteColorSubCol);

                    colors[rainbowIndex * PaletteColorSubCol + blendStep] = Color.FromArgb(
                        red, green, blue);

                }
            }
            // All 61 slots are now filled, with anchors at multiples of 4 and blends between them.
            return colors;
        }

        #endregion
        #endregion
    }
}
