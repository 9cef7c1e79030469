/*
 * Turns a current label kind and a list control's items into the index to select for a
 * multi-binding: values[0] is the nullable label and values[1] the ItemCollection of label/font
 * pairs. Any unset binding input, a missing label or a missing collection gives -1, meaning no
 * selection, and conversion back is not supported.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Valbeza.Controls.Core;

namespace Spirit
{
    public class IdLabelToItemIndexInFormatsListConverter : IMultiValueConverter
    {
        public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
        {
            // By default, do not select anything
            int selectedIndex = -1;
            if (!values.Any(value => value == DependencyProperty.UnsetValue))
            {
                IdLabels? currentIdLabel = values[0] as IdLabels?;
                ItemCollection labelIDsCollection = values[1] as ItemCollection;
                selectedIndex = FindItemIndexToSelect(currentIdLabel, labelIDsCollection);
            }
            return selectedIndex;
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }

        private static int FindItemIndexToSelect(IdLabels? currentDisplayLabel, IList labelIDsCollection)
        {
            if (!currentDisplayLabel.HasValue
                || labelIDsCollection == null)
            {
                return -1;
            }

            for (int i = 0; i < labelIDsCollection.Count; i++)
            {
                // Each item must be a KeyValuePair of label and font, and any other item type
                // makes this cast throw.
                var item = (KeyValuePair<IdLabels, ExtendedFont>) labelIDsCollection[i];
                IdLabels idLabel = item.Key;
                if (idLabel == currentDisplayLabel)
                {
                    // The first match wins, so duplicate keys resolve to the earliest index.
                    return i;
                }
            }
            return -1;
        }
    }
}
