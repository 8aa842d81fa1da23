/*
 * Holds the editable symbology of a layer group and turns it into a ThinkGeo style for drawing.
 * Property setters go through Set, which ignores unchanged values, marks the root document
 * modified, raises PropertyChanged and drops the cached style. GeneralMapObjectStyle then rebuilds
 * that style on demand through UpdateCurrentSymbol and the subclass's CreateStyle, with IsActive
 * taken from ShowSymbol. The polyline subclass builds a LineStyle, and the polygon subclass builds
 * an AreaStyle from its outline pen and fill. ReadXml and WriteXml move the same settings to and
 * from attributes of one element through XmlUtil, and each subclass calls the base version first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using LANNOLOR.MapSuite.UserControls.Symbology.Data.Interface;
using ThinkGeo.MapSuite.Core;

namespace LANNOLOR.FloodWorkbenchEditor.Data
{
    /// <summary>
    /// Layer-group symbology: visibility, label settings and the map style built from them
    /// (UpdateCurrentSymbol refreshes GeneralMapObjectStyle).
    /// </summary>
    public abstract class SymbologyStylePropertyPfs : ISymbologyProperty, ISymbologyUIControlData, ISymbologyBasicOptionScope, INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults give a visible symbol with hidden labels; ReadXml uses the same defaults when
        /// an attribute is absent.
        /// </summary>
        private bool showSymbol = true, labelVisible;
        private string labelField = string.Empty;
        private string[] fieldSources = new string[0];
        private Color fontColor = Color.Black;
        private int fontSize = 9;
        /// <summary>
        /// Cached result of CreateStyle; null means stale. Set and ReadXml null it, and the next
        /// read of GeneralMapObjectStyle rebuilds it.
        /// </summary>
        private Style style;

        /// <summary>
        /// Root may be null; Set then skips marking the document modified but still notifies and
        /// invalidates the style.
        /// </summary>
        protected SymbologyStylePropertyPfs(RootPfs root) { Root = root; }

        public event PropertyChangedEventHandler PropertyChanged;

        [Browsable(false)]
        public RootPfs Root { get; private set; }

        /// <summary>Visibility of the whole layer group (also the map-object visibility slot of its node).</summary>
        public bool ShowSymbol { get { return showSymbol; } set { Set(ref showSymbol, value); } }

        /// <summary>The map layers of this model have no labels, so the label group is not editable.</summary>
        public virtual bool LabelStyleEditable { get { return false; } }
        public bool LabelVisible { get { return labelVisible; } set { Set(ref labelVisible, value); } }
        public string LabelField { get { return labelField; } set { Set(ref labelField, value ?? string.Empty); } }
        /// <summary>
        /// Null becomes an empty array, so readers can enumerate without a null check; this
        /// assignment does not go through Set, so it raises no notification.
        /// </summary>
        public string[] FieldSources { get { return fieldSources; } set { fieldSources = value ?? new string[0]; } }
        public Color FontColor { get { return fontColor; } set { Set(ref fontColor, value); } }
        /// <summary>
        /// The size is clamped before comparison, so 100 is stored as 72 and 2 as 4. Setting 80
        /// when the size is already 72 therefore changes nothing and raises no event.
        /// </summary>
        public int FontSize { get { return fontSize; } set { Set(ref fontSize, Math.Max(4, Math.Min(72, value))); } }

        /// <summary>The ThinkGeo style of the map objects (a LineStyle or an AreaStyle).</summary>
        public Style GeneralMapObjectStyle
        {
            get
            {
                // The style is built lazily on first read after any change, so a burst of property
                // edits costs one rebuild.
                if (style == null) UpdateCurrentSymbol();
                return style;
            }
        }

        /// <summary>Rebuilds GeneralMapObjectStyle from the current settings.</summary>
        public void UpdateCurrentSymbol()
        {
            // A fresh style object is built each time rather than mutating the old one, so callers
            // holding the previous instance keep it unchanged.
            Style s = CreateStyle();
            // Visibility is carried on the style itself, which is how ShowSymbol hides the map
            // objects.
            s.IsActive = showSymbol;
            style = s;
        }

        protected abstract Style CreateStyle();

        /// <summary>
        /// Alpha is copied too, so a semi-transparent System.Drawing colour stays semi-transparent
        /// on the map.
        /// </summary>
        protected static GeoColor ToGeoColor(Color c) { return new GeoColor(c.A, c.R, c.G, c.B); }

        protected static GeoPen CreatePen(Color color, float width, LineDashStyle dash)
        {
            GeoPen pen = new GeoPen(ToGeoColor(color), width);
            pen.DashStyle = dash;
            return pen;
        }

        /// <summary>Stores a value, flags the document modified and notifies bindings when it changed.</summary>
        protected bool Set<T>(ref T field, T value, [CallerMemberName] string name = null, string alias = null)
        {
            // Returning early on equal values keeps a no-op assignment from flagging the document
            // modified or firing bindings.
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            // Any stored change invalidates the cached style, including changes to label fields
            // that CreateStyle does not read.
            style = null;
            if (Root != null) Root.SetModified();
            PropertyChangedEventHandler h = PropertyChanged;
            if (h != null)
            {
                h(this, new PropertyChangedEventArgs(name));
                // The alias event lets a view bound to the second name of a shared field refresh
                // too, for example PolylineType when LineStyle changes.
                if (alias != null) h(this, new PropertyChangedEventArgs(alias));
            }
            return true;
        }

        /// <summary>
        /// Fields are assigned directly, bypassing Set, so loading raises no PropertyChanged and
        /// does not mark the document modified.
        /// </summary>
        internal virtual void ReadXml(XElement e)
        {
            showSymbol = XmlUtil.Bool(e, "ShowSymbol", true);
            labelVisible = XmlUtil.Bool(e, "LabelVisible", false);
            labelField = XmlUtil.Str(e, "LabelField");
            fontColor = XmlUtil.Col(e, "FontColor", Color.Black);
            // The same 4 to 72 clamp as the setter, so an out-of-range file value such as 200
            // loads as 72 instead of failing.
            fontSize = Math.Max(4, Math.Min(72, XmlUtil.Int(e, "FontSize", 9)));
            style = null;
        }

        internal virtual void WriteXml(XElement e)
        {
            XmlUtil.Set(e, "ShowSymbol", showSymbol);
            XmlUtil.Set(e, "LabelVisible", labelVisible);
            // An empty label field is omitted; on reading, Str then returns an empty string, so
            // the round trip is preserved.
            if (labelField.Length > 0) XmlUtil.Set(e, "LabelField", labelField);
            XmlUtil.Set(e, "FontColor", fontColor);
            XmlUtil.Set(e, "FontSize", fontSize);
        }

        protected static float ClampThickness(float v)
        {
            // The NaN check is needed because Math.Max and Math.Min propagate NaN, so the clamp
            // alone would store NaN.
            if (float.IsNaN(v)) return 1f;
            // Values are confined to 0.1 to 100, for example 0 becomes 0.1 and 250 becomes 100.
            return Math.Max(0.1f, Math.Min(100f, v));
        }
    }

    /// <summary>
    /// Polyline symbology. Each pair of names used by the views reads and writes one stored value:
    /// PolylineType/LineStyle, PolylineThickness/LineThickness, ArrowPosition/PositionOfArrow,
    /// SymbolColor/GeoPolylineSymbolColor.
    /// </summary>
    public class PolylineSymbologyStylePfs : SymbologyStylePropertyPfs
    {
        private Color color;
        private float thickness;
        private LineDashStyle dash;
        private bool drawArrow;
        private ArrowHeadLocationType arrow = ArrowHeadLocationType.End;
        /// <summary>
        /// Constructor defaults are remembered so ReadXml restores them, not a global colour or
        /// width, when an attribute is missing.
        /// </summary>
        private readonly Color defColor;
        private readonly float defThickness;

        public PolylineSymbologyStylePfs(RootPfs root) : this(root, Color.Blue, 2f) { }

        public PolylineSymbologyStylePfs(RootPfs root, Color color, float thickness) : base(root)
        {
            this.color = defColor = color;
            this.thickness = defThickness = thickness;
            dash = default(LineDashStyle);
        }

        /// <summary>
        /// Notifies under both names, because GeoPolylineSymbolColor is computed from the same
        /// field.
        /// </summary>
        public Color SymbolColor { get { return color; } set { Set(ref color, value, "SymbolColor", "GeoPolylineSymbolColor"); } }
        public GeoColor GeoPolylineSymbolColor { get { return ToGeoColor(color); } }

        public float LineThickness { get { return thickness; } set { Set(ref thickness, ClampThickness(value), "LineThickness", "PolylineThickness"); } }
        /// <summary>
        /// Decimal view of the same float for numeric editors; writes go through LineThickness, so
        /// the clamp and both notifications apply.
        /// </summary>
        public decimal PolylineThickness { get { return (decimal)thickness; } set { LineThickness = (float)value; } }

        public LineDashStyle LineStyle { get { return dash; } set { Set(ref dash, value, "LineStyle", "PolylineType"); } }
        public LineDashStyle PolylineType { get { return dash; } set { LineStyle = value; } }

        public bool DrawDirectionArrow { get { return drawArrow; } set { Set(ref drawArrow, value); } }

        public ArrowHeadLocationType ArrowPosition { get { return arrow; } set { Set(ref arrow, value, "ArrowPosition", "PositionOfArrow"); } }
        /// <summary>
        /// Converts between the two enums by numeric value, so each member maps to the member with
        /// the same underlying number.
        /// </summary>
        public PositionOfArrow PositionOfArrow { get { return (PositionOfArrow)(int)arrow; } set { ArrowPosition = (ArrowHeadLocationType)(int)value; } }

        /// <summary>
        /// Direction-arrow settings do not take part in the pen; only colour, width and dash shape
        /// the LineStyle.
        /// </summary>
        protected override Style CreateStyle() { return new LineStyle(CreatePen(color, thickness, dash)); }

        internal override void ReadXml(XElement e)
        {
            // Base settings are read first and clear the cached style; the fields below are set
            // before any rebuild can happen.
            base.ReadXml(e);
            color = XmlUtil.Col(e, "Color", defColor);
            // The file value is clamped like the setter, and NaN becomes 1.
            thickness = ClampThickness((float)XmlUtil.Dbl(e, "Thickness", defThickness));
            dash = XmlUtil.Enum(e, "DashStyle", default(LineDashStyle));
            drawArrow = XmlUtil.Bool(e, "DrawDirectionArrow", false);
            arrow = XmlUtil.Enum(e, "ArrowPosition", ArrowHeadLocationType.End);
        }

        internal override void WriteXml(XElement e)
        {
            base.WriteXml(e);
            XmlUtil.Set(e, "Color", color);
            XmlUtil.Set(e, "Thickness", thickness);
            XmlUtil.Set(e, "DashStyle", dash);
            XmlUtil.Set(e, "DrawDirectionArrow", drawArrow);
            XmlUtil.Set(e, "ArrowPosition", arrow);
        }
    }

    /// <summary>Polygon symbology: fill, outline colour, outline thickness and dash style.</summary>
    public class PolygonSymbologyStylePfs : SymbologyStylePropertyPfs
    {
        private Color fill, outline;
        private float thickness;
        private LineDashStyle dash;
        private readonly Color defFill, defOutline;

        /// <summary>
        /// The default fill is grey at alpha 128 of 255, roughly half transparent, with a black
        /// outline.
        /// </summary>
        public PolygonSymbologyStylePfs(RootPfs root) : this(root, Color.FromArgb(128, Color.Gray), Color.Black) { }

        public PolygonSymbologyStylePfs(RootPfs root, Color fill, Color outline) : base(root)
        {
            this.fill = defFill = fill;
            this.outline = defOutline = outline;
            thickness = 1f;
            dash = default(LineDashStyle);
        }

        public Color FillColor { get { return fill; } set { Set(ref fill, value); } }
        public Color OutlineColor { get { return outline; } set { Set(ref outline, value); } }
        public float LineThickness { get { return thickness; } set { Set(ref thickness, ClampThickness(value)); } }
        public LineDashStyle OutlineStyle { get { return dash; } set { Set(ref dash, value); } }

        protected override Style CreateStyle()
        {
            return new AreaStyle(CreatePen(outline, thickness, dash), new GeoSolidBrush(ToGeoColor(fill)));
        }

        /// <summary>Style for line features of a layer drawn with this symbology (outline pen).</summary>
        public LineStyle CreateOutlineLineStyle()
        {
            // The style is built on each call and not cached, but like the main style its
            // visibility follows ShowSymbol.
            LineStyle s = new LineStyle(CreatePen(outline, thickness, dash));
            s.IsActive = ShowSymbol;
            return s;
        }

        internal override void ReadXml(XElement e)
        {
            base.ReadXml(e);
            fill = XmlUtil.Col(e, "FillColor", defFill);
            outline = XmlUtil.Col(e, "OutlineColor", defOutline);
            // An absent thickness falls back to 1, matching the constructor, and is clamped like
            // the setter.
            thickness = ClampThickness((float)XmlUtil.Dbl(e, "Thickness", 1));
            dash = XmlUtil.Enum(e, "DashStyle", default(LineDashStyle));
        }

        internal override void WriteXml(XElement e)
        {
            base.WriteXml(e);
            XmlUtil.Set(e, "FillColor", fill);
            XmlUtil.Set(e, "OutlineColor", outline);
            XmlUtil.Set(e, "Thickness", thickness);
            XmlUtil.Set(e, "DashStyle", dash);
        }
    }
}
