using System;
using System.Collections.Generic;
using System.Linq;
using Valbeza.FunctionalitiesLimitation;

namespace Valbeza.Wpf
{
    /// <summary>
    /// A routed command that stands for one limited functionality.
    /// </summary>
    public class RoutedUICommandWithFunctionalityKey : System.Windows.Input.RoutedUICommand
    {
        public RoutedUICommandWithFunctionalityKey(string text, string name, Type ownerType, EnumFunctionalityKey functionalityKey)
            : base(text, name, ownerType)
        {
            FunctionalityKey = functionalityKey;
        }

        public EnumFunctionalityKey FunctionalityKey { get; }
    }

    /// <summary>
    /// A routed command whose limited functionality depends on its parameter: each parameter
    /// value is looked up in the command's parameter-to-key tables.
    /// </summary>
    public class RoutedUICommandWithFunctionalityParameterKey : System.Windows.Input.RoutedUICommand
    {
        private readonly Dictionary<object, EnumFunctionalityKey> _parameterToFunctionalityKey;

        public RoutedUICommandWithFunctionalityParameterKey()
        {
            _parameterToFunctionalityKey = new Dictionary<object, EnumFunctionalityKey>();
        }

        public RoutedUICommandWithFunctionalityParameterKey(string text, string name, Type ownerType, IEqualityComparer<object> comparer)
            : base(text, name, ownerType)
        {
            _parameterToFunctionalityKey = new Dictionary<object, EnumFunctionalityKey>(comparer ?? EqualityComparer<object>.Default);
        }

        public RoutedUICommandWithFunctionalityParameterKey(string text, string name, Type ownerType,
            Dictionary<object, EnumFunctionalityKey> parameterToFunctionalityKey, IEqualityComparer<object> comparer = null)
            : this(text, name, ownerType, comparer)
        {
            foreach (var pair in parameterToFunctionalityKey)
            {
                _parameterToFunctionalityKey.Add(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// The tables searched, in order, for a parameter's key.
        /// </summary>
        public virtual IEnumerable<Dictionary<object, EnumFunctionalityKey>> ParameterToFunctionalityKeyDictionaryList
        {
            get { yield return _parameterToFunctionalityKey; }
        }

        public void AddFunctionalityKeyAccordingParameter(object parameter, EnumFunctionalityKey functionalityKey)
        {
            _parameterToFunctionalityKey[parameter] = functionalityKey;
        }

        /// <summary>
        /// The key of the first table that has the parameter; false when none has it.
        /// </summary>
        public bool TryGetFunctionalityKey(object parameter, out EnumFunctionalityKey functionalityKey)
        {
            if (parameter != null)
            {
                foreach (var dictionary in ParameterToFunctionalityKeyDictionaryList)
                {
                    if (dictionary.TryGetValue(parameter, out functionalityKey))
                    {
                        return true;
                    }
                }
            }
            functionalityKey = EnumFunctionalityKey.Undefined;
            return false;
        }
    }
}
