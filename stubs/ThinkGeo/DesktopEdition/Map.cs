// Stand-in for the ThinkGeo map library: the WinForms map control, its overlays and the pan/zoom interaction.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using ThinkGeo.MapSuite.Core;

namespace ThinkGeo.MapSuite.Core
{
    public enum DrawingQuality { Default, HighQuality, HighSpeed }
    public enum MapResizeMode { PreserveScale, PreserveScaleAndCenter }
}

namespace ThinkGeo.MapSuite.DesktopEdition
{
    public enum MapFocusMode { Default, None }
    public enum MapThreadingMode { Default }
    public enum ZoomLevelSnappingMode { Default, None }
    public enum MapPanMode { Default, Disabled }
    public enum MapLeftClickDragMode { Default, Disabled }
    public enum MapDoubleLeftClickMode { Default, Disabled, CancelCurrentActionsHandling }
    public enum MapDoubleRightClickMode { Default, Disabled, CancelCurrentActionsHandling }
    public enum MapMouseButton { None, Left, Right, Middle, XButton1, XButton2 }

    public class CurrentExtentChangedWinformsMapEventArgs : EventArgs { }

    public class CurrentScaleChangedWinformsMapEventArgs : EventArgs
    {
        public CurrentScaleChangedWinformsMapEventArgs(double currentScale) { CurrentScale = currentScale; }
        public double CurrentScale { get; }
    }

    public abstract class Overlay
    {
        protected Overlay() { IsVisible = true; }
        public string Name { get; set; }
        public bool IsVisible { get; set; }
        protected virtual void DrawCore(GeoCanvas canvas) { }
        internal void Draw(GeoCanvas canvas) => DrawCore(canvas);
    }

    public class LayerOverlay : Overlay
    {
        public GeoCollection<Layer> Layers { get; } = new GeoCollection<Layer>();
        public DrawingExceptionMode DrawingExceptionMode { get; set; }

        // Visible layers in order; each is opened on first draw and left open.
        protected override void DrawCore(GeoCanvas canvas)
        {
            // The layers are drawn straight onto one canvas with no tiling or tile cache, unlike
            // the library's LayerOverlay, which draws in tiles by default.
            var labels = new Collection<SimpleCandidate>();
            foreach (var layer in Layers.ToArray())
            {
                if (layer == null || !layer.IsVisible) continue;
                try { layer.Open(); layer.Draw(canvas, labels); }
                catch (Exception e) when (DrawingExceptionMode == DrawingExceptionMode.DrawException) { canvas.DrawError(layer.Name + ": " + e.Message); }
            }
        }
    }

    public class AdornmentOverlay : Overlay
    {
        public GeoCollection<Layer> Layers { get; } = new GeoCollection<Layer>();
        protected override void DrawCore(GeoCanvas canvas)
        {
            foreach (var layer in Layers.ToArray()) layer?.Draw(canvas, new Collection<SimpleCandidate>());
        }
    }

    public class BackgroundOverlay : Overlay
    {
        public GeoBrush BackgroundBrush { get; set; } = new GeoSolidBrush(GeoColor.StandardColors.White);
        protected override void DrawCore(GeoCanvas canvas)
        {
            var area = new RectangleF(0, 0, canvas.Width, canvas.Height);
            if (BackgroundBrush != null) using (var b = BackgroundBrush.ToBrush(area)) canvas.Graphics.FillRectangle(b, area);
        }
    }

    public class InteractionArguments
    {
        internal float ScreenX, ScreenY;
        internal MapMouseButton MouseButton;
        internal int WheelDelta;
    }

    public class InteractiveResult { }

    public class PanAndTrackZoomState
    {
        // True turns the current left drag into a zoom box.
        public bool IsLeftClickDragKeyPressed { get; set; }
        internal bool IsMouseDown;
        internal PointF Start, Current;
        internal RectangleShape StartExtent;
    }

    // Left drag pans; with the drag key held (or IsLeftClickDragKeyPressed set) it draws a box and zooms to it; the wheel zooms about the cursor.
    public class ExtentInteractiveOverlay : Overlay
    {
        public ExtentInteractiveOverlay()
        {
            LeftClickDragKey = Keys.Shift;
            PanAndTrackZoomState = new PanAndTrackZoomState();
        }
        internal WinformsMap Map;
        public MapPanMode PanMode { get; set; }
        public MapLeftClickDragMode LeftClickDragMode { get; set; }
        public Keys LeftClickDragKey { get; set; }
        public MapDoubleLeftClickMode DoubleLeftClickMode { get; set; }
        public MapDoubleRightClickMode DoubleRightClickMode { get; set; }
        public PanAndTrackZoomState PanAndTrackZoomState { get; }

