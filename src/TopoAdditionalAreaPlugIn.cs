/*
 * Shows each additional flooded area's grid file as its own shaded map overlay, kept in step with
 * the setup's area list through sync events. For each area, keyed by its ObjectID string, there is
 * one OrthoRotatedGridLayer held by its own MzChartWrapper inside a dedicated
 * MzChartThinkgeoOverlay, and the two dictionaries hold matching keys. Creating or updating an
 * area rebuilds its layer from scratch, deleting one tears the pair down, and hiding only flips
 * visibility. A projection change rebuilds every area in the new projection. Most changes end in
 * RefreshOverlay, which reapplies the palette, zooms to full extent and redraws every overlay.
 */
namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    using LANNOLOR.FloodWorkbenchEditor.Data;
    using LANNOLOR.Generic.MikeZero.MzChart;
    using LANNOLOR.Generic.MikeZero.MzChart.Thinkgeo;
    using LANNOLOR.MHydro.CatchmentDelineation.Data;
    using LANNOLOR.SetupEditorEx.Data;
    using LANNOLOR.SetupEditorEx.Gui;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using ThinkGeo.MapSuite.Core;
    using ThinkGeo.MapSuite.DesktopEdition;

    public class TopoAdditionalAreaPlugIn : FloodMapPlugInBase
    {
        /// <summary>
        /// Area ObjectID string to its grid layer; every add and remove is paired with overlayList
        /// under the same key.
        /// </summary>
        private Dictionary<string, OrthoRotatedGridLayer> dictLayerList;
        /// <summary>
        /// Area ObjectID string to the overlay whose chart holds the layer stored under the same
        /// key in dictLayerList.
        /// </summary>
        private Dictionary<string, MzChartThinkgeoOverlay> overlayList;

        /// <summary>
        /// Returns the live dictionary, not a copy, so callers that change it also break the
        /// pairing with overlayList.
        /// </summary>
        public Dictionary<string, OrthoRotatedGridLayer> DictLayerList
        {
            get
            {
                return this.dictLayerList;
            }
        }

        public TopoAdditionalAreaPlugIn(FloodWorkbenchEditorGuiController controller)
            : base(controller)
        {
            dictLayerList = new Dictionary<string, OrthoRotatedGridLayer>();
            overlayList = new Dictionary<string, MzChartThinkgeoOverlay>();
        }

        protected override void InitMapData()
        {

        }

        /// <summary>
        /// Hooks the three area-list sync points to their handlers. The base rules are installed
        /// first.
        /// </summary>
        protected override void InitSyncRules(SyncPump syncer)
        {
            base.InitSyncRules(syncer);

            _controller.Syncer.SyncPoints["AdditionalFloodedAreaListPfs.Current"].Synced += OnSynced_General;
            _controller.Syncer.SyncPoints["AdditionalFloodedAreaListPfs.Delete"].Synced += OnSynced_Delete;
            _controller.Syncer.SyncPoints["AdditionalFloodedAreaListPfs.HideAndShow"].Synced += OnSynced_HideAndShow;
        }

        /// <summary>
        /// Changes only the visibility of a layer that already exists. An area with no layer yet is
        /// ignored rather than built here.
        /// </summary>
        private void OnSynced_HideAndShow(object sender, SyncContext context)
        {
            // Events raised by this plugin are skipped so it does not react to its own changes.
            if (sender == this)
            {
                return;
            }

            AdditionalFloodedAreaPfs addAreaPfs = context.Param as AdditionalFloodedAreaPfs;
            // Entries whose grid file is missing on disk are ignored here and in every handler
            // that builds layers, so they never get a layer.
            if (addAreaPfs == null || !File.Exists(addAreaPfs.FileName))
            {
                return;
            }

            OrthoRotatedGridLayer layer = null;
            string id = addAreaPfs.ObjectID.ToString();
            if (dictLayerList.Keys.Contains(id))
            {
                layer = dictLayerList[id];
                layer.Visible = addAreaPfs.Show;

                RefreshOverlay();
            }
        }

        /// <summary>
        /// Removes an area's layer and overlay. Unlike the other handlers it does not check the
        /// file on disk, so an area whose file has since vanished can still be torn down.
        /// </summary>
        private void OnSynced_Delete(object sender, SyncContext context)
        {
            if (sender == this)
            {
                return;
            }

            AdditionalFloodedAreaPfs addAreaPfs = context.Param as AdditionalFloodedAreaPfs;
            if (addAreaPfs == null)
            {
                return;
            }

            OrthoRotatedGridLayer layer = null;
            MzChartThinkgeoOverlay overlay = null;
            string id = addAreaPfs.ObjectID.ToString();
            if (dictLayerList.Keys.Contains(id))
            {
                layer = dictLayerList[id];
                // The layer is hidden and dropped from dictLayerList before the refresh. Its
                // overlay is still in overlayList at that point, so it is redrawn with the layer
                // hidden before it is detached and taken off the map.
                layer.Visible = false;
                overlay = overlayList[id];

                dictLayerList.Remove(id);
                RefreshOverlay();

                overlayList.Remove(id);
                overlay.MzChart.RemoveLayer(layer);
                MapCtrl.Map.Overlays.Remove(overlay);
            }

        }

        /// <summary>
        /// Handles a new or changed area by discarding any existing layer and overlay for it and
        /// building fresh ones from the file. If the rebuild fails, the old pair is already gone
        /// and the area ends up with no layer.
        /// </summary>
        private void OnSynced_General(object sender, SyncContext context)
        {
            if (sender == this)
            {
                return;
            }

            AdditionalFloodedAreaPfs addAreaPfs = context.Param as AdditionalFloodedAreaPfs;
            if (addAreaPfs == null || !File.Exists(addAreaPfs.FileName))
            {
                return;
            }

            OrthoRotatedGridLayer layer = null;
            MzChartThinkgeoOverlay overlay = null;
            string id = addAreaPfs.ObjectID.ToString();
            if (dictLayerList.Keys.Contains(id))
            {
                layer = dictLayerList[id];
                overlay = overlayList[id];
                overlay.MzChart.RemoveLayer(layer);
                dictLayerList.Remove(id);

                overlayList.Remove(id);
                MapCtrl.Map.Overlays.Remove(overlay);
            }

            overlay = new MzChartThinkgeoOverlay();
            MzChartWrapper mzChart = new MzChartWrapper();
            overlay.MzChart = mzChart;

            // Item 1 of the grid file is loaded and brought into the setup's current map
            // projection.
            layer = CreateGridLayer(addAreaPfs.FileName, 1, _controller.Root.CoordinateSystem.MapProjection);
            if (layer == null) return; // the file could not be loaded
            layer.Visible = addAreaPfs.Show;
            mzChart.AddLayer(layer);
            dictLayerList.Add(id, layer);
            // Links the overlay to the layer it draws by the layer's ID.
            overlay.LayerID = layer.ID;
            overlayList.Add(id, overlay);

            // The chart is created with no window handle as a map view spanning the unit range 0
            // to 1 on both axes.
            if (!mzChart.IsCreated)
            {
                mzChart.Create(IntPtr.Zero, MzPlotType.MapView, 0.0, 0.0, 1.0, 1.0, string.Empty, string.Empty,
                    false, false);
            }

            overlay.Name = FormatOverlayName(this.Name);
            MapCtrl.Map.Overlays.Add(overlay);
            // Places the new overlay at index 1 in the map's overlay collection rather than
            // leaving it at the end.
            MapCtrl.Map.Overlays.MoveTo(overlay, 1);

            RefreshOverlay();
        }

        /// <summary>
        /// Builds a grid layer from one item of a grid file. A null target projection or one
        /// identical to NonUtm loads the grid unchanged; any other projection loads it reprojected.
        /// Returns null when loading fails or yields no elevation data. The layer uses EUM colour
        /// shading and no isolines.
        /// </summary>
        private OrthoRotatedGridLayer CreateGridLayer(string fileName, int item, string targetProj = null)
        {
            OrthoRotatedGridLayer layer = null;

            DEMManager demManager = new DEMManager(this._controller);
            bool loadFlag = true;
            if (targetProj == null 
                || Projections.MapProjection.AreIdentical(targetProj, CoordinateSystemPfs.NonUtm))
            {
                loadFlag = demManager.LoadDEMData_DFS2(fileName, item);
            }
            else
            {
                loadFlag = demManager.ReprojectionForDfs2(fileName, item, targetProj);
            }

            ElevationRaster dem = demManager.DEMData;
            if (loadFlag && dem != null)
            {
                // The layer copies the grid size, cell sizes, rotation, lower-left origin, cell
                // values and delete value straight from the loaded raster.
                layer = new OrthoRotatedGridLayer(dem.nx, dem.ny, dem.dx, dem.dy, dem.Rotation, dem.LowerLeftCorner.X, dem.LowerLeftCorner.Y, dem.fArrar, dem.DelVal);
                layer.ShadingType = EnumShadingType.EUMColorShading;
                layer.IsolineType = EnumIsolineType.Disable;
            }

            return layer;
        }

        /// <summary>
        /// Rebuilds every area whose file exists, using the projection carried by the event rather
        /// than the one stored on the root. Areas whose files are missing keep whatever layer they
        /// already had.
        /// </summary>
        protected override void OnProjectionChanged(object sender, SyncContext context)
        {
            if (sender == this)
            {
                return;
            }

            CoordinateSystemPfs coordinateSystemPfs = context.Param as CoordinateSystemPfs;

            foreach (AdditionalFloodedAreaPfs addAreaPfs in _controller.Root.AdditionalFloodedAreaList)
            {
                OrthoRotatedGridLayer layer = null;
                MzChartThinkgeoOverlay overlay = null;

                if (File.Exists(addAreaPfs.FileName))
                {
                    string id = addAreaPfs.ObjectID.ToString();

                    #region Remove

                    if (dictLayerList.Keys.Contains(id))
                    {
                        layer = dictLayerList[id];
                        overlay = overlayList[id];
                        overlay.MzChart.RemoveLayer(layer);

                        dictLayerList.Remove(id);
                        overlayList.Remove(id);
                        MapCtrl.Map.Overlays.Remove(overlay);
                    }
                    #endregion

                    #region Add

                    layer = CreateGridLayer(addAreaPfs.FileName, 1, coordinateSystemPfs.MapProjection);
                    // On a failed load this area's old layer has already been removed, so it stays
                    // without a layer while the loop continues.
                    if (layer == null) continue;
                    layer.Visible = addAreaPfs.Show;

                    overlay = new MzChartThinkgeoOverlay();
                    MzChartWrapper mzChart = new MzChartWrapper();
                    overlay.MzChart = mzChart;

                    mzChart.AddLayer(layer);
                    dictLayerList.Add(id, layer);
                    overlay.LayerID = layer.ID;
                    overlayList.Add(id, overlay);

                    if (!mzChart.IsCreated)
                    {
                        mzChart.Create(IntPtr.Zero, MzPlotType.MapView, 0.0, 0.0, 1.0, 1.0, string.Empty, string.Empty,
                                false, false);
                    }

                    overlay.Name = FormatOverlayName(this.Name);
                    MapCtrl.Map.Overlays.Add(overlay);
                    MapCtrl.Map.Overlays.MoveTo(overlay, 1);

                    #endregion

                }
            }

            // The refresh runs only when at least one layer exists after the rebuild.
            if (dictLayerList.Values.Count > 0)
            {
                RefreshOverlay();
            }
        }

        /// <summary>
        /// Builds layers for areas that do not have one yet and updates visibility for those that
        /// do. It does not remove layers for areas missing from the list and does not call
        /// RefreshOverlay itself.
        /// </summary>
        public override void LoadMapObject(bool force)
        {
            foreach (AdditionalFloodedAreaPfs addAreaPfs in this._controller.Root.AdditionalFloodedAreaList)
            {
                OrthoRotatedGridLayer layer = null;
                MzChartThinkgeoOverlay overlay = null;

                if (File.Exists(addAreaPfs.FileName))
                {
                    string id = addAreaPfs.ObjectID.ToString();
                    if (dictLayerList.Keys.Contains(id))
                    {
                        layer = dictLayerList[id];
                        layer.Visible = addAreaPfs.Show;
                    }
                    else
                    {
                        // New layers are reprojected to the setup's projection, as in the sync handler.
                        layer = CreateGridLayer(addAreaPfs.FileName, 1, _controller.Root.CoordinateSystem.MapProjection);
                        if (layer == null) continue;
                        layer.Visible = addAreaPfs.Show;

                        overlay = new MzChartThinkgeoOverlay();
                        MzChartWrapper mzChart = new MzChartWrapper();
                        overlay.MzChart = mzChart;

                        mzChart.AddLayer(layer);
                        dictLayerList.Add(id, layer);
                        overlay.LayerID = layer.ID;
                        overlayList.Add(id, overlay);

                        if (!mzChart.IsCreated)
                        {
                            mzChart.Create(IntPtr.Zero, MzPlotType.MapView, 0.0, 0.0, 1.0, 1.0, string.Empty, string.Empty,
                                    false, false);
                        }

                        overlay.Name = FormatOverlayName(this.Name);
                        MapCtrl.Map.Overlays.Add(overlay);
                        MapCtrl.Map.Overlays.MoveTo(overlay, 1);
                    }
                }
            }
        }

        public void LoadColorPaletteData()
        {

        }

        /// <summary>
        /// Union of the extents of all visible layers, or a default rectangle when none are
        /// visible. The first visible layer seeds the union even if its extent is degenerate. Other
        /// layers join only when both sides exceed 0.00001. For example, visible layers spanning X
        /// 0..10, Y 0..5 and X 5..20, Y -2..3 give X 0..20, Y -2..5.
        /// </summary>
        public override RectangleShape WorldExtent
        {
            get
            {
                OrthoRotatedGridLayer visibleLayer = dictLayerList.Values.FirstOrDefault(l => l.Visible);
                if (visibleLayer == null)
                {
                    return new RectangleShape();
                }

                // The arguments run left X, top Y, right X, bottom Y, so Y1 is taken as the top
                // edge and Y0 as the bottom.
                RectangleShape extent = new RectangleShape(visibleLayer.Extent.X0, visibleLayer.Extent.Y1, visibleLayer.Extent.X1, visibleLayer.Extent.Y0);
                foreach (OrthoRotatedGridLayer layer in dictLayerList.Values)
                {
                    if (layer.Visible)
                    {
                        RectangleShape s = new RectangleShape(layer.Extent.X0, layer.Extent.Y1, layer.Extent.X1, layer.Extent.Y0);
                        if (s.Width > 0.00001 && s.Height > 0.00001)
                        {
                            extent.ExpandToInclude(s);
                        }
                    }
                }

                return extent;
            }
        }

        /// <summary>
        /// Returns the extent of the layer stored under the given ObjectID string. An unknown id
        /// gives a default rectangle.
        /// </summary>
        public RectangleShape GetLayerExtent(String layId)
        {
            RectangleShape shape = new RectangleShape();

            if (dictLayerList.Keys.Contains(layId))
            {
                OrthoRotatedGridLayer layer = dictLayerList[layId];
                if (layer != null)
                {
                    shape = new RectangleShape(layer.Extent.X0, layer.Extent.Y1, layer.Extent.X1, layer.Extent.Y0);
                }
            }

            return shape;
        }


        /// <summary>
        /// Shows a wait cursor while it applies the global palette, zooms the map to full extent
        /// without redrawing and redraws each overlay. Any exception is caught and discarded, and
        /// the finally block always restores the original cursor.
        /// </summary>
        private void RefreshOverlay()
        {
            // The cursor is saved before the try block so the finally block can put it back even
            // if a step throws.
            var cursorBackup = _controller.MapControl.Map.Cursor;
            try
            {
                _controller.MapControl.Map.Cursor = Cursors.WaitCursor;
                _controller.ApplyGlobalPalette();
                (this.MapCtrl as MapControl).FullExtent(false);
                foreach (MzChartThinkgeoOverlay overlay in overlayList.Values)
                {
                    Util.RefreshMap(this.MapCtrl.Map, overlay);
                }
            }
            catch (Exception )
            {

            }
            finally
            {
                _controller.MapControl.Map.Cursor = cursorBackup;
            }
        }
    }
}
