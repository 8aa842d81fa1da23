/*
 * Map layer that draws river result entries as lines, styled from the root's RiverResultsList.
 * Initialize sets one line style used from zoom level 1 through 20. DrawCore builds that style
 * again from the list's symbology on every draw and switches it on or off by the list's RESRIVER
 * visibility, so symbology and visibility changes appear on the next redraw. The constructors only
 * pass their arguments on.
 */
using System.Collections.Generic;
using LANNOLOR.FloodWorkbenchEditor.Data;
using ThinkGeo.MapSuite.Core;
using System.Collections.ObjectModel;
using LANNOLOR.SetupEditorEx.Data;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    public class RiverResultsInMemoryFeatureLayer : MapObjectInMemoryFeatureLayer
    {
        public RiverResultsInMemoryFeatureLayer(RootPfs root)
            : base(root)
        {
        }

        public RiverResultsInMemoryFeatureLayer(IEnumerable<FeatureSourceColumn> featureSourceColumns, IEnumerable<BaseShape> shapes, RootPfs root)
            : base(featureSourceColumns, shapes, root)
        {
        }

        public RiverResultsInMemoryFeatureLayer(IEnumerable<FeatureSourceColumn> featureSourceColumns, IEnumerable<Feature> features, RootPfs root)
           : base(featureSourceColumns, features, root)
        {
        }

        protected override void Initialize()
        {
            // The as-cast leaves the style null when the symbology's general style is not a
            // LineStyle.
            this.ZoomLevelSet.ZoomLevel01.DefaultLineStyle = this.m_Root.RiverResultsList.MapSymbology.GeneralMapObjectStyle as LineStyle;
            this.ZoomLevelSet.ZoomLevel01.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;
        }

        protected override void DrawCore(GeoCanvas canvas, Collection<SimpleCandidate> labelsInAllLayers)
        {
            this.ZoomLevelSet.ZoomLevel01.DefaultLineStyle = SymbologySyncHelper.GetArrowLineStyle(this.m_Root.RiverResultsList.MapSymbology as PolylineSymbologyStylePfs);
            // Visibility is read at draw time, so hiding river results needs only a redraw.
            this.ZoomLevelSet.ZoomLevel01.DefaultLineStyle.IsActive = this.m_Root.RiverResultsList.GetVisible(RootPfs.IDType.RESRIVER);
            base.DrawCore(canvas, labelsInAllLayers);
        }
    }

}
