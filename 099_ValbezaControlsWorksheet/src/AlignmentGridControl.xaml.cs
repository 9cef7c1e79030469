/*
 * Draws the tile for an alignment grid by filling TileGeometry with a background rectangle, minor
 * grid lines and right and bottom border lines. Setting MajorGridLines turns that spacing into a
 * square viewport. The GridViewPortRect setter rebuilds the tile and raises PropertyChanged. A
 * change to the grid cell size also rebuilds the tile. DrawDashedLines is read only during a
 * rebuild.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Valbeza.Controls.Core;

namespace Valbeza.Controls.Worksheet
{
    public partial class AlignmentGridControl : ContentControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Adds this control as an owner of the shared Core attached property, with a callback so
        /// that a new cell size redraws the tile.
        /// </summary>
        public static readonly DependencyProperty GridCellSizeProperty =
             Valbeza.Controls.Core.AttachedProperties.GridCellSizeProperty.AddOwner(
                 typeof(AlignmentGridControl),
                 new FrameworkPropertyMetadata(new PropertyChangedCallback(HandleGridCellSizeChanged)));

        public static Size GetGridCellSize(DependencyObject obj)
        {
            return (Size)obj.GetValue(GridCellSizeProperty);
        }

        public static void SetGridCellSize(DependencyObject obj, Size newSize)
        {
            obj.SetValue(GridCellSizeProperty, newSize);
        }

        /// <summary>
        /// Ignores any object that is not an AlignmentGridControl, so only this control's tile is
        /// rebuilt.
        /// </summary>
        private static void HandleGridCellSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AlignmentGridControl self = d as AlignmentGridControl;
            if (self == null)
            {
                return;
            }

            self.UpdateTileGeometry();
        }

        public static readonly DependencyProperty MajorGridLinesProperty =
            AttachedProperties.MajorGridLinesProperty.AddOwner(
                typeof(AlignmentGridControl),
                new FrameworkPropertyMetadata(new PropertyChangedCallback(HandleMajorGridLinesChanged)));

        public double MajorGridLines
        {
            get { return (double)GetValue(MajorGridLinesProperty); }
            set { SetValue(MajorGridLinesProperty, value); }
        }

        /// <summary>
        /// A spacing of 100 gives a viewport of Rect(0, 0, 100, 100). Going through the property
        /// setter rebuilds the tile and notifies listeners.
        /// </summary>
        private static void HandleMajorGridLinesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AlignmentGridControl self = d as AlignmentGridControl;
            if (self == null)
            {
                return;
            }

            double value = (double)e.NewValue;
            self.GridViewPortRect = new Rect(new Size(value, value));
        }

        private Rect _gridViewPortRect;
        public Rect GridViewPortRect
        {
            get { return _gridViewPortRect; }
            set
            {
                // The field is stored before the rebuild because UpdateTileGeometry reads
                // GridViewPortRect.
                _gridViewPortRect = value;
                UpdateTileGeometry();
                OnPropertyChanged("GridViewPortRect");
            }
        }

        /// <summary>
        /// Changing this does not redraw anything by itself. The new value shows only at the next
        /// rebuild.
        /// </summary>
        public bool DrawDashedLines
        {
            get;
            set;
        }

        private void UpdateTileGeometry()
        {
            // Clears the old children so that repeated rebuilds do not stack drawings.
            TileGeometry.Children.Clear();

            // The background goes in first so that every line added later draws on top of it.
            GeometryDrawing bg = new GeometryDrawing(this.Background, new Pen(), new RectangleGeometry(GridViewPortRect));
            TileGeometry.Children.Add(bg);

            double height = GridViewPortRect.Height;
            double width = GridViewPortRect.Width;

            double cellHeight = GetGridCellSize(this).Height;
            double cellWidth = GetGridCellSize(this).Width;

            // A cell height of zero or less leaves only the background. A zero cell width only
            // skips the vertical lines, as shown below.
            if (cellHeight <= 0)
            {
                return;
            }

            Pen minorLinePen = new Pen(BorderBrush, .3);

            if (DrawDashedLines)
            {
                minorLinePen.DashStyle = DashStyles.Dash;
            }

            // These are the cell counts along each side, rounded: a height of 100 with a cell
            // height of 25 gives 4, and 30 gives 3. Indexes start at 1, so no minor line is placed
            // on the left or top edge at offset 0.
            int numHorzGridLines = (int)(System.Math.Round(height / cellHeight));
            int numVertGridLines = cellWidth > 0 ? (int)(System.Math.Round(width / cellWidth)) : 0;
            // minor grid lines
            1.UpTo(numVertGridLines - 1, (int i) =>
            {
                // vertical lines
                double j = cellWidth * i;
                GeometryDrawing lines = new GeometryDrawing()
                {
                    Pen = minorLinePen,
                    Geometry = new LineGeometry(new Point(j, 0), new Point(j, height))
                };
                TileGeometry.Children.Add(lines);
            });
            1.UpTo(numHorzGridLines - 1, (int i) =>
            {
                // horizontal lines
                double k = cellHeight * i;
                GeometryDrawing lines = new GeometryDrawing()
                {
                    Pen = minorLinePen,
                    Geometry = new LineGeometry(new Point(0, k), new Point(width, k))
                };
                TileGeometry.Children.Add(lines);
            });

            // remaining border
            Pen bottomBorderPen = new Pen(BorderBrush, .5);
            if (DrawDashedLines)
            {
                bottomBorderPen.DashStyle = DashStyles.Dash;
            }
            GeometryDrawing line;

            line = new GeometryDrawing()
            {
                Pen = bottomBorderPen,
                Geometry = new LineGeometry(GridViewPortRect.TopRight, GridViewPortRect.BottomRight)
            };
            TileGeometry.Children.Add(line);

            line = new GeometryDrawing()
            {
                Pen = bottomBorderPen,
                Geometry = new LineGeometry(GridViewPortRect.BottomLeft, GridViewPortRect.BottomRight)
            };
            TileGeometry.Children.Add(line);
        }

        public AlignmentGridControl()
        {
            InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copying the handler to a local first means that an unsubscribe between the null check
        /// and the call cannot cause a null call.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
