// Stand-in for the maker's chart library (LANNOLOR.Generic.MikeZero.MzChart, .MzChart.Thinkgeo): grid and mesh layers with
// palettes, drawn plainly with System.Drawing on a ThinkGeo map overlay (the chart engine itself is not rebuilt).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using LANNOLOR.Generic.MikeZero.DFS;
using LANNOLOR.Projections;
using ThinkGeo.MapSuite.Core;

namespace LANNOLOR.Generic.MikeZero.MzChart
{
    public enum MzPlotType { MzReview, Pseudocolour, InverseDistance, GenericGIS, MapView }
    public enum EnumShadingType { ByCellValue, PsuedoColor, EUMColorShading, TileShading, Bicubic }
    public enum EnumIsolineType { None, Disable, GeneratedDynamically, Polygon, Filled }
    public enum EnumDrawColorType { Solid, Rainbow }
    public enum EnumIsolineLabelType { LabelThru, User4Digit }

    /// <summary>Axis-aligned bounding box: (X0, Y0) lower left, (X1, Y1) upper right.</summary>
    public class MzExtent
    {
        internal MzExtent(double x0, double y0, double x1, double y1) { X0 = x0; Y0 = y0; X1 = x1; Y1 = y1; }
        public double X0 { get; }
        public double Y0 { get; }
        public double X1 { get; }
        public double Y1 { get; }

        internal static MzExtent Of(IList<double> xs, IList<double> ys) =>
            xs.Count == 0 ? new MzExtent(0, 0, 0, 0) : new MzExtent(xs.Min(), ys.Min(), xs.Max(), ys.Max());
    }

    /// <summary>A data layer: values, delete value, palette and extent; drawn by MzChartThinkgeoOverlay.</summary>
    public abstract class MzLayerBase
    {
        static int lastId;
        protected float[] values = new float[0];
        protected float deleteValue = 1e-35f;
        Color[] paletteColors;
        float[] paletteClasses;
        float autoMin, autoMax;  // range of the default palette, used until CreatePalette is called

        protected MzLayerBase() { ID = System.Threading.Interlocked.Increment(ref lastId); }

        public int ID { get; }
        public bool Visible { get; set; } = true;
        public MzExtent Extent { get; protected set; } = new MzExtent(0, 0, 0, 0);
        public EnumShadingType ShadingType { get; set; }
        public EnumIsolineType IsolineType { get; set; }

        public float? GetDeleteValue() => deleteValue;
        public float[] GetRawData() => values;

        /// <summary>From now on a value v gets colors[k] where classes[k] &lt;= v &lt; classes[k+1] (ascending classes;
        /// below the first class the first colour, above the last the last colour).</summary>
        public void CreatePalette(int subColors, Color[] colors, float[] classes)
        {
            if (colors == null || classes == null || colors.Length == 0 || classes.Length == 0) { paletteColors = null; paletteClasses = null; return; }
            int n = Math.Min(colors.Length, classes.Length);
            paletteColors = colors.Take(n).ToArray();
            paletteClasses = classes.Take(n).ToArray();
        }

        protected bool IsDeleted(float v) => float.IsNaN(v) || v == deleteValue;

        protected void SetValues(float[] v, float delete)
        {
            values = v; deleteValue = delete;
            var valid = v.Where(x => !IsDeleted(x)).ToArray();
            autoMin = valid.Length > 0 ? valid.Min() : 0; autoMax = valid.Length > 0 ? valid.Max() : 0;
        }

        protected Color ColorOf(float v)
        {
            if (paletteClasses != null)
            {
                int i = Array.BinarySearch(paletteClasses, v);
                int k = i >= 0 ? i : ~i - 1;
                return paletteColors[Math.Max(0, Math.Min(k, paletteColors.Length - 1))];
            }
            // default palette: blue (low) over green to red (high)
            double t = autoMax > autoMin ? (v - autoMin) / (autoMax - autoMin) : 0.5;
            return t < 0.5 ? Mix(Color.Blue, Color.Lime, t * 2) : Mix(Color.Lime, Color.Red, t * 2 - 1);
        }

        static Color Mix(Color a, Color b, double t) =>
            Color.FromArgb((int)(a.R + (b.R - a.R) * t), (int)(a.G + (b.G - a.G) * t), (int)(a.B + (b.B - a.B) * t));

        /// <summary>Fills the layer's cells or elements; deleted values stay empty.</summary>
        internal void Draw(GeoCanvas canvas)
        {
            Graphics g = canvas.Graphics;
            if (g == null || values.Length == 0) return;
            var brushes = new Dictionary<Color, SolidBrush>();
            SmoothingMode mode = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.None;  // no seams between neighbouring cells
            try
            {
                DrawCore(canvas, g, v =>
                {
                    if (IsDeleted(v)) return null;
                    Color c = ColorOf(v);
                    if (!brushes.TryGetValue(c, out SolidBrush b)) brushes[c] = b = new SolidBrush(c);
                    return b;
                });
            }
            finally
            {
                g.SmoothingMode = mode;
                foreach (SolidBrush b in brushes.Values) b.Dispose();
            }
        }

