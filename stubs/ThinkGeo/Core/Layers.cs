// Stand-in for the ThinkGeo map library: layers, feature sources (in memory, shapefile), queries, keyed collections and zoom levels.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using NetTopologySuite.IO.Esri;

namespace ThinkGeo.MapSuite.Core
{
    public enum ApplyUntilZoomLevel
    {
        None, Level01, Level02, Level03, Level04, Level05, Level06, Level07, Level08, Level09, Level10,
        Level11, Level12, Level13, Level14, Level15, Level16, Level17, Level18, Level19, Level20
    }
    public enum GoogleMapsMapType { RoadMap, Satellite, Terrain, Hybrid }
    public enum DrawingExceptionMode { ThrowException, DrawException }

    public abstract class Layer
    {
        protected Layer() { IsVisible = true; }
        public string Name { get; set; }
        public bool IsVisible { get; set; }
        public bool IsOpen { get; private set; }
        // Open and Close may be called repeatedly.
        public void Open() { if (IsOpen) return; OpenCore(); IsOpen = true; }
        public void Close() { if (!IsOpen) return; CloseCore(); IsOpen = false; }
        protected virtual void OpenCore() { }
        protected virtual void CloseCore() { }
        internal void Draw(GeoCanvas canvas, Collection<SimpleCandidate> labelsInAllLayers) { if (IsVisible) DrawCore(canvas, labelsInAllLayers); }
        protected abstract void DrawCore(GeoCanvas canvas, Collection<SimpleCandidate> labelsInAllLayers);
    }

    public abstract class FeatureLayer : Layer
    {
        protected FeatureLayer(FeatureSource featureSource)
        {
            FeatureSource = featureSource;
            QueryTools = new QueryTools(featureSource);
            ZoomLevelSet = new ZoomLevelSet();
        }
        public FeatureSource FeatureSource { get; }
        public QueryTools QueryTools { get; }
        public ZoomLevelSet ZoomLevelSet { get; }
        protected override void OpenCore() => FeatureSource.Open();
        protected override void CloseCore() => FeatureSource.Close();
        // Extent of all features in map (external) coordinates; a new rectangle on every call.
        public RectangleShape GetBoundingBox() => FeatureSource.GetBoundingBox();

        // Draws the features inside the canvas extent with the styles of the zoom level for the canvas scale.
        protected override void DrawCore(GeoCanvas canvas, Collection<SimpleCandidate> labelsInAllLayers)
        {
            var level = ZoomLevelSet.GetDrawingLevel(canvas.Scale);
            if (level == null) return;
            var view = canvas.CurrentWorldExtent;
            var features = FeatureSource.Features().Where(f => { var b = f.GetShape()?.Bounds(); return b != null && GeoMath.BoxesOverlap(b, view); }).ToList();
            if (features.Count == 0) return;
            var labels = new Collection<SimpleCandidate>();
            foreach (var style in level.Styles().ToList()) style.Draw(features, canvas, labels, labelsInAllLayers);
        }
    }

    public class InMemoryFeatureLayer : FeatureLayer
    {
        public InMemoryFeatureLayer() : base(new InMemoryFeatureSource()) { }
        public InMemoryFeatureLayer(IEnumerable<FeatureSourceColumn> featureSourceColumns, IEnumerable<BaseShape> shapes)
            : this(featureSourceColumns, (shapes ?? Enumerable.Empty<BaseShape>()).Select(s => new Feature(s))) { }
        public InMemoryFeatureLayer(IEnumerable<FeatureSourceColumn> featureSourceColumns, IEnumerable<Feature> features) : this()
        {
            foreach (var c in featureSourceColumns ?? Enumerable.Empty<FeatureSourceColumn>()) Columns.Add(c);
            foreach (var f in features ?? Enumerable.Empty<Feature>()) InternalFeatures.Add(f);
        }
        InMemoryFeatureSource Source => (InMemoryFeatureSource)FeatureSource;
        public Collection<Feature> InternalFeatures => Source.Items;
        public Collection<FeatureSourceColumn> Columns => Source.Cols;
        // No spatial index is kept; this only makes the next query re-read the features.
        public void BuildIndex() => Source.Items.Version++;
    }

