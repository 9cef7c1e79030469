/*
 * Exposes the scalar input and output items of an IInputOutputItemsStates to automation clients,
 * by position or by alias. The counts come from the InputItems and OutputItems lists, and the
 * index getters check positions against those counts. The alias getters go through dictionaries
 * that are built on first use and then kept. Each getter returns the item's GetScalarState code
 * cast to int, and any exception becomes -1 with NaN and null outputs.
 */
using System.Collections.Generic;
using System.Linq;
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.Automation;

namespace Spirit
{
    public class AutomationSpiritInputsOutputsStates : IMathcadPrimeInputsOutputsStates
    {
        private readonly IInputOutputItemsStates _itemsWithStates;
        /// <summary>
        /// Built once from InputItems on the first alias lookup and never rebuilt, so items added
        /// or renamed later are not seen. It stays null while the list is empty.
        /// </summary>
        private IDictionary<string, IScalarItemWithOriginalState> _inputAliasToItemStatesMap;
        private IDictionary<string, IScalarItem> _outputAliasToItemStatesMap;

        public AutomationSpiritInputsOutputsStates(IInputOutputItemsStates itemsWithValues)
        {
            _itemsWithStates = itemsWithValues;
        }

        public int ScalarInputsCount
        {
            get
            {
                try
                {
                    // A null state object or a null list gives 0. An exception while reading also
                    // gives 0, so the index getters treat all three cases as having no items.
                    return _itemsWithStates != null && _itemsWithStates.InputItems != null
                        ? _itemsWithStates.InputItems.Count
                        : 0;
                }
                catch
                {
                }

                return 0;
            }
        }

        public int ScalarOutputsCount
        {
            get
            {
                try
                {
                    return _itemsWithStates != null && _itemsWithStates.OutputItems != null
                        ? _itemsWithStates.OutputItems.Count
                        : 0;
                }
                catch
                {
                }

                return 0;
            }
        }

        /// <summary>
        /// Returns the worksheet error code as an int; an invalid index yields AliasNotFound
        /// with a null alias.
        /// </summary>
        public int GetInputScalarStateByIndex(
            int indexArg,
            out string aliasArg,
            out double valueArg,
            out string unitsArg)
        {
            IOManagerErrorCode iomanagerErrorCode;
            try
            {
                // GetInputItem sets aliasArg before GetScalarState runs, so on success the caller
                // gets the alias of the item at that index. An index outside 0..count-1 gives a
                // null item with a null alias.
                iomanagerErrorCode = this.GetInputItem(indexArg, out aliasArg).GetScalarState(out valueArg,
                    out unitsArg);
            }
            catch
            {
                // -1 has no named member here. The catch also resets aliasArg, which GetInputItem
                // may already have set, because out parameters must be assigned on every path.
                iomanagerErrorCode = (IOManagerErrorCode) (-1);
                aliasArg = null;
                valueArg = double.NaN;
                unitsArg = null;
            }

            return (int) iomanagerErrorCode;
        }

        public int GetOutputScalarStateByIndex(
            int indexArg,
            out string aliasArg,
            out double valueArg,
            out string unitsArg)
        {
            IOManagerErrorCode iomanagerErrorCode;
            try
            {
                iomanagerErrorCode = this.GetOutputItem(indexArg, out aliasArg).GetScalarState(out valueArg,
                    out unitsArg);
            }
            catch
            {
                iomanagerErrorCode = (IOManagerErrorCode) (-1);
                aliasArg = null;
                valueArg = double.NaN;
                unitsArg = null;
            }

            return (int) iomanagerErrorCode;
        }

        /// <summary>
        /// An unknown alias yields AliasNotFound; exceptions yield -1.
        /// </summary>
        public int GetInputScalarStateByAlias(
            string aliasArg,
            out double valueArg,
            out string unitsArg)
        {
            IOManagerErrorCode iomanagerErrorCode;
            try
            {
                // Exceptions from building the map land here and give -1. Examples are two input
                // items with the same alias, since ToDictionary throws on duplicate keys, or a
                // null alias passed to ContainsKey.
                iomanagerErrorCode = this.GetInputItem(aliasArg).GetScalarState(out valueArg, out unitsArg);
            }
            catch
            {
                iomanagerErrorCode = (IOManagerErrorCode) (-1);
                valueArg = double.NaN;
                unitsArg = null;
            }

            return (int) iomanagerErrorCode;
        }

        public int GetOutputScalarStateByAlias(
            string aliasArg,
            out double valueArg,
            out string unitsArg)
        {
            IOManagerErrorCode iomanagerErrorCode;
            try
            {
                iomanagerErrorCode = this.GetOutputItem(aliasArg).GetScalarState(out valueArg, out unitsArg);
            }
            catch
            {
                iomanagerErrorCode = (IOManagerErrorCode) (-1);
                valueArg = double.NaN;
                unitsArg = null;
            }

            return (int) iomanagerErrorCode;
        }

        private IScalarItemWithOriginalState GetInputItem(int idx, out string alias)
        {
            IScalarItemWithOriginalState scalarItemWithOriginalState;
            // The count comes from ScalarInputsCount, so a null state object or list counts as 0
            // items. Any index, such as 0 on an empty list, then takes the null branch instead of
            // indexing.
            if (idx >= 0 && idx < this.ScalarInputsCount)
            {
                scalarItemWithOriginalState = _itemsWithStates.InputItems[idx];
                alias = scalarItemWithOriginalState.Alias;
            }
            else
            {
                scalarItemWithOriginalState = null;
                alias = null;
            }

            return scalarItemWithOriginalState;
        }

        private IScalarItem GetOutputItem(int idx, out string alias)
        {
            IScalarItem scalarItem;
            if (idx >= 0 && idx < this.ScalarOutputsCount)
            {
                scalarItem = _itemsWithStates.OutputItems[idx];
                alias = scalarItem.Alias;
            }
            else
            {
                scalarItem = null;
                alias = null;
            }

            return scalarItem;
        }

        private IScalarItemWithOriginalState GetInputItem(string alias)
        {
            // While the map is null, each call tries to build it again. An empty list at first use
            // therefore does not stop a later call from building it once items exist.
            if (_inputAliasToItemStatesMap == null && _itemsWithStates.InputItems.Any())
                _inputAliasToItemStatesMap =
                    _itemsWithStates.InputItems.ToDictionary(item => item.Alias);
            // An alias with no entry, or no map because the list was empty, yields null instead of
            // throwing.
            return _inputAliasToItemStatesMap != null && _inputAliasToItemStatesMap.ContainsKey(alias)
                ? _inputAliasToItemStatesMap[alias]
                : null;
        }

        private IScalarItem GetOutputItem(string alias)
        {
            // Built the same lazy way as the input map, keyed by output alias. A duplicate alias
            // throws here and is turned into -1 by the caller's catch.
            if (_outputAliasToItemStatesMap == null && _itemsWithStates.OutputItems.Any())
                _outputAliasToItemStatesMap =
                     _itemsWithStates.OutputItems.ToDictionary(
                        item => item.Alias);
            return _outputAliasToItemStatesMap != null && _outputAliasToItemStatesMap.ContainsKey(alias)
                ? _outputAliasToItemStatesMap[alias]
                : null;
        }
    }
}
