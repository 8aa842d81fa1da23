/*
 * Defines the file-backed elements that fill the workbench's lists. Each element holds an ID, a
 * file name, a Show flag and a projection. GetFileInfo checks the chosen file (set, existing,
 * right extension) and then calls the subclass's ReadFileInfo to pull header data such as times,
 * item numbers, cross-section counts or shapefile structure. Failures are caught and kept in
 * FileInfoMessage, which ValidateElement later turns into messages. Property setters go through
 * Set, which flags the root document only on a real change, while ReadXml assigns fields directly
 * so reading a document does not mark it changed. File names are resolved against the document's
 * folder on read and written relative to it through the root.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using LANNOLOR.Generic.MikeZero.DFS;
using LANNOLOR.MapSuite.Core;
using LANNOLOR.Mike1D.CrossSectionModule;
using LANNOLOR.Mike1D.Generic;
using LANNOLOR.Mike1D.ResultDataAccess;
using LANNOLOR.SetupEditorEx.Data;
using ThinkGeo.MapSuite.Core;

namespace LANNOLOR.FloodWorkbenchEditor.Data
{
    /// <summary>
    /// A file-backed list element: ID, FileName, Show and Projection; GetFileInfo reads the file's
    /// header. Setters flag the document modified.
    /// </summary>
    public abstract class FloodObjectBase : LannolorSePfsBase
    {
        /// <summary>
        /// Fields start as empty strings and the setters map null to empty, so the Length checks in
        /// GetFileInfo and ValidateElement never meet null.
        /// </summary>
        private string id = string.Empty, fileName = string.Empty, projection = string.Empty;
        private bool show = true;

        /// <summary>
        /// Root may be null; every use of it below is guarded, so an element without a root never
        /// flags changes and keeps file names exactly as written.
        /// </summary>
        protected FloodObjectBase(RootPfs root)
        {
            Root = root;
            FileInfoMessage = string.Empty;
        }

        [Browsable(false)]
        public RootPfs Root { get; private set; }

        public string ID { get { return id; } set { Set(ref id, value ?? string.Empty); } }
        public string FileName { get { return fileName; } set { Set(ref fileName, value ?? string.Empty); } }
        public bool Show { get { return show; } set { Set(ref show, value); } }
        public string Projection { get { return projection; } set { Set(ref projection, value ?? string.Empty); } }

        /// <summary>What was wrong with the file at the last GetFileInfo; "" when it was read.</summary>
        [Browsable(false)]
        public string FileInfoMessage { get; private set; }

        /// <summary>Extensions this element accepts (lower case, with the dot).</summary>
        protected abstract string[] Extensions { get; }

        /// <summary>
        /// Uses the type's default equality, so assigning the same value (for example the same ID
        /// string) neither writes nor flags. A real change flags the root, which itself ignores the
        /// flag while a document is loading.
        /// </summary>
        protected void Set<T>(ref T field, T value)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            field = value;
            if (Root != null) Root.SetModified();
        }

        /// <summary>Reads the chosen file's information; a bad file is recorded in FileInfoMessage.</summary>
        public void GetFileInfo()
        {
            // The message is discarded; callers of this overload read FileInfoMessage instead.
            string message = string.Empty;
            GetFileInfo(ref message);
        }

        /// <summary>Reads the chosen file's information; on failure fills message and returns false (the element keeps its values).</summary>
        public bool GetFileInfo(ref string message)
        {
            string error = null;
            // The checks run in order and stop at the first failure: empty name, missing file,
            // then wrong extension. The extension is compared in lower case, so "A.DFS2" passes as
            // .dfs2. ReadFileInfo is called only when all three pass.
            if (fileName.Length == 0) error = "No file has been chosen.";
            else if (!File.Exists(fileName)) error = string.Format("The file '{0}' does not exist.", fileName);
            else if (!Extensions.Contains(Path.GetExtension(fileName).ToLowerInvariant()))
                error = string.Format("The file '{0}' is not a {1} file.", fileName, string.Join(" or ", Extensions));
            else
            {
                // Any exception from the reader, of whatever type, becomes the message, prefixed
                // with the file name, so GetFileInfo does not throw for a bad file.
                try
                {
                    ReadFileInfo();
                }
                catch (Exception ex)
                {
                    error = string.Format("Cannot read '{0}': {1}", fileName, ex.Message);
                }
            }
            // FileInfoMessage is always overwritten, so a later successful read clears an earlier
            // error. The caller's message is written only on failure and keeps its value on
            // success.
            FileInfoMessage = error ?? string.Empty;
            if (error == null) return true;
            message = error;
            return false;
        }

        /// <summary>Reads the header of the (existing) file into the element; throws on a bad file.</summary>
        protected abstract void ReadFileInfo();

        /// <summary>Reports a row without a file, a missing file and an unreadable file.</summary>
        internal virtual void ValidateElement(string listTitle, IList<string> messages)
        {
            // Rows are named by list title and ID, for example "Dikes D1", or "(no ID)" when the
            // ID is empty. The checks are exclusive, so a row gives at most one message here. The
            // file is not re-read; FileInfoMessage reflects the last GetFileInfo or is empty after
            // ReadXml.
            string who = listTitle + " " + (id.Length > 0 ? id : "(no ID)");
            if (fileName.Length == 0) messages.Add(who + ": no file has been chosen.");
            else if (!File.Exists(fileName)) messages.Add(string.Format("{0}: the file '{1}' does not exist.", who, fileName));
            else if (FileInfoMessage.Length > 0) messages.Add(who + ": " + FileInfoMessage);
        }

        internal virtual void ReadXml(XElement e)
        {
            // Fields are set directly, bypassing Set, so reading does not flag the document.
            // FileInfoMessage is cleared because the file itself has not been read yet.
            id = XmlUtil.Str(e, "ID");
            // A relative name in the document is made absolute against the document's folder;
            // without a root it is kept as written.
            fileName = Root != null ? Root.ResolvePath(XmlUtil.Str(e, "FileName")) : XmlUtil.Str(e, "FileName");
            show = XmlUtil.Bool(e, "Show", true);
            projection = XmlUtil.Str(e, "Projection");
            FileInfoMessage = string.Empty;
        }

        internal virtual void WriteXml(XElement e)
        {
            XmlUtil.Set(e, "ID", id);
            // This is the inverse of the resolving in ReadXml: a file inside the document's folder
            // is stored relative, so reading resolves it against wherever the document then lies.
            XmlUtil.Set(e, "FileName", Root != null ? Root.RelativePath(fileName) : fileName);
            XmlUtil.Set(e, "Show", show);
            if (projection.Length > 0) XmlUtil.Set(e, "Projection", projection);
        }
    }

    /// <summary>A river result file (.res1d/.res11).</summary>
    public class RiverResultsPfs : FloodObjectBase
    {
        /// <summary>
        /// Both times start at DateTime.MinValue, the "not read" marker, until a file is read or a
        /// document supplies them.
        /// </summary>
        public RiverResultsPfs(RootPfs root) : base(root) { StartTime = EndTime = DateTime.MinValue; }

        /// <summary>DateTime.MinValue = not read.</summary>
        public DateTime StartTime { get; private set; }
        public DateTime EndTime { get; private set; }

        protected override string[] Extensions { get { return new[] { ".res1d", ".res11" }; } }

        /// <summary>
        /// Loads the whole result file through Res1xData and copies its time span and projection; a
        /// null projection string becomes empty.
        /// </summary>
        protected override void ReadFileInfo()
        {
            Res1xData data = new Res1xData();
            data.Load(FileName);
            StartTime = data.StartTime;
            EndTime = data.EndTime;
            Projection = data.ProjectionStringPrj ?? string.Empty;
        }

        internal override void ReadXml(XElement e)
        {
            base.ReadXml(e);
            // The times are restored from the document, so they are known without reopening the
            // result file.
            StartTime = XmlUtil.Time(e, "StartTime");
            EndTime = XmlUtil.Time(e, "EndTime");
        }

        internal override void WriteXml(XElement e)
        {
            base.WriteXml(e);
            XmlUtil.Set(e, "StartTime", StartTime);
            XmlUtil.Set(e, "EndTime", EndTime);
        }
    }

    /// <summary>A cross-section file (.xns11).</summary>
    public class CrossSectionsPfs : FloodObjectBase
    {
        public CrossSectionsPfs(RootPfs root) : base(root) { }

        /// <summary>Number of cross sections in the file (read by GetFileInfo).</summary>
        public int CrossSectionCount { get; private set; }

        protected override string[] Extensions { get { return new[] { ".xns11" }; } }

        protected override void ReadFileInfo()
        {
            // Opens the file through a connection with bridge name "xns11" and counts the sections
            // by enumerating them, because only the total is kept.
            Connection c = new Connection();
            c.BridgeName = "xns11";
            c.FilePath.Path = FileName;
            CrossSectionData data = new CrossSectionDataFactory().Open(c, null);
            int n = 0;
            foreach (ICrossSection cs in data) n++;
            CrossSectionCount = n;
        }

        internal override void ReadXml(XElement e)
        {
            base.ReadXml(e);
            // A missing count reads as 0 and WriteXml omits a zero count, so 0 round-trips as an
            // absent attribute.
            CrossSectionCount = XmlUtil.Int(e, "CrossSectionCount", 0);
        }

        internal override void WriteXml(XElement e)
        {
            base.WriteXml(e);
            if (CrossSectionCount > 0) XmlUtil.Set(e, "CrossSectionCount", CrossSectionCount);
        }
    }

    /// <summary>Additional flooded area: a dfs2 grid whose item 1 is drawn.</summary>
    public class AdditionalFloodedAreaPfs : FloodObjectBase
    {
        public AdditionalFloodedAreaPfs(RootPfs root) : base(root) { }

        protected override string[] Extensions { get { return new[] { ".dfs2" }; } }

        protected override void ReadFileInfo()
        {
            // Only checks that the grid opens and has at least one item, then takes its
            // projection; this element stores no item number or times.
            DfsFile dfs = DfsFile.Open(FileName);
            if (dfs.Items == null || dfs.Items.Count == 0) throw new InvalidDataException("the file has no items.");
            Projection = dfs.Projection ?? string.Empty;
        }
    }

    /// <summary>A terrain mesh (.mesh).</summary>
    public class FlexibleMeshPfs : FloodObjectBase
    {
        public FlexibleMeshPfs(RootPfs root) : base(root) { }

        protected override string[] Extensions { get { return new[] { ".mesh" }; } }

        protected override void ReadFileInfo()
        {
            // A mesh needs no items; only its projection is taken from the file.
            DfsFile dfs = DfsFile.Open(FileName);
            Projection = dfs.Projection ?? string.Empty;
        }
    }

    /// <summary>
    /// A dfs file with items: Item is the chosen (1-based) item number, ItemList the file's item
    /// numbers and ItemTypeList their types.
    /// </summary>
    public abstract class DfsItemObjectPfs : FloodObjectBase
    {
        private int item;
        private string type = string.Empty;
        /// <summary>
        /// ItemList starts as {0}, and ReadXml re-adds 0 when the document lists no items, so a
        /// bound combo always has a choice equal to Item.
        /// </summary>
        private readonly List<int> itemList = new List<int> { 0 };
        private readonly Dictionary<int, string> itemTypes = new Dictionary<int, string>();

        protected DfsItemObjectPfs(RootPfs root) : base(root) { StartTime = EndTime = DateTime.MinValue; }

        public DateTime StartTime { get; private set; }
        public DateTime EndTime { get; private set; }

        /// <summary>Chosen item number (1-based); 0 = none.</summary>
        public int Item { get { return item; } set { Set(ref item, value); } }

        /// <summary>Item numbers of the file ({0} before a file is read, so the grid's combo accepts Item 0).</summary>
        public List<int> ItemList { get { return itemList; } }

        /// <summary>Item number → item type.</summary>
        public IDictionary<int, string> ItemTypeList { get { return itemTypes; } }

        public string Type { get { return type; } set { Set(ref type, value ?? string.Empty); } }

        protected override void ReadFileInfo()
        {
            DfsFile dfs = DfsFile.Open(FileName);
            // The item check runs before the lists are cleared, so a file without items leaves the
            // previous lists untouched. The lists are then refilled in file order, keyed by item
            // number.
            if (dfs.Items == null || dfs.Items.Count == 0) throw new InvalidDataException("the file has no items.");
            itemList.Clear();
            itemTypes.Clear();
            foreach (DfsItem it in dfs.Items)
            {
                itemList.Add(it.Number);
                itemTypes[it.Number] = it.Type ?? string.Empty;
            }
            StartTime = dfs.StartTime;
            EndTime = dfs.EndTime;
            Projection = dfs.Projection ?? string.Empty;
            // If the chosen item is not in the new file, the first item is taken: Item 0 on a
            // fresh row whose file has items 1 to 3 becomes 1. The setter flags the document when
            // Item changes. Type is then looked up for the final item.
            if (!itemList.Contains(item)) Item = itemList[0];
            Type = itemTypes[item];
        }

        internal override void ValidateElement(string listTitle, IList<string> messages)
        {
            // Comparing the message count before and after shows whether the base check reported
            // this row. The item message is added only for a row whose file passed, so each row
            // still yields at most one message. Item 0, a negative item, or one not in ItemList
            // counts as no item.
            int before = messages.Count;
            base.ValidateElement(listTitle, messages);
            if (messages.Count == before && (item <= 0 || !itemList.Contains(item)))
                messages.Add(string.Format("{0} {1}: no item has been chosen.", listTitle, ID.Length > 0 ? ID : "(no ID)"));
        }

        internal override void ReadXml(XElement e)
        {
            base.ReadXml(e);
            StartTime = XmlUtil.Time(e, "StartTime");
            EndTime = XmlUtil.Time(e, "EndTime");
            // Item and Type are set on the fields so that reading does not flag the document.
            item = XmlUtil.Int(e, "Item", 0);
            type = XmlUtil.Str(e, "Type");
            itemList.Clear();
            itemTypes.Clear();
            foreach (XElement d in e.Elements("DfsItem"))
            {
                int n = XmlUtil.Int(d, "Number", 0);
                // A non-positive Number throws InvalidDataException. During Load this first
                // happens on the scratch model, so the error stops the load before the live model
                // is read.
                if (n <= 0) throw new InvalidDataException(string.Format("Element <DfsItem> of {0}: Number must be a positive integer.", ID));
                // A repeated number keeps its first position in the list, while the type of its
                // last occurrence wins.
                if (!itemList.Contains(n)) itemList.Add(n);
                itemTypes[n] = XmlUtil.Str(d, "Type");
            }
            // The {0} placeholder is restored when no items are stored. A saved Item missing from
            // the stored list is appended, for example Item 4 with DfsItem 1 and 2 gives {1, 2,
            // 4}, so the grid can still show the choice.
            if (itemList.Count == 0) itemList.Add(0);
            if (!itemList.Contains(item)) itemList.Add(item);
        }

        internal override void WriteXml(XElement e)
        {
            base.WriteXml(e);
            XmlUtil.Set(e, "StartTime", StartTime);
            XmlUtil.Set(e, "EndTime", EndTime);
            XmlUtil.Set(e, "Item", item);
            if (type.Length > 0) XmlUtil.Set(e, "Type", type);
            // Only positive numbers are written, so the 0 placeholder is dropped. A number without
            // a stored type, such as an Item appended by ReadXml, is written with an empty Type.
            foreach (int n in itemList)
            {
                if (n <= 0) continue;
                string t;
                itemTypes.TryGetValue(n, out t);
                e.Add(new XElement("DfsItem", new XAttribute("Number", n), new XAttribute("Type", t ?? string.Empty)));
            }
        }
    }

    /// <summary>A flood-plain result grid (.dfs2).</summary>
    public class CartesianFloodPlainResultsPfs : DfsItemObjectPfs
    {
        public CartesianFloodPlainResultsPfs(RootPfs root) : base(root) { }
        protected override string[] Extensions { get { return new[] { ".dfs2" }; } }
    }

    /// <summary>A terrain grid (.dfs2).</summary>
    public class CartesianGridPfs : DfsItemObjectPfs
    {
        public CartesianGridPfs(RootPfs root) : base(root) { }
        protected override string[] Extensions { get { return new[] { ".dfs2" }; } }
    }

    /// <summary>A flexible-mesh result file (.dfsu).</summary>
    public class FlexibleMeshResultsPfs : DfsItemObjectPfs
    {
        public FlexibleMeshResultsPfs(RootPfs root) : base(root) { }
        protected override string[] Extensions { get { return new[] { ".dfsu" }; } }
    }

    /// <summary>
    /// A shapefile element (dikes, buildings): checks the .shp, takes its projection from the .prj
    /// beside it and applies symbology, Show and projection to its map layer.
    /// </summary>
    public abstract class ShapeFileObjectPfs : FloodObjectBase
    {
        /// <summary>
        /// Holds only the short name; the full projection text stays in Projection.
        /// </summary>
        private string userProjection = string.Empty;

        protected ShapeFileObjectPfs(RootPfs root) : base(root) { }

        /// <summary>The layer-group symbology (the list's, shared by every element).</summary>
        [Browsable(false)]
        public SymbologyStylePropertyPfs MapSymbology { get; set; }

        /// <summary>Esri shape type of the file (1 point, 3 polyline, 5 polygon, ...; 0 = not read).</summary>
        public int ShapeType { get; private set; }
        public int FeatureCount { get; private set; }

        /// <summary>Short name of the projection (the name in the WKT); set from a WKT or a name.</summary>
        public string UserProjectionShortName
        {
            get { return userProjection; }
            // Setting either a WKT string or a plain name stores the same kind of value; see
            // ShortName.
            set { userProjection = ShortName(value); }
        }

        protected abstract SymbologyStylePropertyPfs ListSymbology { get; }

        protected override string[] Extensions { get { return new[] { ".shp" }; } }

        /// <summary>Re-reads the shapefile (shape type, feature count, projection); a bad file is recorded in FileInfoMessage.</summary>
        public void ImportShapeFileData()
        {
            GetFileInfo();
        }

        protected override void ReadFileInfo()
        {
            // The .shp is checked first, then the .dbf beside it is required; the .prj is optional
            // and gives an empty projection when missing. Shape type, count and projection are
            // assigned only after every check has passed, so a failing file leaves them as they
            // were.
            int shapeType, count;
            ReadShapeFile(FileName, out shapeType, out count);
            if (!File.Exists(Path.ChangeExtension(FileName, ".dbf")))
                throw new InvalidDataException("the attribute file (.dbf) beside it is missing.");
            string prj = Path.ChangeExtension(FileName, ".prj");
            ShapeType = shapeType;
            FeatureCount = count;
            Projection = File.Exists(prj) ? File.ReadAllText(prj).Trim() : string.Empty;
            // The short name is derived from the .prj text, so a WKT beginning PROJCS["X" gives X.
            UserProjectionShortName = Projection;
        }

        /// <summary>Checks the main file's header and record structure.</summary>
        private static void ReadShapeFile(string path, out int shapeType, out int count)
        {
            // Follows the shapefile header layout: the file code at byte 0 and the file length at
            // byte 24 are big-endian, while the version at byte 28 and the shape type at byte 32
            // are little-endian, which BinaryReader reads natively.
            using (FileStream fs = File.OpenRead(path))
            using (BinaryReader r = new BinaryReader(fs))
            {
                // The fixed header is 100 bytes long; a shorter file cannot be checked any
                // further.
                if (fs.Length < 100) throw new InvalidDataException("the file is too short for a shapefile header.");
                if (BigEndian(r.ReadInt32()) != 9994) throw new InvalidDataException("the file code is not 9994 (not a shapefile).");
                fs.Position = 24;
                // The length is counted in 16-bit words, so it is doubled to get bytes, and
                // multiplying by 2L keeps the product from overflowing. For example, a declared 50
                // gives 100 bytes: a header with no records.
                long declared = BigEndian(r.ReadInt32()) * 2L;
                int version = r.ReadInt32();
                shapeType = r.ReadInt32();
                if (version != 1000) throw new InvalidDataException("the shapefile version is not 1000.");
                // A declared length beyond the real file means data is missing; bytes after the
                // declared end are not examined.
                if (declared > fs.Length) throw new InvalidDataException("the file is shorter than its header says (truncated).");
                long pos = 100;
                count = 0;
                // Walks the records from byte 100. Each record has an 8-byte header whose second
                // big-endian int is the content length in words; a content length of 10 words is
                // 20 bytes, so the next record starts 28 bytes later. A content shorter than 4
                // bytes or one running past the declared end is reported as damaged, with records
                // numbered from 1. A tail shorter than 8 bytes ends the loop unchecked.
                while (pos + 8 <= declared)
                {
                    fs.Position = pos + 4;
                    long len = BigEndian(r.ReadInt32()) * 2L;
                    if (len < 4 || pos + 8 + len > declared) throw new InvalidDataException(string.Format("record {0} is damaged.", count + 1));
                    pos += 8 + len;
                    count++;
                }
            }
        }

        private static int BigEndian(int v)
        {
            // Reverses the byte order of a 32-bit value. The shifts are done on uint so they are
            // logical; for example, 0x01000000 becomes 1.
            uint u = (uint)v;
            return (int)((u >> 24) | ((u >> 8) & 0xFF00) | ((u << 8) & 0xFF0000) | (u << 24));
        }

        private static string ShortName(string projection)
        {
            if (string.IsNullOrWhiteSpace(projection)) return string.Empty;
            // Captures the first quoted name after a leading upper-case keyword and bracket, so
            // PROJCS["A_B",...] gives A_B. Text not in that form, such as a bare name, is returned
            // trimmed, and blank text gives "".
            Match m = Regex.Match(projection, "^\\s*[A-Z_]+\\s*\\[\\s*\"([^\"]*)\"");
            return m.Success ? m.Groups[1].Value : projection.Trim();
        }

        /// <summary>
        /// Applies the symbology style, Show and the projection to the layer. A null projection is
        /// replaced by the identity projection of the map, so FeatureSource.Projection is never null.
        /// </summary>
        public void SyncLayerSetting(ShapeFileFeatureLayer layer, PrjProjection projection)
        {
            if (layer == null) return;
            // The element's own MapSymbology wins; otherwise the list's symbology is fetched
            // through the root, so every element of a list can share one style.
            SymbologyStylePropertyPfs symbology = MapSymbology ?? ListSymbology;
            // Without a projection object, the layer gets one that converts from the file's .prj
            // text, or from the map projection when there is none, to the map projection. With no
            // .prj both strings are equal, so coordinates pass through unchanged.
            if (projection == null)
            {
                string map = Root != null ? Root.CoordinateSystem.MapProjection : CoordinateSystemPfs.NonUtm;
                projection = new PrjProjection();
                projection.InternalProjectionParametersString = string.IsNullOrEmpty(Projection) ? map : Projection;
                projection.ExternalProjectionParametersString = map;
            }
            layer.FeatureSource.Projection = projection;
            // Only zoom level 1 is styled, and it is applied through level 20, so one style covers
            // every zoom. CustomStyles is cleared first so that repeated calls do not stack
            // styles.
            ZoomLevel level = layer.ZoomLevelSet.ZoomLevel01;
            level.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;
            level.CustomStyles.Clear();
            if (symbology != null)
            {
                symbology.UpdateCurrentSymbol();
                PolygonSymbologyStylePfs polygon = symbology as PolygonSymbologyStylePfs;
                // Lines are drawn with the outline pen, areas are filled and outlined by the area style.
                level.DefaultLineStyle = polygon != null ? polygon.CreateOutlineLineStyle() : symbology.GeneralMapObjectStyle as LineStyle;
                if (polygon != null) level.CustomStyles.Add(symbology.GeneralMapObjectStyle);
            }
            // The layer shows only when the element's Show and the symbology's ShowSymbol are both
            // on; without a symbology, Show alone decides.
            layer.IsVisible = Show && (symbology == null || symbology.ShowSymbol);
        }
    }

    /// <summary>
    /// Dikes and buildings differ only in which list's symbology they fall back to when no
    /// MapSymbology is set.
    /// </summary>
    public class DikesPfs : ShapeFileObjectPfs
    {
        public DikesPfs(RootPfs root) : base(root) { }
        protected override SymbologyStylePropertyPfs ListSymbology { get { return Root != null ? Root.Dikes.MapSymbology : null; } }
    }

    public class BuildingsPfs : ShapeFileObjectPfs
    {
        public BuildingsPfs(RootPfs root) : base(root) { }
        protected override SymbologyStylePropertyPfs ListSymbology { get { return Root != null ? Root.Buildings.MapSymbology : null; } }
    }
}
