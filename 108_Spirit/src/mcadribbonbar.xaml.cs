/*
 * Code-behind for WPF ribbon bars, plus value converters that map strings or booleans to enum
 * values for bindings. MCADRibbonBar flips the active worksheet's input/output designation.
 * NumberFormatRibbonBar adds one dropdown item per allowed value of each number-format field and
 * hooks the threshold up-downs to the same route: each choice or change runs
 * SetNumberFormatFieldCommand with a field name and value. The decimal-place and trailing-zero
 * buttons first read the focused format and then send a derived value through that command. Once
 * loaded, the bar either hides its threshold section or sizes the threshold controls to a common
 * width.
 */
using Valbeza.Calculation;
using Valbeza.Controls;
using Valbeza.Controls.Core;
using Valbeza.Wpf;
using DevComponents.WpfRibbon;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Controls.Primitives;

namespace Spirit {
	public class CaretInsertionTypeToBooleanConverter : Valbeza.Wpf.EnumMatchToBooleanConverter {
		/// <summary>
		/// A true value returns the caret type named by the parameter ("Normal" or "Subscript"). A
		/// false value or any other parameter returns Normal. Null value or parameter returns null,
		/// and a non-bool value makes the cast throw.
		/// </summary>
		public override object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			if (value == null || parameter == null)
				return null;

