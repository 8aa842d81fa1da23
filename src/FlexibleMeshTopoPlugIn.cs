/*
 * Shows the flexible-mesh bathymetry entries of the project root on the map, one map overlay per
 * entry. Each entry gets a mesh layer wrapped in its own chart overlay, and both are stored under
 * the entry's ObjectID string in two dictionaries that are filled and emptied together.
 * LoadMapObject rebuilds every entry from the root list. The sync handlers rebuild, hide or remove
 * a single entry when another component publishes on the FlexibleMeshTopoListPfs points.
 * WorldExtent and GetLayerExtent read the extents back from the stored layers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.Generic.MikeZero.MzChart;
using LANNOLOR.Generic.MikeZero.MzChart.Thinkgeo;
using LANNOLOR.SetupEditorEx.Gui;
using ThinkGeo.MapSuite.Core;
using ThinkGeo.MapSuite.DesktopEdition;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    public class FlexibleMeshTopoPlugIn : FloodMapPlugInBase
    {
        /// <summary>
        /// Mesh layers keyed by ObjectID string; every key here also has an overlay in overlayList,
        /// and that overlay's chart holds this layer.
        /// </summary>
        private Dictionary<string, MeshFileLayer> dictLayerList;
        /// <summary>
        /// Overlays keyed the same way as dictLayerList; each one is also added to the map's
        /// overlay collection while it is stored here.
        /// </summary>
        private Dictionary<string, MzChartThinkgeoOverlay> overlayList;

        public Dictionary<string, MeshFileLayer> DictLayerList { get { return this.dictLayerList; } }

        public FlexibleMeshTopoPlugIn(FloodWorkbenchEditorGuiController controller)
            : base(controller)
        {
            this.dictLayerList = new Dictionary<string, MeshFileLayer>();
            this.overlayList = new Dictionary<string, MzChartThinkgeoOverlay>();
        }

        protected override void InitMapData()
        {
        }

        /// <summary>
        /// Subscribes to three sync points on the controller's syncer: Current rebuilds one entry,
        /// Delete removes it, and HideAndShow toggles its visibility.
        /// </summary>
        protected override void InitSyncRules(SyncPump syncer)
        {
            base.InitSyncRules(syncer);
            this._controller.Syncer.SyncPoints["FlexibleMeshTopoListPfs.Current"].Synced += new SyncedDelegate(this.OnSynced);
            this._controller.Syncer.SyncPoints["FlexibleMeshTopoListPfs.Delete"].Synced += new SyncedDelegate(this.OnSynced_Delete);
            this._controller.Syncer.SyncPoints["FlexibleMeshTopoListPfs.HideAndShow"].Synced += new SyncedDelegate(this.OnSynced_HideAndShow);
        }

        private void OnSynced_HideAndShow(object sender, SyncContext context)
        {
            // Skips events this plug-in raised itself so it does not react to its own changes.
            if (sender == this)
            {
                return;
            }
            FlexibleMeshPfs meshPfs = context.Param as FlexibleMeshPfs;
            if (meshPfs == null || !File.Exists(meshPfs.FileName))
            {
                return;
            }
            MeshFileLayer meshLayer = null;
            string key = meshPfs.ObjectID.ToString();
            // Only entries that already have a layer are toggled; an unknown key is ignored rather
            // than loaded.
            if (this.dictLayerList.Keys.Contains(key))
            {
                meshLayer = this.dictLayerList[key];
                meshLayer.Visible = meshPfs.Show;
                this.RefreshOverlay();
            }
        }

        /// <summary>
        /// Tears down one entry: the layer is hidden and dropped from dictLayerList before the
        /// refresh, while its overlay is still in overlayList and on the map, and only afterwards
        /// are the overlay and layer detached.
        /// </summary>
        private void OnSynced_Delete(object sender, SyncContext context)
        {
            if (sender == this)
            {
                return;
            }
            FlexibleMeshPfs meshPfs = context.Param as FlexibleMeshPfs;
            if (meshPfs == null)
            {
                return;
            }
            MeshFileLayer meshLayer = null;
            MzChartThinkgeoOverlay overlay = null;
            string key = meshPfs.ObjectID.ToString();
            if (this.dictLayerList.Keys.Contains(key))
            {
                meshLayer = this.dictLayerList[key];
                meshLayer.Visible = false;
                overlay = this.overlayList[key];
                this.dictLayerList.Remove(key);
                this.RefreshOverlay();
                this.overlayList.Remove(key);
                overlay.MzChart.RemoveLayer(meshLayer);
                MapCtrl.Map.Overlays.Remove(overlay);
            }
        }

        /// <summary>
        /// CreateMeshLayer converts geometry with the root's current map projection, so every layer
        /// is rebuilt here; the refresh is skipped when no layer exists.
        /// </summary>
        protected override void OnProjectionChanged(object sender, SyncContext context)
        {
            if (sender == this)
            {
                return;
            }
            this.LoadMapObject(true);
            if (this.dictLayerList.Values.Count <= 0)
            {
                return;
            }
            this.RefreshOverlay();
        }

        /// <summary>
        /// Rebuilds a layer and overlay for each entry whose file exists; entries with a missing
        /// file are skipped and keep any layer they already had. Each new overlay is moved to
        /// position 1 of the map's overlay collection, so later ones take that slot ahead of
        /// earlier ones. The map is not refreshed here; callers do that.
        /// </summary>
        public override void LoadMapObject(bool force)
        {
            foreach (FlexibleMeshPfs pfs in this._controller.Root.FlexibleMeshTopoList)
            {
                MeshFileLayer meshFileLayer = null;
                MzChartThinkgeoOverlay thinkgeoOverlay = null;
                if (File.Exists(pfs.FileName))
                {
                    string key = pfs.ObjectID.ToString();
                    // Removing the old pair first keeps both dictionaries free of duplicate keys,
                    // since Dictionary.Add throws on an existing key.
                    if (this.dictLayerList.Keys.Contains(key))
                    {
                        meshFileLayer = this.dictLayerList[key];
                        thinkgeoOverlay = this.overlayList[key];
                        thinkgeoOverlay.MzChart.RemoveLayer(meshFileLayer);
                        this.dictLayerList.Remove(key);
                        this.overlayList.Remove(key);
                        MapCtrl.Map.Overlays.Remove(thinkgeoOverlay);
                    }
                    MeshFileLayer layer = this.CreateMeshLayer(pfs);
                    layer.Visible = pfs.Show;
                    MzChartWrapper mzChart = new MzChartWrapper();
                    thinkgeoOverlay = new MzChartThinkgeoOverlay();
                    thinkgeoOverlay.MzChart = mzChart;
                    mzChart.AddLayer(layer);
                    this.dictLayerList.Add(key, layer);
                    thinkgeoOverlay.LayerID = layer.ID;
                    this.overlayList.Add(key, thinkgeoOverlay);
                    // The chart is created only once; the zero window handle and the 0..1 range
                    // are passed as given.
                    if (!mzChart.IsCreated)
                    {
                        mzChart.Create(IntPtr.Zero, MzPlotType.GenericGIS, 0.0, 0.0, 1.0, 1.0, "", "", false, false);
                    }
                    thinkgeoOverlay.Name = this.FormatOverlayName(this.Name);
                    MapCtrl.Map.Overlays.Add(thinkgeoOverlay);
                    MapCtrl.Map.Overlays.MoveTo(thinkgeoOverlay, 1);
                }
            }
        }

        /// <summary>
        /// Rebuilds a single entry the same way LoadMapObject does, replacing any existing pair for
        /// its key, then refreshes the map.
        /// </summary>
        private void OnSynced(object sender, SyncContext context)
        {
            if (sender == this)
            {
                return;
            }
            FlexibleMeshPfs meshPfs = context.Param as FlexibleMeshPfs;
            if (meshPfs == null || !File.Exists(meshPfs.FileName))
            {
                return;
            }
            MeshFileLayer meshFileLayer = null;
            MzChartThinkgeoOverlay thinkgeoOverlay = null;
            string key = meshPfs.ObjectID.ToString();
            if (this.dictLayerList.Keys.Contains(key))
            {
                meshFileLayer = this.dictLayerList[key];
                thinkgeoOverlay = this.overlayList[key];
                thinkgeoOverlay.MzChart.RemoveLayer(meshFileLayer);
                this.dictLayerList.Remove(key);
                this.overlayList.Remove(key);
                MapCtrl.Map.Overlays.Remove(thinkgeoOverlay);
            }
            thinkgeoOverlay = new MzChartThinkgeoOverlay();
            MzChartWrapper wrapper = new MzChartWrapper();
            thinkgeoOverlay.MzChart = wrapper;
            meshFileLayer = this.CreateMeshLayer(meshPfs);
            meshFileLayer.Visible = meshPfs.Show;
            wrapper.AddLayer(meshFileLayer);
            this.dictLayerList.Add(key, meshFileLayer);
            thinkgeoOverlay.LayerID = meshFileLayer.ID;
            this.overlayList.Add(key, thinkgeoOverlay);
            if (!wrapper.IsCreated)
            {
                wrapper.Create(IntPtr.Zero, MzPlotType.GenericGIS, 0.0, 0.0, 1.0, 1.0, "", "", false, false);
            }
            thinkgeoOverlay.Name = this.FormatOverlayName(this.Name);
            MapCtrl.Map.Overlays.Add(thinkgeoOverlay);
            MapCtrl.Map.Overlays.MoveTo(thinkgeoOverlay, 1);
            this.RefreshOverlay();
        }

        /// <summary>
        /// Union of the extents of all visible layers, or an empty RectangleShape when none is
        /// visible.
        /// </summary>
        public override RectangleShape WorldExtent
        {
            get
            {
                MeshFileLayer firstVisibleLayer = this.dictLayerList.Values.FirstOrDefault(l => l.Visible);
                if (firstVisibleLayer == null)
                {
                    return new RectangleShape();
                }
                // Extent X0/Y1 is passed as the upper-left corner and X1/Y0 as the lower-right,
                // following RectangleShape's (upperLeftX, upperLeftY, lowerRightX, lowerRightY)
                // order. The seed is taken from the first visible layer without a size check.
                RectangleShape extent = new RectangleShape(firstVisibleLayer.Extent.X0, firstVisibleLayer.Extent.Y1, firstVisibleLayer.Extent.X1, firstVisibleLayer.Extent.Y0);
                foreach (MeshFileLayer meshFileLayer in this.dictLayerList.Values)
                {
                    if (meshFileLayer.Visible)
                    {
                        RectangleShape layerExtent = new RectangleShape(meshFileLayer.Extent.X0, meshFileLayer.Extent.Y1, meshFileLayer.Extent.X1, meshFileLayer.Extent.Y0);
                        // Layers 0.00001 or less in width or height are left out of the union; a
                        // layer 0.000005 wide adds nothing unless it was the seed.
                        if (layerExtent.Width > 0.00001 && layerExtent.Height > 0.00001)
                        {
                            extent.ExpandToInclude(layerExtent);
                        }
                    }
                }
                return extent;
            }
        }

        /// <summary>
        /// layId is the ObjectID string used as the dictionary key; an unknown key returns an empty
        /// RectangleShape.
        /// </summary>
        public RectangleShape GetLayerExtent(string layId)
        {
            RectangleShape rectangleShape = new RectangleShape();
            if (this.dictLayerList.Keys.Contains(layId))
            {
                MeshFileLayer layer = this.dictLayerList[layId];
                if (layer != null)
                {
                    rectangleShape = new RectangleShape(layer.Extent.X0, layer.Extent.Y1, layer.Extent.X1, layer.Extent.Y0);
                }
            }
            return rectangleShape;
        }

        /// <summary>
        /// Shows a wait cursor, applies the global palette, zooms to full extent and redraws each
        /// stored overlay. Any exception is caught and dropped, and the finally block puts the
        /// earlier cursor back.
        /// </summary>
        protected void RefreshOverlay()
        {
            Cursor cursor = this._controller.MapControl.Map.Cursor;
            try
            {
                this._controller.MapControl.Map.Cursor = Cursors.WaitCursor;
                this._controller.ApplyGlobalPalette();
                ((MapControl)this.MapCtrl).FullExtent(false);
                foreach (MzChartThinkgeoOverlay thinkgeoOverlay in this.overlayList.Values)
                {
                    Util.RefreshMap(MapCtrl.Map, thinkgeoOverlay);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                this._controller.MapControl.Map.Cursor = cursor;
            }
        }

        /// <summary>
        /// Sets the display options first, then reads the bathymetry file and converts its geometry
        /// to the root coordinate system's projection; reading has to happen before the conversion.
        /// </summary>
        private MeshFileLayer CreateMeshLayer(FlexibleMeshPfs meshPfs)
        {
            MeshFileLayer meshFileLayer = new MeshFileLayer();
            meshFileLayer.ShadingType = EnumShadingType.Bicubic;
            meshFileLayer.ShadingColorType = EnumDrawColorType.Solid;
            meshFileLayer.IsolineType = EnumIsolineType.Filled;
            meshFileLayer.EnableBoxContourDivider(true);
            meshFileLayer.EnableIsolineLabelDraw(true);
            meshFileLayer.SetIsolineLabelType(EnumIsolineLabelType.LabelThru);
            meshFileLayer.EnableElementMesh(true);
            meshFileLayer.EnableBorder(true);
            meshFileLayer.SetIsolineLabelSlots(0, 0);
            meshFileLayer.EnableRemoveCollidingLabels(true);
            meshFileLayer.EnableRemoveAdjacentIdenticalLabels(true);
            CoordinateSystemPfs coordinateSystem = this._controller.Root.CoordinateSystem;
            meshFileLayer.ReadBathymetryData(meshPfs.FileName);
            meshFileLayer.ConvertGeometry(coordinateSystem.MapProjection);
            return meshFileLayer;
        }
    }
}
