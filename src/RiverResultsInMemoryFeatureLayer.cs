using System.Collections.Generic;
using LANNOLOR.FloodWorkbenchEditor.Data;
using ThinkGeo.MapSuite.Core;
using System.Collections.ObjectModel;
using LANNOLOR.SetupEditorEx.Data;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    public class RiverResultsInMemoryFeatureLayer : MapObjectInMemoryFeatureLayer
    {
        public RiverResultsInMemoryFeatureLayer(RootPfs controller)
            : base(controller)
        {
        }

        public RiverResultsInMemoryFeatureLayer(IEnumerable<FeatureSourceColumn> featureSourceColumns, IEnumerable<BaseShape> shapes, RootPfs controller)
            : base(featureSourceColumns, shapes, controller)
        {
        }

        public RiverResultsInMemoryFeatureLayer(IEnumerable<FeatureSourceColumn> featureSourceColumns, IEnumerable<Feature> features, RootPfs controller)
           : base(featureSourceColumns, features, controller)
        {
        }

        protected override void Initialize()
        {
            // One style set on level 1 and applied up to level 20 covers every zoom level.
            this.ZoomLevelSet.ZoomLevel01.DefaultLineStyle = this.m_Controller.RiverResultsList.MapSymbology.GeneralMapObjectStyle as LineStyle;
            this.ZoomLevelSet.ZoomLevel01.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;
        }

        protected override void DrawCore(GeoCanvas canvas, Collection<SimpleCandidate> labelsInAllLayers)
        {
            // The arrow style is rebuilt from the current symbology on every draw, so symbology
            // edits show without rebuilding the layer.
            this.ZoomLevelSet.ZoomLevel01.DefaultLineStyle = (LineStyle)SymbologySyncHelper.GetArrowLineStyle(this.m_Controller.RiverResultsList.MapSymbology as PolylineSymbologyStylePfs);
            // The visibility flag for RESRIVER is read on each draw; when it is off the style is
            // inactive and no lines are drawn.
            this.ZoomLevelSet.ZoomLevel01.DefaultLineStyle.IsActive = this.m_Controller.RiverResultsList.GetVisible(RootPfs.IDType.RESRIVER);
            base.DrawCore(canvas, labelsInAllLayers);
        }
    }

}
