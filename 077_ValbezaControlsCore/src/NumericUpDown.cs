/*
 * An integer entry box built in code from a text box and two repeat buttons. Typing, the buttons
 * and any binding all end by setting NumberValue, whose change callback rewrites the text and then
 * calls NumberChangedAction. Text that fails to parse, or lies outside Minimum..Maximum, stays in
 * the box without changing the value. A flag keeps the callback's own rewrite of the text from
 * feeding back into the value. The watermark subclass repaints the text box background whenever
 * its text or watermark changes.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// An integer entry box with up and down buttons. <see cref="NumberChangedAction"/> is called
    /// with the new value on each change; <see cref="IsInputValid"/> and
    /// <see cref="ValidationMessage"/> show a validation state (red border and tool tip).
    /// </summary>
    public class NumericUpDown : UserControl
    {
        private static readonly Type _typeOfThis = typeof(NumericUpDown);

        /// <summary>
        /// Two-way by default, so a bound source receives typed and stepped values without the
        /// binding naming a mode.
        /// </summary>
        public static readonly DependencyProperty NumberValueProperty = DependencyProperty.Register(
            "NumberValue", typeof(int), _typeOfThis,
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, HandleNumberValueChanged));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof(int), _typeOfThis, new PropertyMetadata(0));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(int), _typeOfThis, new PropertyMetadata(1999));

        public static readonly DependencyProperty IsInputValidProperty = DependencyProperty.Register(
            "IsInputValid", typeof(bool), _typeOfThis, new PropertyMetadata(true, HandleValidationChanged));

        public static readonly DependencyProperty ValidationMessageProperty = DependencyProperty.Register(
            "ValidationMessage", typeof(string), _typeOfThis, new PropertyMetadata(string.Empty, HandleValidationChanged));

        protected readonly TextBox TextBox;
        /// <summary>
        /// True only while UpdateText writes the box, so that HandleTextChanged ignores that write.
        /// </summary>
        private bool _updatingText;

        public NumericUpDown()
        {
            TextBox = new TextBox { MinWidth = 60, VerticalContentAlignment = VerticalAlignment.Center };
            TextBox.TextChanged += HandleTextChanged;
            // Each piece of typed text must parse as an int on its own, so a letter or a lone
            // minus sign is rejected before it reaches the box.
            TextBox.PreviewTextInput += (sender, args) => args.Handled = !int.TryParse(args.Text, out _);

            var up = new RepeatButton { Content = "\u25B2", FontSize = 7, Padding = new Thickness(2, 0, 2, 0) };
            up.Click += (sender, args) => Step(1);
            var down = new RepeatButton { Content = "\u25BC", FontSize = 7, Padding = new Thickness(2, 0, 2, 0) };
            down.Click += (sender, args) => Step(-1);

            var buttons = new UniformGrid { Rows = 2, Columns = 1 };
            buttons.Children.Add(up);
            buttons.Children.Add(down);

            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Right);
            panel.Children.Add(buttons);
            panel.Children.Add(TextBox);
            Content = panel;

            // The change callback does not run for the default value 0, so without this call the
            // box would start empty.
            UpdateText();
        }

        public int NumberValue
        {
            get { return (int)GetValue(NumberValueProperty); }
            set { SetValue(NumberValueProperty, value); }
        }

        public int Minimum
        {
            get { return (int)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public bool IsInputValid
        {
            get { return (bool)GetValue(IsInputValidProperty); }
            set { SetValue(IsInputValidProperty, value); }
        }

        public string ValidationMessage
        {
            get { return (string)GetValue(ValidationMessageProperty); }
            set { SetValue(ValidationMessageProperty, value); }
        }

        /// <summary>
        /// Called with the new value whenever <see cref="NumberValue"/> changes.
        /// </summary>
        public Action<int> NumberChangedAction { get; set; }

        public bool IsTextBoxEmpty()
        {
            return string.IsNullOrEmpty(TextBox.Text);
        }

        /// <summary>
        /// A step that would leave Minimum..Maximum is dropped rather than clamped: at the default
        /// maximum 1999, the up button changes nothing.
        /// </summary>
        private void Step(int delta)
        {
            int value = NumberValue + delta;
            if (value >= Minimum && value <= Maximum)
            {
                NumberValue = value;
            }
        }

        private void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            if (_updatingText)
            {
                return;
            }
            // With Maximum 1999, typing "2" then "25" then "250" sets 2, 25 and 250 in turn;
            // "2500" is left in the box while NumberValue stays 250.
            if (int.TryParse(TextBox.Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out var value)
                && value >= Minimum && value <= Maximum)
            {
                NumberValue = value;
            }
        }

        private void UpdateText()
        {
            var text = NumberValue.ToString(CultureInfo.CurrentCulture);
            // Only differing text is written. Text the user just typed already matches and is left
            // alone; "007" parses to 7, and the box is rewritten to "7".
            if (TextBox.Text != text)
            {
                _updatingText = true;
                TextBox.Text = text;
                _updatingText = false;
            }
        }

        private static void HandleNumberValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (NumericUpDown)d;
            control.UpdateText();
            // Runs after the text is updated, for every change, whether it comes from typing, a
            // button or a binding.
            control.NumberChangedAction?.Invoke((int)e.NewValue);
        }

        private static void HandleValidationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (NumericUpDown)d;
            // Called when either validation property changes; both are read afresh, and a tool tip
            // is set only while the input is invalid and a message is present.
            control.TextBox.BorderBrush = control.IsInputValid ? SystemColors.ControlDarkBrush : Brushes.Red;
            control.TextBox.ToolTip = control.IsInputValid || string.IsNullOrEmpty(control.ValidationMessage)
                ? null
                : control.ValidationMessage;
        }
    }

    /// <summary>
    /// A <see cref="NumericUpDown"/> that shows <see cref="WatermarkValue"/> in grey while its
    /// text box is empty.
    /// </summary>
    public class NumericUpDownWatermark : NumericUpDown
    {
        public static readonly DependencyProperty WatermarkValueProperty = DependencyProperty.Register(
            "WatermarkValue", typeof(string), typeof(NumericUpDownWatermark),
            new PropertyMetadata(string.Empty, (d, e) => ((NumericUpDownWatermark)d).UpdateWatermark()));

        public NumericUpDownWatermark()
        {
            // Typing or clearing the box switches between the watermark and the plain window
            // background.
            TextBox.TextChanged += (sender, args) => UpdateWatermark();
        }

        public string WatermarkValue
        {
            get { return (string)GetValue(WatermarkValueProperty); }
            set { SetValue(WatermarkValueProperty, value); }
        }

        private void UpdateWatermark()
        {
            // Stretch None with left alignment draws the grey text at its natural size at the left
            // of the box; an empty watermark value gives the plain background even when the box is
            // empty.
            TextBox.Background = IsTextBoxEmpty() && !string.IsNullOrEmpty(WatermarkValue)
                ? new VisualBrush(new TextBlock { Text = WatermarkValue, Foreground = Brushes.Gray, Margin = new Thickness(2, 0, 0, 0) })
                {
                    Stretch = Stretch.None,
                    AlignmentX = AlignmentX.Left
                }
                : SystemColors.WindowBrush;
        }
    }
}
