/*
 * Builds marker geometry for plot symbols: each Symbol subclass turns a centre point and the
 * symbol properties into a Geometry sized by SymbolWeight, or by LineWeight for the point marker.
 * Closed outlines go through the shared CreatePathGeometryPointCollection helper, the x and plus
 * shapes build two open figures each, and the Filled variants keep their parent's shape and only
 * change IsFilled.
 */
using System.Windows;
using System.Windows.Media;

namespace Valbeza.Controls.Plots.Traces
{
    /// <summary>
    /// Base for marker shapes; Create maps a point and size properties to a new Geometry.
    /// </summary>
    public abstract class Symbol
    {
        public abstract Geometry Create(Point point, ISymbolProperties properties);

        /// <summary>
        /// Makes one closed figure whose start point is also the first polyline point; the
        /// rectangle, rhombus and triangle callers also repeat the first point at the end. The
        /// collection needs at least one point, since Points[0] is read.
        /// </summary>
        protected static Geometry CreatePathGeometryPointCollection(PointCollection pointCollection)
        {
            var polyLineSegment = new PolyLineSegment { Points = pointCollection };

            var pathSegmentCollection = new PathSegmentCollection { polyLineSegment };

            var pathFigure = new PathFigure(
                polyLineSegment.Points[0],
                pathSegmentCollection,
                true);

            return new PathGeometry(new PathFigureCollection())
            {
                Figures = { pathFigure }
            };
        }

        /// <summary>
        /// False here; only PointSymbol and the Filled subclasses return true.
        /// </summary>
        public virtual bool IsFilled
        {
            get { return false; }
        }
    }

    public class CircleSymbol : Symbol
    {
        public override Geometry Create(Point point, ISymbolProperties properties)
        {
            // Radius equals SymbolWeight, so the circle is 2 x SymbolWeight across.
            return new EllipseGeometry(point, properties.SymbolWeight, properties.SymbolWeight);
        }
    }

    public class RectangleSymbol : Symbol
    {
        public override Geometry Create(Point point, ISymbolProperties properties)
        {
            var symbolWeight = properties.SymbolWeight;

            // Moves to the top-left corner; w = 3 at (10,10) gives a square with corners (7,7),
            // (13,7), (13,13), (7,13).
            point = new Point(point.X - symbolWeight, point.Y - symbolWeight);

            return CreatePathGeometryPointCollection(
                    new PointCollection()
                        {
                            point,
                            new Point(point.X + 2.0 * symbolWeight, point.Y),
                            new Point(point.X + 2.0 * symbolWeight, point.Y + 2.0 * symbolWeight),
                            new Point(point.X, point.Y + 2.0 * symbolWeight),
                            point
                        });
        }
    }

    public class XSymbol : Symbol
    {
        /// <summary>
        /// Two open diagonals through the point, each from -w to +w on both axes; w = 2 at (10,10)
        /// gives (8,8) to (12,12) and (8,12) to (12,8).
        /// </summary>
        public override Geometry Create(Point point, ISymbolProperties properties)
        {
            var symbolWeight = properties.SymbolWeight;

            return new PathGeometry(new PathFigureCollection())
                       {
                           Figures =
                               {
                                   CreateXSymbolFirstAxe(point, symbolWeight),
                                   CreateXSymbolSecondAxe(point, symbolWeight)
                               }
                       };
        }

        /// <summary>
        /// Open figure from (x - size, y - size) to (x + size, y + size).
        /// </summary>
        private static PathFigure CreateXSymbolFirstAxe(Point point, double size)

        {
            var firstAxePointsCollection = new PointCollection
                                      {
                                          new Point(point.X - size, point.Y - size),
                                          new Point(point.X + size, point.Y + size)
                                      };

            var polyLineSegment = new PolyLineSegment { Points = firstAxePointsCollection };

            var pathSegmentCollection = new PathSegmentCollection { polyLineSegment };

            return new PathFigure(
                polyLineSegment.Points[0],
                pathSegmentCollection,
                false);
        }

        /// <summary>
        /// Open figure from (x - size, y + size) to (x + size, y - size), crossing the first at the
        /// point.
        /// </summary>
        private static PathFigure CreateXSymbolSecondAxe(Point point, double size)
        {
            var firstAxePointsCollection = new PointCollection
                                      {
                                          new Point(point.X - size, point.Y + size),
                                          new Point(point.X + size, point.Y - size)
                                      };

            var polyLineSegment = new PolyLineSegment { Points = firstAxePointsCollection };

            var pathSegmentCollection = new PathSegmentCollection { polyLineSegment };

            return new PathFigure(
                polyLineSegment.Points[0],
                pathSegmentCollection,
                false);
        }
    }

