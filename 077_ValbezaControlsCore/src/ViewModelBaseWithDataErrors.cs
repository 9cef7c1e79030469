/*
 * Adds validation errors to a view model through INotifyDataErrorInfo. Derived classes call
 * SetError with a resource key, and the key is looked up in the injected ResourceDictionary to get
 * a message. RemoveAllErrorsForProperty clears a property's errors. Both methods keep HasErrors in
 * step with the stored errors and raise ErrorsChanged, so bound views refresh their error display.
 */
using System;
using System.Linq;
using System.Windows;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Valbeza.Controls.Core
{
    public abstract class ViewModelBaseWithDataErrors:ViewModelBase, INotifyDataErrorInfo
    {
        /// <summary>
        /// Key is the property name and the value is every message recorded for it; a property with
        /// no errors has no entry at all.
        /// </summary>
        private readonly Dictionary<string, List<string>> _errors = new Dictionary<string, List<string>>(); // list per property
        protected readonly ResourceDictionary _errorsDictionary;

        protected ViewModelBaseWithDataErrors(ResourceDictionary errorsDictionary)
        {
            _errorsDictionary = errorsDictionary;
        }

        public IEnumerable GetErrors(string propertyName)
        {
            // A null or empty name asks for errors on the whole object, and this class keeps none,
            // so null is returned.
            if (string.IsNullOrEmpty(propertyName) || !_errors.ContainsKey(propertyName))
            {
                return null;
            }
            return _errors[propertyName];
        }

        public bool HasErrors
        {
            get
            {
                return _hasErrors;
            }
            // The setter skips equal values, so a PropertyChanged event is raised only when
            // HasErrors actually flips.
            private set
            {
                if (_hasErrors == value)
                {
                    return;
                }
                _hasErrors = value;
                OnPropertyChanged("HasErrors");
            }
        }
        private bool _hasErrors = false;

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// Messages pile up: calling twice for one property stores two entries, and nothing removes
        /// duplicates.
        /// </summary>
        protected void SetError(string propertyName, object errorKey, params object[] formatMessageArguments)
        {
            if(DebugTools.AssertNotNull(errorKey).Failed) return;

            if (!_errors.ContainsKey(propertyName)) _errors[propertyName] = new List<string>();

            // A missing key becomes an empty message, so an empty string is still stored and
            // HasErrors still becomes true.
            string message = DebugTools.DevAssert(_errorsDictionary.Contains(errorKey)).Passed
                ? Convert.ToString(_errorsDictionary[errorKey])
                : string.Empty;

            // For example, a resource "Value {0} is too large" with the argument 5 stores "Value 5
            // is too large".
            _errors[propertyName].Add(string.Format(message, formatMessageArguments));

            HasErrors = true;

            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        protected void RemoveAllErrorsForProperty(string propertyName)
        {
            if (_errors.ContainsKey(propertyName))
            {
                _errors.Remove(propertyName);
                // The flag is worked out again from what is left, so with errors on two
                // properties, clearing one keeps HasErrors true.
                HasErrors = _errors.Count > 0;
                ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
            }
        }
    }
}