			bool useValue = (bool)value;
			string parameterString = parameter.ToString();
			if (useValue) {
				switch (parameterString) {
					case "Normal":
						return Valbeza.EquationEditor.Tree.Navigation.CaretInsertionTypes.Normal;
					case "Subscript":
						return Valbeza.EquationEditor.Tree.Navigation.CaretInsertionTypes.Subscript;
				}
			}
			return Valbeza.EquationEditor.Tree.Navigation.CaretInsertionTypes.Normal;
		}
	}
	/// <summary>
	/// Converts between the enum name and its value. ConvertBack also accepts "USCS" as US. A
	/// non-string or an unknown name such as "Imperial" gives null.
	/// </summary>
	public class UnitSystemsToStringConverter : System.Windows.Data.IValueConverter {
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			// Throws if the value is not a UnitSystems value.
			return System.Enum.GetName(typeof(Valbeza.Calculation.Core.UnitSystems), ((Valbeza.Calculation.Core.UnitSystems)value));
		}

		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			switch (value as string) {
				case "SI": return Valbeza.Calculation.Core.UnitSystems.SI;
				case "US":
				case "USCS": return Valbeza.Calculation.Core.UnitSystems.US;
				case "CGS": return Valbeza.Calculation.Core.UnitSystems.CGS;
				default: return null;
			}
		}
	}
	/// <summary>
	/// Interaction logic for MCADRibbonBar.xaml
	/// </summary>
	public partial class MCADRibbonBar : RibbonBar {
		public MCADRibbonBar() {
			InitializeComponent();
		}

		/// <summary>
		/// The active worksheet shows its input/output designation or not (its regions inherit it).
		/// </summary>
		private void ToggleInputOutputDesignation(object sender, System.Windows.RoutedEventArgs e) {
			// Does nothing unless the window is a SpiritMainWindow whose active document is an
			// EngineeringDocument.
			if ((System.Windows.Window.GetWindow(this) as SpiritMainWindow)?.ActiveEngineeringDoc is EngineeringDocument document)
				document.Worksheet.ShowInputOutputDesignation = !document.Worksheet.ShowInputOutputDesignation;
		}
	}
	public partial class NumberFormatRibbonBar : RibbonBar {
		public NumberFormatRibbonBar() {
			InitializeComponent();
			// Threshold layout waits for Loaded, because it needs the control's Uid and measured
			// children.
			this.Loaded += NumberFormatRibbonBarLoaded;
			AddFieldItems(numberStyle, NumberFormatPropertyNames.NumberStyle, System.Enum.GetValues(typeof(NumberFormat.NumberStyles)));
			AddFieldItems(radixStyle, NumberFormatPropertyNames.RadixStyle, System.Enum.GetValues(typeof(NumberFormat.RadixStyles)));
			// Range(0, 16) yields 0 through 15, so the dropdown offers 0 to 15 decimal places.
			AddFieldItems(displayPrecision, NumberFormatPropertyNames.DecimalPlaces, System.Linq.Enumerable.Range(0, 16));
			AddFieldItems(complexStyle, NumberFormatPropertyNames.ComplexStyle, System.Enum.GetValues(typeof(NumberFormat.ComplexStyles)));
			SetFieldOnChange(ComplexThresholdUpDown, NumberFormatPropertyNames.ComplexThreshold);
			SetFieldOnChange(ZeroThresholdUpDown, NumberFormatPropertyNames.ZeroThreshold);
			SetFieldOnChange(ExponentialThresholdUpDown, NumberFormatPropertyNames.ExponentialThreshold);
		}

		/// <summary>
		/// The parameter of SetNumberFormatFieldCommand: the field and its value. The format given
		/// only names the field's type; each region the command reaches sets its own format.
		/// </summary>
		private static SetPropertyValueCommandParameter FieldValue(string field, object value) {
			return new SetPropertyValueCommandParameter(new NumberFormat(), field, value);
		}

		/// <summary>
		/// One item per value of the field; choosing one sets the field of the focused region's
		/// number format.
		/// </summary>
		private static void AddFieldItems(DropDownSelector selector, string field, System.Collections.IEnumerable values) {
			foreach (var value in values)
				selector.Items.Add(new DropDownSelectorItem {
					Header = value.ToString(),
					Value = value,
					Command = EquationCommands.SetNumberFormatFieldCommand,
					CommandParameter = FieldValue(field, value),
				});
		}

		private void SetFieldOnChange(Controls.CustomNumericUpDown.CustomNumericUpDown upDown, string field) {
			// The descriptor's value-changed callback fires on every change to Value, whether
			// typed or set from code, and each change is sent as the field's new value.
			System.ComponentModel.DependencyPropertyDescriptor.FromProperty(Controls.CustomNumericUpDown.CustomNumericUpDown.ValueProperty, upDown.GetType())
				.AddValueChanged(upDown, (sender, args) => SetField(field, (int?)upDown.Value));
		}

		private void SetField(string field, object value) {
			// The bar is the command target, so routing starts from it.
			EquationCommands.SetNumberFormatFieldCommand.Execute(FieldValue(field, value), this);
		}

		/// <summary>
		/// The focused region's number format; on a plot with an active axis, that axis's, which the
		/// bar's fields set.
		/// </summary>
		private NumberFormat FocusedNumberFormat {
			get {
				var focused = RibbonTarget.FocusedElement(this);
				// A focused plot's active-axis format comes before the focused element's own
				// format. When neither exists, the result is null.
				return (focused as System.Windows.DependencyObject)?.TryFindVisualAncestor<Valbeza.Controls.Plots.View.PlotControlBase>()?.ActiveAxis?.DisplayNumberFormat
					?? (focused as ICurrentNumberFormatProperty)?.CurrentNumberFormat;
			}
		}

		private void MoreDecimalPlaces(object sender, System.Windows.RoutedEventArgs e) {
			StepDecimalPlaces(1);
		}

		private void LessDecimalPlaces(object sender, System.Windows.RoutedEventArgs e) {
			StepDecimalPlaces(-1);
		}

		/// <summary>
		/// The focused region's decimal places, one more or one fewer (none below zero).
		/// </summary>
		private void StepDecimalPlaces(int step) {
			// Does nothing when there is no format or DecimalPlaces is null. For example, 0 places
			// with step -1 gives Max(0, -1) = 0, so the field is resent unchanged.
			if (FocusedNumberFormat?.DecimalPlaces is int places)
				SetField(NumberFormatPropertyNames.DecimalPlaces, (int?)System.Math.Max(0, places + step));
		}

		private void ToggleTrailingZeros(object sender, System.Windows.RoutedEventArgs e) {
			// Sends the opposite of the focused format's current setting.
			if (FocusedNumberFormat is NumberFormat format)
				SetField(NumberFormatPropertyNames.ShowTrailingDecimalZeros, !format.ShowTrailingDecimalZeros);
		}

		private void NumberFormatRibbonBarLoaded(object sender, System.Windows.RoutedEventArgs e) {
			UpdateThresholdSection(Uid);
		}

		/// <summary>
		/// Zero means the threshold widths have not been aligned yet. It stays zero if every
		/// up-down measures zero width, in which case alignment runs again on the next load.
		/// </summary>
		private double ThresholdMaxWidth = 0.0;

		void UpdateThresholdSection(string uid) {
			// On this plot tick-mark tab the threshold controls and their separator are collapsed,
			// and no width alignment happens.
			if (uid == "Ribbon.Tab.Plots.FormatTickMarkValues") {
				this.ThresholdScrollView.Visibility = System.Windows.Visibility.Collapsed;
				this.ThresholdsSeparator.Visibility = System.Windows.Visibility.Collapsed;
			}
			else {
				if (ThresholdMaxWidth.Equals(0.0))
					AlignThresholdsWidthWithLargestWidth();
			}
		}

		void AlignThresholdsWidthWithLargestWidth() {
			// The first pass measures each up-down at unbounded size to get its natural width and
			// keeps the largest. The second pass gives them all that width. For example, widths of
			// 40, 55 and 48 all become 55.
			foreach (var item in ThresholdGrid.Children) {
				var numericUpDown = item as Controls.CustomNumericUpDown.CustomNumericUpDown;
				if (numericUpDown != null) {
					numericUpDown.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
					if (numericUpDown.DesiredSize.Width > ThresholdMaxWidth)
						ThresholdMaxWidth = numericUpDown.DesiredSize.Width;
				}
			}

			foreach (var item in ThresholdGrid.Children) {
				var numericUpDown = item as Controls.CustomNumericUpDown.CustomNumericUpDown;
				if (numericUpDown != null) {
					numericUpDown.Width = ThresholdMaxWidth;
				}
			}
		}
	}
	public class RadixStyleToStringConverter : System.Windows.Data.IValueConverter {
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			// Only ConvertBack is supported; a binding that reads through this converter throws.
			throw new System.NotSupportedException();
		}

		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			// Names outside the four radix styles, or a non-string value, give null.
			switch (value as string) {
				case "Decimal": return Valbeza.Controls.Core.NumberFormat.RadixStyles.Decimal;
				case "Binary": return Valbeza.Controls.Core.NumberFormat.RadixStyles.Binary;
				case "Octal": return Valbeza.Controls.Core.NumberFormat.RadixStyles.Octal;
				case "Hexadecimal": return Valbeza.Controls.Core.NumberFormat.RadixStyles.Hexadecimal;
				default: return null;
			}
		}
	}
	public partial class ObjectsRibbonBar : RibbonBar {
		public ObjectsRibbonBar() {
			InitializeComponent();
		}
	}
}
