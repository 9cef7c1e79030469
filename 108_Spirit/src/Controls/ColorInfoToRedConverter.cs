/*
 * Base for the per-channel converters: Convert caches the bound ColorInfo and returns one
 * component, and ConvertBack copies that cache with the edited component replaced.
 */
using System.Globalization;
using System.Windows.Data;

namespace Spirit.Controls
{
    public class ColorInfoToRedConverter : IValueConverter
    {
        /// <summary>
        /// Set only by Convert, separately for each converter instance, so ConvertBack depends on
        /// an earlier Convert call on the same instance.
        /// </summary>
        protected ColorInfo _colorInfo;

        public virtual object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            _colorInfo = (ColorInfo)value;
            return ((ColorInfo)value).Red;
        }

        public virtual object ConvertBack(object value, System.Type targetTypes, object parameter, CultureInfo culture)
        {
            if (value != null && value.ToString() != "")
            {
                return new ColorInfo(double.Parse(value.ToString()), _colorInfo.Green, _colorInfo.Blue);
            }
            else
            {
                return new ColorInfo(0, _colorInfo.Green, _colorInfo.Blue);
            }
        }
    }
}
