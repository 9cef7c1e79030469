/*
 * Base model for a region that holds whiteboard items around an OLE container item and shows them
 * in two sections, inputs and outputs. Each calculatable item is paired with a wrapper in
 * CalculatableWrapperMap when it is added. Section membership, the child manager callbacks and the
 * engine notifications all reach items through those wrappers. Engine errors enter through
 * SetError, which sends each one to the component, to a child fragment, or to the subclass by node
 * handle. The Error property then holds either the component's own error or the first child
 * wrapper's error. Item locations live in a static item manager that the static constructor
 * registers as a service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;
using Valbeza.Controls.Core;
using Valbeza.Controls.ExcelComponent.View;
using Valbeza.Controls.Mathboard;
using Valbeza.Controls.Whiteboard;
using Valbeza.Services;

namespace Valbeza.Controls.ExcelComponent.Model
{
    public abstract class OleBaseComponentModel : AggregateMathboardModel, IOleBaseComponentModel, IVerticalWhiteboardSections, INotifyPropertyChanged
    {
        /// <summary>
        /// Cached item manager; the OleComponentItemMgr getter refreshes it from the service
        /// registry whenever it is null or no longer connected.
        /// </summary>
        private static IOleBaseComponentItemManager _oleComponentItemMgr;
        /// <summary>
        /// The two section indices are also cast to OleBaseComponentHeaderKeys in
        /// GetBlockSectionName, so 0 and 1 must stay aligned with those header keys.
        /// </summary>
        internal const uint InputSectionIndex = 0;
        internal const uint OutputSectionIndex = 1;
        private const int SectionCount = 2;
        private EngineError _error;
        /// <summary>
        /// Raised by HandleChildWrapperErrorChanged after the component's Error has been recomputed
        /// from the child wrappers.
        /// </summary>
        public event Action<IOleBaseComponentCalculatableWrapper> OleComponentChildErrorChanged;

        #region Protected Interface

        /// <summary>
        /// The flag tells the subclass whether the item sits after OleContainerItem in
        /// WhiteboardItems; the public overloads below compute it.
        /// </summary>
        protected abstract void UpdateCustomErrorBasedOnPlacement(IWhiteboardItem item, bool placedAfterOleContainer);
        protected abstract void SetErrorByNodeHandle(EngineError error);
        protected abstract IEnumerable<string> ComponentErrors { get; }

        /// <summary>
        /// AddItems calls this with false for every calculatable item before base.AddItems runs.
        /// GetWrapper finds only the wrappers stored in CalculatableWrapperMap.
        /// </summary>
        protected abstract ICalculatable CreateCalculatableWrapper(ICalculatable calc, bool arg2);

        protected abstract void RemoveCalculatableWrapper(ICalculatable calc);

        /// <summary>
        /// Keyed by the wrapped calculatable, not by the wrapper; GetWrapper asserts that it is
        /// never handed a wrapper as the key.
        /// </summary>
        protected readonly Dictionary<ICalculatable, IOleBaseComponentCalculatableWrapper>
            CalculatableWrapperMap =
                new Dictionary<ICalculatable, IOleBaseComponentCalculatableWrapper>();
        #endregion

        /// <summary>
        /// The comparer orders items by their location inside the OLE component, not by whiteboard
        /// position.
        /// </summary>
        protected OleBaseComponentModel() : base(new OleBaseItemPositionComparer())
        {
            // Input and output membership is decided here from the wrapper flags (IsInputItem and
            // IsOutputItem), not by the whiteboard item collection.
            WhiteboardItems.ParentSupportsInputsOutputs = false;
        }

        /// <summary>
        /// Runs once, before the type is first used, so a manager is registered before the
        /// OleComponentItemMgr getter first asks the registry.
        /// </summary>
        static OleBaseComponentModel()
        {
            AppServiceRegistry.AddService<IOleBaseComponentItemManager>(new OleBaseComponentItemManager(), true);
        }

        protected internal static IOleBaseComponentItemManager OleComponentItemMgr
        {
            get
            {
                // A null cache and a disconnected manager both fall through to a fresh registry
                // lookup, and the result replaces the cache.
                if (_oleComponentItemMgr?.IsConnected ?? false)
                {
                    return _oleComponentItemMgr;
                }
                return _oleComponentItemMgr = AppServiceRegistry.GetService<IOleBaseComponentItemManager>();
            }
        }

        #region Presentation Model Implementation

        public ResourceDictionary Resources { get; set; }

        // Gets the number of "block" sections for this region.
        public override int BlockSectionCount => SectionCount;

        // Gets the block section header name for the given section.
        public override string GetBlockSectionName(uint sectionIdx)
        {
            try
            {
                // Section 0 maps to the input header key and 1 to the output key. Any failure,
                // such as a missing resource, null Resources or a value that is not a string,
                // asserts and yields an empty name.
                var headerKey = (OleBaseComponentHeaderKeys)sectionIdx;
                return (string)Resources[headerKey];
            }
            catch (Exception e)
            {
                DebugTools.FailAssertion(e.Message);
                return string.Empty;
            }
        }

        // Returns the collection of whiteboard items for the given block section.
        public override IEnumerable<IWhiteboardItem> GetBlockSectionItems(uint sectionIdx)
        {
            switch (sectionIdx)
            {
                case InputSectionIndex:
                    return Inputs;
                case OutputSectionIndex:
                    return Outputs;
                default:
                    throw new IndexOutOfRangeException("OLE component contains 2 sections");
            }
        }

        // Gets the minimum height ratio for the given section.
        public override double GetBlockSectionMinHeightRatio(uint sectionIdx)
        {
            // Both sections get a minimum of a quarter of the height; any index above
            // OutputSectionIndex throws.
            if (sectionIdx <= OutputSectionIndex)
            {
                return 0.25;
            }
            throw new IndexOutOfRangeException("OLE component contains 2 sections");
        }
        #endregion

        #region private proeprties

        internal virtual IOleContainerItem OleContainerItem { get; set; }
        // Gets the set of input items. 
        internal IEnumerable<IWhiteboardItem> Inputs => WhiteboardItems.Where(IsInputItem);

        // Gets the set of output items. 
        internal IEnumerable<IWhiteboardItem> Outputs => WhiteboardItems.Where(IsOutputItem);

        protected bool IsInputItem(IWhiteboardItem item)
        {
            // A non-calculatable item casts to null, GetWrapper returns null for it, and so it is
            // never an input.
            var wrapper = GetWrapper(item as ICalculatable);
            return wrapper != null && wrapper.IsInputEquation;
        }

        protected bool IsOutputItem(IWhiteboardItem item)
        {
            var wrapper = GetWrapper(item as ICalculatable);
            return wrapper != null && wrapper.IsOutputEquation;
        }

        public IOleBaseComponentCalculatableWrapper GetWrapper(ICalculatable calc)
        {
            if (calc == null)
            {
                return null;
            }
            // If a wrapper is passed in by mistake, the assert fails and the wrapper itself is
            // returned instead of being looked up as a key.
            if (DebugTools.DevAssert(!(calc is IOleBaseComponentCalculatableWrapper)).Failed)
            {
                return calc as IOleBaseComponentCalculatableWrapper;
            }
            if (CalculatableWrapperMap.TryGetValue(calc, out var wrapper))
            {
                return wrapper;
            }
            return null;
        }
        #endregion

        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region WhiteboardItemMgr Wrappers
        public override void AddItemAtLocation(IWhiteboardItem item, Point location)
        {
            // The location is stored first so that the position comparer can read it while the
            // item is placed in order.
            OleComponentItemMgr.SetItemOleComponentLocation(item, location);
            InsertItemAtAppropriatePosition(item); 
        }

        protected override Point GetItemLocation(IWhiteboardItem item)
        {
            return OleComponentItemMgr.GetItemOleComponentLocation(item);
        }

        public override void SetItemLocation(IWhiteboardItem item, Point location)
        {
            // A location that is already current returns without calling the item manager's
            // setter.
            if (WhiteboardItemMgr.GetItemLocation(item) == location)
            {
                return;
            }
            WhiteboardItemMgr.SetItemLocation(item, location);
        }
        #endregion

        #region Error
        public static class PropertyNames
        {
            public const string Error = "Error";
        }

        public EngineError Error
        {
            get => _error;
            protected set
            {
                // PropertyChanged fires only when the new value differs from the stored one by ==.
                if (value == _error)
                {
                    return;
                }
                _error = value;
                OnPropertyChanged(PropertyNames.Error);
            }
        }

        public bool IsErrorFromChild => Error != null && Error.ErrorSource is IOleBaseComponentCalculatableWrapper;

        internal void UpdateCustomErrorBasedOnPlacement(IWhiteboardItem item)
        {
            // IndexOf returns -1 for an absent item. With the container at index 2, an item at
            // index 4 counts as placed after it; with no container, no item does.
            var itemIdx = WhiteboardItems.IndexOf(item);
            var oleContainerItemIdx = WhiteboardItems.IndexOf(OleContainerItem);
            UpdateCustomErrorBasedOnPlacement(item, oleContainerItemIdx != -1 && itemIdx > oleContainerItemIdx);
        }

        internal void UpdateAllErrors()
        {
            // One pass in list order: items before the first IOleContainerItem get false and later
            // items get true. Container items themselves are skipped.
            bool foundContainer = false;
            foreach (var item in WhiteboardItems)
            {
                if (item is IOleContainerItem)
                {
                    foundContainer = true;
                } else
                {
                    UpdateCustomErrorBasedOnPlacement(item, foundContainer);
                }
            }
        }

        /// <summary>
        /// A non-null error is claimed by the component: its source is cleared and its node handle
        /// is stamped. A null error clears Error and then falls back to any child error.
        /// </summary>
        protected void SetComponentError(EngineError error) 
        {
            if (error != null)
            {
                // If the error is not NULL, then it belongs to this component so set the source to NULL.
                error.ErrorSource = null;
                error.NodeHandle = ComponentNodeHandle;
                Error = error;
                // The assert runs only when Error now holds this same error object.
                if (Error == error) // If the denormalization didn't create a new error
                {
                    DebugTools.DevAssert(!IsErrorFromChild);
                }
                return;
            }
            Error = null;
            UpdateErrorAccordingToChildren();
        }

        protected void UpdateErrorAccordingToChildren()
        {
            // Avoid infinite loop
            if (Error != null && !IsErrorFromChild)
            {
                return;
            }
            // Picks the first wrapper with an error, in the dictionary's enumeration order; null
            // when no child has an error, which clears Error.
            var firstError = CalculatableWrappers.FirstOrDefault(wrapper => wrapper.Error != null);
            var error = firstError?.Error;
            // A missing ErrorSource is filled with the wrapper so that IsErrorFromChild holds for
            // this error.
            if (error != null && DebugTools.AssertNotNull(error.ErrorSource).Failed)
            {
                error.ErrorSource = firstError;
            }
            Error = error;
        }

        // Sets (or clears) an error to appear in the backstage if the calculation has errors in a hidden section.
        public void SetErrorInHiddenSection(bool hasHiddenErrors)
        {
            // Component error should be set already, and has precedence over the error in hidden sections
            if (Error != null && !IsErrorFromChild && Error.ErrorCode != "ErrorsInHiddenSection.Error.Key")
            {
                return;
            }
            if (Error != null && Error.ErrorCode == "ErrorsInHiddenSection.Error.Key")
            {
                if (!hasHiddenErrors && DebugTools.DevAssert(!IsErrorFromChild).Passed)
                {
                    SetComponentError(null);
                }
                return;
            }
            if (hasHiddenErrors)
            {
                // The message is the resource key, and the display text is looked up in Resources
                // under the same key.
                var baseException = new EngineError
                {
                    Message = "ErrorsInHiddenSection.Error.Key",
                    IsRuntime = true,
                    ResourceString = (string)Resources["ErrorsInHiddenSection.Error.Key"],
                };

                SetComponentError(baseException);
            }
        }

        protected void HandleChildWrapperErrorChanged(IOleBaseComponentCalculatableWrapper wrapper, EngineError newError)
        {
            // Error is recomputed before listeners hear of the change, so handlers see the updated
            // state.
            UpdateErrorAccordingToChildren();
            if (DebugTools.AssertNotNull(OleComponentChildErrorChanged).Passed)
            {
                OleComponentChildErrorChanged(wrapper);
            }
        }

        protected virtual void SetErrorFallback(EngineError error)
        {
            // Child errors are cleared first and then the error is set on the component, which
            // stamps its node handle.
            SetChildError(null);
            SetComponentError(error);
        }

        protected uint ComponentNodeHandle { get; set; }
        #endregion

        /// <summary>Clears any error in a fragment other than the specified error. Then
        /// notifies the error source of the new error. Or, clears the error for the fragment if
        /// the error provided is null. The error is "normalized" before sending it to the
        /// listeners.
        /// </summary>
        public override void SetError(EngineError error)
        {
            // The OLE container hears of every error, including null, before any routing happens.
            OleContainerItem.OnEngineError(error);

            if (error == null)
            {
                SetChildError(null);
                SetComponentError(null);
                return;
            }

            // CalculatableFragments is lazy, so every Contains below enumerates the children
            // again.
            var calcFragments = CalculatableFragments;
            var child = error.ErrorSource as IOleBaseComponentCalculatableChild;
            bool errorHasCalcAggregateWithComponentAsSource = error.ErrorSource is ICalculatableAggregateWithComponent;

            // First, check if the error is for the component
            if (ComponentErrors.Contains(error.ErrorCode))
            {
                SetChildError(null);
                SetComponentError(error);
                return;
            }

            // Look for the error in one of the child calculatables
            if (calcFragments.Contains(error.ErrorSource))
            {
                SetChildError(error);
                SetComponentError(null);
                return;
            }

            // A nonzero node handle other than the component's own hands the error to the
            // subclass.
            if (errorHasCalcAggregateWithComponentAsSource && error.NodeHandle != 0 && error.NodeHandle != ComponentNodeHandle)
            {
                SetErrorByNodeHandle(error);
                return;
            }

            // Last chance to find the error. Evaluation errors, for example are both wrapped
            // and have the actual error as their original error.
            if (error.OriginalError != null &&
                calcFragments.Contains(error.OriginalError.ErrorSource))
            {
                DebugTools.DevAssert(errorHasCalcAggregateWithComponentAsSource);
                SetChildError(error.OriginalError);
                SetComponentError(null);
                return;
            }

            // OLE observer errors are handled differently, as the observed calculatable
            // is the owner, not the error source.  The observer calculatables do not become
            // part of the calculatableFragments.
            if (child == null || child.IsConnectedToTheEngine) // Sometimes text field observers have an error after being removed from the component.
            {
                DebugTools.DevAssert(errorHasCalcAggregateWithComponentAsSource);
                SetErrorFallback(error);
            }
        }
        protected IEnumerable<IOleBaseComponentCalculatableChild> CalculatableFragments
        {
            // Yields only the children whose IsFragment.First is true. When IsFragment.Second is
            // true, it also asserts that this agrees with Rl starting with "(fragment".
            get
            {
                foreach (IOleBaseComponentCalculatableChild fragment in CalculatableChildren)
                {
                    var fragmentInfo = fragment.IsFragment;
                    if (fragmentInfo.Second)
                    {
                        DebugTools.DevAssert(fragment.Rl.StartsWith("(fragment") == fragmentInfo.First, $"{fragment.GetType().Name} : {fragment.Rl}");
                    }
                    if (fragmentInfo.First)
                    {
                        yield return fragment;
                    }
                }
            }
        }

        protected virtual void SetChildError(EngineError error)
        {
            // Clear existing errors.
            CalculatableFragments.Where(fragment => fragment.Error != null && !fragment.Error.IsPlaceholderError()).Each(fragment=>fragment.SetError(null));

            if (error == null)
            {
                return;
            }

            // Send new error to error source. If it does not own the error at the source, the
            // error will be normalized and promoted to the top level and sent to the Mathboard.
            error.ErrorSource.SetError(error);
        }

        public IEnumerable<IOleBaseComponentCalculatableWrapper> CalculatableWrappers => CalculatableWrapperMap.Values;

        public int ComponentId { get; set; }
        /// <summary>
        /// Calls UpdatePosition for each item whose index in WhiteboardItems differs from its index
        /// in list. For example, items [a, b, c] against list [a, c, b] update b and c.
        /// </summary>
        public void UpdateCalculationPosition(IEnumerable<IWhiteboardItem> list)
        {
            var itemsToUpdatePosition = new List<IWhiteboardItem>();
            WhiteboardItems.EachWithIndex((idx, item) =>
            {
                if (list.IndexOf(item) != idx)
                {
                    itemsToUpdatePosition.Add(item);
                }
            });
            itemsToUpdatePosition.Each(UpdatePosition);
        }

        #region Calculatable Model Change Notifications

        public event Action<IOleContainerItem> OleContainerItemAdded;

        protected override void AddItems(IEnumerable<IWhiteboardItem> items)
        {
            // Only the first container item in the batch is announced.
            var containerItem = items.OfType<IOleContainerItem>().FirstOrDefault();
            if (containerItem != null && OleContainerItemAdded != null)
            {
                OleContainerItemAdded(containerItem);
            }
            // Every calculatable item gets its wrapper, hidden or not, before the child manager
            // hears of it.
            items.OfType<ICalculatable>().Each(calc => CreateCalculatableWrapper(calc, false));
            base.AddItems(items); 
        }

        protected override void RemoveItems(IEnumerable<IWhiteboardItem> items)
        {
            // Wrappers are dropped only after base.RemoveItems, so lookups made during the base
            // removal still find them.
            base.RemoveItems(items);
            items.OfType<ICalculatable>().Each(RemoveCalculatableWrapper);
        }

        /// <summary>
        /// The child manager follows the items; the engine hears of each one through its wrapper.
        /// </summary>
        protected override CalculatableChildHider InitializeChildManager()
        {
            // Each callback maps the raw item to its wrapper before firing, so the engine only
            // ever sees wrappers.
            return new CalculatableChildHider(WhiteboardItems,
                calc => FireCalculatableAdded(LookupCalculatableWrapper(calc)),
                calc => FireCalculatableRemoved(LookupCalculatableWrapper(calc)),
                calc => FireCalculatableMoved(LookupCalculatableWrapper(calc)),
                true);
        }

        /// <summary>
        /// The children the engine calculates inside the component: those connected to the engine,
        /// in commit order, each as its wrapper.
        /// </summary>
        public override IEnumerable<ICalculatable> CalculatableChildren
            => CalculatablesConnectedToTheEngine.Select(LookupCalculatableWrapper).ToList();

        /// <summary>
        /// GetWrapper is dereferenced directly, so every calculatable item in WhiteboardItems needs
        /// a wrapper in the map when this is enumerated.
        /// </summary>
        protected virtual IEnumerable<ICalculatable> CalculatablesConnectedToTheEngine 
            => WhiteboardItems
                .OfType<ICalculatable>()
                .Where(
                    item =>
                    GetWrapper(item).IsConnectedToTheEngine);

        protected override void FireCalculatableAdded(ICalculatable calculatable)
        {
            var calc = calculatable as IOleBaseComponentCalculatableChild;
            if (DebugTools.AssertNotNull(calc).Failed)
            {
                return;
            }
            if (DebugTools.DevAssert(!calc.IsConnectedToTheEngine).Failed)
            {
                return;
            }
            // The flag is set before the base notification, so the connected list already includes
            // the item while listeners run. The assert above rejects a second add.
            calc.IsConnectedToTheEngine = true;
            base.FireCalculatableAdded(calculatable);
        }

        protected override void FireCalculatableRemoved(ICalculatable calculatable)
        {
            var calc = calculatable as IOleBaseComponentCalculatableChild;
            if (DebugTools.AssertNotNull(calc).Failed)
            {
                return;
            }
            if (DebugTools.DevAssert(calc.IsConnectedToTheEngine).Failed)
            {
                return;
            }
            // The base notification runs while the item still counts as connected, and the flag is
            // cleared afterwards.
            base.FireCalculatableRemoved(calculatable);
            calc.IsConnectedToTheEngine = false;
        }
        protected override void FireCalculatableMoved(ICalculatable calculatable)
        {
            var calc = calculatable as IOleBaseComponentCalculatableChild;
            if (DebugTools.AssertNotNull(calc).Failed)
            {
                return;
            }
            // Moves of items that are not connected are not passed on to the engine.
            if (calc.IsConnectedToTheEngine)
            {
                base.FireCalculatableMoved(calculatable);
            }
        }

        protected virtual ICalculatable LookupCalculatableWrapper(ICalculatable calc)
        {
            return GetWrapper(calc);
        }

        void HandleChildCalcHiddenStateChanged(ICalculatable calc, bool arg2)
        {
            if (calc is IOleBaseComponentCalculatableWrapper wrapper)
            {
                FireCalculatableHiddenStatusChanged(wrapper.WrappedCalculatable as ICalculationHideableChild);
            }
        }

        static void HandleContainerChildrenChanged()
        {
        }

        public override void SetIdentifierLabels(IDictionary<ResolvedId, string[]> idLabelMap)
        {
            // Not used for OLE models
            DebugTools.FailAssertion();
        }
        #endregion
    }
}
