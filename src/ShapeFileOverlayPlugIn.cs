/*
 * Keeps a map overlay of dike shapefiles in step with the editor's dike data. Sync events for the
 * current dike, deletions, visibility and projection changes add, update, hide or remove
 * ShapeFileFeatureLayer entries keyed by each dike's ObjectID string. RefreshOverlay then opens
 * each layer and its projection, zooms to full extent and redraws. LoadMapObject walks every dike
 * in the root to build or update layers, and WorldExtent combines the bounding boxes of visible
 * layers. The handlers cast and use the LayerOverlay that InitMapData creates, so they expect it
 * to be in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using ThinkGeo.MapSuite.Core;
using ThinkGeo.MapSuite.DesktopEdition;

using LANNOLOR.SetupEditorEx.Data;
using LANNOLOR.SetupEditorEx.Gui;
using LANNOLOR.FloodWorkbenchEditor.Data;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    /// <summary>
    /// ShapeFiel overlay to draw all shapefile layers in overlay
    /// </summary>
    public class ShapeFileOverlayPlugIn : FloodMapPlugInBase
    {
        #region Constructor
        /// <summary>
        /// ShapeFileOverlayPlugIn
        /// </summary>
        /// <param name="controller"></param>
        public ShapeFileOverlayPlugIn(FloodWorkbenchEditorGuiController controller)
            : base(controller)
        { }
        #endregion Constructor

        #region Protected Methods
        /// <summary>
        /// Init map data
        /// </summary>
        protected override void InitMapData()
        {
            // A fresh LayerOverlay is placed at the bottom of the map's overlay stack, so other
            // overlays draw above these shapefile layers.
            Overlay = new LayerOverlay();
            Overlay.Name = FormatOverlayName(Name);
            MapCtrl.Map.Overlays.Add(Overlay);
            MapCtrl.Map.Overlays.MoveToBottom(Overlay);
        } 

        /// <summary>
        /// Init zone sync rules
        /// </summary>
        /// <param name="syncer"></param>
        protected override void InitSyncRules(SyncPump syncer)
        {
            // Base rules are registered first, then this plugin subscribes to three dike sync
            // points, each resolved by its key string in the controller's syncer.
            base.InitSyncRules(syncer);

            _controller.Syncer.SyncPoints["DikeListPfs.Current"
                ].Synced += OnSynced_Current;

            _controller.Syncer.SyncPoints["DikeListPfs.Delete"
                ].Synced += OnSynced_Delete;

            _controller.Syncer.SyncPoints["DikeListPfs.HideAndShow"
                ].Synced += OnSynced_HideAndShow;
        }

        /// <summary>
        /// OnSynced_HideAndShow event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="context"></param>
        private void OnSynced_HideAndShow(object sender, SyncContext context)
        {
            // Events raised by this plugin itself are ignored, so its own changes are not handled
            // a second time.
            if (sender == this)  
                return;

            var shapePfs = context.Param as DikesPfs;
            var overlay = Overlay as LayerOverlay;

            // Only dikes that already have a layer under their ObjectID string are affected; a
            // dike whose file was never loaded has no layer and is skipped.
            if (shapePfs == null || !overlay.Layers.Contains(shapePfs.ObjectID.ToString()))
                return;

            var layer = overlay.Layers[shapePfs.ObjectID.ToString()] as ShapeFileFeatureLayer;

            // The layer's visibility follows the dike's Show flag. Hidden layers also drop out of
            // WorldExtent, because the bounding-box helper returns an empty rectangle for them by
            // default.
            layer.IsVisible = shapePfs.Show;

            RefreshOverlay();
        }

        /// <summary>
        /// OnSynced_Delete event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="context"></param>
        private void OnSynced_Delete(object sender, SyncContext context)
        {
            if (sender == this)
            {
                return;
            }

            DikesPfs shapePfs = context.Param as DikesPfs;
            LayerOverlay overlay = Overlay as LayerOverlay;

            if (shapePfs == null || !overlay.Layers.Contains(shapePfs.ObjectID.ToString()))
            {
                return;
            }

            ShapeFileFeatureLayer layer = overlay.Layers[shapePfs.ObjectID.ToString()] as ShapeFileFeatureLayer;
            // The layer is closed before it is taken out of the overlay, so it is not left open
            // after removal.
            layer.Close();
            overlay.Layers.Remove(layer);

            RefreshOverlay();
        }

        /// <summary>
        /// OnSynced_Current event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="context"></param>
        private void OnSynced_Current(object sender, SyncContext context)
        {
            if (sender == this)  
                return;

            var shapePfs = context.Param as DikesPfs;
            var overlay = Overlay as LayerOverlay;

            // A null parameter while the overlay is still empty triggers a forced full load of all
            // dikes. This path returns without calling RefreshOverlay.
            if (shapePfs == null && overlay.Layers.Count == 0)
            {
                LoadMapObject(true);

                return;
            }

            // A null parameter when layers already exist, or a file that is not on disk, leaves
            // the overlay unchanged.
            if (shapePfs == null || !File.Exists(shapePfs.FileName))
            {
                // don't refresh map because shape file is not found.
                return;
            }

            ShapeFileFeatureLayer layer = null;

            // An existing layer for this ObjectID is reused; otherwise one is built and stored
            // under that key, so each dike has at most one layer.
            if (!overlay.Layers.Contains(shapePfs.ObjectID.ToString()))
            {
                layer = ConstructShapeFileLayer(shapePfs);

                overlay.Layers.Add(shapePfs.ObjectID.ToString(), layer);
            }
            else
            {
                layer = overlay.Layers[shapePfs.ObjectID.ToString()] as ShapeFileFeatureLayer;
            }
           
            // The dike applies its own settings to the layer, using a projection derived from the
            // dike and the root coordinate system.
            shapePfs.SyncLayerSetting(layer, 
                Util.GetShapefileProjection(shapePfs, _controller.Root.CoordinateSystem)
                );

            RefreshOverlay();
        }

        /// <summary>
        /// ConstructShapeFileLayer
        /// </summary>
        /// <param name="shapePfs"></param>
        /// <returns></returns>
        private ShapeFileFeatureLayer ConstructShapeFileLayer(DikesPfs shapePfs)
        {
            ShapeFileFeatureLayer shapeFileLayer = new ShapeFileFeatureLayer(shapePfs.FileName);

            // With RequireIndex off, the layer does not require a spatial index file alongside the
            // shapefile.
            shapeFileLayer.RequireIndex = false;
            return shapeFileLayer;
        }

        /// <summary>
        /// Load map object into map overlay
        /// </summary>
        public override void LoadMapObject(bool force)
        {
            LayerOverlay overlay = Overlay as LayerOverlay;
            ShapeFileFeatureLayer layer = null;

            foreach (DikesPfs shapePfs in _controller.Root.Dikes)
            {
                // Each dike receives the collection's shared symbology before the file check, so
                // dikes without a file on disk still carry it.
                shapePfs.MapSymbology = _controller.Root.Dikes.MapSymbology;

                if (!File.Exists(shapePfs.FileName)) 
                    continue;

                // A forced load re-imports the shapefile data and resets the user projection to
                // the projection read from the file.
                if (force) 
                { 
                    shapePfs.ImportShapeFileData();
                    shapePfs.UserProjectionShortName = shapePfs.Projection;
                }

                // This is the same keyed reuse-or-create step as in OnSynced_Current, applied to
                // every dike in turn. LoadMapObject itself does not redraw the map.
                if (overlay.Layers.Contains(shapePfs.ObjectID.ToString()))
                {
                    layer = overlay.Layers[shapePfs.ObjectID.ToString()] as ShapeFileFeatureLayer;
                }
                else
                {
                    layer = ConstructShapeFileLayer(shapePfs);
                    overlay.Layers.Add(shapePfs.ObjectID.ToString(), layer);
                }

                shapePfs.SyncLayerSetting(layer, 
                    Util.GetShapefileProjection(shapePfs, _controller.Root.CoordinateSystem)
                    );

                // to make sure to be opened
                if (!layer.FeatureSource.Projection.IsOpen)
                    layer.FeatureSource.Projection.Open();
            }
        }

        /// <summary>
        /// To build projection from CoordinateSystemPfs everytime it changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="context"></param>
        protected override void OnProjectionChanged(object sender, SyncContext context)
        {
            if (sender == this) return;

            CoordinateSystemPfs coordinateSystemPfs = context.Param as CoordinateSystemPfs;

            // The target projection is built from the new coordinate system. Its parameter string
            // is then copied into each layer below.
            Projection targetProjection = Util.GetProjection(coordinateSystemPfs);

            LayerOverlay overlay = Overlay as LayerOverlay;

            // reload shape file layers
            LoadMapObject(true);
            
            // Each layer's feature-source projection is cast to PrjProjection. Only its parameter
            // string is replaced; the projection object stays the same and is assigned back.
            foreach (Layer item in overlay.Layers)
            {
                ShapeFileFeatureLayer shapeLayer = item as ShapeFileFeatureLayer;

                // just change ProjectionParamaerter and then Refresh

                LANNOLOR.MapSuite.Core.PrjProjection prjProjection = shapeLayer.FeatureSource.Projection as LANNOLOR.MapSuite.Core.PrjProjection;

                prjProjection.ExternalProjectionParametersString =
                    targetProjection.ExternalProjectionParametersString;

                shapeLayer.FeatureSource.Projection = prjProjection;
            }

            // The map is redrawn only when at least one layer exists.
            if (overlay.Layers.Count > 0)
                RefreshOverlay();
        }
        #endregion Protected Methods

        #region Public Methods
        /// <summary>
        /// WorldExtent
        /// </summary>
        public override RectangleShape WorldExtent
        {
            get
            {
                // An empty rectangle is returned when there is no overlay or layer collection.
                if (Overlay == null || (Overlay as LayerOverlay).Layers == null)
                {
                    return new RectangleShape();
                }

                // The first loop seeds the extent with the first layer whose box is wider and
                // taller than 1e-05. Expanding is thus never started from the default empty
                // rectangle.
                using (IEnumerator<Layer> enumer = (Overlay as LayerOverlay).Layers.GetEnumerator())
                {
                    RectangleShape layerExtent;
                    RectangleShape extent = new RectangleShape();

                    while (enumer.MoveNext())
                    {
                        layerExtent = GetShapeFileBoundingBox(enumer.Current as ShapeFileFeatureLayer);
                        if (layerExtent != null && layerExtent.Width > 1e-05 && layerExtent.Height > 1e-05)
                        {
                            extent = layerExtent;
                            break;
                        }
                    }

                    // If Current is null here, no seed layer was found, and the default rectangle
                    // is returned.
                    if (enumer.Current == null)
                    {
                        return extent;
                    }

                    // The scan resumes after the seed layer and widens the extent by each later
                    // layer that passes the same size test. Example: hidden A, visible B sized 10
                    // by 5, and visible C sized 2 by 2. A yields an empty box and fails the test,
                    // B becomes the seed, and C is added by ExpandToInclude.
                    while (enumer.MoveNext())
                    {
                        layerExtent = GetShapeFileBoundingBox(enumer.Current as ShapeFileFeatureLayer);
                        if (layerExtent != null && layerExtent.Width > 1e-05 && layerExtent.Height > 1e-05)
                        {
                            extent.ExpandToInclude(layerExtent);
                        }
                    }

                    return extent;
                }
            }
        }

        /// <summary>
        /// GetLayerExtent
        /// </summary>
        /// <param name="layID"></param>
        /// <returns></returns>
        public RectangleShape GetLayerExtent(string layID)
        {
            RectangleShape extent = new RectangleShape();
            LayerOverlay overlay = Overlay as LayerOverlay;

            if (overlay == null || overlay.Layers == null)
            {
                return extent;
            }

            // An unknown layID or a non-shapefile layer yields the default rectangle.
            ShapeFileFeatureLayer shapeLayer = overlay.Layers.Contains(layID) ? overlay.Layers[layID] as ShapeFileFeatureLayer : null;
            if (shapeLayer != null)
            {
                // Passing false means a hidden layer's extent is still measured.
                extent = GetShapeFileBoundingBox(shapeLayer, false);
            }

            return extent;
        }
        #endregion Public Methods

        #region Some private methods
        /// <summary>
        /// GetShapeFileBoundingBox 
        /// </summary>
        /// <param name="shapeLayer"></param>
        /// <returns></returns>
        private RectangleShape GetShapeFileBoundingBox(ShapeFileFeatureLayer shapeLayer, bool needShowing = true)
        {
            RectangleShape extent = new RectangleShape();

            // A hidden layer returns the empty rectangle only when needShowing is true.
            if (!shapeLayer.IsVisible)
            {
                if (needShowing)
                {
                    return extent;
                }
            }

            // Any failure to open the layer, open its projection or read its bounds yields the
            // empty rectangle rather than an exception.
            try
            {
                if (!shapeLayer.IsOpen)
                    shapeLayer.Open();
            }
            catch (Exception)
            {
                return extent;
            }
            
            try
            {
                shapeLayer.FeatureSource.Projection.Open();
            }
            catch (Exception)
            {
                // The layer was opened just above, so it is closed before bailing out.
                shapeLayer.Close();
                return extent;
            }

            try
            {
                extent = shapeLayer.GetBoundingBox();
            }
            catch (Exception)
            {}
            finally
            {
                // The layer is closed after measuring even if it was open beforehand.
                // RefreshOverlay therefore reopens every layer before drawing.
                if (shapeLayer.IsOpen)
                    shapeLayer.Close();
            }
            
            return extent;
        }


        /// <summary>
        /// RefreshOverlay
        /// </summary>
        private void RefreshOverlay()
        {
            LayerOverlay overlay = Overlay as LayerOverlay;

            ShapeFileFeatureLayer shapeLayer = null;

            // to open
            foreach (Layer layer in overlay.Layers)
            {
                // Every layer and its projection must open before drawing.
                shapeLayer = layer as ShapeFileFeatureLayer;

                try
                {
                    // One failure aborts the whole refresh, leaving the map and cursor untouched.
                    if (!shapeLayer.IsOpen)
                        shapeLayer.Open();

                    if (shapeLayer.FeatureSource != null &&
                         shapeLayer.FeatureSource.Projection != null)
                        shapeLayer.FeatureSource.Projection.Open();
                }
                catch (Exception)
                {
                    // don't refresh overlays if any one is failed.
                    return;
                }
            }

            // set excution cursor
            Cursor savedCursor = _controller.MapControl.Map.Cursor;

            try
            {
                // A wait cursor is shown during the zoom to full extent and the redraw.
                _controller.MapControl.Map.Cursor = Cursors.WaitCursor;

                (MapCtrl as MapControl).FullExtent(false);
                // Errors from the zoom or redraw are swallowed.
                Util.RefreshMap(MapCtrl.Map, Overlay);
            }
            catch (Exception) { }
            finally
            {
                // The saved cursor is restored in finally, so the wait cursor does not remain
                // after a failure.
                _controller.MapControl.Map.Cursor = savedCursor;
            }
        }

        #endregion Some private methods
    }
}
