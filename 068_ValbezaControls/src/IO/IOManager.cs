/*
 * Keeps the input and output items of a worksheet's tagged regions in two collections and rebuilds
 * them when a region is added, removed, changes content or has its alias map replaced; any change
 * to either collection or to an alias raises IODataChanged. Tagging goes through undoable commands
 * that set the tag and then add items, or drop items and then clear the tag. A value is set by
 * looking up the input by alias, building a definition and substituting it into the region, then
 * waiting for calculation. A value is read by starting a shadow evaluation (registered as a
 * calculation override and with the notifier), waiting, reading it, and always ending the
 * evaluation afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.IORegions;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.Tree.Transform;
using Valbeza.Undo;
using Valbeza.Wpf;

namespace Valbeza.Controls.IO
{
    /// <summary>
    /// The input/output region manager of one worksheet (the engineering document makes one). It
    /// keeps the input and output items of the tagged regions the worksheet holds, tags and untags
    /// regions as one undo step, gives an input a new value through its region, and reads an
    /// item's value by a shadow evaluation (<see cref="ScaledEvaluation"/>) that the worksheet
    /// hands to the engine beside the region (<see cref="ShadowCalculationsChangedNotifier"/>).
    /// The aliases of the items are kept in their region's alias map (see <see cref="GetIOAlias"/>).
    /// </summary>
    public partial class IOManager : IIORegionManager
    {
        /// <summary>
        /// The item's alias, or null when its region has no alias for it.
        /// </summary>
        public static string GetIOAlias(IOItem item)
        {
            // Each region keeps separate maps for input and output aliases, keyed by the item's
            // IdSexp.
            var map = IOItemsAliasManager.GetIOAliasMap(item.Region, item.IsInput);
            // A region without a map, or a map without this item's id, both give null.
            return map != null && map.TryGetValue(item.IdSexp, out var alias) ? alias : null;
        }

        /// <summary>
        /// Refuses an empty alias and one that another item of the same region and direction has.
        /// The map is replaced, not changed in place, so that the region's map-changed event fires.
        /// </summary>
        public static bool SetIOAlias(IOItem item, string alias)
        {
            if (string.IsNullOrEmpty(alias))
                return false;
            var map = IOItemsAliasManager.GetIOAliasMap(item.Region, item.IsInput);
            // The clash check uses ordinal equality and looks only at this region's map for this
            // direction; the item's own entry is skipped, so setting an item's current alias again
            // succeeds. Example: with {a: "x", b: "y"}, giving item a "y" fails and giving it "x"
            // passes.
            if (map != null && map.Any(pair => pair.Key != item.IdSexp && pair.Value == alias))
                return false;
            // The new map starts as a copy, so every other item's alias is kept.
            var newMap = map == null ? new Dictionary<string, string>() : new Dictionary<string, string>(map);
            newMap[item.IdSexp] = alias;
            // Replacing the map raises the alias-map event that ResetAliases handles, which
            // renames the item in the collection.
            IOItemsAliasManager.SetIOAliasMap(item.Region, newMap, item.IsInput);
            return true;
        }

        private readonly IEngineeringDocument _document;
        private readonly Action<int, DispatcherPriority> _waitForCalculationIdle;
        /// <summary>
        /// The flag passed tells each collection which direction it holds: true for inputs, false
        /// for outputs.
        /// </summary>
        private readonly IOItemCollection _inputs = new IOItemCollection(true);
        private readonly IOItemCollection _outputs = new IOItemCollection(false);
        private readonly ShadowCalculationNotifier _notifier = new ShadowCalculationNotifier();
        /// <summary>
        /// Used by every lookup by alias that comes from outside; ResetAliases always matches
        /// exactly.
        /// </summary>
        private bool _compareAliasesCaseInsensitively;

        /// <param name="document">The document the manager reports selections of.</param>
        /// <param name="waitForCalculationIdle">The document's wait for calculation to be idle (seconds).</param>
        public IOManager(IEngineeringDocument document, Action<int, DispatcherPriority> waitForCalculationIdle)
        {
            _document = document;
            _waitForCalculationIdle = waitForCalculationIdle;
            // These events are subscribed on IOItemsAliasManager and stay subscribed until Dispose
            // removes them.
            IOItemsAliasManager.InAliasMapChanged += HandleInAliasMapChanged;
            IOItemsAliasManager.OutAliasMapChanged += HandleOutAliasMapChanged;
            // Both collection and alias changes of both collections are forwarded to the single
            // IODataChanged event.
            _inputs.CollectionChanged += (sender, e) => IODataChanged?.Invoke();
            _outputs.CollectionChanged += (sender, e) => IODataChanged?.Invoke();
            _inputs.AliasChanged += () => IODataChanged?.Invoke();
            _outputs.AliasChanged += () => IODataChanged?.Invoke();
        }

        public IIOItemCollection Inputs => _inputs;

        public IIOItemCollection Outputs => _outputs;

        public IShadowCalculationNotifier ShadowCalculationsChangedNotifier => _notifier;

        /// <summary>
        /// Only a setter exists; the value takes effect on the next alias lookup.
        /// </summary>
        public bool GetAndSetOperationsCompareAliasesCaseInsensitively
        {
            set { _compareAliasesCaseInsensitively = value; }
        }

        /// <summary>
        /// Milliseconds; every wait divides it by 1000 with integer division, so 60000 gives 60
        /// seconds and any value under 1000 gives 0.
        /// </summary>
        public int DefaultCalculationTimeout { get; set; } = 60000;

        public event Action<IEngineeringDocument, List<string>, List<string>> IORegionsSelected;

        public event Action IODataChanged;

        /// <summary>
        /// Only the alias-map subscriptions are removed here; region change handlers are removed as
        /// each region leaves its container.
        /// </summary>
        public void Dispose()
        {
            IOItemsAliasManager.InAliasMapChanged -= HandleInAliasMapChanged;
            IOItemsAliasManager.OutAliasMapChanged -= HandleOutAliasMapChanged;
        }

        private IOItemCollection Items(bool isInput) => isInput ? _inputs : _outputs;

        #region Regions and aliases

        /// <summary>
        /// Valid means non-empty and not yet used in that direction under the current case mode.
        /// Example: with case-insensitive comparison on, "Force" is invalid when an input "force"
        /// exists.
        /// </summary>
        public bool IsValidAlias(string alias, bool asInput)
        {
            return !string.IsNullOrEmpty(alias) && Items(asInput).GetItem(alias, _compareAliasesCaseInsensitively) == null;
        }

        /// <summary>
        /// A region that comes tagged (pasted, moved, brought back by undo) gives its items again,
        /// with the aliases its alias map kept.
        /// </summary>
        public void HandleElementAddedToParentContainer(IIORegion region)
        {
            // The change handler is attached before items are made, and each region must be a
            // DependencyObject or the cast throws.
            region.IORegionChanged += HandleIORegionChanged;
            _inputs.HandleTaggedRegionAdded((DependencyObject)region);
            _outputs.HandleTaggedRegionAdded((DependencyObject)region);
        }

        public void HandleElementRemovedFromParentContainer(IIORegion region)
        {
            // Mirrors the add: the handler is detached and both collections drop the region's
            // items.
            region.IORegionChanged -= HandleIORegionChanged;
            _inputs.HandleTaggedRegionRemoved((DependencyObject)region);
            _outputs.HandleTaggedRegionRemoved((DependencyObject)region);
        }

        private void HandleIORegionChanged(DependencyObject region, IORegionChangeType changeType)
        {
            // Only content changes can alter a region's items; other change kinds are ignored.
            if (changeType != IORegionChangeType.Content)
                return;
            // A region can carry both tags, so both collections may be updated for one change.
            if (IOTag.HasInputTag(region))
                _inputs.HandleTaggedRegionChanged(region);
            if (IOTag.HasOutputTag(region))
                _outputs.HandleTaggedRegionChanged(region);
        }

        public void HandleElementsListSelectedInParentContainer(IEnumerable<IIORegionBase> ioItemsList)
        {
            // Only selected objects that are DependencyObjects can match an item's region.
            var regions = ioItemsList.OfType<DependencyObject>().ToList();
            // The lists hold the aliases of the selected regions' items in collection order,
            // inputs and outputs apart.
            IORegionsSelected?.Invoke(_document,
                _inputs.Where(item => regions.Contains(item.Region)).Select(item => item.Alias).ToList(),
                _outputs.Where(item => regions.Contains(item.Region)).Select(item => item.Alias).ToList());
        }

        private void HandleInAliasMapChanged(DependencyObject region, DependencyPropertyChangedEventArgs e) => ResetAliases(_inputs, region, e);

        private void HandleOutAliasMapChanged(DependencyObject region, DependencyPropertyChangedEventArgs e) => ResetAliases(_outputs, region, e);

        /// <summary>
        /// An item renamed in its region's alias map (<see cref="SetIOAlias"/>) is found by its new
        /// alias. Maps written while items are made hold no renamed item of this manager.
        /// </summary>
        private static void ResetAliases(IOItemCollection items, DependencyObject region, DependencyPropertyChangedEventArgs e)
        {
            // A map set for the first time or removed has no old or new dictionary, and nothing is
            // renamed.
            if (!(e.OldValue is Dictionary<string, string> oldMap) || !(e.NewValue is Dictionary<string, string> newMap))
                return;
            // Iterating a copy lets ResetAlias change the collection during the loop.
            foreach (var item in items.GetRegionIOItems(region).ToList())
            {
                // The id must be in both maps with different aliases, and the collection must
                // still hold the item under the old alias, matched exactly. Example: old {id:
                // "a"}, new {id: "b"}, item found by "a" is renamed "b".
                if (oldMap.TryGetValue(item.IdSexp, out var oldAlias) && newMap.TryGetValue(item.IdSexp, out var newAlias)
                    && oldAlias != newAlias && items.GetItem(oldAlias, false) == item)
                    items.ResetAlias(item, oldAlias, newAlias);
            }
        }

        #endregion

        #region Designation

        /// <summary>
        /// True when at least one input region is already tagged (it can be untagged) or suitable
        /// for tagging; an empty list gives false.
        /// </summary>
        public bool CanToggleRegionsAsInput(IEnumerable<IIORegion> regions)
        {
            return regions.OfType<IInputRegion>().Any(region => IOTag.HasInputTag((DependencyObject)region) || region.IsSuitableForInputTagging());
        }

        public bool CanToggleRegionsAsOutput(IEnumerable<IIORegion> regions)
        {
            return regions.OfType<IOutputRegion>().Any(region => IOTag.HasOutputTag((DependencyObject)region) || region.IsSuitableForOutputTagging());
        }

        /// <summary>
        /// Tags every region when one of them is untagged, else untags them all; only the regions
        /// that change make the undo step.
        /// </summary>
        public void ToggleInputRegions(IEnumerable<IIORegion> inputRegions)
        {
            // Regions that are not input regions are dropped before deciding.
            var regions = inputRegions.OfType<IInputRegion>().ToList();
            // Example: three regions, two tagged and one not, give setTag true, and only the
            // untagged one gets a command.
            var setTag = regions.Any(region => !IOTag.HasInputTag((DependencyObject)region));
            // Input regions build their own command, with ToggleTag as the callback that does the
            // work.
            Toggle(regions.Where(region => IOTag.HasInputTag((DependencyObject)region) != setTag)
                .Select(region => region.CreateToggleInputCommand((r, set) => ToggleTag((DependencyObject)r, true, set), setTag)), "Toggle Input Region");
        }

        public void ToggleOutputRegions(IEnumerable<IIORegion> outputRegions)
        {
            var regions = outputRegions.OfType<IOutputRegion>().Cast<DependencyObject>().ToList();
            var setTag = regions.Any(region => !IOTag.HasOutputTag(region));
            // Output regions get a generic command whose do sets the chosen state and whose undo
            // sets the opposite.
            Toggle(regions.Where(region => IOTag.HasOutputTag(region) != setTag)
                .Select(region => new UndoableCommand("ToggleOutput", () => { ToggleTag(region, false, setTag); return true; }, () => ToggleTag(region, false, !setTag))), "Toggle Output Region");
        }

        private static void Toggle(IEnumerable<UndoableCommand> commands, string name)
        {
            // The commands are built once here; with none, nothing runs and no undo step is made.
            var list = commands.ToList();
            if (list.Count > 0)
                new ToggleRegionsDesignationCommand(list, name).Execute();
        }

        /// <summary>
        /// The items are made after the tag is set and dropped before it is cleared: the item
        /// collections go by the tag.
        /// </summary>
        private void ToggleTag(DependencyObject region, bool isInput, bool setTag)
        {
            // Input and output are flags of one tag value.
            var tag = isInput ? IOTagType.Input : IOTagType.Output;
            if (setTag)
            {
                // The OR keeps any other tag the region has, so tagging an output as input leaves
                // it an output too.
                IOTag.SetIOTag(region, region.GetIOTag() | tag);
                Items(isInput).HandleTaggedRegionAdded(region);
            }
            else
            {
                // Example: Input|Output with ~Input gives Output, clearing only this direction.
                Items(isInput).HandleTaggedRegionRemoved(region);
                IOTag.SetIOTag(region, region.GetIOTag() & ~tag);
            }
        }

        #endregion

        #region Setting values

        public IOManagerErrorCode SetValue(string alias, double value, string units)
        {
            // Empty units become a null scaling s-expression.
            return SetAndWait(Apply(alias, id => new IdDefinition(id, value, UnitsToSExpression(units)), units));
        }

        public IOManagerErrorCode SetValue(string alias, double[][] value, string units)
        {
            // An empty or ragged array reaches the definition as a null matrix.
            return SetAndWait(Apply(alias, id => new MatrixDefinition(id, ToMatrix(value), UnitsToSExpression(units)), units));
        }

        public IOManagerErrorCode SetSExprValue(string alias, string sExpression)
        {
            // The s-expression is used as given; with no units, an invalid one reports
            // InputInvalid.
            return SetAndWait(Apply(alias, id => new SexprDefinition(id, sExpression), null));
        }

        public IOManagerErrorCode SetStringValue(string alias, string stringValue)
        {
            // A null string is stored as an empty string leaf.
            return SetAndWait(Apply(alias, id => new SexprDefinition(id, StringSExpression(stringValue)), null));
        }

        public IValuesSetter CreateScaledValueSettersCollection() => new ValuesSetter(this);

        private IOManagerErrorCode SetAndWait(IOManagerErrorCode applied)
        {
            // The calculation is waited for only when the value was applied; any earlier error
            // code is returned as is.
            return applied == IOManagerErrorCode.NoError ? WaitForCalculation(DefaultCalculationTimeout / 1000) : applied;
        }

        /// <summary>
        /// The input's region takes the definition's value and scaling in place of its own and is
        /// calculated again.
        /// </summary>
        private IOManagerErrorCode Apply(string alias, Func<string, IShadowIdDefinition> define, string units)
        {
            // Looked up among inputs only, using the current case mode.
            var item = _inputs.GetItem(alias, _compareAliasesCaseInsensitively);
            if (item == null)
                return IOManagerErrorCode.AliasNotFound;
            // The definition is built for the item's identifier s-expression.
            var definition = define(item.IdSexp);
            if (!MathNodeToRlTransformer.IsValidRl(definition.Rl))
                return string.IsNullOrEmpty(units) ? IOManagerErrorCode.InputInvalid : IOManagerErrorCode.UnitsIncompatible;
            try
            {
                // The region returns false when it refuses the value, which is reported as
                // InputInvalid.
                return ((IInputRegion)item.Region).SubstituteAndCommitInputValue(item.IdSexp, definition.ValueSExpression, definition.ScalingSExpression)
                    ? IOManagerErrorCode.NoError : IOManagerErrorCode.InputInvalid;
            }
            catch (InvalidSExpression)
            {
                return IOManagerErrorCode.InputInvalid;
            }
        }

        private IOManagerErrorCode WaitForCalculation(int seconds)
        {
            try
            {
                // The wait runs at the shadow-results processing priority; a timeout or disabled
                // calculation arrives as an exception.
                _waitForCalculationIdle(seconds, CalcResultsProcessingPriorities.ShadowResultsProcessingPriority_Send);
                return IOManagerErrorCode.NoError;
            }
            catch (CalculationDisabledException)
            {
                return IOManagerErrorCode.CalculationDisabled;
            }
            catch (TimeoutException)
            {
                return IOManagerErrorCode.CalculationTimeOut;
            }
        }

        /// <summary>
        /// Units as they are typed ("m/s^2") in the s-expression of their math; null for none.
        /// </summary>
        private static string UnitsToSExpression(string units)
        {
            // Null or empty units mean no scaling.
            if (string.IsNullOrEmpty(units))
                return null;
            // The units text is typed into an equation model as keypresses, and its s-expression
            // is the result.
            var model = new EquationEditModel();
            model.Keypress(units);
            return model.SExpression;
        }

        private static string StringSExpression(string value)
        {
            return MathNodeToSExpressionTransform.Default.Transform(MathNode.CreateLeaf(DefaultDescriptorTable.String, value ?? string.Empty));
        }

        /// <summary>
        /// Null for no rows or rows of different lengths.
        /// </summary>
        private static double[,] ToMatrix(double[][] value)
        {
            // Every row must be non-null and as long as the first. Example: {{1,2},{3}} gives
            // null; {{1,2},{3,4}} gives a 2×2 matrix.
            if (value == null || value.Length == 0 || value.Any(row => row == null || row.Length != value[0].Length))
                return null;
            var matrix = new double[value.Length, value[0].Length];
            for (var r = 0; r < value.Length; r++)
                for (var c = 0; c < value[0].Length; c++)
                    matrix[r, c] = value[r][c];
            return matrix;
        }

        /// <summary>
        /// Collects values by alias and sets them all, then waits once for the calculation.
        /// </summary>
        private sealed class ValuesSetter : IValuesSetter
        {
            private readonly IOManager _manager;
            /// <summary>
            /// Each entry holds an alias and a deferred Apply; nothing reaches a region until
            /// SetValues.
            /// </summary>
            private readonly List<Pair<string, Func<IOManagerErrorCode>>> _values = new List<Pair<string, Func<IOManagerErrorCode>>>();

            public ValuesSetter(IOManager manager) => _manager = manager;

            /// <summary>
            /// Aliases in the order added, with duplicates kept.
            /// </summary>
            public IEnumerable<string> Aliases => _values.Select(value => value.First);

            public void AddScalarValue(string alias, double value, string units)
            {
                Add(alias, id => new IdDefinition(id, value, UnitsToSExpression(units)), units);
            }

            public void AddMatrixValue(string alias, object[,] value, string units)
            {
                // Resolves to the object[,] overload below, which converts each element.
                Add(alias, id => new MatrixDefinition(id, ToMatrix(value), UnitsToSExpression(units)), units);
            }

            public void AddStringValue(string aliasArg, string valueArg)
            {
                Add(aliasArg, id => new SexprDefinition(id, StringSExpression(valueArg)), null);
            }

            public void AddSExprValue(string aliasArg, string sexpressionArg)
            {
                Add(aliasArg, id => new SexprDefinition(id, sexpressionArg), null);
            }

            private void Add(string alias, Func<string, IShadowIdDefinition> define, string units)
            {
                // Apply runs later, with the case mode current at SetValues time.
                _values.Add(new Pair<string, Func<IOManagerErrorCode>>(alias, () => _manager.Apply(alias, define, units)));
            }

            public ISetValueResults SetValues(int seconds)
            {
                // Each value is applied in the order added and gets its own result.
                var results = _values.Select(value => new Pair<string, IOManagerErrorCode>(value.First, value.Second())).ToList();
                // One wait for all values, using the caller's seconds rather than
                // DefaultCalculationTimeout.
                var waited = _manager.WaitForCalculation(seconds);
                // Applied values take the wait's code; failed ones keep theirs. Example: a
                // applied, b AliasNotFound, wait times out: a gets CalculationTimeOut, b keeps
                // AliasNotFound.
                return new SetValueResults(results.Select(result => result.Second == IOManagerErrorCode.NoError
                    ? new Pair<string, IOManagerErrorCode>(result.First, waited) : result).ToList());
            }

            /// <summary>
            /// Null when an element is no number.
            /// </summary>
            private static double[,] ToMatrix(object[,] value)
            {
                // A zero-sized array gives an empty matrix, not null.
                var matrix = new double[value.GetLength(0), value.GetLength(1)];
                try
                {
                    for (var r = 0; r < matrix.GetLength(0); r++)
                        for (var c = 0; c < matrix.GetLength(1); c++)
                            matrix[r, c] = Convert.ToDouble(value[r, c], CultureInfo.InvariantCulture);
                }
                catch (Exception e) when (e is InvalidCastException || e is FormatException)
                {
                    return null;
                }
                return matrix;
            }
        }

        private sealed class SetValueResults : ISetValueResults
        {
            private readonly List<Pair<string, IOManagerErrorCode>> _results;

            public SetValueResults(List<Pair<string, IOManagerErrorCode>> results) => _results = results;

            /// <summary>
            /// Results are in the order the values were added.
            /// </summary>
            public int Count => _results.Count;

            public IOManagerErrorCode GetResult(int index) => _results[index].Second;

            public IOManagerErrorCode GetResult(string alias)
            {
                // The first result whose alias matches exactly wins; an alias never added gives
                // AliasNotFound.
                return _results.Where(result => result.First == alias).Select(result => result.Second)
                    .DefaultIfEmpty(IOManagerErrorCode.AliasNotFound).First();
            }

            public IEnumerable<IOManagerErrorCode> AllResults => _results.Select(result => result.Second);
        }

        #endregion

        #region Reading values

        public IList<ICalculatable> GetCalculationOverrides(IIORegion region)
        {
            // The region's input overrides come first, then its output overrides.
            return CalculationOverridesHandler.GetInputCalculationOverrides((DependencyObject)region)
                .Concat(CalculationOverridesHandler.GetOutputCalculationOverrides((DependencyObject)region)).ToList();
        }

        public IScalarItem InputOutputGetRealValue(string alias, bool isInp) => InputOutputGetRealValueAs(alias, isInp, null);

        public IScalarItem InputOutputGetRealValueAs(string alias, bool isInp, string units)
        {
            // The reader fills the state's fields through out arguments; the units asked for go to
            // StartEvaluation.
            return ToItem(alias, Get(alias, isInp, units, (evaluation, state) => evaluation.GetComputedValue(out state.Scalar, out state.UnitsText)));
        }

        public IMatrixItem InputOutputGetMatrixValue(string alias, bool isInp) => InputOutputGetMatrixValueAs(alias, isInp, null);

        public IMatrixItem InputOutputGetMatrixValueAs(string alias, bool isInp, string units)
        {
            return ToItem(alias, Get(alias, isInp, units, (evaluation, state) => evaluation.GetComputedValue(out state.Matrix, out state.UnitsText)));
        }

        public IStringItem InputOutputGetStringValue(string alias, bool isInp)
        {
            // Strings carry no units, so no units are asked for.
            return ToItem(alias, Get(alias, isInp, null, (evaluation, state) => evaluation.GetComputedValue(out state.Text)));
        }

        /// <summary>
        /// The value as a scalar, else as a matrix, else as a string; only the state of its kind is
        /// given (none for an error).
        /// </summary>
        public ICommonValueItem InputOutputGetCalculatedValue(string alias, bool isInp)
        {
            // Example: for a matrix value the scalar read fails, the matrix read succeeds, and
            // only MatrixState is set.
            var state = Get(alias, isInp, null, (evaluation, s) =>
            {
                var result = evaluation.GetComputedValue(out s.Scalar, out s.UnitsText);
                if (result != ScaledEvaluation.ScaledEvaluationResult.NoError)
                    result = evaluation.GetComputedValue(out s.Matrix, out s.UnitsText);
                if (result != ScaledEvaluation.ScaledEvaluationResult.NoError)
                    result = evaluation.GetComputedValue(out s.Text);
                return result;
            });
            // Null when no item has the alias; ScalarState is set only when there is no error and
            // neither a matrix nor text was read.
            return state == null ? null : new ValueItem
            {
                Alias = alias,
                ErrorState = state,
                ScalarState = state.ErrorCode == IOManagerErrorCode.NoError && state.Matrix == null && state.Text == null ? state : null,
                MatrixState = state.Matrix != null ? state : null,
                StringState = state.Text != null ? state : null
            };
        }

        public string InputGetSExprValue(string alias)
        {
            var item = _inputs.GetItem(alias, _compareAliasesCaseInsensitively);
            // The region's definition s-expression, not evaluated; null when no input has the
            // alias.
            return item == null ? null : ((IInputRegion)item.Region).GetDefinitionSExpression(item.IdSexp);
        }

        /// <summary>
        /// Each item evaluated once, all together: the inputs (when asked for) and the outputs. The
        /// manager sets values in the regions themselves, so an input's original value is its
        /// value. Null when the wait gives up.
        /// </summary>
        public IInputOutputItemsStates CollectScalarInputsOutputsStates(GetInputValueTypes inputTypes, GetOutputValueTypes outputTypes, Func<INotifyProgress, bool> waitForCalculationStopped)
        {
            // Inputs come before outputs, and the same index i addresses items, evaluations and
            // results; any input type other than None includes the inputs.
            var items = (inputTypes == GetInputValueTypes.None ? Enumerable.Empty<IIOItem>() : _inputs).Concat(_outputs).ToList();
            // An item whose evaluation cannot be made keeps a null entry so indexes stay aligned.
            var evaluations = items.Select(item => StartEvaluation(item, null)).ToList();
            var calculations = new CollectionWithSyncStatus();
            // Only the evaluations that exist are tracked for synchronization.
            evaluations.Where(evaluation => evaluation != null).ToList().ForEach(evaluation => calculations.Add(evaluation));
            try
            {
                // When the caller's wait reports false, null is returned, and the finally block
                // still ends every evaluation.
                if (!waitForCalculationStopped(new CalculationProgress(calculations)))
                    return null;
                var states = items.Select((item, i) =>
                {
                    // A null evaluation gives InputInvalid, an engine error gives CalculationError
                    // and an unsynchronized one gives CalculationTimeOut.
                    var state = new ValueState { Code = Outcome(evaluations[i]) };
                    if (state.Code == IOManagerErrorCode.NoError)
                        state.Code = ToErrorCode(evaluations[i].GetComputedValue(out state.Scalar, out state.UnitsText));
                    return ToItem(item.Alias, state);
                }).ToList();
                // The split keeps collection order; both casts hold because each result is a
                // ValueItem.
                return new InputOutputItemsStates(
                    states.Where((state, i) => items[i].IsInput).Cast<IScalarItemWithOriginalState>().ToList(),
                    states.Where((state, i) => !items[i].IsInput).Cast<IScalarItem>().ToList());
            }
            finally
            {
                // Runs whether the method returns, returns null or throws, removing each started
                // evaluation from its region.
                for (var i = 0; i < items.Count; i++)
                    if (evaluations[i] != null)
                        EndEvaluation(items[i], evaluations[i]);
            }
        }

        /// <summary>
        /// Null when no item has the alias.
        /// </summary>
        private ValueState Get(string alias, bool isInput, string units, Func<ScaledEvaluation, ValueState, ScaledEvaluation.ScaledEvaluationResult> read)
        {
            var item = Items(isInput).GetItem(alias, _compareAliasesCaseInsensitively);
            if (item == null)
                return null;
            var state = new ValueState();
            // Null comes back when the s-expression or units cannot make an evaluation.
            var evaluation = StartEvaluation(item, units);
            if (evaluation == null)
            {
                // Same mapping as Apply: a failure with units is blamed on the units.
                state.Code = string.IsNullOrEmpty(units) ? IOManagerErrorCode.InputInvalid : IOManagerErrorCode.UnitsIncompatible;
                return state;
            }
            try
            {
                // Each single read waits the full default timeout.
                state.Code = WaitForCalculation(DefaultCalculationTimeout / 1000);
                // Each step runs only after success, so the first failing step's code is the one
                // kept.
                if (state.Code == IOManagerErrorCode.NoError)
                    state.Code = Outcome(evaluation);
                if (state.Code == IOManagerErrorCode.NoError)
                    state.Code = ToErrorCode(read(evaluation, state));
                return state;
            }
            finally
            {
                // The evaluation is always removed, even when the read fails or throws.
                EndEvaluation(item, evaluation);
            }
        }

        /// <summary>
        /// The shadow evaluation of an input's identifier or an output's expression, in the units
        /// given, handed to the engine beside the item's region; null when none can be made.
        /// </summary>
        private ScaledEvaluation StartEvaluation(IIOItem item, string units)
        {
            ScaledEvaluation evaluation;
            try
            {
                // An input evaluates its identifier itself; an output evaluates its region's
                // evaluation s-expression.
                evaluation = ScaledEvaluation.Create(item.IsInput ? item.IdSexp : ((IOutputRegion)item.Region).GetEvaluationSExp(false), UnitsToSExpression(units));
            }
            catch (InvalidSExpression)
            {
                return null;
            }
            if (evaluation == null)
                return null;
            // The override type follows the direction: original-value getter for inputs,
            // overridden-value getter for outputs.
            CalculationOverridesHandler.SetCalculationOverrideForSExpr(item.Region, item.IdSexp, OverrideType(item), evaluation);
            // EndEvaluation removes a pair built from the same region and evaluation.
            _notifier.Add(new Pair<IIORegion, ICalculatable>((IIORegion)item.Region, evaluation));
            // The evaluation is committed only after both registrations are in place.
            evaluation.Commit();
            return evaluation;
        }

        private void EndEvaluation(IIOItem item, ScaledEvaluation evaluation)
        {
            // Removal runs in reverse order of registration.
            _notifier.Remove(new Pair<IIORegion, ICalculatable>((IIORegion)item.Region, evaluation));
            CalculationOverridesHandler.RemoveCalculationOverrideForSExpr(item.Region, item.IdSexp, OverrideType(item));
        }

        private static CalculationOverridesTypes OverrideType(IIOItem item)
        {
            return item.IsInput ? CalculationOverridesTypes.InputOriginalValueGetter : CalculationOverridesTypes.OutputOverriddenValueGetter;
        }

        private static IOManagerErrorCode Outcome(ScaledEvaluation evaluation)
        {
            // Checked in order: missing evaluation, engine error, then synchronization.
            if (evaluation == null)
                return IOManagerErrorCode.InputInvalid;
            if (evaluation.Error != null)
                return IOManagerErrorCode.CalculationError;
            // An evaluation not yet synchronized when the wait ended is reported as timed out.
            return evaluation.SynchronizationStatus == SynchronizationStatus.Synchronized ? IOManagerErrorCode.NoError : IOManagerErrorCode.CalculationTimeOut;
        }

        private static IOManagerErrorCode ToErrorCode(ScaledEvaluation.ScaledEvaluationResult result)
        {
            // Only MatrixResultInvalid has its own code; any other failure becomes
            // ResultTypeIncompatible.
            switch (result)
            {
                case ScaledEvaluation.ScaledEvaluationResult.NoError:
                    return IOManagerErrorCode.NoError;
                case ScaledEvaluation.ScaledEvaluationResult.MatrixResultInvalid:
                    return IOManagerErrorCode.MatrixResultInvalid;
                default:
                    return IOManagerErrorCode.ResultTypeIncompatible;
            }
        }

        private static ValueItem ToItem(string alias, ValueState state)
        {
            // One state object backs every view, including the original scalar state; callers read
            // the view of their kind.
            return state == null ? null : new ValueItem
            {
                Alias = alias,
                ScalarState = state,
                OriginalScalarState = state,
                MatrixState = state,
                StringState = state,
                ErrorState = state
            };
        }

        /// <summary>
        /// A value read, of whichever kind the reader asked for, with its units and error code.
        /// </summary>
        private sealed class ValueState : IUnitedScalarState, IUnitedMatrixState, IStringState
        {
            public IOManagerErrorCode Code;
            /// <summary>
            /// An unread scalar reads as NaN, and units default to empty rather than null.
            /// </summary>
            public double Scalar = double.NaN;
            public double[][] Matrix;
            public string Text;
            public string UnitsText = string.Empty;

            public IOManagerErrorCode ErrorCode => Code;

            public string Units => UnitsText;

            /// <summary>
            /// Explicit implementations give each interface's Value its own field.
            /// </summary>
            double IUnitedScalarState.Value => Scalar;

            double[][] IUnitedMatrixState.Value => Matrix;

            string IStringState.Value => Text;
        }

        private sealed class ValueItem : IScalarItemWithOriginalState, IMatrixItem, IStringItem, ICommonValueItem
        {
            public string Alias { get; set; }

            public IUnitedScalarState ScalarState { get; set; }

            public IUnitedScalarState OriginalScalarState { get; set; }

            public IUnitedMatrixState MatrixState { get; set; }

            public IStringState StringState { get; set; }

            public IErrorState ErrorState { get; set; }
        }

        /// <summary>
        /// Tracks the shadow evaluations until all of them are synchronized.
        /// </summary>
        private sealed class CalculationProgress : INotifyProgress
        {
            private readonly CollectionWithSyncStatus _calculations;

            public CalculationProgress(CollectionWithSyncStatus calculations) => _calculations = calculations;

            public bool IsTrackingInProgress { get; private set; }

            public event ProgressChangedEventHandler ProgressChanged;

            public event Action<bool> ProgressStopped;

            public void StartProgressTracking()
            {
                // Already-synchronized evaluations stop tracking at once, without subscribing.
                IsTrackingInProgress = _calculations.SynchronizationStatus != SynchronizationStatus.Synchronized;
                if (IsTrackingInProgress)
                    _calculations.Synchronized += HandleSynchronized;
                else
                    ProgressStopped?.Invoke(true);
            }

            private void HandleSynchronized(ICalcWithSyncStatus calculations)
            {
                // The handler unsubscribes first, so it runs once per tracking start.
                _calculations.Synchronized -= HandleSynchronized;
                IsTrackingInProgress = false;
                // Completion is reported as 100 percent before the stop is signalled as
                // successful.
                ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(100, null));
                ProgressStopped?.Invoke(true);
            }
        }

        #endregion
    }
}
