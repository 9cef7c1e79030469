/*
 * Holds three dependency-property settings for a border grip (dock side, resizability, dimension
 * preservation) with no change callbacks, so any behaviour lives in code that reads them.
 */
namespace Valbeza.Controls.Core
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Deriving from DependencyObject lets these values be bound or styled in XAML without giving
    /// the descriptor any visual or layout of its own.
    /// </summary>
    public class BorderGripDescriptor : DependencyObject
    {
        /// <summary>
        /// Defaults to Dock.Right; XAML bypasses the wrappers below, so registered names must match
        /// them.
        /// </summary>
        public static readonly DependencyProperty DockSideProperty =
            DependencyProperty.Register("DockSide", typeof (Dock), typeof (BorderGripDescriptor), new PropertyMetadata(Dock.Right));

        /// <summary>
        /// Defaults to true, so resizing is allowed unless switched off.
        /// </summary>
        public static readonly DependencyProperty CanResizeProperty =
            DependencyProperty.Register("CanResize", typeof (bool), typeof (BorderGripDescriptor), new PropertyMetadata(true));

        public static readonly DependencyProperty PreserveDimensionsProperty =
            DependencyProperty.Register(
                "PreserveDimensions", typeof (bool), typeof (BorderGripDescriptor), new PropertyMetadata(false));

        public Dock DockSide
        {
            get { return (Dock) GetValue(DockSideProperty); }

            set { SetValue(DockSideProperty, value); }
        }

        public bool CanResize
        {
            get { return (bool) GetValue(CanResizeProperty); }

            set { SetValue(CanResizeProperty, value); }
        }

        public bool PreserveDimensions
        {
            get { return (bool) GetValue(PreserveDimensionsProperty); }

            set { SetValue(PreserveDimensionsProperty, value); }
        }
    }
}