        internal InteractiveResult MouseDown(InteractionArguments a) => MouseDownCore(a);
        internal InteractiveResult MouseUp(InteractionArguments a) => MouseUpCore(a);

        protected virtual InteractiveResult MouseDownCore(InteractionArguments interactionArguments)
        {
            var s = PanAndTrackZoomState;
            if (interactionArguments.MouseButton != MapMouseButton.Left || Map == null) return new InteractiveResult();
            s.IsMouseDown = true;
            s.Start = s.Current = new PointF(interactionArguments.ScreenX, interactionArguments.ScreenY);
            s.StartExtent = Map.CurrentExtent;
            s.IsLeftClickDragKeyPressed = LeftClickDragMode != MapLeftClickDragMode.Disabled && LeftClickDragKey != Keys.None
                && (Control.ModifierKeys & LeftClickDragKey) == LeftClickDragKey;
            return new InteractiveResult();
        }

        internal void MouseMove(InteractionArguments a)
        {
            var s = PanAndTrackZoomState;
            if (!s.IsMouseDown || Map == null) return;
            s.Current = new PointF(a.ScreenX, a.ScreenY);
            if (!s.IsLeftClickDragKeyPressed && PanMode != MapPanMode.Disabled)
            {
                var e = s.StartExtent;
                double dx = (s.Current.X - s.Start.X) * e.Width / Math.Max(1, Map.Width), dy = (s.Current.Y - s.Start.Y) * e.Height / Math.Max(1, Map.Height);
                Map.PanPreview = new RectangleShape(e.MinX - dx, e.MaxY + dy, e.MaxX - dx, e.MinY + dy);
            }
            Map.Invalidate();
        }

        protected virtual InteractiveResult MouseUpCore(InteractionArguments interactionArguments)
        {
            var s = PanAndTrackZoomState;
            if (!s.IsMouseDown || Map == null) return new InteractiveResult();
            s.IsMouseDown = false;
            s.Current = new PointF(interactionArguments.ScreenX, interactionArguments.ScreenY);
            if (s.IsLeftClickDragKeyPressed)
            {
                var r = TrackRectangle();
                if (r.Width >= 3 && r.Height >= 3)
                {
                    var ul = ExtentHelper.ToWorldCoordinate(s.StartExtent, r.Left, r.Top, Map.Width, Map.Height);
                    var lr = ExtentHelper.ToWorldCoordinate(s.StartExtent, r.Right, r.Bottom, Map.Width, Map.Height);
                    Map.SetExtent(new RectangleShape(ul.X, ul.Y, lr.X, lr.Y), true);
                }
            }
            else if (Map.PanPreview != null) Map.SetExtent(Map.PanPreview, true);
            Map.PanPreview = null;
            s.IsLeftClickDragKeyPressed = false;
            Map.Invalidate();
            return new InteractiveResult();
        }

        // One wheel notch halves or doubles the scale, keeping the world point under the cursor in place.
        internal void MouseWheel(InteractionArguments a)
        {
            if (Map == null || a.WheelDelta == 0) return;
            ZoomAbout(a, a.WheelDelta > 0 ? 0.5 : 2);
        }

        internal void MouseDoubleClick(InteractionArguments a)
        {
            if (Map == null) return;
            if (a.MouseButton == MapMouseButton.Left && DoubleLeftClickMode == MapDoubleLeftClickMode.Default) ZoomAbout(a, 0.5);
            else if (a.MouseButton == MapMouseButton.Right && DoubleRightClickMode == MapDoubleRightClickMode.Default) ZoomAbout(a, 2);
        }

        void ZoomAbout(InteractionArguments a, double factor)
        {
            var e = Map.CurrentExtent;
            var p = ExtentHelper.ToWorldCoordinate(e, a.ScreenX, a.ScreenY, Map.Width, Map.Height);
            Map.SetExtent(new RectangleShape(p.X - (p.X - e.MinX) * factor, p.Y + (e.MaxY - p.Y) * factor, p.X + (e.MaxX - p.X) * factor, p.Y - (p.Y - e.MinY) * factor), true);
        }

        RectangleF TrackRectangle()
        {
            var s = PanAndTrackZoomState;
            return RectangleF.FromLTRB(Math.Min(s.Start.X, s.Current.X), Math.Min(s.Start.Y, s.Current.Y), Math.Max(s.Start.X, s.Current.X), Math.Max(s.Start.Y, s.Current.Y));
        }