        protected abstract void DrawCore(GeoCanvas canvas, Graphics g, Func<float, Brush> brushOf);
    }

    /// <summary>A regular nx x ny grid of dx x dy cells, rotated by rotation degrees counter-clockwise about its lower-left
    /// corner (x0, y0). Values: ny rows of nx, bottom row first.</summary>
    public class OrthoRotatedGridLayer : MzLayerBase
    {
        readonly int nx, ny;
        readonly double dx, dy, x0, y0, cos, sin;

        public OrthoRotatedGridLayer(int nx, int ny, double dx, double dy, double rotation, double x0, double y0, float[] values, float deleteValue)
        {
            if (nx < 1 || ny < 1 || values == null || values.Length != nx * ny)
                throw new ArgumentException("Grid layer: nx*ny must be > 0 and equal the number of values.");
            this.nx = nx; this.ny = ny; this.dx = dx; this.dy = dy; this.x0 = x0; this.y0 = y0;
            cos = Math.Cos(rotation * Math.PI / 180); sin = Math.Sin(rotation * Math.PI / 180);
            SetValues(values, deleteValue);
            var xs = new List<double>(); var ys = new List<double>();
            foreach (var c in new[] { (0, 0), (nx, 0), (nx, ny), (0, ny) })
            {
                World(c.Item1, c.Item2, out double x, out double y);
                xs.Add(x); ys.Add(y);
            }
            Extent = MzExtent.Of(xs, ys);
        }

        // world point at u cells along the grid's x axis and v cells along its y axis
        void World(double u, double v, out double x, out double y)
        {
            x = x0 + u * dx * cos - v * dy * sin;
            y = y0 + u * dx * sin + v * dy * cos;
        }

        PointF Screen(GeoCanvas canvas, double u, double v)
        {
            World(u, v, out double x, out double y);
            return canvas.ToScreenCoordinate(x, y);
        }

        protected override void DrawCore(GeoCanvas canvas, Graphics g, Func<float, Brush> brushOf)
        {
            // cells in view: the view's corners in grid units
            RectangleShape view = canvas.CurrentWorldExtent;
            double uMin = 0, uMax = nx, vMin = 0, vMax = ny;
            if (view != null && view.Width > 0 && view.Height > 0)
            {
                double[] cx = { view.LowerLeftPoint.X, view.UpperRightPoint.X }, cy = { view.LowerLeftPoint.Y, view.UpperRightPoint.Y };
                var us = new List<double>(); var vs = new List<double>();
                foreach (double x in cx)
                    foreach (double y in cy)
                    {
                        us.Add(((x - x0) * cos + (y - y0) * sin) / dx);
                        vs.Add((-(x - x0) * sin + (y - y0) * cos) / dy);
                    }
                uMin = Math.Max(0, Math.Floor(us.Min())); uMax = Math.Min(nx, Math.Ceiling(us.Max()));
                vMin = Math.Max(0, Math.Floor(vs.Min())); vMax = Math.Min(ny, Math.Ceiling(vs.Max()));
            }
            // cells smaller than a pixel are drawn in blocks of step x step cells, coloured by the block's first cell
            PointF p0 = Screen(canvas, 0, 0), p1 = Screen(canvas, 1, 0), p2 = Screen(canvas, 0, 1);
            double px = Math.Min(Math.Abs(p1.X - p0.X) + Math.Abs(p1.Y - p0.Y), Math.Abs(p2.X - p0.X) + Math.Abs(p2.Y - p0.Y));
            int step = px >= 1 ? 1 : (int)Math.Min(Math.Max(nx, ny), Math.Ceiling(1 / Math.Max(px, 1e-9)));
            for (int j = (int)vMin; j < vMax; j += step)
                for (int i = (int)uMin; i < uMax; i += step)
                {
                    Brush b = brushOf(values[j * nx + i]);
                    if (b == null) continue;
                    int w = Math.Min(step, nx - i), h = Math.Min(step, ny - j);
                    g.FillPolygon(b, new[] { Screen(canvas, i, j), Screen(canvas, i + w, j), Screen(canvas, i + w, j + h), Screen(canvas, i, j + h) });
                }
        }
    }

    /// <summary>A terrain mesh (.mesh): nodes with z and triangle/quad elements; the values are the node z values and an
    /// element is coloured by the mean of its nodes.</summary>
    public class MeshFileLayer : MzLayerBase
    {
        protected double[] nodeX = new double[0], nodeY = new double[0];
        protected int[][] elements = new int[0][];
        string projection;
        bool drawElementMesh;

