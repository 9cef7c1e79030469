using Valbeza.Calculation;
using Valbeza.Controls;
using DevComponents.WpfRibbon;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Controls.Primitives;

namespace Spirit {
	public class CaretInsertionTypeToBooleanConverter : Valbeza.Wpf.EnumMatchToBooleanConverter {
		public override object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			if (value == null || parameter == null)
				return null;

			bool useValue = (bool)value;
			string parameterString = parameter.ToString();
			// An unchecked toggle, or a parameter other than Normal or Subscript, falls back to
			// Normal rather than leaving the value unchanged.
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
	public class UnitSystemsToStringConverter : System.Windows.Data.IValueConverter {
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			// Throws if the value is not a UnitSystems value.
			return System.Enum.GetName(typeof(Valbeza.Calculation.Core.UnitSystems), ((Valbeza.Calculation.Core.UnitSystems)value));
		}

		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			switch (value as string) {
				case "SI": return Valbeza.Calculation.Core.UnitSystems.SI;
				// "US" and "USCS" both map to the US unit system.
				case "US":
				case "USCS": return Valbeza.Calculation.Core.UnitSystems.US;
				case "CGS": return Valbeza.Calculation.Core.UnitSystems.CGS;
				// An unknown or non-string value returns null.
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
	}
	public partial class NumberFormatRibbonBar : RibbonBar {
		public NumberFormatRibbonBar() {
			InitializeComponent();
			this.Loaded += NumberFormatRibbonBarLoaded;
		}

		private void NumberFormatRibbonBarLoaded(object sender, System.Windows.RoutedEventArgs e) {
			UpdateThresholdSection(Uid);
		}

		private double ThresholdMaxWidth = 0.0;

		void UpdateThresholdSection(string uid) {
			// The plot tick-label bar hides the threshold boxes and their separator, and never
			// measures them.
			if (uid == "Ribbon.Tab.Plots.FormatTickMarkValues") {
				this.ThresholdScrollView.Visibility = System.Windows.Visibility.Collapsed;
				this.ThresholdsSeparator.Visibility = System.Windows.Visibility.Collapsed;
			}
			else {
				// A zero width means the boxes have not yet been aligned, so they are measured
				// once per bar; later Loaded events keep the first width.
				if (ThresholdMaxWidth.Equals(0.0))
					AlignThresholdsWidthWithLargestWidth();
			}
		}

		void AlignThresholdsWidthWithLargestWidth() {
			foreach (var item in ThresholdGrid.Children) {
				var numericUpDown = item as Controls.CustomNumericUpDown.CustomNumericUpDown;
				if (numericUpDown != null) {
					// Measuring with unbounded space yields each box's natural width before any
					// fixed Width is set.
					numericUpDown.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
					if (numericUpDown.DesiredSize.Width > ThresholdMaxWidth)
						ThresholdMaxWidth = numericUpDown.DesiredSize.Width;
				}
			}

			// The second pass runs only after every box has been measured, so all three share the
			// widest size.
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
			// This converter is one-way back: only ConvertBack is supported.
			throw new System.NotSupportedException();
		}

		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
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
