using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Custom implementation of the ToolTip.
    /// Tool tip is not considered a window, so it is not affected
    /// by locale direction of the flow. 
    /// Thats why it needs to know about controll which produces it.
    /// It adds information for the UI automation to read correct tool tip.    
    /// </summary>
    public partial class PrimeToolTip : ToolTip
    {
        #region DependencyProperties

        /// <summary>
        /// Header and ContentBody are plain object properties with no metadata, so any content or
        /// element can be supplied and the template decides how it is shown.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(PrimeToolTip));

        public static readonly DependencyProperty ContentBodyProperty =
            DependencyProperty.Register("ContentBody", typeof(object), typeof(PrimeToolTip));

        public object Header
        {
            get => GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public object ContentBody
        {
            get => GetValue(ContentBodyProperty);
            set => SetValue(ContentBodyProperty, value);
        }

        #endregion

        public PrimeToolTip()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// We need a converter to get a content from the ToolTip.
    /// Becuase we are displaying custom tool tip, our tool tip content is set to the object whith 
    /// information needed tu display Prime Tool Tip.
    /// </summary>
    public class ToolTipContentExtractor : IValueConverter
    {
        /// <summary>
        /// Non-tooltip values pass through unchanged, a standard ToolTip yields its Content, and
        /// only a PrimeToolTip yields its ContentBody, so automation reads the body rather than the
        /// tooltip object itself.
        /// </summary>
        public object Convert(object value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            if (value is not ToolTip toolTip)
            {
                return value;
            }

            if (toolTip is not PrimeToolTip primeToolTip)
            {
                return toolTip.Content;
            }

            return primeToolTip.ContentBody;
        }

        /// <summary>
        /// One-way only; any two-way binding through this converter throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
