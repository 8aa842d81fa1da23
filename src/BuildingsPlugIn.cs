/*
 * Keeps a map overlay of building shapefiles in step with the building list, holding one
 * ShapeFileFeatureLayer per building entry and keying each layer by the entry's ObjectID string.
 * Sync events raised by other components add or update layers, hide or show them, or delete them.
 * A coordinate system change reloads every entry and copies the new projection parameters into
 * each layer. Layers are opened only briefly to read extents and are closed again. RefreshOverlay
 * opens all layers and their projections, zooms to full extent and redraws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.MapSuite.Core;
using LANNOLOR.Projections;
using LANNOLOR.SetupEditorEx.Data;
using LANNOLOR.SetupEditorEx.Gui;

using ThinkGeo.MapSuite.Core;
using ThinkGeo.MapSuite.DesktopEdition;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    public class BuildingsPlugIn : FloodMapPlugInBase
    {
        public BuildingsPlugIn(FloodWorkbenchEditorGuiController controller) : base(controller)
        {
        }

        /// <summary>
        /// Creates the overlay that holds the building layers and moves it beneath all other
        /// overlays, so buildings draw under the rest of the map content.
        /// </summary>
        protected override void InitMapData()
        {
            Overlay = new LayerOverlay();
            Overlay.Name = FormatOverlayName(Name);
            MapCtrl.Map.Overlays.Add(Overlay);
            MapCtrl.Map.Overlays.MoveToBottom(Overlay);
        }

        protected override void InitSyncRules(SyncPump syncer)
        {
            base.InitSyncRules(syncer);

            // The Current sync point goes to the general handler, which adds a missing layer or
            // updates the settings of an existing one.
            _controller.Syncer.SyncPoints["BuildingListPfs.Current"].Synced += OnSynced_General;
            _controller.Syncer.SyncPoints["BuildingListPfs.Delete"].Synced += OnSynced_Delete;
            _controller.Syncer.SyncPoints["BuildingListPfs.HideAndShow"].Synced += OnSynced_HideAndShow;
        }

        /// <summary>
        /// Sets the visibility of the layer whose key is the entry's ObjectID. Events whose
        /// parameter is not a BuildingsPfs, or whose entry has no layer, are ignored.
        /// </summary>
        private void OnSynced_HideAndShow(object sender, SyncContext context)
        {
            // Skipping events this plug-in raised keeps it from reacting to its own broadcasts.
            if (sender == this)
                return;

            BuildingsPfs currentPfs = context.Param as BuildingsPfs;
            LayerOverlay overlay = Overlay as LayerOverlay;
            if (currentPfs == null || !overlay.Layers.Contains(currentPfs.ObjectID.ToString()))
                return;

            ShapeFileFeatureLayer layer = overlay.Layers[currentPfs.ObjectID.ToString()] as ShapeFileFeatureLayer;
            layer.IsVisible = currentPfs.Show;

            RefreshOverlay();
        }

        /// <summary>
        /// Closes the layer's shapefile before removing the layer from the overlay, then redraws.
        /// The lookup uses the same ObjectID.ToString() key under which LoadMapObject and
        /// OnSynced_General add layers.
        /// </summary>
        private void OnSynced_Delete(object sender, SyncContext context)
        {
            if (sender == this)
                return;

            BuildingsPfs currentPfs = context.Param as BuildingsPfs;
            LayerOverlay overlay = Overlay as LayerOverlay;
            if (currentPfs == null || !overlay.Layers.Contains(currentPfs.ObjectID.ToString()))
                return;

            ShapeFileFeatureLayer layer = overlay.Layers[currentPfs.ObjectID.ToString()] as ShapeFileFeatureLayer;
            layer.Close();
            overlay.Layers.Remove(layer);

            RefreshOverlay();
        }

        private void OnSynced_Current(object sender, SyncContext context)
        {
            if (sender == this)
                return;

            BuildingsPfs currentPfs = context.Param as BuildingsPfs;
            LayerOverlay overlay = Overlay as LayerOverlay;
            if (currentPfs == null || !overlay.Layers.Contains(currentPfs.ObjectID.ToString()))
                return;

            ShapeFileFeatureLayer layer = overlay.Layers[currentPfs.ObjectID.ToString()] as ShapeFileFeatureLayer;
            bool isOpen = layer.IsOpen;
            try
            {
                if (!isOpen)
                    layer.Open();
            }
            catch (Exception)
            {
                return;
            }

            if (!isOpen)
                layer.Close();

            Util.RefreshMap(MapCtrl.Map, MapCtrl.HighlightOverlay);
        }

        /// <summary>
        /// A null parameter means no single entry was passed. In that case the whole list is loaded
        /// with force, but only while the overlay still has no layers. Otherwise the entry's
        /// shapefile must exist on disk. Its layer is created if it is absent, then its settings
        /// and projection are applied and the map is redrawn.
        /// </summary>
        private void OnSynced_General(object sender, SyncContext context)
        {
            if (sender == this)
                return;

            BuildingsPfs currentPfs = context.Param as BuildingsPfs;
            LayerOverlay overlay = Overlay as LayerOverlay;
            if (currentPfs == null)
            {
                if (overlay.Layers.Count == 0)
                    LoadMapObject(true);
                return;
            }
            if (!File.Exists(currentPfs.FileName))
                return;

            ShapeFileFeatureLayer shapeFileFeatureLayer = null;
            if (!overlay.Layers.Contains(currentPfs.ObjectID.ToString()))
            {
                shapeFileFeatureLayer = ConstructShapeFileLayer(currentPfs);
                overlay.Layers.Add(currentPfs.ObjectID.ToString(), shapeFileFeatureLayer);
            }
            else
            {
                shapeFileFeatureLayer = overlay.Layers[currentPfs.ObjectID.ToString()] as ShapeFileFeatureLayer;
            }
            currentPfs.SyncLayerSetting(shapeFileFeatureLayer, Util.GetShapefileProjection(currentPfs, _controller.Root.CoordinateSystem));
            RefreshOverlay();
        }

        /// <summary>
        /// With RequireIndex set to false, the layer can open a shapefile that has no spatial index
        /// file beside it.
        /// </summary>
        private ShapeFileFeatureLayer ConstructShapeFileLayer(BuildingsPfs shapePfs)
        {
            ShapeFileFeatureLayer shapeFileFeatureLayer = new ShapeFileFeatureLayer(shapePfs.FileName);
            shapeFileFeatureLayer.RequireIndex = false;

            return shapeFileFeatureLayer;
        }

        /// <summary>
        /// Builds or updates a layer for each building entry whose file exists. Entries with
        /// missing files are skipped and get no new layer. With force, the shapefile data is
        /// re-imported and the entry's user projection is reset to the projection read from the
        /// file. Existing layers are reused by key, so repeated calls add no duplicates.
        /// </summary>
        public override void LoadMapObject(bool force)
        {
            LayerOverlay overlay = Overlay as LayerOverlay;
            ShapeFileFeatureLayer shapeFileFeatureLayer = null;
            foreach (BuildingsPfs shapePfs in _controller.Root.Buildings)
            {
                // Symbology from the list is copied before the file check, so entries whose files
                // are missing still receive it.
                shapePfs.MapSymbology = _controller.Root.Buildings.MapSymbology;
                if (!File.Exists(shapePfs.FileName))
                    continue;

                if (force)
                {
                    shapePfs.ImportShapeFileData();
                    shapePfs.UserProjectionShortName = shapePfs.Projection;
                }

                if (overlay.Layers.Contains(shapePfs.ObjectID.ToString()))
                {
                    shapeFileFeatureLayer = overlay.Layers[shapePfs.ObjectID.ToString()] as ShapeFileFeatureLayer;
                }
                else
                {
                    shapeFileFeatureLayer = ConstructShapeFileLayer(shapePfs);
                    overlay.Layers.Add(shapePfs.ObjectID.ToString(), shapeFileFeatureLayer);
                }

                shapePfs.SyncLayerSetting(shapeFileFeatureLayer, Util.GetShapefileProjection(shapePfs, _controller.Root.CoordinateSystem));

                // The projection is left open so that later drawing and extent reads can reproject
                // the features.
                if (!shapeFileFeatureLayer.FeatureSource.Projection.IsOpen)
                    shapeFileFeatureLayer.FeatureSource.Projection.Open();
            }
        }

        /// <summary>
        /// Reloads all entries with force, then gives each layer's projection the external
        /// parameters of the new coordinate system, so features are reprojected into it. The map is
        /// redrawn only when at least one layer exists.
        /// </summary>
        protected override void OnProjectionChanged(object sender, SyncContext context)
        {
            if (sender == this)
                return;

            CoordinateSystemPfs coordinateSystemPfs = context.Param as CoordinateSystemPfs;
            Util.GetProjection(coordinateSystemPfs);

            LayerOverlay overlay = Overlay as LayerOverlay;

            LoadMapObject(true);
            foreach (Layer layer in overlay.Layers)
            {
                ShapeFileFeatureLayer shapeFileFeatureLayer = layer as ShapeFileFeatureLayer;

                PrjProjection prjProjection = shapeFileFeatureLayer.FeatureSource.Projection as PrjProjection;
                prjProjection.ExternalProjectionParametersString = Util.GetProjection(coordinateSystemPfs).ExternalProjectionParametersString;
                shapeFileFeatureLayer.FeatureSource.Projection = prjProjection;
            }

            if (overlay.Layers.Count > 0)
                RefreshOverlay();
        }

        /// <summary>
        /// Returns the union of the usable bounding boxes of the visible layers. The first loop
        /// seeds the extent with the first usable box, so the result does not start from the empty
        /// default rectangle. The second loop continues the same enumerator from the following
        /// layer and expands the extent. A box with width or height of 1e-5 or less, such as a
        /// single point, is ignored. If no box is usable, an empty RectangleShape is returned.
        /// </summary>
        public override RectangleShape WorldExtent
        {
            get
            {
                if (Overlay == null || (Overlay as LayerOverlay).Layers == null)
                    return new RectangleShape();

                RectangleShape extentShape = new RectangleShape();
                using (IEnumerator<Layer> iterator = (Overlay as LayerOverlay).Layers.GetEnumerator())
                {
                    while (iterator.MoveNext())
                    {
                        RectangleShape shapeFileBox = GetShapeFileBoundingBox(iterator.Current as ShapeFileFeatureLayer);
                        if (shapeFileBox != null && shapeFileBox.Width > 1e-5 && shapeFileBox.Height > 1e-5)
                        {
                            extentShape = shapeFileBox;
                            break;
                        }
                    }
                    while (iterator.MoveNext())
                    {
                        RectangleShape shapeFileBox = GetShapeFileBoundingBox(iterator.Current as ShapeFileFeatureLayer);
                        if (shapeFileBox != null && shapeFileBox.Width > 1e-5 && shapeFileBox.Height > 1e-5)
                        {
                            extentShape.ExpandToInclude(shapeFileBox);
                        }
                    }
                }
                return extentShape;
            }
        }

        /// <summary>
        /// Passes needShowing false, so a hidden layer still reports its box. An unknown layID, or
        /// a missing overlay, yields an empty rectangle.
        /// </summary>
        public RectangleShape GetLayerExtent(string layID)
        {
            RectangleShape extent = new RectangleShape();

            LayerOverlay overlayLayers = Overlay as LayerOverlay;
            if (overlayLayers == null || overlayLayers.Layers == null)
                return extent;
            ShapeFileFeatureLayer layer = overlayLayers.Layers.Contains(layID) ? overlayLayers.Layers[layID] as ShapeFileFeatureLayer : null;
            if (layer != null)
            {
                extent = GetShapeFileBoundingBox(layer, false);
            }
            return extent;

        }

        /// <summary>
        /// Reads a layer's bounding box, opening the layer if needed. A hidden layer returns an
        /// empty rectangle when needShowing is true. A failure to open the layer, open its
        /// projection or read the box returns the empty rectangle instead of throwing.
        /// </summary>
        private RectangleShape GetShapeFileBoundingBox(ShapeFileFeatureLayer shapeLayer, bool needShowing = true)
        {
            RectangleShape extentShape = new RectangleShape();
            if (!shapeLayer.IsVisible)
            {
                if (needShowing)
                    return extentShape;
            }

            try
            {
                if (!shapeLayer.IsOpen)
                    shapeLayer.Open();
            }
            catch (Exception)
            {
                return extentShape;
            }

            try
            {
                shapeLayer.FeatureSource.Projection.Open();
            }
            catch (Exception)
            {
                shapeLayer.Close();
                return extentShape;
            }

            try
            {
                extentShape = shapeLayer.GetBoundingBox();
            }
            catch (Exception)
            {
            }
            finally
            {
                // The layer is closed here even if it was already open before this call.
                if (shapeLayer.IsOpen)
                    shapeLayer.Close();
            }

            return extentShape;
        }

        /// <summary>
        /// Opens every layer and its projection, then zooms the map to full extent and redraws the
        /// overlay under a wait cursor. If any layer throws while opening, the method returns at
        /// once without zooming or redrawing.
        /// </summary>
        private void RefreshOverlay()
        {
            LayerOverlay overlay = Overlay as LayerOverlay;
            ShapeFileFeatureLayer shapeFileLayer;
            foreach (Layer item in overlay.Layers)
            {
                shapeFileLayer = item as ShapeFileFeatureLayer;
                try
                {
                    if (!shapeFileLayer.IsOpen)
                        shapeFileLayer.Open();

                    if (shapeFileLayer.FeatureSource != null && shapeFileLayer.FeatureSource.Projection != null)
                        shapeFileLayer.FeatureSource.Projection.Open();
                }
                catch (Exception)
                {
                    return;
                }
            }

            // The saved cursor is restored in finally, so the wait cursor does not remain after a
            // zoom or redraw that throws; those exceptions are swallowed.
            Cursor saveCursor = _controller.MapControl.Map.Cursor;
            try
            {
                _controller.MapControl.Map.Cursor = Cursors.WaitCursor;
                (MapCtrl as MapControl).FullExtent(false);
                Util.RefreshMap(MapCtrl.Map, Overlay);
            }
            catch (Exception)
            {
            }
            finally
            {
                _controller.MapControl.Map.Cursor = saveCursor;
            }
        }
    }
}
