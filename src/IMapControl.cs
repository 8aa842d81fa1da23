/*
 * Declares what a map host offers its plug-ins: the WinformsMap with highlight and symbology
 * overlays, pixel and map-distance tolerances, bar item lookup, closest-feature and within-shape
 * selection with a feature filter, and shape conversion between a feature projection and the map.
 */
using System;
using System.Collections.ObjectModel;
using ThinkGeo.MapSuite.Core;
using ThinkGeo.MapSuite.DesktopEdition;
using DevExpress.XtraBars;
using LANNOLOR.SetupEditorEx.Gui;
using LANNOLOR.MapSuite.Core;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    public interface IMapControl
    {
        ThinkGeo.MapSuite.DesktopEdition.WinformsMap Map { get; }

        ThinkGeo.MapSuite.DesktopEdition.LayerOverlay HighlightOverlay { get; }
        AdornmentOverlay SymbologyAdornmentOverlay { get; }
        ThinkGeo.MapSuite.Core.LegendAdornmentLayer SymbologyLegendLayer { get; }
        float PixelTolerance { get; }
        double DistanceTolerance { get; }
        BarItem GetBarItem(string name);
        void ClearCheckingStates(BarCheckItem item);

        Feature SelectClosestFeatureInLayer(FeatureLayer layer, PointShape point, Predicate<Feature> filter = null);
        /// <summary>
        /// Same as the overload above, plus an explicit search range; in both, the filter defaults
        /// to null.
        /// </summary>
        Feature SelectClosestFeatureInLayer(FeatureLayer layer, float range, PointShape point, Predicate<Feature> filter = null);
        /// <summary>
        /// Unlike the closest-feature overloads, the filter here has no default and must be passed.
        /// </summary>
        Collection<Feature> SelectFeaturesWithInShapeInLayer(FeatureLayer layer, float pixel, BaseShape shape, Predicate<Feature> filter);
        T ProjectionConvert<T>(T shape, PrjProjection featureProj, bool toExternal) where T:BaseShape;
    }
}
