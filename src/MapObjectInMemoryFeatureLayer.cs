/*
 * Serves as a base in-memory feature layer for map objects. Each constructor stores the root first
 * and then calls the virtual Initialize, which opens the layer, adds the extra column and closes
 * it again. An override of Initialize therefore runs before the body of a derived constructor and
 * cannot rely on fields set there. CreateDefaultTextStyle gives derived layers one shared label
 * look.
 */
using System.Collections.Generic;
using ThinkGeo.MapSuite.Core;
using ThinkGeo.MapSuite.DesktopEdition;

using LANNOLOR.SetupEditorEx.Data;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.Projections;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    /// <summary>
    /// In-memory layer that always carries a "FeatureTypeKey" column in addition to any columns
    /// passed in, and keeps the root for use by derived layers.
    /// </summary>
    public class MapObjectInMemoryFeatureLayer : InMemoryFeatureLayer
    {
        protected RootPfs m_Root;
        internal const float DefaultLineWidth = 2;

        public MapObjectInMemoryFeatureLayer(RootPfs root)
        {
            m_Root = root;
            Initialize();
        }

        public MapObjectInMemoryFeatureLayer(IEnumerable<FeatureSourceColumn> featureSourceColumns, IEnumerable<BaseShape> shapes, RootPfs root)
            : base(featureSourceColumns, shapes)
        {
            m_Root = root;
            Initialize();
        }

        public MapObjectInMemoryFeatureLayer(IEnumerable<FeatureSourceColumn> featureSourceColumns, IEnumerable<Feature> features, RootPfs root)
            : base(featureSourceColumns, features)
        {
            m_Root = root;
            Initialize();
        }

        protected virtual void Initialize()
        {
            // Open and Close bracket the column change, so the layer is left closed after
            // construction.
            this.Open();
            this.Columns.Add(new FeatureSourceColumn("FeatureTypeKey"));
            this.Close();
        }

        protected TextStyle CreateDefaultTextStyle(string name)
        {
            // Labels come from the given column in brown, may overlap one another and are shifted
            // 7 pixels vertically. The maximal segment ratio sets no practical limit on how label
            // length compares to a line segment.
            return new TextStyle(name, new GeoFont(), new GeoSolidBrush(GeoColor.StandardColors.Brown))
            {
                TextLineSegmentRatio = double.MaxValue,
                SplineType = SplineType.StandardSplining,
                OverlappingRule = LabelOverlappingRule.AllowOverlapping,
                YOffsetInPixel = 7
            };
        }
    }

}
