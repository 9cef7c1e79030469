/*
 * Hosts a hue/saturation picking surface. Hue (0–360) maps left to right across ActualWidth, and
 * Saturation (0–100) maps bottom to top across ActualHeight. Mouse clicks and drags write both
 * values from the pointer position, and arrow keys nudge them one pixel at a time. The
 * property-changed callback and the size and focus handlers convert the values back to pixels to
 * position the keyboard marker element. While the mouse button is down, a custom cursor replaces
 * the hidden marker.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Spirit.Controls.CustomcolorPicker
{
    public partial class CustomColorCanvas : UserControl, IDisposable
    {
        /// <summary>
        /// The resource stream and the cursor built from it are both released in Dispose.
        /// </summary>
        private System.Windows.Resources.StreamResourceInfo? cursorMouseStreamInfo;
        private System.Windows.Input.Cursor cursorMouse;
        /// <summary>
        /// Marker offset at the reference work-area height of 1050; it is rescaled by the actual
        /// work-area height, e.g. 2100 gives 34.
        /// </summary>
        private const double CursorKeyboardYoffset = 17.0;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The negative Y factor mirrors the marker vertically; both factors are multiplied by the
        /// screen size over the reference size in the constructor.
        /// </summary>
        private double _cursorKeyboardScaleX = 0.15;
        private double _cursorKeyboardScaleY = -0.15;

        private const int TargetScreenSizeHorizontal = 1920;
        private const int TargetScreenSizeVertical = 1050;

        public CustomColorCanvas()
        {
            InitializeComponent();

            // At a primary screen width of 1920 the X scale stays 0.15, while at 3840 it becomes
            // 0.3.
            this.cursorKeyboard.RenderTransform = new ScaleTransform(_cursorKeyboardScaleX * SystemParameters.PrimaryScreenWidth / TargetScreenSizeHorizontal ,
                                                                     _cursorKeyboardScaleY * SystemParameters.WorkArea.Height / TargetScreenSizeVertical);
            cursorMouseStreamInfo = Application.GetResourceStream(new Uri("pack://application:,,,/MathcadPrime;component/images/cursors/color_picker_extended_angle.cur"));
            cursorMouse = new System.Windows.Input.Cursor(cursorMouseStreamInfo.Stream);
        }
        /// <summary>
        /// Releases the cursor and stream if the control is finalized without an explicit Dispose
        /// call.
        /// </summary>
        ~CustomColorCanvas()
        {
            Dispose();
        }
        public void Dispose()
        {
            cursorMouse.Dispose();            
            cursorMouseStreamInfo?.Stream?.Dispose();
        }

        public static readonly DependencyProperty SaturationProperty =
            DependencyProperty.Register(nameof(Saturation), typeof(double), typeof(CustomColorCanvas), new PropertyMetadata(OnHslChanged));

        public double Saturation
        {
            get { return (double) GetValue(SaturationProperty); }
            set { SetValue(SaturationProperty, value); }
        }

        public static readonly DependencyProperty HueProperty =
            DependencyProperty.Register(nameof(Hue), typeof(double), typeof(CustomColorCanvas), new PropertyMetadata(OnHslChanged));

        public double Hue
        {
            get { return (double)GetValue(HueProperty); }
            set { SetValue(HueProperty, value); }
        }
        public UIElement Canvas
        {
            get { return canvas; }
        }


        private const double MaxDegrees = 360;
        private const double MaxPresent = 100.0;

        /// <summary>
        /// Runs for changes to either property and converts both to pixels, e.g. on a 360×200
        /// canvas Hue 90 and Saturation 25 put the marker at x 90, y 150.
        /// </summary>
        private static void OnHslChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var x = ((CustomColorCanvas)target).ActualWidth * ((CustomColorCanvas)target).Hue / MaxDegrees;
            var y = ((CustomColorCanvas)target).ActualHeight -
                    ((CustomColorCanvas)target).ActualHeight * ((CustomColorCanvas)target).Saturation / MaxPresent;

            ((CustomColorCanvas)target).cursorKeyboard.Margin = new Thickness(x, y + CursorKeyboardYoffset * SystemParameters.WorkArea.Height / TargetScreenSizeVertical, 0, 0);
        }

        private void Canvas_OnMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // X 180 on a 360-wide canvas gives Hue 180, and Y 50 on a 200-high canvas gives
                // Saturation 75; each setter triggers OnHslChanged, which moves the marker.
                Hue = e.GetPosition(this).X / this.ActualWidth * MaxDegrees;
                Saturation = (1.0 - e.GetPosition(this).Y / this.ActualHeight) * MaxPresent;
            }
        }

        private void Canvas_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            Cursor = Cursors.Arrow;

            // If the canvas already has focus, no focus event will show the marker again, so it is
            // made visible here; otherwise focus is moved to the canvas.
            if (Keyboard.FocusedElement == sender)
            {
                this.cursorKeyboard.Visibility = Visibility.Visible;
            }
            else
            {
                Keyboard.Focus(this.Canvas);
            }
        }

        private void Canvas_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The marker is hidden while the mouse cursor itself shows the picked point.
            this.cursorKeyboard.Visibility = Visibility.Hidden;

            Cursor = cursorMouse;

            Hue = e.GetPosition(this).X / this.ActualWidth * MaxDegrees;
            Saturation = (1.0 - e.GetPosition(this).Y / this.ActualHeight) * MaxPresent;
        }

        /// <summary>
        /// Recomputes the marker's pixel position from Hue and Saturation, moves it one pixel in
        /// the arrow's direction, clamps it to the canvas, then writes the values back.
        /// </summary>
        private void HandleArrowKeys(KeyEventArgs e)
        {
            double x = this.ActualWidth * Hue / MaxDegrees;
            double y = this.ActualHeight - this.ActualHeight * Saturation / MaxPresent;

            switch(e.Key)
            {
                case Key.Left:
                    x = x - 1;
                    if (x < 0.0)
                    {
                        x = 0.0;
                    }
                    break;
                case Key.Right:
                    x = x + 1;
                    // Stopping half a pixel short keeps Hue below 360, e.g. on a 360-wide canvas x
                    // stops at 359.5, giving Hue 359.5.
                    if (x > (ActualWidth - 0.5))
                    {
                        x = ActualWidth - 0.5;
                    }
                    break;
                case Key.Up:
                    // Smaller y is higher on the canvas, so Up raises Saturation.
                    y = y - 1;
                    if (y < 0.0)
                    {
                        y = 0.0;
                    }
                    break;
                case Key.Down:
                    y = y + 1;
                    if (y > this.ActualHeight)
                    {
                        y = this.ActualHeight;
                    }
                    break;
            }

            if((x >= 0.0f) && (x <= this.ActualWidth) && (y >= 0.0f) && (y <= this.ActualHeight))
            {
                Hue = x * MaxDegrees / this.ActualWidth;
                Saturation = (this.ActualHeight - y) * MaxPresent / this.ActualHeight;
            }

            // Set directly because when the clamp leaves the values unchanged, no property change
            // fires OnHslChanged.
            this.cursorKeyboard.Margin = new Thickness(x, y + CursorKeyboardYoffset * SystemParameters.WorkArea.Height / TargetScreenSizeVertical, 0, 0);
            // Marking the preview event handled keeps the arrow key from reaching other handlers,
            // such as focus navigation.
            e.Handled = true;
        }

        private void Canvas_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // All other keys pass through unhandled.
            if (e.Key is Key.Down or Key.Up or Key.Left or Key.Right)
            {
                HandleArrowKeys(e);
            }
        }

        /// <summary>
        /// Hue and Saturation do not change on resize, so the callback does not fire; the marker is
        /// repositioned here against the new size.
        /// </summary>
        private void Canvas_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            double x = this.ActualWidth * Hue / MaxDegrees;
            double y = this.ActualHeight - this.ActualHeight * Saturation / MaxPresent;

            this.cursorKeyboard.Margin = new Thickness(x, y + CursorKeyboardYoffset * SystemParameters.WorkArea.Height / TargetScreenSizeVertical, 0, 0);
        }

        private void Canvas_OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            double x = this.ActualWidth * Hue / MaxDegrees;
            double y = this.ActualHeight - this.ActualHeight * Saturation / MaxPresent;

            // Places the marker at the current values before showing it, since it may have been
            // hidden during a mouse drag.
            this.cursorKeyboard.Margin = new Thickness(x, y + CursorKeyboardYoffset * SystemParameters.WorkArea.Height / TargetScreenSizeVertical, 0, 0);
            this.cursorKeyboard.Visibility = Visibility.Visible;
        }

        private void Canvas_OnMouseEnter(object sender, MouseEventArgs e)
        {
            // A drag that re-enters the canvas switches to the picking cursor and hides the
            // marker, as a left-button press does.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Cursor = cursorMouse;
                this.cursorKeyboard.Visibility = Visibility.Hidden;
            }
        }
    }
}
