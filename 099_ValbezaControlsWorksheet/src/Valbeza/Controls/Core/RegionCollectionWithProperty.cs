/*
 * Keeps a set of selected whiteboard regions and shows, as one set of properties, the formatting
 * values those regions share: number, matrix and text formats, proofing language, calculation
 * exclusion, plot settings and the OLE auto-resize state. Whenever the region collection changes,
 * HandleCollectionChanged recomputes every shared value from the affected regions. When a new
 * value is chosen, DispatchCommand runs a command on each region and then recomputes the one
 * shared value that command touched, often inside an undoable command. Edits made to the shared
 * TextFormat object are sent back to each region through OnTextFormattingChanged, one undoable
 * command per text format owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using JetBrains.Annotations;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.ExcelComponent;
using Valbeza.Controls.Text;
using Valbeza.Controls.Worksheet;
using Valbeza.Controls.Whiteboard;
using Valbeza.Core;
using Valbeza.Undo;
using Valbeza.Wpf;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// The dependency properties are shared with other owners through AddOwner, so the same
    /// property identities can be read on regions and on this aggregate; the remaining fields hold
    /// plain aggregate values that raise PropertyChanged instead.
    /// </summary>
    [Serializable]
    public class RegionCollectionWithProperty : DependencyObject, IRegionCollectionWithProperty, ICurrentNumberFormatProperty,
        INotifyPropertyChanged, ICurrentMatrixFormatProperty, ICurrentTextFormatProperty, IMathFormatElementCollection,
        IMathFormatOwner, ICurrentMathFormatProperty, ICurrentProofingLanguageProperty
    {
        #region Fields and DPs

        /// <summary>
        /// Cached once in the static constructor and passed to every AddOwner call.
        /// </summary>
        private static readonly Type _typeOfThis;
        public static readonly DependencyProperty TextFormatProperty;
        public static readonly DependencyProperty CalcIsDisabledProperty;
        public static readonly DependencyProperty ShowAxisExpressionsProperty;
        public static readonly DependencyProperty ShowTicksProperty;
        public static readonly DependencyProperty ShowNumbersProperty;
        public static readonly DependencyProperty PlotBackgroundTypeProperty;
        public static readonly DependencyProperty PlotCameraTypeProperty;
        /// <summary>
        /// The three format fields are written only through their properties, so every change
        /// raises PropertyChanged.
        /// </summary>
        private NumberFormat _currentNumberFormat;
        private MatrixFormat _currentMatrixFormat;
        private TextFormat _currentTextFormat;

        /// <summary>
        /// Never null: the constructor always assigns it, with an empty collection when the
        /// argument is null, and its RangeChanged event drives all recomputation.
        /// </summary>
        [NotNull] private readonly ObservableRangeCollection<IWhiteboardItem> _regions;
        /// <summary>
        /// Null when the regions are not all OLE objects or their auto-resize states differ.
        /// </summary>
        private bool? _oleObjectAutoResize;

        /// <summary>
        /// Only TextFormat gets new metadata, a change callback that rewires the FormatChanged
        /// subscription; the other properties keep the metadata of their original owners, whose
        /// registered defaults UpdateShowTicks and related methods read back.
        /// </summary>
        static RegionCollectionWithProperty()
        {
            _typeOfThis = typeof(RegionCollectionWithProperty);
            TextFormatProperty = Valbeza.Core.TextFormat.TextFormatProperty.AddOwner(_typeOfThis,
                new FrameworkPropertyMetadata(null, HandleTextFormatChanged));
            CalcIsDisabledProperty = AttachedProperties.CalcIsDisabledProperty.AddOwner(_typeOfThis);
            ShowAxisExpressionsProperty = PlotCommonProperties.ShowAxisExpressionsProperty.AddOwner(_typeOfThis);
            ShowTicksProperty = PlotCommonProperties.ShowTicksProperty.AddOwner(_typeOfThis);
            ShowNumbersProperty = PlotCommonProperties.ShowNumbersProperty.AddOwner(_typeOfThis);
            PlotBackgroundTypeProperty = AttachedProperties.PlotBackgroundTypeProperty.AddOwner(_typeOfThis);
            PlotCameraTypeProperty = AttachedProperties.PlotCameraTypeProperty.AddOwner(_typeOfThis);
        }

        public bool ShowAxisExpressions
        {
            get { return (bool) GetValue(ShowAxisExpressionsProperty); }
            set { SetValue(ShowAxisExpressionsProperty, value); }
        }
        public bool ShowTicks
        {
            get { return (bool) GetValue(ShowTicksProperty); }
            set { SetValue(ShowTicksProperty, value); }
        }
        public bool ShowNumbers
        {
            get { return (bool) GetValue(ShowNumbersProperty); }
            set { SetValue(ShowNumbersProperty, value); }
        }

        #endregion

        #region Properties

        public TextFormat TextFormat
        {
            get { return (TextFormat) GetValue(TextFormatProperty); }
            set { SetValue(TextFormatProperty, value); }
        }
        public bool CalcIsDisabled
        {
            get { return (bool) GetValue(CalcIsDisabledProperty); }
            set { SetValue(CalcIsDisabledProperty, value); }
        }
        public BackgroundTypeE PlotBackgroundType
        {
            get { return (BackgroundTypeE) GetValue(PlotBackgroundTypeProperty); }
            set { SetValue(PlotBackgroundTypeProperty, value); }
        }
        public CameraType3D PlotCameraType
        {
            get { return (CameraType3D) GetValue(PlotCameraTypeProperty); }
            set { SetValue(PlotCameraTypeProperty, value); }
        }

        /// <summary>
        /// Hidden from designer serialization; the value is recomputed from the regions and is not
        /// meant to be persisted.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NumberFormat CurrentNumberFormat
        {
            get { return _currentNumberFormat; }
            set
            {
                _currentNumberFormat = value;
                FirePropertyChanged(new PropertyChangedEventArgs(nameof(CurrentNumberFormat)));
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MatrixFormat CurrentMatrixFormat
        {
            get { return _currentMatrixFormat; }
            set
            {
                _currentMatrixFormat = value;
                FirePropertyChanged(new PropertyChangedEventArgs(nameof(CurrentMatrixFormat)));
            }
        }

        /// <summary>
        /// Mirrors the TextFormat dependency property: HandleTextFormatChanged copies TextFormat
        /// here so listeners of PropertyChanged also see the change.
        /// </summary>
        public TextFormat CurrentTextFormat
        {
            get { return _currentTextFormat; }
            set
            {
                _currentTextFormat = value;
                FirePropertyChanged(new PropertyChangedEventArgs(nameof(CurrentTextFormat)));
            }
        }

        /// <summary>
        /// Starts as XmlLanguage.Empty and becomes null once HandleCollectionChanged or
        /// DispatchCommand finds the regions have no common language.
        /// </summary>
        private XmlLanguage _currentProofingLanguage = XmlLanguage.Empty;
        public XmlLanguage CurrentProofingLanguage
        {
            get { return _currentProofingLanguage; }
            private set
            {
                _currentProofingLanguage = value;
                FirePropertyChanged(new PropertyChangedEventArgs(nameof(CurrentProofingLanguage)));
            }
        }

        #endregion Properties

        public RegionCollectionWithProperty([NotNull] IEnumerable<IWhiteboardItem> regions)
        {
            // We use "DebugTools.AssertNotNull(object, string, object[])" with a second argument so that Throw Exceptions
            // of debug tools are set to false the developer knows that we did expect a possible null arg.
            var ownsDebugTools = DebugTools.AssertNotNull(regions, null).Passed;
            // A null argument leaves the collection empty instead of throwing, so the later
            // aggregation runs over zero regions.
            _regions = ownsDebugTools ? new ObservableRangeCollection<IWhiteboardItem>(regions) : new ObservableRangeCollection<IWhiteboardItem>();
            // From here on every range change of the collection recomputes the shared values.
            _regions.RangeChanged += HandleCollectionChanged;
            // we need to call this explicitly because collections with a shared value don't fire an event
            // if the value is at it should be directly on construction
            HandleCollectionChanged(_regions, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, _regions));
        }

        /// <summary>
        /// Exposes the live collection, so the filtered views below always reflect its current
        /// contents.
        /// </summary>
        public IEnumerable<IWhiteboardItem> Regions
        {
            get { return _regions; }
        }

        /// <summary>
        /// Does nothing: the shared MathFormat is rebuilt from the regions in
        /// HandleCollectionChanged instead of reacting to format changes.
        /// </summary>
        public void HandleMathFormatChanged(DependencyPropertyChangedEventArgs e)
        {
            // nop
        }

        /// <summary>
        /// Replaced with a new instance on every collection change and set to null when no math
        /// format element has a format of its own.
        /// </summary>
        public MathFormat MathFormat { get; private set; }

        public MathFormat CurrentMathFormat
        {
            get { return MathFormat; }
            // Assignment is refused; the shared math format can only come from the regions.
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Lazy filters over the live collection; each enumeration sees the current regions.
        /// </summary>
        public IEnumerable<ICurrentMathFormatProperty> MathFormatElements
        {
            get { return Regions.OfType<ICurrentMathFormatProperty>(); }
        }

        public IEnumerable<IRichTextBase> TextBlocks
        {
            get { return Regions.OfType<IRichTextBase>(); }
        }

        /// <summary>
        /// Wraps one owner's change in an undoable command. The first run passes
        /// fromUserInteraction false and leaves the shared TextFormat alone because it already
        /// holds the new value; undo and redo pass true and then rebuild the shared TextFormat from
        /// all regions with no seed, updating the existing object with UpdateAccordingTo rather
        /// than replacing it, so its FormatChanged subscription stays in place.
        /// </summary>
        private static void SetTextFormatPropertyValueWithCommand(DependencyPropertyChangedEventArgs e,
            ITextFormatOwner owner, RegionCollectionWithProperty collection)
        {
            DelegateFunction0<bool> doFunc = () =>
            {
                // set the new value for all common regions
                owner.SetTextFormatPropertyValue(e.Property, e.NewValue, fromUserInteraction: false);
                return true;
            };
            Delegate0 undoFunc = () =>
            {
                // revert to old value
                owner.SetTextFormatPropertyValue(e.Property, e.OldValue, fromUserInteraction: true);
                // update common TextFormat to reflect old value
                collection.TextFormat.UpdateAccordingTo(GetTextFormat(collection._regions, null));
            };
            Delegate0 redo = () =>
            {
                // set new value
                owner.SetTextFormatPropertyValue(e.Property, e.NewValue, fromUserInteraction: true);
                // update common TextFormat to reflect new value
                collection.TextFormat.UpdateAccordingTo(GetTextFormat(collection._regions, null));
            };
            var commandInfo = "ApplyPropertyValueFormat";
            var cmd = new UndoableCommand(commandInfo, doFunc, undoFunc, redo);
            CommandBuffer.Execute(cmd);
        }

        /// <summary>
        /// Static callback for the TextFormat dependency property; it only forwards to the instance
        /// overload when the sender is this type.
        /// </summary>
        private static void HandleTextFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var oldFormat = args.OldValue as TextFormat;
            var newFormat = args.NewValue as TextFormat;
            var regions = d as RegionCollectionWithProperty;
            if (regions != null) regions.HandleTextFormatChanged(oldFormat, newFormat);
        }

        /// <summary>
        /// Moves the FormatChanged subscription from the old object to the new one so that only
        /// edits to the current shared TextFormat reach the regions, then mirrors the value into
        /// CurrentTextFormat.
        /// </summary>
        private void HandleTextFormatChanged(TextFormat oldFormat, TextFormat newFormat)
        {
            if(oldFormat != null)
            {
                oldFormat.FormatChanged -= OnTextFormattingChanged;
            }

            if(newFormat != null)
            {
                newFormat.FormatChanged += OnTextFormattingChanged;
            }
            CurrentTextFormat = TextFormat;
        }

        /// <summary>
        /// Sends one changed text format property to the regions, one undoable command per owner.
        /// </summary>
        private void OnTextFormattingChanged(DependencyPropertyChangedEventArgs eventArgs)
        {
            // Changes made while an undo or redo is running are not turned into new commands; the
            // commands being undone or redone already set the region values.
            if (EnvironmentScope.IsCurrentlyInsideUndoOrRedo)
                return;

            // All per-owner commands for one change are issued inside a single named command
            // scope.
            using (new CommandScope("SetTextFormatOnRegionCollectionCmd"))
            {
                foreach (IWhiteboardItem item in _regions)
                {
                    var textFormatOwner = item as ITextFormatOwner;
                    if (textFormatOwner != null)
                    {
                        SetTextFormatPropertyValueWithCommand(eventArgs, textFormatOwner, this);
                    }
                    else
                    {
                        // Items that are not owners themselves but contain whiteboard items get
                        // the change on their direct children that are owners; deeper nesting and
                        // items of other kinds are skipped.
                        var containerWithChildren = item as IWhiteboardControl;
                        if (containerWithChildren != null)
                        {
                            foreach (ITextFormatOwner child in containerWithChildren.WhiteboardItems.OfType<ITextFormatOwner>())
                            {
                                SetTextFormatPropertyValueWithCommand(eventArgs, child, this);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes every shared value. For an Add after earlier regions existed, the current
        /// shared values are used as seeds and only the new items are folded in; a Move changes
        /// nothing; any other action recomputes over the whole collection with no seeds. The
        /// MathFormat instance is replaced on every call, Move included.
        /// </summary>
        private void HandleCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var collection = default(System.Collections.IList);
            var defaultNumberFormat = default(NumberFormat);
            var defaultMatrixFormat = default(MatrixFormat);
            var defaultTextStyle = default(TextFormat);
            var defaultCalcIsDisabled = default(bool?);
            var defaultBackgroundState = default(BackgroundTypeE?);
            var defaultCameraState = default(CameraType3D?);
            var defaultShowAxisExpressions = default(bool?);
            var defaultLang = XmlLanguage.Empty;
            MathFormat = new MathFormat(this);

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add: // a single or potentially a bunch of regions are being added
                    // The constructor's call passes the whole collection as NewItems, so this
                    // difference is zero there and no seeds are taken. Example: 3 regions existed
                    // and 2 are added, 5 minus 2 is 3, so the old shared values seed the new
                    // result.
                    if (_regions.Count - e.NewItems.Count > 0)
                    {
                        defaultNumberFormat = CurrentNumberFormat;
                        defaultMatrixFormat = CurrentMatrixFormat;
                        defaultTextStyle = TextFormat;
                        defaultCalcIsDisabled = CalcIsDisabled;
                        defaultBackgroundState = PlotBackgroundType;
                        defaultCameraState = PlotCameraType;
                        // The previous OLE auto-resize state seeds GetOleObjectAutoResizeState
                        // through this variable.
                        defaultShowAxisExpressions = OleObjectAutoResize;
                        defaultLang = CurrentProofingLanguage;
                    }

                    collection = e.NewItems;
                    break;
                case NotifyCollectionChangedAction.Move: // nothing to do
                    break;
                default:
                    collection = _regions;
                    break;
            }

            if (collection != null)
            {
                // A null seed, meaning the earlier regions already had no common language, keeps
                // the result null. Otherwise the new regions' languages plus the seed (left out
                // when it is XmlLanguage.Empty) must all agree. Example: seed en-US and new
                // regions en-US and de-DE give null; seed en-US and one en-US region give en-US.
                CurrentProofingLanguage = defaultLang == null
                    ? null
                    : GetProofingLanguageForRegions(collection)
                        .Concat((defaultLang == XmlLanguage.Empty ? null : defaultLang).YieldOrEmpty())
                        .HasCommonValue(out var commonValue)
                        ? commonValue
                        : null;
                CurrentNumberFormat = NumberFormat.GetCommonNumberFormat(GetNumberFormatsForRegions(collection), defaultNumberFormat);
                CurrentMatrixFormat = MatrixFormat.GetCommonMatrixFormat(GetMatrixFormatsForRegions(collection), defaultMatrixFormat);
                TextFormat = GetTextFormat(collection, defaultTextStyle);
                CalcIsDisabled = GetCalcIsDisabled(collection, defaultCalcIsDisabled);
                PlotBackgroundType = GetPlotBackgroundType(collection, defaultBackgroundState);
                PlotCameraType = GetPlotCameraType(collection, defaultCameraState);
                // The three plot flags are recomputed from all plot regions in the collection, not
                // just the newly added ones.
                UpdateShowAxisExpressions();
                UpdateShowTicks();
                UpdateShowNumbers();
                OleObjectAutoResize = GetOleObjectAutoResizeState(collection, defaultShowAxisExpressions);

                // All is true on an empty sequence, so a collection with no math format elements
                // also ends up with a null MathFormat.
                if (MathFormatElements.All(mathFormatElement => mathFormatElement.CurrentMathFormat == null))
                {
                    MathFormat = null; //Missing element and set to default value. 
                }
            }
        }

        private void UpdateShowNumbers()
        {
            ShowNumbers = GetPlotsCommonState(plot => plot.ShowNumbers, (bool) ShowNumbersProperty.DefaultMetadata.DefaultValue);
        }

        private void UpdateShowTicks()
        {
            ShowTicks = GetPlotsCommonState(plot => plot.ShowTicks, (bool) ShowTicksProperty.DefaultMetadata.DefaultValue);
        }

        private void UpdateShowAxisExpressions()
        {
            ShowAxisExpressions = GetPlotsCommonState(plot => plot.ShowAxisExpressions, (bool) ShowAxisExpressionsProperty.DefaultMetadata.DefaultValue);
        }

        /// <summary>
        /// Asks the plot regions for one common value and falls back to the given default when they
        /// have none.
        /// </summary>
        private TValue GetPlotsCommonState<TValue>(Func<IPlotRegionCommonProperties, TValue> getState, TValue defaultValue)
        {
            return PlotRegions.GetCommonValue(getState, defaultValue);
        }

        /// <summary>
        /// Lazy filter over the live collection, evaluated on each use.
        /// </summary>
        [NotNull]
        private IEnumerable<IPlotRegionCommonProperties> PlotRegions
        {
            get { return _regions.OfType<IPlotRegionCommonProperties>(); }
        }

        /// <summary>
        /// Plot controls are given a clone with ExponentialThreshold set to 3, so the plot's own
        /// number format is not changed; other regions contribute their format as is, null
        /// included. The list is materialized so it is enumerated once.
        /// </summary>
        private static IEnumerable<NumberFormat> GetNumberFormatsForRegions(IList regions)
        {
            return regions
                .OfType<ICurrentNumberFormatProperty>()
                .Select(region =>
                 {
                     if (region is Plots.View.PlotControlBase && region.CurrentNumberFormat != null)
                     {
                         var clonedNumberFormat = region.CurrentNumberFormat.Clone();
                         clonedNumberFormat.ExponentialThreshold = 3;

                         return clonedNumberFormat;
                     }

                     return region.CurrentNumberFormat;

                 })
                .ToList();
        }

        /// <summary>
        /// When no region carries a proofing language, a single XmlLanguage.Empty is returned so
        /// the sequence is never empty.
        /// </summary>
        private static IEnumerable<XmlLanguage> GetProofingLanguageForRegions(IList regions)
        {
            var candidates = regions.OfType<ICurrentProofingLanguageProperty>();
            if (!candidates.IsNullOrEmpty())
                return candidates.Select(region => region.CurrentProofingLanguage);

            return XmlLanguage.Empty.Yield();
        }

        private static IEnumerable<MatrixFormat> GetMatrixFormatsForRegions(IList regions)
        {
            return regions
                .OfType<ICurrentMatrixFormatProperty>()
                .Select(region => region.CurrentMatrixFormat)
                .ToList();
        }

        /// <summary>
        /// Folds the regions' formats into one TextFormat, starting from tf: each text region
        /// contributes the format of its whole document, other regions their non-null
        /// CurrentTextFormat, and each step builds a new TextFormat from the item's format and the
        /// running result. Items of other kinds are skipped; with no matching items the seed is
        /// returned unchanged, null included.
        /// </summary>
        private static TextFormat GetTextFormat(IList regions, TextFormat tf)
        {
            foreach (IWhiteboardItem item in regions)
            {
                if (item is IRichTextBase)
                {
                    tf = new TextFormat((item as IRichTextBase).GetTextFormatForWholeDocument(), tf);
                }
                else
                {
                    if (item is ICurrentTextFormatProperty)
                    {
                        var region = item as ICurrentTextFormatProperty;

                        if (region.CurrentTextFormat != null)
                        {
                            tf = new TextFormat(region.CurrentTextFormat, tf);
                        }
                    }
                }
            }
            return tf;
        }

        /// <summary>
        /// A false seed wins outright. Otherwise the result is true only when every hideable child
        /// is hidden, and also when there are no hideable children, since All is true on an empty
        /// sequence.
        /// </summary>
        private static bool GetCalcIsDisabled(IList regions, bool? initialVal)
        {
            if (initialVal.HasValue && initialVal.Value == false)
                return false;
            return regions.OfType<ICalculationHideableChild>().All(hideable => hideable == null || hideable.HideFromCalculationContext);
        }

        /// <summary>
        /// Starting from the seed, the first region with a local background type fixes the value
        /// when the seed is null; any later local value that differs gives None. Example: seed
        /// null, local values X then X give X; X then Y give None; no local values at all give
        /// None.
        /// </summary>
        private static BackgroundTypeE GetPlotBackgroundType(IList regions, BackgroundTypeE? globalType)
        {
            // The plot may define a local BackgroundType which overrule the global state
            // if and only if the given state is not a none state (i.e. transparent background).
            if (globalType == BackgroundTypeE.None)
                return BackgroundTypeE.None;

            foreach (object region in regions)
            {
                var dependencyObject = region as DependencyObject;
                if (dependencyObject.HasLocalValue(AttachedProperties.PlotBackgroundTypeProperty))
                {
                    var regionType = AttachedProperties.GetPlotBackgroundType(dependencyObject);
                    if (globalType == null)
                    {
                        globalType = regionType;
                        continue;
                    }
                    if (globalType != regionType)
                    {
                        return BackgroundTypeE.None;
                    }
                }
            }
            if (globalType == null)
                return BackgroundTypeE.None;
            return globalType.Value;
        }

        /// <summary>
        /// Groups the regions' local camera types by value. Exactly one distinct value is returned
        /// when it matches the seed or the seed is null; no local values, several different values,
        /// or a mismatch fall back to the property's registered default. Example: seed null and two
        /// regions both local Z give Z; the same regions with a different seed give the default.
        /// </summary>
        private static CameraType3D GetPlotCameraType(IList regionsList, CameraType3D? globalValue)
        {
            var regionsWithLocalCameraType = regionsList
                .OfType<DependencyObject>()
                .Where(region => region.HasLocalValue(AttachedProperties.PlotCameraTypeProperty))
                .GroupBy(AttachedProperties.GetPlotCameraType);
            if (regionsWithLocalCameraType.Count() == 1)
            {
                var commonRegionsCameraValue = regionsWithLocalCameraType.First().Key;
                if (globalValue == null || commonRegionsCameraValue == globalValue.Value)
                    return commonRegionsCameraValue;
            }
            return (CameraType3D) AttachedProperties.PlotCameraTypeProperty.DefaultMetadata.DefaultValue;
        }

        /// <summary>
        /// Setting this marks the aggregate and every hideable region in one named command scope;
        /// reading it returns the shared CalcIsDisabled value.
        /// </summary>
        public bool HideFromCalculationContext
        {
            get { return CalcIsDisabled; }
            set
            {
                using (new CommandScope("Change HideFromCalculationContext"))
                {
                    CalcIsDisabled = value;

                    foreach (var region in _regions)
                    {
                        if (region is ICalculationHideableChild calculationHideableChild)
                        {
                            calculationHideableChild.HideFromCalculationContext = value;
                        }
                    }
                }
            }
        }

        public bool AtLeastOneItemImplementsIPlotRegionCommonProperties
        {
            get
            {
                return !PlotRegions.IsNullOrEmpty();
            }
        }

        /// <summary>
        /// Both checks are false for an empty collection because of the explicit count test.
        /// </summary>
        public bool AreAllMathRegions
        {
            get
            {
                return _regions.Count > 0 && _regions.All(region => region is ICalculatable || region is ICalculatableContainer);
            }
        }

        public bool AreAllTextRegions
        {
            get
            {
                return _regions.Count > 0 && _regions.All(region => region is IRichTextBase);
            }
        }

        public bool? OleObjectAutoResize
        {
            get { return _oleObjectAutoResize; }
            set
            {
                // Equal values return early so no PropertyChanged is raised.
                if (value == _oleObjectAutoResize)
                    return;
                _oleObjectAutoResize = value;
                FirePropertyChanged(new PropertyChangedEventArgs(nameof(OleObjectAutoResize)));
            }
        }

        /// <summary>
        /// Returns null when the list is empty, when any region is not an OLE object, or when the
        /// states differ. The seed, or else the first object's state, is the value compared
        /// against. Example: seed null and states true, true, false give null; seed true and states
        /// true, true give true.
        /// </summary>
        private static bool? GetOleObjectAutoResizeState(IList regionsList, bool? globalValue)
        {
            if (DebugTools.DevAssert(regionsList.Count > 0).Failed)
                return default;

            var oleObjects = regionsList.OfType<IOleObjectControl>();
            if (oleObjects.Count() != regionsList.Count)
                return default;

            var stateToCompare = globalValue ?? oleObjects.First().OleObjectAutoResize;
            var commonState = oleObjects
                .All(oleObjectControl => oleObjectControl.OleObjectAutoResize == stateToCompare)
                ? stateToCompare
                : (bool?) null;
            return commonState;
        }

        /// <summary>
        /// A null shared state, meaning mixed states or non-OLE regions, disables toggling;
        /// otherwise every OLE object must allow it.
        /// </summary>
        public bool CanToggleAutoResizeStateOfOleObjects()
        {
            if (OleObjectAutoResize == null)
                return false;

            var oleObjects = _regions.OfType<IOleObjectControl>();
            DebugTools.DevAssert(oleObjects.Count() == _regions.Count);

            return oleObjects.All(ole => ole.CanToggleAutoResize);
        }

        public bool CanResetSizeOfOleObjects()
        {
            return _regions.OfType<IOleObjectControl>().Any(ole => ole.CanResetSize);
        }

        public bool CanUpdateLinkOfOleObjects()
        {
            return _regions.OfType<IOleObjectControl>().Any(ole => ole.CanUpdateLink);
        }

        /// <summary>
        /// Each region is tried as the command target. With no regions All returns true, while
        /// CanExecuteOnAnyRegion returns false.
        /// </summary>
        public bool CanExecuteOnAllRegions(RoutedCommand command, object parameter)
        {
            if (command == null)
            {
                DebugTools.DevAssert(false);
                return false;
            }
            return _regions.All(region => command.CanExecute(parameter, region as IInputElement));
        }

        public bool CanExecuteOnAnyRegion(RoutedCommand command, object parameter)
        {
            if (command == null)
            {
                DebugTools.DevAssert(false);
                return false;
            }
            return _regions.Any(region => command.CanExecute(parameter, region as IInputElement));
        }

        /// <summary>
        /// Runs the command once per region and then refreshes only the shared value named by
        /// propertyForUpdate. A routed command gets each region as its target; any other command is
        /// simply executed once for each region with the same parameter.
        /// </summary>
        public void DispatchCommand(ICommand command, object parameter, PropertiesForUpdate propertyForUpdate)
        {
            if (command == null)
            {
                DebugTools.FailAssertion();
                return;
            }
            // The parameter is expected to be a SetPropertyValueCommandParameter for the
            // MatrixFormat, NumberFormat and MatrixFormat refresh cases, which read its property
            // name and value.
            var param = parameter as SetPropertyValueCommandParameter;

            using (new CommandScope(command.ToString()))
            {
                foreach (IWhiteboardItem item in _regions)
                {
                    if (propertyForUpdate.Equals(PropertiesForUpdate.MatrixFormat))
                    {
                        // For matrix formats the parameter is rebuilt for each region so it
                        // targets that region's own ResultMatrixFormat, keeping the property name
                        // and value; this requires every region to be a DependencyObject.
                        parameter = new SetPropertyValueCommandParameter((IPropertyAggregate)((DependencyObject)item).GetValue(AttachedProperties.ResultMatrixFormatProperty), param.PropertyName, param.DependencyPropVal, null);
                    }

                    var routedCommand = command as RoutedCommand;
                    if (routedCommand != null)
                    {
                        var textRegion = item as TextRegion;
                        // Selecting all text first makes a region format command apply to the
                        // whole text region and not to its current selection.
                        if (textRegion != null && propertyForUpdate == PropertiesForUpdate.RegionFormat)
                            textRegion.SelectAll();
                        routedCommand.Execute(parameter, item as IInputElement);
                    }
                    else
                    {
                        command.Execute(parameter);
                    }
                }

                switch (propertyForUpdate)
                {
                    // A null shared number format ends the method here; otherwise the common value
                    // of the one changed property is written into the existing format object by
                    // name, which does not raise PropertyChanged from this class.
                    case PropertiesForUpdate.NumberFormat:
                        if (CurrentNumberFormat == null)
                            return;
                        object value = GetNumberFormatsForRegions(_regions).GetCommonPropertyValueForList(null, param.PropertyName);
                        CurrentNumberFormat.SetValueByName(param.PropertyName, value);
                        break;
                    case PropertiesForUpdate.MatrixFormat:
                        if (CurrentMatrixFormat != null)
                        {
                            object value2 = GetMatrixFormatsForRegions(_regions).GetCommonPropertyValueForList(null, param.PropertyName);
                            CurrentMatrixFormat.SetValueByName(param.PropertyName, value2);
                        }
                        break;
                    case PropertiesForUpdate.Both:
                        CurrentNumberFormat = NumberFormat.GetCommonNumberFormat(GetNumberFormatsForRegions(_regions), null);
                        break;
                    case PropertiesForUpdate.TextFormat:
                        // Only the first text region's format is taken as the shared text format.
                        var region = _regions.FirstOrDefault(childRegion => childRegion is IRichTextBase);
                        if (region == null)
                            break;
                        CurrentTextFormat = ((ICurrentTextFormatProperty)(IRichTextBase)region).CurrentTextFormat;
                        break;
                    case PropertiesForUpdate.PlotBackgroundType:
                        PlotBackgroundType = GetPlotBackgroundType(_regions, null);
                        break;
                    case PropertiesForUpdate.CurrentProofingLanguage:
                        // The old language is captured before the command runs so undo can restore
                        // it; the do step recomputes the common language of all regions.
                        var oldLang = CurrentProofingLanguage;
                        var cmd = new UndoableCommand(
                            "SetCurrentProofingLanguageOnSelection",
                            () =>
                            {
                                // set the new value for all common regions
                                CurrentProofingLanguage = GetProofingLanguageForRegions(_regions).HasCommonValue(out var newLang) ? newLang : null;
                                return true;
                            },
                            () =>
                            { // revert to old value
                                CurrentProofingLanguage = oldLang;
                            });
                        CommandBuffer.Execute(cmd);
                        break;
                    case PropertiesForUpdate.PlotCameraType:
                        PlotCameraType = GetPlotCameraType(_regions, null);
                        break;
                    case PropertiesForUpdate.PlotShowAxisExpressions:
                        UpdateShowAxisExpressions();
                        break;
                    case PropertiesForUpdate.PlotShowTicks:
                        UpdateShowTicks();
                        break;
                    case PropertiesForUpdate.PlotShowNumbers:
                        UpdateShowNumbers();
                        break;
                    case PropertiesForUpdate.CalcIsDisabled:
                        CalcIsDisabled = GetCalcIsDisabled(_regions, null);
                        break;
                    case PropertiesForUpdate.RegionFormat:
                        // A TextFormat built from the current one is kept for undo; assigning
                        // TextFormat in either direction also runs HandleTextFormatChanged, which
                        // moves the FormatChanged subscription and updates CurrentTextFormat.
                        var oldFormat = new TextFormat(TextFormat);
                        var doFunc = new DelegateFunction0<bool>(() =>
                                                                 {
                                                                     // set the new value for all common regions 
                                                                     TextFormat = GetTextFormat(_regions, null);
                                                                     return true;
                                                                 });
                        var undoFunc = new Delegate0(() =>
                                                     {
                                                         // revert to old value
                                                         TextFormat = oldFormat;
                                                     });
                        var commandInfo = "UpdateCurrentTextFormat";
                        var undoCmd = new UndoableCommand(commandInfo, doFunc, undoFunc);
                        CommandBuffer.Execute(undoCmd);

                        break;
                    case PropertiesForUpdate.OleObjectAutoResize:
                        var autoResizeOldValue = OleObjectAutoResize;
                        // The new state is computed before the command is created, so do and redo
                        // always assign the same value.
                        var autoResizeNewValue = GetOleObjectAutoResizeState(_regions, null);
                        var setNewState = new DelegateFunction0<bool>(() =>
                                                                      {
                                                                          OleObjectAutoResize = autoResizeNewValue;
                                                                          return true;
                                                                      });
                        var setOldState = new Delegate0(() =>
                                                        {
                                                            OleObjectAutoResize = autoResizeOldValue;
                                                        });
                        CommandBuffer.Execute(new UndoableCommand("OleObjectAutoResizeOnSelection", setNewState, setOldState));
                        break;
                    case PropertiesForUpdate.RegionBorderVisibility:
                        // The set of regions is captured once so that undo toggles exactly the
                        // same regions back; the same toggle serves as do and undo because
                        // toggling twice restores the state.
                        var supportingRegions = GetSupportingRegionsBorder(_regions);

                        var toggleBorder = new DelegateFunction0<bool>(
                            () =>
                            {
                                ToggleSupportingRegionsBorder(supportingRegions);
                                return true;
                            });
                        var undoToggleBorder = new Delegate0(
                            () =>
                            {
                                ToggleSupportingRegionsBorder(supportingRegions);
                            });
                        var toggleBorderCmdInfo = "Toggle Region Border Visibility";
                        CommandBuffer.Execute(new UndoableCommand(toggleBorderCmdInfo, toggleBorder, undoToggleBorder));

                        break;
                    // The math format commands: the shared MathFormat reads its regions' formats.
                    case PropertiesForUpdate.None:
                    // Neither case needs a shared value to be refreshed.
                    case PropertiesForUpdate.All:
                        // Only the plot regions are resetting, so nothing to do here.
                        break;
                    default:
                        DebugTools.DevAssert(false);
                        break;
                }
            }
        }

        /// <summary>
        /// Collapsible areas toggle through their own border command and are removed from the list;
        /// the remaining DependencyObjects toggle the attached border property. The first region is
        /// then used to find the enclosing worksheet, which refreshes its border shown state; an
        /// empty list or a region outside a worksheet skips that refresh.
        /// </summary>
        private void ToggleSupportingRegionsBorder(ICollection<IWhiteboardItem> supportingRegions)
        {
            var dependencyObject = supportingRegions.Any() ? supportingRegions.First() as DependencyObject : null;
            DebugTools.DevAssert(dependencyObject != null, "dependencyObject is null");

            var collapsibleDocumentAreas = supportingRegions.OfType<ICollapsibleAreaControl>().ToList();
            if (collapsibleDocumentAreas.Any())
            {
                collapsibleDocumentAreas.Each(area => area.OnBorderVisibilityCommand());
                supportingRegions = supportingRegions.Where(region => !(region is ICollapsibleAreaControl)).ToList();
            }

            supportingRegions.OfType<DependencyObject>().Each(WhiteboardDependencyProperties.ToggleRegionBorderVisibility);

            var documentEditor = dependencyObject?.TryFindVisualAncestor<IWorksheetControl>(false);
            if (documentEditor == null)
                return;
            documentEditor.UpdateIsRegionBorderShownState();
        }

        /// <summary>
        /// A single region is always toggled, whether or not it supports a border. With several,
        /// only regions that support a border count: when all are visible or all hidden, all are
        /// toggled; when mixed, only the hidden ones are, so all end up visible. Example: two
        /// visible and one hidden give only the hidden one.
        /// </summary>
        private ICollection<IWhiteboardItem> GetSupportingRegionsBorder(
            ObservableRangeCollection<IWhiteboardItem> regions)
        {
            ICollection<IWhiteboardItem> regionBorderToggleItems = new List<IWhiteboardItem>();

            if (regions.Count() == 1)
            {
                regionBorderToggleItems.Add(regions.First());
            }
            else
            {
                var supportingItems = regions
                    ?.OfType<IWhiteboardItem>()
                    .Where(item => item.IsSupportingRegionBorder())
                    .ToList();

                // If more than 1 region are selected all borders will be toggled. 
                // Main exception: The borders of all regions are runtime hidden but not their supporting regions
                //                 Then the state will be toggled to on.
                if (supportingItems.All(item => !IsRegionBorderVisible(item))
                    || supportingItems.All(item => IsRegionBorderVisible(item)))
                {
                    supportingItems.Each(item => regionBorderToggleItems.Add(item));
                }
                else
                {
                    supportingItems.Each(item =>
                    {
                        if (!IsRegionBorderVisible(item))
                        {
                            regionBorderToggleItems.Add((item));
                        }
                    });
                }
            }

            return regionBorderToggleItems;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void FirePropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        /// <summary>
        /// Collapsible areas report their own flag; other regions read the attached property, and a
        /// region that is not a DependencyObject counts as not visible.
        /// </summary>
        internal static bool IsRegionBorderVisible(IWhiteboardItem item)
        {
            var collapsibleAreaControl = item as ICollapsibleAreaControl;
            if (collapsibleAreaControl != null)
                return collapsibleAreaControl.IsBorderVisible;

            var dependencyObject = item as DependencyObject;
            return dependencyObject != null && WhiteboardDependencyProperties.GetIsRegionBorderVisible(dependencyObject);
        }

    }
}