        // The zoom box while it is dragged.
        protected override void DrawCore(GeoCanvas canvas)
        {
            var s = PanAndTrackZoomState;
            if (!s.IsMouseDown || !s.IsLeftClickDragKeyPressed) return;
            var r = TrackRectangle();
            using (var fill = new SolidBrush(Color.FromArgb(50, 0, 0, 255))) canvas.Graphics.FillRectangle(fill, r);
            using (var pen = new Pen(Color.FromArgb(200, 0, 0, 255)) { DashStyle = DashStyle.Dash }) canvas.Graphics.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
        }
    }

    // The map control: keeps extent and scale consistent with its pixel size and MapUnit, and paints its overlays with GDI+.
    public class WinformsMap : Control
    {
        RectangleShape extent = new RectangleShape(-180, 90, 180, -90);
        readonly List<RectangleShape> history = new List<RectangleShape>();
        int historyIndex = -1, lastWidth = 1;
        ExtentInteractiveOverlay extentOverlay;
        internal RectangleShape PanPreview;

        public WinformsMap()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            BackColor = Color.White;
            MaximumScale = double.MaxValue;
            SmoothingMode = SmoothingMode.Default;
            CompositingQuality = CompositingQuality.Default;
            TextRenderingHint = TextRenderingHint.SystemDefault;
            ZoomLevelSet = new ZoomLevelSet();
            Overlays = new GeoCollection<Overlay>();
            BackgroundOverlay = new BackgroundOverlay();
            ExtentOverlay = new ExtentInteractiveOverlay();
        }

        public CompositingQuality CompositingQuality { get; set; }
        public SmoothingMode SmoothingMode { get; set; }
        public TextRenderingHint TextRenderingHint { get; set; }
        public DrawingQuality DrawingQuality { get; set; }
        public MapFocusMode MapFocusMode { get; set; }
        public MapResizeMode MapResizeMode { get; set; }
        public MapThreadingMode ThreadingMode { get; set; }
        /// <summary>
        /// This value is stored but never read: this stub never snaps the scale to ZoomLevelSet,
        /// while the library, in Default mode, snaps each new scale to the nearest zoom level.
        /// </summary>
        public ZoomLevelSnappingMode ZoomLevelSnapping { get; set; }
        public GeographyUnit MapUnit { get; set; }
        public double MaximumScale { get; set; }
        public double MinimumScale { get; set; }
        public ZoomLevelSet ZoomLevelSet { get; }
        public GeoCollection<Overlay> Overlays { get; }
        public BackgroundOverlay BackgroundOverlay { get; }
        public ExtentInteractiveOverlay ExtentOverlay
        {
            get => extentOverlay;
            set { extentOverlay = value; if (value != null) value.Map = this; }
        }

        public event EventHandler<CurrentExtentChangedWinformsMapEventArgs> CurrentExtentChanged;
        public event EventHandler<CurrentScaleChangedWinformsMapEventArgs> CurrentScaleChanged;

        int W => Math.Max(1, Width);
        int H => Math.Max(1, Height);

        public RectangleShape CurrentExtent { get => extent.Copy(); set => SetExtent(value, true); }

        // Setting the scale keeps the centre of the current extent.
        public double CurrentScale
        {
            get => ExtentHelper.GetScale(extent, W, MapUnit);
            set => SetExtent(ExtentHelper.ZoomToScale(value, extent, MapUnit, W, H), true);
        }

        public void ZoomIn(int percentage) =>
            SetExtent(ExtentHelper.ZoomToScale(CurrentScale * (100 - Math.Max(0, Math.Min(percentage, 99))) / 100.0, extent, MapUnit, W, H), true);

        public void ZoomOut(int percentage) =>
            SetExtent(ExtentHelper.ZoomToScale(CurrentScale * (100 + Math.Max(0, percentage)) / 100.0, extent, MapUnit, W, H), true);

        public void ZoomToPreviousExtent() { if (historyIndex > 0) SetExtent(history[--historyIndex], false); }
        public void ZoomToNextExtent() { if (historyIndex < history.Count - 1) SetExtent(history[++historyIndex], false); }

        // Every overlay is repainted.
        public void Refresh(Overlay overlay) => Refresh();
        /// <summary>
        /// The library redraws only the overlays it is given; this stub invalidates the whole
        /// control whatever is passed.
        /// </summary>
        public void Refresh(IEnumerable<Overlay> overlays) => Refresh();

