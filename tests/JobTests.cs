/*
 * End-to-end tests that drive the flood workbench editor through an EditorHost the way a user
 * would, then check what the map, legend, trees, error list, run log and saved XML show. The user
 * acts are opening a list from the data tree, pressing grid toolbar buttons, ticking cells,
 * clicking map buttons and sending mouse events. Private helpers find a row's map object through
 * the plug-in registered under the plug-in class name, and read its visibility and feature count.
 * They also paint the map into a bitmap so that palette colours can be searched pixel by pixel.
 * The shared scenarios AddShowDelete, UnreadableGridGetsNoLayer and DrawnInPalette take the list
 * accessor, file name and sync key as arguments, so most job facts are one call. Job 17 rewrites
 * the shared tools config and always restores it in a finally block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.XtraBars.Docking;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.FloodWorkbenchEditor.Gui;
using LANNOLOR.Generic.MikeZero.MzChart;
using LANNOLOR.SetupEditorEx.Data;
using LANNOLOR.SetupEditorEx.Gui;
using ThinkGeo.MapSuite.Core;
using ThinkGeo.MapSuite.DesktopEdition;
using Xunit;

namespace LANNOLOR.FloodWorkbenchEditor.Tests
{
    /// <summary>One test per job of shared/PLAN.md, driven as a user drives the editor in the example host.</summary>
    public class JobTests
    {
        // ---- what the map shows -------------------------------------------------------------

        private static FloodMapPlugInBase PlugIn<T>(EditorHost host) { return host.Controller.PlugIns[typeof(T).Name]; }

        /// <summary>The map object of a row: a layer of the plug-in's overlay, or its grid/mesh layer.</summary>
        private static object MapObject<T>(EditorHost host, FloodObjectBase row)
        {
            // The plug-in is looked up by the simple name of T, so T must be the plug-in class
            // (for example RiverResultsPlugIn), not the list class.
            FloodMapPlugInBase plugIn = PlugIn<T>(host);
            // Plug-ins that expose a DictLayerList property keep their map objects in that
            // dictionary, keyed by the row's ObjectID as a string; all other plug-ins keep one
            // layer per row in their LayerOverlay under the same key.
            var layers = plugIn.GetType().GetProperty("DictLayerList");
            if (layers != null)
            {
                var dict = (IDictionary)layers.GetValue(plugIn);
                // A missing key gives null rather than an exception, which is how the tests see
                // that a deleted or unreadable row has no map object.
                return dict.Contains(row.ObjectID.ToString()) ? dict[row.ObjectID.ToString()] : null;
            }
            return ((LayerOverlay)plugIn.Overlay).Layers[row.ObjectID.ToString()];
        }

        /// <summary>
        /// Map layers report IsVisible; any other map object is taken to be an MzLayerBase (the
        /// grid and mesh layers), and any other type fails the cast.
        /// </summary>
        private static bool Visible(object mapObject)
        {
            Layer layer = mapObject as Layer;
            return layer != null ? layer.IsVisible : ((MzLayerBase)mapObject).Visible;
        }

        /// <summary>
        /// In-memory layers are counted straight from their feature list without being opened.
        /// </summary>
        private static int FeatureCount(Layer layer)
        {
            InMemoryFeatureLayer memory = layer as InMemoryFeatureLayer;
            if (memory != null) return memory.InternalFeatures.Count;
            // Any other layer must be a FeatureLayer; it is opened, all features are fetched
            // without columns, and it is closed again even if the fetch throws.
            FeatureLayer features = (FeatureLayer)layer;
            features.Open();
            try { return features.FeatureSource.GetAllFeatures(ReturningColumnsType.NoColumns).Count; }
            finally { features.Close(); }
        }

        /// <summary>
        /// The legend's text column names in display order; the tests compare the first and last
        /// entries as the lowest and highest class ranges.
        /// </summary>
        private static string[] Legend(EditorHost host)
        {
            return host.Controller.MapControl.SymbologyLegendLayer.LegendItems.Select(i => i.TextStyle.TextColumnName).ToArray();
        }

        /// <summary>Paints the map into a bitmap as its Paint event does.</summary>
        private static Bitmap Render(EditorHost host)
        {
            // The bitmap matches the map control's current size, and the caller owns it; the
            // Graphics is disposed before the bitmap is returned.
            WinformsMap map = host.Controller.MapControl.Map;
            Bitmap bitmap = new Bitmap(map.Width, map.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
                EditorHost.Call(map, "OnPaint", new PaintEventArgs(g, new Rectangle(0, 0, map.Width, map.Height)));
            return bitmap;
        }

        /// <summary>
        /// Jobs 4 to 12 in a new document: select the list in the data tree, press Add twice, choose a file
        /// for the second (last) row, then untick Show, move the file away and press Delete; the row's map
        /// object follows each step.
        /// </summary>
        private static void AddShowDelete<TList, TPlugIn>(Func<RootPfs, TList> list, string file, string sync, Action<EditorHost, object> shown)
            where TList : LannolorSePfsBase, IEnumerable<FloodObjectBase>
        {
            // A null document path gives a new, empty document, so each list starts with no rows.
            using (var host = new EditorHost(null))
            {
                TList pfs = list(host.Root);
                TabularControlBase tab = host.Open(pfs);
                // Two rows are added so that one is left after the delete; the check on the grid
                // rows depends on that first row surviving.
                host.Press(tab, "bindingNavigatorAddNewItem");
                host.Press(tab, "bindingNavigatorAddNewItem");
                // The second added row is the one given a file, hidden and deleted; the first row
                // never gets a file and never gets a map object.
                FloodObjectBase row = pfs.Last();
                // Selecting grid row 1 makes the second row current, so ChooseFile, the Show click
                // and Delete all act on it.
                host.SelectRow(tab, 1);
                // The sync key names the list's synced action, which builds the map object once
                // the file is set.
                host.ChooseFile(tab, row, file, sync);

                object mapObject = MapObject<TPlugIn>(host, row);
                Assert.NotNull(mapObject);
                Assert.True(Visible(mapObject));
                // The job-specific check on what the map object shows, such as branch names, a
                // feature count or palette colours.
                shown(host, mapObject);

                // Clicking Show on the current row with false as the new value clears the row's
                // Show flag.
                host.ClickCell(tab, "showDataGridViewCheckBoxColumn", false);
                Assert.False(row.Show);
                // The map object is looked up again, so the check holds whether the plug-in
                // toggles the same object or rebuilds it.
                Assert.False(Visible(MapObject<TPlugIn>(host, row)));

                File.Move(row.FileName, row.FileName + ".moved"); // the row is deleted even though its file is gone
                host.Press(tab, "bindingNavigatorDeleteItem"); // the last of two rows
                // Only the first row must be left, compared by the object each grid row is bound
                // to.
                Assert.Equal(new[] { pfs.First() }, EditorHost.Grid(tab).Rows.Cast<DataGridViewRow>().Select(r => r.DataBoundItem));
                // The deleted row's key must be gone from the plug-in's layer collection.
                Assert.Null(MapObject<TPlugIn>(host, row));
            }
        }

        /// <summary>
        /// Jobs 8, 10 and 12: the document's grid file is damaged. The editor opens without that grid, and
        /// syncing its row (as after a file is picked) gives it no map object either.
        /// </summary>
        private static void UnreadableGridGetsNoLayer<TList, TPlugIn>(Func<RootPfs, TList> list, string file, string sync)
            where TList : LannolorSePfsBase, IEnumerable<FloodObjectBase>
        {
            // The callback runs on the host's folder before the document loads and overwrites the
            // grid file with two short text lines, so it holds no grid data.
            using (var host = new EditorHost("sample.xml", folder => File.WriteAllText(Path.Combine(folder, file), "origin: 1000 5000\nsize: 3\n")))
            {
                // The sample document has exactly one row in each of these lists; Single throws
                // otherwise.
                FloodObjectBase row = list(host.Root).Single();
                Assert.Null(MapObject<TPlugIn>(host, row));
                // Running the list's ".Current" sync for the row is the same step that follows
                // picking a file; it must still leave the row without a map object.
                host.Controller.Syncer.RunSynced(sync + ".Current", host.Editor, row);
                Assert.Null(MapObject<TPlugIn>(host, row));
            }
        }

        /// <summary>
        /// A grid or mesh is drawn in the global palette: its lowest value gets the colour of its class
        /// (the stand-in's own default palette, blue to red, never gives those), and the legend lists its range.
        /// </summary>
        private static void DrawnInPalette(EditorHost host, string firstLegendRow, int lowestClass)
        {
            // The first legend row is the lowest class range, for example "0.730 - 0.848" for the
            // result grid in Job 8.
            Assert.Equal(firstLegendRow, Legend(host).First());
            Overlay legend = host.Controller.MapControl.SymbologyAdornmentOverlay;
            Assert.True(legend.IsVisible);
            // The legend is hidden while painting, so its own colour swatches cannot satisfy the
            // pixel check.
            legend.IsVisible = false; // the legend's swatches are not the layer
            Bitmap map = Render(host);
            // The legend is shown again so that later steps see the map as the user does.
            legend.IsVisible = true;
            // The palette colour of the given class must appear somewhere on the painted map. Job
            // 11 passes class 6 because the mesh's lowest element value falls in that class even
            // though its nodes start at 6.54.
            Assert.Contains(host.Controller.CreatePaletteColors()[lowestClass].ToArgb(), Pixels(map));
        }

        private static int[] Pixels(Bitmap map)
        {
            var pixels = new int[map.Width * map.Height];
            // Locking as 32bpp ARGB makes each int one pixel in the same packing as Color.ToArgb,
            // so palette colours can be compared as plain integers.
            var data = map.LockBits(new Rectangle(0, 0, map.Width, map.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            // Width times height ints are copied from Scan0; at four bytes a pixel a row has no
            // padding, so the stride equals the width times four.
            System.Runtime.InteropServices.Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
            // The bits are unlocked before returning, so the bitmap can be drawn or locked again.
            map.UnlockBits(data);
            return pixels;
        }

        // ---- the jobs ---------------------------------------------------------------------------

        [Fact]
        public void Job01_OpenDocumentShowsTreesMapAndLegend()
        {
            // With no path the host opens its sample document, whose single rows are checked
            // below.
            using (var host = new EditorHost())
            {
                TreeNode root = host.Controller.LannolorSeWorkspaceTreeview.Nodes[0];
                Assert.Equal(11, root.Nodes.Count); // coordinate system, background map, nine lists
                // The symbology tree's first group must hold a node tagged with the dike list
                // itself.
                Assert.Contains(host.Controller.SymbologyTreeView.Nodes[0].Nodes.Cast<TreeNode>(), n => n.Tag == host.Root.Dikes);
                // Feature counts of the sample files: two river reaches, three cross sections, two
                // dikes and three buildings.
                Assert.Equal(2, FeatureCount((Layer)MapObject<RiverResultsPlugIn>(host, host.Root.RiverResultsList.Single())));
                Assert.Equal(3, FeatureCount((Layer)MapObject<CrossSectionPlugIn>(host, host.Root.CrossSectionList.Single())));
                Assert.Equal(2, FeatureCount((Layer)MapObject<ShapeFileOverlayPlugIn>(host, host.Root.Dikes.Single())));
                Assert.Equal(3, FeatureCount((Layer)MapObject<BuildingsPlugIn>(host, host.Root.Buildings.Single())));
                // Grids, meshes and the additional area are only checked for having a map object;
                // their contents are checked by the palette tests.
                Assert.NotNull(MapObject<ResultsCartesianGridPlugIn>(host, host.Root.CartesianGridList.Single()));
                Assert.NotNull(MapObject<FlexibleMeshPlugIn>(host, host.Root.FlexibleMeshList.Single()));
                Assert.NotNull(MapObject<TopoCartesianGridPlugIn>(host, host.Root.CartesianGridTopoList.Single()));
                Assert.NotNull(MapObject<FlexibleMeshTopoPlugIn>(host, host.Root.FlexibleMeshTopoList.Single()));
                Assert.NotNull(MapObject<TopoAdditionalAreaPlugIn>(host, host.Root.AdditionalFloodedAreaList.Single()));
                // The sample's visible grids and meshes give fifteen legend rows.
                Assert.Equal(15, Legend(host).Length);
                // The sample document loads without validation errors.
                Assert.Empty(host.Controller.LannolorSeErrorListView.Items);
            }
        }
        [Fact]
        public void Job02_SavedDocumentReopensWithTheSameSetup()
        {
            using (var host = new EditorHost())
            {
                TabularControlBase dikes = host.Open(host.Root.Dikes);
                // Unticking Show on the only dike row marks the document changed.
                host.ClickCell(dikes, "showDataGridViewCheckBoxColumn", false);
                Assert.True(host.LastDataChanged); // the host's title shows '*'

                // Saving under a new name returns true and clears the changed flag.
                Assert.True(host.Editor.OnSaveDocument(host.PathOf("saved.xml")));
                Assert.False(host.LastDataChanged);
                // The dike is written as a Dike element under Dikes, with its file name stored as
                // the bare name "dikes.shp" even though the grid shows a full path, and Show as
                // "false".
                XElement dike = XDocument.Load(host.PathOf("saved.xml")).Root.Element("Dikes").Element("Dike");
                Assert.Equal("dikes.shp", (string)dike.Attribute("FileName"));
                Assert.Equal("false", (string)dike.Attribute("Show"));

                // The saved copy is opened in a second host while the first is still open, so the
                // two setups can be compared side by side.
                using (var reopened = new EditorHost(host.PathOf("saved.xml")))
                {
                    // The hidden dike stays hidden after reopening.
                    Assert.False(Visible(MapObject<ShapeFileOverlayPlugIn>(reopened, reopened.Root.Dikes.Single())));
                    Assert.Equal(2, FeatureCount((Layer)MapObject<RiverResultsPlugIn>(reopened, reopened.Root.RiverResultsList.Single())));
                    // The legend is rebuilt from the same data, so its rows must match the
                    // original host's rows exactly.
                    Assert.Equal(Legend(host), Legend(reopened));
                    Assert.Equal(host.Root.CoordinateSystem.MapProjection, reopened.Root.CoordinateSystem.MapProjection);
                }
            }
        }

        [Fact]
        public void Job03_SelectingANodeShowsItsViewsAndValidates()
        {
            using (var host = new EditorHost())
            {
                // The mesh file is deleted before the view opens, so validation has something to
                // report.
                File.Delete(host.PathOf("terrain.mesh"));
                TabularControlBase tab = host.Open(host.Root.FlexibleMeshTopoList);
                Assert.IsType<FlexibleMeshTopoControl>(tab);
                // The file-name cell shows the full path inside the host's folder.
                Assert.Equal(host.PathOf("terrain.mesh"), EditorHost.Grid(tab).Rows[0].Cells["fileNameDataGridViewTextBoxColumn"].Value);
                // The property panel shows the list-specific control, bound to the same list
                // object as the tabular view.
                Assert.IsType<FlexibleMeshTopoPropertyControl>(host.Editor.CurrentProperty);
                Assert.Same(host.Root.FlexibleMeshTopoList, host.Editor.CurrentProperty.Pfs);
                // The tabular container's caption is the list's display name.
                Assert.Equal("Terrain Meshes", host.Controller.TabularViewContainer.Text);
                // The missing mesh is reported in the error list with the list name and row name
                // at the start of the message.
                Assert.Contains(host.Controller.LannolorSeErrorListView.Items.Cast<string>(), m => m.StartsWith("Terrain Meshes MT1: the file"));

                // The symbology tab must be brought forward before the selection in its tree
                // drives the tabular view.
                host.ClickTab("dockPanelSymbology");
                host.Select(host.Controller.SymbologyTreeView, host.Root.CrossSectionList);
                // Selecting the cross-section list in the symbology tree gives a polyline symbol
                // view bound to that list and the general symbol property panel.
                Assert.Same(host.Root.CrossSectionList, host.Tabular<PolylineSymbolTabularControl>().Pfs);
                Assert.IsType<GeneralSymbolPropertyControl>(host.Editor.CurrentProperty);
            }
        }

        [Fact]
        public void Job13_BackgroundMapNoneCountriesOrGoogleWithItsProjection()
        {
            using (var host = new EditorHost())
            {
                TabularControlBase tab = host.Open(host.Root.BackgroundMap);
                // The background plug-in is found by its name string and holds exactly one Google
                // layer and one country shape layer.
                var layers = ((LayerOverlay)host.Controller.PlugIns["BackgroundMapPlugIn"].Overlay).Layers;
                Layer google = layers.OfType<GoogleMapsLayer>().Single(), countries = layers.OfType<ShapeFileFeatureLayer>().Single();
                // The sample starts with the country map shown, non-empty, and Google hidden.
                Assert.True(countries.IsVisible && FeatureCount(countries) > 0 && !google.IsVisible);

                // The None option hides both layers.
                host.Click(host.Find<RadioButton>("rbNone", tab));
                Assert.False(countries.IsVisible || google.IsVisible);

                // UTM is not Google Mercator: a warning, and the country map instead
                Assert.Single(host.MessageBoxesDuring(() => host.Click(host.Find<RadioButton>("rbGoogleMap", tab))));
                Assert.Equal(EnumBackgroundMapType.ShapeFileMap, host.Root.BackgroundMap.MapType);
                Assert.True(countries.IsVisible && !google.IsVisible);

                // the host sets the Google Mercator projection and syncs it
                string utm = host.Root.CoordinateSystem.MapProjection;
                // The projection only takes effect on the map after the host runs the
                // "CoordSys.Projection" sync.
                host.Root.CoordinateSystem.MapProjection = LANNOLOR.Projections.MapProjection.GoogleMapProjectionString;
                host.Controller.Syncer.RunSynced("CoordSys.Projection", host.Editor, host.Root.CoordinateSystem);
                // With the Google Mercator projection in place the Google option is accepted and
                // the country map is hidden.
                host.Click(host.Find<RadioButton>("rbGoogleMap", tab));
                Assert.True(google.IsVisible && !countries.IsVisible);

                // back to UTM: the plug-in warns and falls back to the country map
                host.Root.CoordinateSystem.MapProjection = utm;
                // The projection sync alone, with no click, shows one warning and switches the map
                // type back to the country shape map.
                Assert.Single(host.MessageBoxesDuring(() =>
                    host.Controller.Syncer.RunSynced("CoordSys.Projection", host.Editor, host.Root.CoordinateSystem)));
                Assert.Equal(EnumBackgroundMapType.ShapeFileMap, host.Root.BackgroundMap.MapType);
                Assert.True(countries.IsVisible && !google.IsVisible);
            }
        }

        [Fact]
        public void Job14_SymbologyChangesRedrawTheLayerGroup()
        {
            using (var host = new EditorHost())
            {
                host.ClickTab("dockPanelSymbology");
                // Selecting the river results list in the symbology tree opens the polyline symbol
                // view whose controls are found below.
                host.Select(host.Controller.SymbologyTreeView, host.Root.RiverResultsList);
                NumericUpDown thickness = host.Find<NumericUpDown>("numUpDownLineThickness", host.Tabular<PolylineSymbolTabularControl>());
                thickness.Value = 5;
                // Writing the binding pushes the new thickness into the data, as leaving the field
                // does.
                thickness.DataBindings[0].WriteValue(); // the user leaves the field
                Render(host);
                var river = (FeatureLayer)MapObject<RiverResultsPlugIn>(host, host.Root.RiverResultsList.Single());
                // The river layer's default line style takes the thickness as its outer pen width.
                Assert.Equal(5f, river.ZoomLevelSet.ZoomLevel01.DefaultLineStyle.OuterPen.Width);
                // The number of blue pixels with plain lines is the baseline for the arrow and
                // multi-line checks.
                int blue = Color.Blue.ToArgb(), lineOnly = Pixels(Render(host)).Count(p => p == blue);
                CheckBox arrow = host.Find<CheckBox>("checkBoxDrawDirection", host.Tabular<PolylineSymbolTabularControl>());
                arrow.Checked = true;
                arrow.DataBindings[0].WriteValue();
                // Turning on direction arrows must add blue pixels.
                Assert.True(Pixels(Render(host)).Count(p => p == blue) > lineOnly); // the reaches carry no direction column: arrows drawn forward
                // A reach of two vertical parts at x 1100 and 1900, from y 5100 to 5900.
                var multi = new MultilineShape();
                foreach (double x in new[] { 1100.0, 1900.0 })
                {
                    var part = new LineShape();
                    part.Vertices.Add(new Vertex(x, 5100));
                    part.Vertices.Add(new Vertex(x, 5900));
                    multi.Lines.Add(part);
                }
                Util.LayerAddFeatures(river, multi); // a tool adds a multi-line reach (drawn without an arrow) ...
                int withMulti = Pixels(Render(host)).Count(p => p == blue);
                var after = new LineShape();
                after.Vertices.Add(new Vertex(1100, 5500));
                after.Vertices.Add(new Vertex(1900, 5600));
                // A line added after the multi-line shape must add blue pixels, so drawing carries
                // on past the shape.
                Util.LayerAddFeatures(river, after); // ... and a line after it, which is still drawn
                Assert.True(Pixels(Render(host)).Count(p => p == blue) > withMulti);

                host.Select(host.Controller.SymbologyTreeView, host.Root.Dikes);
                GeneralSymbolTabularControl view = host.Tabular<GeneralSymbolTabularControl>();
                // The Tabular tab must be in front for the symbol view's check box and Apply
                // button to take effect.
                host.Editor.SetSelectedTabPage(PanelEnum.PanelTabular); // the user brings the Tabular tab forward
                // The view's first child holds exactly one check box (Show symbol) and one button
                // (Apply).
                host.Click(view.Controls[0].Controls.OfType<CheckBox>().Single()); // "Show symbol" off
                view.Controls[0].Controls.OfType<Button>().Single().PerformClick(); // Apply
                Assert.False(Visible(MapObject<ShapeFileOverlayPlugIn>(host, host.Root.Dikes.Single())));
                // Only the selected group is hidden; buildings stay visible.
                Assert.True(Visible(MapObject<BuildingsPlugIn>(host, host.Root.Buildings.Single())));
            }
        }

        [Fact]
        public void Job04_RiverResultRowShowsReachesHidesAndDeletes()
        {
            // The reaches must come in file order, with their branch names taken from the
            // BranchName column.
            AddShowDelete<RiverResultsListPfs, RiverResultsPlugIn>(r => r.RiverResultsList, "river.res1d", "RiverResultsListPfs",
                (host, layer) => Assert.Equal(new[] { "River A", "Tributary" },
                    ((InMemoryFeatureLayer)layer).InternalFeatures.Select(f => f.ColumnValues["BranchName"])));
        }

        [Fact]
        public void Job05_CrossSectionRowShowsSectionsHidesAndDeletes()
        {
            AddShowDelete<CrossSectionListPfs, CrossSectionPlugIn>(r => r.CrossSectionList, "sections.xns11", "CrossSectionListPfs",
                (host, layer) => Assert.Equal(3, FeatureCount((Layer)layer)));
        }

        [Fact]
        public void Job06_DikeRowShowsShapesHidesAndDeletes()
        {
            AddShowDelete<DikeListPfs, ShapeFileOverlayPlugIn>(r => r.Dikes, "dikes.shp", "DikeListPfs",
                (host, layer) => Assert.Equal(2, FeatureCount((Layer)layer)));
        }

        [Fact]
        public void Job07_BuildingRowShowsShapesHidesAndDeletes()
        {
            AddShowDelete<BuildingListPfs, BuildingsPlugIn>(r => r.Buildings, "buildings.shp", "BuildingListPfs",
                (host, layer) => Assert.Equal(3, FeatureCount((Layer)layer)));
        }

        [Fact]
        public void Job08_ResultGridRowIsDrawnInPaletteHidesAndDeletes()
        {
            // The first legend row is the result grid's lowest class, and class 0's colour must be
            // on the map.
            AddShowDelete<CartesianGridListPfs, ResultsCartesianGridPlugIn>(r => r.CartesianGridList, "depth.dfs2", "CartesianGridListPfs",
                (host, layer) => DrawnInPalette(host, "0.730 - 0.848", 0));
            // The same list is also run through the damaged-file scenario, in a second host on the
            // sample document.
            UnreadableGridGetsNoLayer<CartesianGridListPfs, ResultsCartesianGridPlugIn>(r => r.CartesianGridList, "depth.dfs2", "CartesianGridListPfs");
        }

        [Fact]
        public void Job09_ResultMeshRowIsDrawnInPaletteHidesAndDeletes()
        {
            AddShowDelete<FlexibleMeshListPfs, FlexibleMeshPlugIn>(r => r.FlexibleMeshList, "flood.dfsu", "FlexibleMeshListPfs",
                (host, layer) => DrawnInPalette(host, "0.380 - 0.521", 0));
        }

        [Fact]
        public void Job10_TerrainGridRowIsDrawnInPaletteHidesAndDeletes()
        {
            // This list's sync key is passed as "CartesianGridTopoList", in both scenarios.
            AddShowDelete<CartesianGridTopoListPfs, TopoCartesianGridPlugIn>(r => r.CartesianGridTopoList, "terrain.dfs2", "CartesianGridTopoList",
                (host, layer) => DrawnInPalette(host, "3.000 - 3.530", 0));
            UnreadableGridGetsNoLayer<CartesianGridTopoListPfs, TopoCartesianGridPlugIn>(r => r.CartesianGridTopoList, "terrain.dfs2", "CartesianGridTopoList");
        }

        [Fact]
        public void Job11_TerrainMeshRowIsDrawnInPaletteHidesAndDeletes()
        {
            AddShowDelete<FlexibleMeshTopoListPfs, FlexibleMeshTopoPlugIn>(r => r.FlexibleMeshTopoList, "terrain.mesh", "FlexibleMeshTopoListPfs",
                (host, layer) => DrawnInPalette(host, "6.540 - 6.893", 6)); // nodes from 6.54; the lowest element (7.13) is in class 6
        }

        [Fact]
        public void Job12_AdditionalAreaRowIsDrawnInPaletteHidesAndDeletes()
        {
            // The additional area starts at 0.3, which gives the first legend row "0.300 - 0.347".
            AddShowDelete<AdditionalFloodedAreaListPfs, TopoAdditionalAreaPlugIn>(r => r.AdditionalFloodedAreaList, "extra.dfs2", "AdditionalFloodedAreaListPfs",
                (host, layer) => DrawnInPalette(host, "0.300 - 0.347", 0));
            UnreadableGridGetsNoLayer<AdditionalFloodedAreaListPfs, TopoAdditionalAreaPlugIn>(r => r.AdditionalFloodedAreaList, "extra.dfs2", "AdditionalFloodedAreaListPfs");
        }
        [Fact]
        public void Job15_MapButtonsZoomPanAndTrackZoomAndTheLabelsFollowTheMouse()
        {
            using (var host = new EditorHost())
            {
                MapControl control = host.Controller.MapControl;
                WinformsMap map = control.Map;
                // The map tab is brought forward before the buttons and mouse events are used.
                host.Editor.SetSelectedTabPage(PanelEnum.PanelMap);
                // Each button press is followed by a pump so the queued UI work finishes before
                // the next check.
                Action<string> press = name => { host.Find<Button>(name, control).PerformClick(); EditorHost.Pump(); };
                // Move events carry no button; Down and Up carry one left click at the given
                // pixel.
                Action<string, int, int> mouse = (what, x, y) => EditorHost.Call(map, "OnMouse" + what,
                    new MouseEventArgs(what == "Move" ? MouseButtons.None : MouseButtons.Left, 1, x, y, 0));

                // The view is on a zoom level when the current scale is within a relative 1e-6 of
                // one of the zoom level set's scales.
                Func<bool> onZoomLevel = () => map.ZoomLevelSet.GetZoomLevels().Any(z => Math.Abs(map.CurrentScale / z.Scale - 1) < 1e-6);
                press("btnZoomFullExtent");
                Assert.True(onZoomLevel()); // the full extent is snapped to a zoom level
                RectangleShape full = map.CurrentExtent;
                RectangleShape data = host.Controller.GetPlugInsExtent();
                // The full extent must cover the extent of all plug-in data on the left and top
                // edges and be at least as wide and as high.
                Assert.True(full.LowerLeftPoint.X <= data.LowerLeftPoint.X && full.UpperRightPoint.Y >= data.UpperRightPoint.Y
                    && full.Width >= data.Width && full.Height >= data.Height);
                double scale = map.CurrentScale;
                press("btnZoomIn");
                // Zoom In from the full extent gives about 0.4 of the full-extent scale.
                Assert.InRange(map.CurrentScale / scale, 0.39, 0.41);
                // After zooming in, the extent's lower-left X is the working area's X0, to six
                // decimals.
                Assert.Equal(map.CurrentExtent.LowerLeftPoint.X, host.Root.WorkingArea.X0, 6); // the extent goes to the working area
                press("btnZoomOut");
                // Zoom Out from 0.4 gives about 0.48, so one zoom out multiplies the scale by
                // about 1.2.
                Assert.InRange(map.CurrentScale / scale, 0.47, 0.49);
                // The history is full extent, zoom in, zoom out; two steps back return to the full
                // extent.
                press("btnZoomPrev");
                press("btnZoomPrev");
                Assert.Equal(full.LowerLeftPoint.X, map.CurrentExtent.LowerLeftPoint.X, 6);
                // One step forward returns to the zoomed-in view at 0.4.
                press("btnZoomNext");
                Assert.InRange(map.CurrentScale / scale, 0.39, 0.41);

                press("btnPan");
                RectangleShape before = map.CurrentExtent;
                mouse("Down", 100, 100); mouse("Move", 150, 100); mouse("Up", 150, 100);
                // Dragging 50 pixels right moves the extent left by 50 pixels' worth of map units.
                // For example, 1000 units over 500 pixels is 2 units a pixel, so 100 units.
                Assert.Equal(before.LowerLeftPoint.X - 50 * before.Width / map.Width, map.CurrentExtent.LowerLeftPoint.X, 3);

                press("btnCustomedZoomIn");
                mouse("Down", 100, 100); mouse("Move", 200, 150); mouse("Up", 200, 150);
                // A box 100 pixels wide zooms by its share of the map width. On an 800-pixel map,
                // 0.4 times 100 over 800 gives 0.05, within 5%.
                Assert.InRange(map.CurrentScale / scale, 0.4 * 100 / map.Width * 0.95, 0.4 * 100 / map.Width * 1.05);
                Assert.False(((MapZoomOverlay)map.ExtentOverlay).TrackZoom); // one box, then back to panning

                // Moving to the map centre updates the coordinate labels with that point's
                // coordinates.
                mouse("Move", map.Width / 2, map.Height / 2);
                RectangleShape extent = map.CurrentExtent;
                var centre = new PointShape(extent.LowerLeftPoint.X + extent.Width / 2, extent.LowerLeftPoint.Y + extent.Height / 2);
                // X is shown with up to two decimals and a trailing comma; Y with up to two
                // decimals; the scale as a whole number.
                Assert.Equal(centre.X.ToString("0.##") + ",", host.Find<Label>("lblXValue", control).Text.Trim());
                Assert.Equal(centre.Y.ToString("0.##"), host.Find<Label>("lblYValue", control).Text.Trim());
                Assert.Equal(map.CurrentScale.ToString("0"), host.Find<Label>("lblScaleValue", control).Text);

                host.Root.CoordinateSystem.MapScale = 0; // no valid stored scale: a resize snaps the view to a zoom level
                host.Form.Width -= 40;
                EditorHost.Pump();
                Assert.True(onZoomLevel());
                // After the snap, the current scale is written back as the stored map scale.
                Assert.Equal(map.CurrentScale, host.Root.CoordinateSystem.MapScale, 6);
            }
        }

        [Fact]
        public void Job16_LegendSpansAllVisibleGridsAndMeshes()
        {
            using (var host = new EditorHost())
            {
                // With everything visible the legend runs from the additional area's 0.3 up to the
                // highest grid or mesh value.
                Assert.Equal(new[] { "0.300 - 1.069", ">= 11.071" }, new[] { Legend(host).First(), Legend(host).Last() });

                TabularControlBase meshes = host.Open(host.Root.FlexibleMeshTopoList);
                host.ClickCell(meshes, "showDataGridViewCheckBoxColumn", false); // terrain mesh (up to 11.84) off
                Assert.Equal(new[] { "0.300 - 1.010", ">= 10.240" }, new[] { Legend(host).First(), Legend(host).Last() });

                TabularControlBase areas = host.Open(host.Root.AdditionalFloodedAreaList);
                // The sample has one additional area row, so pressing Delete removes it.
                host.Press(areas, "bindingNavigatorDeleteItem"); // additional area (from 0.3) deleted
                // The lowest visible value is now the result mesh's 0.38, and both ends of the
                // legend move.
                Assert.Equal(new[] { "0.380 - 1.085", ">= 10.245" }, new[] { Legend(host).First(), Legend(host).Last() });
            }
        }

        [Fact]
        public void Job17_ToolsFromTheConfigAreLoadedIntoTheToolsTree()
        {
            // The tools config lives under Templates in the test binaries' folder and is shared by
            // every test that runs there.
            string config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates", "FloodWorkBench", "FloodToolsConfig.xml");
            // The config's text is kept so that the finally block can restore it.
            string original = File.ReadAllText(config);
            // This test assembly is named as both the Data and the Gui DLL, so TestFloodTool and
            // TestToolControl are found in it.
            string dll = Path.GetFileName(typeof(TestFloodTool).Assembly.Location);
            File.WriteAllText(config, "<FloodToolsConfig><Tools><Tool><Name>Test</Name><DataDllPath>" + dll + "</DataDllPath><GuiDllPath>" + dll
                + "</GuiDllPath><Include>Yes</Include></Tool></Tools></FloodToolsConfig>");
            try
            {
                // Before loading, a TestFloodTool element with a Note attribute is put just before
                // the sample document's closing root tag.
                Action<string> addToolElement = folder => File.WriteAllText(Path.Combine(folder, "sample.xml"),
                    File.ReadAllText(Path.Combine(folder, "sample.xml")).Replace("</FloodWorkbench>", "<TestFloodTool Note=\"from the document\" /></FloodWorkbench>"));
                using (var host = new EditorHost("sample.xml", addToolElement))
                {
                    var tool = host.Root.Children.Single(c => c.GetType().Name == "TestFloodTool");
                    // ReadXml stores the Note as title 2, so the title shows that the element was
                    // read.
                    Assert.Equal("from the document", tool.GetTitle(2)); // read when the document is loaded again
                    // The tools tree's first node has exactly one child, tagged with the tool
                    // object itself.
                    TreeNode node = host.Controller.FloodToolTreeView.Nodes[0].Nodes.Cast<TreeNode>().Single();
                    Assert.Same(tool, node.Tag);

                    host.ClickTab("dockPanelTools");
                    host.Select(host.Controller.FloodToolTreeView, tool);
                    TabularControlBase view = host.Tabular<TabularControlBase>();
                    // The tabular view comes from GetDlgRuntimeClassName and is bound to the tool.
                    Assert.Equal("TestToolControl", view.GetType().Name);
                    Assert.Same(tool, view.Pfs);
                    // The help topic comes from the HelpTopicId set in the tool's constructor.
                    Assert.Equal(1040, EditorHost.HelpId(host.Controller.FloodToolTreeView));
                    Assert.True(host.Editor.OnSaveDocument(host.PathOf("saved.xml")));
                    // WriteXml writes the Note back, so it survives a save.
                    Assert.Equal("from the document", (string)XDocument.Load(host.PathOf("saved.xml")).Root.Element("TestFloodTool").Attribute("Note"));
                }
            }
            finally
            {
                // The original config is restored even when an assertion above fails.
                File.WriteAllText(config, original);
            }
        }

        [Fact]
        public void Job18_EngineRunOutputGoesToTheRunLogAndItsTabComesForward()
        {
            using (var host = new EditorHost())
            {
                // The launcher runs /bin/sh with two echo commands, so this test needs a POSIX
                // shell.
                var launcher = new LannolorEngineSimpleLauncher("/bin/sh", "-c \"echo engine started; echo engine done\"");
                host.Controller.Launch(launcher);
                Assert.True(launcher.Start());
                ListBox log = host.Controller.LannolorSeRunLogView.Controls.OfType<ListBox>().Single();
                // WaitFor returns false if no "Engine exited" line appears in time, which fails
                // the test.
                Assert.True(EditorHost.WaitFor(() => log.Items.Cast<string>().Any(l => l.StartsWith("Engine exited"))));
                // The first log line is skipped; the output lines must then come in order,
                // followed by the exit code line.
                Assert.Equal(new[] { "engine started", "engine done", "Engine exited with code 0." }, log.Items.Cast<string>().Skip(1));
                DockPanel simulation = host.Find<DockPanel>("dockPanelSimulation");
                // The simulation dock panel must be the active child of its parent and visible.
                Assert.Same(simulation, simulation.ParentPanel.ActiveChild);
                Assert.True(simulation.Visible);
            }
        }

        [Fact]
        public void Job19_F1GivesTheHelpTopicOfTheFocusedPanelOrNode()
        {
            using (var host = new EditorHost())
            {
                // The help topic follows the selected node: the dike list and the coordinate
                // system each have their own topic.
                host.Select(host.Controller.LannolorSeWorkspaceTreeview, host.Root.Dikes);
                Assert.Equal(1011, EditorHost.HelpId(host.Controller.LannolorSeWorkspaceTreeview));
                host.Select(host.Controller.LannolorSeWorkspaceTreeview, host.Root.CoordinateSystem);
                Assert.Equal(1001, EditorHost.HelpId(host.Controller.LannolorSeWorkspaceTreeview));
                // The map control has its own topic, independent of the tree selection.
                Assert.Equal(1029, EditorHost.HelpId(host.Controller.MapControl.Map));
                host.ClickTab("dockPanelSymbology");
                host.Select(host.Controller.SymbologyTreeView, host.Root.RiverResultsList);
                Assert.Equal(1017, EditorHost.HelpId(host.Controller.SymbologyTreeView));
            }
        }

        [Fact]
        public void Job20_MapQueriesAndLayerEditingForPlugInsAndTools()
        {
            using (var host = new EditorHost())
            {
                IMapControl map = host.Controller.MapControl;
                var river = (FeatureLayer)MapObject<RiverResultsPlugIn>(host, host.Root.RiverResultsList.Single());
                Feature tributary = ((InMemoryFeatureLayer)river).InternalFeatures[1];
                // A point near the second reach (index 1) selects that feature.
                Assert.Equal(tributary.Id, map.SelectClosestFeatureInLayer(river, new PointShape(1300, 5352)).Id);
                // A point away from every reach selects nothing and returns null.
                Assert.Null(map.SelectClosestFeatureInLayer(river, new PointShape(1900, 5900)));
                var sections = (FeatureLayer)MapObject<CrossSectionPlugIn>(host, host.Root.CrossSectionList.Single());
                // The rectangle runs from the upper-left corner (1400, 5600) to the lower-right
                // corner (1900, 5100); two of the three sections fall inside, and a null filter
                // keeps all of them.
                Assert.Equal(2, map.SelectFeaturesWithInShapeInLayer(sections, 0, new RectangleShape(1400, 5600, 1900, 5100), null).Count);
                // A filter that rejects every feature leaves nothing.
                Assert.Empty(map.SelectFeaturesWithInShapeInLayer(sections, 0, new RectangleShape(1400, 5600, 1900, 5100), f => false));

                // a layer's projection as the plug-ins build it: the file's (WGS 84) inside, the map's (UTM 32N) outside
                var wgs84 = new LANNOLOR.MapSuite.Core.PrjProjection
                    { InternalProjectionParametersString = Wgs84, ExternalProjectionParametersString = host.Root.CoordinateSystem.MapProjection };
                // Longitude 9, latitude 45 lies on the central meridian of UTM zone 32N, so the
                // easting is the false easting of 500000 and the northing is about 4982950.
                PointShape utm = map.ProjectionConvert(new PointShape(9, 45), wgs84, true);
                Assert.Equal(500000, utm.X, 0);
                Assert.InRange(utm.Y, 4982900, 4983000);
                // Converting back recovers latitude 45 to six decimals.
                Assert.Equal(45, map.ProjectionConvert(utm, wgs84, false).Y, 6);
                // With no feature projection the point is already in map coordinates and comes
                // back unchanged.
                Assert.Equal(1500, map.ProjectionConvert(new PointShape(1500, 5500), null, true).X); // no feature projection: the map's own

                // a tool's own layer: filled with Util, then queried like the plug-ins' layers
                var marks = new InMemoryFeatureLayer();
                Util.LayerAddFeatures(marks, new PointShape(1500, 5500), new PointShape(1800, 5800));
                // After two points are added, adding with the true flag leaves only the new point,
                // as the following Single check asserts.
                Util.LayerAddFeatures(marks, true, new PointShape(1600, 5600));
                Assert.Single(marks.InternalFeatures);
                // A point one unit from the remaining mark finds it.
                Assert.NotNull(map.SelectClosestFeatureInLayer(marks, new PointShape(1601, 5600)));
                Util.LayerRemoveAllFeatures(marks);
                Assert.Empty(marks.InternalFeatures);
            }
        }

        /// <summary>
        /// A geographic WGS 84 definition in degrees, used as the layer's internal projection in
        /// Job 20.
        /// </summary>
        private const string Wgs84 = "GEOGCS[\"WGS 84\",DATUM[\"WGS_1984\",SPHEROID[\"WGS 84\",6378137,298.257223563]],PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433]]";
    }

    /// <summary>Job 17: a flood tool's data node (listed in the tools config with this assembly as its Data DLL).</summary>
    public class TestFloodTool : ToolsPfsBase
    {
        /// <summary>
        /// The help topic id is what F1 and the Job 17 check report for the tool's node.
        /// </summary>
        public TestFloodTool(RootPfs root) : base(root) { HelpTopicId = 1040; }
        /// <summary>
        /// Only dialog 2 maps to this assembly's TestToolControl; other ids defer to the base
        /// class.
        /// </summary>
        public override string GetDlgRuntimeClassName(int nidd) { return nidd == 2 ? "TestToolControl" : base.GetDlgRuntimeClassName(nidd); }
        /// <summary>
        /// Title 2 holds the Note, with "Test tool" when the attribute is missing.
        /// </summary>
        public override void ReadXml(XElement element) { SetTitle(2, (string)element.Attribute("Note") ?? "Test tool"); }
        /// <summary>
        /// The Note is written back from title 2, so reading then writing keeps the value.
        /// </summary>
        public override void WriteXml(XElement element) { element.SetAttributeValue("Note", GetTitle(2)); }
    }

    /// <summary>Job 17: an interface exported by the tool's DLLs (it has no base type) is passed over.</summary>
    public interface ITestToolPart { }

    /// <summary>Job 17: the tool's tabular view (this assembly is also its Gui DLL).</summary>
    public class TestToolControl : TabularControlBase
    {
    }
}
