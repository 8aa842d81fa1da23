/*
 * Draws cross-section lines on a map with the symbology held by the root's cross-section list.
 * Initialize sets a line style on the first zoom level and applies it through level 20. DrawCore
 * replaces it before each draw with an arrow style built from the current symbology, and turns it
 * off when the list's map-object visibility flag is off. Symbology or visibility changes therefore
 * show on the next redraw.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.SetupEditorEx.Gui;
using ThinkGeo.MapSuite.Core;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
	public class CrossSectionInMemoryFeatureLayer : MapObjectInMemoryFeatureLayer
	{

		public CrossSectionInMemoryFeatureLayer(RootPfs root) : base(root) { }

		public CrossSectionInMemoryFeatureLayer(IEnumerable<FeatureSourceColumn> featureSourceColumns, IEnumerable<BaseShape> shapes, RootPfs root) : base(featureSourceColumns, shapes,root)
		{
		}

		public CrossSectionInMemoryFeatureLayer(IEnumerable<FeatureSourceColumn> featureSourceColumns, IEnumerable<Feature> features, RootPfs root) : base(featureSourceColumns, features,root)
		{
		}

		protected override void Initialize()
		{
			// The as cast gives null when the general style is not a LineStyle.
			ZoomLevelSet.ZoomLevel01.DefaultLineStyle = m_Root.CrossSectionList.MapSymbology.GeneralMapObjectStyle as LineStyle;
			ZoomLevelSet.ZoomLevel01.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;			
		}


		protected override void DrawCore(GeoCanvas canvas, Collection<SimpleCandidate> labelsInAllLayers)
		{			
			ZoomLevelSet.ZoomLevel01.DefaultLineStyle = SymbologySyncHelper.GetArrowLineStyle(m_Root.CrossSectionList.MapSymbology as PolylineSymbologyStylePfs);	
			ZoomLevelSet.ZoomLevel01.DefaultLineStyle.IsActive = m_Root.CrossSectionList.GetVisible((int)PfsVisibleIndex.MapObjectVisibleIndex);
			base.DrawCore(canvas, labelsInAllLayers);
		}

	}
}
