/*
 * Tracks the equations placed around an Excel OLE container on a whiteboard and decides which ones
 * are connected to the calculation engine. Each equation gets an Excel-specific wrapper that
 * classifies it as input, output, invalid or unknown. Where an equation sits relative to the
 * container, together with its type, sets a custom error on the wrapper, and IsValidItem reads
 * that error to decide whether the equation is added to or removed from the engine. Engine errors
 * and identifier labels come back keyed by node handles, which the handle mapper filled during the
 * last Rl build translates back to the child equation. Changes that touch outputs request a new
 * evaluation.
 */
namespace Valbeza.Controls.ExcelComponent.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Valbeza.Calculation;
    using Valbeza.Calculation.Core;
    using Valbeza.Controls.Core;
    using Valbeza.Controls.Mathboard;

    public class ExcelComponentModel :
        OleBaseComponentModel,
        IExcelComponentModel
    {
        /// <summary>
        /// Cleared and refilled each time Rl is read, so SetErrorByNodeHandle and
        /// SetIdentifierLabels translate handles correctly only against the most recent Rl build.
        /// </summary>
        private NodeHandleMapper _nodeHandleMapper = new NodeHandleMapper();

        /// <summary>
        /// Holds wrappers whose type changed from Output to Unknown, so an evaluation is still
        /// requested when they later get a known type or are removed from the engine.
        /// </summary>
        private readonly HashSet<IOleBaseComponentCalculatableWrapper> _wasOutput =
            new HashSet<IOleBaseComponentCalculatableWrapper>();

        public ExcelComponentModel()
        {
        }

        /// <summary>
        /// Both handlers are unhooked before Dispose so the disposed wrapper cannot call back into
        /// this model; the component error is then recomputed from the children that remain.
        /// </summary>
        protected override void RemoveCalculatableWrapper(ICalculatable calc)
        {
            // remove event handlers in wrapper
            var wrapper = this.GetExcelComponentCalculatableWrapper(calc);
            wrapper.ExcelComponentEquationTypeChanged -= this.HandleChildWrapperExcelComponentEquationTypeChanged;
            wrapper.ErrorChanged -= this.HandleChildWrapperErrorChanged;
            wrapper.Dispose();

            this.CalculatableWrapperMap.Remove(calc);

            this.UpdateErrorAccordingToChildren();
        }

        protected override void SetErrorByNodeHandle(EngineError error)
        {
            // Maps the engine's handle back to a child equation; an unmapped handle yields
            // something that fails the Contains check and takes the fallback branch.
            var calculatable = _nodeHandleMapper.GetMappedEquation(error.NodeHandle);
            // Only errors on a known child with Argument zero are redirected to that child, with
            // the handle rewritten to the child's own node handle; all other errors go to the
            // fallback after a debug assertion.
            if (this.CalculatableChildren.Contains(calculatable) && error.Argument == 0)
            {
                error.NodeHandle = _nodeHandleMapper.GetMappedNodeNandle(error.NodeHandle);
                error.ErrorSource = calculatable;

                this.SetChildError(error);

                // Unset component error to avoid double display when the child (and the
                // component) have errors.
                this.SetComponentError(null);
            }
            else
            {
                DebugTools.FailAssertion(error.NodeHandle.ToString());
                this.SetErrorFallback(error);
            }
        }

        /// <summary>
        /// Yields exactly these two error keys, in this order, as the component's own errors.
        /// </summary>
        protected override IEnumerable<string> ComponentErrors
        {
            get
            {
                yield return "com_exception";
                yield return "excel_version_not_installed";
            }
        }

        protected override ICalculatable CreateCalculatableWrapper(ICalculatable calc, bool arg2)
        {
            // Rejecting a duplicate keeps a second wrapper, with its own event subscriptions, from
            // being created for the same equation.
            if (this.CalculatableWrapperMap.ContainsKey(calc))
            {
                throw new ArgumentException(
                    "Logic Error: Attempting to add a calculatable wrapper which already exists.",
                    "calc");
            }

            var wrapper = new ExcelComponentCalculatableWrapper(calc);
            this.CalculatableWrapperMap[calc] = wrapper;

            wrapper.ExcelComponentEquationTypeChanged += this.HandleChildWrapperExcelComponentEquationTypeChanged;
            wrapper.ErrorChanged += this.HandleChildWrapperErrorChanged;

            return wrapper;
        }

        /// <summary>
        /// An input placed after the container gets WronglyPlacedInput, and an output placed before
        /// it gets WronglyPlacedOutput. A correctly placed input or output has its custom error
        /// cleared, unless that error is a Calculation error, which is kept. Invalid equations get
        /// a formatting key chosen by side, and unknown equations are cleared.
        /// AddOrRemoveCalculatable then brings the engine connection in line with the new error.
        /// </summary>
        protected override void UpdateCustomErrorBasedOnPlacement(
            IWhiteboardItem item,
            bool placedAfterOleContainer)
        {
            var calc = item as ICalculatable;

            if (DebugTools.AssertNotNull(calc).Failed)
            {
                return;
            }

            var equationWrapper = this.GetWrapper(calc);

            if (equationWrapper.IsInputEquation || equationWrapper.IsOutputEquation)
            {
                if (equationWrapper.IsInputEquation && placedAfterOleContainer)
                {
                    equationWrapper.SetCustomError("WronglyPlacedInput.Error.Key", null);
                }
                else if (equationWrapper.IsOutputEquation && !placedAfterOleContainer)
                {
                    equationWrapper.SetCustomError("WronglyPlacedOutput.Error.Key", null);
                }
                else if (equationWrapper.CustomErrorType != OleWrapperCustomErrorType.Calculation)
                {
                    equationWrapper.SetCustomError(null, null);
                }
                else
                {
                    // Reached only when a correctly placed input or output still carries a
                    // Calculation error; the error is left as it is.
                    DebugTools.FailAssertion(equationWrapper.Error.ErrorCode);
                }
            }
            else if (equationWrapper.IsInvalidEquation)
            {
                equationWrapper.SetCustomError(
                    placedAfterOleContainer
                        ? "WronglyFormattedOutput.Error.Key"
                        : "WronglyFormattedInput.Error.Key",
                    null);
            }
            else
            {
                DebugTools.DevAssert(
                    equationWrapper.IsUnknownEquation
                    && equationWrapper.CustomErrorType != OleWrapperCustomErrorType.Calculation);
                equationWrapper.SetCustomError(null, null);
            }

            // need to add or remove equation from the engine
            this.AddOrRemoveCalculatable(calc);
        }

        /// <summary>
        /// Unknown or hidden wrappers are neither added nor removed. A valid wrapper is added only
        /// if it is not yet connected, and an invalid one is removed only if it is connected, so
        /// repeated calls change nothing.
        /// </summary>
        protected void AddOrRemoveCalculatable(ICalculatable calc)
        {
            var excelWrapper = this.GetExcelComponentCalculatableWrapper(calc);

            if (DebugTools.AssertNotNull(excelWrapper).Failed)
            {
                return;
            }

            if (excelWrapper.ExcelComponentEquationType == ExcelComponentEquationType.Unknown
                || excelWrapper.HideFromCalculationContext)
            {
                return;
            }

            if (IsValidItem(excelWrapper))
            {
                if (!excelWrapper.IsConnectedToTheEngine)
                {
                    this.FireCalculatableAdded(excelWrapper);
                }
            }
            else
            {
                if (excelWrapper.IsConnectedToTheEngine)
                {
                    this.FireCalculatableRemoved(excelWrapper);
                }
            }
        }

        /// <summary>
        /// Re-runs the placement check first, which also syncs the engine connection, and then
        /// decides whether to evaluate. For example, Output to Unknown only records the wrapper in
        /// _wasOutput. A later Unknown to Input finds it there, requests evaluation and drops the
        /// entry. Any change to a known type clears the entry.
        /// </summary>
        private void HandleChildWrapperExcelComponentEquationTypeChanged(
            ICalculatable equation,
            ExcelComponentEquationType oldType,
            ExcelComponentEquationType newType)
        {
            if (equation == null)
            {
                return;
            }

            if (DebugTools.AssertNotNull(equation as IWhiteboardItem).Passed)
            {
                this.UpdateCustomErrorBasedOnPlacement(equation as IWhiteboardItem);
            }

            var wrapper = this.GetWrapper(equation);

            if (newType == ExcelComponentEquationType.Unknown)
            {
                if (oldType == ExcelComponentEquationType.Output)
                {
                    _wasOutput.Add(wrapper);
                }
            }
            else
            {
                if (_wasOutput.Contains(wrapper)
                    || oldType == ExcelComponentEquationType.Output
                    || newType == ExcelComponentEquationType.Output)
                {
                    this.FireRequestEvaluation();
                }

                _wasOutput.Remove(wrapper);
            }
        }

        /// <summary>
        /// Regroups labels keyed by this component's handles into one dictionary per child. Each id
        /// is rewritten to name the child wrapper and its own node handle before the child receives
        /// its group. Ids outside this component, or with handles that do not map to a wrapper, are
        /// skipped.
        /// </summary>
        public override void SetIdentifierLabels(
            IDictionary<ResolvedId, string[]> idLabelMap)
        {
            var equationToIdMap =
                new Dictionary<ICalculatable, IDictionary<ResolvedId, string[]>>();

            foreach (var mapping in idLabelMap)
            {
                var id = mapping.Key;
                var labels = mapping.Value;

                // Make sure the identifier is inside the control
                if (DebugTools.DevAssert(id.Calculatable.Equals(this)).Failed)
                {
                    continue;
                }

                // Tag carries the engine node handle; the uint cast matches the mapper's key type.
                var mappedEquation = _nodeHandleMapper.GetMappedEquation((uint)id.Tag) as
                    IExcelComponentCalculatableWrapper;

                if (DebugTools.AssertNotNull(mappedEquation).Failed)
                {
                    continue;
                }

                IDictionary<ResolvedId, string[]> idMap;

                if (equationToIdMap.ContainsKey(mappedEquation))
                {
                    idMap = equationToIdMap[mappedEquation];
                }
                else
                {
                    equationToIdMap[mappedEquation] = idMap = new Dictionary<ResolvedId, string[]>();
                }

                var newId =
                    new ResolvedId
                        {
                            Calculatable = mappedEquation,
                            Name = id.Name,
                            Tag = (int)_nodeHandleMapper.GetMappedNodeNandle((uint)id.Tag)
                        };

                // When two engine ids map to the same child id, the first labels are kept and the
                // second are only asserted to be equal.
                if (idMap.ContainsKey(newId))
                {
                    DebugTools.DevAssert(idMap[newId].SequenceEqual(labels));
                }
                else
                {
                    idMap.Add(newId, labels);
                }
            }

            equationToIdMap.Each(
                calcToLabelsPair =>
                    {
                        calcToLabelsPair.Key.SetIdentifierLabels(calcToLabelsPair.Value);
                    });
        }

        /// <summary>
        /// Only the first ExcelContainer in the batch is wired up, so it can request evaluation and
        /// ask whether inputs or outputs are attached. RemoveItems unhooks the same pair.
        /// </summary>
        protected override void AddItems(IEnumerable<IWhiteboardItem> items)
        {
            var oleContainer = items.FirstOrDefault(item => item is ExcelContainer) as ExcelContainer;

            if (oleContainer != null)
            {
                oleContainer.PublicModel.RequestEvaluation += this.FireRequestEvaluation;
                oleContainer.PublicModel.QueryAttachedInputsOrOutputs += this.CheckComponentEnabledCalcItems;
            }

            base.AddItems(items);
        }

        protected override void RemoveItems(IEnumerable<IWhiteboardItem> items)
        {
            var oleContainer = items.FirstOrDefault(item => item is ExcelContainer) as ExcelContainer;

            if (oleContainer != null)
            {
                oleContainer.PublicModel.QueryAttachedInputsOrOutputs -= this.CheckComponentEnabledCalcItems;
                oleContainer.PublicModel.RequestEvaluation -= this.FireRequestEvaluation;
            }

            base.RemoveItems(items);
        }

        /// <summary>
        /// Returns false when the hidden query reports true. Otherwise it returns true if any
        /// output is connected, or, when checkOutputOnly is false, if any input is connected. With
        /// one input and no outputs, it returns true for false and false for true.
        /// </summary>
        private bool CheckComponentEnabledCalcItems(bool checkOutputOnly)
        {
            if ((this.QueryHiddenFromCalculationContext != null) && this.QueryHiddenFromCalculationContext())
            {
                return false;
            }

            return (this.OutputsConnectedToTheEngine.Count() > 0)
                    || ((!checkOutputOnly) && (this.InputsConnectedToTheEngine.Count() > 0));
        }

        protected override void FireCalculatableAdded(ICalculatable calculatable)
        {
            // A non-null argument that is not this wrapper type throws at the cast; the null check
            // only catches null.
            var wrapper = (IExcelComponentCalculatableWrapper)calculatable;

            if (DebugTools.AssertNotNull(wrapper).Failed)
            {
                return;
            }

            if (DebugTools.DevAssert(!wrapper.IsConnectedToTheEngine).Failed)
            {
                return;
            }

            // Valid means the equation is either input or output, the preceding/following
            // placement (relative to the container) is OK and without any red underline
            // formatting issues
            if (!IsValidItem(wrapper))
            {
                return;
            }

            base.FireCalculatableAdded(calculatable);

            // Adding an output changes the component's result shape, so evaluation is requested
            // after the base add.
            if (wrapper.IsOutputEquation)
            {
                this.FireRequestEvaluation();
            }
        }

        protected override void FireCalculatableRemoved(ICalculatable calculatable)
        {
            var wrapper = (IExcelComponentCalculatableWrapper)calculatable;

            if (DebugTools.AssertNotNull(wrapper).Failed)
            {
                return;
            }

            // Only wrappers that are already connected are removed, so a second call is a no-op.
            if (!wrapper.IsConnectedToTheEngine)
            {
                return;
            }

            base.FireCalculatableRemoved(calculatable);

            // Former outputs recorded in _wasOutput also trigger evaluation, and their entry is
            // cleared here.
            if (wrapper.IsOutputEquation || _wasOutput.Contains(wrapper))
            {
                this.FireRequestEvaluation();
                _wasOutput.Remove(wrapper);
            }
        }

        public override string Rl
        {
            get
            {
                // Clearing first drops handles from an earlier build; the component itself is
                // mapped with 1u and becomes ComponentNodeHandle.
                this._nodeHandleMapper.Clear();
                this.ComponentNodeHandle =
                    this._nodeHandleMapper.Map(this, 1u);

                // Need to specify distribute argument for output so that the output is not
                // automatically treated as a scalar and references to the (scalar) output
                // would return as empty vectors / degree mismatch type errors.
                if (this.OutputsConnectedToTheEngine.Any())
                {
                    // With N outputs, the lists of left-hand sides are wrapped in an N-by-1
                    // op_matrix on both sides of the define. For two outputs the shape is (define
                    // (op_matrix 2 1 (list L1 L2)) (named-component:0x... mc_excel{VARIABLE} id %@
                    // (op_matrix 2 1 (list L1 L2)))). The {VARIABLE} text is passed as an
                    // argument, so its braces are not read as format placeholders.
                    return string.Format(
                        "(define (op_matrix {3} 1 (list {4})) "
                        + "(named-component:0x{0:x8} {1} {2} %@ (op_matrix {3} 1 (list {5}))))",
                        this.ComponentNodeHandle, // 0:0x
                        "mc_excel{VARIABLE}", // 1
                        this.ComponentId, // 2
                        this.OutputsConnectedToTheEngine.Count(), // 3
                        this.GetOutputList(), // 4
                        this.GetOutputList() // 5
                        );
                }

                // With no outputs, the component is only evaluated and 0 is passed as the last
                // argument. {0:x8} writes the handle as eight lowercase hex digits, so 255 becomes
                // 000000ff.
                return string.Format(
                    "(eval "
                    + "(named-component:0x{0:x8} {1} {2} %@ 0))", // 0:0x
                    this.ComponentNodeHandle,
                    "mc_excel{VARIABLE}",
                    this.ComponentId);
            }
        }

        private string GetOutputList()
        {
            // Left-hand sides are joined by single spaces, in the order
            // CalculatablesConnectedToTheEngine yields the outputs.
            return string.Join(
                " ",
                this.OutputsConnectedToTheEngine.OfType<ICalculatable>().Select(this.GetOutputDefineLeftHandSide));
        }

        private string GetOutputDefineLeftHandSide(ICalculatable eq)
        {
            // The left-hand side text is rewritten by the mapper, keyed by the wrapper, during the
            // current Rl build.
            return this._nodeHandleMapper.GetReplacedRl(
                this.GetWrapper(eq),
                this.GetWrapper(eq).LhsExpression);
        }

        /// <summary>
        /// Lazy query: each Count or Any call runs the filter again over the currently connected
        /// calculatables.
        /// </summary>
        private IEnumerable<IWhiteboardItem> OutputsConnectedToTheEngine
        {
            get { return this.CalculatablesConnectedToTheEngine.OfType<IWhiteboardItem>().Where(this.IsOutputItem); }
        }

        private IEnumerable<IWhiteboardItem> InputsConnectedToTheEngine
        {
            get { return this.CalculatablesConnectedToTheEngine.OfType<IWhiteboardItem>().Where(this.IsInputItem); }
        }

        /// <summary>
        /// A hard cast, so a wrapper of another type throws; a null wrapper stays null, and callers
        /// assert on that.
        /// </summary>
        private IExcelComponentCalculatableWrapper GetExcelComponentCalculatableWrapper(ICalculatable calc)
        {
            return (IExcelComponentCalculatableWrapper)this.GetWrapper(calc);
        }

        /// <summary>
        /// Gets the error for a certain child.
        /// </summary>
        /// <param name="calculatable">The child to check the error for</param>
        /// <returns>The error of the child</returns>
        public EngineError GetError(ICalculatable calculatable)
        {
            return this.GetWrapper(calculatable).Error;
        }

        public ExcelComponentEquationType GetEquationType(ICalculatable calculatable)
        {
            return this.GetExcelComponentCalculatableWrapper(calculatable).ExcelComponentEquationType;
        }

        /// <summary>
        /// Invoked only when subscribed; with several subscribers, only the last handler's return
        /// value counts.
        /// </summary>
        public event Func<bool> QueryHiddenFromCalculationContext;

        public override object Clone()
        {
            // What the clone receives is decided by CopyStateTo.
            var clone = new ExcelComponentModel();
            this.CopyStateTo(clone);
            return clone;
        }

        /// <summary>
        /// Valid means input or output with neither a Placement nor a Formatting custom error; a
        /// Calculation error does not make an item invalid. The assertion states that, for known
        /// types, a Formatting error occurs exactly when the equation is neither input nor output.
        /// </summary>
        private static bool IsValidItem(IExcelComponentCalculatableWrapper wrapper)
        {
            var customError = wrapper.CustomErrorType;
            var inputOrOutput = wrapper.IsInputEquation || wrapper.IsOutputEquation;
            DebugTools.DevAssert(
                wrapper.IsUnknownEquation || inputOrOutput == (customError != OleWrapperCustomErrorType.Formatting));

            return inputOrOutput
                   && customError != OleWrapperCustomErrorType.Placement
                   && customError != OleWrapperCustomErrorType.Formatting;
        }
    }
}
