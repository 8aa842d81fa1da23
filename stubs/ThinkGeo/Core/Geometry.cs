// Stand-in for the ThinkGeo map library: shapes, features and the geometry (NetTopologySuite) behind queries and distances.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NG = NetTopologySuite.Geometries;

namespace ThinkGeo.MapSuite.Core
{
    public enum GeographyUnit { DecimalDegree, Feet, Meter }
    public enum DistanceUnit { Meter, Feet, Kilometer, Mile, UsSurveyFeet, Yard, NauticalMile }
    public enum ReturningColumnsType { NoColumns, AllColumns }

    public struct Vertex
    {
        public Vertex(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
    }

    public abstract class BaseShape
    {
        internal abstract IEnumerable<Vertex> AllVertices();
        // A copy of the same shape type with every vertex passed through f.
        internal abstract BaseShape Map(Func<Vertex, Vertex> f);

        // Bounding box of the vertices, or null for a shape without any.
        internal RectangleShape Bounds()
        {
            double x0 = double.MaxValue, y0 = double.MaxValue, x1 = double.MinValue, y1 = double.MinValue;
            bool any = false;
            foreach (var v in AllVertices())
            {
                if (double.IsNaN(v.X) || double.IsNaN(v.Y)) continue;
                any = true;
                x0 = Math.Min(x0, v.X); x1 = Math.Max(x1, v.X); y0 = Math.Min(y0, v.Y); y1 = Math.Max(y1, v.Y);
            }
            return any ? new RectangleShape(x0, y1, x1, y0) : null;
        }

        public double GetDistanceTo(Feature targetFeature, GeographyUnit shapeUnit, DistanceUnit distanceUnit)
        {
            return GeoMath.Distance(this, targetFeature.GetShape(), shapeUnit, distanceUnit);
        }
    }

    public class PointShape : BaseShape
    {
        public PointShape() { }
        public PointShape(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
        internal override IEnumerable<Vertex> AllVertices() { yield return new Vertex(X, Y); }
        internal override BaseShape Map(Func<Vertex, Vertex> f) { var v = f(new Vertex(X, Y)); return new PointShape(v.X, v.Y); }
    }

    public class LineShape : BaseShape
    {
        public LineShape() { Vertices = new Collection<Vertex>(); }
        internal LineShape(IEnumerable<Vertex> vertices) { Vertices = new Collection<Vertex>(vertices.ToList()); }
        public Collection<Vertex> Vertices { get; }
        internal override IEnumerable<Vertex> AllVertices() => Vertices;
        internal override BaseShape Map(Func<Vertex, Vertex> f) => new LineShape(Vertices.Select(f));
    }

    // Polygon with one outer ring and optional holes (shapefile polygons).
    public class PolygonShape : BaseShape
    {
        public PolygonShape() { OuterRing = new Collection<Vertex>(); InnerRings = new Collection<Collection<Vertex>>(); }
        public Collection<Vertex> OuterRing { get; }
        public Collection<Collection<Vertex>> InnerRings { get; }
        internal IEnumerable<Collection<Vertex>> Rings => new[] { OuterRing }.Concat(InnerRings);
        internal override IEnumerable<Vertex> AllVertices() => OuterRing;
        internal override BaseShape Map(Func<Vertex, Vertex> f)
        {
            var p = new PolygonShape();
            foreach (var v in OuterRing) p.OuterRing.Add(f(v));
            foreach (var r in InnerRings) p.InnerRings.Add(new Collection<Vertex>(r.Select(f).ToList()));
            return p;
        }
    }

    public class MultipointShape : BaseShape
    {
        public MultipointShape() { Points = new Collection<PointShape>(); }
        public Collection<PointShape> Points { get; }
        internal override IEnumerable<Vertex> AllVertices() => Points.SelectMany(p => p.AllVertices());
        internal override BaseShape Map(Func<Vertex, Vertex> f) { var m = new MultipointShape(); foreach (var p in Points) m.Points.Add((PointShape)p.Map(f)); return m; }
    }

    public class MultilineShape : BaseShape
    {
        public MultilineShape() { Lines = new Collection<LineShape>(); }
        public Collection<LineShape> Lines { get; }
        internal override IEnumerable<Vertex> AllVertices() => Lines.SelectMany(l => l.Vertices);
        internal override BaseShape Map(Func<Vertex, Vertex> f) { var m = new MultilineShape(); foreach (var l in Lines) m.Lines.Add((LineShape)l.Map(f)); return m; }
    }

    public class MultipolygonShape : BaseShape
    {
        public MultipolygonShape() { Polygons = new Collection<PolygonShape>(); }
        public Collection<PolygonShape> Polygons { get; }
        internal override IEnumerable<Vertex> AllVertices() => Polygons.SelectMany(p => p.OuterRing);
        internal override BaseShape Map(Func<Vertex, Vertex> f) { var m = new MultipolygonShape(); foreach (var p in Polygons) m.Polygons.Add((PolygonShape)p.Map(f)); return m; }
    }

