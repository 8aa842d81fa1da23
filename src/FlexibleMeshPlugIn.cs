#region Using Directives
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ThinkGeo.MapSuite.Core;
using ThinkGeo.MapSuite.DesktopEdition;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.SetupEditorEx.Gui;
using LANNOLOR.Generic.MikeZero.MzChart.Thinkgeo;
using LANNOLOR.Generic.MikeZero.MzChart;
using LANNOLOR.SetupEditorEx.Data;
#endregion

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    /// <summary>
    /// The map plugin for the Flexible Meshes (Thinkgeo).
    /// </summary>
    public class FlexibleMeshPlugIn : FloodMapPlugInBase
    {
        /// <summary>
        /// Layers and overlays are kept in step under the same key, the mesh ObjectID as a string;
        /// each mesh gets its own overlay holding exactly one layer.
        /// </summary>
        private Dictionary<string, DfsuFileLayer> dictLayerList;
        private Dictionary<string, MzChartThinkgeoOverlay> overlayList;

        /// <summary>
        /// Gets the flexible mesh layers keyed by object id.
        /// </summary>
        public Dictionary<string, DfsuFileLayer> DictLayerList
        {
            get
            {
                return dictLayerList;
            }
        }

        /// <summary>
        /// Overrides the default constructor to create new instance.
        /// </summary>
        /// <paramname="controller">
        /// The controller of the wanted plugin.
        ///</param>
        public FlexibleMeshPlugIn(FloodWorkbenchEditorGuiController controller)
            : base(controller)
        {
            dictLayerList = new Dictionary<string, DfsuFileLayer>();
            overlayList = new Dictionary<string, MzChartThinkgeoOverlay>();
        }

        /// <summary>
        /// Gets all the map data for the Flexible Mesh plugin.
        /// </summary>
        protected override void InitMapData()
        {
            // no global map data for flexible mesh
        }

        /// <summary>
        /// Initializes the synchronization rule of flexible mesh plugin.
        /// </summary>
        /// <param name="syncer">
        /// Synchronizer, wants to synchronize
        ///</param>
        protected override void InitSyncRules(SyncPump syncer)
        {
            base.InitSyncRules(syncer);
            // Current rebuilds one mesh layer, Delete drops it, HideAndShow only flips visibility
            // without rereading the file.
            _controller.Syncer.SyncPoints["FlexibleMeshListPfs.Current"].Synced += new SyncedDelegate(OnSynced);
            _controller.Syncer.SyncPoints["FlexibleMeshListPfs.Delete"].Synced += new SyncedDelegate(OnDeleteSynced);
            _controller.Syncer.SyncPoints["FlexibleMeshListPfs.HideAndShow"].Synced += new SyncedDelegate(OnHideAndShowSynced);
        }

        private void OnHideAndShowSynced(object sender, SyncContext context)
        {
            // Events raised by this plugin itself are skipped so a change is not applied twice.
            if (sender == this)
            {
                return;
            }
            FlexibleMeshResultsPfs meshPfs = context.Param as FlexibleMeshResultsPfs;

            // A mesh whose file is gone is ignored, so its layer, if any, keeps its last
            // visibility.
            if (meshPfs == null || !System.IO.File.Exists(meshPfs.FileName))
            {
                return;
            }

            DfsuFileLayer layer = null;
            string key = meshPfs.ObjectID.ToString();
            // Only toggles an existing layer; a mesh never loaded gets no layer here.
            if (dictLayerList.Keys.Contains(key))
            {
                layer = dictLayerList[key];
                layer.Visible = meshPfs.Show;
                RefreshOverlay();
            }
        }

        private void OnDeleteSynced(object sender, SyncContext context)
        {
            // if we are the one who caused the change, we should not do anything
            if (sender == this)
            {
                return;
            }
            FlexibleMeshResultsPfs meshPfs = context.Param as FlexibleMeshResultsPfs;

            // The layer is removed even when its file no longer exists.
            if (meshPfs == null)
            {
                return;
            }

            DfsuFileLayer layer = null;
            MzChartThinkgeoOverlay overlay = null;
            string key = meshPfs.ObjectID.ToString();
            if (dictLayerList.Keys.Contains(key))
            {
                layer = dictLayerList[key];
                // The layer is hidden and dropped from the dictionary before the refresh, so the
                // refresh no longer counts it, while its overlay is still in overlayList and gets
                // redrawn empty; only after that is the overlay detached and taken off the map.
                layer.Visible = false;
                overlay = overlayList[key];
                dictLayerList.Remove(key);
                RefreshOverlay();
                overlayList.Remove(key);
                overlay.MzChart.RemoveLayer(layer);
                MapCtrl.Map.Overlays.Remove(overlay);
            }
        }

        /// <summary>
        /// Processes the projection change events for Flexible Mesh plugin.
        /// </summary>
        protected override void OnProjectionChanged(object sender, SyncContext context)
        {
            if (sender == this)
            {
                return;
            }

            // Every mesh is rebuilt so its geometry is converted to the new map projection; force
            // is not read by LoadMapObject.
            LoadMapObject(true);
            // Skips the refresh, and its full-extent zoom, when no mesh could be loaded.
            if (dictLayerList.Values.Count > 0)
            {
                RefreshOverlay();
            }
        }

        /// <summary>
        /// Load flexible mesh List into control.
        /// </summary>
        public override void LoadMapObject(bool force)
        {
            DfsuFileLayer layer;
            MzChartThinkgeoOverlay overlay;
            string key;
            MzChartWrapper mzChart;
            
            foreach (FlexibleMeshResultsPfs meshPfs in _controller.Root.FlexibleMeshList)
            {
                layer = null;
                overlay = null;
                key = meshPfs.ObjectID.ToString();

                // An existing pair is torn down first so the Add calls below cannot hit a
                // duplicate key.
                if (dictLayerList.Keys.Contains(key))
                {
                    layer = dictLayerList[key];
                    overlay = overlayList[key];
                    overlay.MzChart.RemoveLayer(layer);
                    dictLayerList.Remove(key);
                    overlayList.Remove(key);
                    MapCtrl.Map.Overlays.Remove(overlay);
                }
                // A mesh whose file is gone loses its old layer and gets no new one.
                if (!File.Exists(meshPfs.FileName))
                {
                    continue;
                }

                layer = CreateMeshLayer(meshPfs);
                layer.Visible = meshPfs.Show;

                overlay = new MzChartThinkgeoOverlay();
                mzChart = new MzChartWrapper();
                overlay.MzChart = mzChart;
                mzChart.AddLayer(layer);
                dictLayerList.Add(key, layer);

                overlay.LayerID = layer.ID;
                overlayList.Add(key, overlay);

                // The chart is created with no window handle and a unit 0..1 frame; the overlay
                // supplies the real drawing area.
                if (!mzChart.IsCreated)
                {
                    mzChart.Create(
                        IntPtr.Zero,
                        MzPlotType.InverseDistance,
                        0,
                        0,
                        1,
                        1,
                        "",
                        "",
                        false,
                        false);
                }

                overlay.Name = FormatOverlayName(Name);
                MapCtrl.Map.Overlays.Add(overlay);
                // Index 1 places mesh overlays just above the bottom overlay, so each newly added
                // mesh ends up under the ones added before it.
                MapCtrl.Map.Overlays.MoveTo(overlay, 1);
            }
        }
        /// <summary>
        /// Processes the synchronization events for Flexible Mesh plugin.
        /// </summary>
        /// <param name="sender">
        ///This controller has processed the GUI event and changed the 
        ///Rout variable.
        ///</param>
        /// <param name="context">
        /// Synchronize context.
        ///</param>
        private void OnSynced(object sender, SyncContext context)
        {
            // if we are the one who caused the change, we should not do anything
            if (sender == this)
            {
                return;
            }
            FlexibleMeshResultsPfs meshPfs = context.Param as FlexibleMeshResultsPfs;

            if (meshPfs == null || !System.IO.File.Exists(meshPfs.FileName))
            {
                return;
            }

            DfsuFileLayer layer = null;
            MzChartThinkgeoOverlay overlay = null;
            string key = meshPfs.ObjectID.ToString();
            // Same teardown as in LoadMapObject: without it the Add below would throw on a
            // duplicate key.
            if (dictLayerList.Keys.Contains(key))
            {
                layer = dictLayerList[key];
                overlay = overlayList[key];
                overlay.MzChart.RemoveLayer(layer);
                dictLayerList.Remove(key);
                overlayList.Remove(key);
                MapCtrl.Map.Overlays.Remove(overlay);
            }

            overlay = new MzChartThinkgeoOverlay();
            MzChartWrapper mzChart = new MzChartWrapper();
            overlay.MzChart = mzChart;

            // Create the flexible mesh layer
            layer = CreateMeshLayer(meshPfs);
            layer.Visible = meshPfs.Show;
            mzChart.AddLayer(layer);
            dictLayerList.Add(key, layer);

            overlay.LayerID = layer.ID;
            overlayList.Add(key, overlay);

            if (!mzChart.IsCreated)
            {
                mzChart.Create(
                    IntPtr.Zero,
                    MzPlotType.InverseDistance,
                    0,
                    0,
                    1,
                    1,
                    "",
                    "",
                    false,
                    false);
            }

            // reset the overlay name
            overlay.Name = FormatOverlayName(Name);
            MapCtrl.Map.Overlays.Add(overlay);
            MapCtrl.Map.Overlays.MoveTo(overlay, 1);

            // Unlike LoadMapObject, a single-mesh sync refreshes the map at once.
            RefreshOverlay();
        }
        /// <summary>
        /// Gets the rectangular envelope of the visible flexible meshes.
        /// </summary>
        public override RectangleShape WorldExtent
        {
            get
            {
                // With no visible mesh an empty rectangle is returned rather than a union of
                // hidden layers.
                DfsuFileLayer firstVisibleLayer = dictLayerList.Values.FirstOrDefault(l => l.Visible);
                if (firstVisibleLayer == null)
                {
                    return new RectangleShape();
                }

                // Extent Y1 is passed as the upper-left and Y0 as the lower-right corner, so Y1 is
                // taken as the upper edge.
                RectangleShape rect = new RectangleShape(
                    firstVisibleLayer.Extent.X0, firstVisibleLayer.Extent.Y1,
                    firstVisibleLayer.Extent.X1, firstVisibleLayer.Extent.Y0);

                foreach (DfsuFileLayer layer in dictLayerList.Values)
                {
                    if (layer.Visible)
                    {
                        RectangleShape layerExtent
                            = new RectangleShape(
                                layer.Extent.X0, layer.Extent.Y1,
                                layer.Extent.X1, layer.Extent.Y0);
                        // Near-zero-size meshes, width or height of 0.00001 or less, are skipped
                        // so they cannot stretch the union; the first visible layer, however,
                        // seeds the rectangle without this check.
                        if (layerExtent.Width <= 0.00001 || layerExtent.Height <= 0.00001)
                        {
                            continue;
                        }
                        rect.ExpandToInclude(layerExtent);
                    }
                }
                return rect;
            }
        }

        /// <summary>
        /// Gets the rectangular extent of a given layer in current system
        /// </summary>
        /// <param name="layId">Layer Id</param>
        public RectangleShape GetLayerExtent(string layId)
        {
            // Returns an empty rectangle when the id is unknown.
            RectangleShape ext = new RectangleShape();

            if (dictLayerList.Keys.Contains(layId))
            {
                DfsuFileLayer lyr = dictLayerList[layId];

                if (lyr != null)
                {
                    ext = new RectangleShape(
                               lyr.Extent.X0, lyr.Extent.Y1,
                               lyr.Extent.X1, lyr.Extent.Y0);
                }

            }
            return ext;
        }

        /// <summary>
        /// Refresh map overlays with visible flexible meshes.
        /// </summary>
        protected void RefreshOverlay()
        {
            // The previous cursor is saved so the finally block always restores it, even when
            // drawing fails.
            Cursor cursor = _controller.MapControl.Map.Cursor;
            try
            {
                _controller.MapControl.Map.Cursor = Cursors.WaitCursor;
                // The global palette is applied before drawing so every mesh uses the same colour
                // scale.
                _controller.ApplyGlobalPalette();
                (MapCtrl as MapControl).FullExtent(false);
                // update via overlay (not via MzChart.Update)
                foreach (MzChartThinkgeoOverlay ovl in overlayList.Values)
                {
                    // Each overlay is redrawn on its own; any exception stops the rest silently,
                    // because the catch swallows it.
                    Util.RefreshMap(MapCtrl.Map, ovl);
                }
            }
            catch (Exception)
            { 
                //ignored
            }
            finally
            {
                _controller.MapControl.Map.Cursor = cursor;
            }
        }

        /// <summary>
        /// Creates a new MzChart layer for mesh.
        /// </summary>
        /// <param name="meshPfs">
        /// FlexibleMeshResultsPfs.
        ///</param>
        ///<returns>
        /// DfsuFileLayer
        ///</returns>
        private DfsuFileLayer CreateMeshLayer(FlexibleMeshResultsPfs meshPfs)
        {
            // Reading the file comes after the display settings are set, and the geometry is
            // converted to the project map projection after reading, so coordinates match the map.
            DfsuFileLayer layer = new DfsuFileLayer();
            layer.ShadingType = EnumShadingType.TileShading;
            layer.ShadingColorType = EnumDrawColorType.Rainbow;
            layer.IsolineType = EnumIsolineType.Polygon;
            layer.EnableBoxContourDivider(true);
            layer.EnableIsolineLabelDraw(true);
            layer.SetIsolineLabelType(EnumIsolineLabelType.User4Digit);
            layer.EnableElementMesh(true);
            layer.EnableBorder(false);
            layer.SetIsolineLabelSlots(0, 0);
            layer.EnableRemoveCollidingLabels(true);
            layer.EnableRemoveAdjacentIdenticalLabels(true);
            
            // The result item must be set before ReadBathymetryData so the chosen item is what
            // gets read.
            layer.ItemNo = meshPfs.Item;
            CoordinateSystemPfs projPfs = _controller.Root.CoordinateSystem;
            layer.ReadBathymetryData(meshPfs.FileName);
            layer.ConvertGeometry(projPfs.MapProjection);

            return layer;
        }

        private void SetMapExtent(RectangleShape extent)
        {
            WinformsMap map = MapCtrl.Map;
            GeographyUnit mapUnit = MapCtrl.Map.MapUnit;
            extent = ExtentHelper.GetDrawingExtent(extent, map.Width, map.Height);

            double targetScale = ExtentHelper.GetScale(extent, map.Width, mapUnit);
            // The scale is snapped to the next zoom level from the map's level set so tiles draw
            // at a defined level.
            targetScale = ZoomLevelSet.GetHigherZoomLevelScale(targetScale, map.ZoomLevelSet);

            extent = ExtentHelper.ZoomToScale(targetScale, extent,
                mapUnit, map.Width, map.Height);
            ZoomLevel targetzoomLevel = map.ZoomLevelSet.GetZoomLevel(extent, map.Width, mapUnit);
            targetzoomLevel.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;

            map.CurrentExtent = extent;
            map.Refresh();
        }
    }
}
