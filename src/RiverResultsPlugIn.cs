/*
 * Keeps one map overlay of river-reach line layers, one layer per river result entry, each stored
 * under the entry's ObjectID string. Sync-point handlers rebuild, hide or show, or remove that
 * layer as the result list changes. A rebuild reads the result file, turns each reach's location
 * span into a line feature, and attaches a projection taken from the file's PRJ text or from the
 * project coordinate system. RefreshOverlay opens every layer and projection, then zooms to full
 * extent and redraws. WorldExtent and GetLayerExtent read bounding boxes through
 * GetRiverFileBoundingBox, which opens the layer and closes it afterwards. CreateRes1DMap
 * separately fills a standalone map with reach lines and a grid-point layer whose symbols are
 * chosen by point type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.MapSuite.Core;
using LANNOLOR.Mike1D.Generic;
using LANNOLOR.Mike1D.Generic.Spatial.Geometry;
using LANNOLOR.Mike1D.ResultDataAccess;
using LANNOLOR.MHydro.CatchmentDelineation.GUI;
using LANNOLOR.Projections;
using LANNOLOR.SetupEditorEx.Gui;
using LANNOLOR.SetupEditorEx.Data;
using ThinkGeo.MapSuite.Core;
using ThinkGeo.MapSuite.DesktopEdition;
using ThinkGeo.MapSuite.DesktopEdition.Extension;
using Projection = ThinkGeo.MapSuite.Core.Projection;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    /// <summary>
    /// plugin for Res1D variable results
    /// </summary>
    public class RiverResultsPlugIn : FloodMapPlugInBase
    {

        #region River result display related field

        /// <summary>
        /// Column names and point-type keys for grid-point features; the ValueStyle in
        /// CreateRes1DMap compares the Type column with the four keys to choose a symbol.
        /// </summary>
        public const string pointTypeColName = "Type";
        public const string qPointKey = "q";
        public const string hPointKey = "h";
        public const string sPointKey = "s";
        public const string uPointKey = "u";
        public const string reachIndexColName = "ri";
        public const string elementIndexColName = "ei";
        #endregion

        /// <summary>
        /// Only hands the controller to the base; the overlay and the sync hooks are set up in the
        /// InitMapData and InitSyncRules overrides.
        /// </summary>
        public RiverResultsPlugIn(FloodWorkbenchEditorGuiController controller)
            : base(controller)
        { }

        /// <summary>
        /// Creates the single overlay that holds every river result layer; moving it to the bottom
        /// makes the other overlays draw over it.
        /// </summary>
        protected override void InitMapData()
        {
            Overlay = new LayerOverlay();
            Overlay.Name = FormatOverlayName(Name);
            MapCtrl.Map.Overlays.Add(Overlay);
            MapCtrl.Map.Overlays.MoveToBottom(Overlay);
        }

        /// <summary>
        /// Init sync rules
        /// </summary>
        /// <param name="syncer">The syncer to init</param>
        protected override void InitSyncRules(SyncPump syncer)
        {
            // Base rules are hooked first, then the three river-results-list sync points; each
            // handler ignores events raised by this plugin itself.
            base.InitSyncRules(syncer);
            _controller.Syncer.SyncPoints["RiverResultsListPfs.Current"].Synced += RiverResultsPlugIn_Synced;
            _controller.Syncer.SyncPoints["RiverResultsListPfs.HideAndShow"].Synced += RiverResultsPlugIn_HideAndShow;
            _controller.Syncer.SyncPoints["RiverResultsListPfs.Delete"].Synced += RiverResultsPlugIn_Delete;
        }

        /// <summary>
        /// Removes the layer for the deleted entry and refreshes only when a layer with that key
        /// was actually present; a parameter that is not a RiverResultsPfs is ignored.
        /// </summary>
        private void RiverResultsPlugIn_Delete(object sender, SyncContext context)
        {
            // Skipping self-raised events keeps this plugin's own sync calls from coming back into
            // it.
            if (sender == this)
            {
                return;
            }


            var rlPfs = context.Param as RiverResultsPfs;
            if (rlPfs == null)
            {
                return;
            }
            var overlay = Overlay as LayerOverlay;
            if (overlay == null || overlay.Layers == null)
            {
                return;
            }

            // The key is ObjectID.ToString(), the same key used by the Synced handler and
            // LoadMapObject when they add layers, so the lookup matches.
            if (overlay.Layers.Contains(rlPfs.ObjectID.ToString()))
            {
                overlay.Layers.Remove(rlPfs.ObjectID.ToString());
                RefreshOverlay();
            }

        }

        /// <summary>
        /// Only toggles visibility of an existing layer without rereading the file; an entry whose
        /// layer was never built, for example because its file was missing, is left as is.
        /// </summary>
        private void RiverResultsPlugIn_HideAndShow(object sender, SyncContext context)
        {
            if (sender == this)
            {
                return;
            }


            var rlPfs = context.Param as RiverResultsPfs;
            if (rlPfs == null)
            {
                return;
            }

            InMemoryFeatureLayer layer = null;

            var overlay = Overlay as LayerOverlay;
            if (overlay == null || overlay.Layers == null)
            {
                return;
            }
            if (overlay.Layers.Contains(rlPfs.ObjectID.ToString()))
            {
                layer = overlay.Layers[rlPfs.ObjectID.ToString()] as InMemoryFeatureLayer;
                if (layer != null)
                {
                    layer.IsVisible = rlPfs.Show;
                    RefreshOverlay();
                }
            }

        }


        /// <summary>
        /// Handles a change to the current entry by rebuilding its layer from the file; if the file
        /// no longer exists it returns before removal, so any older layer stays on the map.
        /// </summary>
        private void RiverResultsPlugIn_Synced(object sender, SyncContext context)
        {
            if (sender == this)
            {
                return;
            }

            var rlPfs = context.Param as RiverResultsPfs;
            if (rlPfs == null || !File.Exists(rlPfs.FileName))
            {
                return;
            }

            InMemoryFeatureLayer layer = null;

            var overlay = Overlay as LayerOverlay;
            if (overlay == null || overlay.Layers == null)
            {
                return;
            }
            // The old layer is removed first so the freshly built one takes its place under the
            // same key.
            if (overlay.Layers.Contains(rlPfs.ObjectID.ToString()))
            {
                overlay.Layers.Remove(rlPfs.ObjectID.ToString());
            }
            // The file is reread on every sync, so the layer always reflects the file as it is
            // now.
            layer = ConstructRiverLayer(rlPfs);
            layer.IsVisible = rlPfs.Show;
            overlay.Layers.Add(rlPfs.ObjectID.ToString(), layer);
            RefreshOverlay();
        }

        /// <summary>
        /// Construct the river layer from river pfs
        /// </summary>
        /// <param name="riverPfs">the river pfs</param>
        private InMemoryFeatureLayer ConstructRiverLayer(RiverResultsPfs riverPfs)
        {
            var res1dData = new Res1xData();
            res1dData.Load(riverPfs.FileName);

            PrjProjection prj = null;

            // With PRJ text in the file, that text is the internal (source) projection and the
            // project's coordinate system is the external (display) one; without it, the project
            // projection itself is used, so the file's coordinates are treated as already in
            // project coordinates.
            if (!string.IsNullOrEmpty(res1dData.ProjectionStringPrj))
            {
                prj = new PrjProjection();
                prj.InternalProjectionParametersString = res1dData.ProjectionStringPrj;
                prj.ExternalProjectionParametersString =
                     Util.GetProjection(_controller.Root.CoordinateSystem).ExternalProjectionParametersString;
            }
            else
            {
                prj = Util.GetProjection(_controller.Root.CoordinateSystem);
            }


            // BypassXYZ is set only when the display projection matches the Google map projection
            // string, and before Open so the projection opens with it.
            if (MapProjection.AreIdentical(prj.ExternalProjectionParametersString,
                                                            MapProjection.GoogleMapProjectionString))
            {
                prj.BypassXYZ = true;
            }
            // Opened here; LoadMapObject and OnProjectionChanged open it again if it is found
            // closed.
            prj.Open();

            // One red 1-pixel line style serves zoom levels 1 through 20.
            var riverLayer = new RiverResultsInMemoryFeatureLayer(_controller.Root);
            riverLayer.Name = Name;
            riverLayer.ZoomLevelSet.ZoomLevel01.DefaultLineStyle = new LineStyle(new GeoPen(GeoColor.StandardColors.Red, 1f));
            riverLayer.ZoomLevelSet.ZoomLevel01.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;
            // Each reach becomes one line feature from its location span; only X and Y are copied,
            // so elevation is dropped, and a reach without coordinates gives a line with no
            // vertices.
            foreach (var reach in res1dData.ResultData.Reaches)
            {
                XYZLocationSpan locationSpan = reach.LocationSpan();
                CoordinateList coords = locationSpan.Coordinates;
                var lineShape = new LineShape();
                foreach (var item in coords)
                {
                    Coordinate coordinate = (Coordinate)item;
                    Vertex v = new Vertex(coordinate.X, coordinate.Y);
                    lineShape.Vertices.Add(v);
                }
                Feature feature = new Feature(lineShape);
                // The reach name is stored under BranchName on each feature.
                feature.ColumnValues.Add("BranchName", reach.Name);
                riverLayer.InternalFeatures.Add(feature);
            }
            if (prj != null)
            {
                // With a projection on the feature source, the layer converts feature coordinates
                // from the internal to the external system when it draws.
                riverLayer.FeatureSource.Projection = prj;
            }
            return riverLayer;
        }


        /// <summary>
        /// Create map
        /// </summary>
        /// <param name="map">the controlSecond map</param>
        /// <param name="res1dData">the data to construct map</param>
        public void CreateRes1DMap(WinformsMap map, Res1xData res1dData)
        {

            // Clears every overlay on the given map, so each call is a full rebuild of that map,
            // measured in meters.
            map.Overlays.Clear();
            map.MapUnit = GeographyUnit.Meter;
            // Point symbols are 4 pixels, and fills use alpha 192 out of 255, so they are about
            // three quarters opaque.
            Int32 pointSize = 4;
            Int32 opacity = 192;

            Proj4Projection projection = null;

            // Only when the file carries PRJ text does the map get a Google base layer and a
            // projection from the PRJ (converted to Proj4) to Google's parameters; otherwise
            // features draw in raw file coordinates on a white background.
            if (!string.IsNullOrEmpty(res1dData.ProjectionStringPrj))
            {
                // Added before the reach overlay so the base map draws underneath the reaches and
                // grid points.
                AddGoogleMapLayer(map);
                string prj = ManagedProj4Projection.ConvertPrjToProj4(res1dData.ProjectionStringPrj);
                projection = new Proj4Projection();
                projection.InternalProjectionParametersString = prj;
                projection.ExternalProjectionParametersString = ManagedProj4Projection.GetGoogleMapParametersString();
                projection.Open();
            }

            LayerOverlay layerOverlay = new LayerOverlay();
            map.Overlays.Add(layerOverlay);
            InMemoryFeatureLayer reachesLayer = new InMemoryFeatureLayer();
            // Same reach-to-line conversion as in ConstructRiverLayer, without the BypassXYZ
            // handling.
            foreach (var reach in res1dData.ResultData.Reaches)
            {
                XYZLocationSpan locationSpan = reach.LocationSpan();
                CoordinateList coords = locationSpan.Coordinates;
                var lineShape = new LineShape();
                foreach (var item in coords)
                {
                    Coordinate coordinate = (Coordinate)item;
                    Vertex v = new Vertex(coordinate.X, coordinate.Y);
                    lineShape.Vertices.Add(v);
                }
                Feature feature = new Feature(lineShape);
                feature.ColumnValues.Add("BranchName", reach.Name);
                reachesLayer.InternalFeatures.Add(feature);

            }
            // Reach outlines are blue with alpha 200.
            reachesLayer.ZoomLevelSet.ZoomLevel01.DefaultLineStyle.OuterPen = new GeoPen(GeoColor.FromArgb(200, GeoColor.StandardColors.Blue), 1);
            reachesLayer.ZoomLevelSet.ZoomLevel01.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;
            layerOverlay.Layers.Add("ReachLayer", reachesLayer);
            if (projection != null)
            {
                reachesLayer.FeatureSource.Projection = projection;
            }

            // The h points are orange, the q points black, the s points red and 2 pixels larger
            // (6), and the u points use a built-in style.
            var pointStyle_H = new PointStyle(PointSymbolType.Circle, new GeoSolidBrush(new GeoColor(opacity, GeoColor.SimpleColors.Orange)), new GeoPen(GeoColor.SimpleColors.Black), pointSize);
            var pointStyle_Q = new PointStyle(PointSymbolType.Circle, new GeoSolidBrush(new GeoColor(opacity, GeoColor.SimpleColors.Black)), new GeoPen(GeoColor.SimpleColors.Black), pointSize);
            var pointStyle_S = new PointStyle(PointSymbolType.Circle, new GeoSolidBrush(new GeoColor(opacity, GeoColor.SimpleColors.Red)), new GeoPen(GeoColor.SimpleColors.Black), pointSize + 2);
            var pointStyle_U = PointStyles.Capital3;

            // Picks a symbol per feature by matching the Type column value exactly against the
            // four keys.
            var gridPointStyle = new ValueStyle();
            gridPointStyle.ColumnName = RiverResultsPlugIn.pointTypeColName;
            gridPointStyle.ValueItems.Add(new ValueItem(RiverResultsPlugIn.hPointKey, pointStyle_H));
            gridPointStyle.ValueItems.Add(new ValueItem(RiverResultsPlugIn.qPointKey, pointStyle_Q));
            gridPointStyle.ValueItems.Add(new ValueItem(RiverResultsPlugIn.sPointKey, pointStyle_S));
            gridPointStyle.ValueItems.Add(new ValueItem(RiverResultsPlugIn.uPointKey, pointStyle_U));

            // Opened only so the three columns can be declared, then closed; the layer holds no
            // features when this method returns.
            var gridPointLayer = new InMemoryFeatureLayer();
            gridPointLayer.Open();
            gridPointLayer.Columns.Add(new FeatureSourceColumn(RiverResultsPlugIn.pointTypeColName));
            gridPointLayer.Columns.Add(new FeatureSourceColumn(RiverResultsPlugIn.reachIndexColName));
            gridPointLayer.Columns.Add(new FeatureSourceColumn(RiverResultsPlugIn.elementIndexColName));
            gridPointLayer.Close();
            gridPointLayer.ZoomLevelSet.ZoomLevel01.CustomStyles.Add(gridPointStyle);
            layerOverlay.Layers.Add("GridPointLayer", gridPointLayer);
            gridPointLayer.ZoomLevelSet.ZoomLevel01.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;
            if (projection != null)
            {
                gridPointLayer.FeatureSource.Projection = projection;
            }
            // White background behind all overlays.
            map.BackgroundOverlay.BackgroundBrush = new GeoSolidBrush(GeoColor.StandardColors.White);
            // The reach layer must be open for GetBoundingBox, and the map starts on the extent of
            // all reaches.
            reachesLayer.Open();
            map.CurrentExtent = reachesLayer.GetBoundingBox();
            map.Refresh();
        }

        /// <summary>
        /// Get world extent for result data
        /// </summary>
        public override RectangleShape WorldExtent
        {
            // The first loop takes the first layer with a usable box as the starting extent; the
            // second loop continues from there and expands to include each further usable box.
            // Hidden layers yield an empty box and are skipped, and an empty rectangle is returned
            // when no layer qualifies.
            get
            {
                //get extent for all result layers
                LayerOverlay layerOverlay = Overlay as LayerOverlay;
                using (IEnumerator<Layer> layers = layerOverlay.Layers.GetEnumerator())
                {
                    RectangleShape worldExtent = new RectangleShape();

                    //--try get one uptodate extent
                    while (layers.MoveNext())
                    {
                        RectangleShape shapeExtent = GetRiverFileBoundingBox(layers.Current as InMemoryFeatureLayer);

                        // Width or height at or below 0.00001 marks a degenerate box, such as a
                        // layer with no features or a single point, which would distort the union.
                        if (shapeExtent == null || shapeExtent.Width <= 0.00001 || shapeExtent.Height <= 0.00001)
                        {
                            continue;
                        }
                        worldExtent = shapeExtent;
                        break;
                    }

                    // Continues the same enumerator, so the layer already used as the start is not
                    // counted twice.
                    while (layers.Current != null && layers.MoveNext())
                    {
                        RectangleShape shapeExtent = GetRiverFileBoundingBox(layers.Current as InMemoryFeatureLayer);
                        if (shapeExtent == null || shapeExtent.Width <= 0.00001 || shapeExtent.Height <= 0.00001)
                        {
                            continue;
                        }
                        worldExtent.ExpandToInclude(shapeExtent);

                    }

                    return worldExtent;
                }
            }
        }

        /// <summary>
        /// Calculate extent for a specific layer
        /// </summary>
        /// <param name="layID">layer name</param>
        public RectangleShape GetLayerExtent(string layID)
        {
            // Returns an empty rectangle when the overlay is missing or no in-memory layer has
            // this key; passing false means a hidden layer still reports its extent.
            RectangleShape worldExtent = new RectangleShape();
            LayerOverlay overlay = Overlay as LayerOverlay;
            if (overlay == null || overlay.Layers == null)
            {
                return worldExtent;
            }
            InMemoryFeatureLayer riverLayer = overlay.Layers.Contains(layID) ? overlay.Layers[layID] as InMemoryFeatureLayer : null;

            if (riverLayer != null)
            {
                worldExtent = GetRiverFileBoundingBox(riverLayer, false);
            }

            return worldExtent;
        }

        /// <summary>
        /// Returns an empty rectangle when the layer is hidden and needShowing is true, or when
        /// opening the layer or its projection fails; once the layer is opened, it is closed again
        /// on every path, even if it was open before the call.
        /// </summary>
        private RectangleShape GetRiverFileBoundingBox(InMemoryFeatureLayer riverLayer, bool needShowing = true)
        {
            RectangleShape bbox = new RectangleShape();
            if (riverLayer.IsVisible == false)
            {
                if (needShowing == true)
                {
                    return bbox;
                }
            }
            try
            {
                if (!riverLayer.IsOpen)
                {
                    riverLayer.Open();
                }
            }
            catch (Exception)
            {
                return bbox;
            }

            try
            {
                if (riverLayer.FeatureSource.Projection != null)
                {
                    riverLayer.FeatureSource.Projection.Open();
                }
            }
            catch (Exception)
            {
                // Closes the layer opened just above, so a failed projection does not leave it
                // open.
                riverLayer.Close();
                return bbox;
            }


            try
            {
                // Errors from the box query are swallowed, and the empty rectangle is returned
                // instead.
                bbox = riverLayer.GetBoundingBox();
            }
            catch (Exception)
            {
            }
            finally
            {
                if (riverLayer.IsOpen)
                {
                    riverLayer.Close();
                }
            }

            return bbox;
        }
        /// <summary>
        /// Every layer and its projection must open before drawing; a failure on any one ends the
        /// refresh silently, with no redraw and no cursor change.
        /// </summary>
        private void RefreshOverlay()
        {
            LayerOverlay riverOverlay = Overlay as LayerOverlay;
            foreach (Layer layer in riverOverlay.Layers)
            {
                var riverLayer = layer as InMemoryFeatureLayer;
                try
                {
                    if (!riverLayer.IsOpen)
                    {
                        riverLayer.Open();
                    }
                    if (riverLayer.FeatureSource != null && riverLayer.FeatureSource.Projection != null)
                    {
                        riverLayer.FeatureSource.Projection.Open();
                    }
                }
                catch (Exception)
                {
                    return;
                }


            }

            // The current cursor is saved so the finally block can restore it after the wait
            // cursor, even when zooming or drawing throws.
            var orgCursor = _controller.MapControl.Map.Cursor;
            try
            {
                _controller.MapControl.Map.Cursor = Cursors.WaitCursor;

                (MapCtrl as MapControl).FullExtent(false);

                Util.RefreshMap(MapCtrl.Map, Overlay);
            }
            catch (Exception)
            { }
            finally
            {
                _controller.MapControl.Map.Cursor = orgCursor;
            }

        }

        /// <summary>
        /// On a coordinate-system change, rebuilds every layer via LoadMapObject, then points each
        /// layer's PRJ projection at the new system's external parameters and reopens it; the
        /// refresh runs only when at least one layer exists.
        /// </summary>
        protected override void OnProjectionChanged(object sender, SyncContext context)
        {
            if (sender == this)
            {
                return;
            }

            CoordinateSystemPfs csPfs = context.Param as CoordinateSystemPfs;
            Util.GetProjection(csPfs);

            //refresh the river map layer
            LayerOverlay riverOverlay = Overlay as LayerOverlay;
            LoadMapObject(true);

            foreach (var layer in riverOverlay.Layers)
            {
                var riverLayer = layer as InMemoryFeatureLayer;
                var prj = riverLayer.FeatureSource.Projection as PrjProjection;
                // Only the external side is replaced; the internal side still comes from the
                // file's PRJ text or from the project projection.
                prj.ExternalProjectionParametersString = Util.GetProjection(csPfs).ExternalProjectionParametersString;
                if (!prj.IsOpen)
                {
                    prj.Open();
                }
                riverLayer.FeatureSource.Projection = prj;

                if (!riverLayer.FeatureSource.Projection.IsOpen)
                {
                    riverLayer.FeatureSource.Projection.Open();
                }
            }
            if (riverOverlay.Layers.Count > 0)
            {
                RefreshOverlay();
            }
        }

        /// <summary>
        /// Adds a Google Maps road-map overlay, with tiles cached in a GoogleMap folder under the
        /// user's application data directory.
        /// </summary>
        private void AddGoogleMapLayer(WinformsMap map)
        {
            string appDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"LANNOLOR\");
            string cachePath = Path.Combine(appDataPath, "GoogleMap");
            var googleMapLayer = new GoogleMapsLayer();
            googleMapLayer.CacheDirectory = cachePath;
            googleMapLayer.MapType = GoogleMapsMapType.RoadMap;
            googleMapLayer.ClientId = "YOUR_GOOGLE_MAPS_CLIENT_ID";
            googleMapLayer.PrivateKey = "YOUR_GOOGLE_MAPS_PRIVATE_KEY";
            LayerOverlay googlemapOverlay = new LayerOverlay();
            googlemapOverlay.Layers.Add("GoogleMapForRiverResults", googleMapLayer);
            map.Overlays.Add(googlemapOverlay);
        }

        /// <summary>
        /// Rebuilds a layer for each result entry whose file exists, replacing any layer with the
        /// same key; entries with missing files keep whatever layer they already had.
        /// </summary>
        public override void LoadMapObject(bool force)
        {
            LayerOverlay riverOverlay = Overlay as LayerOverlay;
            if (riverOverlay == null || riverOverlay.Layers == null)
            {
                return;
            }
            InMemoryFeatureLayer layer = null;
            // Each list item is cast to RiverResultsPfs by the foreach.
            foreach (RiverResultsPfs resultPfs in _controller.Root.RiverResultsList)
            {
                if (File.Exists(resultPfs.FileName))
                {

                    string layerName = resultPfs.ObjectID.ToString();
                    if (riverOverlay.Layers.Contains(layerName))
                    {
                        riverOverlay.Layers.Remove(layerName);
                    }
                    layer = ConstructRiverLayer(resultPfs);
                    layer.IsVisible = resultPfs.Show;
                    riverOverlay.Layers.Add(layerName, layer);
                    // A layer built without a projection falls back to the project coordinate
                    // system, and its projection is opened so later box queries and drawing can
                    // use it.
                    if (layer.FeatureSource.Projection == null)
                    {
                        layer.FeatureSource.Projection = Util.GetProjection(_controller.Root.CoordinateSystem);
                    }
                    if (!layer.FeatureSource.Projection.IsOpen)
                    {
                        layer.FeatureSource.Projection.Open();
                    }
                }
            }
        }
    }
}
