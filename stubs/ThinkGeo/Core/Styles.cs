// Stand-in for the ThinkGeo map library: colours, pens, brushes, fonts, styles and the legend adornment, drawn with System.Drawing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace ThinkGeo.MapSuite.Core
{
    public enum LineDashStyle { Solid, Dash, Dot, DashDot, DashDotDot }
    public enum PointSymbolType { Circle, Square, Triangle, Cross }
    [Flags] public enum DrawingFontStyles { Regular = 0, Bold = 1, Italic = 2, Underline = 4, Strikeout = 8 }
    public enum DrawingLevel { LevelOne }
    public enum SplineType { Default, StandardSplining }
    public enum LabelOverlappingRule { NoOverlapping, AllowOverlapping }
    public enum AdornmentLocation { UpperLeft, UpperCenter, UpperRight, CenterLeft, Center, CenterRight, LowerLeft, LowerCenter, LowerRight }

    public struct GeoColor
    {
        public GeoColor(int alpha, int red, int green, int blue)
        {
            AlphaComponent = (byte)alpha; RedComponent = (byte)red; GreenComponent = (byte)green; BlueComponent = (byte)blue;
        }
        public GeoColor(int alpha, GeoColor fromColor) : this(alpha, fromColor.RedComponent, fromColor.GreenComponent, fromColor.BlueComponent) { }
        public byte AlphaComponent { get; }
        public byte RedComponent { get; }
        public byte GreenComponent { get; }
        public byte BlueComponent { get; }

        public static GeoColor FromArgb(int alpha, int red, int green, int blue) => new GeoColor(alpha, red, green, blue);
        public static GeoColor FromArgb(int alpha, GeoColor fromColor) => new GeoColor(alpha, fromColor);
        internal static GeoColor From(Color c) => new GeoColor(c.A, c.R, c.G, c.B);
        internal Color ToColor() => Color.FromArgb(AlphaComponent, RedComponent, GreenComponent, BlueComponent);

        // Colours of the base colour's saturation and brightness with hues spread evenly round the circle.
        public static GeoColor[] GetColorsInQualityFamily(GeoColor baseColor, int numberOfColors)
        {
            var c = baseColor.ToColor();
            float s = c.GetSaturation(), l = c.GetBrightness(), h0 = c.GetHue();
            var result = new GeoColor[Math.Max(0, numberOfColors)];
            for (int i = 0; i < result.Length; i++) result[i] = FromHsl(baseColor.AlphaComponent, (h0 + 360f * i / result.Length) % 360f, s, l);
            return result;
        }

        static GeoColor FromHsl(int a, float h, float s, float l)
        {
            float q = l < 0.5f ? l * (1 + s) : l + s - l * s, p = 2 * l - q;
            Func<float, int> ch = t =>
            {
                t = (t % 1 + 1) % 1;
                float v = t < 1f / 6 ? p + (q - p) * 6 * t : t < 0.5f ? q : t < 2f / 3 ? p + (q - p) * (2f / 3 - t) * 6 : p;
                return (int)Math.Round(v * 255);
            };
            return new GeoColor(a, ch(h / 360 + 1f / 3), ch(h / 360), ch(h / 360 - 1f / 3));
        }

        public static class SimpleColors
        {
            public static GeoColor Black => From(Color.Black);
            public static GeoColor Green => From(Color.Lime);
            public static GeoColor Orange => From(Color.Orange);
            public static GeoColor Red => From(Color.Red);
            public static GeoColor Transparent => new GeoColor(0, 255, 255, 255);
        }

        public static class StandardColors
        {
            public static GeoColor Blue => From(Color.Blue);
            public static GeoColor Brown => From(Color.Brown);
            public static GeoColor Red => From(Color.Red);
            public static GeoColor White => From(Color.White);
        }
    }

    public class GeoPen
    {
        public GeoPen(GeoColor color) : this(color, 1) { }
        public GeoPen(GeoColor color, float width) { Color = color; Width = width; }
        public GeoColor Color { get; set; }
        public float Width { get; set; }
        public LineDashStyle DashStyle { get; set; }
        internal Pen ToPen() => new Pen(Color.ToColor(), Math.Max(Width, 0.1f)) { DashStyle = (DashStyle)(int)DashStyle, LineJoin = LineJoin.Round };
    }

    public abstract class GeoBrush
    {
        internal abstract Brush ToBrush(RectangleF area);
    }

    public class GeoSolidBrush : GeoBrush
    {
        public GeoSolidBrush(GeoColor color) { Color = color; }
        public GeoColor Color { get; set; }
        internal override Brush ToBrush(RectangleF area) => new SolidBrush(Color.ToColor());
    }

    internal sealed class GeoLinearGradientBrush : GeoBrush
    {
        readonly GeoColor from, to; readonly float angle;
        internal GeoLinearGradientBrush(GeoColor from, GeoColor to, float angle) { this.from = from; this.to = to; this.angle = angle; }
        internal override Brush ToBrush(RectangleF area)
        {
            if (area.Width < 1 || area.Height < 1) return new SolidBrush(from.ToColor());
            area.Inflate(1, 1);
            return new LinearGradientBrush(area, from.ToColor(), to.ToColor(), angle);
        }
    }

    public class GeoFont
    {
        public GeoFont() : this("Arial", 9) { }
        public GeoFont(string fontName, float size) : this(fontName, size, DrawingFontStyles.Regular) { }
        public GeoFont(string fontName, float size, DrawingFontStyles fontStyle) { FontName = fontName; Size = size; Style = fontStyle; }
        public string FontName { get; set; }
        public float Size { get; set; }
        public DrawingFontStyles Style { get; set; }
        internal Font ToFont() => new Font(FontName ?? "Arial", Size > 0 ? Size : 9, (FontStyle)(int)Style);
    }

    // Screen area taken by a drawn label.
    public class SimpleCandidate
    {
        internal RectangleF Area;
    }

    public abstract class Style
    {
        protected Style() { IsActive = true; RequiredColumnNames = new Collection<string>(); }
        public bool IsActive { get; set; }
        // Columns the style reads from Feature.ColumnValues (the layers hand out every column).
        public Collection<string> RequiredColumnNames { get; }

        internal void Draw(IEnumerable<Feature> features, GeoCanvas canvas, Collection<SimpleCandidate> labelsInThisLayer, Collection<SimpleCandidate> labelsInAllLayers)
        {
            if (IsActive) DrawCore(features, canvas, labelsInThisLayer, labelsInAllLayers);
        }
        protected abstract void DrawCore(IEnumerable<Feature> features, GeoCanvas canvas, Collection<SimpleCandidate> labelsInThisLayer, Collection<SimpleCandidate> labelsInAllLayers);
        // Legend swatch in screen pixels.
        internal virtual void DrawSample(GeoCanvas canvas, RectangleF area) { }
    }

    public class LineStyle : Style
    {
        public LineStyle() { }
        public LineStyle(GeoPen outerPen) { OuterPen = outerPen; }
        public LineStyle(GeoPen outerPen, GeoPen innerPen) : this(outerPen) { InnerPen = innerPen; }
        public LineStyle(GeoPen outerPen, GeoPen innerPen, GeoPen centerPen) : this(outerPen, innerPen) { CenterPen = centerPen; }
        public GeoPen OuterPen { get; set; }
        public GeoPen InnerPen { get; set; }
        public GeoPen CenterPen { get; set; }

        // Every feature with the outer pen, then with the inner pen, then with the centre pen.
        protected override void DrawCore(IEnumerable<Feature> features, GeoCanvas canvas, Collection<SimpleCandidate> labelsInThisLayer, Collection<SimpleCandidate> labelsInAllLayers)
        {
            var list = features.ToList();
            foreach (var pen in new[] { OuterPen, InnerPen, CenterPen })
                if (pen != null) foreach (var f in list) canvas.DrawLine(f, pen, DrawingLevel.LevelOne);
        }

        internal override void DrawSample(GeoCanvas canvas, RectangleF area)
        {
            foreach (var pen in new[] { OuterPen, InnerPen, CenterPen }.Where(p => p != null))
                using (var p = pen.ToPen()) canvas.Graphics.DrawLine(p, area.Left, area.Top + area.Height / 2, area.Right, area.Top + area.Height / 2);
        }
    }

    public class AreaStyle : Style
    {
        public AreaStyle(GeoBrush fillSolidBrush) { FillBrush = fillSolidBrush; }
        public AreaStyle(GeoPen outlinePen, GeoSolidBrush fillSolidBrush) { OutlinePen = outlinePen; FillBrush = fillSolidBrush; }
        public GeoPen OutlinePen { get; set; }
        internal GeoBrush FillBrush;

        protected override void DrawCore(IEnumerable<Feature> features, GeoCanvas canvas, Collection<SimpleCandidate> labelsInThisLayer, Collection<SimpleCandidate> labelsInAllLayers)
        {
            foreach (var f in features) canvas.DrawArea(f.GetShape(), OutlinePen, FillBrush);
        }

        internal override void DrawSample(GeoCanvas canvas, RectangleF area)
        {
            if (FillBrush != null) using (var b = FillBrush.ToBrush(area)) canvas.Graphics.FillRectangle(b, area);
            if (OutlinePen != null) using (var p = OutlinePen.ToPen()) canvas.Graphics.DrawRectangle(p, area.X, area.Y, area.Width, area.Height);
        }
    }

    public class PointStyle : Style
    {
        public PointStyle(PointSymbolType symbolType, GeoSolidBrush symbolSolidBrush, GeoPen symbolPen, float symbolSize)
        {
            symbol = symbolType; brush = symbolSolidBrush; pen = symbolPen; size = symbolSize;
        }
        readonly PointSymbolType symbol; readonly GeoSolidBrush brush; readonly GeoPen pen; readonly float size;

        protected override void DrawCore(IEnumerable<Feature> features, GeoCanvas canvas, Collection<SimpleCandidate> labelsInThisLayer, Collection<SimpleCandidate> labelsInAllLayers)
        {
            foreach (var f in features)
            {
                var s = f.GetShape();
                var points = s is PointShape p ? new[] { p } : s is MultipointShape m ? m.Points.ToArray() : new PointShape[0];
                foreach (var pt in points) DrawSymbol(canvas, canvas.ToScreenCoordinate(pt.X, pt.Y));
            }
        }

        internal override void DrawSample(GeoCanvas canvas, RectangleF area) => DrawSymbol(canvas, new PointF(area.X + area.Width / 2, area.Y + area.Height / 2));

        void DrawSymbol(GeoCanvas canvas, PointF c)
        {
            var g = canvas.Graphics; float r = size / 2;
            var box = new RectangleF(c.X - r, c.Y - r, size, size);
            var tri = new[] { new PointF(c.X, c.Y - r), new PointF(c.X + r, c.Y + r), new PointF(c.X - r, c.Y + r) };
            using (var b = brush?.ToBrush(box)) using (var p = pen?.ToPen())
            {
                switch (symbol)
                {
                    case PointSymbolType.Circle: if (b != null) g.FillEllipse(b, box); if (p != null) g.DrawEllipse(p, box); break;
                    case PointSymbolType.Square: if (b != null) g.FillRectangle(b, box); if (p != null) g.DrawRectangle(p, box.X, box.Y, box.Width, box.Height); break;
                    case PointSymbolType.Triangle: if (b != null) g.FillPolygon(b, tri); if (p != null) g.DrawPolygon(p, tri); break;
                    case PointSymbolType.Cross:
                        using (var cp = p ?? new Pen(b is SolidBrush sb ? sb.Color : Color.Black))
                        { g.DrawLine(cp, c.X - r, c.Y, c.X + r, c.Y); g.DrawLine(cp, c.X, c.Y - r, c.X, c.Y + r); }
                        break;
                }
            }
        }
    }

    public class TextStyle : Style
    {
        // For features textColumnName names the column holding the label; a legend item shows it as the text itself.
        public TextStyle(string textColumnName, GeoFont textFont, GeoSolidBrush textSolidBrush)
        {
            TextColumnName = textColumnName; Font = textFont ?? new GeoFont(); Brush = textSolidBrush;
            if (textColumnName != null) RequiredColumnNames.Add(textColumnName);
        }
        public string TextColumnName { get; private set; } internal readonly GeoFont Font; internal readonly GeoSolidBrush Brush;
        /// <summary>
        /// This stub stores TextLineSegmentRatio, SplineType and ForceHorizontalLabelForLine but
        /// never reads them, whereas ThinkGeo uses them to fit and bend labels along lines. Every
        /// label here is drawn horizontally, centred on the point LabelPoint picks and shifted by
        /// YOffsetInPixel.
        /// </summary>
        public double TextLineSegmentRatio { get; set; }
        public SplineType SplineType { get; set; }
        public LabelOverlappingRule OverlappingRule { get; set; }
        public float YOffsetInPixel { get; set; }
        public bool ForceHorizontalLabelForLine { get; set; }

        protected override void DrawCore(IEnumerable<Feature> features, GeoCanvas canvas, Collection<SimpleCandidate> labelsInThisLayer, Collection<SimpleCandidate> labelsInAllLayers)
        {
            using (var font = Font.ToFont()) using (var brush = (Brush ?? new GeoSolidBrush(GeoColor.SimpleColors.Black)).ToBrush(RectangleF.Empty))
                foreach (var f in features)
                {
                    if (TextColumnName == null || !f.ColumnValues.TryGetValue(TextColumnName, out var text) || string.IsNullOrEmpty(text)) continue;
                    var anchor = LabelPoint(f.GetShape());
                    if (anchor == null) continue;
                    var pt = canvas.ToScreenCoordinate(anchor.Value.X, anchor.Value.Y);
                    var size = canvas.Graphics.MeasureString(text, font);
                    var area = new RectangleF(pt.X - size.Width / 2, pt.Y - size.Height / 2 + YOffsetInPixel, size.Width, size.Height);
                    if (!area.IntersectsWith(new RectangleF(0, 0, canvas.Width, canvas.Height))) continue;
                    if (OverlappingRule == LabelOverlappingRule.NoOverlapping && labelsInAllLayers != null && labelsInAllLayers.Any(l => l.Area.IntersectsWith(area))) continue;
                    canvas.Graphics.DrawString(text, font, brush, area.Location);
                    var candidate = new SimpleCandidate { Area = area };
                    labelsInThisLayer?.Add(candidate); labelsInAllLayers?.Add(candidate);
                }
        }

        static Vertex? LabelPoint(BaseShape s)
        {
            switch (s)
            {
                case PointShape p: return new Vertex(p.X, p.Y);
                case LineShape l when l.Vertices.Count > 0: return l.Vertices[l.Vertices.Count / 2];
                case MultilineShape m when m.Lines.Count > 0: return LabelPoint(m.Lines[0]);
                default: var b = s?.Bounds(); return b == null ? (Vertex?)null : new Vertex(b.CenterX, b.CenterY);
            }
        }

        internal void DrawLegendText(GeoCanvas canvas, PointF at)
        {
            using (var font = Font.ToFont()) using (var brush = (Brush ?? new GeoSolidBrush(GeoColor.SimpleColors.Black)).ToBrush(RectangleF.Empty))
                canvas.Graphics.DrawString(TextColumnName ?? "", font, brush, at);
        }

        internal SizeF MeasureLegendText(Graphics g)
        {
            using (var font = Font.ToFont()) return g.MeasureString(TextColumnName ?? "", font);
        }
    }

    // Draws each feature with the style of the item whose value equals the feature's ColumnName value.
    public class ValueStyle : Style
    {
        string columnName;
        public ValueStyle() { ValueItems = new Collection<ValueItem>(); }
        public string ColumnName
        {
            get => columnName;
            set { columnName = value; if (value != null && !RequiredColumnNames.Contains(value)) RequiredColumnNames.Add(value); }
        }
        public Collection<ValueItem> ValueItems { get; }

        protected override void DrawCore(IEnumerable<Feature> features, GeoCanvas canvas, Collection<SimpleCandidate> labelsInThisLayer, Collection<SimpleCandidate> labelsInAllLayers)
        {
            var list = features.ToList();
            foreach (var item in ValueItems.Where(i => i?.Style != null))
            {
                var match = list.Where(f => columnName != null && f.ColumnValues.TryGetValue(columnName, out var v) && v == item.Value).ToList();
                if (match.Count > 0) item.Style.Draw(match, canvas, labelsInThisLayer, labelsInAllLayers);
            }
        }
    }

    public class ValueItem
    {
        public ValueItem(string value, Style style) { Value = value; Style = style; }
        internal readonly string Value; internal readonly Style Style;
    }

    public static class AreaStyles
    {
        public static AreaStyle CreateLinearGradientStyle(GeoColor fromColor, GeoColor toColor, float angle, GeoColor outlineColor) =>
            new AreaStyle(new GeoLinearGradientBrush(fromColor, toColor, angle)) { OutlinePen = new GeoPen(outlineColor) };
        public static AreaStyle CreateSimpleAreaStyle(GeoColor fillColor, GeoColor outlineColor) =>
            new AreaStyle(new GeoPen(outlineColor), new GeoSolidBrush(fillColor));
    }

    public static class PointStyles
    {
        public static PointStyle Capital3 => new PointStyle(PointSymbolType.Square, new GeoSolidBrush(GeoColor.StandardColors.White), new GeoPen(GeoColor.SimpleColors.Black, 1), 7);
    }

    public class LegendItem
    {
        public TextStyle TextStyle { get; set; }
        public Style ImageStyle { get; set; }
        public float ImageRightPadding { get; set; }
        public float ImageLeftPadding { get; set; }
    }

    // A legend box of a title row and item rows (swatch and text), anchored to a corner of the map.
    public class LegendAdornmentLayer : Layer
    {
        const float Swatch = 16, Margin = 5;
        public LegendAdornmentLayer() { LegendItems = new Collection<LegendItem>(); }
        public AreaStyle BackgroundMask { get; set; }
        public float YOffsetInPixel { get; set; }
        public AdornmentLocation Location { get; set; }
        public LegendItem Title { get; set; }
        public Collection<LegendItem> LegendItems { get; }
        // Fixed box height in pixels; 0 fits the rows.
        public float Height { get; set; }

        protected override void DrawCore(GeoCanvas canvas, Collection<SimpleCandidate> labelsInAllLayers)
        {
            var g = canvas.Graphics;
            var rows = new[] { Title }.Concat(LegendItems).Where(r => r != null).ToList();
            if (rows.Count == 0) return;
            var sizes = rows.Select(r =>
            {
                var t = r.TextStyle?.MeasureLegendText(g) ?? SizeF.Empty;
                float img = r.ImageStyle == null ? 0 : r.ImageLeftPadding + Swatch + r.ImageRightPadding;
                return new SizeF(img + t.Width, Math.Max(t.Height, r.ImageStyle == null ? 0 : Swatch) + 2);
            }).ToList();
            float w = sizes.Max(s => s.Width) + 2 * Margin, h = Height > 0 ? Height : sizes.Sum(s => s.Height) + 2 * Margin;
            int col = (int)Location % 3, row = (int)Location / 3;
            float x = col == 0 ? 0 : col == 1 ? (canvas.Width - w) / 2 : canvas.Width - w;
            float y = (row == 0 ? 0 : row == 1 ? (canvas.Height - h) / 2 : canvas.Height - h) + YOffsetInPixel;
            BackgroundMask?.DrawSample(canvas, new RectangleF(x, y, w, h));
            float cy = y + Margin;
            for (int i = 0; i < rows.Count; i++)
            {
                var r = rows[i]; float cx = x + Margin;
                if (r.ImageStyle != null)
                {
                    cx += r.ImageLeftPadding;
                    r.ImageStyle.DrawSample(canvas, new RectangleF(cx, cy + (sizes[i].Height - Swatch) / 2, Swatch, Swatch));
                    cx += Swatch + r.ImageRightPadding;
                }
                r.TextStyle?.DrawLegendText(canvas, new PointF(cx, cy + 1));
                cy += sizes[i].Height;
            }
        }
    }
}
