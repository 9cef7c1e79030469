using System;
using System.Globalization;
using System.Windows.Data;

//
// This converter allows FindOption values (one or more
// may be active) to be exposed as boolean membership in
// the FindOption.  The converter cannot be used in a way
// that might remove all flags.
//
namespace Valbeza.Controls.Core
{
    public class FindOptionToBooleanConverter : IValueConverter
    {
        /// <summary>
        /// Union of every defined FindOptions value, used as the mask when clearing a single flag.
        /// </summary>
        private static readonly FindOptions _allSet;
        /// <summary>
        /// The last value seen in Convert is kept, so ConvertBack can change one flag while keeping
        /// the rest. One converter instance therefore serves a single bound value.
        /// </summary>
        private FindOptions _targetValue;

        static FindOptionToBooleanConverter()
        {
            _allSet = FindOptions.None;

            foreach (FindOptions option in Enum.GetValues(typeof(FindOptions)))
            {
                // OR in to '_allSet'.
                _allSet |= option;
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            _targetValue = (FindOptions)value;
            // The parameter must be a FindOptions flag; the result is true if any of its bits are
            // set.
            return ((FindOptions)parameter & _targetValue) != 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //
            // Add the specified flag when IsChecked is set to true.
            // Remove all instances of the flag when IsChecked is set to false.
            //

            bool isChecked = (value as bool?) == true;
            if (isChecked)
            {
                _targetValue |= (FindOptions)parameter;
            }
            else
            {
                // XOR with all defined flags gives every flag except the parameter, so only that
                // flag is cleared.
                _targetValue &= _allSet ^ (FindOptions)parameter;
            }

            return _targetValue;
        }
    }
}
