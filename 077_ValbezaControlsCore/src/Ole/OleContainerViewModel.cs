/*
 * Wraps an OLE container model for data binding. It subscribes to the model's sync and async OLE
 * events, forwards the model's property-change notifications, and passes most properties and
 * creation calls straight through to the model. Its own logic is about sizing: a minimum size
 * derived from the model's automatic size, optional maximum sizes, and an auto-resize mode in
 * which the container keeps the OLE viewport's aspect ratio and only the diagonal length varies.
 * Size changes made by the user or by view updates go through CommandBuffer.Execute, with undo and
 * redo closures that replay a stored size or diagonal. Each creation path runs a post-creation
 * step that polls the visible size and may activate or deactivate the object.
 */
namespace Valbeza.Controls.Core.Ole
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using AttachedBehavior;
    using JetBrains.Annotations;
    using PersistentData;
    using Undo;

    #region class OleContainerViewModel

    /// <summary>
    ///     Base view model for OLE container models.
    /// </summary>
    public abstract class OleContainerViewModel<TModel, TIPublicModel, TPersistentData>
        : OleContainerViewModelBase, IOleContainerViewModel
        where TModel : OleContainerModel<TPersistentData>, TIPublicModel
        where TIPublicModel : IPublicOleContainerModel<TPersistentData>
        where TPersistentData : IOleObjectPersistentData
    {
        /// <summary>
        /// The wrapped model; nearly every property here reads and writes through it, so the model
        /// holds the actual state rather than this view model.
        /// </summary>
        protected readonly TModel Model;

        /// <summary>
        /// Exposes the same model instance under its public interface type, which the generic
        /// constraint guarantees TModel implements.
        /// </summary>
        public TIPublicModel PublicModel => this.Model;

        #region constructors and destructor

        /// <summary>
        /// Constructor
        /// </summary>
        protected OleContainerViewModel(TModel model, Size defaultMinSize)
        {
            // The model is stored before anything else because the handlers and the Width/Height
            // setters below all go through this.Model.
            this.Model = model;

            // The async handlers resize only when the model's AsyncUpdateVisibleSize is true, and
            // the sync handlers only when it is false, so exactly one path handles each view
            // change.
            model.OleViewChangedAsync += this.OnOleViewChangedAsync;
            model.OleSavedAsync += this.OnOleSavedAsync;
            model.OleEditingStartedAsync += this.OnOleEditingStartedAsync;
            model.OleEditingEndedAsync += this.OnOleEditingEndedAsync;

            model.OleViewChangedSync += this.OnOleViewChangedSync;
            model.OleSavedSync += this.OnOleSavedSync;
            // Model property changes are re-raised under the same name, so bindings to
            // pass-through properties such as AutoResize update.
            model.PropertyChanged += this.HandleModelPropertyChanged;

            // DefaultMinSize must be set before Width and Height below, because MinWidth and
            // MinHeight fall back to it while MinSizeValue is empty.
            this.DefaultMinSize = defaultMinSize;
            // Assigning the backing property directly skips the MinSize setter, so no MinWidth or
            // MinHeight notifications are raised during construction.
            this.MinSizeValue = Size.Empty;

            // Start at the minimum size
            this.Width = this.MinWidth;
            // Width and Height start at DefaultMinSize; both setters return early if the model
            // already holds that value.
            this.Height = this.MinHeight;

            // Binds the ToggleActiveState command so each execution flips between activating and
            // deactivating the object out of place.
            this.CreateCommandBinding(ToggleActiveState, _ => this.ToggleOutOfPlaceActiveState());
        }

        /// <summary>
        /// Forwards every model property change, after first recomputing size limits when the
        /// automatic size changed.
        /// </summary>
        private void HandleModelPropertyChanged(
            [CanBeNull] object sender,
            [NotNull] System.ComponentModel.PropertyChangedEventArgs args)
        {
            // The limits are recomputed before the notification is forwarded, so listeners to
            // AutomaticSize see MinSize, MaxWidth and MaxHeight already updated.
            if (args.PropertyName == "AutomaticSize")
            {
                this.UpdateContainerSizeIfNeeded();
            }
            this.OnPropertyChanged(args.PropertyName);
        }

        /// <summary>
        /// Delegates to the model. The auto-resize toggle, its undo and redo, and the saved handler
        /// all call it after changing size state.
        /// </summary>
        public void UpdateOleSizeIfNeeded()
        {
            this.Model.UpdateOleSizeIfNeeded();
        }

        /// <summary>
        /// Derives MinSize from the aspect ratio of AutomaticSize, clears the maximums, clamps the
        /// current size to the new limits, and then asks listeners to resize to fit.
        /// </summary>
        private void UpdateContainerSizeIfNeeded()
        {
            // The same constant serves as the floor for the short side and, doubled, as the length
            // of the long side of the minimum size.
            const double pxPerPt = 4.800000000000001;
            var automaticSize = this.AutomaticSize;
            // An empty automatic size, or one with a zero side, falls back to a square minimum.
            // This check comes before the aspect ratio is computed, so there is no division by
            // zero.
            if (automaticSize.IsEmpty ||
                DebugTools.DevAssert(automaticSize.Width != 0 && automaticSize.Height != 0).Failed)
            {
                // No max limits are reset in this branch, and the current size is not re-coerced;
                // only the minimum changes.
                this.MinSize = new Size(pxPerPt, pxPerPt);
            }
            else
            {
                // Establish restricted size based on preview size
                this.MaxWidth = Double.PositiveInfinity;
                // Maximums are lifted so the clamp below can only raise the size to the new
                // minimum and never shrink it.
                this.MaxHeight = Double.PositiveInfinity;
                // Example: an automatic size of 200x100 gives a ratio of 2. That takes the width
                // branch: width 9.6 and height max(4.8, 9.6/2)=4.8, so MinSize becomes 9.6x4.8.
                var aspectRatio = automaticSize.Width / automaticSize.Height;

                double width, height;
                // Equal sides take the else branch and give a 9.6x9.6 minimum.
                if (automaticSize.Width.IsGreaterThan(automaticSize.Height))
                {
                    const double minRange = 2 * pxPerPt;
                    width = minRange;
                    // The Math.Max floor keeps a very wide shape from getting a minimum height
                    // below pxPerPt.
                    height = Math.Max(pxPerPt, width / aspectRatio);
                }
                else
                {
                    const double minRange = 2 * pxPerPt;
                    height = minRange;
                    // Example: 100x400 gives a ratio of 0.25, so height is 9.6 and width is
                    // max(4.8, 2.4)=4.8.
                    width = Math.Max(pxPerPt, height * aspectRatio);
                }
                // The MinSize setter raises MinWidth and MinHeight notifications only for the
                // sides whose effective value changed.
                this.MinSize = new Size(width, height);

                // Resize container if needed
                this.CoerceAndUpdateSize(
                    new Size(this.Width, this.Height),
                    this.CalculateDiagonalLength(new Size(this.Width, this.Height)));
            }
            // Raised on both branches, including the empty fallback.
            this.RequestResizeToFit?.Invoke();
        }

        /// <summary>
        /// Reports whether the model's OLE site manager is running; PostCreation asserts this for
        /// linked objects.
        /// </summary>
        public bool IsOleSiteRunning => this.Model.IsOleSiteManagerRunning;

        /// <summary>
        /// Disposal is passed straight to the model owned by this view model.
        /// </summary>
        protected override void OnDispose()
        {
            this.Model.Dispose();
        }

        /// <summary>
        /// Derived classes can override this to control whether a user-driven deactivation asks the
        /// model to take a lock. OleForceClose always takes it.
        /// </summary>
        protected virtual bool MustTakeLockOnUserDeactivation => true;

        /// <summary>
        /// Raises BeforeActiveStateToggled first so subscribers can act before the state flips,
        /// then activates or deactivates depending on the current out-of-place state.
        /// </summary>
        protected void ToggleOutOfPlaceActiveState()
        {
            this.BeforeActiveStateToggled?.Invoke();

            if (!this.IsOutOfPlaceActive)
            {
                // Activation from the toggle passes show: false.
                this.Model.Activate(show: false);
            }
            else
            {
                this.Model.Deactivate(this.MustTakeLockOnUserDeactivation);
            }
        }

        public void AbortDeactivate() => this.Model.AbortDeactivate();

        #endregion constructors and destructor

        #region methods

        /// <summary>
        /// Out-of-place activity is read from the model each time, so the gray overlay and the
        /// toggle always reflect the model's current state.
        /// </summary>
        public bool IsOutOfPlaceActive => this.Model.IsOutOfPlaceActive;

        /// <summary>
        /// IsCreated is an alias of SiteCreated; GrayVisibility uses it.
        /// </summary>
        public bool IsCreated => this.SiteCreated;

        internal IntPtr CreateHBitmap(Int32Rect rect, IntPtr winHandle) =>
            this.Model.CreateHBitmap(rect, winHandle);

        // Public properties

        [UsedImplicitly]
        public MessageList MessageList
        {
            get => this.Model.MessageList;
            set => this.Model.MessageList = value;
        }

        /// <summary>
        /// The setter is protected; outside code changes auto-resize only through
        /// ExecutedToggleOleAutoResize, which records undo.
        /// </summary>
        public bool AutoResize
        {
            get => this.Model.AutoResize;
            protected set => this.Model.AutoResize = value;
        }

        /// <summary>
        /// The viewport size gives the aspect ratio for auto-resize; an empty value disables
        /// auto-resize coercion and reset.
        /// </summary>
        public Size OleViewportSize
        {
            get => this.Model.OleViewportSize;
            protected set => this.Model.OleViewportSize = value;
        }

        public Size AutomaticSize => this.Model.AutomaticSize;

        public bool SiteCreated => this.Model.SiteCreated;
        public string WorksheetName
        {
            get => this.Model.WorksheetName;
            private set => this.Model.WorksheetName = value;
        }

        private string DisplayFilePath
        {
            get => this.Model.DisplayFilePath;
            set => this.Model.DisplayFilePath = value;
        }

        #region protocol support

        public void ClearMessage(MessageCategory category)
        {
            this.Model.ClearMessage(category);
        }

        public void SetMessage(
            MessageCategory category, NodeMessageAdornerType type, string messageKey)
        {
            this.Model.SetMessage(category, type, messageKey);
        }

        /// <summary>
        /// Handles the async view-changed event. It resizes only when the model uses async
        /// visible-size updates, and without asserting, then always raises ViewChangedAsync.
        /// </summary>
        protected virtual void OnOleViewChangedAsync()
        {
            DebugTools.LogData("OleContainerViewModel.OnOleViewChangedAsync: Start");
            if (this.Model.AsyncUpdateVisibleSize)
            {
                this.AttemptUpdatingSizeOnViewChanged(assert:false);
            }
            this.ViewChangedAsync?.Invoke();
        }

        /// <summary>
        /// After an async save, the OLE size is refreshed only for a non-empty class ID that passes
        /// OleUtils' supported-class check while the object is active out of place. SavedAsync is
        /// raised in every case.
        /// </summary>
        protected virtual void OnOleSavedAsync()
        {
            var classId = this.Model.ClassId;
            if (classId != Guid.Empty &&
                OleUtils.IsSupportedExcelGuid(classId) &&
                this.Model.IsOutOfPlaceActive)
            {
                this.UpdateOleSizeIfNeeded();
            }

            this.SavedAsync?.Invoke();
        }

        /// <summary>
        /// Started and ended editing both only re-raise GrayVisibility, so bindings re-read it
        /// against the model's current active state.
        /// </summary>
        protected virtual void OnOleEditingStartedAsync()
        {
            this.FireGrayVisibilityChanged();
        }

        protected virtual void OnOleEditingEndedAsync()
        {
            this.FireGrayVisibilityChanged();
        }

        /// <summary>
        /// Sync counterpart of the async view-changed handler. Here a failed non-waiting poll of
        /// the visible size triggers an assertion.
        /// </summary>
        protected virtual void OnOleViewChangedSync()
        {
            DebugTools.LogData("OleContainerViewModel.OnOleViewChangedSync: Start");
            if (!this.Model.AsyncUpdateVisibleSize)
            {
                this.AttemptUpdatingSizeOnViewChanged(assert:true);
            }
            this.ViewChangedSync?.Invoke();
        }

        /// <summary>
        /// Polls the visible size without forcing it and, when auto-resize is on, records any
        /// resulting change of diagonal as an undoable command.
        /// </summary>
        protected void AttemptUpdatingSizeOnViewChanged(bool assert)
        {
            // The size is captured before the poll, so it can be compared with the size read again
            // after the poll.
            var oldSize = new Size(this.Width, this.Height);
            // The viewport size is also read before the poll; an empty one at that point ends the
            // method even if the poll succeeds.
            var oleViewportSize = this.OleViewportSize;
            if (!this.Model.AttemptGetVisibleSize(forceAction: false))
            {
                if (assert)
                {
                    DebugTools.FailAssertion("Failed polling OLE visible size without waiting");
                }
                return;
            }

            // Without auto-resize, or without a viewport ratio, the undo closures could not
            // rebuild a size from a diagonal, so nothing is recorded.
            if (!this.AutoResize || oleViewportSize.IsEmpty)
            {
                return;
            }

            var newSize = new Size(this.Width, this.Height);
            var diagonalForUndo = this.CalculateDiagonalLength(oldSize);
            var diagonalForRedo = this.CalculateDiagonalLength(newSize);
            // An unchanged diagonal means the poll did not resize the container, so no command is
            // recorded.
            if (diagonalForUndo.IsEqualTo(diagonalForRedo))
            {
                return;
            }

            // The resize has already happened when this runs, so execute just returns true. Undo
            // and redo pass Size.Empty because, with auto-resize on, CoerceSize ignores the size
            // and rebuilds it from the viewport ratio and the stored diagonal.
            CommandBuffer.Execute(
                "OnOleViewChangedSync on OleObject",
                execute: () => true,
                undo: () => this.CoerceAndUpdateSize(Size.Empty, diagonalForUndo),
                redo: () => this.CoerceAndUpdateSize(Size.Empty, diagonalForRedo)
            );
        }

        protected virtual void OnOleSavedSync()
        {
            this.SavedSync?.Invoke();
        }

        /// <summary>
        /// Deactivates with the lock taken, unlike the user toggle, which uses
        /// MustTakeLockOnUserDeactivation.
        /// </summary>
        internal void OleForceClose()
        {
            this.Model.Deactivate(takeLock: true);
        }

        #endregion

        #region IRegionPersistentData methods

        /// <summary>
        /// Copies the incoming data into the model first, so the model's own
        /// SetRegionPersistentData runs against the updated state.
        /// </summary>
        public virtual System.Collections.Generic.IList<Valbeza.Serialization.IRegionPersistentData> SetRegionPersistentData(
            Valbeza.Serialization.IDeS11NProvider d11NProvider, TPersistentData data)
        {
            this.Model.CopyFrom(data, false);

            return this.Model.SetRegionPersistentData(d11NProvider, data);
        }

        public virtual TPersistentData GetRegionPersistentData(
            Valbeza.Serialization.IS11NProvider s11NProvider, string uniqueId, Action onServerBusy)
        {
            return this.Model.GetRegionPersistentData(s11NProvider, uniqueId, onServerBusy);
        }

        #endregion

        // Commands

        public void ExecutedToggleOleAutoResize(object parameter)
        {
            var oldValue = this.AutoResize;
            // A bool parameter sets the value explicitly; any other parameter, including null,
            // inverts the current value.
            var newValue = parameter is bool ? (bool) parameter : !oldValue;
            if (oldValue == newValue)
            {
                return;
            }

            var oldSize = new Size(this.Width, this.Height);
            var newSize = Size.Empty;
            // These are filled inside execute and then captured by the undo and redo closures,
            // which run only after execute succeeds.
            var diagonalForUndo = double.NaN;
            var diagonalForRedo = double.NaN;
            CommandBuffer.Execute(
                "ToggleOleObjectAutoResize on OleObject",
                execute: () =>
                {
                    // If the viewport size is empty, a forced poll is tried; the command is
                    // abandoned only when that poll also fails. A non-empty viewport skips the
                    // poll entirely.
                    if (DebugTools.DevAssert(!this.OleViewportSize.IsEmpty).Failed &&
                        !this.Model.AttemptGetVisibleSize(forceAction: true))
                    {
                        return false;
                    }

                    diagonalForUndo = this.CalculateDiagonalLength(oldSize);
                    // AutoResize is set before UpdateOleSizeIfNeeded so the model resizes under
                    // the new mode; the resulting size is read back afterwards as the redo target.
                    this.AutoResize = newValue;
                    this.UpdateOleSizeIfNeeded();
                    newSize = new Size(this.Width, this.Height);
                    diagonalForRedo = this.CalculateDiagonalLength(newSize);
                    return true;
                },
                undo: () =>
                {
                    // AutoResize is restored before coercing, so CoerceSize picks the matching
                    // branch: the stored size when it is off, and the viewport ratio at the stored
                    // diagonal when it is on.
                    this.AutoResize = oldValue;
                    this.CoerceAndUpdateSize(oldSize, diagonalForUndo);
                    this.UpdateOleSizeIfNeeded();
                },
                redo: () =>
                {
                    this.AutoResize = newValue;
                    this.CoerceAndUpdateSize(newSize, diagonalForRedo);
                    this.UpdateOleSizeIfNeeded();
                });
        }

        /// <summary>
        /// Once set by ForceGrayVisibility, nothing in this class clears it, so the overlay stays
        /// visible from then on.
        /// </summary>
        private bool _forceGrayVisibility = false;

        internal void ForceGrayVisibility()
        {
            this._forceGrayVisibility = true;
            this.FireGrayVisibilityChanged();
        }

        /// <summary>
        /// Visible when forced, or when the object is created and active out of place; collapsed
        /// otherwise.
        /// </summary>
        public Visibility GrayVisibility => this._forceGrayVisibility ||
                                            (this.IsCreated && this.IsOutOfPlaceActive)
            ? Visibility.Visible
            : Visibility.Collapsed;

        private void FireGrayVisibilityChanged()
        {
            this.OnPropertyChanged(PropertyNames.GrayVisibility);
        }

        public IOleSizeData SizeDataForXamlSerialization
        {
            get => this.Model.SizeDataForXamlSerialization;
            set => this.Model.SizeDataForXamlSerialization = value;
        }

        // Commands

        public virtual bool CreateOleWithDialog(
            IntPtr winHandler, string dialogTitle, string oleContainerPath,
            out bool isNew, out bool isLink, out bool isCanceled)
        {
            // On success, a newly created object is activated; a linked one is deactivated
            // instead.
            var result = this.Model.CreateOleWithDialog(
                winHandler, dialogTitle, oleContainerPath,
                out isNew, out isLink, out isCanceled);
            if (result)
            {
                this.PostCreation(activate: isNew, isLink: isLink, isNew: isNew);
            }
            return result;
        }

        public virtual bool CreateOleFromProgId(string progId, bool activate, string oleContainerPath)
        {
            // Objects created from a ProgID are always treated as new and unlinked; whether to
            // activate is up to the caller.
            var result = this.Model.CreateOleFromProgId(progId, oleContainerPath);
            if (result)
            {
                this.PostCreation(activate, isLink: false, isNew: true);
            }
            return result;
        }

        public virtual bool CreateOleFromFile(string filePath, bool link, string oleContainerPath)
        {
            // Objects created from a file are never activated here; link decides whether
            // PostCreation deactivates them.
            var result = this.Model.CreateOleFromFile(filePath, link, oleContainerPath);
            if (result)
            {
                this.PostCreation(activate: false, isLink: link, isNew: false);
            }
            return result;
        }

        /// <summary>
        /// Creates a windowless OLE object instance within the view model context.
        /// </summary>
        /// <returns>True if the object was created, false otherwise</returns>
        public bool CreateWindowlessOle()
        {
            // This runs the regular post-creation step through CreateOleFromProgId and then the
            // windowless one, so both run on success.
            var result = this.CreateOleFromProgId(progId: this.Model.ProgId, activate: false, null);
            if (result)
            {
                this.PostCreationWindowless();
            }
            return result;
        }

        /// <summary>
        /// Called after an OLE object is created in a windowless manner within the
        /// view model (ie, there's no user input)
        /// </summary>
        protected virtual void PostCreationWindowless()
        {
            // Derived classes supply EstablishInitialSize; its returned size is not used here.
            this.EstablishInitialSize();
        }

        /// <summary>
        /// Runs the overridable PostCreation(isNew) step, then deactivates linked objects with the
        /// lock, and finally activates if requested and not already active.
        /// </summary>
        private void PostCreation(bool activate, bool isLink, bool isNew)
        {
            this.PostCreation(isNew);

            if (isLink)
            {
                DebugTools.DevAssert(this.Model.IsOleSiteManagerRunning);
                DebugTools.DevAssert(!this.IsOutOfPlaceActive);
                DebugTools.DevAssert(!activate);
                // A linked object must not be active and must not be asked to activate, so the
                // activation check below does nothing for links.
                this.Model.Deactivate(takeLock: true);
            }

            if (activate && !this.IsOutOfPlaceActive)
            {
                // isNew is passed as the Activate argument, which ToggleOutOfPlaceActiveState
                // passes as show, so only new objects are activated with it set.
                this.Model.Activate(isNew);
            }
        }

        /// <summary>
        /// Called after an OLE object is created.
        /// </summary>
        /// <param name="isNew">
        ///     True if the object is new and had just been created.
        /// </param>
        protected virtual void PostCreation(bool isNew)
        {
            // Runs before any activation in the caller, so the object is expected to be inactive.
            // The visible-size poll does not wait, and its failure is reported without throwing.
            DebugTools.DevAssert(!this.IsOutOfPlaceActive, "Object shouldn't be active");
            if (!this.Model.AttemptGetVisibleSize(forceAction: false))
            {
                DebugTools.FailAssertionDoNotThrow("VisibleSize shouldn't be empty");
            }
        }

        public void UpdateLink()
        {
            this.Model.UpdateLink();
        }

        // If value is the same, we don't want to do anything.
        public double Height
        {
            get => this.Model.Height;
            set
            {
                // The equality check prevents a notification and a model write when coercion
                // produces the current value, for example during undo of an unchanged side.
                if (this.Model.Height.IsEqualTo(value))
                {
                    return;
                }
                // With a strict minimum, values below MinHeight are asserted against but still
                // written.
                if (this.IsStrictMinSize)
                {
                    DebugTools.DevAssert(value.IsGreaterThanOrEqual(this.MinHeight));
                }
                this.Model.Height = value;
                this.OnPropertyChanged(PropertyNames.Height);
            }
        }

        // If value is the same, we don't want to do anything.
        public double Width
        {
            get => this.Model.Width;
            set
            {
                // Same rules as Height: no-op on equal values, and an assertion against MinWidth
                // when the minimum is strict.
                if (this.Model.Width.IsEqualTo(value))
                {
                    return;
                }
                if (this.IsStrictMinSize)
                {
                    DebugTools.DevAssert(value.IsGreaterThanOrEqual(this.MinWidth));
                }
                this.Model.Width = value;
                this.OnPropertyChanged(PropertyNames.Width);
            }
        }

        #region min and max size

        /// <summary>
        /// Used as MinSize whenever MinSizeValue is empty; it is set only in the constructor.
        /// </summary>
        public Size DefaultMinSize { get; private set; }

        /// <summary>
        /// The explicit minimum, kept separate so that Size.Empty can mean "use the default".
        /// </summary>
        internal Size MinSizeValue { get; private set; }

        /// <summary>
        /// Virtual so derived classes can turn off the minimum-size assertions in the Width and
        /// Height setters.
        /// </summary>
        protected virtual bool IsStrictMinSize => true;

        public bool IsOleAppSupportZoom => this.Model.IsOleAppSupportZoom;

        public virtual Size MinSize
        {
            get
            {
                // Example: with no explicit minimum and a default of 20x20, MinWidth and MinHeight
                // both report 20.
                return this.MinSizeValue.IsEmpty ? this.DefaultMinSize : this.MinSizeValue;
            }
            protected internal set
            {
                // The comparison is with the explicit value, not the effective one; setting
                // Size.Empty clears the override and falls back to the default.
                if (value.IsEqualTo(this.MinSizeValue))
                {
                    return;
                }

                var oldMinWidth = this.MinWidth;
                var oldMinHeight = this.MinHeight;
                this.MinSizeValue = value;
                // Notifications are driven by the effective minimum. Changing the override from
                // empty to a value equal to the default raises nothing.
                var minWidthChanged = oldMinWidth != this.MinWidth;
                var minHeightChanged = oldMinHeight != this.MinHeight;

                if (minWidthChanged)
                {
                    this.OnPropertyChanged(PropertyNames.MinWidth);
                }

                if (minHeightChanged)
                {
                    this.OnPropertyChanged(PropertyNames.MinHeight);
                }
            }
        }

        public double MinHeight => this.MinSize.Height;

        public double MinWidth => this.MinSize.Width;

        /// <summary>
        /// Starts at positive infinity (see the field initializers) and is reset to infinity
        /// whenever a non-empty automatic size is applied.
        /// </summary>
        public double MaxHeight
        {
            get => this._maxHeight;
            set
            {
                if (this._maxHeight.IsEqualTo(value))
                {
                    return;
                }
                this._maxHeight = value;
                this.OnPropertyChanged(PropertyNames.MaxHeight);
            }
        }

        public double MaxWidth
        {
            get => this._maxWidth;
            set
            {
                if (this._maxWidth.IsEqualTo(value))
                {
                    return;
                }
                this._maxWidth = value;
                this.OnPropertyChanged(PropertyNames.MaxWidth);
            }
        }

        #endregion

        /// <summary>
        /// A fake viewport size gives no reliable ratio, so auto-resize can't be toggled while the
        /// model reports one.
        /// </summary>
        public bool CanToggleAutoResize => !this.HasFakeOleViewportSize;

        /// <summary>
        /// Reset needs a real target, so it is offered only when the viewport size is non-empty.
        /// </summary>
        public bool CanResetSize => !this.OleViewportSize.IsEmpty;

        public bool CanUpdateLink => true;

        /// <summary>
        /// Resets the OLE object to its OLE viewport size.
        /// </summary>
        public void ExecutedOleResetSize()
        {
            // The undo diagonal is computed from the size before any polling, so undo returns to
            // the size the user saw.
            if (DebugTools.DevAssert(!this.OleViewportSize.IsEmpty).Failed)
            {
                return;
            }

            var oldSize = new Size(this.Width, this.Height);
            var newSize = Size.Empty;
            var diagonalForUndo = this.CalculateDiagonalLength(oldSize);
            var diagonalForRedo = double.NaN;

            CommandBuffer.Execute(
                "OleResetSize on OleObject",
                execute: () =>
                {
                    // A fake or empty viewport forces a poll; the command is dropped if the
                    // viewport is still empty afterwards.
                    if (this.HasFakeOleViewportSize || DebugTools.DevAssert(!this.OleViewportSize.IsEmpty).Failed)
                    {
                        this.Model.AttemptGetVisibleSize(forceAction: true);
                        if(this.OleViewportSize.IsEmpty)
                        {
                            return false;
                        }
                    }

                    // The diagonal of the viewport itself is passed, so with auto-resize on the
                    // result is the viewport size; with it off the size is used as given. Both are
                    // then clamped to min and max.
                    this.CoerceAndUpdateSize(
                        this.OleViewportSize, this.CalculateDiagonalLength(this.OleViewportSize));
                    newSize = new Size(this.Width, this.Height);
                    // Example: a viewport of 300x400 within the limits gives a new size of 300x400
                    // and a redo diagonal of 500.
                    diagonalForRedo = this.CalculateDiagonalLength(newSize);

                    // Force commit only if needed
                    return this.AutoResize
                        ? !diagonalForUndo.IsEqualTo(diagonalForRedo)
                        : !oldSize.IsEqualTo(new Size(this.Width, this.Height));
                },
                undo: () => this.CoerceAndUpdateSize(oldSize, diagonalForUndo),
                redo: () => this.CoerceAndUpdateSize(newSize, diagonalForRedo)
            );
        }

        /// <summary>
        /// Notification names; each constant's value equals its own name through nameof, so they
        /// match the property names used in OnPropertyChanged.
        /// </summary>
        public static class PropertyNames
        {
            public const string AutoResize = nameof(AutoResize);
            public const string AutomaticSize = nameof(AutomaticSize);
            public const string GrayVisibility = nameof(GrayVisibility);
            public const string Height = nameof(Height);
            public const string Width = nameof(Width);
            public const string MinHeight = nameof(MinHeight);
            public const string MinWidth = nameof(MinWidth);
            public const string MaxHeight = nameof(MaxHeight);
            public const string MaxWidth = nameof(MaxWidth);
        }

        #endregion

        #region implementation

        /// <summary>
        /// Derived classes pick and apply the initial size; PostCreationWindowless calls this.
        /// </summary>
        public abstract Size EstablishInitialSize();

        public event Action ViewChangedSync;

        public event Action ViewChangedAsync;

        public event Action SavedSync;

        public event Action SavedAsync;

        /// <summary>
        /// Raised at the end of every UpdateContainerSizeIfNeeded so the view can fit itself to the
        /// new limits.
        /// </summary>
        public event Action RequestResizeToFit;

        #region IOleContainerViewModel

        public event Action BeforeActiveStateToggled;

        #endregion

        private double _maxHeight = Double.PositiveInfinity;
        private double _maxWidth = Double.PositiveInfinity;

        /// <summary>
        /// True when the model's viewport size is not a measured one; it blocks the auto-resize
        /// toggle and makes reset force a poll first.
        /// </summary>
        protected bool HasFakeOleViewportSize => this.Model.HasFakeOleViewportSize;

        /// <summary>
        /// Coerces a given size. Without auto resize the given size is used; with auto
        /// resize the OLE viewport's aspect ratio is scaled to the given diagonal.
        /// </summary>
        /// <param name="size">
        /// The size to be coerced.
        /// </param>
        /// <param name="diagonal">
        /// The length of the diagonal that the new size must obey to. Ignored unless
        /// auto resize is on.
        /// </param>
        /// <returns>
        /// The coerced size restricted to the min and max size, or an empty size.
        /// </returns>
        protected Size CoerceSize(Size size, double diagonal)
        {
            // An empty result means "leave the size unchanged"; CoerceAndUpdateSize relies on
            // that.
            var gSize = Size.Empty;
            if (!this.AutoResize)
            {
                if (DebugTools.DevAssert(!size.IsEmpty).Passed)
                {
                    gSize = size;
                }
            }
            else if (DebugTools.DevAssert(diagonal.IsValid() && !this.OleViewportSize.IsEmpty).Passed)
            {
                gSize = this.CalculateSize(this.OleViewportSize, diagonal);
            }

            return !gSize.IsEmpty ? this.ApplySizeRestrictions(gSize) : gSize;
        }
        /// <summary>
        /// The minimum is applied before the maximum, so if a max is below its min the max wins.
        /// Example: a width of 5 with MinWidth 9.6 and MaxWidth infinity becomes 9.6.
        /// </summary>
        protected Size ApplySizeRestrictions(Size size) =>
            new Size(
                Math.Min(this.MaxWidth, Math.Max(this.MinWidth, size.Width)),
                Math.Min(this.MaxHeight, Math.Max(this.MinHeight, size.Height)));

        /// <summary>
        /// Coerces the given size and updates this class'es height and width if the coerced
        /// size isn't empty.
        /// </summary>
        /// <param name="size">
        /// The size to force. See <see cref="CoerceSize"/> for more details.
        /// </param>
        /// <param name="diagonal">
        /// The diagonal length. See <see cref="CoerceSize"/> for more details.
        /// </param>
        private void CoerceAndUpdateSize(Size size, double diagonal)
        {
            // Width is assigned before Height, and each setter raises its own notification, so
            // listeners can briefly see the new width with the old height.
            var oleSize = this.CoerceSize(size, diagonal);
            if (oleSize.IsEmpty)
            {
                return;
            }
            this.Width = oleSize.Width;
            this.Height = oleSize.Height;
        }

        /// <summary>
        /// Returns the diagonal length for a given size.
        /// </summary>
        /// <param name="size">
        /// The specified size.
        /// </param>
        /// <returns>
        /// The diagonal length of the given size.
        /// </returns>
        protected double CalculateDiagonalLength(Size size) =>
            Math.Sqrt(Math.Pow(size.Width, 2) + Math.Pow(size.Height, 2));

        /// <summary>
        /// Returns a new size with the aspect ratio of the given size and the specified diagonal.
        /// </summary>
        /// <param name="size">
        /// The size to be resized.
        /// </param>
        /// <param name="diagonal">
        /// The length of the new diagonal to be used.
        /// </param>
        /// <returns>
        /// A new size to the given diagonal obeying the same ratio from the given size.
        /// </returns>
        protected Size CalculateSize(Size size, double diagonal)
        {
            // Solves w/h = ratio and w^2+h^2 = diagonal^2 for h. Example: a 4x3 size with diagonal
            // 10 gives ratio 1.333 and h = sqrt(100/2.778) = 6, so the result is 8x6.
            var ratio = size.Width / size.Height;
            var newSize =
                Math.Sqrt(Math.Pow(diagonal, 2) / (Math.Pow(ratio, 2) + 1));
            return new Size(ratio * newSize, newSize);
        }

        public virtual void OnWorksheetPropertiesChanged(
            [NotNull] string[] propertyNames,
            [NotNull] IWorksheetProperties oldProperties,
            [NotNull] IWorksheetProperties newProperties)
        {
            // Only WorksheetName and DisplayFilePath are handled; other names are ignored, and
            // each value is taken from newProperties and written through to the model.
            var names = propertyNames;
            if (names.Contains("WorksheetName"))
            {
                this.WorksheetName = newProperties.WorksheetName;
            }
            if (names.Contains("DisplayFilePath"))
            {
                this.DisplayFilePath = newProperties.DisplayFilePath;
            }
        }

        #endregion implementation
    }
    #endregion
}
