using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// A small grip drawn on a region border, docked to one side, that the user drags to resize
    /// the region. Subclasses give its shape, bounds and place on the border.
    /// </summary>
    public abstract class ResizeGrip : Shape
    {
        public static readonly DependencyProperty DockSideProperty = DependencyProperty.Register(
            "DockSide", typeof(Dock), typeof(ResizeGrip), new PropertyMetadata(Dock.Right, OnDockSideChanged));

        protected ResizeGrip()
        {
            Fill = Brushes.Black;
        }

        public Dock DockSide
        {
            get { return (Dock)GetValue(DockSideProperty); }
            set { SetValue(DockSideProperty, value); }
        }

        private static void OnDockSideChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ResizeGrip)d).DockSideChanged(e);
        }

        protected virtual void DockSideChanged(DependencyPropertyChangedEventArgs args)
        {
        }

        /// <summary>
        /// The area the grip takes (and is hit in), in its own coordinates.
        /// </summary>
        protected virtual Rect GetBoundingRect()
        {
            return DefiningGeometry.Bounds;
        }

        /// <summary>
        /// Where the grip sits on a border with the given bounds and thickness.
        /// </summary>
        public abstract Point GetLocation(Rect regionBorderBoundingRect, double gripThickness);

        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            return GetBoundingRect().Contains(hitTestParameters.HitPoint)
                ? new PointHitTestResult(this, hitTestParameters.HitPoint)
                : null;
        }
    }
}
