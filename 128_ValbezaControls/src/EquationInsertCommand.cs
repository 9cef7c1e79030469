using System;
using System.Collections.Generic;
using System.Linq;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Wpf;

namespace Valbeza.Controls
{
    /// <summary>
    /// An equation insert command is used to define that the parameter of this command must be text to insert in the text box.
    /// </summary>
    public class EquationInsertCommand : RoutedUICommandWithFunctionalityParameterKey
    {
        #region Public keys

        public const string InsertValue = "InsertValue";
        public const string InsertId = "InsertId";

        #endregion

        #region Associates a functionality key with equation control key

        /// <summary>
        /// Shared by every instance, so an sExpression registered through one command is seen by
        /// all of them. Dictionary.Add throws on a duplicate sExpression, and lookups throw on a
        /// null key.
        /// </summary>
        private static readonly Dictionary<object, EnumFunctionalityKey> _sExpressionToFunctionalityKeyDictionary = new Dictionary<object, EnumFunctionalityKey>();

        #endregion

        #region Constructors

        public EquationInsertCommand()
        {
        }

        public EquationInsertCommand(string text, string name, Type ownerType) : base(text, name, ownerType, null)
        {
        }

        public EquationInsertCommand(string text, string name, Type ownerType, IEqualityComparer<object> comparer) : base(text, name, ownerType, comparer)
        {
        }
        #endregion

        #region Overrides Valbeza.Wpf.RoutedUICommandWithFunctionalityParameterKey properties

        public override IEnumerable<Dictionary<object, EnumFunctionalityKey>> ParameterToFunctionalityKeyDictionaryList
        {
            get
            {
                // ToList copies the base sequence, so adding the shared table does not change the
                // base's own collection. A new list is built on every read.
                List<Dictionary<object, EnumFunctionalityKey>> dictionaryList = base.ParameterToFunctionalityKeyDictionaryList.ToList();
                // The shared table comes after the base dictionaries in the returned order.
                dictionaryList.Add(_sExpressionToFunctionalityKeyDictionary);
                return dictionaryList;
            }
        }
        #endregion

        #region Associates a functionality key with equation control key

        public static bool ContainsSExpression(string sExpression)
        {
            return _sExpressionToFunctionalityKeyDictionary.ContainsKey(sExpression);
        }

        /// <summary>
        /// Creates a functionality key with a functionality.
        /// </summary>
        /// <param name="sExpression">The associated sExpression that must be unique.</param>
        /// <param name="functionalityKey">The associated functionality.</param>
        public static void AddFunctionalityKeyAccordingSExpression(string sExpression, EnumFunctionalityKey functionalityKey)
        {
            // Associates a functionality key with an sExpression.
            _sExpressionToFunctionalityKeyDictionary.Add(sExpression, functionalityKey);
        }

        /// <summary>
        /// Gets a functionality key according to an sExpression.
        /// </summary>
        /// <param name="sExpression">An information to get the associated functionality key.</param>
        /// <returns>The functionality key.</returns>
        public static EnumFunctionalityKey GetFunctionalityKeyAccordingSExpression(string sExpression)
        {
            EnumFunctionalityKey functionalityKey;

            // An unregistered sExpression does not throw. Callers get Undefined, and only the
            // debug assertion reports the miss.
            if (!_sExpressionToFunctionalityKeyDictionary.TryGetValue(sExpression, out functionalityKey))
            {
                functionalityKey = EnumFunctionalityKey.Undefined;
                DebugTools.FailAssertion("SExpression \"{0}\" not found in the functionality key dictionary.", sExpression);
            }

            return functionalityKey;
        }

        #endregion
    }
}