    public class ShapeFileFeatureLayer : FeatureLayer
    {
        public ShapeFileFeatureLayer() : base(new ShapeFileFeatureSource()) { }
        public ShapeFileFeatureLayer(string shapePathFileName) : this() { ShapePathFileName = shapePathFileName; }
        public string ShapePathFileName { get => ((ShapeFileFeatureSource)FeatureSource).Path; set => ((ShapeFileFeatureSource)FeatureSource).Path = value; }
        // The whole file is read into memory, so no .idx is used; these are kept as given.
        public string IndexPathFileName { get; set; }
        public bool RequireIndex { get; set; }
    }

    // Online tiles are not fetched: the layer draws nothing.
    public class GoogleMapsLayer : Layer
    {
        public string CacheDirectory { get; set; }
        public string ClientId { get; set; }
        public string PrivateKey { get; set; }
        public GoogleMapsMapType MapType { get; set; }
        protected override void DrawCore(GeoCanvas canvas, Collection<SimpleCandidate> labelsInAllLayers) { }
    }

    public abstract class FeatureSource
    {
        List<Feature> pendingAdds; List<string> pendingDeletes;
        List<Feature> converted; string convertedKey;

        public Projection Projection { get; set; }
        public bool IsOpen { get; private set; }
        public void Open() { if (IsOpen) return; OpenCore(); IsOpen = true; }
        /// <summary>
        /// Only clears IsOpen: no close hook runs, and a shapefile source keeps its loaded features
        /// in memory. Map Suite's Close calls CloseCore, so a source can release its files.
        /// </summary>
        public void Close() { if (!IsOpen) return; IsOpen = false; }
        protected virtual void OpenCore() { }

        internal abstract IList<Feature> StoredFeatures { get; } // data (internal) coordinates
        internal abstract int Version { get; }
        internal abstract Collection<FeatureSourceColumn> ColumnList { get; }
        internal abstract void Commit(List<Feature> adds, List<string> deletes);

        // Features in map (external) coordinates; the converted copies are cached until features or projection change.
        internal IList<Feature> Features()
        {
            // Nothing checks IsOpen, so a source that was never opened can still be read and
            // queried here (a shapefile loads on first use). Map Suite throws when a closed
            // feature source is queried.
            var p = Projection;
            if (p == null) return StoredFeatures.ToList();
            string key = RuntimeHelpers.GetHashCode(p) + "|" + p.InternalProjectionParametersString + "|" + p.ExternalProjectionParametersString + "|" + Version;
            if (key != convertedKey)
            {
                converted = StoredFeatures.Select(f => new Feature(p.ConvertToExternalProjection(f.GetShape()), f.Id, f.ColumnValues)).ToList();
                convertedKey = key;
            }
            return converted;
        }

        internal RectangleShape GetBoundingBox()
        {
            RectangleShape r = null;
            foreach (var f in Features())
            {
                var b = f.GetShape()?.Bounds();
                if (b == null) continue;
                if (r == null) r = b; else r.ExpandToInclude(b);
            }
            return r ?? new RectangleShape();
        }

        public Collection<FeatureSourceColumn> GetColumns() => new Collection<FeatureSourceColumn>(ColumnList.ToList());

        public Collection<Feature> GetAllFeatures(ReturningColumnsType returningColumnType) =>
            new Collection<Feature>(Features().Select(f => WithColumns(f, returningColumnType)).ToList());

        internal static Feature WithColumns(Feature f, ReturningColumnsType t) =>
            t == ReturningColumnsType.AllColumns ? f : new Feature(f.GetShape(), f.Id, null);

        public void BeginTransaction() { pendingAdds = new List<Feature>(); pendingDeletes = new List<string>(); }

        // Features come in map coordinates and are stored converted back to the data projection.
        public string AddFeature(Feature feature)
        {
            RequireTransaction();
            var f = Projection == null ? feature : new Feature(Projection.ConvertToInternalProjection(feature.GetShape()), feature.Id, feature.ColumnValues);
            pendingAdds.Add(f);
            return f.Id;
        }
        public string AddFeature(BaseShape shape) => AddFeature(new Feature(shape));
        public void DeleteFeature(string id) { RequireTransaction(); pendingDeletes.Add(id); }

        // Applies the pending deletes, then the pending adds.
        public void CommitTransaction()
        {
            // Returns nothing, where Map Suite's CommitTransaction returns a TransactionResult
            // that reports what succeeded and what failed.
            RequireTransaction();
            var adds = pendingAdds; var deletes = pendingDeletes;
            pendingAdds = null; pendingDeletes = null;
            Commit(adds, deletes);
        }

