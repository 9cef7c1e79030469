/*
 * Chart component control, built on the OLE component base, whose chart is hosted in a chart
 * container item. The constructors create the model and view model, attach serialization
 * strategies and the insert-axis-expression command, and subscribe to the model's label update
 * requests. Those requests are merged into one queued dispatcher pass over every calculatable
 * wrapper. SetRegionPersistentData restores regions, sizes the container, and settles the input
 * section height, pushing the container below three grid rows when no height was stored.
 * GetRegionPersistentData writes regions, the input section and the result reference. Clone goes
 * through a private constructor that clones the view model and copies merged resource
 * dictionaries.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Ole;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Mathboard;
using Valbeza.Controls.ExcelComponent.ViewModel;
using Valbeza.Controls.ExcelComponent.Model;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;
using Valbeza.Wpf;
// The chart component's regions are of the spreadsheet component's region type (its items include the chart container).
using chartComponentRegionType = Valbeza.PersistentData.excelComponentRegionType;

namespace Valbeza.Controls.ExcelComponent.View
{
    /// <summary>
    /// Component Control: Chart component built on the OLE component base class.
    /// </summary>
    public class ChartComponentControl: OleBaseComponentControl, IChartComponentControl, IPersistentDataProvider
    {
        /// <summary>
        /// Runs once per type, before any instance exists, and merges the chart component's error
        /// messages into the engine's error message dictionary.
        /// </summary>
        static ChartComponentControl()
        {
            EngineErrorMessages.MergeDictionary(ResourceProvider<ChartComponentErrorsDictionary>.Instance);
        }
                                
        // private fields
        #region private fields
       
        private readonly ChartComponentModel _chartModel;
        /// <summary>
        /// Typed references to the base class's model and view model, cast once in the constructors
        /// so chart members need no repeated casts.
        /// </summary>
        private readonly ChartComponentViewModel _chartViewModel;

        #endregion // End private fields

        /// <summary>
        /// Default constructor only setting up
        /// the data context property for the custom control.
        /// </summary>
        public ChartComponentControl() : this(createOleContainer: false)
        {
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one creates the chart container item and ends
        /// view-model initialization, so the control is complete when it returns.
        /// </summary>
        public ChartComponentControl(Size? gridCellSize) : this(createOleContainer: true, gridCellSize)
        {
        }

        /// <summary>
        /// Shared by both public constructors: the base receives a new view model over a new chart
        /// model and the chart resource dictionary.
        /// </summary>
        private ChartComponentControl(
            bool createOleContainer,
            Size? gridCellSize = null)
            : base(new ChartComponentViewModel(new ChartComponentModel(), gridCellSize),
                   new ChartComponentDictionary())
        {
            // The base class sets _model from the view model passed to it, so this cast gives the
            // same ChartComponentModel that was created above.
            this._chartModel = (ChartComponentModel)this._model;
            // Both this constructor and the cloning constructor subscribe to label update
            // requests.
            _chartModel.RequestUpdateIdentifierLabels += HandleRequestUpdateIdentifierLabels;
            _chartViewModel = (ChartComponentViewModel)this.ViewModel;
            // Strategies and command bindings are set before the container item is created, so
            // they exist during container setup.
            Init();
            if (createOleContainer)
            {
                CreateAndInitOleContainerItem();
                // EndInit is only called once the container exists; the parameterless path leaves
                // the view model still initializing.
                _chartViewModel.EndInit();
            }
        }

        /// <summary>
        /// Cloning constructor: the base gets a cloned view model and a null dictionary, so
        /// resource dictionaries are copied from the original below instead.
        /// </summary>
        private ChartComponentControl(ChartComponentControl original) : base(original._chartViewModel.CloneChartComponentViewModel(), null)
        {
            this._chartModel = (ChartComponentModel)this._model;
            _chartViewModel = (ChartComponentViewModel)this.ViewModel;
            Init();
            // Dictionaries are only copied when the counts differ, and only those not already
            // present are added. For example, 0 here and 1 in the original adds that one.
            if (this.Resources.MergedDictionaries.Count != original.Resources.MergedDictionaries.Count)
            {
                foreach (var item in original.Resources.MergedDictionaries)
                {
                    if (!this.Resources.MergedDictionaries.Contains(item))
                    {
                        this.Resources.MergedDictionaries.Add(item);
                    }
                }
            }
            if (_chartModel != null)
            {
                 // Assumes at least one merged dictionary exists after the copy; the first one
                 // becomes the model's resources.
                 _chartModel.Resources = this.Resources.MergedDictionaries[0];
                 _chartModel.RequestUpdateIdentifierLabels += HandleRequestUpdateIdentifierLabels;
            }
            // The cloned view model ends initialization only after resources and label-update
            // handling are in place.
            this._chartViewModel.EndInit();
        }

        /// <summary>
        /// Used by both constructors: the serialization strategy is given a factory for the
        /// spreadsheet region type, which chart regions also use.
        /// </summary>
        private void Init()
        {            
            SerializationStrategy = new ChartComponentSerializationStrategy(this, () => new chartComponentRegionType());
            DeserializationStrategy = new ChartComponentDeserializationStrategy(this);
            BindCommands();
        }

        /// <summary>
        /// The queued label update pass, or null when none is waiting; it is reset to null when the
        /// pass completes or is aborted.
        /// </summary>
        private DispatcherOperation UpdateIdentifierLabelsOperation {
            get;
            set;
        }

        /// <summary>
        /// Merges bursts of label update requests: the first request queues one dispatcher pass,
        /// and later requests made before it runs add nothing. Once the pass finishes, the property
        /// is null again, so the next request queues a new pass.
        /// </summary>
        private void HandleRequestUpdateIdentifierLabels()
        {
            if (this.UpdateIdentifierLabelsOperation == null)
            {
                UpdateIdentifierLabelsOperation = this.Dispatcher.BeginInvoke(new Action(() => {
                    foreach (var chart in _chartModel.CalculatableWrappers.Cast<IChartComponentCalculatableWrapper>())
                    {
                        chart.UpdateIdentifierLabelsIfNeeded();
                    }
                }), DispatcherPriority.Normal);
                UpdateIdentifierLabelsOperation.Aborted += (e, o) => { UpdateIdentifierLabelsOperation = null; };
                UpdateIdentifierLabelsOperation.Completed += (e, o) => { UpdateIdentifierLabelsOperation = null; };
                return;
            }
            // Reached only while a pass is already queued; the assert expects it to still be
            // pending rather than running.
            DebugTools.DevAssert(UpdateIdentifierLabelsOperation.Status == DispatcherOperationStatus.Pending);
        }
		
        protected override IOleContainerItem CreateOleContainerItem()
        {
            return new ChartContainer();
        }

        /// <summary>
        /// Synchronizes every calculatable child except OLE base component wrappers, then lets the
        /// base class finish.
        /// </summary>
        public override void SetStatusSynchronized()
        {
            CalculatableChildren
                .Where(calc => !(calc is IOleBaseComponentCalculatableWrapper))
                .Each(calc => calc.SetStatusSynchronized());
            base.SetStatusSynchronized();
        }

        /// <summary>
        /// Null when the OLE item is missing or is not a ChartContainer.
        /// </summary>
        private ChartContainer ChartContainer => OleContainerItem as ChartContainer;

        IChartContainer IChartComponentControl.ChartContainer => ChartContainer;

        protected override ISerializationStrategy SerializationStrategy { get; set; }

        protected override IDeserializationStrategy DeserializationStrategy { get; set; }
        
        private void BindCommands()
        {
            CommandBindings.Add(new CommandBinding(ChartComponentCommands.InsertAxisExpression, OnInsertAxisExpression, CanInsertAxisExpression));
        }

        protected override string GetInternalHelpContext()
        {
            return "ChartComponentControl";
        }

        /// <summary>
        /// Without an active item, the result is "ChartComponentControl". If the active equation
        /// control's current node identifier maps to a valid chart type, the result is
        /// "ChartComponentControl.&lt;identifier&gt;". Otherwise the active item supplies its own
        /// context.
        /// </summary>
        public override string GetHelpContext()
        {
            if (this.ActiveItem == null)
            {
                return GetInternalHelpContext();
            }

            string retVal;
            string identifier = null;
            if (this.ActiveItem is IEquationControl equationControl)
            {
                identifier = equationControl.GetCurrentNodeIdentifier();
            }

            // Identifier stays null when the active item is not an equation control, and is then
            // tested like any other identifier.
            if (ChartComponentCalculatableWrapper.IdentifierToChartType(identifier).IsValidType())
            {
                retVal = GetHelpContextForChild(identifier);
            }
            else
            {
                retVal = this.ActiveItem.GetHelpContext();
            }

            return retVal;
        }

        /// <summary>The help context of a chart identifier, for example "ChartComponentControl.Xmin".</summary>
        private string GetHelpContextForChild(string identifier)
        {
            return $"{GetInternalHelpContext()}.{identifier}";
        }

        private void CanInsertAxisExpression(object sender, CanExecuteRoutedEventArgs args)
        {
            // Enabled exactly when the view model allows inserting an input expression.
            args.CanExecute = _chartViewModel.CanInsertInputExpression;
        }

        /// <summary>
        /// Builds and inserts an axis expression for the chart type in the command parameter. For
        /// indexed trace types, the new index is one above the highest existing TraceId of that
        /// type, with a floor of 1. No existing traces gives 1; TraceIds 1 and 3 give 4; only
        /// TraceId 1 gives 2.
        /// </summary>
        private void OnInsertAxisExpression(object sender, ExecutedRoutedEventArgs args)
        {
            if (DebugTools.DevAssert(args.Parameter is ChartWrapperType).Failed)
            {
                return;
            }
            var chartType = (ChartWrapperType)args.Parameter;
            uint? currentTraceIndex;
            // Lazy query, enumerated both by the emptiness check and by the loop below.
            var matchingCalculatableWrappers = _chartModel.CalculatableWrappers
                           .Cast<IChartComponentCalculatableWrapper>()
                           .Where(wrapper => wrapper.ChartWrapperType == chartType);
            if (chartType.IsIndexedTraceType())
            {
                if (matchingCalculatableWrappers.IsNullOrEmpty())
                {
                    currentTraceIndex = 1;
                }
                else
                {
                    uint maxExistingTraceId = 1;
                    foreach (var wrapper in matchingCalculatableWrappers)
                    {
                        // Wrappers without a TraceId fail the assert and are skipped, so they do
                        // not affect the new index.
                        if (DebugTools.AssertNotNull(wrapper.TraceId).Failed)
                            continue;
                        maxExistingTraceId = Math.Max(maxExistingTraceId, wrapper.TraceId.Value);
                    }
                    currentTraceIndex = maxExistingTraceId + 1;
                }
            }
            else
            {
                // Non-indexed chart types build their expression without a trace index.
                currentTraceIndex = null;
            }

            string axisExpression = ChartComponentCalculatableWrapper.ConstructAxisExpression(chartType, currentTraceIndex);
            InsertNewOleComponentExpression(axisExpression, true);
        }

        /// <summary>
        /// Restores the component from chartComponentType data and throws ArgumentException for any
        /// other type. Regions are set before the container's width and height are read and
        /// adjusted.
        /// </summary>
        public IList<IRegionPersistentData> SetRegionPersistentData(IDeS11NProvider d11NProvider, object data)
        {
            if (!(data is chartComponentType chartData))
            {
                throw new ArgumentException("should be of chartComponentType");
            }

            // The minimum container top is three grid rows, e.g. 60 when the cell height is 20.
            double gridHeight = _chartViewModel.Grid.GridCellSize.Height;
            // The OLE container always occupies 3 rows of grid.
            var locationForTopCalculationExpression = gridHeight * 3;
            if (chartData.resultRefSpecified)
            {
                // Registers this control under the stored result reference, but only when one was
                // saved.
                ResultManager.Instance.SetResultByRefId(chartData.resultRef, this);
            }
            var setRegionsResult = DeserializationStrategy.SetRegions(chartData.regions, d11NProvider);
            OleBaseComponentControl.SetItemWidth(ChartContainer, _chartViewModel.ContentWidth);
            var oleItemHeight = OleBaseComponentControl.GetItemHeight(ChartContainer);
            // Snaps the height to a whole number of cells, e.g. 110.000000000000004 with 22-pixel
            // cells rounds to 5 cells, which is 110.
            if (_chartViewModel.ShouldAlignOleContainerItemWithGridLines)
            {
                // Some worksheets end up with components positioned at a fractional position (e.g. Top = 110.000000000000004)
                // Element persist using 2dp and deserialization doesn't snap to pixel
                var nearestMultipleOfCellHeight = Math.Round(oleItemHeight / gridHeight);
                oleItemHeight = nearestMultipleOfCellHeight * gridHeight;
            }
            OleBaseComponentControl.SetItemHeight(ChartContainer, oleItemHeight);

            // Data without an input section gets a visible one with no height, so the block below
            // computes the height.
            if (chartData.InputSection == null)
            {
                chartData.InputSection = new oleComponentSectionType()
                {
                    Visibility = OleComponentSectionVisibility.Visible,
                };
            }
            // With no stored height, the container's top becomes the input section height. A top
            // above three rows is moved down, and the content grows by the difference: cell 20 and
            // Y 40 give a diff of 20, Y 60, and content height +20.
            if (!chartData.InputSection.HeightSpecified)
            {
                var loc = GetItemLocation(ChartContainer);
                if (loc.Y < locationForTopCalculationExpression)
                {
                    // The OLE container should move down
                    var diff = locationForTopCalculationExpression - loc.Y;
                    loc.Y = locationForTopCalculationExpression;
                    _chartViewModel.ContentHeight += diff;
                }
                _chartViewModel.OleContainerItemTop = loc.Y;
                chartData.InputSection.Height = _chartViewModel.OleContainerItemTop;
            }
            _chartViewModel.InputSectionActualHeight = chartData.InputSection.Height;
            // A stored height with a hidden section still adds that height to the content height.
            if (chartData.InputSection.HeightSpecified && (chartData.InputSection.Visibility != OleComponentSectionVisibility.Visible))
            {
                _chartViewModel.ContentHeight += _chartViewModel.InputSectionActualHeight;

            }
            this.IsInputSectionVisible = (chartData.InputSection.Visibility == OleComponentSectionVisibility.Visible);
            // The output section is reset to its minimum height on every load.
            _chartViewModel.OutputSectionActualHeight = _chartViewModel.SectionsMinimumHeight;
            
            DeserializeRegionsEpilog(d11NProvider, chartData);
            
            return setRegionsResult;
        }
        
        /// <summary>
        /// Saving always marks the input section height as specified, so reloading saved data never
        /// takes the computed-height path above.
        /// </summary>
        public object GetRegionPersistentData(IS11NProvider s11NProvider)
        {
            var result = new chartComponentType
            {
                Regions = SerializationStrategy.GetRegions(s11NProvider),
                InputSection = new oleComponentSectionType
                {                    
                    Height = this.InputSectionIndicator.Height,
                    HeightSpecified = true,
                    Visibility = this.IsInputSectionVisible
                        ? OleComponentSectionVisibility.Visible
                        : OleComponentSectionVisibility.Hidden,
                }
            };

            // The result reference is written only when the manager reports it as specified.
            var resultRef = ResultManager.Instance.CreateResultRefId(this);
            if (resultRef.IsResultRefIdSpecified())
            {
                result.resultRefSpecified = true;
                result.resultRef = resultRef;
            }
            
            SerializeRegionsEpilog(s11NProvider, result);
            return result;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Hides the base Clone with a typed copy made by the cloning constructor.
        /// </summary>
        public new ChartComponentControl Clone()
        {
            return new ChartComponentControl(this);
        }
    }
}
