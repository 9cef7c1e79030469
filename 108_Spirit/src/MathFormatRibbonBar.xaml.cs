using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Spirit.Controls;
using Valbeza.Controls;
using Valbeza.Controls.Core;

namespace Spirit
{
    /// <summary>
    /// MathFormatRibbonBar.xaml 的交互逻辑
    /// </summary>
    public partial class MathFormatRibbonBar : DevComponents.WpfRibbon.RibbonBar
    {
        /// <summary>
        /// Builds the font size, font color, highlight and clear-format controls declared in the
        /// XAML.
        /// </summary>
        public MathFormatRibbonBar()
        {
            InitializeComponent();
            RibbonTarget.OnColorPicked(FontColorPicker, brush => MathFormat.ChangeFontColorCommand.Execute(brush.Color, FontColorPicker));
            RibbonTarget.OnColorPicked(HighlightColorPicker, brush => MathFormat.ChangeHighlightColorCommand.Execute((Color?)brush.Color, HighlightColorPicker));
        }

        /// <summary>
        /// The font size (in points) of the focused math's format (a math region's own, or that of
        /// the math in a text region); the size box is bound to it.
        /// </summary>
        public double? FocusedFontSize
        {
            get => FocusedMathFormat?.FontSize;
            set
            {
                if (value != null && FocusedMathFormat is MathFormat format)
                    format.FontSize = value;
            }
        }

        private MathFormat FocusedMathFormat
        {
            get
            {
                var focused = RibbonTarget.FocusedElement(this);
                return focused is EquationControl equation ? equation.MathFormat : (focused as ICurrentMathFormatProperty)?.CurrentMathFormat;
            }
        }
    }

    /// <summary>
    /// What the format bars act on: the worksheet's focused element. The ribbon is a focus scope
    /// of its own, so its routed commands go to that element too.
    /// </summary>
    internal static class RibbonTarget
    {
        internal static IInputElement FocusedElement(DependencyObject ribbonElement)
        {
            return Window.GetWindow(ribbonElement) is Window window ? FocusManager.GetFocusedElement(window) : null;
        }

        /// <summary>
        /// A color the user picks (a new brush each time; a cancelled "More Colors..." picks none)
        /// is applied by <paramref name="apply"/>.
        /// </summary>
        internal static void OnColorPicked(ColorPicker picker, Action<SolidColorBrush> apply)
        {
            DependencyPropertyDescriptor.FromProperty(ColorPicker.SelectedBrushProperty, typeof(ColorPicker))
                .AddValueChanged(picker, (sender, args) => apply(picker.SelectedBrush));
        }
    }
}
