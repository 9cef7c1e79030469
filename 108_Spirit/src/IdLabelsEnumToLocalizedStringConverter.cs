/*
 * Multi-binding converter that returns the localized display text for a label kind, looked up in
 * the resources reachable from a ribbon bar. values[0] must be the ribbon bar, used only as the
 * lookup scope, and values[1] the IdLabels value. Unset inputs or failed checks return null
 * instead of text, and conversion back is not supported.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Valbeza;
using Valbeza.Controls.Core;

namespace Spirit
{
    public class IdLabelsEnumToLocalizedStringConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Any(value => value == DependencyProperty.UnsetValue))
            {
                return null;
            }

            StylesAndLabelsFormatRibbonBar ribbonBar = values[0] as StylesAndLabelsFormatRibbonBar;
            // A null ribbon bar, including a values[0] of another type, stops here because the
            // lookup needs it.
            if (DebugTools.AssertNotNull(ribbonBar).Failed)
            {
                return null;
            }

            var enoughCheck = values[1];
            if (DebugTools.DevAssert(enoughCheck is IdLabels).Failed)
            {
                return null;
            }

            IdLabels idLabel = (IdLabels) enoughCheck;

            switch (idLabel)
            {
                case IdLabels.Constant:
                {
                    // TryFindResource returns null rather than throwing when the key is missing,
                    // so the bound text just stays empty.
                    return ribbonBar.TryFindResource("IdLabelsConstantString");
                }

                case IdLabels.Function:
                {
                    return ribbonBar.TryFindResource("IdLabelsFunctionString");
                }

                case IdLabels.Keyword:
                {
                    return ribbonBar.TryFindResource("IdLabelsKeywordString");
                }

                case IdLabels.System:
                {
                    return ribbonBar.TryFindResource("IdLabelsSystemString");
                }

                case IdLabels.Unit:
                {
                    return ribbonBar.TryFindResource("IdLabelsUnitString");
                }

                case IdLabels.Variable:
                {
                    return ribbonBar.TryFindResource("IdLabelsVariableString");
                }
                // Any IdLabels value without a case flags a failed assertion and shows empty text.
                default:
                    DebugTools.FailAssertion();
                    return string.Empty;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
