/*
 * These xUnit tests check the rules behind the flood editor's GUI controller: how plug-ins are
 * named and kept, the palette and global legend, the combined map extent, loading the tool config,
 * syncing tabular add and delete, resource strings, and map feature picking. Most tests build an
 * `EditorHost`, drive the controller or its Windows Forms controls directly, and then read the
 * results back. Private or internal members are reached through reflection helpers. Any test that
 * touches files or events restores or scopes that state itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.FloodWorkbenchEditor.Gui;
using LANNOLOR.Generic.MikeZero.MzChart;
using LANNOLOR.SetupEditorEx.Data;
using ThinkGeo.MapSuite.Core;
using Xunit;

namespace LANNOLOR.FloodWorkbenchEditor.Tests
{
    /// <summary>Grouped tests of the rules of src/ that the jobs rest on.</summary>
    public class RuleTests
    {
        /// <summary>
        /// The collection is keyed by `Name`. A second plug-in of the same type carries the same
        /// name, so `Add` rejects it. Reading an unknown name gives null, while writing to an
        /// unknown name throws.
        /// </summary>
        [Fact]
        public void PlugInCollection_KeepsNamesUniqueOnInsertAndReplace()
        {
            var controller = new FloodWorkbenchEditorGuiController();
            var plugIns = new MapPlugInCollection<FloodMapPlugInBase>();
            var river = new RiverResultsPlugIn(controller);
            var cross = new CrossSectionPlugIn(controller);
            plugIns.Add(river);
            plugIns.Add(cross);

            Assert.Throws<ArgumentNullException>(() => plugIns.Add(null));
            // This is a fresh `RiverResultsPlugIn`, not `river` itself, so the rejection turns on
            // the shared name and not on the instance.
            Assert.Throws<ArgumentException>(() => plugIns.Add(new RiverResultsPlugIn(controller)));
            Assert.Equal(2, plugIns.Count);
            Assert.Same(cross, plugIns[cross.Name]);
            Assert.Null(plugIns["NoSuchPlugIn"]);
            Assert.Throws<ArgumentOutOfRangeException>(() => plugIns["NoSuchPlugIn"] = new BuildingsPlugIn(controller));

            // same name at the same place: replaced
            var river2 = new RiverResultsPlugIn(controller);
            // The replacement has the same name as the entry it replaces, so it takes index 0
            // without clashing.
            plugIns[river.Name] = river2;
            Assert.Same(river2, plugIns[0]);
            // a name held at another place: rejected, nothing changes
            Assert.Throws<ArgumentException>(() => plugIns[river.Name] = new CrossSectionPlugIn(controller));
            // Writing by index follows the same rule as writing by name: the CrossSection name
            // already sits at index 1, so it cannot go to index 0.
            Assert.Throws<ArgumentException>(() => plugIns[0] = new CrossSectionPlugIn(controller));
            Assert.Throws<ArgumentNullException>(() => plugIns[cross.Name] = null);
            // Three rejected writes have just run, and this checks that none of them left a
            // partial change behind.
            Assert.Equal(new[] { river2, (FloodMapPlugInBase)cross }, plugIns.ToArray());
            // a new name replaces the old entry in place
            var buildings = new BuildingsPlugIn(controller);
            // `BuildingsPlugIn` has a name the collection does not hold yet, so it takes slot 1.
            // After that, the old CrossSection name no longer resolves.
            plugIns[cross.Name] = buildings;
            Assert.Same(buildings, plugIns[1]);
            Assert.Null(plugIns[cross.Name]);
        }

        [Fact]
        public void PaletteColours_RunFromPurpleToRedWithThreeBlendsBetweenAnchors()
        {
            // 61 colours give 16 anchors at every fourth index (0, 4, ..., 60), with three blended
            // colours between each pair of anchors.
            Color[] colors = new FloodWorkbenchEditorGuiController().CreatePaletteColors();
            Assert.Equal(61, colors.Length);
            Assert.Equal(Color.FromArgb(128, 0, 128).ToArgb(), colors[0].ToArgb());
            // Each channel is truncated: red is (3*128+85)/4 = 117.25, giving 117, and blue is
            // (3*128+171)/4 = 138.75, giving 138.
            Assert.Equal(Color.FromArgb(117, 0, 138).ToArgb(), colors[1].ToArgb()); // (3*anchor0 + anchor1) / 4
            Assert.Equal(Color.FromArgb(85, 0, 171).ToArgb(), colors[4].ToArgb());
            // Index 58 sits two steps past the anchor at 56, which is (255,85,0), so green is 85/2
            // = 42.5, truncated to 42.
            Assert.Equal(Color.FromArgb(255, 42, 0).ToArgb(), colors[58].ToArgb()); // halfway between (255,85,0) and red
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), colors[60].ToArgb());
            Assert.All(colors, c => Assert.Equal(255, c.A));
        }

        [Fact]
        public void GlobalPalette_LegendRowsFollowTheVisibleValues()
        {
            // A null argument gives a host without loaded data, so only the layers this test adds
            // are counted.
            using (var host = new EditorHost(null))
            {
                var c = host.Controller;
                var grids = (ResultsCartesianGridPlugIn)c.PlugIns[typeof(ResultsCartesianGridPlugIn).Name];
                var terrain = (TopoCartesianGridPlugIn)c.PlugIns[typeof(TopoCartesianGridPlugIn).Name];
                // With no layers at all there is no range to split, so the legend overlay stays
                // hidden.
                c.ApplyGlobalPalette();
                Assert.False(c.MapControl.SymbologyAdornmentOverlay.IsVisible); // no values: no legend

                // equal values: the range is widened by 0.5 on each side; a hidden layer and deleted values do not count
                grids.DictLayerList["a"] = Grid(2f, 2f, 1e-35f, 2f);
                // Its values would widen the range to -50 .. 500 if they were counted, so the
                // exact row labels below show that the hidden layer is skipped.
                var hidden = Grid(-50f, 500f, 7f, 9f);
                hidden.Visible = false;
                terrain.DictLayerList["h"] = hidden;
                c.ApplyGlobalPalette();
                Assert.True(c.MapControl.SymbologyAdornmentOverlay.IsVisible);
                string[] rows = Legend(c);
                Assert.Equal(15, rows.Length);
                Assert.Equal("1.500 - 1.567", rows[0]);
                // The last row is open-ended and starts at 1.5 + 14/15 = 2.433.
                Assert.Equal(">= 2.433", rows[14]);
                Assert.Equal(Color.FromArgb(128, 0, 128).ToArgb(), LegendColor(c, 0).ToArgb());
                // Row i takes palette colour 4*i, which is the anchor colour, so row 14 takes
                // colour 56.
                Assert.Equal(c.CreatePaletteColors()[56].ToArgb(), LegendColor(c, 14).ToArgb());

                // zeros count, even spacing over all visible layers (0 .. 6 gives a step of 0.1)
                terrain.DictLayerList["z"] = Grid(0f, 6f, 3f, 1e-35f);
                c.ApplyGlobalPalette();
                rows = Legend(c);
                Assert.Equal("0.000 - 0.400", rows[0]);
                Assert.Equal("0.400 - 0.800", rows[1]);
                Assert.Equal(">= 5.600", rows[14]);

                // more than 610 values: bounds at equal ranks (1000 values: every 16th)
                grids.DictLayerList.Clear();
                terrain.DictLayerList.Clear();
                // The values 999 down to 0 arrive in descending order. The bounds 0, 64 and 896
                // show that the values are sorted before bounds are taken by rank.
                grids.DictLayerList["r"] = Grid(Enumerable.Range(0, 1000).Select(i => (float)(999 - i)).ToArray());
                c.ApplyGlobalPalette();
                rows = Legend(c);
                Assert.Equal(15, rows.Length);
                Assert.Equal("0.000 - 64.000", rows[0]);
                Assert.Equal(">= 896.000", rows[14]);

                // repeated bounds become one row, coloured by its first class
                grids.DictLayerList["r"] = Grid(Enumerable.Repeat(0f, 600).Concat(Enumerable.Range(1, 100).Select(i => (float)i)).ToArray());
                c.ApplyGlobalPalette();
                rows = Legend(c);
                Assert.Equal(new[] { "0.000 - 17.000", ">= 17.000" }, rows);
                Assert.Equal(Color.FromArgb(128, 0, 128).ToArgb(), LegendColor(c, 0).ToArgb());
                // The open-ended row keeps colour 56, the colour of the top class, even after the
                // merge.
                Assert.Equal(c.CreatePaletteColors()[56].ToArgb(), LegendColor(c, 1).ToArgb());
            }
        }

        /// <summary>
        /// Builds a single row of `values.Length` cells with the value order kept. The last
        /// argument is the deleted-value marker that the 1e-35f entries in these tests rely on.
        /// </summary>
        private static OrthoRotatedGridLayer Grid(params float[] values)
        {
            return new OrthoRotatedGridLayer(values.Length, 1, 10, 10, 0, 0, 0, values, 1e-35f);
        }

        private static string[] Legend(FloodWorkbenchEditorGuiController c)
        {
            // Each legend row's label is read back through `TextColumnName` on its text style.
            return c.MapControl.SymbologyLegendLayer.LegendItems.Select(i => (string)Member(i.TextStyle, "TextColumnName")).ToArray();
        }

        private static Color LegendColor(FloodWorkbenchEditorGuiController c, int row)
        {
            // The fill is a map-library colour, so it is rebuilt as a `System.Drawing.Color` that
            // the tests can compare through `ToArgb`.
            var brush = (GeoSolidBrush)Member(c.MapControl.SymbologyLegendLayer.LegendItems[row].ImageStyle, "FillBrush");
            return Color.FromArgb(brush.Color.AlphaComponent, brush.Color.RedComponent, brush.Color.GreenComponent, brush.Color.BlueComponent);
        }

        /// <summary>Reads a property or field, public or not (the stand-in keeps some of them internal).</summary>
        private static object Member(object o, string name)
        {
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            // Walks up the base types because reflection does not return private members declared
            // on a base class when asked from the derived type. At each level a property is tried
            // before a field, and the first match is returned.
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(name, all);
                if (p != null) return p.GetValue(o);
                FieldInfo f = t.GetField(name, all);
                if (f != null) return f.GetValue(o);
            }
            // Reached only when no type in the chain declares the name.
            throw new MissingMemberException(o.GetType().Name, name);
        }

        [Fact]
        public void PlugInsExtent_IsTheUnionOfTheUsableExtentsAndLeavesThemAsTheyWere()
        {
            using (var host = new EditorHost(null))
            {
                // With no data loaded, the union is a zero-sized rectangle rather than null.
                RectangleShape none = host.Controller.GetPlugInsExtent();
                Assert.Equal(0, none.Width);
                Assert.Equal(0, none.Height);
            }
            using (var host = new EditorHost())
            {
                var c = host.Controller;
                // The test builds its own expected union from every extent that is non-null and
                // wider and taller than 1e-5. Null and degenerate extents must not widen the
                // result.
                List<RectangleShape> usable = c.PlugIns.Select(p => p.WorldExtent)
                    .Where(r => r != null && r.Width > 1e-5 && r.Height > 1e-5).ToList();
                Assert.True(usable.Count >= 5, "plug-ins with data: " + usable.Count);
                // Extents are captured as round-trip text, so any change to a plug-in's own
                // rectangle during the union would show up.
                Func<string> before = () => string.Join(";", c.PlugIns.Select(p => Box(p.WorldExtent)));
                string extentsBefore = before();

                RectangleShape all = c.GetPlugInsExtent();
                Assert.Equal(usable.Min(r => r.LowerLeftPoint.X), all.LowerLeftPoint.X, 6);
                Assert.Equal(usable.Min(r => r.LowerLeftPoint.Y), all.LowerLeftPoint.Y, 6);
                Assert.Equal(usable.Max(r => r.UpperRightPoint.X), all.UpperRightPoint.X, 6);
                Assert.Equal(usable.Max(r => r.UpperRightPoint.Y), all.UpperRightPoint.Y, 6);
                Assert.Equal(extentsBefore, before());
                // A second call gives a bit-for-bit equal result, so the first call changed no
                // state that the second one reads.
                Assert.Equal(Box(all), Box(c.GetPlugInsExtent()));
            }
        }

        private static string Box(RectangleShape r)
        {
            // The "R" format prints each double so it parses back exactly, which makes two boxes
            // equal only when every coordinate is identical.
            return r == null ? "null" : string.Format("{0:R} {1:R} {2:R} {3:R}", r.LowerLeftPoint.X, r.LowerLeftPoint.Y, r.UpperRightPoint.X, r.UpperRightPoint.Y);
        }

        [Fact]
        public void LoadToolConfig_ReportsAMissingConfigAndTheFirstMissingDll()
        {
            // The config lives under the application base directory. Its current text is kept so
            // that the `finally` block can put it back.
            string config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates", "FloodWorkBench", "FloodToolsConfig.xml");
            string saved = File.Exists(config) ? File.ReadAllText(config) : null;
            // The file name of an assembly already loaded from the base directory serves as a DLL
            // path that is sure to exist.
            string dataDll = Path.GetFileName(typeof(RootPfs).Assembly.Location);
            var manager = new ToolsManager(new FloodWorkbenchEditorGuiController());
            try
            {
                string msg = string.Empty;
                if (File.Exists(config)) File.Delete(config);
                Assert.False(manager.LoadToolConfig(ref msg));
                Assert.Equal("Tool config file does not exist.", msg);

                Directory.CreateDirectory(Path.GetDirectoryName(config));
                // "no" excludes the first tool, so its missing DLLs are not reported. "Yes"
                // includes the second one, whose missing data DLL is named together with the tool.
                WriteToolConfig(config, Tool("Off", "none/Data.dll", "none/Gui.dll", "no"), Tool("NoData", "none/NoData.dll", dataDll, "Yes"));
                msg = string.Empty;
                Assert.False(manager.LoadToolConfig(ref msg));
                Assert.Contains("Data Dll", msg);
                Assert.Contains("NoData", msg);
                // Relative DLL paths are reported after being combined with the base directory.
                Assert.Contains(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "none/NoData.dll"), msg);

                // The data DLL exists here, so the check moves on and reports the missing GUI DLL.
                // "YES" is still taken as included.
                WriteToolConfig(config, Tool("NoGui", dataDll, "none/NoGui.dll", "YES"));
                msg = string.Empty;
                Assert.False(manager.LoadToolConfig(ref msg));
                Assert.Contains("Gui Dll", msg);
                Assert.Contains("NoGui", msg);

                // excluded tools are not checked
                WriteToolConfig(config, Tool("Off", "none/Data.dll", "none/Gui.dll", "no"));
                msg = string.Empty;
                Assert.True(manager.LoadToolConfig(ref msg));
                Assert.Equal(string.Empty, msg);

                // adding a tool rewrites the config with the excluded tool still in it
                manager.AddNewTool(new FloodTool { ToolName = "New", DataDllPath = dataDll, GuiDllPath = dataDll, IsIncluded = "yes" });
                Assert.Equal(new[] { "Off", "New" }, System.Xml.Linq.XDocument.Load(config).Descendants("Name").Select(n => n.Value));
            }
            finally
            {
                // Puts the original config back if there was one, and otherwise removes the file
                // the test created.
                if (saved != null) File.WriteAllText(config, saved);
                else if (File.Exists(config)) File.Delete(config);
            }
        }

        private static string Tool(string name, string data, string gui, string include)
        {
            return string.Format("<Tool><Name>{0}</Name><DataDllPath>{1}</DataDllPath><GuiDllPath>{2}</GuiDllPath><Include>{3}</Include></Tool>", name, data, gui, include);
        }

        private static void WriteToolConfig(string path, params string[] tools)
        {
            File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?><FloodToolsConfig><Tools>" + string.Concat(tools) + "</Tools></FloodToolsConfig>");
        }

        [Fact]
        public void TabularControls_SyncTheNewRowOnAddAndTheDeletedThenCurrentRowOnDelete()
        {
            using (var host = new EditorHost())
            {
                RootPfs r = host.Root;
                // Each list is paired with its sync-point prefix and its ID prefix, and every list
                // starts with a single row whose ID ends in 1.
                CheckAddDelete(host, r.RiverResultsList, "RiverResultsListPfs", "FR");
                CheckAddDelete(host, r.CartesianGridList, "CartesianGridListPfs", "GR");
                CheckAddDelete(host, r.FlexibleMeshList, "FlexibleMeshListPfs", "MR");
                CheckAddDelete(host, r.CartesianGridTopoList, "CartesianGridTopoList", "GT");
                CheckAddDelete(host, r.FlexibleMeshTopoList, "FlexibleMeshTopoListPfs", "MT");
                CheckAddDelete(host, r.AdditionalFloodedAreaList, "AdditionalFloodedAreaListPfs", "AT");
                CheckAddDelete(host, r.CrossSectionList, "CrossSectionListPfs", "CT");
                CheckAddDelete(host, r.Dikes, "DikeListPfs", "DK");
                CheckAddDelete(host, r.Buildings, "BuildingListPfs", "BD");
            }
        }

        /// <summary>
        /// Selects the list in the workspace tree so that the tabular view binds to it. It then
        /// records every `.Current` and `.Delete` sync event with its sender, its parameter, and
        /// whether that parameter was in the list at the moment the event fired.
        /// </summary>
        private static void CheckAddDelete<T>(EditorHost host, LannolorSEPfsListBase<T> list, string sp, string prefix) where T : FloodObjectBase
        {
            host.Select(host.Controller.LannolorSeWorkspaceTreeview, list);
            Control control = host.Controller.TabularViewContainer.TabularView;
            var fired = new List<Tuple<string, object, object, bool>>();
            foreach (string point in new[] { ".Current", ".Delete" })
            {
                string name = sp + point;
                host.Controller.Syncer.SyncPoints[name].Synced += (s, ctx) =>
                    fired.Add(Tuple.Create(name, s, ctx.Param, ctx.Param is T && list.IndexOf(((T)ctx.Param).ObjectID) >= 0));
            }
            T first = list.First();

            // add twice: the lowest free ID each time, and Current names the new row, already in the list
            Click(control, "bindingNavigatorAddNewItem");
            Click(control, "bindingNavigatorAddNewItem");
            Assert.Equal(new[] { prefix + "1", prefix + "2", prefix + "3" }, list.Select(e => e.ID).ToArray());
            T second = list.ElementAt(1), third = list.ElementAt(2);
            Assert.Equal(new[] { sp + ".Current", sp + ".Current" }, fired.Select(f => f.Item1).ToArray());
            Assert.All(fired, f => Assert.Same(control, f.Item2));
            Assert.Same(second, fired[0].Item3);
            Assert.Same(third, fired[1].Item3);
            Assert.True(fired[1].Item4, sp + ": the new row is in the list when Current runs");

            // delete the row chosen in the grid: Delete names it while it is still in the list, then Current names the current row
            DataGridView grid = Find<DataGridView>(control);
            // The first visible cell is used because a `DataGridView` cannot make a hidden cell
            // current.
            grid.CurrentCell = grid.Rows[1].Cells.Cast<DataGridViewCell>().First(cell => cell.Visible);
            // Selection changes reach `CurrentObjectID` only after queued UI messages run.
            EditorHost.Pump();
            Assert.Equal(second.ObjectID, list.CurrentObjectID);
            fired.Clear();
            Click(control, "bindingNavigatorDeleteItem");
            Assert.Equal(new[] { sp + ".Delete", sp + ".Current" }, fired.Select(f => f.Item1).ToArray());
            Assert.Same(second, fired[0].Item3);
            Assert.True(fired[0].Item4, sp + ": the deleted row is still in the list when Delete runs");
            Assert.Equal(-1, list.IndexOf(second.ObjectID));
            T current = list[list.CurrentObjectID];
            Assert.NotNull(current);
            Assert.Same(current, fired[1].Item3);
            Assert.Same(current, grid.CurrentRow.DataBoundItem);

            // delete the remaining rows from the top: the last Current names no row
            grid.CurrentCell = grid.Rows[0].Cells.Cast<DataGridViewCell>().First(cell => cell.Visible);
            Click(control, "bindingNavigatorDeleteItem");
            Click(control, "bindingNavigatorDeleteItem");
            Assert.Equal(0, list.Count);
            // An empty list reports -1 as its current ID.
            Assert.Equal(-1, list.CurrentObjectID);
            Assert.Null(fired.Last().Item3);
            Assert.NotEqual(first.ObjectID, list.CurrentObjectID);
        }

        private static void Click(Control control, string item)
        {
            // Toolbar items are private fields named after their designer names and are reached
            // through reflection. After the click, `Pump` lets queued UI work finish before the
            // test asserts.
            var button = (ToolStripItem)control.GetType().GetField(item, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control);
            button.PerformClick();
            EditorHost.Pump();
        }

        /// <summary>
        /// Searches depth-first in `Controls` order and returns the first match, or null when no
        /// control matches.
        /// </summary>
        private static T Find<T>(Control root) where T : Control
        {
            foreach (Control c in root.Controls)
            {
                T found = c as T ?? Find<T>(c);
                if (found != null) return found;
            }
            return null;
        }

        [Fact]
        public void GetResourceString_DropsOneTrailingColonAndTrailingDots()
        {
            // Passing `true` makes a missing resources type throw at once instead of letting a
            // null type reach the calls below.
            Type resources = typeof(Util).Assembly.GetType("LANNOLOR.FloodWorkbenchEditor.Gui.Properties.Resources", true);
            Assert.Equal("Map style", Util.GetResourceString(typeof(BackgroundMapControl), "label1.Text"));
            string msg = Util.GetResourceString(resources, "Msg_SphereMercatorRequired");
            Assert.EndsWith("Change the map projection first", msg);
            Assert.Contains("Mercator. Change", msg);
            // An unknown key gives an empty string rather than null or an exception.
            Assert.Equal(string.Empty, Util.GetResourceString(typeof(BackgroundMapControl), "no.such.key"));
        }

        [Fact]
        public void MapControl_SelectsTheClosestFeatureWithinToleranceAndFeaturesWithinAShape()
        {
            using (var host = new EditorHost(null))
            {
                MapControl mc = host.Controller.MapControl;
                // A 1000-unit square extent fixes the map scale, which in turn fixes the tolerance
                // in world units.
                mc.Map.CurrentExtent = new RectangleShape(0, 1000, 1000, 0);
                double tol = mc.DistanceTolerance;
                Assert.True(tol > 0 && tol < 100, "tolerance " + tol);

                var a = new Feature(new PointShape(500, 500));
                var b = new Feature(Line(500 + 1.5 * tol, 0, 500 + 1.5 * tol, 1000));
                var far = new Feature(new PointShape(900, 900));
                var layer = new InMemoryFeatureLayer();
                // `b` is added first, so picking `a` cannot come from insertion order.
                foreach (Feature f in new[] { b, a, far }) layer.InternalFeatures.Add(f);

                var near = new PointShape(500 + 0.6 * tol, 500); // a at 0.6 tol, b at 0.9 tol
                Assert.Equal(a.Id, mc.SelectClosestFeatureInLayer(layer, near).Id);
                // The predicate removes `a` from the candidates, so the next closest feature still
                // inside the tolerance wins.
                Assert.Equal(b.Id, mc.SelectClosestFeatureInLayer(layer, near, f => f.Id != a.Id).Id);
                var outside = new PointShape(500 - 2 * tol, 500); // a at 2 tol, b at 3.5 tol
                Assert.Null(mc.SelectClosestFeatureInLayer(layer, outside));
                // Three times the pixel tolerance reaches `a` at 2 tol, showing that the tolerance
                // argument widens the search.
                Assert.Equal(a.Id, mc.SelectClosestFeatureInLayer(layer, mc.PixelTolerance * 3, outside).Id);

                var box = new RectangleShape(400, 600, 600, 400);
                // `far` at (900,900) lies outside the box, while `a` and `b` are both selected.
                // The results are sorted because return order is not part of the rule.
                var within = mc.SelectFeaturesWithInShapeInLayer(layer, mc.PixelTolerance, box, null);
                Assert.Equal(new[] { a.Id, b.Id }.OrderBy(s => s), within.Select(f => f.Id).OrderBy(s => s));
                within = mc.SelectFeaturesWithInShapeInLayer(layer, mc.PixelTolerance, box, f => f.Id != a.Id);
                Assert.Equal(new[] { b.Id }, within.Select(f => f.Id));
            }
        }

        /// <summary>
        /// Builds a two-vertex line from (x0,y0) to (x1,y1).
        /// </summary>
        private static LineShape Line(double x0, double y0, double x1, double y1)
        {
            var line = new LineShape();
            line.Vertices.Add(new Vertex(x0, y0));
            line.Vertices.Add(new Vertex(x1, y1));
            return line;
        }
    }
}
