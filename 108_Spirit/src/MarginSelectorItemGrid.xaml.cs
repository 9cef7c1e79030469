/*
 * Implements a Grid-based menu entry whose Header text and ImageSource raise PropertyChanged for
 * bindings, plus a PageSizeUnits dependency property for the selected units. A multi-value
 * converter turns a length in device-independent pixels into a short text in inches or
 * millimetres, and it takes the units from its second binding value. DisplayUnitsUtils does the
 * unit conversion that the converter then rounds and formats.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Valbeza;
using PageSizeUnits = Valbeza.Controls.Core.PageSizeUnits;

namespace Spirit
{
    /// <summary>
    /// A control roughly mimicking a standard WPF menu item, but with an extended header area giving additional information about the page size in current units.
    /// </summary>
    public partial class MarginSelectorItemGrid : Grid, INotifyPropertyChanged
    {
        private string _header;
        private ImageSource _imageSource;

        public PageSizeUnits PageSizeUnits
        {
            get => (PageSizeUnits)GetValue(PageSizeUnitsProperty);
            set => SetValue(PageSizeUnitsProperty, value);
        }

        /// <summary>
        /// Registered without metadata, so until it is set the value is the enum's default member.
        /// </summary>
        public static readonly DependencyProperty PageSizeUnitsProperty =
            DependencyProperty.Register("PageSizeUnits", typeof(PageSizeUnits),
            typeof(MarginSelectorItemGrid));

        [Localizability(LocalizationCategory.Label, Readability = Readability.Readable, Modifiability = Modifiability.Modifiable)]
        public string Header
        {
            get => _header;
            set
            {
                // An equal value returns early, so bindings get no notification when nothing
                // changed.
                if (value == _header) return;
                _header = value;
                OnPropertyChanged();
            }
        }

        public ImageSource ImageSource
        {
            get => _imageSource;
            set
            {
                if (value == _imageSource) return;
                _imageSource = value;
                OnPropertyChanged();
            }
        }

        public MarginSelectorItemGrid()
        {
            InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, which lets the setters call this
        /// with no argument.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Convert a dips value to the selected display length units for display on the menu.
    /// </summary>
    class DipsToDisplayUnitsConverter : IMultiValueConverter
    {
        /// <summary>
        /// Display values are rounded to two decimal places, e.g. 8.26772 becomes 8.27.
        /// </summary>
        private static readonly int _numOfDigitsForRound = 2;

        /// <summary>
        /// The constructor is private, so this shared instance is the only one.
        /// </summary>
        public static DipsToDisplayUnitsConverter Instance = new DipsToDisplayUnitsConverter();

        private DipsToDisplayUnitsConverter()
        { }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string value = string.Empty;
            // values[0] must be a double in dips and values[1] a PageSizeUnits; any other input
            // yields the empty string.
            if (values[0] is double numInDips && values[1] is PageSizeUnits pageSizeUnits)    //should always be of type double otherwise fallback string.Empty() returned
            {
                var displayVal = DisplayUnitsUtils.DipsToDisplayUnits(numInDips, pageSizeUnits);
                double roundedVal = Math.Round(displayVal, _numOfDigitsForRound);
                // Inches get a double-quote suffix and every other unit gets "mm", matching
                // DipsToDisplayUnits, which treats every non-inch unit as millimetres.
                string units = pageSizeUnits == PageSizeUnits.Inches ? "\"" : "mm";
                value = $"{roundedVal}{units}";
            }
            else // Add a runtime message, because not being able to do this is a bug.
            {
                // The assertion holds when the first binding has not produced a value yet;
                // otherwise its message is the value's type name, or empty for null.
                DebugTools.DevAssert(values[0] == DependencyProperty.UnsetValue,
                    values[0]?.GetType().Name ?? "");
            }

            return value;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // The converter is one-way.
            throw new NotSupportedException();
        }
    }

    internal static class DisplayUnitsUtils
    {
        public static readonly double CmToMmMult = 10;
        public static double DipsToDisplayUnits(double numInDips, PageSizeUnits pageSizeUnits)
        {
            double displayUnits;
            if (pageSizeUnits == PageSizeUnits.Inches)
            {
                displayUnits = Valbeza.Wpf.WpfUtils.DipsToInches(numInDips);
            }
            else // mm
            {
                // Centimetres times 10 give millimetres, e.g. 2.1 cm becomes 21 mm.
                displayUnits = Valbeza.Wpf.WpfUtils.DipsToCm(numInDips) * CmToMmMult;
            }
            return displayUnits;
        }
    }
}
