/*
 * Keeps one elevation grid layer for each topography entry, each held in its own chart overlay on
 * the map and keyed by the entry's ObjectID string. The sync handlers, the projection-change
 * handler and LoadMapObject create, replace or show and hide those layers, and CreateGridLayer
 * loads or reprojects the DFS2 file through DEMManager. The two dictionaries share keys and are
 * added to and removed from together, since every removal path reads the overlay by the layer's
 * key. WorldExtent and GetLayerExtent report bounds from the stored layers, and RefreshOverlay
 * redraws all overlays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using ThinkGeo.MapSuite.Core;
using ThinkGeo.MapSuite.DesktopEdition;
using LANNOLOR.MapSuite.UserControls.Symbology;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.Generic.MikeZero.MzChart;
using LANNOLOR.Generic.MikeZero.MzChart.Thinkgeo;
using LANNOLOR.Projections;
using LANNOLOR.MHydro.CatchmentDelineation.Data;
using LANNOLOR.MHydro.CatchmentDelineation.GUI;
using LANNOLOR.Generic.MikeZero.DFS;
using LANNOLOR.MapSuite.Core;
using LANNOLOR.SetupEditorEx.Gui;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    public class TopoCartesianGridPlugIn : FloodMapPlugInBase
    {
        #region Fields
        /// <summary>
        /// Grid layers keyed by the entry's ObjectID string; overlayList uses the same keys for the
        /// overlay wrapping each layer's chart.
        /// </summary>
        Dictionary<string, OrthoRotatedGridLayer> dictLayerList;
        Dictionary<string, MzChartThinkgeoOverlay> overlayList;
        #endregion

        /// <summary>
        /// Returns the same dictionary instance, so callers see, and can change, the stored layers.
        /// </summary>
        public Dictionary<string, OrthoRotatedGridLayer> DictLayerList
        {
            get { return this.dictLayerList; }
        }

        #region Ctor
        /// <summary>
        /// Both dictionaries start empty; layers are added later by LoadMapObject and the sync
        /// handlers.
        /// </summary>
        public TopoCartesianGridPlugIn(FloodWorkbenchEditorGuiController controller)
            : base(controller)
        {
            dictLayerList = new Dictionary<string, OrthoRotatedGridLayer>();
            overlayList = new Dictionary<string, MzChartThinkgeoOverlay>();
        }

        protected override void InitMapData()
        {
        }
        /// <summary>
        /// Base rules are registered first, then three topography sync points are wired to the
        /// handlers below.
        /// </summary>
        protected override void InitSyncRules(SyncPump syncer)
        {
            base.InitSyncRules(syncer);
            //  topo layer 
            _controller.Syncer.SyncPoints["CartesianGridTopoList.Current"].Synced += this.OnSynced_General;
            _controller.Syncer.SyncPoints["CartesianGridTopoList.Delete"].Synced += this.OnSynced_Delete;
            _controller.Syncer.SyncPoints["CartesianGridTopoList.HideAndShow"].Synced += this.OnSynced_HideAndShow;
        }
        #endregion Ctor

        #region SyncPoints
        #region DFS2
        /// <summary>
        /// Only flips Visible on a layer that already exists and builds nothing; unknown grids or
        /// grids whose file is missing are ignored.
        /// </summary>
        private void OnSynced_HideAndShow(object sender, SyncContext context)
        {
            // Skips events this plug-in raised itself, as every handler here does.
            if (sender == this)
                return;

            CartesianGridPfs gridPfs = context.Param as CartesianGridPfs;
            if (gridPfs == null || !File.Exists(gridPfs.FileName))
                return;
            OrthoRotatedGridLayer layer = null;
            string key = gridPfs.ObjectID.ToString();

            if (this.dictLayerList.Keys.Contains(key))
            {
                layer = this.dictLayerList[key];
                layer.Visible = gridPfs.Show;

                this.RefreshOverlay();
            }
        }

        /// <summary>
        /// Unlike the other handlers, this does not check that the file exists, so a grid whose
        /// file is gone can still be removed.
        /// </summary>
        private void OnSynced_Delete(object sender, SyncContext context)
        {
            if (sender == this)
                return;

            CartesianGridPfs gridPfs = context.Param as CartesianGridPfs;
            if (gridPfs == null)
                return;
            OrthoRotatedGridLayer layer = null;
            MzChartThinkgeoOverlay ol = null;
            string key = gridPfs.ObjectID.ToString();

            if (this.dictLayerList.Keys.Contains(key))
            {
                layer = this.dictLayerList[key];
                // The layer is hidden and dropped from dictLayerList before RefreshOverlay while
                // its overlay is still in overlayList, so that refresh redraws the overlay with
                // the layer invisible; only then is the overlay detached from the chart and the
                // map.
                layer.Visible = false;
                // Assumes overlayList holds every key in dictLayerList; a missing key throws
                // KeyNotFoundException.
                ol = this.overlayList[key];
                this.dictLayerList.Remove(key);
                this.RefreshOverlay();
                this.overlayList.Remove(key);
                ol.MzChart.RemoveLayer(layer);
                this.MapCtrl.Map.Overlays.Remove(ol);
            }
        }

        /// <summary>
        /// Replaces any existing layer for the grid with one freshly loaded from its file in the
        /// setup's projection.
        /// </summary>
        private void OnSynced_General(object sender, SyncContext context)
        {
            if (sender == this)
                return;

            CartesianGridPfs gridPfs = context.Param as CartesianGridPfs;
            if (gridPfs == null || !File.Exists(gridPfs.FileName))
                return;
            OrthoRotatedGridLayer layer = null;
            MzChartThinkgeoOverlay ol = null;
            string key = gridPfs.ObjectID.ToString();

            // The old entries must go first because Dictionary.Add throws ArgumentException on a
            // duplicate key.
            if (this.dictLayerList.Keys.Contains(key))
            {
                layer = this.dictLayerList[key];
                ol = this.overlayList[key];
                ol.MzChart.RemoveLayer(layer);
                this.dictLayerList.Remove(key);
                this.overlayList.Remove(key);
                this.MapCtrl.Map.Overlays.Remove(ol);
            }

            ol = new MzChartThinkgeoOverlay();
            MzChartWrapper mz = new MzChartWrapper();
            ol.MzChart = mz;
            layer = CreateGridLayer(gridPfs.FileName, gridPfs.Item, _controller.Root.CoordinateSystem.MapProjection);
            // CreateGridLayer returns null when loading fails; the grid then gets no layer.
            if (layer == null) return;
            layer.Visible = gridPfs.Show;
            mz.AddLayer(layer);
            this.dictLayerList.Add(key, layer);
            // LayerID ties the overlay to the single layer added to its chart.
            ol.LayerID = layer.ID;
            this.overlayList.Add(key, ol);

            // The chart is created only if the wrapper reports it is not yet created.
            if (!mz.IsCreated)
                mz.Create(IntPtr.Zero, MzPlotType.MzReview, 0.0, 0.0, 1.0, 1.0, "", "", false, false);

            // The name comes from the plug-in's Name, so all grid overlays get the same formatted
            // name.
            ol.Name = FormatOverlayName(Name);
            this.MapCtrl.Map.Overlays.Add(ol);
            // Each new overlay is moved to index 1, directly after the first overlay in the map's
            // collection.
            this.MapCtrl.Map.Overlays.MoveTo(ol, 1);
            this.RefreshOverlay();
        }
        #endregion DFS2
        #endregion SyncPoints

        #region Implementation of IFloodMapPlugIn

        /// <summary>
        /// Helper method for loading a grid layer from a DFS2 file and formatting the layer.
        /// </summary>
        private OrthoRotatedGridLayer CreateGridLayer(string fileName, int item,
            string targetProj = null)
        {
            // assumes filename and configured layer exists (validation check was made in LoadMapObject)
            OrthoRotatedGridLayer layer = null;
            DEMManager demManager = new DEMManager(_controller);
            bool success = true;
            // A null target or one identical to the non-UTM system loads the file as stored; any
            // other projection is reprojected to targetProj while loading.
            if (targetProj == null || MapProjection.AreIdentical(targetProj, CoordinateSystemPfs.NonUtm))
            {
                success = demManager.LoadDEMData_DFS2(fileName, item);
            }
            else
            {
                success = demManager.ReprojectionForDfs2(fileName, item, targetProj);
            }
            ElevationRaster dem = demManager.DEMData;

            // A layer is built only when loading succeeded and a raster exists; otherwise null is
            // returned and callers skip the grid.
            if (success&&dem!=null)
            {
                // Arguments are the cell counts, cell sizes, rotation, lower-left corner, the cell
                // values dem.fArrar and dem.DelVal.
                layer = new OrthoRotatedGridLayer(dem.nx, dem.ny, dem.dx, dem.dy, dem.Rotation, dem.LowerLeftCorner.X, dem.LowerLeftCorner.Y, dem.fArrar, dem.DelVal);
                layer.ShadingType = EnumShadingType.ByCellValue;
                layer.IsolineType = EnumIsolineType.GeneratedDynamically;
            }
            return layer;
        }

        /// <summary>
        /// Rebuilds every grid whose file exists in the new projection; context.Param is expected
        /// to be a CoordinateSystemPfs, since its MapProjection is read for each such grid.
        /// </summary>
        protected override void OnProjectionChanged(object sender, SyncContext context)
        {
            if (sender == this)
                return;

            CoordinateSystemPfs target = context.Param as CoordinateSystemPfs;

            foreach (CartesianGridPfs gridPfs in _controller.Root.CartesianGridTopoList)
            {
                OrthoRotatedGridLayer layer = null;
                MzChartThinkgeoOverlay ol = null;

                // Grids whose file is missing are skipped and keep any layer they already have, in
                // the old projection.
                if (File.Exists(gridPfs.FileName))
                {
                    string key = gridPfs.ObjectID.ToString();

                    if (this.dictLayerList.Keys.Contains(key))
                    {
                        //  remove the old
                        layer = this.dictLayerList[key];
                        ol = this.overlayList[key];
                        ol.MzChart.RemoveLayer(layer);
                        this.dictLayerList.Remove(key);
                        this.overlayList.Remove(key);
                        this.MapCtrl.Map.Overlays.Remove(ol);
                    }

                    layer = CreateGridLayer(gridPfs.FileName, gridPfs.Item, target.MapProjection);
                    // The old layer was already removed above, so a grid that fails to load ends
                    // with no layer.
                    if (layer == null) continue;
                    layer.Visible = gridPfs.Show;

                    //  re-create
                    ol = new MzChartThinkgeoOverlay();
                    MzChartWrapper mz = new MzChartWrapper();
                    ol.MzChart = mz;
                    mz.AddLayer(layer);
                    this.dictLayerList.Add(key, layer);
                    ol.LayerID = layer.ID;
                    this.overlayList.Add(key, ol);

                    if (!mz.IsCreated)
                        mz.Create(IntPtr.Zero, MzPlotType.MzReview, 0.0, 0.0, 1.0, 1.0, "", "", false, false);

                    ol.Name = FormatOverlayName(Name);
                    this.MapCtrl.Map.Overlays.Add(ol);
                    this.MapCtrl.Map.Overlays.MoveTo(ol, 1);
                }
            }

            // One refresh after the loop, and only if any layer remains.
            if (this.dictLayerList.Values.Count > 0)
                this.RefreshOverlay();
        }
        /// <summary>
        /// Known grids only get their visibility updated; unknown ones are built and added. Layers
        /// of grids no longer in the list are kept, and no refresh is made here.
        /// </summary>
        public override void LoadMapObject(bool force)
        {
            foreach (CartesianGridPfs gridPfs in _controller.Root.CartesianGridTopoList)
            {
                OrthoRotatedGridLayer layer = null;
                MzChartThinkgeoOverlay ol = null;

                if (File.Exists(gridPfs.FileName))
                {
                    string key = gridPfs.ObjectID.ToString();
                    if (this.dictLayerList.Keys.Contains(key))
                    {
                        layer = this.dictLayerList[key];
                        layer.Visible = gridPfs.Show;
                    }
                    else
                    {
                        // New layers are re-projected to the setup's projection, as in the sync handler.
                        layer = CreateGridLayer(gridPfs.FileName, gridPfs.Item, _controller.Root.CoordinateSystem.MapProjection);
                        if (layer == null) continue;
                        layer.Visible = gridPfs.Show;

                        //  create
                        ol = new MzChartThinkgeoOverlay();
                        MzChartWrapper mz = new MzChartWrapper();
                        ol.MzChart = mz;
                        mz.AddLayer(layer);
                        this.dictLayerList.Add(key, layer);
                        ol.LayerID = layer.ID;
                        this.overlayList.Add(key, ol);

                        if (!mz.IsCreated)
                            mz.Create(IntPtr.Zero, MzPlotType.MzReview, 0.0, 0.0, 1.0, 1.0, "", "", false, false);

                        ol.Name = FormatOverlayName(Name);
                        this.MapCtrl.Map.Overlays.Add(ol);
                        this.MapCtrl.Map.Overlays.MoveTo(ol, 1);
                    }
                }
            }
        }



        public void LoadColorPaletteData()
        {
        }

        #endregion Implementation of IFloodMapPlugIn

        #region Properties for IMapPlugin

        /// <summary>
        /// Union of all visible layers; an empty rectangle when none is visible.
        /// </summary>
        public override RectangleShape WorldExtent
        {
            get
            {
                // Seeds the union from the first visible layer; this seed is not checked for a
                // degenerate size.
                OrthoRotatedGridLayer layer = this.dictLayerList.Values.Where(l => l.Visible).FirstOrDefault();
                if (layer == null)
                    return new RectangleShape();

                // Corners are passed as upper-left (X0, Y1) then lower-right (X1, Y0); for X0=0,
                // Y0=0, X1=100, Y1=50 the rectangle spans left 0, top 50, right 100, bottom 0.
                RectangleShape extent = new RectangleShape(layer.Extent.X0, layer.Extent.Y1, layer.Extent.X1, layer.Extent.Y0);

                foreach (OrthoRotatedGridLayer grid in this.dictLayerList.Values)
                {
                    if (grid.Visible)
                    {
                        RectangleShape r = new RectangleShape(grid.Extent.X0, grid.Extent.Y1, grid.Extent.X1, grid.Extent.Y0);
                        // Layers thinner than 0.00001 in width or height are left out of the
                        // union.
                        if (r.Width <= 0.00001 || r.Height <= 0.00001)
                            continue;
                        extent.ExpandToInclude(r);
                    }
                }

                return extent;
            }
        }

        /// <summary>
        /// Returns an empty rectangle when the id is not a stored key or its layer is null.
        /// </summary>
        public RectangleShape GetLayerExtent(string layId)
        {
            RectangleShape extent = new RectangleShape();

            if (this.dictLayerList.Keys.Contains(layId))
            {
                OrthoRotatedGridLayer gridLayer = this.dictLayerList[layId];
                if (gridLayer != null)
                {
                    extent = new RectangleShape(gridLayer.Extent.X0, gridLayer.Extent.Y1, gridLayer.Extent.X1, gridLayer.Extent.Y0);
                }
            }

            return extent;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Shows a wait cursor, reapplies the global palette, zooms to full extent and redraws
        /// every chart overlay.
        /// </summary>
        private void RefreshOverlay()
        {
            Cursor cursor = _controller.MapControl.Map.Cursor;
            // Any exception during the redraw is swallowed, and finally restores the saved cursor
            // either way.
            try
            {
                _controller.MapControl.Map.Cursor = Cursors.WaitCursor;
                _controller.ApplyGlobalPalette();

                // to redraw overlay
                (MapCtrl as MapControl).FullExtent(false);
                foreach (MzChartThinkgeoOverlay ol in overlayList.Values)
                {
                    Util.RefreshMap(MapCtrl.Map, ol);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                _controller.MapControl.Map.Cursor = cursor;
            }
        }

        #endregion
  
    }
}
