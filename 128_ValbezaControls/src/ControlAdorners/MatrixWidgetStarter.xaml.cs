/*
 * Shows an adorner with a single button placed at a given point over the adorned element, and
 * removes the adorner once the mouse has left both the element and the adorner. The constructor
 * attaches one leave handler to both of them. After removing the adorner, that handler detaches
 * itself from both, so later leaves do nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Valbeza.Controls.Core;
using Valbeza.Properties;
using Valbeza.Wpf;

namespace Valbeza.Controls.ControlAdorners
{
    /// <summary>
    /// Interaction logic for MatrixWidgetStarter.xaml
    /// </summary>
    public partial class MatrixWidgetStarter : VisualAdorner
    {
        readonly Point _positionPoint;
        readonly MatrixFormat _matrixFormat;
        readonly TableSize _originalSize;

        internal MatrixWidgetStarter(UIElement adornedElement, Point positionPoint, MatrixFormat matrixFormat, TableSize originalSize)
            : base(adornedElement)
        {
            InitializeComponent();

            _positionPoint = positionPoint;
            _matrixFormat = matrixFormat;
            _originalSize = originalSize;

            // Hit testing is switched on so the adorner and its button can receive mouse input,
            // including the adorner's own MouseLeave.
            IsHitTestVisible = true;

            AdornedElement.MouseLeave += HandleMouseLeave;
            MouseLeave += HandleMouseLeave;
        }

        void HandleMouseLeave(object sender, MouseEventArgs e)
        {
            // Moving from one to the other, such as from the adorned element onto the button,
            // keeps the adorner; only leaving to somewhere outside both removes it.
            if (!WpfUtils.IsAncestorOf(this, (DependencyObject)Mouse.DirectlyOver) && Mouse.DirectlyOver != AdornedElement)
            {
                Remove();
                AdornedElement.MouseLeave -= HandleMouseLeave;
                MouseLeave -= HandleMouseLeave;
            }
        }

        void Button_Click(object sender, RoutedEventArgs e)
        {

        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The button gets its desired size, with its top-left corner at the stored point in
            // the adorner's coordinates.
            TheButton.Arrange(new Rect(_positionPoint, TheButton.DesiredSize));
            return finalSize;
        }
    }
}
