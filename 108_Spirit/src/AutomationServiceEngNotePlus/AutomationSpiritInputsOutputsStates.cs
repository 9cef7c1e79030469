/*
 * Reads the scalar states of the input and output items held by an IInputOutputItemsStates and
 * reports each one as a value, units and an integer error code. Lookups go either by position in
 * InputItems or OutputItems, or by alias through dictionaries that are built on the first alias
 * lookup and cached in the two map fields. The private helpers return null for an unknown index or
 * alias, and the public methods pass that null on to GetScalarState, so the caller gets an error
 * code. Any exception becomes UnknownError, with the outputs set to NaN and null.
 */
using System.Collections.Generic;
using System.Linq;
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.EngNotebookPlus.Automation;

namespace Spirit.AutomationServiceEngNotePlus
{
    public class AutomationSpiritInputsOutputsStates : IMathcadPrimeInputsOutputsStates
    {
        private readonly IInputOutputItemsStates _itemsWithStates;
        /// <summary>
        /// Alias-to-item map for inputs, null until the first alias lookup that finds at least one
        /// input. Once built it is kept and never rebuilt, so it reflects the inputs present at
        /// that moment.
        /// </summary>
        private IDictionary<string, IScalarItemWithOriginalState> _inputAliasToItemStatesMap;
        private IDictionary<string, IScalarItem> _outputAliasToItemStatesMap;

        public AutomationSpiritInputsOutputsStates(IInputOutputItemsStates itemsWithValues)
        {
            _itemsWithStates = itemsWithValues;
        }

        #region IMathcadPrimeInputsOutputsStates Members

        public int ScalarInputsCount
        {
            get
            {
                try
                {
                    // A null holder or null InputItems counts as zero, which also puts every index
                    // out of range in GetInputItem.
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

        public int GetInputScalarStateByIndex(int indexArg, out string aliasArg, out double valueArg, out string unitsArg)
        {
            IOManagerErrorCode errCode;
            try
            {
                // An out-of-range index yields a null item and a null alias; the GetScalarState
                // call then turns that null into an error code.
                var item = GetInputItem(indexArg, out aliasArg);
                errCode = item.GetScalarState(out valueArg, out unitsArg);
            }
            catch
            {
                // Out parameters must be assigned on every path, so the failure branch resets them
                // even if the try block had already set some.
                aliasArg = null;
                valueArg = double.NaN;
                unitsArg = null;
                errCode = IOManagerErrorCode.UnknownError;
            }
            return (int)errCode;
        }

        public int GetOutputScalarStateByIndex(int indexArg, out string aliasArg, out double valueArg, out string unitsArg)
        {
            IOManagerErrorCode errCode;
            try
            {
                var item = GetOutputItem(indexArg, out aliasArg);
                errCode = item.GetScalarState(out valueArg, out unitsArg);
            }
            catch
            {
                aliasArg = null;
                valueArg = double.NaN;
                unitsArg = null;
                errCode = IOManagerErrorCode.UnknownError;
            }
            return (int)errCode;
        }

        public int GetInputScalarStateByAlias(string aliasArg, out double valueArg, out string unitsArg)
        {
            IOManagerErrorCode errCode;
            try
            {
                // A null alias makes the dictionary's ContainsKey throw, which the catch turns
                // into UnknownError. An alias missing from the map gives a null item, and
                // GetScalarState turns that into an error code.
                var item = GetInputItem(aliasArg);
                errCode = item.GetScalarState(out valueArg, out unitsArg);
            }
            catch
            {
                valueArg = double.NaN;
                unitsArg = null;
                errCode = IOManagerErrorCode.UnknownError;
            }
            return (int)errCode;
        }

        public int GetOutputScalarStateByAlias(string aliasArg, out double valueArg, out string unitsArg)
        {
            IOManagerErrorCode errCode;
            try
            {
                var item = GetOutputItem(aliasArg);
                errCode = item.GetScalarState(out valueArg, out unitsArg);
            }
            catch
            {
                valueArg = double.NaN;
                unitsArg = null;
                errCode = IOManagerErrorCode.UnknownError;
            }
            return (int)errCode;
        }

        #endregion

        private IScalarItemWithOriginalState GetInputItem(int idx, out string alias)
        {
            IScalarItemWithOriginalState item;
            // With three inputs, for example, indices 0 to 2 return items, while 3 or -1 return
            // null with a null alias.
            if (idx >= 0 && idx < ScalarInputsCount)
            {
                item = _itemsWithStates.InputItems[idx];
                alias = item.Alias;
            }
            else
            {
                item = null;
                alias = null;
            }
            return item;
        }

        private IScalarItem GetOutputItem(int idx, out string alias)
        {
            IScalarItem item;
            if (idx >= 0 && idx < ScalarOutputsCount)
            {
                item = _itemsWithStates.OutputItems[idx];
                alias = item.Alias;
            }
            else
            {
                item = null;
                alias = null;
            }
            return item;
        }

        /// <summary>
        /// Builds the input alias map from InputItems on first use, keyed by Alias. ToDictionary
        /// throws on a duplicate or null alias, and the public caller reports that as UnknownError.
        /// With no inputs the map stays null, so Any() is checked again on every call and the
        /// lookup returns null.
        /// </summary>
        private IScalarItemWithOriginalState GetInputItem(string alias)
        {
            // Lazy initialization
            if (_inputAliasToItemStatesMap == null && _itemsWithStates.InputItems.Any())
                _inputAliasToItemStatesMap = _itemsWithStates.InputItems.ToDictionary(item => item.Alias);

            // A null map means there were no inputs to index, so every alias misses.
            if (_inputAliasToItemStatesMap == null || !_inputAliasToItemStatesMap.ContainsKey(alias))
                return null;

            return _inputAliasToItemStatesMap[alias];
        }

        /// <summary>
        /// Uses the same lazy map scheme as the input lookup, over OutputItems and the output map.
        /// </summary>
        private IScalarItem GetOutputItem(string alias)
        {
            // Lazy initialization
            if (_outputAliasToItemStatesMap == null && _itemsWithStates.OutputItems.Any())
                _outputAliasToItemStatesMap = _itemsWithStates.OutputItems.ToDictionary(item => item.Alias);

            if (_outputAliasToItemStatesMap == null || !_outputAliasToItemStatesMap.ContainsKey(alias))
                return null;

            return _outputAliasToItemStatesMap[alias];
        }
    }
}
