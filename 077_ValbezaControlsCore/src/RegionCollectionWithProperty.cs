using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using JetBrains.Annotations;
using Valbeza.Calculation.Core;
using Valbeza.Core;
using Valbeza.Undo;
using Valbeza.Wpf;

namespace Valbeza.Controls.Core;

/// <summary>
/// A collection for regions used for group editing.
/// </summary>
[Serializable]
public class RegionCollectionWithProperty : DependencyObject,
    IRegionCollectionWithProperty, ICurrentNumberFormatProperty, ICurrentMatrixFormatProperty,
    ICurrentTextFormatProperty, IMathFormatElementCollection, IMathFormatOwner, ICurrentMathFormatProperty,
    INotifyPropertyChanged
{
    public RegionCollectionWithProperty([NotNull] IEnumerable<IWhiteboardItem> regions)
    {
        _regions = DebugTools.AssertNotNull(regions).Passed
            ? new ObservableCollection<IWhiteboardItem>(regions)
            : new ObservableCollection<IWhiteboardItem>();

        _regions.CollectionChanged += HandleCollectionChanged;
        // Replays the initial contents as one Add of the whole list. Because no items existed
        // before, no seed values are taken, and every shared value is computed from the given
        // regions alone.
        HandleCollectionChanged(_regions, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, _regions));
    }

    private static readonly Type _typeOfThis = typeof(RegionCollectionWithProperty);

    /// <summary>
    /// The change callback runs on every assignment, including the one made in
    /// HandleCollectionChanged, so the FormatChanged handler always follows the current object.
    /// </summary>
    public static readonly DependencyProperty TextFormatProperty = TextFormat.TextFormatProperty.AddOwner(_typeOfThis,
        new FrameworkPropertyMetadata(null, HandleTextFormatChanged));

    public TextFormat TextFormat
    {
        get => (TextFormat) GetValue(TextFormatProperty);
        set => SetValue(TextFormatProperty, value);
    }
    
    private static void SetTextFormatPropertyValueWithCommand(DependencyPropertyChangedEventArgs e, ITextFormatOwner owner, RegionCollectionWithProperty collection)
    {
        // The delegates capture the event args, the owner and the collection, so undo and redo
        // reapply exactly this property change.
        var executeDo = new DelegateFunction0<bool>(() =>
        {
            owner.SetTextFormatPropertyValue(e.Property, e.NewValue, isPending: false);
            return true;
        });
        
        var undo = new Delegate0(() =>
        {
            owner.SetTextFormatPropertyValue(e.Property, e.OldValue, isPending: true);
            // After restoring one owner, the shared TextFormat is recomputed from all regions with
            // no seed, so it reflects the restored values.
            collection.TextFormat.UpdateAccordingTo(GetTextFormat(collection._regions, null));
        });
        
        var redo = new Delegate0(() =>
        {
            owner.SetTextFormatPropertyValue(e.Property, e.NewValue, isPending: true);
            collection.TextFormat.UpdateAccordingTo(GetTextFormat(collection._regions, null));
        });
        
        var command = new UndoableCommand("ApplyPropertyValueFormat", executeDo, undo, redo);
        CommandBuffer.Execute(command);
    }

    private static void HandleTextFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
    {
        var oldFormat = args.OldValue as TextFormat;
        var newFormat = args.NewValue as TextFormat;

        switch (d)
        {
            case RegionCollectionWithProperty collection:
                collection.HandleTextFormatChanged(oldFormat, newFormat);
                break;

            default:
                break;
        }
    }

    private void HandleTextFormatChanged(TextFormat oldFormat, TextFormat newFormat)
    {
        if (oldFormat is not null)
        {
            oldFormat.FormatChanged -= OnTextFormattingChanged;
        }

        if (newFormat is not null)
        {
            newFormat.FormatChanged += OnTextFormattingChanged;
        }
        
        // CurrentTextFormat always mirrors TextFormat. Moving the handler from the old to the new
        // format stops edits on a replaced format from reaching the regions.
        CurrentTextFormat = TextFormat;
    }

    private void OnTextFormattingChanged(DependencyPropertyChangedEventArgs eventArgs)
    {
        // Undo and redo apply region formats themselves and refresh TextFormat. Returning here
        // keeps those replays from being recorded as new commands.
        if (EnvironmentScope.IsCurrentlyInsideUndoOrRedo)
        {
            return;
        }

        // The scope is opened before the loop so the edits of every region fall under one command
        // scope.
        using var _ = new CommandScope("SetTextFormatOnRegionCollectionCmd");
        
        foreach (var item in _regions)
        {
            // Try to change TextFormat directly
            if (item is ITextFormatOwner textFormatOwner)
            {
                SetTextFormatPropertyValueWithCommand(eventArgs, textFormatOwner, this);
                // A region that is itself a format owner is changed directly, and its child items
                // are not visited.
                continue;
            }
            
            // Try to change TextFormat in the hierarchy
            if (item is IWhiteboardControl whiteboardControl)
            {
                // Only items of the control's WhiteboardItems that own a text format are changed.
                foreach (var ownerItem in whiteboardControl.WhiteboardItems.OfType<ITextFormatOwner>())
                {
                    SetTextFormatPropertyValueWithCommand(eventArgs, ownerItem, this);
                }
            }
        }
    }

    public bool ShowAxisExpressions
    {
        get => (bool)GetValue(ShowAxisExpressionsProperty);
        set => SetValue(ShowAxisExpressionsProperty, value);
    }

    public static readonly DependencyProperty ShowAxisExpressionsProperty =
        PlotCommonProperties.ShowAxisExpressionsProperty.AddOwner(_typeOfThis);

    public bool ShowTicks
    {
        get => (bool)GetValue(ShowTicksProperty);
        set => SetValue(ShowTicksProperty, value);
    }

    public static readonly DependencyProperty ShowTicksProperty =
        PlotCommonProperties.ShowTicksProperty.AddOwner(_typeOfThis);

    public bool ShowNumbers
    {
        get => (bool)GetValue(ShowNumbersProperty);
        set => SetValue(ShowNumbersProperty, value);
    }

    public static readonly DependencyProperty ShowNumbersProperty =
        PlotCommonProperties.ShowNumbersProperty.AddOwner(_typeOfThis);

    public bool CalcIsDisabled
    {
        get => (bool)GetValue(CalcIsDisabledProperty);
        set => SetValue(CalcIsDisabledProperty, value);
    }

    public static readonly DependencyProperty CalcIsDisabledProperty =
        AttachedProperties.CalcIsDisabledProperty.AddOwner(_typeOfThis);

    public BackgroundTypeE PlotBackgroundType
    {
        get => (BackgroundTypeE) GetValue(PlotBackgroundTypeProperty);
        set => SetValue(PlotBackgroundTypeProperty, value);
    }

    public static readonly DependencyProperty PlotBackgroundTypeProperty =
        AttachedProperties.PlotBackgroundTypeProperty.AddOwner(_typeOfThis);

    public CameraType3D PlotCameraType
    {
        get => (CameraType3D)GetValue(PlotCameraTypeProperty);
        set => SetValue(PlotCameraTypeProperty, value);
    }

    public static readonly DependencyProperty PlotCameraTypeProperty =
        AttachedProperties.PlotCameraTypeProperty.AddOwner(_typeOfThis);
    

    /// <summary>
    /// The variables are used to cache the values of the associated properties from the HandleCollectionChanged method.
    /// As a result it is possible to both track the changes of the regions and check the previous values
    /// of the current collection.
    /// </summary>
    private NumberFormat _currentNumberFormat;
    /// <summary>
    /// Initialized by a SetValue in the HandleCollectionChanged method due to the properties of the matrices might be
    /// not the same at the initialization stage.
    /// </summary>
    private MatrixFormat _currentMatrixFormat;
    /// <summary>
    /// <seealso cref="_currentNumberFormat"/>.
    /// </summary>
    private TextFormat _currentTextFormat;

    /// <summary>
    /// Gets or sets tracked number format.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public NumberFormat CurrentNumberFormat
    {
        get => _currentNumberFormat;
        set
        {
            _currentNumberFormat = value;
            FirePropertyChanged(new PropertyChangedEventArgs(nameof(CurrentNumberFormat)));
        }
    }

    /// <summary>
    /// Gets or sets tracked matrix format.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public MatrixFormat CurrentMatrixFormat
    {
        get => _currentMatrixFormat;
        set
        {
            _currentMatrixFormat = value;
            FirePropertyChanged(new PropertyChangedEventArgs(nameof(CurrentMatrixFormat)));
        }
    }

    /// <summary>
    /// Gets or sets tracked text format.
    /// </summary>
    public TextFormat CurrentTextFormat
    {
        get => _currentTextFormat;
        set
        {
            _currentTextFormat = value;
            FirePropertyChanged(new PropertyChangedEventArgs(nameof(CurrentTextFormat)));
        }
    }

    /// <summary>
    /// The observable collection where the regions are stored.
    /// </summary>
    [NotNull]
    private readonly ObservableCollection<IWhiteboardItem> _regions;

    /// <summary>
    /// The regions held by this collection.
    /// </summary>
    public IEnumerable<IWhiteboardItem> Regions => _regions;


    #region Math editing properties

    /// <summary> 
    /// Provides a MathFormat object for all regions in collections.
    /// This property references a different kind of object from region's MathFormat and 
    /// currently provides only the shared instance for all regions.
    /// </summary>
    public MathFormat MathFormat { get; private set; }

    public void HandleMathFormatChanged(DependencyPropertyChangedEventArgs e)
    {
    }

    /// <summary> 
    /// Current math formatting values for shared representation on toolbar.
    /// </summary>
    public MathFormat CurrentMathFormat
    {
        get => MathFormat;
    }

    public IEnumerable<ICurrentMathFormatProperty> MathFormatElements => Regions.OfType<ICurrentMathFormatProperty>();

    #endregion


    public event PropertyChangedEventHandler PropertyChanged;

    private void FirePropertyChanged(PropertyChangedEventArgs e)
    {
        // Copy to temporary variable to be thread-safe
        var handler = PropertyChanged;
        if (handler is not null)
            handler(this, e);
    }

    /// <summary>
    /// Gets value that tells if there is at least one item in the collection that belongs to category of IPlotRegionCommonProperties.
    /// The category is IWhiteboardItem with "Region" prefix in our case.
    /// <seealso cref="IPlotRegionCommonProperties"/>.
    /// </summary>
    public bool AtLeastOneItemImplementsIPlotRegionCommonProperties
    {
        get { return !PlotRegions.IsNullOrEmpty(); }
    }

    [NotNull]
    private IEnumerable<IPlotRegionCommonProperties> PlotRegions
    {
        get { return _regions.OfType<IPlotRegionCommonProperties>(); }
    }

    private void HandleCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        IList changedList = null;
        NumberFormat nfInit = null;
        MatrixFormat mfInit = null;
        TextFormat tfInit = null;
        bool? initCalcIsDisabled = null;
        BackgroundTypeE? initPlotBackgroundType = null;
        CameraType3D? initPlotCameraType = null;

        // A fresh MathFormat is created on every collection change, including Move.
        MathFormat = new MathFormat(this);

        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
            {
                // If regions were already held, the current shared values act as the seed, and
                // only the new items are merged into it. Adding items can therefore only narrow
                // agreement. For example, shared ShowIndices true plus a new matrix with false
                // gives no common value.
                if (_regions.Count - e.NewItems.Count > 0)
                {
                    nfInit = CurrentNumberFormat;
                    mfInit = CurrentMatrixFormat;
                    tfInit = TextFormat;
                    initCalcIsDisabled = CalcIsDisabled;
                    initPlotBackgroundType = PlotBackgroundType;
                    initPlotCameraType = PlotCameraType;
                }

                changedList = e.NewItems;
                break;
            }
            // Move changes no membership, so the shared values are kept as they are.
            case NotifyCollectionChangedAction.Move:
                break;
            // Remove, Replace and Reset can widen agreement, so everything is recomputed over all
            // remaining regions with no seed.
            default:
                changedList = _regions;
                break;
        }

        if (changedList is null)
        {
            return;
        }

        CurrentNumberFormat = GetResultFormat(changedList, nfInit);
        CurrentMatrixFormat = GetResultMatrixFormat(changedList, mfInit);
        TextFormat = GetTextFormat(changedList, tfInit);
        CalcIsDisabled = GetCalcIsDisabled(changedList, initCalcIsDisabled);
        PlotBackgroundType = GetPlotBackgroundType(changedList, initPlotBackgroundType);
        PlotCameraType = GetPlotCameraType(changedList, initPlotCameraType);

        UpdateShowAxisExpressions();
        UpdateShowTicks();
        UpdateShowNumbers();

        // When no region exposes a current math format, MathFormat is null, so nothing shared is
        // offered for math editing.
        if (!MathFormatElements.Any(mathFormatElement => mathFormatElement.CurrentMathFormat != null))
        {
            MathFormat = null;
        }
    }

    private void UpdateShowNumbers()
    {
        // The registered default of the property is passed as the fallback value for the
        // common-state lookup.
        ShowNumbers = GetPlotsCommonState(plot => plot.ShowNumbers,
            (bool)ShowNumbersProperty.DefaultMetadata.DefaultValue);
    }

    private void UpdateShowTicks()
    {
        ShowTicks = GetPlotsCommonState(plot => plot.ShowTicks,
            (bool)ShowTicksProperty.DefaultMetadata.DefaultValue);
    }

    private void UpdateShowAxisExpressions()
    {
        ShowAxisExpressions = GetPlotsCommonState(plot => plot.ShowAxisExpressions,
            (bool)ShowAxisExpressionsProperty.DefaultMetadata.DefaultValue);
    }

    private TValue GetPlotsCommonState<TValue>([InstantHandle] Func<IPlotRegionCommonProperties, TValue> getState,
        TValue defaultValue)
    {
        return PlotRegions.GetCommonValue(getState, defaultValue);
    }

    /// <summary>
    /// Returns a collection of not null region's NumberFormats.
    /// </summary>
    /// <param name="regions">The collection to check.</param>
    /// <returns>The collection of not empty number formats.</returns>
    private static IEnumerable<NumberFormat> GetNumberFormatsForRegions(IList regions)
    {
        // Regions without the interface, or with a null format, are skipped, so the result can be
        // empty.
        var retList = new List<NumberFormat>(regions.Count);
        foreach (object r in regions)
        {
            var cnfp = r as ICurrentNumberFormatProperty;
            if (cnfp is not null && cnfp.CurrentNumberFormat is not null)
                retList.Add(cnfp.CurrentNumberFormat);
        }
        return retList;
    }

    /// <summary>
    /// Calculates common values and assigns it to NumberFormat object which is referenced by NumberFormat property.
    /// </summary>
    /// <param name="regions">The collection of regions.</param>
    /// <param name="nfInit">Initial NumberFormat object. If null - the new object will be created.</param>
    /// <returns>NumberFormat object with correctly assigned values.</returns>
    private static NumberFormat GetResultFormat(IList regions, NumberFormat nfInit)
    {
        return NumberFormat.GetCommonNumberFormat(GetNumberFormatsForRegions(regions), nfInit);
    }

    /// <summary>
    /// Calculates common value of the matrices property.
    /// </summary>
    /// <param name="regions">The regions list to evaluate.</param>
    /// <param name="mfInit">The optional initial matrix format. If not null, then the value for initial object will be added
    /// to variations list.</param>
    /// <param name="dp">The dependency property to check for the values.</param>
    /// <returns>The common value if exists, null otherwise.</returns>
    private static object GetCommonResultMatrixFormatProperty(IList regions, MatrixFormat mfInit,
        DependencyProperty dp)
    {
        // UnsetValue means no value has been seen yet. The first matrix format found sets it, and
        // any later difference returns null. For example, true, true, false gives null.
        object prop = mfInit is not null ? mfInit.GetValue(dp) : DependencyProperty.UnsetValue;
        foreach (IWhiteboardItem r in regions)
        {
            var cmfp = r as ICurrentMatrixFormatProperty;
            if (cmfp is not null && cmfp.CurrentMatrixFormat is not null)
            {
                object mfAtt = cmfp.CurrentMatrixFormat.GetValue(dp);
                if (DependencyProperty.UnsetValue == prop)
                    prop = mfAtt;
                else if (!mfAtt.Equals(prop))
                {
                    return null;
                }
            }
        }
        return prop;
    }

    /// <summary>
    /// Calculates the common matrix format for list of regions.
    /// </summary>
    /// <param name="regions">The regions to check.</param>
    /// <param name="mfInit">Initial matrix format. If not null, then value is taken from it, if null -
    /// the new matrix format will be created.</param>
    /// <returns>The matrix format with properties set equivalent to regions, null if no
    /// matrices are selected.</returns>
    private static MatrixFormat GetResultMatrixFormat(IList regions, MatrixFormat mfInit)
    {
        // Only regions that actually carry a matrix format count. A seed alone never produces a
        // result, so with no matrices the result is null.
        if (regions.OfType<ICurrentMatrixFormatProperty>().Where(item => item.CurrentMatrixFormat != null).Count() > 0)
        {
            var mfRet = new MatrixFormat();
            Delegate1<DependencyProperty> delSetProperty = (dp) =>
            {
                object com = GetCommonResultMatrixFormatProperty(regions, mfInit, dp);
                // A null from a disagreement is only applied when the property accepts null.
                // Otherwise mfRet keeps that property's default.
                if (dp.IsValidValue(com))
                    mfRet.SetValue(dp, com);
            };
            delSetProperty(MatrixFormat.ShowIndicesProperty);
            delSetProperty(MatrixFormat.CollapseNestedMatricesProperty);
            return mfRet;
        }
        return null;
    }

    /// <summary>
    /// Gets the text format from the list.
    /// </summary>
    /// <param name="regions">The regions to check.</param>
    /// <param name="tf">Initial TextFormat taken from this.TextFormat, could be null. If this.TextFormat is null
    /// and regions is empty, then this.TextFormat will be null after the function execution.</param>
    /// <returns>The result value to assign to this.TextFormat.</returns>
    private static TextFormat GetTextFormat(IList regions, TextFormat tf)
    {
        // Each region's format is folded into the running result through the TextFormat(format,
        // previous) constructor. Rich text regions contribute their whole-document format. Regions
        // with neither interface leave the result unchanged. An empty list returns the seed as
        // given.
        foreach (var region in regions)
        {
            if (region is IRichTextBase ret)
            {
                tf = new TextFormat(ret.GetTextFormatForWholeDocument(), tf);
            }
            else if (region is ICurrentTextFormatProperty curTextContaining)
            {
                if (curTextContaining.CurrentTextFormat is not null)
                    tf = new TextFormat(curTextContaining.CurrentTextFormat, tf);
            }
        }

        return tf;
    }

    private static bool GetCalcIsDisabled(IList regions, bool? initialVal)
    {
        if (initialVal.HasValue && initialVal.Value == false)
            return false;
        // The result is false as soon as one hideable region is still in the calculation context.
        // It is true when all are hidden, when none are hideable, or when the list is empty.
        foreach (IWhiteboardItem r in regions)
        {
            var hideCalc = r as ICalculationHideableChild;
            if (hideCalc is not null)
            {
                if (!hideCalc.HideFromCalculationContext)
                    return false;
            }
        }
        return true;
    }

    private static BackgroundTypeE GetPlotBackgroundType(IList regions, BackgroundTypeE? globalType)
    {
        // An Undefined seed means the regions already disagree, and adding regions can never
        // resolve that.
        if (globalType == BackgroundTypeE.Undefined)
            return BackgroundTypeE.Undefined;

        foreach (IWhiteboardItem r in regions)
        {
            var dp = r as DependencyObject;
            // Regions without a local background value are ignored and do not break agreement. For
            // example, two local values equal to A plus one unset region gives A.
            if (WpfUtils.HasLocalValue(dp, AttachedProperties.PlotBackgroundTypeProperty))
            {
                BackgroundTypeE localType = AttachedProperties.GetPlotBackgroundType(dp);
                if (globalType == null)
                {
                    globalType = localType;
                }
                else if (globalType != localType)
                {
                    globalType = BackgroundTypeE.Undefined;
                    break;
                }
            }
        }

        // When no region sets a local value, the result is Undefined rather than the property
        // default.
        if (globalType == null)
            return BackgroundTypeE.Undefined;

        return globalType.Value;
    }

    private static CameraType3D GetPlotCameraType(IList regionsList, CameraType3D? globalValue)
    {
        var regions = regionsList.OfType<DependencyObject>();
        // Only regions with a local camera value take part.
        var setCamLinear = regions.Where(region => region.HasLocalValue(AttachedProperties.PlotCameraTypeProperty));
        var camGroup = setCamLinear.GroupBy(AttachedProperties.GetPlotCameraType);
        // Exactly one distinct local value, matching the seed when there is one, is returned. Two
        // different values, or none, fall back to the registered default.
        if (camGroup.Count() == 1)
        {
            CameraType3D key = camGroup.First().Key;
            if (!globalValue.HasValue || key == globalValue.Value)
                return key;
        }
        return (CameraType3D)AttachedProperties.PlotCameraTypeProperty.DefaultMetadata.DefaultValue;
    }

    #region IRegionCollectionWithProperty implementation

    /// <summary>
    /// Checks that the region is the instance of calculatable when the condition is executed.
    /// </summary>
    public bool AreAllMathRegions
    {
        get
        {
            // An empty collection counts as not all-math. All would otherwise return true for no
            // items.
            if (_regions.Count == 0) return false;
            return _regions.All(region => region is ICalculatable || region is ICalculatableContainer);
        }
    }

    /// <summary>
    /// Checks that the region is the instance of IRichTextBox when the condition is executed.
    /// </summary>
    public bool AreAllTextRegions
    {
        get
        {
            // An empty collection counts as not all-text, for the same reason.
            if (_regions.Count == 0) return false;
            return _regions.All(region => region is IRichTextBase);
        }
    }

    public bool HideFromCalculationContext
    {
        get => CalcIsDisabled;
        set
        {
            // The shared flag is set first, then every hideable region, all inside one command
            // scope. Other regions are left untouched.
            using var _ = new CommandScope("Change HideFromCalculationContext");
            CalcIsDisabled = value;
            foreach (var r in _regions)
            {
                if (r is ICalculationHideableChild cbf)
                    cbf.HideFromCalculationContext = value;
            }
        }
    }

    public bool CanExecuteRoutedCommand(RoutedCommand command, object parameter)
    {
        if (command is null) { DebugTools.DevAssert(false); return false; }
        // True only when every region accepts the command. A region that is not an IInputElement
        // is passed as a null target.
        return _regions.All(region => command.CanExecute(parameter, region as IInputElement));
    }

    public void DispatchRoutedCommand(RoutedCommand command, object parameter, PropertiesForUpdate propertyForUpdate)
    {
        if (command == null) { DebugTools.DevAssert(false); return; }
        var cmdp = parameter as SetPropertyValueCommandParameter;
        // All region commands run inside one command scope named after the command.
        using var _ = new CommandScope(command.ToString());
        foreach (IWhiteboardItem r in _regions)
        {
            if (propertyForUpdate.Equals(PropertiesForUpdate.CurrentMatrixFormat))
            {
                // For matrix updates the parameter is rebuilt for each region so that it targets
                // that region's ResultMatrixFormat object, keeping the property and value from
                // cmdp. This requires parameter to be a SetPropertyValueCommandParameter and every
                // region to be a DependencyObject.
                parameter = new SetPropertyValueCommandParameter((DependencyObject)((DependencyObject)r).GetValue(AttachedProperties.ResultMatrixFormatProperty),
                    cmdp.DependencyProp, cmdp.DependencyPropVal);
            }
            command.Execute(parameter, r as IInputElement);
        }

        switch (propertyForUpdate)
        {
            case PropertiesForUpdate.CurrentNumberFormat:
                // explicitly update this.CurrentNumberFormat, as it will detach from the property on this NumberFormat object
                // and may attach to the same object of element if it has only one element in the list
                if (CurrentNumberFormat == null)
                    break;
                object commonVal = NumberFormat.GetCommonPropertyValueForList(GetNumberFormatsForRegions(_regions),
                    null, cmdp.DependencyProp);
                CurrentNumberFormat.SetValue(cmdp.DependencyProp, commonVal);
                break;
            case PropertiesForUpdate.CurrentMatrixFormat:
                if (CurrentMatrixFormat == null)
                    break;
                // The value is recomputed from the regions with no seed. It is null when they
                // still differ after the command.
                object resultVal = GetCommonResultMatrixFormatProperty(_regions, null, cmdp.DependencyProp);
                CurrentMatrixFormat.SetValue(cmdp.DependencyProp, resultVal);
                break;
            case PropertiesForUpdate.CurrentNumberFormatClear:
                // Clearing rebuilds the whole number format from the regions, with no seed.
                CurrentNumberFormat = GetResultFormat(_regions, null);
                break;
            case PropertiesForUpdate.PlotBackgroundType:
                // A null seed makes the result depend only on the regions' current local values.
                PlotBackgroundType = GetPlotBackgroundType(_regions, null);
                break;
            case PropertiesForUpdate.PlotCameraType:
                PlotCameraType = GetPlotCameraType(_regions, null);
                break;
            case PropertiesForUpdate.ShowAxisExpressions:
                UpdateShowAxisExpressions();
                break;
            case PropertiesForUpdate.ShowTicks:
                UpdateShowTicks();
                break;
            case PropertiesForUpdate.ShowNumbers:
                UpdateShowNumbers();
                break;
            case PropertiesForUpdate.CalcIsDisabled:
                // With a null seed the result comes only from the regions' current state.
                CalcIsDisabled = GetCalcIsDisabled(_regions, null);
                break;
            case PropertiesForUpdate.TextFormat:
                // A copy of the current shared format is taken before the command runs, so undo
                // restores the earlier value and not the recomputed one.
                var oldFormat = new TextFormat(TextFormat);
                
                var executeDo = new DelegateFunction0<bool>(() =>
                {
                    TextFormat = GetTextFormat(_regions, null);
                    return true;
                });

                var undo = new Delegate0(() =>
                {
                    TextFormat = oldFormat;
                });

                var command0 = new UndoableCommand("UpdateCurrentTextFormat", executeDo, undo);
                CommandBuffer.Execute(command0);
                break;
            case PropertiesForUpdate.None:
                break;
            default:
                DebugTools.DevAssert(false);
                break;
        }
    }
    #endregion
}
