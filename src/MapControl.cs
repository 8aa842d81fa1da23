/*
 * Wraps a WinformsMap with pan and zoom buttons and a status strip showing cursor coordinates and
 * map scale, and keeps the map's extent and scale in step with the controller's coordinate-system
 * and working-area data. Initialize must run before any member that reads the controller: it
 * stores the controller, sets up the legend overlay and zoom levels, and attaches the event
 * handlers. Map extent and scale events go through UpdateMapExtent, which writes into
 * Root.CoordinateSystem and Root.WorkingArea and broadcasts them through Syncer sync points.
 * Incoming "CoordSys.Extent" and "CoordSys.ProjAffected" syncs move the map through SetMapExtent,
 * which detaches the map's change handlers while it works. When the coordinate system reports its
 * scale as not valid, ElevateMapExtentAndScale snaps the extent to a zoom level; separate helpers
 * query a layer for features near a point or intersecting a shape.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;

using LANNOLOR.FloodWorkbenchEditor.Data;
using ThinkGeo.MapSuite.Core;
using LANNOLOR.MapSuite.Core;
using ThinkGeo.MapSuite.DesktopEdition;
using LANNOLOR.SetupEditorEx.Gui;
using LANNOLOR.Generic.MikeZero.DFS;
using LANNOLOR.Generic.MikeZero;


namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    /// <summary>
    /// Mapcontrol for embedding the winformMap.
    /// </summary>
    public partial class MapControl : System.Windows.Forms.UserControl, IMapControl, IHelpProvider
    {
        /// <summary>
        /// Set only by Initialize; every member that reads Root or Syncer throws
        /// NullReferenceException if called before that.
        /// </summary>
        private FloodWorkbenchEditorGuiController m_Controller;
        /// <summary>
        /// Percentage passed to Map.ZoomIn by the fixed zoom-in button.
        /// </summary>
        private const int c_iZoomInFactor = 60;
        /// <summary>
        /// Percentage passed to Map.ZoomOut by the fixed zoom-out button.
        /// </summary>
        private const int c_iZoomOutFactor = 20;
        private  const int c_iPanPercentage = 50;
        /// <summary>
        /// Item id passed to EUMWrapper.eumConvertToUserUnit whenever coordinates or the scale are
        /// converted for display.
        /// </summary>
        private const int c_iLocationItemId = 100183;
        /// <summary>
        /// Unit of the map values handed to the coordinate conversion in SetMapCoordinateText.
        /// </summary>
        private int baseUnitId = (int)eumUnit.eumUmeter;
        private LayerOverlay _highlightOverlay = new LayerOverlay(); //the overlay holds the feature which will be hightlight
        /// <summary>
        /// Added to Map.Overlays under "AdornmentLegendLayer" by Initialize, where it starts hidden
        /// and receives _symbologyLegendLayer.
        /// </summary>
        private AdornmentOverlay _symbologyAdornmentOverlay = new AdornmentOverlay();
        /// <summary>
        /// Configured in Initialize: drawn in the lower right corner, 25 pixels up, titled "Map
        /// Legend".
        /// </summary>
        private LegendAdornmentLayer _symbologyLegendLayer = new LegendAdornmentLayer();

        /// <summary>
        /// Constructor.
        /// </summary>
        public MapControl()
        {
            // Builds the map, buttons and labels; the map is bound to controller data only once
            // Initialize runs.
            InitializeComponent();
        }

        /// <summary>
        /// The embedded map.
        /// </summary>
        public WinformsMap Map
        {
            get { return map; }
        }

        /// <summary>
        /// The overlay holding the highlighted features.
        /// </summary>
        public LayerOverlay HighlightOverlay
        {
            get { return _highlightOverlay; }
        }

        /// <summary>
        /// Pixel tolerance used when selecting features.
        /// </summary>
        public float PixelTolerance
        {
            // Fixed at 4 pixels; the overload of SelectClosestFeatureInLayer without a range uses
            // it as its search radius.
            get { return 4f; }
        }

        /// <summary>
        /// The pixel tolerance converted to a world distance.
        /// </summary>
        public double DistanceTolerance
        {
            // Reads the controller's DistanceUnit, so it needs Initialize first; the
            // pixel-to-world conversion is done by Util.PixelToWorldDistance with this map.
            get { return Util.PixelToWorldDistance(PixelTolerance, map, m_Controller.Root.DistanceUnit); }
        }

        public BarItem GetBarItem(string name)
        {
            // Supplies no bar items for any name, so callers get null.
            return null;
        }

        /// <summary>
        /// Has no effect in this control.
        /// </summary>
        public void ClearCheckingStates(BarCheckItem item)
        {
        }

        /// <summary>
        /// select the closest feature to the point within the pixel tolerance.
        /// </summary>
        public Feature SelectClosestFeatureInLayer(FeatureLayer layer, PointShape point, Predicate<Feature> filter = null)
        {
            // Uses PixelTolerance (4 pixels) as the search range.
            return SelectClosestFeatureInLayer(layer, PixelTolerance, point, filter);
        }

        /// <summary>
        /// select the closest feature to the point within the given pixel range.
        /// </summary>
        public Feature SelectClosestFeatureInLayer(FeatureLayer layer, float range, PointShape point, Predicate<Feature> filter = null)
        {
            // Candidates come from a distance query around the point; null means the query threw,
            // or the point was null.
            Collection<Feature> features = SelectFeaturesCloseToPointInLayer(layer, range, point);
            if (features == null)
            {
                return null;
            }
            // -1 marks that no feature has passed the filter yet, which ends as a null result.
            int closestIndex = -1;
            double distance;
            double minDistance = double.MaxValue;
            for (int index = 0; index < features.Count; index++)
            {
                // Features the filter rejects are skipped entirely, so if all are rejected the
                // method returns null.
                if (filter == null || filter(features[index]))
                {
                    distance = point.GetDistanceTo(features[index], m_Controller.Root.MapUnit, m_Controller.Root.DistanceUnit);
                    // Strict less-than keeps the first of equally distant features: distances 3,
                    // 1, 1 select index 1.
                    if (distance < minDistance)
                    {
                        minDistance = distance;
                        closestIndex = index;
                    }
                }
            }
            if (closestIndex != -1)
            {
                return features[closestIndex];
            }
            return null;
        }

        /// <summary>
        /// Passes the controller's coordinate system to Util.ProjectionConvert; toExternal is
        /// handed through unchanged.
        /// </summary>
        public T ProjectionConvert<T>(T shape, PrjProjection featureProj, bool toExternal) where T : BaseShape
        {
            return Util.ProjectionConvert<T>(shape, featureProj, toExternal, m_Controller.Root.CoordinateSystem);
        }

        public AdornmentOverlay SymbologyAdornmentOverlay
        {
            get { return _symbologyAdornmentOverlay; }
        }

        public LegendAdornmentLayer SymbologyLegendLayer
        {
            get { return _symbologyLegendLayer; }
        }

        /// <summary>
        /// Same query without a filter, so every intersecting feature is returned.
        /// </summary>
        private Collection<Feature> SelectFeaturesWithInShapeInLayer(FeatureLayer layer, float pixel, BaseShape shape)
        {
            return SelectFeaturesWithInShapeInLayer(layer, pixel, shape, null);
        }

        /// <summary>
        /// select the features of the layer intersecting the shape.
        /// </summary>
        public Collection<Feature> SelectFeaturesWithInShapeInLayer(FeatureLayer layer, float pixel, BaseShape shape, Predicate<Feature> filter)
        {
            try
            {
                // The layer is opened for the query and closed in finally, even on an early return
                // or an exception.
                layer.Open();
                InMemoryFeatureLayer memoryLayer = layer as InMemoryFeatureLayer;
                if (memoryLayer != null)
                {
                    // In-memory layers have their index rebuilt before each query.
                    memoryLayer.BuildIndex();
                }
                // All columns are requested only when the source has any; a source without columns
                // is queried with NoColumns.
                ReturningColumnsType columnsType = layer.FeatureSource.GetColumns().Count > 0 ? ReturningColumnsType.AllColumns : ReturningColumnsType.NoColumns;
                Collection<Feature> features = layer.QueryTools.GetFeaturesIntersecting(shape, columnsType);
                if (filter == null)
                {
                    // With no filter the query's own collection is returned as is.
                    return features;
                }
                // Filtered results keep the query's order.
                List<Feature> filtered = new List<Feature>();
                foreach (Feature feature in features)
                {
                    if (filter(feature))
                    {
                        filtered.Add(feature);
                    }
                }
                return new Collection<Feature>(filtered);
            }
            catch
            {
                // Any exception, including one from Open, yields null rather than an empty
                // collection, so callers must check for null.
                return null;
            }
            finally
            {
                layer.Close();
            }
        }

        bool IHelpProvider.GetHelpID(Control ctrl, ref int helpID)
        {
            // Reports the same help id for any control and always returns true.
            helpID = 1029;
            return true;
        }

        /// <summary>
        /// select the features of the layer within the pixel distance of the point.
        /// </summary>
        private Collection<Feature> SelectFeaturesCloseToPointInLayer(FeatureLayer layer, float pixel, BaseShape shape)
        {
            // Distance can only be measured from a point; any other shape gives null.
            PointShape point = shape as PointShape;
            if (point == null)
            {
                return null;
            }
            try
            {
                layer.Open();
                InMemoryFeatureLayer memoryLayer = layer as InMemoryFeatureLayer;
                if (memoryLayer != null)
                {
                    memoryLayer.BuildIndex();
                }
                // The pixel range becomes a world distance in DistanceUnit; the query then reads
                // layer geometry in MapUnit and measures in DistanceUnit.
                double distance = Util.PixelToWorldDistance(pixel, map, m_Controller.Root.DistanceUnit);
                ReturningColumnsType columnsType = layer.FeatureSource.GetColumns().Count > 0 ? ReturningColumnsType.AllColumns : ReturningColumnsType.NoColumns;
                return layer.QueryTools.GetFeaturesWithinDistanceOf(point, m_Controller.Root.MapUnit, m_Controller.Root.DistanceUnit, distance, columnsType);
            }
            catch
            {
                // As in the intersect query, a failure returns null, which
                // SelectClosestFeatureInLayer turns into a null result.
                return null;
            }
            finally
            {
                layer.Close();
            }
        }

        /// <summary>
        /// Initialize with controller.
        /// </summary>
        /// <param name="controller"></param>
        public void Initialize(FloodWorkbenchEditorGuiController controller)
        {
            // Must come first: every step below and every handler attached later reads
            // m_Controller.
            m_Controller = controller;
            // map initialize

            this.Map.MapUnit                  = this.m_Controller.Root.MapUnit;            
            // The zoom buttons and OnExtentChanged cast ExtentOverlay back to MapZoomOverlay, so
            // this assignment must stay.
            this.Map.ExtentOverlay            = new MapZoomOverlay();             
            this.Map.ExtentOverlay.DoubleLeftClickMode = MapDoubleLeftClickMode.CancelCurrentActionsHandling;                       
            this.Map.ExtentOverlay.DoubleRightClickMode = MapDoubleRightClickMode.CancelCurrentActionsHandling;

            // Initialise symbology 
            this.Map.Overlays.Add("AdornmentLegendLayer", _symbologyAdornmentOverlay);

            // Gradient from white to a light grey at 90 degrees, with black as the outline color.
            this._symbologyLegendLayer.BackgroundMask = AreaStyles.CreateLinearGradientStyle(new GeoColor(255, 255, 255, 255), new GeoColor(255, 230, 230, 230), 90, GeoColor.SimpleColors.Black);
            this._symbologyAdornmentOverlay.Layers.Add("LegendLayer", this._symbologyLegendLayer);            
            this._symbologyLegendLayer.YOffsetInPixel = -25f;
            this._symbologyLegendLayer.Location       = AdornmentLocation.LowerRight;
            this._symbologyLegendLayer.Title = new LegendItem();
            this._symbologyLegendLayer.Title.TextStyle = new TextStyle("Map Legend", new GeoFont("Arial", 10, DrawingFontStyles.Bold), new GeoSolidBrush(GeoColor.SimpleColors.Black));
            // The legend stays hidden until some other code makes the overlay visible.
            this._symbologyAdornmentOverlay.IsVisible = false;

            // Replaces the designer's PreserveScale so a resize keeps both scale and center.
            this.Map.MapResizeMode = MapResizeMode.PreserveScaleAndCenter;
            // Zoom levels are rescaled before ZoomLevel18.Scale is read two lines below.
            SetZoomlevelScales(this.Map);

            // Extent first, then scale: the scale assignment replaces the scale the extent implied
            // with level 18's rescaled value.
            this.Map.CurrentExtent = controller.Root.CoordinateSystem.Extent;
            this.Map.CurrentScale = this.Map.ZoomLevelSet.ZoomLevel18.Scale;

            // map scale and map coordinate text
            SetMapScaleText();

            // Handlers are attached only after the initial extent and scale are set, so those
            // assignments do not trigger UpdateMapExtent.
            this.Resize             += new EventHandler(MapControl_Resize);
            Map.CurrentExtentChanged += new EventHandler<CurrentExtentChangedWinformsMapEventArgs>(map_CurrentExtentChanged);
            Map.CurrentScaleChanged += new EventHandler<CurrentScaleChangedWinformsMapEventArgs>(map_CurrentScaleChanged);
            // These names must match the sync point names other parts of the controller run.
            m_Controller.Syncer.SyncPoints["CoordSys.ProjAffected"].Synced += new SyncedDelegate(OnProjectionAffected);
            m_Controller.Syncer.SyncPoints["CoordSys.Extent"].Synced += new SyncedDelegate(OnExtentChanged);

        }

        
        /// <summary>
        /// Map control resize event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MapControl_Resize(object sender, EventArgs e)
        {            
            // If the coordinate system reports its scale as not valid, the extent is snapped to a
            // zoom level and applied; UpdateMapExtent broadcasts the result in either case.
            if (!m_Controller.Root.CoordinateSystem.ValidateMapScale())
            {
                RectangleShape extent =  Map.CurrentExtent;
                double scale = Map.CurrentScale;
                ElevateMapExtentAndScale(ref extent, ref scale);
                SetMapExtent(ref extent);
            }
            UpdateMapExtent();
        }

        /// <summary>
        /// set the zoom levels with the 1/2.15 Scale.
        /// </summary>
        private void SetZoomlevelScales(WinformsMap winformsMap)
        {
            // 1/2.15
            Collection<ZoomLevel> zoomLevels = this.Map.ZoomLevelSet.GetZoomLevels();
            // With fewer than two levels there is nothing to rescale.
            if (zoomLevels.Count < 2)  
            {
                return;
            }
            // Level 0 keeps its scale and each following level is 2.15 times smaller: if level 0
            // were 1000000, level 1 becomes about 465116 and level 2 about 216333.
            double levelScale = zoomLevels[0].Scale;
            foreach (ZoomLevel item in this.Map.ZoomLevelSet.GetZoomLevels())
            {
                item.Scale = levelScale;
                levelScale = levelScale / 2.15;
            }
        }
        /// <summary>
        /// delegate of IProjection Affected syncpoint.
        /// </summary>
        /// <param name="sender">The plugins</param>
        /// <param name="context">The plugins param.</param>
        private void OnProjectionAffected(object sender, SyncContext context)
        {
            // Skips syncs this control started itself.
            if (sender == this)
            {
                return;
            }
            RectangleShape extent = m_Controller.GetPlugInsExtent();
            if (extent == null)
                return;
            // A degenerate extent, width or height at most 1E-5, skips the broadcast; FullExtent
            // returns early on the same test, so the map stays where it is.
            if (extent.Width <= 1E-5 || extent.Height <= 1E-5)
            {
                FullExtent();
                return;
            }
            // Expects the parameter to be a CoordinateSystemPfs; its extent is replaced and
            // rebroadcast with this control as sender, so OnExtentChanged here stops at its sender
            // check.
            CoordinateSystemPfs cpfs = context.Param as CoordinateSystemPfs;
            cpfs.Extent = extent;
            m_Controller.Syncer.RunSynced("CoordSys.Extent", this, cpfs);     
            
            Util.RefreshMap(this.Map, this.SymbologyAdornmentOverlay);
            // Without force, FullExtent does nothing while pan or drag-zoom mode is active.
            FullExtent();

        }
        /// <summary>
        /// delegate for hanlding mapextent changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void map_CurrentExtentChanged(object sender, CurrentExtentChangedWinformsMapEventArgs e)
        {
            // Every map extent change is pushed to the controller data and broadcast.
            UpdateMapExtent();
        }

        /// <summary>
        /// delegate handling the mapscale changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void map_CurrentScaleChanged(object sender, CurrentScaleChangedWinformsMapEventArgs e)
        {
           UpdateMapExtent();
           // UpdateMapExtent has just stored Map.CurrentScale; this stores the scale carried by
           // the event.
           m_Controller.Root.CoordinateSystem.MapScale  = e.CurrentScale;            
            
        }

        /// <summary>
        /// delegate handling the syncpoint of extent changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="context"></param>
        private void OnExtentChanged(object sender, SyncContext context)
        {
            // A ControlDark back color marks drag-zoom mode; track zoom is switched back on at
            // every extent sync, including ones this control sent.
            if (this.btnCustomedZoomIn.BackColor == SystemColors.ControlDark)
            {
                (this.Map.ExtentOverlay as MapZoomOverlay).TrackZoom = true;
            }
            if (sender == this)
            {
                return;
            }
            // SetMapExtent may snap the incoming extent, so the adjusted value is written back and
            // rebroadcast with this control as sender.
            CoordinateSystemPfs pfs = context.Param as CoordinateSystemPfs;
            RectangleShape extent = pfs.Extent;
            SetMapExtent(ref extent);
            pfs.Extent = extent;
            m_Controller.Syncer.RunSynced("CoordSys.Extent", this, pfs);

        }
        /// <summary>
        /// set the map's extent
        /// </summary>
        /// <param name="extent"></param>
        private void SetMapExtent(ref RectangleShape extent)
        {
            try
            {
                // Handlers are detached so the assignments below do not re-enter UpdateMapExtent
                // mid-update; finally reattaches them even after an error.
                Map.CurrentExtentChanged -= new EventHandler<CurrentExtentChangedWinformsMapEventArgs>(map_CurrentExtentChanged);
                Map.CurrentScaleChanged -= new EventHandler<CurrentScaleChangedWinformsMapEventArgs>(map_CurrentScaleChanged);
                // ElevateMapExtentAndScale also stores the snapped scale in Root.CoordinateSystem,
                // which the scale check below reads.
                if (!m_Controller.Root.CoordinateSystem.ValidateMapScale())
                {
                    double scale = Map.CurrentScale;
                    ElevateMapExtentAndScale(ref extent, ref scale);
                }

                Map.CurrentExtent = extent;
                // The stored scale is applied only when strictly between the map's minimum and
                // maximum scale; otherwise the scale implied by the extent stays.
                if (m_Controller.Root.CoordinateSystem.MapScale > Map.MinimumScale &&
                    m_Controller.Root.CoordinateSystem.MapScale < Map.MaximumScale)
                {
                    Map.CurrentScale = m_Controller.Root.CoordinateSystem.MapScale;
                }
                Map.Refresh();
                SetMapScaleText();
           }
            catch (Exception err)
            {                
                // Errors are shown to the user and not rethrown.
                MessageBox.Show(err.Message, "Flood Workbench Editor", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Map.CurrentExtentChanged += new EventHandler<CurrentExtentChangedWinformsMapEventArgs>(map_CurrentExtentChanged);
                Map.CurrentScaleChanged += new EventHandler<CurrentScaleChangedWinformsMapEventArgs>(map_CurrentScaleChanged);
            }
        }

        /// <summary>
        /// zoom in or zoom out  the scale for the current extent  .
        /// </summary>
        /// <param name="extent">extent</param>
        private void ElevateMapExtentAndScale(ref RectangleShape extent, ref double dScale)
        {
            // Extent fitted to the map's pixel size; Max(1, …) keeps the width and height from
            // being zero when the control is collapsed.
            extent = ExtentHelper.GetDrawingExtent(extent, System.Math.Max(1, this.Map.Width), System.Math.Max(1, this.Map.Height));
            double scale = ExtentHelper.GetScale(extent,System.Math.Max(1, this.Map.Width), this.Map.MapUnit);
            ZoomLevel zoomLevel = null;
            ZoomLevel nearestLargerScaleLevel = null;
            ZoomLevel nearestSmallerScaleLevel = null;
            // A level whose scale is within 10% of the extent's scale wins; otherwise the nearest
            // larger-scale level, or else the nearest smaller one. With levels 1000, 465 and 216
            // and an extent scale of 300, the ratios are 0.3, 0.65 and 1.39, so 465 is picked.
            foreach (ZoomLevel z in this.Map.ZoomLevelSet.GetZoomLevels())
            {
                double ratio  = scale/z.Scale;
                if (0.9 <= ratio && ratio <= 1.1)
                {
                    zoomLevel = z;
                    break;
                }
                if (ratio < 0.9)
                {
                    if (nearestLargerScaleLevel == null ||
                        z.Scale < nearestLargerScaleLevel.Scale)
                    {
                        nearestLargerScaleLevel = z;
                    }
                }
                else if (nearestSmallerScaleLevel == null ||
                         z.Scale > nearestSmallerScaleLevel.Scale)
                {
                    nearestSmallerScaleLevel = z;
                }
            }
            zoomLevel = zoomLevel != null ? zoomLevel : nearestLargerScaleLevel != null ? nearestLargerScaleLevel : nearestSmallerScaleLevel;
            // The chosen level is set to apply up to Level20.
            zoomLevel.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;
            // dScale receives the chosen level's scale, which the rebuilt extent below has.
            dScale = zoomLevel.Scale;
            extent = ExtentHelper.ZoomToScale(zoomLevel.Scale, extent, this.Map.MapUnit, System.Math.Max(1, this.Map.Width), System.Math.Max(1, this.Map.Height));	        
            // Snapped scale and extent are stored on the coordinate system as well as returned
            // through the ref parameters.
            m_Controller.Root.CoordinateSystem.MapScale = dScale;
            m_Controller.Root.CoordinateSystem.Extent = extent;            
        }

        /// <summary>
        /// judge has any plugins visible except mapzoomlayer.
        /// </summary>
        /// <returns></returns>
        private bool HasAnyPlugInVisible()
        {
            // Counts visible layers across all LayerOverlays; true only for two visible layers
            // with no visible chart layer, or one of each.
            int layercount = 0;
            foreach (ThinkGeo.MapSuite.DesktopEdition.Overlay overlay in this.Map.Overlays)
            {
                if (overlay is LayerOverlay)
                {
                    LayerOverlay lyOverlay = overlay as LayerOverlay;
                    foreach (ThinkGeo.MapSuite.Core.Layer layer in lyOverlay.Layers)
                    {
                        if (layer.IsVisible)
                        {
                            layercount++;
                        }
                    }
                }
            }
            int visibleChartLayerCount = m_Controller.GetVisibleMzChartLayerCount();
            if ((layercount==2 && visibleChartLayerCount==0) || (layercount == 1 && visibleChartLayerCount == 1))
            {
                return true;
            }
            return false;
        }

        public void FullExtent(bool forceExtent = false)
        {
            // Without force, nothing happens while pan or drag-zoom mode is selected, since both
            // mark themselves with a ControlDark back color.
            if (!forceExtent)
            {
                if ((this.btnPan.BackColor == SystemColors.ControlDark) || (this.btnCustomedZoomIn.BackColor == SystemColors.ControlDark))
                {
                    return;
                }
            }
            // A null or degenerate extent leaves the map unchanged.
            RectangleShape rectPlugins = this.m_Controller.GetPlugInsExtent();
            if (rectPlugins == null)
                return;
            if (rectPlugins.Width <= 1E-5 || rectPlugins.Height <= 1E-5)
            {
                return;
            }
            double effectScale = Map.CurrentScale;
            // Snaps unconditionally here, while SetMapExtent snaps only when the scale is reported
            // not valid.
            ElevateMapExtentAndScale(ref rectPlugins, ref effectScale);

            // apply the extent  
            SetMapExtent(ref rectPlugins);
            // SetMapExtent ran with the change handlers detached, so the new extent is broadcast
            // here.
            UpdateMapExtent();
        }

        private void btnZoomIn_Click(object sender, EventArgs e)
        {
            // Zooms by 60 percent, then refreshes the scale label and broadcasts the new extent
            // directly.
            this.Map.ZoomIn(c_iZoomInFactor);            
            this.Map.Refresh();
            SetMapScaleText();
            UpdateMapExtent();
        }


        /// <summary>
        /// update the extent to all the others
        /// </summary>
        private void UpdateMapExtent()
        {
            // The Root objects themselves are updated and sent, so receivers see the current map
            // values.
            CoordinateSystemPfs coordinateSystemPfs = this.m_Controller.Root.CoordinateSystem;
            coordinateSystemPfs.Extent = this.Map.CurrentExtent;
            coordinateSystemPfs.MapScale = this.Map.CurrentScale;
                        
            WorkingAreaPfs wpfs = this.m_Controller.Root.WorkingArea;
            wpfs.X0 = this.Map.CurrentExtent.LowerLeftPoint.X;
            wpfs.Y0 = this.Map.CurrentExtent.LowerLeftPoint.Y;
            wpfs.X1 = this.Map.CurrentExtent.UpperRightPoint.X;
            wpfs.Y1 = this.Map.CurrentExtent.UpperRightPoint.Y;

            // Working area is broadcast before the coordinate-system extent.
            m_Controller.Syncer.RunSynced("WorkingAreaPfs.General", this, wpfs);
            m_Controller.Syncer.RunSynced("CoordSys.Extent", this, coordinateSystemPfs);
        }

        private void btnZoomOut_Click(object sender, EventArgs e)
        {
            this.Map.ZoomOut(c_iZoomOutFactor);
            this.Map.Refresh();
            SetMapScaleText();
            UpdateMapExtent();
        }

        private void btnZoomPrev_Click(object sender, EventArgs e)
        {
            // Unlike the fixed zoom buttons, previous and next neither refresh the scale label nor
            // call UpdateMapExtent here.
            this.Map.ZoomToPreviousExtent();
            this.Map.Refresh();
        }

        private void btnZoomNext_Click(object sender, EventArgs e)
        {
            this.Map.ZoomToNextExtent();
            this.Map.Refresh();
        }

        private void btnZoomFullExtent_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // Forced, so the button works in pan and drag-zoom mode too; finally restores the
                // cursor after an error.
                FullExtent(true);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void btnCustomedZoomIn_Click(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            // A ControlDark back color marks the active mode; clicking the active button again
            // changes nothing, and selecting one mode clears the other.
            if (btn.BackColor != SystemColors.ControlDark)
            {
                btn.BackColor = SystemColors.ControlDark;
                this.btnPan.BackColor = SystemColors.Control;
                (this.Map.ExtentOverlay as MapZoomOverlay).TrackZoom = true;
                // Cursor built from the button's image, with its hot point at the image's top-left
                // corner.
                this.SetCursor(this.btnCustomedZoomIn.Image, new Point(0,0));
            }
        }

        private void btnPan_Click(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            if (btn.BackColor != SystemColors.ControlDark)
            {
                (this.Map.ExtentOverlay as MapZoomOverlay).TrackZoom = false;
                btn.BackColor = SystemColors.ControlDark;
                this.btnCustomedZoomIn.BackColor = SystemColors.Control;

                this.Map.Cursor = Cursors.Hand;
            }
        }

        private void SetCursor(Image cursorPic, Point hotPoint)
        {
            int nHotX = hotPoint.X;
            int nHotY = hotPoint.Y;
            // With hot point (0,0) and a 32 by 32 image, the bitmap is 64 by 64 and the image's
            // top-left corner lands at (32,32), the bitmap's center.
            Bitmap oBitmap = new Bitmap(cursorPic.Width * 2 - nHotX, cursorPic.Height * 2 - nHotY);
            Graphics oGraphic = Graphics.FromImage(oBitmap);
            // Transparent fill so only the image shows in the cursor.
            oGraphic.Clear(Color.FromArgb(0, 0, 0, 0));
            oGraphic.DrawImage(cursorPic, cursorPic.Width - nHotX, cursorPic.Height - nHotY, cursorPic.Width, cursorPic.Height);
            IntPtr oIntPtr = oBitmap.GetHicon();
            this.Map.Cursor = new Cursor(oIntPtr);
            oGraphic.Dispose();
            oBitmap.Dispose();
        }

        private void map_MouseMove(object sender, MouseEventArgs e)
        {
            // Screen pixel mapped to world coordinates using the current extent and the map's
            // pixel size.
            PointShape pt = ExtentHelper.ToWorldCoordinate(this.Map.CurrentExtent, e.X, e.Y, this.Map.Width, this.Map.Height);
            SetMapCoordinateText(pt);
            SetMapScaleText();
        }

        /// <summary>
        /// set the coordinate format with the delegate.
        /// </summary>
        /// <param name="point">The point shape to format.</param>
        private void SetMapCoordinateText(PointShape point)
        {
            // Decimal degrees are shown with up to five decimals; other units are converted with
            // EUMWrapper and shown with up to two.
            if (m_Controller.Root.MapUnit == GeographyUnit.DecimalDegree)
            {
                // X gets a trailing comma and both values are padded to 12 characters: 12.345678
                // becomes "12.34568," followed by spaces.
                string textpoint = point.X.ToString("0.#####") + ",";
                textpoint = textpoint.PadRight(12);
                string ypoint = point.Y.ToString("0.#####").PadRight(12);
                this.lblXValue.Text = textpoint;
                this.lblYValue.Text = ypoint;
            }
            else
            {
                double x, y;
                EUMWrapper.eumConvertToUserUnit(c_iLocationItemId, baseUnitId, point.X, out x);
                EUMWrapper.eumConvertToUserUnit(c_iLocationItemId, baseUnitId, point.Y, out y);
     
                string textpointx = (x.ToString("0.##") + ",").PadRight(12);
                string textpointy = y.ToString("0.##").PadRight(12);
                this.lblXValue.Text = textpointx;
                this.lblYValue.Text = textpointy;
            }
 
            
        }

        /// <summary>
        /// set mapscale text with the delegate.
        /// </summary>
        private void SetMapScaleText()
        {
            double measure;            
            // Converts 1 meter to the user unit and scales the map scale by that factor: with a
            // factor of 3.28, a scale of 1000 shows "3280".
            EUMWrapper.eumConvertToUserUnit(c_iLocationItemId, (int)eumUnit.eumUmeter, 1, out measure);            
            double displayScale = this.Map.CurrentScale * measure;

            this.lblScaleValue.Text = displayScale.ToString("0");

        }

    }
}