    public class RhombusSymbol : Symbol
    {
        public override Geometry Create(Point point, ISymbolProperties properties)
        {
            var symbolWeight = properties.SymbolWeight;

            // Starts at the left vertex; w = 2 at (10,10) gives (8,10), (10,12), (12,10), (10,8),
            // then back to (8,10).
            point = new Point(point.X - symbolWeight, point.Y);

            return CreatePathGeometryPointCollection(new PointCollection()
                                                         {
                                                             point,
                                                             new Point(point.X + symbolWeight,
                                                                       point.Y + symbolWeight),
                                                             new Point(point.X + symbolWeight * 2.0,
                                                                       point.Y),
                                                             new Point(point.X + symbolWeight,
                                                                       point.Y - symbolWeight),
                                                             point
                                                         });
        }
    }
    public class StarSymbol : Symbol
    {
        public override Geometry Create(Point point, ISymbolProperties properties)
        {
            var radius = properties.SymbolWeight;

            // Passes 5, the radius and the centre to StarPoints.generateStarPoints and closes the
            // points it returns.
            return CreatePathGeometryPointCollection(StarPoints.generateStarPoints(5, radius, point));
        }
    }    

    public class PointSymbol : Symbol
    {
        public override bool IsFilled
        {
            get { return true; }
        }

        public override Geometry Create(Point point, ISymbolProperties properties)
        {
            // Sized by LineWeight rather than SymbolWeight, so the dot grows with the trace line
            // width.
            var radius = properties.LineWeight;
            return new EllipseGeometry(point, radius, radius);
        }
    }

    /// <summary>
    /// Same shape as RhombusSymbol; only IsFilled differs.
    /// </summary>
    public class FilledRhombusSymbol : RhombusSymbol
    {
        public override bool IsFilled
        {
            get { return true; }
        }
    }

    /// <summary>
    /// Same shape as RectangleSymbol; only IsFilled differs.
    /// </summary>
    public class FilledRectangleSymbol : RectangleSymbol
    {
        public override bool IsFilled
        {
            get { return true; }
        }
    }

    public class PlusSymbol : Symbol
    {
        public override Geometry Create(Point point, ISymbolProperties properties)
        {
            double symbolWeight = properties.SymbolWeight;
            
            // Two open strokes of length 2w crossing at the point.
            return new PathGeometry(new PathFigureCollection())
                       {
                           Figures =
                               {
                                   CreateVerticalLine(point, symbolWeight),
                                   CreateGorizontalLine(point, symbolWeight)
                               }
                       };
        }

        /// <summary>
        /// Builds the horizontal stroke, from (x - size, y) to (x + size, y).
        /// </summary>
        private static PathFigure CreateVerticalLine(Point point, double size)
        {
            var firstAxePointsCollection = new PointCollection
                                      {
                                          new Point(point.X - size, point.Y),
                                          new Point(point.X + size, point.Y)
                                      };

            var polyLineSegment = new PolyLineSegment { Points = firstAxePointsCollection };

            var pathSegmentCollection = new PathSegmentCollection { polyLineSegment };

            return new PathFigure(
                polyLineSegment.Points[0],
                pathSegmentCollection,
                false);
        }

        /// <summary>
        /// Builds the vertical stroke, from (x, y + size) to (x, y - size).
        /// </summary>
        private static PathFigure CreateGorizontalLine(Point point, double size)
        {
            var firstAxePointsCollection = new PointCollection
                                      {
                                          new Point(point.X, point.Y + size),
                                          new Point(point.X, point.Y - size)
                                      };

            var polyLineSegment = new PolyLineSegment { Points = firstAxePointsCollection };

            var pathSegmentCollection = new PathSegmentCollection { polyLineSegment };

            return new PathFigure(
                polyLineSegment.Points[0],
                pathSegmentCollection,
                false);
        }
    }

    public class TriangleSymbol : Symbol
    {
        public override Geometry Create(Point point, ISymbolProperties properties)
        {
            var symbolWeight = properties.SymbolWeight;
            // Moves to the corner at +w on both axes; w = 2 at (10,10) gives (12,12), (8,12), apex
            // (10,8), then back to (12,12).
            point = new Point(point.X + symbolWeight, point.Y + symbolWeight);

            return CreatePathGeometryPointCollection(new PointCollection
                                                         {
                                                             point,
                                                             new Point(point.X - 2.0 * symbolWeight, point.Y),
                                                             new Point(point.X - symbolWeight, point.Y - 2.0 * symbolWeight),
                                                             point
                                                         });
        }
    }

    /// <summary>
    /// Same shape as TriangleSymbol; only IsFilled differs.
    /// </summary>
    public class FilledTriangleSymbol : TriangleSymbol
    {
        public override bool IsFilled
        {
            get { return true; }
        }
    }
    
    /// <summary>
    /// Same shape as StarSymbol; only IsFilled differs.
    /// </summary>
    public class FilledStarSymbol : StarSymbol
    {
        public override bool IsFilled
        {
            get { return true; }
        }
    }    
}
