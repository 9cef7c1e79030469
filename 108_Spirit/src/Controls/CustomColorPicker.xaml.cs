/*
 * A WPF color-picker control whose view model comes from the XAML DataContext and is seeded with
 * the brush passed to the constructor. Mouse clicks on a slider's template grid and arrow keys,
 * including Up and Down typed in RGB text boxes, are turned into clamped slider values. Validation
 * errors from bound text boxes are counted so Ok is enabled only while none are active. On load,
 * keyboard focus goes to the color map canvas.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using DevComponents.WpfRibbon;

namespace Spirit.Controls
{
    /// <summary>
    /// Interaction logic for CustomColorPicker.xaml
    /// </summary>
    public partial class CustomColorPicker : UserControl
    {
        private const int SliderDrawingOffset = 5;

        /// <summary>
        /// Holds the validation errors now raised by bound text boxes; Ok is enabled only while
        /// this set is empty.
        /// </summary>
        private readonly HashSet<ValidationError> _activeErrors = new();
        private CustomColorPickerViewModel _dataContext;

        public CustomColorPicker(object brush)
        {
            InitializeComponent();
            // The cast needs the DataContext that InitializeComponent has just set, so these lines
            // must stay after it; any other DataContext type throws here.
            _dataContext = (CustomColorPickerViewModel)DataContext;
            _dataContext.Init(brush);
        }

        private void RgbTextBox_OnKeyDownText(object sender, KeyEventArgs e)
        {
            // The text box's Tag links it to its slider; only Up and Down are forwarded, so Left
            // and Right still move the caret.
            if (((TextBox)sender).Tag is Slider slider)
            {
                if (e.Key == Key.Down || e.Key == Key.Up)
                {
                    Slider_OnKeyDown(slider, e);
                }
            }
        }

        private void Slider_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is Grid b)
            {
                if (b.TemplatedParent is Slider s)
                {
                    if (b.Children[0] is Rectangle c)
                    {
                        // Maps the click across the rectangle's width to 0..Maximum, ignoring
                        // Minimum; a click at x=50 on a 200-wide rectangle with Maximum 255 gives
                        // 63.75.
                        var d = e.GetPosition(b).X / c.ActualWidth * s.Maximum;
                        if (s.Orientation == Orientation.Vertical)
                        {
                            // Measured from the bottom because Y grows downward, then shifted by
                            // the offset; a click at the very bottom of a 100-high rectangle gives
                            // 0 + 5 = 5.
                            d = (c.ActualHeight - e.GetPosition(b).Y) / c.ActualHeight * s.Maximum +
                                SliderDrawingOffset;
                        }

                        // Clamps so a click past the drawn edges, or the added offset, never sets
                        // an out-of-range value.
                        if (d > s.Maximum)
                        {
                            d = s.Maximum;
                        }
                        else if (d < s.Minimum)
                        {
                            d = s.Minimum;
                        }

                        s.Value = d;
                    }
                }
            }
        }

        private void Slider_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is Slider s)
            {
                double df = s.Value;
                // Up and Right raise the value and Down and Left lower it, one unit per press.
                if (e.Key == Key.Up || e.Key == Key.Right)
                {
                    df++;
                }
                else if (e.Key == Key.Down || e.Key == Key.Left)
                {
                    df--;
                }

                // Any other key leaves the value unchanged, but it is still clamped and written
                // back.
                if (df > s.Maximum)
                {
                    df = s.Maximum;
                }
                else if (df < s.Minimum)
                {
                    df = s.Minimum;
                }

                s.Value = df;
            }
        }

        private void ResetBtn_OnClick(object sender, RoutedEventArgs e)
        {
            _dataContext.Reset();
        }

        private void CustomColorPicker_OnLoaded(object sender, RoutedEventArgs e)
        {
            Keyboard.Focus(colorMap.Canvas);
        }

        private void TextBox_OnError(object sender, ValidationErrorEventArgs e)
        {
            switch (e.Action)
            {
                case ValidationErrorEventAction.Added:
                    _activeErrors.Add(e.Error);
                    break;
                case ValidationErrorEventAction.Removed:
                    _activeErrors.Remove(e.Error);
                    break;
            }

            // Enable / disable Ok
            _dataContext.OkIsEnabled = _activeErrors.Count == 0;
        }
    }
}
