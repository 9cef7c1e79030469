using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Valbeza;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for Zoom.xaml
    /// </summary>
    public partial class Zoom : UserControl
    {
        /// <summary>
        /// One routed command serves both directions, and CommandParameter carries the ZoomType.
        /// Raising IncreaseZoom without a ZoomType parameter ends at the assertion in ChangeZoom.
        /// </summary>
        public static readonly RoutedUICommand ApplyZoomCommand = NavigationCommands.IncreaseZoom;

        public enum ZoomType { ZoomIn = 0, ZoomOut = 1 }

        /// <summary>
        /// 1.3 is shown as 130%.
        /// </summary>
        private const double DefaultZoomValue = 1.3;

        public static readonly DependencyProperty ZoomValueProperty =
            DependencyProperty.Register("ZoomValue", typeof(double), typeof(Zoom),
                new FrameworkPropertyMetadata(DefaultZoomValue,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, HandleZoomValueChange));


        public Zoom()
        {
            BindCommands();
            InitializeComponent();
        }

        private void BindCommands()
        {
            CommandBindings.Add(new CommandBinding(ApplyZoomCommand, ChangeZoom));
        }


        /// <summary>
        /// Gets or sets a value indicating the zoom percentage.
        /// </summary>
        /// <value>The zoom value.</value>
        public double ZoomValue
        {
            get { return (double)GetValue(ZoomValueProperty); }
            // Only this CLR setter clamps. Bindings and SetValue calls write ZoomValueProperty
            // directly and skip the range check.
            set { SetValue(ZoomValueProperty, Math.Max(MinZoomValue, Math.Min(MaxZoomValue, value))); }
        }

        private double MinZoomValue
        {
            get
            {
                if (slider == null)
                {
                    // These match the slider range: with Minimum -8 and Maximum 8, zoom runs from
                    // 8^-1 = 0.125 to 8^1 = 8.
                    return 0.125;
                }
                return SliderValueToZoom(slider.Minimum, slider.Minimum);
            }
        }

        private double MaxZoomValue
        {
            get
            {
                if (slider == null)
                {
                    return 8.0;
                }
                return SliderValueToZoom(slider.Maximum, slider.Minimum);
            }
        }

        /// <summary>
        /// Perform the specified number of increments / decrements. A negative value decreases the zoom value.
        /// </summary>
        /// <param name="steps">The configured number of steps to increment.</param>
        public void ChangeZoomBySteps(int steps)
        {
            // Update the zoom value by the defined zoom increment / decrement
            ZoomValue += steps * slider.SmallChange;
        }

        /// <summary>
        /// Remainders are tested in whole percent because a double remainder such as 1.3 % 0.1 is
        /// not exactly 0. With the default SmallChange of 0.1, zoom in from 1.3 goes to 1.4, from
        /// 1.25 it goes to about 1.3, and zoom out from 1.25 goes to about 1.2.
        /// </summary>
        private void ChangeZoom(object sender, ExecutedRoutedEventArgs e)
        {
            // Cache the value as int coercing it relative to 100% zoom
            var integeredZoomValue = (int)Math.Round(ZoomValue * 100.0);

            // Cache the value for the configured increment / decrement
            var integeredSliderSmallChange = (int)Math.Round(slider.SmallChange * 100.0);

            // The as-cast yields null for any parameter that is not a ZoomType, so neither branch
            // matches.
            if (e.Parameter as ZoomType? == ZoomType.ZoomIn)
            {
                // If not on a clean divide, normalize to the nearest step
                ZoomValue = (integeredZoomValue % integeredSliderSmallChange) == 0
                    ? ZoomValue + slider.SmallChange
                    : (ZoomValue + slider.SmallChange) - (ZoomValue % slider.SmallChange);

                return;
            }

            if (e.Parameter as ZoomType? == ZoomType.ZoomOut)
            {
                // If not on a clean divide, normalize to the previous step
                ZoomValue = (integeredZoomValue % integeredSliderSmallChange) == 0
                    ? ZoomValue - slider.SmallChange
                    : ZoomValue - (ZoomValue % slider.SmallChange);

                return;
            }

            DebugTools.FailAssertion();
        }

        /// <summary>
        /// Handles the ValueChanged event of the Slider control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedPropertyChangedEventArgs&lt;System.Double&gt;"/> instance containing the event data.</param>
        private void slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var zoom = SliderValueToZoom(e.NewValue, ((Slider)sender).Minimum);
            // Skipping an equal value avoids a redundant set and its change callback.
            if (ZoomValue != zoom)
            {
                ZoomValue = zoom;
            }
        }

        /// <summary>
        /// Handles a MouseDoubleClick event on the slider
        /// </summary>
        private void slider_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Reset zoom value to the default zoom value
            ZoomValue = DefaultZoomValue;
        }

        private static void HandleZoomValueChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Zoom zoom = d as Zoom;
            if (zoom == null)
            {
                return;
            }

            var newValue = (double)e.NewValue;

            // check for being called before InitializeComponent
            if (zoom.displayedValue != null)
            {
                // Round output for displayed zoom value. Round to whole number to reduce jitter    
                var displayedZoomValue = (newValue * 100.0).ToString("F0") + "%";

                // For example, 1.256 displays as "126%".
                zoom.displayedValue.Text = displayedZoomValue; 
            }

            // Map the new zoom value back to the appropriate value for the slider
            // intersects with ZoomIn / Zoom Out values, but ensures slider progression is finer grained
            // and not limited to the small change / larger change increments
            double sliderValue = ZoomToSliderValue(newValue, zoom.slider.Minimum);

            if (zoom.slider.Value != sliderValue)
            {
                // we don't want to update it right here if we are also binding it to the same property inside the control
                zoom.slider.ValueChanged -= zoom.slider_ValueChanged;
                zoom.slider.Value = sliderValue;
                zoom.slider.ValueChanged += zoom.slider_ValueChanged;
            }

        }

        /// <summary>
        /// zoom = m^(value / m) with m = -Minimum, which requires a negative Minimum. For m = 8:
        /// slider 0 gives 1.0, slider 8 gives 8, slider -8 gives 0.125, slider 4 gives about 2.83.
        /// </summary>
        private static double SliderValueToZoom(double sliderValue, double minSliderValue)
        {
            return Math.Pow(-minSliderValue, (sliderValue / -minSliderValue));
        }

        /// <summary>
        /// This is the inverse of SliderValueToZoom: slider = m * log_m(zoom). For m = 8, zoom 2
        /// gives about 2.667.
        /// </summary>
        private static double ZoomToSliderValue(double zoom, double minSliderValue)
        {
            return -Math.Log(zoom, -minSliderValue) * minSliderValue;
        }

        /// <summary>
        /// Handle Zoom decrease from left side
        /// </summary>
        private void DecreaseZoomLarge(object sender, RoutedEventArgs e)
        {
            // LargeChange is applied linearly to the zoom, not to the slider position. With the
            // default of 1.0 a click moves 100 percentage points, for example 1.3 to 2.3, and the
            // setter clamps the result at the range ends.
            ZoomValue -= slider.LargeChange;
        }

        /// <summary>
        /// Handle zoom increase from right side
        /// </summary>
        private void IncreaseZoomLarge(object sender, RoutedEventArgs e)
        {
            ZoomValue += slider.LargeChange;
        }
    }
}
