/*
 * Shows flood-plain result grids read from dfs2 files as pseudocolour layers on the map, with one
 * chart overlay per grid. Sync events for the current, deleted and shown or hidden grid keep two
 * dictionaries, both keyed by the grid's ObjectID string, in step with the map's overlays.
 * LoadMapObject builds layers that are still missing, and a projection change rebuilds every grid
 * in the new projection. CreateGridLayer loads each file through DEMManager. RefreshOverlay
 * applies the global palette, zooms to the full extent and redraws every overlay.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.Generic.MikeZero.MzChart;
using LANNOLOR.Generic.MikeZero.MzChart.Thinkgeo;
using LANNOLOR.MHydro.CatchmentDelineation.Data;
using LANNOLOR.Mike1D.Generic;
using LANNOLOR.Projections;
using LANNOLOR.SetupEditorEx.Data;
using LANNOLOR.SetupEditorEx.Gui;
using ThinkGeo.MapSuite.Core;
using ThinkGeo.MapSuite.DesktopEdition;

namespace LANNOLOR.FloodWorkbenchEditor.Gui {
	/// <summary>
	/// Results cartesian grid plugin to show results
	/// </summary>
	public class ResultsCartesianGridPlugIn : FloodMapPlugInBase {
		/// <summary>
		/// Grid layer for each grid, keyed by its ObjectID string.
		/// </summary>
		private Dictionary<string, OrthoRotatedGridLayer> dictLayerList;
		/// <summary>
		/// Overlay that holds the chart for the same key. Handlers look up this dictionary with a
		/// key found in dictLayerList, so the two must always hold the same keys, or the indexer
		/// throws KeyNotFoundException.
		/// </summary>
		private Dictionary<string, MzChartThinkgeoOverlay> overlayList;

		/// <summary>
		/// Layer dictionary [id, layer]
		/// </summary>
		public Dictionary<string, OrthoRotatedGridLayer> DictLayerList
		{
			// Returns the live dictionary, not a copy, so callers see later additions and
			// removals.
			get { return dictLayerList; }
		}

		#region Constructors and Init

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="controller"></param>
		public ResultsCartesianGridPlugIn( FloodWorkbenchEditorGuiController controller ) : base(controller) {
			this.dictLayerList = new Dictionary<string, OrthoRotatedGridLayer>();
			this.overlayList = new Dictionary<string, MzChartThinkgeoOverlay>();
		}

		/// <summary>
		/// Init map data
		/// </summary>
		protected override void InitMapData() {
		}

		/// <summary>
		/// Init sync rules
		/// </summary>
		/// <param name="syncer"></param>
		protected override void InitSyncRules(SyncPump syncer) {
			base.InitSyncRules(syncer);
			// Each handler returns at once when the event was raised by this plug-in.
			_controller.Syncer.SyncPoints["CartesianGridListPfs.Current"].Synced += OnSynced_General;
			_controller.Syncer.SyncPoints["CartesianGridListPfs.Delete"].Synced += OnSynced_Delete;
			_controller.Syncer.SyncPoints["CartesianGridListPfs.HideAndShow"].Synced += OnSynced_HideAndShow;
		}

		/// <summary>
		/// Get synced
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="context"></param>
		private void OnSynced_HideAndShow(object sender, SyncContext context) {
			if ( sender == this ) {
				return;
			}

			CartesianFloodPlainResultsPfs gridPfs = context.Param as CartesianFloodPlainResultsPfs;
			// A grid whose file no longer exists is ignored, and its layer keeps its current
			// state.
			if ( gridPfs == null || !File.Exists(gridPfs.FileName) ) {
				return;
			}

			OrthoRotatedGridLayer gridLayer = null;
			string id = gridPfs.ObjectID.ToString();

			// Only grids that already have a layer are toggled. An unknown id creates nothing
			// here.
			if (this.dictLayerList.Keys.Contains(id)) {
				gridLayer = this.dictLayerList[id];
				gridLayer.Visible = gridPfs.Show;
				// Apart from redrawing, RefreshOverlay also resets the map to its full extent.
				this.RefreshOverlay();
			}
		}

		/// <summary>
		/// Get synced
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="context"></param>
		private void OnSynced_Delete(object sender, SyncContext context) {
			if ( sender == this ) {
				return;
			}

			CartesianFloodPlainResultsPfs gridPfs = context.Param as CartesianFloodPlainResultsPfs;
			// There is no File.Exists check here, so a grid whose file was removed can still be
			// taken off the map.
			if ( gridPfs == null ) {
				return;
			}

			OrthoRotatedGridLayer gridLayer = null;
			MzChartThinkgeoOverlay overlay = null;
			string id = gridPfs.ObjectID.ToString();

			if (this.dictLayerList.Keys.Contains(id)) {
				gridLayer = this.dictLayerList[id];
				// The layer is hidden and dropped from dictLayerList before the refresh. The
				// overlay is still in overlayList at that point, so it is redrawn empty before it
				// is removed from the map.
				gridLayer.Visible = false;
				overlay = this.overlayList[id];
				this.dictLayerList.Remove(id);
				this.RefreshOverlay();
				this.overlayList.Remove(id);
				overlay.MzChart.RemoveLayer(gridLayer);
				this.MapCtrl.Map.Overlays.Remove(overlay);
			}
		}

		/// <summary>
		/// Get synced
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="context"></param>
		private void OnSynced_General(object sender, SyncContext context) {
			if ( sender == this ) {
				return;
			}

			CartesianFloodPlainResultsPfs gridPfs = context.Param as CartesianFloodPlainResultsPfs;
			if ( gridPfs == null || !File.Exists(gridPfs.FileName) ) {
				return;
			}

			OrthoRotatedGridLayer gridLayer = null;
			MzChartThinkgeoOverlay overlay = null;
			string id = gridPfs.ObjectID.ToString();

			// Any existing layer and overlay for this id are torn down first, so the Add calls
			// below never meet a duplicate key.
			if ( this.dictLayerList.Keys.Contains(id) ) {
				gridLayer = this.dictLayerList[id];
				overlay = this.overlayList[id];
				overlay.MzChart.RemoveLayer(gridLayer);
				this.dictLayerList.Remove(id);
				this.overlayList.Remove(id);
				this.MapCtrl.Map.Overlays.Remove(overlay);
			}

			overlay = new MzChartThinkgeoOverlay();
			MzChartWrapper mzChart = new MzChartWrapper();
			overlay.MzChart = mzChart;

			// CreateGridLayer returns null when loading fails; the grid then gets no layer.
			gridLayer = this.CreateGridLayer(gridPfs.FileName, gridPfs.Item, this._controller.Root.CoordinateSystem.MapProjection);
			// When loading fails, the old layer has already been removed, so the grid disappears
			// from the map.
			if (gridLayer == null) return;
			gridLayer.Visible = gridPfs.Show;
			mzChart.AddLayer(gridLayer);
			this.dictLayerList.Add(id, gridLayer);
			overlay.LayerID = gridLayer.ID;
			this.overlayList.Add(id, overlay);

			// The chart is created without a window handle, as a pseudocolour plot.
			if (!mzChart.IsCreated) {
				mzChart.Create(IntPtr.Zero, MzPlotType.Pseudocolour, 0, 0, 1, 1, "", "", false, false);
			}

			overlay.Name = this.FormatOverlayName(this.Name);
			this.MapCtrl.Map.Overlays.Add(overlay);
			// Every new overlay is moved to index 1 of the map's overlay collection, so the most
			// recently added grid sits at that position.
			this.MapCtrl.Map.Overlays.MoveTo(overlay, 1);
			RefreshOverlay();
		}

		/// <summary>
		/// Create gridlayer
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="item"></param>
		/// <param name="targetProj"></param>
		/// <returns></returns>
		private OrthoRotatedGridLayer CreateGridLayer(string fileName, int item, string targetProj = null) {
			OrthoRotatedGridLayer gridLayer = null;
			ElevationRaster demData = null;

			DEMManager demManager = new DEMManager(this._controller);
			bool loaded = true;
			// A null target or the NonUtm system loads the grid in its own coordinates. Any other
			// projection reprojects the file to targetProj.
			if (targetProj == null || MapProjection.AreIdentical(targetProj, CoordinateSystemPfs.NonUtm)) {
				loaded = demManager.LoadDEMData_DFS2(fileName, item);
			} else {
				loaded = demManager.ReprojectionForDfs2(fileName, item, targetProj);
			}
			// DEMData is read even after a failed load. A layer is built only when the load
			// reported success and data is present. Otherwise the method returns null.
			demData = demManager.DEMData;

			if ( loaded && demData != null) {
				// Built from the cell counts, cell sizes, rotation, lower-left origin, value array
				// and delete value of the loaded grid.
				gridLayer = new OrthoRotatedGridLayer(demData.nx, demData.ny, demData.dx, demData.dy, demData.Rotation
					, demData.LowerLeftCorner.X
					, demData.LowerLeftCorner.Y
					, demData.fArrar, demData.DelVal);
				gridLayer.ShadingType = EnumShadingType.PsuedoColor;
				gridLayer.IsolineType = EnumIsolineType.None;
			}

			return gridLayer;
		}
		#endregion

		#region Map
		/// <summary>
		/// Update OnProjectionChanged
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="context"></param>
		protected override void OnProjectionChanged(object sender, SyncContext context) {
			if ( sender == this ) {
				return;
			}

			CoordinateSystemPfs coordinateSys = context.Param as CoordinateSystemPfs;

			// Every grid with an existing file is rebuilt, using the projection carried by the
			// event rather than the one stored in Root.
			foreach ( CartesianFloodPlainResultsPfs gridPfs in _controller.Root.CartesianGridList ) {
				OrthoRotatedGridLayer gridLayer = null;
				MzChartThinkgeoOverlay overlay = null;

				if (!File.Exists(gridPfs.FileName))
					continue;

				string id = gridPfs.ObjectID.ToString();

				if ( this.dictLayerList.Keys.Contains(id) ) {
					gridLayer = this.dictLayerList[id];
					overlay = this.overlayList[id];
					overlay.MzChart.RemoveLayer(gridLayer);
					this.dictLayerList.Remove(id);
					this.overlayList.Remove(id);
					this.MapCtrl.Map.Overlays.Remove(overlay);
				}

				// Grids that fail to load are skipped, and their earlier layer has already been
				// removed above.
				gridLayer = this.CreateGridLayer(gridPfs.FileName, gridPfs.Item, coordinateSys.MapProjection);
				if (gridLayer == null) continue;
				gridLayer.Visible = gridPfs.Show;
				overlay = new MzChartThinkgeoOverlay();
				MzChartWrapper mzChart = new MzChartWrapper();
				overlay.MzChart = mzChart;

				mzChart.AddLayer(gridLayer);
				this.dictLayerList.Add(id, gridLayer);
				overlay.LayerID = gridLayer.ID;
				this.overlayList.Add(id, overlay);
				if (!mzChart.IsCreated) {
					mzChart.Create(IntPtr.Zero, MzPlotType.Pseudocolour, 0, 0, 1, 1, "", "", false, false);
				}

				overlay.Name = this.FormatOverlayName(this.Name);
				this.MapCtrl.Map.Overlays.Add(overlay);
				// Unlike OnSynced_General, nothing is refreshed per grid. A single refresh runs
				// after the loop, and only if any layer exists.
				this.MapCtrl.Map.Overlays.MoveTo(overlay, 1);
			}
			if (dictLayerList.Values.Count > 0){
				this.RefreshOverlay();
			}
		}

		/// <summary>
		/// Load grid data and show it on the map
		/// </summary>
		public override void LoadMapObject(bool force) {
			OrthoRotatedGridLayer gridLayer;
			MzChartThinkgeoOverlay overlay;

			foreach ( CartesianFloodPlainResultsPfs gridPfs in _controller.Root.CartesianGridList ) {
				gridLayer = null;
				overlay = null;

				if (!File.Exists(gridPfs.FileName))
					continue;

				string id = gridPfs.ObjectID.ToString();

				// A grid that is already loaded only has its visibility updated and is not read
				// again. This method never calls RefreshOverlay.
				if ( this.dictLayerList.Keys.Contains(id) ) {
					gridLayer = this.dictLayerList[id];
					gridLayer.Visible = gridPfs.Show;
				}
				else {
					// The file is reprojected to the setup's projection, as in the sync handler.
					gridLayer = CreateGridLayer(gridPfs.FileName, gridPfs.Item, _controller.Root.CoordinateSystem.MapProjection);
					if (gridLayer == null) continue;
					gridLayer.Visible = gridPfs.Show;
					overlay = new MzChartThinkgeoOverlay();
					MzChartWrapper mzChart = new MzChartWrapper();
					overlay.MzChart = mzChart;

					mzChart.AddLayer(gridLayer);
					this.dictLayerList.Add(id, gridLayer);
					overlay.LayerID = gridLayer.ID;
					this.overlayList.Add(id, overlay);

					if (!mzChart.IsCreated) {
						mzChart.Create(IntPtr.Zero, MzPlotType.Pseudocolour, 0, 0, 1, 1, "", "", false, false);
					}

					overlay.Name = this.FormatOverlayName(this.Name);
					this.MapCtrl.Map.Overlays.Add(overlay);
					this.MapCtrl.Map.Overlays.MoveTo(overlay, 1);
				}
			}
		}

		/// <summary>
		/// Set map extent
		/// </summary>
		/// <param name="extent"></param>
		private void SetMapExtent(RectangleShape extent) {
			WinformsMap map = this.MapCtrl.Map;
			GeographyUnit unit = this.MapCtrl.Map.MapUnit; 
			// Stretches the extent to the map control's aspect ratio before the scale is computed.
			extent = ExtentHelper.GetDrawingExtent(extent, map.Width, map.Height);

			var currentScale = ExtentHelper.GetScale(extent, map.Width, unit);
			// Snaps the scale to a level of the map's zoom level set, then rebuilds the extent
			// around that scale.
			currentScale = ZoomLevelSet.GetHigherZoomLevelScale(currentScale, map.ZoomLevelSet);
			extent = ExtentHelper.ZoomToScale(currentScale, extent, unit, map.Width, map.Height);

			ZoomLevel newZoomLevel = map.ZoomLevelSet.GetZoomLevel(extent, map.Width, unit); 
			newZoomLevel.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;
			map.CurrentExtent = extent;
			map.Refresh();
		}

		public void LoadColorPaletteData() {
		}
		#endregion

		#region Properties
		/// <summary>
		/// World extent
		/// </summary>
		public override RectangleShape WorldExtent {
			get {
				// The result is the union of the extents of visible layers. When no layer is
				// visible, an empty RectangleShape is returned.
				OrthoRotatedGridLayer firstLyr = dictLayerList.Values.FirstOrDefault(l => l.Visible);
				if (firstLyr == null) {
					return new RectangleShape();
				}

				// RectangleShape takes its corners as minX, maxY, maxX, minY. Extent.Y1 therefore
				// serves as the top and Y0 as the bottom.
				RectangleShape extent = new RectangleShape(firstLyr.Extent.X0,
					firstLyr.Extent.Y1,
					firstLyr.Extent.X1,
					firstLyr.Extent.Y0);
				foreach (OrthoRotatedGridLayer lyr in this.dictLayerList.Values) {
					if (lyr.Visible) {
						RectangleShape layerExtent = new RectangleShape(lyr.Extent.X0,
							lyr.Extent.Y1,
							lyr.Extent.X1,
							lyr.Extent.Y0);
						// Layers with a width or height of 0.00001 or less are not merged,
						// although the first visible layer seeds the extent whatever its size. For
						// example, visible layers spanning X 0–10 and 20–30 give an extent of
						// 0–30.
						if (layerExtent.Width > 0.00001 && layerExtent.Height > 0.00001) {
							extent.ExpandToInclude(layerExtent);
						}
					}
				}
				return extent;
			}
		}

		/// <summary>
		/// Get layer extent
		/// </summary>
		/// <param name="layId"></param>
		/// <returns></returns>
		public RectangleShape GetLayerExtent(string layId) {
			// An unknown id returns a new, empty RectangleShape.
			RectangleShape extent = new RectangleShape();
			if (this.dictLayerList.Keys.Contains(layId)) {
				OrthoRotatedGridLayer lyr = this.dictLayerList[layId];
				if (lyr != null) {
					extent = new RectangleShape(lyr.Extent.X0, lyr.Extent.Y1, lyr.Extent.X1, lyr.Extent.Y0);
				}
			}
			return extent;
		}
		#endregion End of Properties

		#region Private Methods

		private void RefreshOverlay() {
			// The cursor is saved and restored in the finally block, so it is reset even when
			// refreshing fails. Any exception is discarded and not passed to the caller.
			Cursor cur = this._controller.MapControl.Map.Cursor;
			try {
				this._controller.MapControl.Map.Cursor = Cursors.WaitCursor;
				// The palette is applied before any overlay is redrawn, so all grids are drawn
				// with the same colour scale.
				this._controller.ApplyGlobalPalette();
				(this.MapCtrl as MapControl).FullExtent(false);
				// Redraws every overlay, not only the one that changed.
				foreach (MzChartThinkgeoOverlay o in this.overlayList.Values) {
					Util.RefreshMap(MapCtrl.Map, o);
				}
			} catch ( Exception ) {

			} finally {
				this._controller.MapControl.Map.Cursor = cur;
			}
		}
		#endregion
	}
}
