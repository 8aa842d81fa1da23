// Stand-in for the ThinkGeo map library: the drawing canvas (plain GDI+, world to screen) and extent/scale arithmetic.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace ThinkGeo.MapSuite.Core
{
    public abstract class GeoCanvas
    {
        protected GeoCanvas(Graphics graphics, RectangleShape worldExtent, float width, float height, GeographyUnit mapUnit)
        {
            Graphics = graphics; CurrentWorldExtent = worldExtent; Width = width; Height = height; MapUnit = mapUnit;
        }
        public Graphics Graphics { get; }
        public RectangleShape CurrentWorldExtent { get; }
        public float Width { get; }
        public float Height { get; }
        internal GeographyUnit MapUnit { get; }
        internal double Scale => ExtentHelper.GetScale(CurrentWorldExtent, Width, MapUnit);

        // Screen pixels, clamped so that far-away vertices stay within what GDI+ accepts.
        public PointF ToScreenCoordinate(double worldX, double worldY)
        {
            var e = CurrentWorldExtent;
            double sx = e.Width > 0 ? (worldX - e.MinX) / e.Width * Width : 0;
            double sy = e.Height > 0 ? (e.MaxY - worldY) / e.Height * Height : 0;
            return new PointF(Clamp(sx), Clamp(sy));
        }
        static float Clamp(double v) => double.IsNaN(v) ? 0f : (float)Math.Max(-1e5, Math.Min(1e5, v));

        public void DrawLine(Feature feature, GeoPen linePen, DrawingLevel drawingLevel) => DrawLine(feature?.GetShape(), linePen, drawingLevel);

        // Strokes lines, and the rings of areas.
        public void DrawLine(BaseShape lineShape, GeoPen linePen, DrawingLevel drawingLevel)
        {
            if (lineShape == null || linePen == null) return;
            using (var pen = linePen.ToPen())
            {
                foreach (var part in Lines(lineShape)) if (part.Length > 1) Graphics.DrawLines(pen, part);
                foreach (var ring in Rings(lineShape)) if (ring.Length > 2) Graphics.DrawPolygon(pen, ring);
            }
        }

        // Fills areas (holes left open) and outlines them.
        internal void DrawArea(BaseShape shape, GeoPen outlinePen, GeoBrush fillBrush)
        {
            var rings = Rings(shape).Where(r => r.Length > 2).ToList();
            if (rings.Count == 0) return;
            using (var path = new GraphicsPath(FillMode.Alternate))
            {
                foreach (var r in rings) path.AddPolygon(r);
                if (fillBrush != null) using (var b = fillBrush.ToBrush(path.GetBounds())) Graphics.FillPath(b, path);
                if (outlinePen != null) using (var p = outlinePen.ToPen()) Graphics.DrawPath(p, path);
            }
        }

        internal void DrawError(string message)
        {
            using (var font = new Font("Arial", 9)) Graphics.DrawString(message, font, Brushes.Red, 4, 4);
        }

        PointF[] Screen(IEnumerable<Vertex> vs) => vs.Select(v => ToScreenCoordinate(v.X, v.Y)).ToArray();

        IEnumerable<PointF[]> Lines(BaseShape s)
        {
            if (s is LineShape l) yield return Screen(l.Vertices);
            else if (s is MultilineShape m) foreach (var x in m.Lines) yield return Screen(x.Vertices);
        }

        IEnumerable<PointF[]> Rings(BaseShape s)
        {
            switch (s)
            {
                case RectangleShape r: yield return Screen(r.Corners()); break;
                case PolygonShape p: foreach (var ring in p.Rings) yield return Screen(ring); break;
                case MultipolygonShape m: foreach (var p in m.Polygons) foreach (var ring in p.Rings) yield return Screen(ring); break;
            }
        }
    }

    public class GdiPlusGeoCanvas : GeoCanvas
    {
        /// <summary>
        /// Draws straight onto the given Graphics and uses the world extent exactly as given, so an
        /// extent whose aspect ratio differs from width to height is stretched. Map Suite's
        /// GdiPlusGeoCanvas draws into an image between BeginDrawing and EndDrawing, and first
        /// widens the extent to the screen's aspect ratio.
        /// </summary>
        public GdiPlusGeoCanvas(Graphics graphics, RectangleShape worldExtent, float width, float height, GeographyUnit mapUnit)
            : base(graphics, worldExtent, width, height, mapUnit) { }
    }

    // Scale = ground metres shown per metre of screen, with 96 pixels per inch.
    public static class ExtentHelper
    {
        const double MetersPerPixel = 0.0254 / 96;

        // The extent widened (about its centre) to the screen's aspect ratio.
        public static RectangleShape GetDrawingExtent(RectangleShape worldExtent, float screenWidth, float screenHeight)
        {
            double w = worldExtent.Width, h = worldExtent.Height;
            if (screenWidth <= 0 || screenHeight <= 0 || (w <= 0 && h <= 0)) return worldExtent.Copy();
            double ratio = screenWidth / (double)screenHeight;
            if (h <= 0 || w / h > ratio) h = w / ratio; else w = h * ratio;
            return Centered(worldExtent.CenterX, worldExtent.CenterY, w, h);
        }

        public static double GetScale(RectangleShape worldExtent, float screenWidth, GeographyUnit worldExtentUnit) =>
            worldExtent.Width * GeoMath.MetersPer(worldExtentUnit) / (Math.Max(screenWidth, 1f) * MetersPerPixel);

        // Same centre, width and height for the target scale at this screen size.
        public static RectangleShape ZoomToScale(double targetScale, RectangleShape worldExtent, GeographyUnit worldExtentUnit, float screenWidth, float screenHeight)
        {
            float sw = Math.Max(screenWidth, 1f), sh = Math.Max(screenHeight, 1f);
            double w = targetScale * sw * MetersPerPixel / GeoMath.MetersPer(worldExtentUnit);
            return Centered(worldExtent.CenterX, worldExtent.CenterY, w, w * sh / sw);
        }

        public static PointShape ToWorldCoordinate(RectangleShape worldExtent, float screenX, float screenY, float screenWidth, float screenHeight)
        {
            var e = GetDrawingExtent(worldExtent, screenWidth, screenHeight);
            float sw = Math.Max(screenWidth, 1f), sh = Math.Max(screenHeight, 1f);
            return new PointShape(e.MinX + screenX * e.Width / sw, e.MaxY - screenY * e.Height / sh);
        }

        public static double GetWorldDistanceBetweenTwoScreenPoints(RectangleShape worldExtent, float screenPoint1X, float screenPoint1Y, float screenPoint2X, float screenPoint2Y,
            float screenWidth, float screenHeight, GeographyUnit worldExtentUnit, DistanceUnit distanceUnit)
        {
            var a = ToWorldCoordinate(worldExtent, screenPoint1X, screenPoint1Y, screenWidth, screenHeight);
            var b = ToWorldCoordinate(worldExtent, screenPoint2X, screenPoint2Y, screenWidth, screenHeight);
            return GeoMath.Distance(a, b, worldExtentUnit, distanceUnit);
        }

        internal static RectangleShape Centered(double cx, double cy, double w, double h) => new RectangleShape(cx - w / 2, cy + h / 2, cx + w / 2, cy - h / 2);
    }
}
