/*
 * Draws each feature with the outer pen. For features whose shape is a single line, it also draws
 * a two-barbed arrow head: the tip sits on a chosen vertex and the head points along the segment
 * that ends there. The flow direction is read per feature from an attribute column, and the column
 * setter registers that column as required. An empty or missing value, or one that matches the
 * forward direction name regardless of case, keeps the arrow forward; any other value reverses it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ThinkGeo.MapSuite.Core;
using LANNOLOR.FloodWorkbenchEditor.Data;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    /// <summary>
    /// This custom line style draws the line with its outer pen. It will also
    /// draw the arrow head of an arrow based on a descriptive text of a flow direction
    /// </summary>
    public class ArrowLineStyle : LineStyle
    {
        /// <summary>
        /// Chooses where the tip goes. Start and Middle are handled in DrawCore; any other value
        /// puts the tip on the last vertex whatever the flow direction.
        /// </summary>
        public ArrowHeadLocationType ArrowHeadLocation { get; set; }
        /// <summary>
        /// Arrows are drawn only when this is true and FlowDirectionColumn is set. The three-pen
        /// constructor starts it as false and the others start it as true.
        /// </summary>
        public bool DrawArrow { get; set; }
        
        private string _flowDirectionColumn;
        public string FlowDirectionColumn { 
            get { return _flowDirectionColumn; }
            set 
            {
                _flowDirectionColumn = value;
                // Registering the column asks the layer to supply it with each feature, so
                // DrawCore can look it up in ColumnValues.
                if (!RequiredColumnNames.Contains(value))
                    RequiredColumnNames.Add(value);
            }
        }
        
        
        public ArrowLineStyle()
        {
            DrawArrow = true;
            ArrowHeadLocation = ArrowHeadLocationType.Start;
        }

        public ArrowLineStyle(GeoPen outerPen)
            : base(outerPen)
        {
            DrawArrow = true;
            ArrowHeadLocation = ArrowHeadLocationType.Start;
        }

        public ArrowLineStyle(GeoPen outerPen, GeoPen innerPen)
            : base(outerPen, innerPen)
        {
            DrawArrow = true;
            ArrowHeadLocation = ArrowHeadLocationType.Start;
        }

        public ArrowLineStyle(GeoPen outerPen, GeoPen innerPen, GeoPen centerPen)
            : base(outerPen, innerPen, centerPen)
        {
            // Unlike the other constructors, this one leaves arrows switched off.
            DrawArrow = false;
            ArrowHeadLocation = ArrowHeadLocationType.Start;
        }
        
        protected override void DrawCore(IEnumerable<Feature> features, GeoCanvas canvas, Collection<SimpleCandidate> labelsInThisLayer, Collection<SimpleCandidate> labelsInAllLayers)
        {
            foreach (Feature feature in features)
            {
                LineShape line = feature.GetShape() as LineShape;

                // Only the outer pen is used, for both the line and the arrow, so inner and center
                // pens given to the constructors are not drawn here.
                canvas.DrawLine(feature, OuterPen, DrawingLevel.LevelOne);

                // A feature that is not a single line (e.g. a multi-line) is drawn without an arrow.
                if (DrawArrow && FlowDirectionColumn != null && line != null)
                {
                    string direction;
                    feature.ColumnValues.TryGetValue(FlowDirectionColumn, out direction);
                    // A missing or empty value counts as forward, so features without a direction
                    // still get an arrow.
                    bool drawForward = string.IsNullOrEmpty(direction) || string.Compare(direction,
                                           FlowDirection.Forward.ToString(), true) == 0;

                    // These defaults stay in place for any location other than Start and Middle:
                    // the tip is on the last vertex and is oriented from the vertex before it.
                    int vertexIndexOfArrowHead = line.Vertices.Count - 1;
                    int vertexIndexToCalculateArrowOrientation = vertexIndexOfArrowHead - 1;
                    if (ArrowHeadLocation == ArrowHeadLocationType.Start)
                    {
                        // For Start, forward flow puts the tip on the last vertex. Backward flow
                        // puts it on vertex 0, oriented from vertex 1, so the head points out of
                        // the first end.
                        vertexIndexOfArrowHead = drawForward ? line.Vertices.Count - 1 : 0;
                        vertexIndexToCalculateArrowOrientation = drawForward ? vertexIndexOfArrowHead - 1 : 1;
                    }
                    else if (ArrowHeadLocation == ArrowHeadLocationType.Middle)
                    {
                        // In the middle:
                        vertexIndexOfArrowHead = drawForward ? line.Vertices.Count / 2 : ((line.Vertices.Count + 1) / 2) - 1;
                        // With 5 vertices, forward gives tip 2 oriented from 1, and backward gives
                        // tip (6/2)-1 = 2 oriented from 3. With 4 vertices, forward gives tip 2
                        // from 1 and backward gives tip 1 from 2, so both directions use the
                        // central segment.
                        vertexIndexToCalculateArrowOrientation = drawForward ? vertexIndexOfArrowHead - 1 : vertexIndexOfArrowHead + 1;
                    }
                        
                    // Rules out single-vertex lines, where the orientation index would be -1.
                    if (line.Vertices.Count > 1 && vertexIndexOfArrowHead != vertexIndexToCalculateArrowOrientation)
                    {
                        double x1 = line.Vertices[vertexIndexOfArrowHead].X;
                        double y1 = line.Vertices[vertexIndexOfArrowHead].Y;
                        double x2 = line.Vertices[vertexIndexToCalculateArrowOrientation].X;
                        double y2 = line.Vertices[vertexIndexToCalculateArrowOrientation].Y;

                        // Flow direction as unit vector
                        double xc = x2 - x1;
                        double yc = y2 - y1;
                        // g is the segment length. Coincident vertices give zero, and the arrow is
                        // then skipped rather than dividing by zero.
                        double g = Math.Sqrt(xc * xc + yc * yc);
                        if (g != 0.0)
                        {
                            xc /= g;
                            yc /= g;

                            // Normal vector
                            double xn = -yc;
                            // Rotating the unit vector by 90 degrees gives the sideways direction
                            // for the two barbs.
                            double yn = xc;

                            // Calculate arrow vertices
                            double a = canvas.CurrentWorldExtent.Width / 100.0;
                            // Each barb is a = 1% of the visible world width long, so the head
                            // keeps its screen size at any zoom. These values are the cosine and
                            // sine of half the opening angle, about 22.5 degrees per side.
                            double cosa = 0.923; // 0.866 for an arrow as sharp as a 60 degree angle (small to high)
                            double sina = 0.383; // 0.5 for  the 60 degree angle
                            double e = a * cosa;
                            double f = a * sina;

                            LineShape arrow = new LineShape();
                            // The barb ends step back along the segment and out to either side of
                            // the tip, which is the middle vertex. For example, a = 10 puts them
                            // 9.23 back and 3.83 to each side.
                            arrow.Vertices.Add(new Vertex(x1 + e * xc + f * xn, y1 + e * yc + f * yn));
                            arrow.Vertices.Add(new Vertex(x1, y1));
                            arrow.Vertices.Add(new Vertex(x1 + e * xc - f * xn, y1 + e * yc - f * yn));

                            // We could also have used CustomLineShape but this way you will get all pen effects.
                            canvas.DrawLine(arrow, OuterPen, DrawingLevel.LevelOne);
                        }
                    }
                }
            }
        }
    }
}