        // Fits the extent to the control's aspect ratio and the scale limits, records it in the history, raises the events.
        internal void SetExtent(RectangleShape value, bool record)
        {
            if (value == null || (value.Width <= 0 && value.Height <= 0)) return;
            double oldScale = CurrentScale;
            var e = Width > 0 && Height > 0 ? ExtentHelper.GetDrawingExtent(value, Width, Height) : value.Copy();
            if (Width > 0)
            {
                double s = ExtentHelper.GetScale(e, Width, MapUnit);
                if (s < MinimumScale) e = ExtentHelper.ZoomToScale(MinimumScale, e, MapUnit, W, H);
                else if (s > MaximumScale) e = ExtentHelper.ZoomToScale(MaximumScale, e, MapUnit, W, H);
            }
            extent = e;
            if (record)
            {
                history.RemoveRange(historyIndex + 1, history.Count - historyIndex - 1);
                history.Add(e.Copy());
                if (history.Count > 100) history.RemoveAt(0);
                historyIndex = history.Count - 1;
            }
            Invalidate();
            CurrentExtentChanged?.Invoke(this, new CurrentExtentChangedWinformsMapEventArgs());
            double newScale = CurrentScale;
            if (Math.Abs(newScale - oldScale) > 1e-9 * Math.Max(1.0, Math.Abs(oldScale)))
                CurrentScaleChanged?.Invoke(this, new CurrentScaleChangedWinformsMapEventArgs(newScale));
        }

        // Keeps the scale; PreserveScaleAndCenter keeps the centre, PreserveScale the upper-left corner.
        protected override void OnResize(EventArgs e)
        {
            if (Width > 0 && Height > 0)
            {
                double scale = ExtentHelper.GetScale(extent, lastWidth, MapUnit);
                var z = ExtentHelper.ZoomToScale(scale, extent, MapUnit, Width, Height);
                if (MapResizeMode == MapResizeMode.PreserveScale)
                    z = new RectangleShape(extent.MinX, extent.MaxY, extent.MinX + z.Width, extent.MaxY - z.Height);
                extent = z;
                lastWidth = Width;
            }
            base.OnResize(e);
        }

        // Background, then the overlays in order (adornments last, on top), then the zoom box.
        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            if (SmoothingMode != SmoothingMode.Invalid) g.SmoothingMode = SmoothingMode;
            if (CompositingQuality != CompositingQuality.Invalid) g.CompositingQuality = CompositingQuality;
            g.TextRenderingHint = TextRenderingHint;
            g.Clear(Color.White);
            var canvas = new GdiPlusGeoCanvas(g, PanPreview ?? extent, W, H, MapUnit);
            var all = Overlays.ToArray();
            var order = new Overlay[] { BackgroundOverlay }.Concat(all.Where(o => !(o is AdornmentOverlay))).Concat(all.Where(o => o is AdornmentOverlay)).Concat(new Overlay[] { extentOverlay });
            foreach (var overlay in order)
            {
                if (overlay == null || !overlay.IsVisible) continue;
                try { overlay.Draw(canvas); }
                catch (Exception ex) { Trace.WriteLine("Map overlay '" + overlay.Name + "' failed to draw: " + ex.Message); }
            }
            base.OnPaint(e);
        }

        InteractionArguments Args(MouseEventArgs e)
        {
            var b = e.Button == MouseButtons.Left ? MapMouseButton.Left : e.Button == MouseButtons.Right ? MapMouseButton.Right
                : e.Button == MouseButtons.Middle ? MapMouseButton.Middle : e.Button == MouseButtons.XButton1 ? MapMouseButton.XButton1
                : e.Button == MouseButtons.XButton2 ? MapMouseButton.XButton2 : MapMouseButton.None;
            return new InteractionArguments { ScreenX = e.X, ScreenY = e.Y, MouseButton = b, WheelDelta = e.Delta };
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (MapFocusMode == MapFocusMode.Default) Focus();
            base.OnMouseDown(e);
            extentOverlay?.MouseDown(Args(e));
        }

        protected override void OnMouseMove(MouseEventArgs e) { base.OnMouseMove(e); extentOverlay?.MouseMove(Args(e)); }
        protected override void OnMouseUp(MouseEventArgs e) { base.OnMouseUp(e); extentOverlay?.MouseUp(Args(e)); }
        protected override void OnMouseWheel(MouseEventArgs e) { base.OnMouseWheel(e); extentOverlay?.MouseWheel(Args(e)); }
        protected override void OnMouseDoubleClick(MouseEventArgs e) { base.OnMouseDoubleClick(e); extentOverlay?.MouseDoubleClick(Args(e)); }
    }
}
