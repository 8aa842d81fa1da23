/*
 * Builds a ThinkGeo ArrowLineStyle from a polyline symbology as an extension method. Its pen takes
 * the symbology's color, thickness and dash style, the arrow flag and head location are copied,
 * and the flow direction is read from a column named "direction".
 */
using ThinkGeo.MapSuite.Core;
using LANNOLOR.FloodWorkbenchEditor.Data;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    public static class SymbologySyncHelper
    {
        public static ArrowLineStyle GetArrowLineStyle(this PolylineSymbologyStylePfs polylineSymbology)
        {
            GeoPen pen = new GeoPen(polylineSymbology.GeoPolylineSymbolColor, polylineSymbology.LineThickness);
            pen.DashStyle = polylineSymbology.LineStyle;
            return new ArrowLineStyle(pen)
            {
                DrawArrow = polylineSymbology.DrawDirectionArrow,
                ArrowHeadLocation = polylineSymbology.ArrowPosition,
                FlowDirectionColumn = "direction"
            };
        }
    }
}
