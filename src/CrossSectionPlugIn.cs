/*
 * Shows the cross-section files listed in the workbench root on a map, as in-memory line layers
 * inside one layer overlay, each keyed by its entry's object ID. InitMapData creates the overlay
 * and puts it at the bottom of the map. LoadMapObject builds a layer for each listed entry whose
 * file exists, and the sync handlers rebuild, hide or show, or remove a single layer when another
 * component raises the matching sync point. CreateCrossSectionLayer reads a file and turns each
 * cross section with at least two coordinates into a red line feature tagged with its TopoID.
 * RefreshOverlay opens the layers and projections before redrawing, while WorldExtent and
 * GetLayerExtent open a layer only long enough to read its bounding box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.MapSuite.Core;
using LANNOLOR.Mike1D.CrossSectionModule;
using LANNOLOR.Mike1D.Generic;
using LANNOLOR.Mike1D.Generic.Spatial.Geometry;
using LANNOLOR.SetupEditorEx.Gui;
using ThinkGeo.MapSuite.Core;
using ThinkGeo.MapSuite.DesktopEdition;


namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
	/// <summary>
	/// Basic Plug in controling the FloodWorkbench show
	/// </summary>
	public class CrossSectionPlugIn : FloodMapPlugInBase
	{
        #region Private methods

        private CrossSectionInMemoryFeatureLayer _csLayer;

        /// <summary>
        /// Reads the projection of _csLayer's feature source; the cast yields null when that
        /// projection is not a PrjProjection.
        /// </summary>
        private PrjProjection Projection
        {
            get
            {
                return _csLayer.FeatureSource.Projection as PrjProjection;
            }
        }

        #endregion

        /// <summary>
        /// Holds the same object that the constructor assigns to the base Pfs, kept here with its
        /// cross-section list type.
        /// </summary>
        private CrossSectionListPfs _crossSectionList;

        /// <summary>
        /// Constructing
        /// </summary>
        /// <param name="controller"></param>
        public CrossSectionPlugIn(FloodWorkbenchEditorGuiController controller)
            : base(controller)
        {
            // The chained assignment stores the root's cross-section list both as the base class
            // Pfs and in the typed field.
            this.Pfs = _crossSectionList = controller.Root.CrossSectionList;
        }


        #region Protected method

        /// <summary>
        /// set styles and overlay
        /// </summary>
        protected override void InitMapData()
        {
            this.Overlay = new LayerOverlay();
            Overlay.Name = this.FormatOverlayName(this.Name);
            MapCtrl.Map.Overlays.Add(Overlay);
            // Moving the overlay to the bottom means other overlays draw over the cross-section
            // lines.
            MapCtrl.Map.Overlays.MoveToBottom(Overlay);
        }

        /// <summary>
        /// Called when [projection changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="context">The context.</param>
        protected override void OnProjectionChanged(object sender, SyncContext context)
        {
            // Ignores changes that this plug-in raised itself; every sync handler here has the
            // same guard.
            if (sender == this)
            {
                return;
            }


            CoordinateSystemPfs csPfs = context.Param as CoordinateSystemPfs;
            Util.GetProjection(csPfs);
            LayerOverlay csOverlay = this.Overlay as LayerOverlay;
            // Layers are rebuilt first, so the loop below applies the new projection string to
            // fresh layers for every existing file.
            this.LoadMapObject(true);

            // Each layer's PrjProjection is updated in place with the parameter string of the new
            // coordinate system and is reopened if it is closed; the loop expects each layer to be
            // an InMemoryFeatureLayer whose projection is a PrjProjection.
            foreach (Layer lay in csOverlay.Layers)
            {
                InMemoryFeatureLayer inmLayer = lay as InMemoryFeatureLayer;
                PrjProjection csProj = inmLayer.FeatureSource.Projection as PrjProjection;
                csProj.ExternalProjectionParametersString = Util.GetProjection(csPfs).ExternalProjectionParametersString;
                inmLayer.FeatureSource.Projection = csProj;
                if (!inmLayer.FeatureSource.Projection.IsOpen)
                {
                    inmLayer.FeatureSource.Projection.Open();
                }
            }
            // The redraw happens only when at least one layer exists, and RefreshOverlay also
            // zooms to the full extent.
            if (csOverlay.Layers.Count > 0)
            {
                RefreshOverlay();
            }

        }

        /// <summary>
        /// load the mapobject with layers
        /// </summary>
        /// <param name="force"></param>
        public override void LoadMapObject(bool force)
        {
            LayerOverlay layerOver = this.Overlay as LayerOverlay;

            // Returns quietly before InitMapData has created the overlay.
            if (null == layerOver || null == layerOver.Layers)
            {
                return;
            }
            InMemoryFeatureLayer csLayer = null;
            // An entry whose file is missing gets no new layer, and any earlier layer for it stays
            // in the overlay.
            foreach (CrossSectionsPfs pfs in _controller.Root.CrossSectionList)
            {
                if (System.IO.File.Exists(pfs.FileName))
                {
                    // The layer key is the entry's object ID as text, the same key that the sync
                    // handlers use to find the layer.
                    string layID = pfs.ObjectID.ToString();
                    // Removing the old layer first replaces it instead of adding a duplicate key.
                    if (layerOver.Layers.Contains(layID))
                    {
                        layerOver.Layers.Remove(layID);
                    }
                    csLayer = this.CreateCrossSectionLayer(pfs.FileName);
                    csLayer.IsVisible = pfs.Show;
                    layerOver.Layers.Add(layID, csLayer);
                    // A new layer without a projection gets the one for the root coordinate
                    // system, and that projection is then opened.
                    if (csLayer.FeatureSource.Projection == null)
                    {
                        csLayer.FeatureSource.Projection = Util.GetProjection(_controller.Root.CoordinateSystem);
                    }
                    if (!csLayer.FeatureSource.Projection.IsOpen)
                    {
                        csLayer.FeatureSource.Projection.Open();
                    }
                }
            }
        }

        #endregion

        #region Sychronization Event Handler
        /// <summary>
        /// Register sync to undertake editting
        /// </summary>
        /// <param name="syncer"></param>
        protected override void InitSyncRules(SyncPump syncer)
        {
            base.InitSyncRules(syncer);
            // Current rebuilds one entry's layer, HideAndShow toggles its visibility, and Delete
            // removes it.
            syncer.SyncPoints["CrossSectionListPfs.Current"].Synced += new SyncedDelegate(OnSynced_Current);
            syncer.SyncPoints["CrossSectionListPfs.HideAndShow"].Synced += new SyncedDelegate(OnSynced_HideAndShow); 
            syncer.SyncPoints["CrossSectionListPfs.Delete"].Synced += new SyncedDelegate(OnSynced_Delete);
        }

        private void OnSynced_Delete(object sender, SyncContext context)
        {
            if (sender == this)
            {
                return;
            }
            // The event parameter must be the affected CrossSectionsPfs; any other value is
            // ignored.
            CrossSectionsPfs objPfs = context.Param as CrossSectionsPfs;
            if (objPfs == null)
            {
                return;
            }
            LayerOverlay layerOver = this.Overlay as LayerOverlay;
            if (null == layerOver || null == layerOver.Layers)
            {
                return;
            }
            // The map is redrawn only if a layer actually existed for that entry.
            if (layerOver.Layers.Contains(objPfs.ObjectID.ToString()))
            {
                layerOver.Layers.Remove(objPfs.ObjectID.ToString());
                this.RefreshOverlay();
            }
        }

        private void OnSynced_HideAndShow(object sender, SyncContext context)
        {
            if (sender == this)
            {
                return;
            }
            CrossSectionsPfs objPfs = context.Param as CrossSectionsPfs;
            // An entry without an existing file has no layer to toggle.
            if (objPfs == null || !System.IO.File.Exists(objPfs.FileName))
            {
                return;
            }
            InMemoryFeatureLayer csLayer = null;
            LayerOverlay layerOver = this.Overlay as LayerOverlay;
            if (null == layerOver || null == layerOver.Layers)
            {
                return;
            }
            // Only the visibility changes; the features are not reloaded from the file.
            if (layerOver.Layers.Contains(objPfs.ObjectID.ToString()))
            {
                csLayer = layerOver.Layers[objPfs.ObjectID.ToString()] as InMemoryFeatureLayer;
                if (csLayer != null)
                {
                    csLayer.IsVisible = objPfs.Show;
                    this.RefreshOverlay();
                }
            }
        }

        private void OnSynced_Current(object sender, SyncContext context)
        {
            if (sender == this)
            {
                return;
            }
            CrossSectionsPfs objPfs = context.Param as CrossSectionsPfs;
            if (objPfs == null || !System.IO.File.Exists(objPfs.FileName))
            {
                return;
            }

            InMemoryFeatureLayer csLayer = null;
            LayerOverlay layerOver = this.Overlay as LayerOverlay;
            if (null == layerOver || null == layerOver.Layers)
            {
                return;
            }
            // The layer is always rebuilt from the file, so it reflects the file's current
            // content; unlike LoadMapObject, no projection is assigned here.
            if (layerOver.Layers.Contains(objPfs.ObjectID.ToString()))
            {
                layerOver.Layers.Remove(objPfs.ObjectID.ToString());

            }
            csLayer = this.CreateCrossSectionLayer(objPfs.FileName);
            csLayer.IsVisible = objPfs.Show;
            layerOver.Layers.Add(objPfs.ObjectID.ToString(), csLayer);
            this.RefreshOverlay();
        }
        #endregion


        /// <summary>
        /// Opens the file through a connection that uses the "xns11" bridge and builds one line
        /// feature per usable cross section.
        /// </summary>
        private InMemoryFeatureLayer CreateCrossSectionLayer(string filePath)
        {
            Connection NewConnection = new Connection();
            NewConnection.BridgeName = "xns11";
            NewConnection.FilePath.Path = filePath;

            CrossSectionDataFactory factory = new CrossSectionDataFactory();
            CrossSectionData csData = factory.Open(NewConnection, null);

            CrossSectionInMemoryFeatureLayer csLayer = new CrossSectionInMemoryFeatureLayer(_controller.Root);
            csLayer.Name = this.Name;
            // A single red line style, one pixel wide, applies from zoom level 1 through level 20.
            csLayer.ZoomLevelSet.ZoomLevel01.DefaultLineStyle = new LineStyle(new GeoPen(GeoColor.StandardColors.Red, 1));
            csLayer.ZoomLevelSet.ZoomLevel01.ApplyUntilZoomLevel = ThinkGeo.MapSuite.Core.ApplyUntilZoomLevel.Level20;
            foreach (ICrossSection cs in csData)
            {
                ICoordinateSequence coord = cs.Coordinates;
                // Cross sections with null coordinates or only one point are skipped, since a line
                // needs two vertices; a file with no usable sections yields an empty layer.
                if (coord == null || coord.Count < 2)
                {
                    continue;
                }
                LineShape line = new LineShape();
                foreach (ICoordinate c in coord)
                {
                    // Only X and Y are copied into each vertex.
                    line.Vertices.Add(new Vertex(c.X,c.Y));
                }
                Feature f = new Feature(line);
                // Each feature keeps the cross section's TopoID as a column value.
                f.ColumnValues.Add("TopoID", cs.TopoID);
                csLayer.InternalFeatures.Add(f);
            }
            return csLayer;
        }

        /// <summary>
        /// Refresh the map
        /// </summary>
        private void RefreshOverlay()
        {
            LayerOverlay layerOver = this.Overlay as LayerOverlay;

            // Every layer and its projection must open before the redraw; the first failure ends
            // the refresh without redrawing.
            foreach (Layer lay in layerOver.Layers)
            {
                InMemoryFeatureLayer csLayer = lay as InMemoryFeatureLayer;
                try
                {
                    if (!csLayer.IsOpen)
                    {
                        csLayer.Open();
                    }
                    if (csLayer.FeatureSource != null && csLayer.FeatureSource.Projection != null)
                    {
                        csLayer.FeatureSource.Projection.Open();
                    }
                }
                catch (Exception)
                {
                    return;
                }
            }
            // The current cursor is saved so that the finally block restores it even if the zoom
            // or redraw throws; such exceptions are swallowed.
            Cursor originCur = _controller.MapControl.Map.Cursor;
            try
            {
                // Shows a wait cursor, zooms to the full extent, then redraws the overlay.
                _controller.MapControl.Map.Cursor = Cursors.WaitCursor;
                (MapCtrl as MapControl).FullExtent(false);
                Util.RefreshMap(MapCtrl.Map, this.Overlay);
            }
            catch (Exception)
            {
                //nothing
            }
            finally
            {
                _controller.MapControl.Map.Cursor = originCur;
            }
        }

        #region Properties

        /// <summary>
        /// get current overlay extent
        /// </summary>
        public override RectangleShape WorldExtent
        {
            get
            {
                // An empty rectangle is returned when there is no overlay or layer collection.
                if (null == this.Overlay || null == (this.Overlay as LayerOverlay).Layers)
                {
                    return new RectangleShape();
                }
                RectangleShape worldExtent = new RectangleShape();
                // The first loop takes the first usable box, meaning a visible layer whose extent
                // is wider and taller than 0.00001; the second loop then widens that box with each
                // later usable one. For example, boxes (0,0)-(10,5) and then (8,2)-(20,9) give
                // (0,0)-(20,9).
                using (IEnumerator<Layer> iter = (this.Overlay as LayerOverlay).Layers.GetEnumerator())
                {

                    while (iter.MoveNext())
                    {
                        RectangleShape fileRS = this.GetCSFileBoundingBox(iter.Current as InMemoryFeatureLayer);
                        if (null != fileRS && fileRS.Width > 0.00001 && fileRS.Height > 0.00001)
                        {
                            worldExtent = fileRS;
                            break;
                        }
                    }
                    // A null Current ends the search with the rectangle as it stands.
                    if (null == iter.Current)
                    {
                        return worldExtent;
                    }
                    while (iter.MoveNext())
                    {
                        RectangleShape fileRS = this.GetCSFileBoundingBox(iter.Current as InMemoryFeatureLayer);
                        if (null != fileRS && fileRS.Width > 0.00001 && fileRS.Height > 0.00001)
                        {
                            worldExtent.ExpandToInclude(fileRS);
                        }
                    }
                }
                return worldExtent;
            }
        }

        /// <summary>
        /// get the extent of the layer
        /// </summary>
        /// <param name="layID"></param>
        /// <returns></returns>
        public RectangleShape GetLayerExtent(string layID)
        {
            RectangleShape retRS = new RectangleShape();
            LayerOverlay layerOver = this.Overlay as LayerOverlay;
            if (null == layerOver || null == layerOver.Layers)
            {
                return retRS;
            }
            // An unknown layID yields the empty rectangle.
            InMemoryFeatureLayer inmLayer = layerOver.Layers.Contains(layID) ? layerOver.Layers[layID] as InMemoryFeatureLayer : null;
            if (inmLayer != null)
            {
                // Passing false lets a hidden layer still report its extent.
                retRS = this.GetCSFileBoundingBox(inmLayer,false);
            }
            return retRS;
        }

        /// <summary>
        /// get the boundingbox of the cross-section layer
        /// </summary>
        /// <param name="csLayer">cross-section layer</param>
        /// <param name="needShowing">skip the layer when it is hidden</param>
        /// <returns></returns>
        private RectangleShape GetCSFileBoundingBox(InMemoryFeatureLayer csLayer,bool needShowing=true)
        {
            // Every failure path returns an empty rectangle.
            RectangleShape retRS = new RectangleShape();
            // A hidden layer gives an empty rectangle only when needShowing is true; WorldExtent
            // uses the default, which leaves hidden layers out of the map extent.
            if (!csLayer.IsVisible && needShowing)
            {
                return retRS;
            }
            try
            {
                if (!csLayer.IsOpen)
                {
                    csLayer.Open();
                }
            }
            catch (Exception)
            {
                return retRS;
            }
            try
            {
                if(csLayer.FeatureSource.Projection!=null)
                {
                    csLayer.FeatureSource.Projection.Open();
                }
            }
            catch (Exception)
            {
                // If the projection fails to open, the layer is closed again before giving up.
                csLayer.Close();
                return retRS;
            }
            try
            {
                retRS = csLayer.GetBoundingBox();
            }
            catch (Exception)
            {
                //error occur
            }
            finally
            {
                // The layer is closed after the read in every case, so callers find it closed even
                // if it was open before.
                if (csLayer.IsOpen)
                {
                    csLayer.Close();
                }
            }
            return retRS;
        }
        #endregion

    }
}
