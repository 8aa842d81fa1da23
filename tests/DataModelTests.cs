/*
 * These tests check the flood workbench data model by driving RootPfs and its row lists against
 * copies of the sample files. Each test gets its own temporary folder filled from the data folder
 * beside the test assembly, so tests can overwrite, truncate or add files freely. The helpers turn
 * the model into comparable text: Lists collects every row list of a root, Rows flattens each
 * row's stored fields, and Box prints a rectangle by its corners. The tests cover a save and
 * reload round trip, reloading and unknown elements, rejected documents, validation messages, list
 * indexing and current-row rules, and reading file details from good and bad files.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using LANNOLOR.FloodWorkbenchEditor.Data;
using ThinkGeo.MapSuite.Core;
using Xunit;

namespace LANNOLOR.FloodWorkbenchEditor.Tests
{
    /// <summary>Grouped tests of the rules of the data model (Data/).</summary>
    public class DataModelTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets a fresh folder with its
        /// own name and never sees another test's files.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "fwe-dm-" + Guid.NewGuid().ToString("N"));
        private static readonly string Samples = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");

        public DataModelTests()
        {
            Directory.CreateDirectory(dir);
            foreach (string f in Directory.GetFiles(Samples))
                File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
        }

        public void Dispose()
        {
            // Only IOException is swallowed, so a file still held open does not fail the run; any
            // other exception from the delete still surfaces.
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        private string P(string name) { return Path.Combine(dir, name); }

        /// <summary>
        /// Only children that are row lists are taken, in the order Children gives them; the
        /// round-trip test pairs the lists of two roots by this index.
        /// </summary>
        private static IEnumerable<FloodObjectBase>[] Lists(RootPfs r)
        {
            return r.Children.OfType<IEnumerable<FloodObjectBase>>().ToArray();
        }

        private RootPfs Loaded(string name = "sample.xml")
        {
            var r = new RootPfs();
            r.Load(P(name));
            return r;
        }

        [Fact]
        public void SavedDocument_LoadsBackWithEveryListElementSettingAndProjection()
        {
            RootPfs a = Loaded();
            string msg = string.Empty;
            foreach (var list in Lists(a))
                foreach (FloodObjectBase e in list)
                    Assert.True(e.GetFileInfo(ref msg), e.ID + ": " + msg);
            // A geographic projection; after the reload MapUnit is expected to be DecimalDegree,
            // while the sample document itself gives Meter.
            a.CoordinateSystem.MapProjection = "GEOGCS[\"WGS 84\",DATUM[\"WGS_1984\",SPHEROID[\"WGS 84\",6378137,298.257223563]],PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433]]";
            // The arguments are upper-left then lower-right, so this box spans x 8.5 to 9.75 and y
            // 46.5 to 47.25; Box compares the lower-left (8.5, 46.5) and upper-right (9.75, 47.25)
            // corners.
            a.CoordinateSystem.Extent = new RectangleShape(8.5, 47.25, 9.75, 46.5);
            a.CoordinateSystem.MapScale = 25000;
            a.WorkingArea.X0 = 8.6; a.WorkingArea.Y0 = 46.6; a.WorkingArea.X1 = 9.6; a.WorkingArea.Y1 = 47.1;
            ((PolygonSymbologyStylePfs)a.WorkingArea.MapSymbology).OutlineColor = Color.FromArgb(255, 0, 128, 0);
            a.BackgroundMap.MapType = EnumBackgroundMapType.GoogleMap;
            a.BackgroundMap.GoogleMapStyle = EnumGoogleMapStyle.HybridStyle;
            a.BackgroundMap.MapVisible = false;
            a.BackgroundMap.ShapeFileColorRamp = true;
            var river = (PolylineSymbologyStylePfs)a.RiverResultsList.MapSymbology;
            river.SymbolColor = Color.FromArgb(200, 10, 20, 30);
            river.LineThickness = 3.5f;
            river.LineStyle = LineDashStyle.Dash;
            river.DrawDirectionArrow = true;
            river.ArrowPosition = ArrowHeadLocationType.Middle;
            var dikes = (PolygonSymbologyStylePfs)a.Dikes.MapSymbology;
            dikes.FillColor = Color.FromArgb(90, 1, 2, 3);
            dikes.ShowSymbol = false;
            a.CartesianGridList.First().Item = 2;
            a.FlexibleMeshList.First().Show = false;
            a.Dikes.First().Projection = "NON-UTM";
            // A row with no file must still survive the save and reload and compare equal in Rows.
            a.Buildings.Add(new BuildingsPfs(a) { ID = "BD2" });            // a row without a file
            // The path given is absolute, yet the saved attribute is expected to be just
            // river.res1d, because copy.xml is saved in the same folder.
            a.RiverResultsList.Add(new RiverResultsPfs(a) { ID = "FR2", FileName = P("river.res1d") });
            a.PopulateResultFolder(P("results"), P("copy.xml"));
            Assert.True(a.Save(P("copy.xml")));
            Assert.Equal("river.res1d", XDocument.Load(P("copy.xml")).Root.Element("RiverResults").Elements("RiverResult").Last().Attribute("FileName").Value);

            RootPfs b = Loaded("copy.xml");
            Assert.Equal(a.CoordinateSystem.MapProjection, b.CoordinateSystem.MapProjection);
            Assert.Equal(GeographyUnit.DecimalDegree, b.MapUnit);
            Assert.Equal(Box(a.CoordinateSystem.Extent), Box(b.CoordinateSystem.Extent));
            Assert.Equal(25000, b.CoordinateSystem.MapScale);
            Assert.Equal(new[] { 8.6, 46.6, 9.6, 47.1 }, new[] { b.WorkingArea.X0, b.WorkingArea.Y0, b.WorkingArea.X1, b.WorkingArea.Y1 });
            Assert.Equal(Color.FromArgb(255, 0, 128, 0).ToArgb(), ((PolygonSymbologyStylePfs)b.WorkingArea.MapSymbology).OutlineColor.ToArgb());
            Assert.Equal(EnumBackgroundMapType.GoogleMap, b.BackgroundMap.MapType);
            Assert.Equal(EnumGoogleMapStyle.HybridStyle, b.BackgroundMap.GoogleMapStyle);
            Assert.False(b.BackgroundMap.MapVisible);
            Assert.True(b.BackgroundMap.ShapeFileColorRamp);
            var river2 = (PolylineSymbologyStylePfs)b.RiverResultsList.MapSymbology;
            Assert.Equal(river.SymbolColor.ToArgb(), river2.SymbolColor.ToArgb());
            Assert.Equal(3.5f, river2.LineThickness);
            Assert.Equal(LineDashStyle.Dash, river2.LineStyle);
            Assert.True(river2.DrawDirectionArrow);
            Assert.Equal(ArrowHeadLocationType.Middle, river2.ArrowPosition);
            Assert.Equal(dikes.FillColor.ToArgb(), ((PolygonSymbologyStylePfs)b.Dikes.MapSymbology).FillColor.ToArgb());
            Assert.False(b.Dikes.MapSymbology.ShowSymbol);
            Assert.False(b.Dikes.GetVisible(3));
            Assert.Equal(a.ResultFolder, b.ResultFolder);

            var la = Lists(a);
            var lb = Lists(b);
            // Nine row lists are expected; the loop below relies on both roots listing them in the
            // same order.
            Assert.Equal(9, lb.Length);
            for (int i = 0; i < la.Length; i++)
            {
                Assert.Equal(Rows(la[i]), Rows(lb[i]));
                // Every list must keep at least one row, so the Rows comparison is never between
                // two empty lists.
                Assert.NotEmpty(lb[i]);
            }
            var grid = b.CartesianGridList.First();
            Assert.Equal(2, grid.Item);
            // The item numbers and the name of item 2 come from reading the grid's file.
            Assert.Equal(new[] { 1, 2 }, grid.ItemList);
            Assert.Equal("Current Speed", grid.ItemTypeList[2]);
        }

        /// <summary>Every stored field of each row, as text.</summary>
        private static string[] Rows(IEnumerable<FloodObjectBase> list)
        {
            // The base fields are joined with a bar; a null field joins as empty, so a row with no
            // file gives, for example, "BD2||True|" plus whatever the row's type adds.
            return list.Select(e =>
            {
                string s = string.Join("|", e.ID, e.FileName, e.Show, e.Projection);
                var dfs = e as DfsItemObjectPfs;
                if (dfs != null)
                    s += string.Join("|", "", dfs.Item, dfs.Type, dfs.StartTime.ToString("s"), dfs.EndTime.ToString("s"),
                        string.Join(",", dfs.ItemList.Select(n => n + "=" + (dfs.ItemTypeList.ContainsKey(n) ? dfs.ItemTypeList[n] : ""))));
                var rr = e as RiverResultsPfs;
                if (rr != null) s += "|" + rr.StartTime.ToString("s") + "|" + rr.EndTime.ToString("s");
                var cs = e as CrossSectionsPfs;
                if (cs != null) s += "|" + cs.CrossSectionCount;
                return s;
            }).ToArray();
        }

        private static string Box(RectangleShape r)
        {
            // Comparing corners as text makes the check independent of the order in which the
            // rectangle was built.
            return string.Format("{0} {1} {2} {3}", r.LowerLeftPoint.X, r.LowerLeftPoint.Y, r.UpperRightPoint.X, r.UpperRightPoint.Y);
        }

        [Fact]
        public void Load_RefillsTheSameRowsKeepsUnknownElementsAndClearsTheModifiedFlag()
        {
            XDocument doc = XDocument.Load(P("sample.xml"));
            // An element the model does not know; the test later requires it, with its attribute
            // and child, to come back unchanged after Save.
            doc.Root.Add(new XElement("SomeTool", new XAttribute("Level", "3"), new XElement("Inner")));
            doc.Save(P("tool.xml"));
            RootPfs r = Loaded("tool.xml");
            Assert.False(r.IsModified);
            // ObjectIDs before any edit; after the reload the same IDs in the same order are
            // required, so Load refills the existing rows rather than building new ones.
            int[] ids = Lists(r).SelectMany(l => l).Select(e => e.ObjectID).ToArray();
            int notices = 0;
            r.NoticeFileChanged += (s, e) => notices++;

            r.RiverResultsList.First().Show = false;
            r.CartesianGridTopoList.Add(new CartesianGridPfs(r) { ID = "GT2" });
            Assert.True(r.IsModified);
            // The two edits together raise one notice; the reload below raises a second one.
            Assert.Equal(1, notices);
            r.Load(P("tool.xml"));
            Assert.False(r.IsModified);
            Assert.Equal(2, notices);
            Assert.True(r.RiverResultsList.First().Show);
            // The added GT2 row is gone, leaving the single topography grid row of the sample.
            Assert.Equal(1, r.CartesianGridTopoList.Count);
            Assert.Equal(ids, Lists(r).SelectMany(l => l).Select(e => e.ObjectID).ToArray());

            r.Save(P("tool2.xml"));
            XElement kept = XDocument.Load(P("tool2.xml")).Root.Element("SomeTool");
            Assert.NotNull(kept);
            Assert.Equal("3", (string)kept.Attribute("Level"));
            Assert.NotNull(kept.Element("Inner"));
            Assert.Equal(GeographyUnit.Meter, r.MapUnit);
        }

        [Fact]
        public void BadDocument_RaisesAnErrorNamingTheProblemAndLeavesTheModelUnchanged()
        {
            RootPfs r = Loaded();
            // A snapshot of all rows, the background map type and the projection, compared at the
            // end to prove that no failed load changed the model.
            string before = string.Join(";", Lists(r).SelectMany(l => Rows(l))) + r.BackgroundMap.MapType + r.CoordinateSystem.MapProjection;
            string sample = File.ReadAllText(P("sample.xml"));

            // Truncated XML; the error must name the file.
            File.WriteAllText(P("broken.xml"), "<FloodWorkbench><RiverResults>");
            Assert.Contains("broken.xml", Assert.Throws<InvalidDataException>(() => r.Load(P("broken.xml"))).Message);
            // A document with the wrong root element; the error must name that element.
            File.WriteAllText(P("other.xml"), "<Other />");
            Assert.Contains("Other", Assert.Throws<InvalidDataException>(() => r.Load(P("other.xml"))).Message);
            // the first elements are good, a later attribute is bad
            File.WriteAllText(P("value.xml"), sample.Replace("MapType=\"ShapeFileMap\"", "MapType=\"None\"")
                .Replace("<Building ID=\"BD1\" FileName=\"buildings.shp\" Show=\"true\"", "<Building ID=\"BD1\" FileName=\"buildings.shp\" Show=\"maybe\""));
            // The MapType change comes in an earlier element and is valid on its own, but the bad
            // Show value in a later Building row must fail the whole load, so the MapType change
            // must not be applied either; the message names the file, the element and the
            // attribute.
            string msg = Assert.Throws<InvalidDataException>(() => r.Load(P("value.xml"))).Message;
            Assert.Contains("value.xml", msg);
            Assert.Contains("Building", msg);
            Assert.Contains("Show", msg);
            // A colour text that cannot be read must fail the load with a message naming the Color
            // attribute.
            File.WriteAllText(P("colour.xml"), sample.Replace("<RiverResults>", "<RiverResults><Symbology Color=\"blue\" />"));
            Assert.Contains("Color", Assert.Throws<InvalidDataException>(() => r.Load(P("colour.xml"))).Message);
            // A missing file gives FileNotFoundException rather than InvalidDataException.
            Assert.Throws<FileNotFoundException>(() => r.Load(P("missing.xml")));

            Assert.Equal(before, string.Join(";", Lists(r).SelectMany(l => Rows(l))) + r.BackgroundMap.MapType + r.CoordinateSystem.MapProjection);
            // After all the failed loads, the file name still points at the last good document and
            // the model is still unmodified.
            Assert.Equal(P("sample.xml"), r.FileName);
            Assert.False(r.IsModified);
        }

        [Fact]
        public void Validation_ReportsRowsWithoutFileMissingFilesAndMissingItems()
        {
            var r = new RootPfs();
            r.RiverResultsList.Add(new RiverResultsPfs(r) { ID = "FR1" });
            r.CartesianGridList.Add(new CartesianFloodPlainResultsPfs(r) { ID = "GR1", FileName = P("gone.dfs2") });
            r.FlexibleMeshList.Add(new FlexibleMeshResultsPfs(r) { ID = "MR1", FileName = P("flood.dfsu") });
            r.FlexibleMeshTopoList.Add(new FlexibleMeshPfs(r) { ID = "MT1", FileName = P("terrain.mesh") });

            // Three faults are expected: a row with no file, a file that does not exist, and a
            // mesh result whose file exists but has not been read, so no item is chosen.
            Assert.False(r.Validate(false, 0, 0));
            IList<string> m = r.ValidationMessages;
            Assert.Single(m, s => s.Contains("FR1") && s.Contains("no file"));
            Assert.Single(m, s => s.Contains("GR1") && s.Contains("gone.dfs2") && s.Contains("does not exist"));
            Assert.Single(m, s => s.Contains("MR1") && s.Contains("no item"));
            // The topography mesh row has a file and needs no item, so it yields no message.
            Assert.DoesNotContain(m, s => s.Contains("MT1"));
            Assert.Equal(3, m.Count);

            // Each fault is cleared in turn: a file is given, the mesh file is read to choose an
            // item, and the row with the missing file is removed.
            r.RiverResultsList.First().FileName = P("river.res1d");
            r.FlexibleMeshList.First().GetFileInfo();
            r.CartesianGridList.Remove(r.CartesianGridList.First());
            Assert.True(r.Validate(false, 0, 0), string.Join("\n", r.ValidationMessages));
        }

        [Fact]
        public void ListRules_IndexOfIndexerAndCurrentAfterRemoval()
        {
            var r = new RootPfs();
            var list = r.Dikes;
            var a = new DikesPfs(r) { ID = "DK1" };
            var b = new DikesPfs(r) { ID = "DK2" };
            var c = new DikesPfs(r) { ID = "DK3" };
            // Adding b a second time is ignored, so the count stays at 3.
            list.Add(a); list.Add(b); list.Add(c); list.Add(b);
            Assert.Equal(3, list.Count);
            // IndexOf looks up by ObjectID and gives the position, or -1 for an ID that is not in
            // the list, such as the root's own.
            Assert.Equal(1, list.IndexOf(b.ObjectID));
            Assert.Equal(-1, list.IndexOf(r.ObjectID));
            Assert.Same(c, list[c.ObjectID]);
            // The indexer also takes an ObjectID and gives null for an unknown ID or -1.
            Assert.Null(list[r.ObjectID]);
            Assert.Null(list[-1]);

            // Removal rules for the current row: if it is removed, the row that moves into its
            // place becomes current, or the new last row when it was last; removing another row
            // leaves it as is; an empty list gives -1.
            list.CurrentObjectID = b.ObjectID;
            Assert.True(list.Remove(b));
            Assert.Equal(c.ObjectID, list.CurrentObjectID);     // the row now at its place
            Assert.True(list.Remove(c));
            Assert.Equal(a.ObjectID, list.CurrentObjectID);     // the removed row was last: the new last
            list.Add(b);
            Assert.True(list.Remove(b));
            Assert.Equal(a.ObjectID, list.CurrentObjectID);     // another row: unchanged
            Assert.False(list.Remove(b));
            Assert.True(list.Remove(a));
            Assert.Equal(-1, list.CurrentObjectID);
            Assert.Equal(-1, list.IndexOf(a.ObjectID));
        }

        [Fact]
        public void GetFileInfo_ReadsTheSamples()
        {
            var r = new RootPfs();
            string msg = string.Empty;
            var river = new RiverResultsPfs(r) { FileName = P("river.res1d") };
            Assert.True(river.GetFileInfo(ref msg), msg);
            // Start and end times come from the river result file.
            Assert.Equal(new DateTime(2020, 1, 1), river.StartTime);
            Assert.Equal(new DateTime(2020, 1, 2), river.EndTime);
            Assert.StartsWith("PROJCS[\"WGS 84 / UTM zone 32N\"", river.Projection);

            var grid = new CartesianFloodPlainResultsPfs(r) { FileName = P("depth.dfs2") };
            Assert.True(grid.GetFileInfo(ref msg), msg);
            Assert.Equal(new[] { 1, 2 }, grid.ItemList);
            // No item was chosen, so the first item in the file is taken.
            Assert.Equal(1, grid.Item);
            Assert.Equal("Water Depth", grid.Type);
            Assert.Equal(new DateTime(2020, 1, 1, 6, 0, 0), grid.EndTime);
            var mesh = new FlexibleMeshResultsPfs(r) { FileName = P("flood.dfsu"), Item = 2 };
            Assert.True(mesh.GetFileInfo(ref msg), msg);
            Assert.Equal(2, mesh.Item);                    // a chosen item that the file has is kept
            Assert.Equal("Current Speed", mesh.Type);
            var terrain = new CartesianGridPfs(r) { FileName = P("terrain.dfs2"), Item = 5 };
            Assert.True(terrain.GetFileInfo(ref msg), msg);
            Assert.Equal(1, terrain.Item);                 // one the file lacks falls back to its first
            Assert.Equal("Bathymetry", terrain.Type);
            // This terrain grid leaves StartTime at DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, terrain.StartTime);

            var topo = new FlexibleMeshPfs(r) { FileName = P("terrain.mesh") };
            Assert.True(topo.GetFileInfo(ref msg), msg);
            Assert.Contains("UTM zone 32N", topo.Projection);
            Assert.True(new AdditionalFloodedAreaPfs(r) { FileName = P("extra.dfs2") }.GetFileInfo(ref msg), msg);
            var sections = new CrossSectionsPfs(r) { FileName = P("sections.xns11") };
            Assert.True(sections.GetFileInfo(ref msg), msg);
            Assert.Equal(3, sections.CrossSectionCount);

            var dikes = new DikesPfs(r) { FileName = P("dikes.shp") };
            Assert.True(dikes.GetFileInfo(ref msg), msg);
            Assert.True(dikes.FeatureCount > 0);
            // The dikes shapefile gives an empty projection, whereas writing buildings.prj next to
            // buildings.shp below makes the buildings take the projection text from that file.
            Assert.Equal(string.Empty, dikes.Projection);
            File.WriteAllText(P("buildings.prj"), river.Projection);
            var buildings = new BuildingsPfs(r) { FileName = P("buildings.shp") };
            Assert.True(buildings.GetFileInfo(ref msg), msg);
            Assert.Equal(river.Projection, buildings.Projection);
            // The short name is the quoted name that follows PROJCS in the projection text.
            Assert.Equal("WGS 84 / UTM zone 32N", buildings.UserProjectionShortName);
        }

        [Fact]
        public void GetFileInfo_RejectsBadFilesAndKeepsTheElementsValues()
        {
            var r = new RootPfs();
            string msg = string.Empty;
            var grid = new CartesianFloodPlainResultsPfs(r) { FileName = P("depth.dfs2") };
            Assert.True(grid.GetFileInfo(ref msg), msg);

            // Text that is not a grid file; reading it must fail and name the file.
            File.WriteAllText(P("bad.dfs2"), "this is not a grid\nvalues 1:\nx y z\n");
            grid.FileName = P("bad.dfs2");
            Assert.False(grid.GetFileInfo(ref msg));
            Assert.Contains("bad.dfs2", msg);
            // A failed read keeps the item list and type from the last good read, keeps the
            // message in FileInfoMessage, and Validate then reports it.
            Assert.Equal(new[] { 1, 2 }, grid.ItemList);
            Assert.Equal("Water Depth", grid.Type);
            Assert.Contains("bad.dfs2", grid.FileInfoMessage);
            r.CartesianGridList.Add(grid);
            r.Validate(false, 0, 0);
            Assert.Contains(r.ValidationMessages, s => s.Contains("bad.dfs2"));

            msg = string.Empty;
            // A grid file given to a river result row is rejected.
            Assert.False(new RiverResultsPfs(r) { FileName = P("depth.dfs2") }.GetFileInfo(ref msg));   // wrong kind of file
            Assert.Contains("depth.dfs2", msg);
            msg = string.Empty;
            Assert.False(new FlexibleMeshPfs(r) { FileName = P("none.mesh") }.GetFileInfo(ref msg));
            Assert.Contains("none.mesh", msg);
            msg = string.Empty;
            // A row with no file name fails with a message that is not empty.
            Assert.False(new FlexibleMeshPfs(r).GetFileInfo(ref msg));
            Assert.NotEqual(string.Empty, msg);

            byte[] shp = File.ReadAllBytes(P("dikes.shp"));
            // The shapefile is cut short by 10 bytes while its dbf is copied whole, so only the
            // geometry file is bad; the row must then report no features.
            File.WriteAllBytes(P("cut.shp"), shp.Take(shp.Length - 10).ToArray());
            File.Copy(P("dikes.dbf"), P("cut.dbf"));
            var cut = new DikesPfs(r) { FileName = P("cut.shp") };
            msg = string.Empty;
            Assert.False(cut.GetFileInfo(ref msg));
            Assert.Contains("cut.shp", msg);
            Assert.Equal(0, cut.FeatureCount);
            // A shapefile with no matching dbf must fail with a message naming the .dbf file.
            File.Copy(P("dikes.shp"), P("nodbf.shp"));
            msg = string.Empty;
            Assert.False(new DikesPfs(r) { FileName = P("nodbf.shp") }.GetFileInfo(ref msg));
            Assert.Contains(".dbf", msg);
        }
    }
}
