/*
 * Checks whether IO regions can be tagged, keeps the alias maps for a region's inputs and outputs,
 * and declares the routed commands for toggling and updating regions. A region's alias maps are
 * stored in two attached dependency properties, each keyed by SExpression. SetInputAliases and
 * SetOutputAliases build these maps by pairing the region's SExpression list with deserialized
 * aliases by position. Every change to either property is passed on through a static event.
 * Separately, each IOItemsAliasManager instance keeps its own alias-to-item dictionary, which
 * GetItem searches with or without case sensitivity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Valbeza;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Wpf;



namespace Valbeza.Controls.Core.IORegions
{
    #region public extensions methods

    public static class InputRegionExtensions
    {
        #region public methods
        /// <summary>
        /// A region qualifies for input tagging only when it passes the general
        /// IsSuitableForTagging check and the input-specific check. The &amp;&amp; short-circuits,
        /// so the input-specific check never runs for a null region.
        /// </summary>
        public static bool IsSuitableForInputTagging(this IInputRegion region)
        {
            return region.IsSuitableForTagging() && region.IsSuitableForInputTaggingPrivate();
        }

        #endregion
    }

    public static class IORegionExtensions
    {
        #region public methods
        /// <summary>
        /// A null region is never suitable. A region that is not a UIElement is always accepted. A
        /// UIElement is accepted only when its SupportsInputsOutputs attached property is true.
        /// </summary>
        public static bool IsSuitableForTagging(this IIORegion region)
        {
            if (region == null)
            {
                return false;
            }

            var region2 = region as UIElement;
            return region2 == null || AttachedProperties.GetSupportsInputsOutputs(region2);
        }
        #endregion
    }
    #endregion

    /// <summary>
    /// this class contains the aliases of the inputs and the outputs defined in the document. These aliases is the one that are used to match input regions to replaced variable
    /// </summary>
    public class IOItemsAliasManager
    {
        /// <summary>
        /// Instance-level map from alias to item, using the default case-sensitive ordinal string
        /// comparison. Add and Remove are the only members that change it.
        /// </summary>
        private readonly Dictionary<string, IIOItem> _aliasesToItemsMap;

        private static readonly Type _typeOfThis = typeof(IOItemsAliasManager);
        /// <summary>
        /// Attached maps from SExpression to alias, one for inputs and one for outputs, with a null
        /// default. Each change callback re-raises the change through the matching static event.
        /// </summary>
        public static DependencyProperty InAliasMapProperty = DependencyProperty.RegisterAttached(
                                               "InAliasMap",
                                               typeof(Dictionary<string, string>),
                                               _typeOfThis,
                                               new PropertyMetadata(null, HandleInAliassesPropertyChanged)
                                               );
        public static DependencyProperty OutAliasMapProperty = DependencyProperty.RegisterAttached(
                                              "OutAliasMap",
                                              typeof(Dictionary<string, string>),
                                              _typeOfThis,
                                              new PropertyMetadata(null, HandleOutAliassesPropertyChanged)
                                              );

        /// <summary>
        /// Output regions contribute this single fixed SExpression instead of identifiers, so an
        /// output alias map has at most the one key "out".
        /// </summary>
        public const string EvaluationDefaultAlias = "out";

        /// <summary>
        /// These events are static, so a subscriber is notified for changes on every element, not
        /// only on one. The sender is the element whose map changed.
        /// </summary>
        public static event Action<DependencyObject, DependencyPropertyChangedEventArgs> InAliasMapChanged;
        public static event Action<DependencyObject, DependencyPropertyChangedEventArgs> OutAliasMapChanged;

        public IOItemsAliasManager()
        {
            _aliasesToItemsMap = new Dictionary<string, IIOItem>();
        }

        /// <summary>
        /// Keeps the first occurrence of each id and preserves the order of first appearance; for
        /// example ["a","b","a"] gives ["a","b"]. The result is a new List, so callers can add to
        /// it.
        /// </summary>
        internal static IList<string> DistinctIds(IEnumerable<string> ids)
        {
            return ids.GroupBy(id => id).Select(gr => gr.First()).ToList();
        }

        /// <summary>
        /// Builds the ordered list that alias lists are matched against. The region's distinct
        /// input SExpressions come first, then "out" if outputs are requested and the region is an
        /// output region. For example, an input-and-output region with ids x, y, x and both flags
        /// gives ["x","y","out"].
        /// </summary>
        public static IList<string> GetSExpressionsList(DependencyObject region, ItemOptions itemOptions)
        {
            IList<string> sExpressionsList = null;

            if (itemOptions.HasFlag(ItemOptions.Inputs) && region is IInputRegion)
            {
                sExpressionsList = DistinctIds(((IInputRegion)region).GetDefinedIdentifierSExpressions());
            }

            if (itemOptions.HasFlag(ItemOptions.Outputs) && region is IOutputRegion)
            {
                // Adding is valid here because DistinctIds returns a mutable List.
                if (sExpressionsList != null)
                {
                    sExpressionsList.Add(EvaluationDefaultAlias);
                }
                else
                {
                    sExpressionsList = new List<string> { EvaluationDefaultAlias };
                }
            }

            // The list is still null when no flag matched the region's kind. Callers then get an
            // empty list rather than null, so Count and indexing stay usable.
            if (!DebugTools.AssertNotNull(sExpressionsList).Passed)
            {
                var retVal = new List<string>();
                return retVal;
            }
            return sExpressionsList;
        }

        private static void HandleInAliassesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (InAliasMapChanged != null)
            {
                InAliasMapChanged(d, e);
            }
        }

        private static void HandleOutAliassesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (OutAliasMapChanged != null)
            {
                OutAliasMapChanged(d, e);
            }
        }

        public static void SetIOAliasMap(DependencyObject element, Dictionary<string, string> value, bool isIn)
        {
            element.SetValue(isIn ? InAliasMapProperty : OutAliasMapProperty, value);
        }

        public static Dictionary<string, string> GetIOAliasMap(DependencyObject element, bool isIn)
        {
            return (Dictionary<string, string>)element.GetValue(isIn ? InAliasMapProperty : OutAliasMapProperty);
        }

        public static void ClearIOAliasMap(DependencyObject element, bool isIn)
        {
            element.ClearValue(isIn ? InAliasMapProperty : OutAliasMapProperty);
        }

        /// <summary>
        /// Returns only the aliases (the map values) in the dictionary's enumeration order, not the
        /// SExpression keys. Returns null, not an empty list, when no map has been set for that
        /// direction.
        /// </summary>
        public static List<string> GetAliases(DependencyObject element, bool isInp)
        {
            var map = GetIOAliasMap(element, isInp);
            if (map != null)
            {
                return (map.Values).ToList();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Pairs the i-th SExpression with the i-th alias. The alias list must therefore follow the
        /// order given by GetSExpressionsList. For an output region, ["total"] gives {"out":
        /// "total"}. When the counts differ, the assertion does not pass, no map is built, and any
        /// map already set is left unchanged.
        /// </summary>
        private static void SetAliases(DependencyObject element, IList<string> aliases, bool isInp)
        {
            var sExpressions = GetSExpressionsList(element, isInp ? ItemOptions.Inputs : ItemOptions.Outputs);
            if (DebugTools.DevAssert(sExpressions.Count == aliases.Count,
                "number of deserialized input/output aliases different from SExpr count").Passed)
            {
                var map = new Dictionary<string, string>();
                for (int i = 0; i < sExpressions.Count; i++)
                {
                    map.Add(sExpressions[i], aliases[i]);
                }
                SetIOAliasMap(element, map, isInp);
            }

        }

        public static void SetInputAliases(DependencyObject element, List<string> aliases)
        {
            SetAliases(element, aliases, true);
        }

        public static void SetOutputAliases(DependencyObject element, List<string> aliases)
        {
            SetAliases(element, aliases, false);
        }

        public bool IsExist(string alias)
        {
            return _aliasesToItemsMap.ContainsKey(alias);
        }

        /// <summary>
        /// Does not overwrite: an existing alias keeps its first item, and false is returned.
        /// </summary>
        public bool Add(string alias, IIOItem item)
        {
            if (!IsExist(alias))
            {
                _aliasesToItemsMap.Add(alias, item);
                return true;
            }
            return false;
        }

        public bool Remove(string alias)
        {
            if (IsExist(alias))
            {
                _aliasesToItemsMap.Remove(alias);
                return true;
            }
            return false;
        }

        /// <summary>
        /// On a case-insensitive lookup, alias is replaced with the stored key so the indexer below
        /// finds it. A null alias returns null before any dictionary access.
        /// </summary>
        public IIOItem GetItem(string alias, bool compareAliasCaseInsensitively)
        {
            if (alias == null)
            {
                return null;
            }

            var found = compareAliasCaseInsensitively ? FindSingleCaseInsensitiveAliasMatch(ref alias) : IsExist(alias);

            return found ? _aliasesToItemsMap[alias] : null;
        }

        /// <summary>
        /// Succeeds only when exactly one key matches while ignoring case. With keys "Rate" and
        /// "rate", a search for "RATE" matches two keys and returns false. On success the ref
        /// parameter takes the stored spelling.
        /// </summary>
        private bool FindSingleCaseInsensitiveAliasMatch(ref string alias)
        {
            var aliasToFind = alias;
            var result = _aliasesToItemsMap.Keys.Where(itemAlias => itemAlias.Equals(aliasToFind, StringComparison.OrdinalIgnoreCase));

            if (result.Count() != 1)
            {
                return false;
            }

            alias = result.First();
            return true;
        }
    }

    /// <summary>
    /// This class register all the commands available for io regions
    /// </summary>
    public class IORegionCommands
    {
        private static readonly Type _typeOfThis = typeof (IORegionCommands);
        /// <summary>
        /// The first three commands carry a functionality key from EnumFunctionalityKey. The last
        /// two are plain RoutedUICommand instances with no key.
        /// </summary>
        public static readonly RoutedUICommand ToggleInputRegion = 
                                                     new RoutedUICommandWithFunctionalityKey(
                                                     "Toggle Input Region",
                                                     "ToggleInputRegion", 
                                                     _typeOfThis,
                                                     EnumFunctionalityKey.INPUT_UM__EXTEND_IO_PHASE_01__UI__TD_1194__INPUT__REGION__TOGGLE);
        public static readonly RoutedUICommand ToggleOutputRegion = 
                                                     new RoutedUICommandWithFunctionalityKey(
                                                     "Toggle Output Region",
                                                     "ToggleOutputRegion", 
                                                     _typeOfThis,
                                                     EnumFunctionalityKey.OUTPUT_UM__EXTEND_IO_PHASE_01__UI__TD_1194__OUTPUT__REGION__TOGGLE);
        public static readonly RoutedUICommand UpdateInputs = 
                                                     new RoutedUICommandWithFunctionalityKey(
                                                     "Update Inputs",
                                                     "UpdateInputs", 
                                                     _typeOfThis,
                                                     EnumFunctionalityKey.INPUT_UM__EXTEND_IO_PHASE_01__UI__TD_1194__INPUT__REGION__UPDATE__INPUTS);
        /// <summary>
        /// Unlike the commands above, which pass the display text first, these two pass the
        /// identifier-like string first and the descriptive phrase second.
        /// </summary>
        public static readonly RoutedUICommand ToggleAnInputRegion =
                                                     new RoutedUICommand(
                                                     "ToggleAnInputRegion",
                                                     "Toggle a specific input region",
                                                     _typeOfThis);
        public static readonly RoutedUICommand ToggleAnOutputRegion =
                                                     new RoutedUICommand(
                                                     "ToggleAnOutputRegion",
                                                     "Toggle a specific output region",
                                                     _typeOfThis);
    }
}
