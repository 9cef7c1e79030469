using System.Windows;
using Valbeza;
using Valbeza.Controls.Core;
using Xunit;

namespace Controls.Tests
{
    // The snapping grid every whiteboard (worksheet page bodies, headers/footers, collapsible
    // areas) places items and the crosshair on (077's AlignmentGrid).
    public class AlignmentGridTests
    {
        [Fact]
        public void SnapsStepsAndStaysInsideTheArea()
        {
            var grid = new AlignmentGrid(new Size(20, 10)) { GridArea = new Rect(0, 0, 100, 50) };
            Assert.Equal(new Point(20, 40), grid.GetNearestIntersectionPoint(new Point(13, 37)));
            // The next line strictly beyond the point; a point on a line moves a whole cell.
            Assert.Equal(new Point(20, 50), grid.GetNextIntersection(new Point(13, 40), Direction.Down));
            Assert.Equal(new Point(0, 30), grid.GetNextIntersection(new Point(4, 40), Direction.Up));
            // Nearest in the direction keeps a point already on a line.
            Assert.Equal(new Point(20, 40), grid.GetNearestIntersectionInDirection(new Point(13, 40), Direction.Down));
            // The last intersection inside the area bounds every result.
            Assert.Equal(new Point(100, 50), grid.GetNearestIntersectionPoint(new Point(500, 500)));
            Assert.Equal(new Point(2, 3), grid.ConvertDipsToGridCoordinates(grid.ConvertGridCoordinatesToDips(new Point(2, 3))));
        }

        [Fact]
        public void StepsJumpOverRestrictedBands()
        {
            var grid = new RestrictedAreaAlignmentGrid(new Size(10, 10));
            grid.RestrictedAreas.Add("ole", new Pair<double, double>(20, 45));
            Assert.True(grid.IsWithinRestrictedArea(new Point(0, 30)));
            // The band's edges are outside it; a step that lands inside goes on past the band.
            Assert.Equal(new Point(0, 20), grid.GetNextIntersection(new Point(0, 10), Direction.Down));
            Assert.Equal(new Point(0, 50), grid.GetNextIntersection(new Point(0, 20), Direction.Down));
            Assert.Equal(new Point(0, 20), grid.GetNextIntersection(new Point(0, 50), Direction.Up));
            Assert.Equal(new Point(0, 30), grid.GetNextIntersectionIgnoringRestrictedAreas(new Point(0, 20), Direction.Down));
        }
    }
}