    public class RectangleShape : BaseShape
    {
        // new RectangleShape() is the empty rectangle: all corners 0, Width = Height = 0.
        public RectangleShape() { }
        public RectangleShape(double upperLeftX, double upperLeftY, double lowerRightX, double lowerRightY)
        {
            MinX = Math.Min(upperLeftX, lowerRightX); MaxX = Math.Max(upperLeftX, lowerRightX);
            MinY = Math.Min(upperLeftY, lowerRightY); MaxY = Math.Max(upperLeftY, lowerRightY);
        }
        internal double MinX, MinY, MaxX, MaxY;
        public double Width => MaxX - MinX;
        public double Height => MaxY - MinY;
        public PointShape LowerLeftPoint => new PointShape(MinX, MinY);
        public PointShape UpperRightPoint => new PointShape(MaxX, MaxY);
        internal double CenterX => (MinX + MaxX) / 2;
        internal double CenterY => (MinY + MaxY) / 2;
        internal RectangleShape Copy() => new RectangleShape(MinX, MaxY, MaxX, MinY);

        // Grows this rectangle in place to the union with the other shape's bounding box.
        public void ExpandToInclude(BaseShape targetShape)
        {
            var b = targetShape?.Bounds();
            if (b == null) return;
            MinX = Math.Min(MinX, b.MinX); MinY = Math.Min(MinY, b.MinY); MaxX = Math.Max(MaxX, b.MaxX); MaxY = Math.Max(MaxY, b.MaxY);
        }

        internal IEnumerable<Vertex> Corners()
        {
            yield return new Vertex(MinX, MaxY); yield return new Vertex(MaxX, MaxY);
            yield return new Vertex(MaxX, MinY); yield return new Vertex(MinX, MinY);
        }
        internal override IEnumerable<Vertex> AllVertices() => Corners();

        // A reprojected rectangle is the bounding box of its densified edges.
        internal override BaseShape Map(Func<Vertex, Vertex> f)
        {
            const int n = 8;
            var pts = new List<Vertex>();
            for (int i = 0; i <= n; i++)
            {
                double x = MinX + Width * i / n, y = MinY + Height * i / n;
                pts.Add(f(new Vertex(x, MinY))); pts.Add(f(new Vertex(x, MaxY)));
                pts.Add(f(new Vertex(MinX, y))); pts.Add(f(new Vertex(MaxX, y)));
            }
            return new LineShape(pts).Bounds() ?? new RectangleShape();
        }
    }

    public class Feature
    {
        public Feature(BaseShape baseShape) : this(baseShape, Guid.NewGuid().ToString(), null) { }
        // Shares the given dictionary (converted copies of a stored feature keep its values).
        internal Feature(BaseShape shape, string id, Dictionary<string, string> columnValues)
        {
            this.shape = shape; Id = id; ColumnValues = columnValues ?? new Dictionary<string, string>();
        }
        readonly BaseShape shape;
        public string Id { get; }
        public Dictionary<string, string> ColumnValues { get; }
        /// <summary>
        /// Returns the stored shape object itself, so a change made to it shows in this feature and
        /// in every feature sharing it. Map Suite's Feature keeps well-known binary and builds a
        /// new shape on each call.
        /// </summary>
        public BaseShape GetShape() => shape;
    }

    public class FeatureSourceColumn
    {
        public FeatureSourceColumn(string columnName) { ColumnName = columnName; }
        public string ColumnName { get; }
    }

    // Unit conversions and NetTopologySuite-based geometry predicates.
    internal static class GeoMath
    {
        internal const double MetersPerDegree = 111319.49;
        static readonly NG.GeometryFactory F = new NG.GeometryFactory();

        internal static double MetersPer(GeographyUnit u) => u == GeographyUnit.DecimalDegree ? MetersPerDegree : u == GeographyUnit.Feet ? 0.3048 : 1.0;

        internal static double MetersPer(DistanceUnit u)
        {
            switch (u)
            {
                case DistanceUnit.Feet: return 0.3048;
                case DistanceUnit.Kilometer: return 1000;
                case DistanceUnit.Mile: return 1609.344;
                case DistanceUnit.UsSurveyFeet: return 1200.0 / 3937.0;
                case DistanceUnit.Yard: return 0.9144;
                case DistanceUnit.NauticalMile: return 1852;
                default: return 1;
            }
        }