        public EnumDrawColorType ShadingColorType { get; set; }
        public void EnableBoxContourDivider(bool enable) { }
        public void EnableIsolineLabelDraw(bool enable) { }
        public void SetIsolineLabelType(EnumIsolineLabelType type) { }
        public void EnableElementMesh(bool enable) { drawElementMesh = enable; }
        public void EnableBorder(bool enable) { }
        public void SetIsolineLabelSlots(int first, int second) { }
        public void EnableRemoveCollidingLabels(bool enable) { }
        public void EnableRemoveAdjacentIdenticalLabels(bool enable) { }

        /// <summary>Reads nodes, elements and the values (see ValuesOf) of a .mesh or .dfsu file.</summary>
        public void ReadBathymetryData(string fileName)
        {
            DfsFile f = DfsFile.Open(fileName);
            if (f.Elements == null) throw new System.IO.InvalidDataException(System.IO.Path.GetFileName(fileName) + ": not a mesh file");
            float[] v = ValuesOf(f);
            nodeX = (double[])f.NodeX.Clone(); nodeY = (double[])f.NodeY.Clone(); elements = f.Elements;
            projection = f.Projection;
            SetValues(v, f.DeleteValue);
            Extent = MzExtent.Of(nodeX, nodeY);
        }

        protected virtual float[] ValuesOf(DfsFile f) => f.NodeZ.Select(z => (float)z).ToArray();

        /// <summary>Converts the node coordinates into the map projection; nothing to do for empty, NON-UTM or the same.</summary>
        public void ConvertGeometry(string mapProjectionWkt)
        {
            if (!CoordinateConverter.Convert(projection, mapProjectionWkt, nodeX, nodeY)) return;
            projection = mapProjectionWkt;
            Extent = MzExtent.Of(nodeX, nodeY);
        }

        protected virtual float ElementValue(int e)
        {
            double sum = 0;
            foreach (int n in elements[e])
            {
                if (IsDeleted(values[n])) return float.NaN;
                sum += values[n];
            }
            return (float)(sum / elements[e].Length);
        }

        protected override void DrawCore(GeoCanvas canvas, Graphics g, Func<float, Brush> brushOf)
        {
            using (var pen = new Pen(Color.FromArgb(80, Color.DimGray), 1f))
                for (int e = 0; e < elements.Length; e++)
                {
                    Brush b = brushOf(ElementValue(e));
                    if (b == null) continue;
                    PointF[] pts = elements[e].Select(n => canvas.ToScreenCoordinate(nodeX[n], nodeY[n])).ToArray();
                    g.FillPolygon(b, pts);
                    if (drawElementMesh) g.DrawPolygon(pen, pts);
                }
        }
    }

    /// <summary>A flexible-mesh result (.dfsu): the values of item ItemNo (1-based), one per element.</summary>
    public class DfsuFileLayer : MeshFileLayer
    {
        public int ItemNo { get; set; } = 1;

        protected override float[] ValuesOf(DfsFile f)
        {
            if (ItemNo < 1 || ItemNo > f.Items.Count)
                throw new ArgumentException(System.IO.Path.GetFileName(f.FileName) + ": item " + ItemNo + " does not exist (the file has " + f.Items.Count + " items)");
            return f.Items[ItemNo - 1].Values;
        }

        protected override float ElementValue(int e) => values[e];
    }

    /// <summary>A headless plot holding layers; the ThinkGeo overlay draws them.</summary>
    public class MzChartWrapper
    {
        readonly List<MzLayerBase> layers = new List<MzLayerBase>();
        internal IList<MzLayerBase> Layers => layers;
        public bool IsCreated { get; private set; }

        public void AddLayer(MzLayerBase layer) { if (layer != null && !layers.Contains(layer)) layers.Add(layer); }
        public void RemoveLayer(MzLayerBase layer) { layers.Remove(layer); }

        public bool Create(IntPtr hwnd, MzPlotType type, double x0, double y0, double x1, double y1, string s1, string s2, bool b1, bool b2)
        {
            return IsCreated = true;
        }
    }
}

namespace LANNOLOR.Generic.MikeZero.MzChart.Thinkgeo
{
    /// <summary>Draws the layer LayerID of its chart (every layer when LayerID is 0) on the map, unless hidden or removed.</summary>
    public class MzChartThinkgeoOverlay : ThinkGeo.MapSuite.DesktopEdition.Overlay
    {
        public MzChartWrapper MzChart { get; set; }
        public int LayerID { get; set; }

        protected override void DrawCore(GeoCanvas canvas)
        {
            if (MzChart == null || canvas == null) return;
            foreach (MzLayerBase layer in MzChart.Layers)
                if (layer.Visible && (LayerID == 0 || layer.ID == LayerID)) layer.Draw(canvas);
        }
    }
}
