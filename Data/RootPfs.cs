/*
 * Holds the root of the flood workbench model and its fixed children: the coordinate system,
 * working area, background map and the file lists. The children are attached in an order that also
 * fixes the tree order and the order of parts in the saved XML. Load parses and checks the
 * document, then reads it first into a throw-away root so a bad file fails before anything
 * changes. It then reads into the live children with change flagging suspended. Save writes one
 * element per child plus any unknown elements kept from the last load. The modified flag is raised
 * through SetModified and cleared by a successful load or save, and NoticeFileChanged fires on
 * each change of state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;
using LANNOLOR.SetupEditorEx.Data;
using ThinkGeo.MapSuite.Core;

namespace LANNOLOR.FloodWorkbenchEditor.Data
{
    /// <summary>
    /// Top node of the flood workbench setup: creates every child, reads and writes the XML document,
    /// keeps the modified state and derives the map units from the projection.
    /// </summary>
    public class RootPfs : LannolorSePfsBase
    {
        /// <summary>Visibility slots used by map layers.</summary>
        public static class IDType
        {
            /// <summary>
            /// Slot 3 is the map-object visibility that the lists and the working area tie to their
            /// symbology's ShowSymbol.
            /// </summary>
            public const int RESRIVER = 3;
        }

        public const string DocumentElementName = "FloodWorkbench";
        /// <summary>
        /// Load refuses documents with a higher Version, and a missing Version counts as this one.
        /// </summary>
        public const int DocumentVersion = 1;

        /// <summary>
        /// Top-level elements that no child claimed at the last load, kept as copies so Save can
        /// write them back.
        /// </summary>
        private readonly List<XElement> unknownElements = new List<XElement>();
        /// <summary>
        /// A counter rather than a flag, so nested loads keep flagging suppressed until the
        /// outermost one ends.
        /// </summary>
        private int loading;

        public RootPfs()
        {
            Titles(this, "Flood Workbench", "Flood Workbench"); HelpTopicId = 1000;
            // The root is shown in slots 0 to 2: the data, symbology and tools trees.
            for (int i = 0; i < 3; i++) SetVisible(i, true);
            FileName = string.Empty;
            ResultFolder = string.Empty;
            DocumentFolder = string.Empty;
            // The order of these calls is the order of Children, which Parts follows when reading
            // and writing the document.
            CoordinateSystem = Attach(new CoordinateSystemPfs(this));
            WorkingArea = Attach(new WorkingAreaPfs(this));
            BackgroundMap = Attach(new BackgroundMapPfs(this));
            RiverResultsList = Attach(new RiverResultsListPfs(this));
            CartesianGridList = Attach(new CartesianGridListPfs(this));
            FlexibleMeshList = Attach(new FlexibleMeshListPfs(this));
            CartesianGridTopoList = Attach(new CartesianGridTopoListPfs(this));
            FlexibleMeshTopoList = Attach(new FlexibleMeshTopoListPfs(this));
            AdditionalFloodedAreaList = Attach(new AdditionalFloodedAreaListPfs(this));
            CrossSectionList = Attach(new CrossSectionListPfs(this));
            Dikes = Attach(new DikeListPfs(this));
            Buildings = Attach(new BuildingListPfs(this));
        }

        private T Attach<T>(T child) where T : LannolorSePfsBase
        {
            AddChild(child);
            return child;
        }

        public CoordinateSystemPfs CoordinateSystem { get; private set; }
        public WorkingAreaPfs WorkingArea { get; private set; }
        public BackgroundMapPfs BackgroundMap { get; private set; }
        public RiverResultsListPfs RiverResultsList { get; private set; }
        public CartesianGridListPfs CartesianGridList { get; private set; }
        public FlexibleMeshListPfs FlexibleMeshList { get; private set; }
        public CartesianGridTopoListPfs CartesianGridTopoList { get; private set; }
        public FlexibleMeshTopoListPfs FlexibleMeshTopoList { get; private set; }
        public AdditionalFloodedAreaListPfs AdditionalFloodedAreaList { get; private set; }
        public CrossSectionListPfs CrossSectionList { get; private set; }
        public DikeListPfs Dikes { get; private set; }
        public BuildingListPfs Buildings { get; private set; }

        /// <summary>Full path of the last loaded or saved document; "" for a new one.</summary>
        public string FileName { get; private set; }

        /// <summary>Folder for the engine's results, set by PopulateResultFolder and saved with the document.</summary>
        public string ResultFolder { get; private set; }

        /// <summary>Folder of the document being read or written; relative file names are resolved against it.</summary>
        internal string DocumentFolder { get; private set; }

        public bool IsModified { get; private set; }

        /// <summary>Raised when IsModified changes.</summary>
        public event EventHandler NoticeFileChanged;

        internal bool IsLoading { get { return loading > 0; } }

        /// <summary>Flags the document modified (ignored while loading).</summary>
        public void SetModified()
        {
            // Only the change from unmodified to modified raises NoticeFileChanged, so a run of
            // edits fires it once; while loading, nothing is flagged.
            if (loading > 0 || IsModified) return;
            IsModified = true;
            OnNoticeFileChanged();
        }

        private void ClearModified()
        {
            // Fires only when the flag actually drops, mirroring SetModified.
            if (!IsModified) return;
            IsModified = false;
            OnNoticeFileChanged();
        }

        protected virtual void OnNoticeFileChanged()
        {
            // The handler is copied to a local so an unsubscribe between the check and the call
            // cannot lead to a call on null.
            EventHandler h = NoticeFileChanged;
            if (h != null) h(this, EventArgs.Empty);
        }

        /// <summary>DecimalDegree for a geographic (GEOGCS) projection, Meter otherwise.</summary>
        public GeographyUnit MapUnit
        {
            // Follows IsGeographic, so any GEOGCS WKT gives degrees and everything else, including
            // NON-UTM, gives meters.
            get { return CoordinateSystem.IsGeographic ? GeographyUnit.DecimalDegree : GeographyUnit.Meter; }
        }

        /// <summary>Unit of distances (pick tolerance, queries).</summary>
        public DistanceUnit DistanceUnit { get { return DistanceUnit.Meter; } }

        /// <summary>
        /// Stores the result folder: the project's result root (or, when it is empty, the setup's folder)
        /// plus the setup's name.
        /// </summary>
        public void PopulateResultFolder(string resultFolder, string filePath)
        {
            // With resultFolder "R" and file "C:\p\a.xml" the result is R\a. An empty resultFolder
            // with the same file gives C:\p\a. An empty file name uses the name FloodWorkbench,
            // and if resultFolder is empty too the folder is just "FloodWorkbench", a relative
            // path.
            string name = string.IsNullOrEmpty(filePath) ? "FloodWorkbench" : Path.GetFileNameWithoutExtension(filePath);
            string baseFolder = resultFolder;
            if (string.IsNullOrEmpty(baseFolder))
                baseFolder = string.IsNullOrEmpty(filePath) ? string.Empty : Path.GetDirectoryName(Path.GetFullPath(filePath));
            string folder = Path.Combine(baseFolder ?? string.Empty, name);
            // The document is flagged only when the folder actually changes.
            if (folder != ResultFolder)
            {
                ResultFolder = folder;
                SetModified();
            }
        }

        /// <summary>
        /// Reads the document into the existing children. Every value is checked first on a scratch
        /// model, so a bad file raises an exception (with the file name and what is wrong) and leaves
        /// this model unchanged.
        /// </summary>
        public void Load(string filePath)
        {
            if (string.IsNullOrEmpty(filePath)) throw new ArgumentException("No document file name given.");
            string full = Path.GetFullPath(filePath);
            if (!File.Exists(full)) throw new FileNotFoundException(string.Format("The document '{0}' does not exist.", full), full);
            XDocument doc;
            try
            {
                // Parse errors are rethrown as InvalidDataException with the full path; other
                // exceptions from loading pass through unchanged.
                doc = XDocument.Load(full);
            }
            catch (XmlException ex)
            {
                throw new InvalidDataException(string.Format("'{0}' is not a valid Flood Workbench document: {1}", full, ex.Message), ex);
            }
            XElement root = doc.Root;
            if (root == null || root.Name.LocalName != DocumentElementName)
                throw new InvalidDataException(string.Format("'{0}' is not a Flood Workbench document: its root element is <{1}>, expected <{2}>.",
                    full, root == null ? "" : root.Name.LocalName, DocumentElementName));
            // A missing Version attribute is taken as the current version. Only newer versions are
            // refused; older ones are read.
            int version = XmlUtil.Int(root, "Version", DocumentVersion);
            if (version > DocumentVersion)
                throw new InvalidDataException(string.Format("'{0}' has document version {1}; this editor reads version {2}.", full, version, DocumentVersion));
            string folder = Path.GetDirectoryName(full);
            try
            {
                // The scratch root has its own children, its own folder for resolving paths and
                // its own loading counter raised, so this check reads every part as the live read
                // will without touching this model. Only InvalidDataException is wrapped with the
                // file name; other exceptions propagate as thrown.
                RootPfs scratch = new RootPfs();
                scratch.DocumentFolder = folder;
                scratch.loading++;
                scratch.ReadDocument(root);
            }
            catch (InvalidDataException ex)
            {
                throw new InvalidDataException(string.Format("Cannot load '{0}': {1}", full, ex.Message), ex);
            }
            // The live read runs with loading raised so no child setter flags the document, and
            // the finally restores the counter even if reading throws.
            loading++;
            try
            {
                DocumentFolder = folder;
                ReadDocument(root);
            }
            finally
            {
                loading--;
            }
            // FileName is set and the flag cleared only after both reads have succeeded.
            FileName = full;
            ClearModified();
        }

        /// <summary>Writes the document (one element per child node) and returns true.</summary>
        public bool Save(string filePath)
        {
            if (string.IsNullOrEmpty(filePath)) throw new ArgumentException("No document file name given.");
            string full = Path.GetFullPath(filePath);
            // DocumentFolder is set before writing so RelativePath makes file names relative to
            // the new location: saving to C:\d\x.xml writes C:\d\g\t.dfs2 as g/t.dfs2.
            DocumentFolder = Path.GetDirectoryName(full);
            XElement root = new XElement(DocumentElementName, new XAttribute("Version", DocumentVersion));
            // ResultFolder is an attribute of the root element and is left out when empty.
            if (!string.IsNullOrEmpty(ResultFolder)) root.SetAttributeValue("ResultFolder", ResultFolder);
            foreach (KeyValuePair<string, Action<XElement>> part in Parts(false))
            {
                XElement e = new XElement(part.Key);
                part.Value(e);
                root.Add(e);
            }
            // Unknown elements are appended as copies after the known parts, but only when no
            // written element has the same name, so a known part always wins over a kept copy.
            foreach (XElement e in unknownElements)
                if (root.Element(e.Name) == null) root.Add(new XElement(e));
            try
            {
                Directory.CreateDirectory(DocumentFolder);
                XmlWriterSettings settings = new XmlWriterSettings { Indent = true };
                using (XmlWriter w = XmlWriter.Create(full, settings))
                    new XDocument(root).Save(w);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                // Only file-system and access errors are wrapped into an IOException naming the
                // file; FileName and the modified flag are not updated when it is thrown.
                throw new IOException(string.Format("Cannot save '{0}': {1}", full, ex.Message), ex);
            }
            FileName = full;
            ClearModified();
            return true;
        }

        private void ReadDocument(XElement root)
        {
            // ResultFolder is overwritten from the root attribute on every read.
            ResultFolder = XmlUtil.Str(root, "ResultFolder");
            HashSet<XElement> claimed = new HashSet<XElement>();
            foreach (KeyValuePair<string, Action<XElement>> part in Parts(true))
            {
                // Element returns the first element of that name. A part missing from the document
                // is read from an empty element, so its reader still runs and replaces the old
                // values. Later elements with a claimed name stay unclaimed and land in
                // unknownElements, but Save skips them because an element of that name is already
                // written.
                XElement e = root.Element(part.Key);
                if (e != null) claimed.Add(e);
                part.Value(e ?? new XElement(part.Key));
            }
            unknownElements.Clear();
            // Unclaimed elements are deep-copied, so the kept list is not tied to the parsed
            // document.
            unknownElements.AddRange(root.Elements().Where(e => !claimed.Contains(e)).Select(e => new XElement(e)));
        }

        /// <summary>Element name and reader (or writer) of every child that has a part of the document, in tree order.</summary>
        private IEnumerable<KeyValuePair<string, Action<XElement>>> Parts(bool read)
        {
            // Document nodes take precedence. Tools contribute only when their XmlElementName is
            // not empty, and other children have no part. The sequence is lazy, so it reflects
            // Children at the time it is enumerated.
            foreach (LannolorSePfsBase child in Children)
            {
                IDocumentNode node = child as IDocumentNode;
                ToolsPfsBase tool = child as ToolsPfsBase;
                if (node != null)
                    yield return new KeyValuePair<string, Action<XElement>>(node.ElementName, read ? (Action<XElement>)node.ReadXml : node.WriteXml);
                else if (tool != null && !string.IsNullOrEmpty(tool.XmlElementName))
                    yield return new KeyValuePair<string, Action<XElement>>(tool.XmlElementName, read ? (Action<XElement>)tool.ReadXml : tool.WriteXml);
            }
        }

        /// <summary>Resolves a file name read from the document (relative names are relative to the document's folder).</summary>
        internal string ResolvePath(string path)
        {
            if (string.IsNullOrEmpty(path)) return string.Empty;
            // On systems with '/' as the separator, backslashes written on Windows are converted
            // first.
            if (Path.DirectorySeparatorChar == '/') path = path.Replace('\\', '/');
            // Rooted names, and any name read without a document folder, are returned as they are.
            // Otherwise the name is combined with the folder and normalized: folder C:\docs with
            // data\a.dfs2 gives C:\docs\data\a.dfs2.
            if (Path.IsPathRooted(path) || string.IsNullOrEmpty(DocumentFolder)) return path;
            return Path.GetFullPath(Path.Combine(DocumentFolder, path));
        }

        /// <summary>File name as written to the document: relative (with '/') when inside the document's folder.</summary>
        internal string RelativePath(string path)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(DocumentFolder) || !Path.IsPathRooted(path)) return path ?? string.Empty;
            // A trailing separator is added so a sibling such as C:\docs2 does not count as inside
            // C:\docs.
            string folder = DocumentFolder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            // The comparison ignores case where the separator is a backslash and is exact
            // otherwise.
            StringComparison cmp = Path.DirectorySeparatorChar == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            if (!full.StartsWith(folder, cmp)) return path;
            // Backslashes become '/', a form ResolvePath turns back into a full path on either
            // kind of system.
            return full.Substring(folder.Length).Replace('\\', '/');
        }

        /// <summary>Sets the data-tree title (index 0), the symbology-tree title (1) and the property title.</summary>
        internal static void Titles(LannolorSePfsBase node, string title, string symbologyTitle)
        {
            // A null symbologyTitle falls back to the data-tree title.
            node.SetTitle(0, title);
            node.SetTitle(1, symbologyTitle ?? title);
            node.SetTitle((int)LANNOLOR.SetupEditorEx.Gui.PfsTitleIndex.PropertyTitle, title);
        }
    }

    /// <summary>Map projection (WKT or "NON-UTM") and the map's view state (extent and scale).</summary>
    public class CoordinateSystemPfs : LannolorSePfsBase, IDocumentNode
    {
        /// <summary>
        /// NON-UTM marks local, unprojected coordinates and is the default projection.
        /// </summary>
        public const string NonUtm = "NON-UTM";
        /// <summary>
        /// ValidateMapScale accepts only scales strictly between these bounds.
        /// </summary>
        public const double MinimumScale = 200, MaximumScale = 8e13;

        private string mapProjection = NonUtm;
        /// <summary>
        /// Starts as the default extent, the square from (0,0) to (1000,1000).
        /// </summary>
        private RectangleShape extent = DefaultExtent();

        public CoordinateSystemPfs(RootPfs root)
        {
            Root = root;
            RootPfs.Titles(this, "Coordinate System", null); HelpTopicId = 1001;
            SetVisible(0, true);
        }

        public RootPfs Root { get; private set; }

        private static RectangleShape DefaultExtent() { return new RectangleShape(0, 1000, 1000, 0); }

        /// <summary>Projection WKT, or "NON-UTM" for local coordinates; never empty.</summary>
        public string MapProjection
        {
            get { return mapProjection; }
            set
            {
                // Blank input becomes NON-UTM and other input is trimmed, so the value is never
                // empty; only a real change flags the document.
                string v = string.IsNullOrWhiteSpace(value) ? NonUtm : value.Trim();
                if (v == mapProjection) return;
                mapProjection = v;
                if (Root != null) Root.SetModified();
            }
        }

        /// <summary>True for a geographic (longitude/latitude) projection.</summary>
        public bool IsGeographic
        {
            // A case-insensitive prefix test on the WKT keyword; NON-UTM and PROJCS strings are
            // not geographic.
            get { return mapProjection.StartsWith("GEOGCS", StringComparison.OrdinalIgnoreCase); }
        }

        /// <summary>Current map extent (view state; changing it does not flag the document).</summary>
        public RectangleShape Extent
        {
            get { return extent; }
            // A null rectangle, or one whose width or height is NaN, infinite or not above 1e-5,
            // is replaced by the default square.
            set { extent = IsUsable(value) ? value : DefaultExtent(); }
        }

        /// <summary>Current map scale (view state); 0 = unset.</summary>
        public double MapScale { get; set; }

        /// <summary>False for an unset, non-positive, non-finite or out-of-range scale.</summary>
        public bool ValidateMapScale()
        {
            double s = MapScale;
            // The bounds are exclusive: 200 itself fails and 201 passes, and the unset value 0
            // always fails.
            return !double.IsNaN(s) && !double.IsInfinity(s) && s > MinimumScale && s < MaximumScale;
        }

        private static bool IsUsable(RectangleShape r)
        {
            if (r == null) return false;
            double w = r.Width, h = r.Height;
            return !double.IsNaN(w) && !double.IsNaN(h) && !double.IsInfinity(w) && !double.IsInfinity(h) && w > 1e-5 && h > 1e-5;
        }

        protected override void ValidateCore(int nidd, IList<string> messages)
        {
            if (nidd != 0) return;
            string p = mapProjection;
            // NON-UTM must match exactly, while the PROJCS and GEOGCS prefixes are matched
            // regardless of case.
            if (p != NonUtm && !p.StartsWith("PROJCS", StringComparison.OrdinalIgnoreCase) && !IsGeographic)
                messages.Add("Coordinate System: the map projection is neither NON-UTM nor a WKT projection.");
        }

        string IDocumentNode.ElementName { get { return "CoordinateSystem"; } }

        void IDocumentNode.ReadXml(XElement e)
        {
            string p = XmlUtil.Str(e, "MapProjection", NonUtm);
            // Set on the field, so reading does not flag the document, with the same
            // blank-to-NON-UTM rule as the setter.
            mapProjection = string.IsNullOrWhiteSpace(p) ? NonUtm : p.Trim();
            double x0 = XmlUtil.Dbl(e, "X0", 0), y0 = XmlUtil.Dbl(e, "Y0", 0), x1 = XmlUtil.Dbl(e, "X1", 1000), y1 = XmlUtil.Dbl(e, "Y1", 1000);
            // The corners are sorted, so X0/X1 or Y0/Y1 stored in either order give the same
            // rectangle. Missing values give 0 to 1000 in both directions, and an unusable result
            // falls back through the Extent setter.
            Extent = new RectangleShape(Math.Min(x0, x1), Math.Max(y0, y1), Math.Max(x0, x1), Math.Min(y0, y1));
            MapScale = XmlUtil.Dbl(e, "MapScale", 0);
        }

        void IDocumentNode.WriteXml(XElement e)
        {
            XmlUtil.Set(e, "MapProjection", mapProjection);
            XmlUtil.Set(e, "X0", extent.LowerLeftPoint.X);
            XmlUtil.Set(e, "Y0", extent.LowerLeftPoint.Y);
            XmlUtil.Set(e, "X1", extent.UpperRightPoint.X);
            XmlUtil.Set(e, "Y1", extent.UpperRightPoint.Y);
            // An unset or invalid scale is not written, so it reads back as 0.
            if (ValidateMapScale()) XmlUtil.Set(e, "MapScale", MapScale);
        }
    }

    /// <summary>The visible map rectangle (written by the map) with its outline symbology.</summary>
    public class WorkingAreaPfs : LannolorSePfsBase, IMapObjectSymbology, IDocumentNode
    {
        /// <summary>
        /// Drawn with a polygon symbology; its ShowSymbol also serves as the node's slot 3
        /// visibility.
        /// </summary>
        private readonly PolygonSymbologyStylePfs symbology;

        public WorkingAreaPfs(RootPfs root)
        {
            Root = root;
            symbology = new PolygonSymbologyStylePfs(root, System.Drawing.Color.Transparent, System.Drawing.Color.Red);
            RootPfs.Titles(this, "Working Area", "Working Area"); HelpTopicId = 1002;
            // Only the symbology tree shows this node.
            SetVisible(1, true);
        }

        public RootPfs Root { get; private set; }
        public SymbologyStylePropertyPfs MapSymbology { get { return symbology; } }

        /// <summary>
        /// Plain auto-properties, so the map can write them without flagging the document; they are
        /// still saved and read with it.
        /// </summary>
        public double X0 { get; set; }
        public double Y0 { get; set; }
        public double X1 { get; set; }
        public double Y1 { get; set; }

        /// <summary>The map-object slot (3) is the symbology's ShowSymbol.</summary>
        public override bool GetVisible(int index)
        {
            return index == 3 && symbology != null ? symbology.ShowSymbol : base.GetVisible(index);
        }

        public override void SetVisible(int index, bool visible)
        {
            if (index == 3 && symbology != null) symbology.ShowSymbol = visible;
            base.SetVisible(index, visible);
        }

        public override string GetDlgRuntimeClassName(int nidd)
        {
            return nidd == 1 ? "GeneralSymbolTabularControl" : base.GetDlgRuntimeClassName(nidd);
        }

        public override string GetPropertyViewRuntimeClassName(int nidd)
        {
            return nidd == 1 ? "GeneralSymbolPropertyControl" : base.GetPropertyViewRuntimeClassName(nidd);
        }

        string IDocumentNode.ElementName { get { return "WorkingArea"; } }

        void IDocumentNode.ReadXml(XElement e)
        {
            X0 = XmlUtil.Dbl(e, "X0", 0);
            Y0 = XmlUtil.Dbl(e, "Y0", 0);
            X1 = XmlUtil.Dbl(e, "X1", 0);
            Y1 = XmlUtil.Dbl(e, "Y1", 0);
            // A missing Symbology child is replaced by an empty one so the symbology's reader
            // always runs.
            symbology.ReadXml(e.Element("Symbology") ?? new XElement("Symbology"));
        }

        void IDocumentNode.WriteXml(XElement e)
        {
            XmlUtil.Set(e, "X0", X0);
            XmlUtil.Set(e, "Y0", Y0);
            XmlUtil.Set(e, "X1", X1);
            XmlUtil.Set(e, "Y1", Y1);
            XElement s = new XElement("Symbology");
            symbology.WriteXml(s);
            e.Add(s);
        }
    }

    /// <summary>Background layer settings (none, Google tiles or the country shapefile); bindable.</summary>
    public class BackgroundMapPfs : LannolorSePfsBase, INotifyPropertyChanged, IDocumentNode
    {
        private EnumBackgroundMapType mapType = EnumBackgroundMapType.None;
        private bool mapVisible = true, colorRamp;
        private EnumGoogleMapStyle googleStyle = EnumGoogleMapStyle.RoadmapStyle;

        public BackgroundMapPfs(RootPfs root)
        {
            Root = root;
            RootPfs.Titles(this, "Background Map", null); HelpTopicId = 1003;
            SetVisible(0, true);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [Browsable(false)]
        public RootPfs Root { get; private set; }

        public EnumBackgroundMapType MapType { get { return mapType; } set { Set(ref mapType, value); } }
        public bool MapVisible { get { return mapVisible; } set { Set(ref mapVisible, value); } }
        public bool ShapeFileColorRamp { get { return colorRamp; } set { Set(ref colorRamp, value); } }
        public EnumGoogleMapStyle GoogleMapStyle { get { return googleStyle; } set { Set(ref googleStyle, value); } }

        /// <summary>
        /// Like the element setters, but it also raises PropertyChanged with the calling property's
        /// name, which the compiler fills in, so bound controls update.
        /// </summary>
        private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            field = value;
            if (Root != null) Root.SetModified();
            PropertyChangedEventHandler h = PropertyChanged;
            if (h != null) h(this, new PropertyChangedEventArgs(name));
        }

        public override string GetDlgRuntimeClassName(int nidd)
        {
            return nidd == 0 ? "BackgroundMapControl" : base.GetDlgRuntimeClassName(nidd);
        }

        string IDocumentNode.ElementName { get { return "BackgroundMap"; } }

        void IDocumentNode.ReadXml(XElement e)
        {
            // Fields are set directly, so reading neither flags the document nor raises
            // per-property events.
            mapType = XmlUtil.Enum(e, "MapType", EnumBackgroundMapType.None);
            mapVisible = XmlUtil.Bool(e, "MapVisible", true);
            colorRamp = XmlUtil.Bool(e, "ShapeFileColorRamp", false);
            googleStyle = XmlUtil.Enum(e, "GoogleMapStyle", EnumGoogleMapStyle.RoadmapStyle);
            // A single PropertyChanged with an empty name tells bindings that all properties may
            // have changed.
            PropertyChangedEventHandler h = PropertyChanged;
            if (h != null) h(this, new PropertyChangedEventArgs(string.Empty));
        }

        void IDocumentNode.WriteXml(XElement e)
        {
            XmlUtil.Set(e, "MapType", mapType == EnumBackgroundMapType.ShapeFileMap ? "ShapeFileMap" : mapType.ToString());
            XmlUtil.Set(e, "MapVisible", mapVisible);
            XmlUtil.Set(e, "ShapeFileColorRamp", colorRamp);
            XmlUtil.Set(e, "GoogleMapStyle", googleStyle);
        }
    }

    /// <summary>
    /// Base of the flood tools' data nodes (tools tree, NIDD 2). A tool reads and writes its own
    /// element of the document (named XmlElementName) through ReadXml/WriteXml.
    /// </summary>
    public class ToolsPfsBase : LannolorSePfsBase
    {
        public ToolsPfsBase(RootPfs root)
        {
            Root = root;
            // The title is the tool's runtime type name, so each subclass is titled by its own
            // class.
            RootPfs.Titles(this, GetType().Name, null);
            // Slot 2 places the node in the tools tree.
            SetVisible(2, true);
        }

        public RootPfs Root { get; private set; }

        /// <summary>Names of the sync points the tool's views use; registered by the editor.</summary>
        public virtual IEnumerable<string> GetSyncStringList() { return new string[0]; }

        /// <summary>Name of the tool's element in the document; empty = the tool stores nothing.</summary>
        public virtual string XmlElementName { get { return GetType().Name; } }

        /// <summary>Reads the tool's element (an empty element when the document has none).</summary>
        public virtual void ReadXml(XElement element) { }

        public virtual void WriteXml(XElement element) { }

        protected void SetModified()
        {
            // Lets tool subclasses flag the document through the root; nothing happens without a
            // root or while a document is loading.
            if (Root != null) Root.SetModified();
        }
    }
}