        // Shortest distance between two shapes in distanceUnit. Degrees use a local equirectangular
        // plane centred on the first shape.
        internal static double Distance(BaseShape a, BaseShape b, GeographyUnit unit, DistanceUnit distanceUnit)
        {
            if (a == null || b == null) return double.MaxValue;
            double meters;
            if (unit == GeographyUnit.DecimalDegree)
            {
                var c = a.Bounds();
                if (c == null) return double.MaxValue;
                double x0 = c.CenterX, y0 = c.CenterY, k = Math.Cos(y0 * Math.PI / 180);
                Func<Vertex, Vertex> f = v => new Vertex((v.X - x0) * k * MetersPerDegree, (v.Y - y0) * MetersPerDegree);
                meters = Dist(ToNts(a.Map(f)), ToNts(b.Map(f)));
            }
            else meters = Dist(ToNts(a), ToNts(b)) * MetersPer(unit);
            return meters / MetersPer(distanceUnit);
        }

        static double Dist(NG.Geometry g1, NG.Geometry g2) => g1.IsEmpty || g2.IsEmpty ? double.MaxValue : g1.Distance(g2);

        internal static bool Intersects(BaseShape a, BaseShape b)
        {
            var ba = a?.Bounds(); var bb = b?.Bounds();
            if (ba == null || bb == null || !BoxesOverlap(ba, bb)) return false;
            try { return ToNts(a).Intersects(ToNts(b)); }
            catch (Exception) { return true; } // invalid topology: the boxes overlap, count it
        }

        internal static bool BoxesOverlap(RectangleShape a, RectangleShape b) =>
            a.MinX <= b.MaxX && b.MinX <= a.MaxX && a.MinY <= b.MaxY && b.MinY <= a.MaxY;

        static NG.Coordinate C(Vertex v) => new NG.Coordinate(v.X, v.Y);

        internal static NG.Geometry ToNts(BaseShape s)
        {
            switch (s)
            {
                case PointShape p: return F.CreatePoint(new NG.Coordinate(p.X, p.Y));
                case LineShape l: return Line(l.Vertices);
                case RectangleShape r: return F.ToGeometry(new NG.Envelope(r.MinX, r.MaxX, r.MinY, r.MaxY));
                case PolygonShape p:
                    var shell = Ring(p.OuterRing);
                    if (shell == null) return Line(p.OuterRing);
                    return F.CreatePolygon(shell, p.InnerRings.Select(Ring).Where(r => r != null).ToArray());
                case MultipointShape m: return F.BuildGeometry(m.Points.Select(ToNts).ToList());
                case MultilineShape m: return F.BuildGeometry(m.Lines.Select(ToNts).ToList());
                case MultipolygonShape m: return F.BuildGeometry(m.Polygons.Select(ToNts).ToList());
                default: throw new NotSupportedException("Unsupported shape type " + s?.GetType().Name);
            }
        }

        static NG.Geometry Line(IList<Vertex> v) =>
            v.Count == 0 ? (NG.Geometry)F.CreateLineString() : v.Count == 1 ? F.CreatePoint(C(v[0])) : F.CreateLineString(v.Select(C).ToArray());

        static NG.LinearRing Ring(IList<Vertex> v)
        {
            var c = v.Select(C).ToList();
            if (c.Count > 0 && !c[0].Equals2D(c[c.Count - 1])) c.Add(c[0].Copy());
            return c.Count >= 4 ? F.CreateLinearRing(c.ToArray()) : null;
        }

        static IEnumerable<Vertex> Vs(NG.Geometry g) => g.Coordinates.Select(c => new Vertex(c.X, c.Y));

        internal static BaseShape FromNts(NG.Geometry g)
        {
            if (g is NG.GeometryCollection gc && gc.NumGeometries == 1) return FromNts(gc.GetGeometryN(0));
            switch (g)
            {
                case NG.Point p: return new PointShape(p.X, p.Y);
                case NG.LineString l: return new LineShape(Vs(l));
                case NG.Polygon p:
                    var ps = new PolygonShape();
                    foreach (var v in Vs(p.ExteriorRing)) ps.OuterRing.Add(v);
                    foreach (var h in p.InteriorRings) ps.InnerRings.Add(new Collection<Vertex>(Vs(h).ToList()));
                    return ps;
                case NG.MultiPoint mp: var m1 = new MultipointShape(); foreach (var x in mp.Geometries) m1.Points.Add((PointShape)FromNts(x)); return m1;
                case NG.MultiLineString ml: var m2 = new MultilineShape(); foreach (var x in ml.Geometries) m2.Lines.Add((LineShape)FromNts(x)); return m2;
                case NG.MultiPolygon mpo: var m3 = new MultipolygonShape(); foreach (var x in mpo.Geometries) m3.Polygons.Add((PolygonShape)FromNts(x)); return m3;
                default: throw new NotSupportedException("Unsupported geometry " + g?.GeometryType);
            }
        }
    }
}
