using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Valbeza.Wpf;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// The snapping grid of a whiteboard: intersections lie on multiples of the cell size, measured
    /// from the top-left corner of GridArea's coordinate space (0,0). Points outside GridArea are
    /// pulled back onto its last intersection unless the bounds are disregarded.
    /// </summary>
    public class AlignmentGrid : IAlignmentGrid
    {
        /// <summary>One grid cell is 0.2 inch square unless the owner gives another size.</summary>
        public static readonly Size DefaultGridCellSize = new Size(WpfUtils.InchesToDips(0.2), WpfUtils.InchesToDips(0.2));

        /// <summary>
        /// The cell size that the elements drawing a grid share (the attached
        /// <see cref="AttachedProperties.GridCellSizeProperty"/>); read on use, so a grid itself
        /// registers no WPF property.
        /// </summary>
        public static DependencyProperty GridCellSizeProperty => AttachedProperties.GridCellSizeProperty;

        Size _gridCellSize;

        public AlignmentGrid() : this(null)
        {
        }

        public AlignmentGrid(Size? gridCellSize)
        {
            _gridCellSize = gridCellSize ?? DefaultGridCellSize;
            GridArea = new Rect(0, 0, double.PositiveInfinity, double.PositiveInfinity);
        }

        public Rect GridArea { get; set; }

        public Size GridCellSize
        {
            get => _gridCellSize;
            set
            {
                if (value.Width.IsGreaterThan(0) && value.Height.IsGreaterThan(0))
                    _gridCellSize = value;
            }
        }

        static double Snap(double value, double cell) => Math.Round(value / cell) * cell;

        double Clamp(double value, double low, double high)
        {
            if (value < low) return low;
            return value > high ? high : value;
        }

        /// <summary>The last intersection inside GridArea in each dimension.</summary>
        Point ClampToArea(Point point)
        {
            var area = GridArea;
            if (area.IsEmpty)
                return point;
            var maxX = double.IsInfinity(area.Right) ? double.PositiveInfinity : Math.Floor(area.Right / _gridCellSize.Width + 1e-9) * _gridCellSize.Width;
            var maxY = double.IsInfinity(area.Bottom) ? double.PositiveInfinity : Math.Floor(area.Bottom / _gridCellSize.Height + 1e-9) * _gridCellSize.Height;
            var minX = Math.Ceiling(area.Left / _gridCellSize.Width - 1e-9) * _gridCellSize.Width;
            var minY = Math.Ceiling(area.Top / _gridCellSize.Height - 1e-9) * _gridCellSize.Height;
            return new Point(Clamp(point.X, minX, Math.Max(minX, maxX)), Clamp(point.Y, minY, Math.Max(minY, maxY)));
        }

        public Point GetNearestIntersectionPoint(Point startPoint)
        {
            return ClampToArea(new Point(Snap(startPoint.X, _gridCellSize.Width), Snap(startPoint.Y, _gridCellSize.Height)));
        }

        public Point GetNearestIntersectionPointDisregardingBounds(Point startPoint, GridRestriction restriction, params Direction[] directionsToIgnore)
        {
            var x = directionsToIgnore.Contains(Direction.Left) || directionsToIgnore.Contains(Direction.Right)
                ? startPoint.X : Snap(startPoint.X, _gridCellSize.Width);
            var y = directionsToIgnore.Contains(Direction.Up) || directionsToIgnore.Contains(Direction.Down)
                ? startPoint.Y : Snap(startPoint.Y, _gridCellSize.Height);
            return new Point(x, y);
        }

        /// <summary>
        /// The next grid line strictly beyond the point in the direction; the other coordinate is
        /// snapped to its nearest line. Example with 20-dip cells: (13, 40) down gives (20, 60).
        /// </summary>
        public virtual Point GetNextIntersection(Point startPoint, Direction direction)
        {
            return ClampToArea(Step(startPoint, direction, strict: true));
        }

        /// <summary>
        /// Like GetNextIntersection, but a point already on a grid line stays on it.
        /// </summary>
        public virtual Point GetNearestIntersectionInDirection(Point startPoint, Direction direction)
        {
            return ClampToArea(Step(startPoint, direction, strict: false));
        }

        protected Point Step(Point point, Direction direction, bool strict)
        {
            var w = _gridCellSize.Width;
            var h = _gridCellSize.Height;
            var x = Snap(point.X, w);
            var y = Snap(point.Y, h);
            const double eps = 1e-6;
            switch (direction)
            {
                case Direction.Down:
                case Direction.Below:
                    y = strict ? (Math.Floor(point.Y / h + eps) + 1) * h : Math.Ceiling(point.Y / h - eps) * h;
                    break;
                case Direction.Up:
                case Direction.Above:
                    y = strict ? (Math.Ceiling(point.Y / h - eps) - 1) * h : Math.Floor(point.Y / h + eps) * h;
                    break;
                case Direction.Right:
                    x = strict ? (Math.Floor(point.X / w + eps) + 1) * w : Math.Ceiling(point.X / w - eps) * w;
                    break;
                case Direction.Left:
                    x = strict ? (Math.Ceiling(point.X / w - eps) - 1) * w : Math.Floor(point.X / w + eps) * w;
                    break;
            }
            return new Point(x, y);
        }

        public Point ConvertDipsToGridCoordinates(Point dipCoordinates)
        {
            return new Point(dipCoordinates.X / _gridCellSize.Width, dipCoordinates.Y / _gridCellSize.Height);
        }

        public Point ConvertGridCoordinatesToDips(Point value)
        {
            return new Point(value.X * _gridCellSize.Width, value.Y * _gridCellSize.Height);
        }

        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// A grid with vertical bands (top, bottom) owned by some object, for example the OLE object of
    /// a spreadsheet region: the caret does not stop inside a restricted band, the navigation
    /// steps jump over it.
    /// </summary>
    public class RestrictedAreaAlignmentGrid : AlignmentGrid, IRestrictedAreaAlignmentGrid
    {
        public RestrictedAreaAlignmentGrid() : this(null)
        {
        }

        public RestrictedAreaAlignmentGrid(Size? gridCellSize) : base(gridCellSize)
        {
        }

        public Dictionary<object, Pair<double, double>> RestrictedAreas { get; } = new Dictionary<object, Pair<double, double>>();

        public Dictionary<object, Pair<double, double>> ProtectedAreas { get; } = new Dictionary<object, Pair<double, double>>();

        public bool IsWithinRestrictedArea(Point point)
        {
            return RestrictedAreas.Values.Any(area => point.Y.IsGreaterThan(area.First) && point.Y.IsLessThan(area.Second));
        }

        /// <summary>Moves out of the band the point lies in, to its bottom going down, else to its top.</summary>
        Point SkipRestricted(Point point, Direction direction)
        {
            for (var guard = 0; guard <= RestrictedAreas.Count && IsWithinRestrictedArea(point); guard++)
            {
                var area = RestrictedAreas.Values.First(a => point.Y.IsGreaterThan(a.First) && point.Y.IsLessThan(a.Second));
                point = direction == Direction.Up || direction == Direction.Above
                    ? base.GetNearestIntersectionInDirection(new Point(point.X, area.First), Direction.Up)
                    : base.GetNearestIntersectionInDirection(new Point(point.X, area.Second), Direction.Down);
            }
            return point;
        }

        public override Point GetNextIntersection(Point startPoint, Direction direction)
        {
            return SkipRestricted(base.GetNextIntersection(startPoint, direction), direction);
        }

        public override Point GetNearestIntersectionInDirection(Point startPoint, Direction direction)
        {
            return SkipRestricted(base.GetNearestIntersectionInDirection(startPoint, direction), direction);
        }

        public Point GetNextIntersectionIgnoringRestrictedAreas(Point startPoint, Direction direction)
        {
            return base.GetNextIntersection(startPoint, direction);
        }

        public Point GetNearestIntersectionInDirectionIgnoringRestrictedAreas(Point startPoint, Direction direction)
        {
            return base.GetNearestIntersectionInDirection(startPoint, direction);
        }

        public Point GetNearestInsertionPointIgnoringRestrictedAreas(Point startPoint)
        {
            return GetNearestIntersectionPoint(startPoint);
        }
    }
}
