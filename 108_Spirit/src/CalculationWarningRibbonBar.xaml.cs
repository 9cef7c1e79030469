/*
 * Code-behind for the calculation warnings ribbon bar, plus a multi-value converter for its
 * bindings. The bar exposes a bindable warnings-type filter that starts at None. The converter
 * turns a width and height pair into a Visibility, hiding an element that is narrower or taller
 * than limits passed as the converter parameter.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Valbeza.Controls;
using Valbeza.Controls.Core;
using Valbeza.Controls.Worksheet;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for CalculationWarningRibbonBar.xaml
    /// </summary>
    public partial class CalculationWarningRibbonBar : INotifyPropertyChanged
    {
        #region Properties

        /// <summary>
        /// Registered as a dependency property so XAML can bind or style it; when nothing sets it,
        /// it reads WarningsTypesToShow.None.
        /// </summary>
        public static readonly DependencyProperty WarningsTypesFilterProperty =
            DependencyProperty.Register("WarningsTypesFilter", typeof(WarningsTypesToShow), typeof(CalculationWarningRibbonBar),
            new PropertyMetadata(WarningsTypesToShow.None));

        public WarningsTypesToShow WarningsTypesFilter
        {
            get { return (WarningsTypesToShow)GetValue(WarningsTypesFilterProperty); }
            set { SetValue(WarningsTypesFilterProperty, value); }
        }

        #endregion

        #region Event Handlers

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Constructor

        public CalculationWarningRibbonBar()
        {
            InitializeComponent();
        }

        #endregion
    }

    internal class SizeToVisibilityMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Anything other than exactly two values, or values that are not both doubles, falls
            // through to Visible.
            if (values != null && values.Length == 2)
            {
                if (values[0] is double)
                {
                    double width = (double)values[0];
                    if (values[1] is double)
                    {
                        double height = (double)values[1];
                        string size = parameter as string;
                        if (size != null)
                        {
                            // The parameter is "minWidth,maxHeight" or just "minWidth"; a missing
                            // or unparsable part turns that check off.
                            string[] sizes = size.Split(',');
                            double minWidth;
                            double minHeight;
                            // With parameter "300,200": width 250 is under 300, so Hidden; width
                            // 400 with height 250 exceeds 200, so Hidden; width 400 with height
                            // 150 passes both, so Visible.
                            if ((double.TryParse(sizes[0], out minWidth) && width < minWidth) ||
                                ((sizes.Length == 2 && double.TryParse(sizes[1], out minHeight) && height > minHeight)))
                            {
                                return Visibility.Hidden;
                            }
                        }
                    }
                }
            }

            return Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: a Visibility cannot be turned back into sizes.
            throw new NotSupportedException();
        }
    }
}
