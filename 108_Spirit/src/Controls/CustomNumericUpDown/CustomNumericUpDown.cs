using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Spirit.Controls.CustomNumericUpDown
{
    /// <summary>
    /// An integer spin box: a text box with up and down buttons (and the Up/Down keys) that step
    /// <see cref="Value"/> by one within <see cref="Minimum"/>..<see cref="Maximum"/>. Text that is
    /// no integer in range is put back to the value.
    /// </summary>
    public class CustomNumericUpDown : UserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(int), typeof(CustomNumericUpDown),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(int), typeof(CustomNumericUpDown), new FrameworkPropertyMetadata(int.MinValue, OnRangeChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            nameof(Maximum), typeof(int), typeof(CustomNumericUpDown), new FrameworkPropertyMetadata(int.MaxValue, OnRangeChanged));

        private readonly TextBox _textBox = new TextBox { MinWidth = 30, VerticalContentAlignment = VerticalAlignment.Center };

        public CustomNumericUpDown()
        {
            var up = new RepeatButton { Content = "\u25B4", Padding = new Thickness(0), FontSize = 8 };
            var down = new RepeatButton { Content = "\u25BE", Padding = new Thickness(0), FontSize = 8 };
            up.Click += (sender, args) => Value++;
            down.Click += (sender, args) => Value--;

            var buttons = new UniformGrid { Rows = 2, Columns = 1 };
            buttons.Children.Add(up);
            buttons.Children.Add(down);

            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Right);
            panel.Children.Add(buttons);
            panel.Children.Add(_textBox);
            Content = panel;

            _textBox.Text = Value.ToString(CultureInfo.CurrentCulture);
            _textBox.LostFocus += (sender, args) => CommitText();
            _textBox.PreviewKeyDown += HandleTextBoxKeyDown;
        }

        public int Value
        {
            get => (int)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public int Minimum
        {
            get => (int)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public int Maximum
        {
            get => (int)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        private void HandleTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Up:
                    Value++;
                    e.Handled = true;
                    break;
                case Key.Down:
                    Value--;
                    e.Handled = true;
                    break;
                case Key.Enter:
                    CommitText();
                    break;
            }
        }

        private void CommitText()
        {
            if (int.TryParse(_textBox.Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out var value)
                && value >= Minimum && value <= Maximum)
            {
                Value = value;
            }
            _textBox.Text = Value.ToString(CultureInfo.CurrentCulture);
        }

        private static object CoerceValue(DependencyObject d, object baseValue)
        {
            var upDown = (CustomNumericUpDown)d;
            var value = (int)baseValue;
            return value < upDown.Minimum ? upDown.Minimum : value > upDown.Maximum ? upDown.Maximum : value;
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var upDown = (CustomNumericUpDown)d;
            upDown._textBox.Text = ((int)e.NewValue).ToString(CultureInfo.CurrentCulture);
        }

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }
    }
}