        void RequireTransaction()
        {
            if (pendingAdds == null) throw new InvalidOperationException("No transaction is in progress; call BeginTransaction first.");
        }
    }

    // Collection<T> that counts its changes, so cached conversions know when to refresh.
    internal sealed class TrackedCollection<T> : Collection<T>
    {
        internal int Version;
        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); Version++; }
        protected override void SetItem(int index, T item) { base.SetItem(index, item); Version++; }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Version++; }
        protected override void ClearItems() { base.ClearItems(); Version++; }
    }

    internal sealed class InMemoryFeatureSource : FeatureSource
    {
        internal readonly TrackedCollection<Feature> Items = new TrackedCollection<Feature>();
        internal readonly Collection<FeatureSourceColumn> Cols = new Collection<FeatureSourceColumn>();
        internal override IList<Feature> StoredFeatures => Items;
        internal override int Version => Items.Version;
        internal override Collection<FeatureSourceColumn> ColumnList => Cols;
        internal override void Commit(List<Feature> adds, List<string> deletes)
        {
            var del = new HashSet<string>(deletes);
            for (int i = Items.Count - 1; i >= 0; i--) if (del.Contains(Items[i].Id)) Items.RemoveAt(i);
            foreach (var f in adds) Items.Add(f);
        }
    }

    // Reads the .shp geometry and .dbf attributes once (NetTopologySuite.IO.Esri.Shapefile); ids are record numbers.
    internal sealed class ShapeFileFeatureSource : FeatureSource
    {
        string path; List<Feature> items; int version;
        readonly Collection<FeatureSourceColumn> cols = new Collection<FeatureSourceColumn>();

        internal string Path { get => path; set { if (value != path) { path = value; items = null; version++; } } }
        protected override void OpenCore() => Load();
        internal override IList<Feature> StoredFeatures { get { Load(); return items; } }
        internal override int Version => version;
        internal override Collection<FeatureSourceColumn> ColumnList { get { Load(); return cols; } }
        /// <summary>
        /// Every commit throws here, while Map Suite can write edits to a shapefile opened in
        /// read-write mode.
        /// </summary>
        internal override void Commit(List<Feature> adds, List<string> deletes) =>
            throw new NotSupportedException("Shapefile layers are read-only: " + path);

        void Load()
        {
            if (items != null) return;
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) throw new FileNotFoundException("Shapefile not found: " + path, path);
            var list = new List<Feature>();
            cols.Clear();
            using (var reader = Shapefile.OpenRead(path))
            {
                foreach (var field in reader.Fields) cols.Add(new FeatureSourceColumn(field.Name));
                int record = 0;
                while (reader.Read(out bool deleted))
                {
                    record++;
                    if (deleted || reader.Geometry == null || reader.Geometry.IsEmpty) continue;
                    var values = new Dictionary<string, string>();
                    foreach (var field in reader.Fields)
                        values[field.Name] = (field.Value is IFormattable x ? x.ToString(null, CultureInfo.InvariantCulture) : field.Value?.ToString() ?? "").Trim();
                    list.Add(new Feature(GeoMath.FromNts(reader.Geometry), record.ToString(CultureInfo.InvariantCulture), values));
                }
            }
            items = list;
            version++;
        }
    }

    public class QueryTools
    {
        readonly FeatureSource source;
        internal QueryTools(FeatureSource source) { this.source = source; }

        public Collection<Feature> GetFeaturesIntersecting(BaseShape targetShape, ReturningColumnsType returningColumnType) =>
            Select(f => GeoMath.Intersects(f.GetShape(), targetShape), returningColumnType);

        public Collection<Feature> GetFeaturesWithinDistanceOf(BaseShape targetShape, GeographyUnit unitOfData, DistanceUnit distanceUnit, double distance, ReturningColumnsType returningColumnType) =>
            Select(f => GeoMath.Distance(targetShape, f.GetShape(), unitOfData, distanceUnit) <= distance, returningColumnType);

        Collection<Feature> Select(Func<Feature, bool> match, ReturningColumnsType t) =>
            new Collection<Feature>(source.Features().Where(match).Select(f => FeatureSource.WithColumns(f, t)).ToList());
    }

    // Ordered collection with optional string keys; a missing key reads as null.
    public class GeoCollection<T> : IEnumerable<T> where T : class
    {
        readonly List<string> keys = new List<string>();
        readonly List<T> items = new List<T>();

        public int Count => items.Count;
        public T this[string key] { get { int i = keys.IndexOf(key); return i < 0 ? null : items[i]; } }
        public void Add(T item) => Add(Guid.NewGuid().ToString(), item);
        public void Add(string key, T item)
        {
            if (keys.Contains(key)) throw new ArgumentException("An item with the key '" + key + "' already exists.");
            keys.Add(key); items.Add(item);
        }
        public bool Contains(string key) => keys.Contains(key);
        public bool Remove(string key) => RemoveAt(keys.IndexOf(key));
        public bool Remove(T item) => RemoveAt(items.IndexOf(item));
        public void Clear() { keys.Clear(); items.Clear(); }
        public void MoveToBottom(T item) => MoveTo(item, 0);
        public void MoveTo(T item, int toIndex)
        {
            int i = items.IndexOf(item);
            if (i < 0) return;
            string key = keys[i];
            RemoveAt(i);
            toIndex = Math.Max(0, Math.Min(toIndex, items.Count));
            keys.Insert(toIndex, key); items.Insert(toIndex, item);
        }
        bool RemoveAt(int i)
        {
            if (i < 0) return false;
            keys.RemoveAt(i); items.RemoveAt(i);
            return true;
        }
        // List<T>'s enumerator: Current is null once MoveNext has returned false.
        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ZoomLevel
    {
        internal ZoomLevel(double scale) { Scale = scale; DefaultLineStyle = new LineStyle(); CustomStyles = new Collection<Style>(); }
        public double Scale { get; set; }
        public ApplyUntilZoomLevel ApplyUntilZoomLevel { get; set; }
        // The initial style has no pens and draws nothing.
        public LineStyle DefaultLineStyle { get; set; }
        public Collection<Style> CustomStyles { get; }

        internal bool HasStyles => CustomStyles.Count > 0 || (DefaultLineStyle != null &&
            (DefaultLineStyle.GetType() != typeof(LineStyle) || DefaultLineStyle.OuterPen != null || DefaultLineStyle.InnerPen != null || DefaultLineStyle.CenterPen != null));

        internal IEnumerable<Style> Styles()
        {
            if (DefaultLineStyle != null) yield return DefaultLineStyle;
            foreach (var s in CustomStyles) if (s != null) yield return s;
        }
    }

    // Twenty levels, from 1:590591790 halving down to about 1:1128.
    public class ZoomLevelSet
    {
        readonly List<ZoomLevel> levels = Enumerable.Range(0, 20).Select(i => new ZoomLevel(590591790.0 / Math.Pow(2, i))).ToList();

        public ZoomLevel ZoomLevel01 => levels[0];
        public ZoomLevel ZoomLevel18 => levels[17];
        public Collection<ZoomLevel> GetZoomLevels() => new Collection<ZoomLevel>(levels.ToList());

        public ZoomLevel GetZoomLevel(RectangleShape worldExtent, float screenWidth, GeographyUnit mapUnit) =>
            levels[Nearest(ExtentHelper.GetScale(worldExtent, screenWidth, mapUnit))];

        // The smallest level scale that is not below the given scale (the largest one if none is).
        public static double GetHigherZoomLevelScale(double scale, ZoomLevelSet zoomLevelSet)
        {
            var higher = zoomLevelSet.levels.Select(l => l.Scale).Where(s => s >= scale).ToList();
            return higher.Count > 0 ? higher.Min() : zoomLevelSet.levels.Max(l => l.Scale);
        }

        int Nearest(double scale)
        {
            int best = 0; double bestDiff = double.MaxValue;
            for (int i = 0; i < levels.Count; i++)
            {
                double d = Math.Abs(Math.Log(Math.Max(levels[i].Scale, 1e-12) / Math.Max(scale, 1e-12)));
                if (d < bestDiff) { bestDiff = d; best = i; }
            }
            return best;
        }

        // The level whose styles draw at this scale: the nearest level itself, or a lower one whose ApplyUntilZoomLevel reaches it.
        internal ZoomLevel GetDrawingLevel(double scale)
        {
            int i = Nearest(scale);
            for (int j = i; j >= 0; j--)
            {
                var z = levels[j];
                if ((j == i || (int)z.ApplyUntilZoomLevel >= i + 1) && z.HasStyles) return z;
            }
            return null;
        }
    }
}
