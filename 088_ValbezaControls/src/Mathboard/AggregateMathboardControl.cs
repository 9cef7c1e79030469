using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Core;

namespace Valbeza.Controls.Mathboard
{
    /// <summary>
    /// The view of a mathboard calculated as one unit (a solve block, a spreadsheet or chart
    /// component). To the worksheet and the engine the control is the calculatable: its calculation
    /// calls go through to the model and the model's requests come back with the control as sender.
    /// It also keeps the engine result of the whole board and whether the board is hidden from the
    /// calculation.
    /// </summary>
    public abstract class AggregateMathboardControl : MathboardControl, IAggregateMathboardControl, ICalculatableInfo, ICalculatableResultOwner
    {
        protected readonly AggregateMathboardModel _aggregateModel;

        EngineResult _engineResult;

        protected AggregateMathboardControl(IAggregateMathboardViewModel viewModel, ResourceDictionary dict)
            : base(viewModel, dict)
        {
            _aggregateModel = (AggregateMathboardModel)_model;
            _aggregateModel.RequestEvaluation += calc => RequestEvaluation?.Invoke(this);
            _aggregateModel.TreatAsUpToDate += calc => TreatAsUpToDate?.Invoke(this);
            _aggregateModel.GetValueOfIdentifierBefore += (calc, idRl) => GetValueOfIdentifierBefore?.Invoke(this, idRl);
        }

        protected IAggregateMathboardViewModel AggregateViewModel => (IAggregateMathboardViewModel)ViewModel;

        public IEnumerable<ISectionIndicatorInfo> SectionIndicators => AggregateViewModel.SectionIndicators;

        #region Hide from calculation

        /// <summary>Hiding the board takes the whole aggregate out of the calculation.</summary>
        public override bool HideFromCalculationContext
        {
            get => AggregateViewModel.HideFromCalculationContext;
            set => AggregateViewModel.HideFromCalculationContext = value;
        }

        protected override void ViewModelPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModelPropertyChangedHandler(sender, e);
            // The worksheet's calculation listens for this name on the control.
            if (e.PropertyName == nameof(IAggregateMathboardViewModel.HideFromCalculationContext))
                FirePropertyChanged(e);
        }

        #endregion

        #region ICalculatable

        public event Action<ICalculatable> RequestEvaluation;
        public event Func<ICalculatable, string, IResultNode> GetValueOfIdentifierBefore;
        public event Action<ICalculatable> TreatAsUpToDate;

        public virtual string Rl => _aggregateModel.Rl;

        public virtual void Commit()
        {
            _aggregateModel.Commit();
        }

        public virtual void SetStatusSynchronized()
        {
            _aggregateModel.SetStatusSynchronized();
        }

        public virtual void SetSynchronizationStatus(SynchronizationStatus syncStatus)
        {
            _aggregateModel.SetSynchronizationStatus(syncStatus);
            _engineResult = new EngineResult(_engineResult, syncStatus);
        }

        public virtual void SetCalculatingStatus(CalculatingStatus computingStatus)
        {
            _aggregateModel.SetCalculatingStatus(computingStatus);
        }

        public virtual void SetResult(IResultNode result)
        {
            _aggregateModel.SetResult(result);
            _engineResult = new EngineResult(_engineResult, result);
        }

        public virtual void SetError(EngineError error)
        {
            _engineResult = new EngineResult(_engineResult, error);
            _aggregateModel.SetError(error);
            FirePropertyChanged(ErrorChangedEventArgs.GetArgs());
        }

        public virtual void SetIdentifierLabels(IDictionary<ResolvedId, string[]> idLabelMap)
        {
            _aggregateModel.SetIdentifierLabels(idLabelMap);
        }

        public virtual void SetAutoSelectAlgorithm(IDictionary<int, string> autoAlgorithmMap)
        {
            _aggregateModel.SetAutoSelectAlgorithm(autoAlgorithmMap);
        }

        public virtual void SetRedefinitionWarnings(IList<EngineRedefInfo> warnings)
        {
            _engineResult = new EngineResult(_engineResult, warnings);
            _aggregateModel.SetRedefinitionWarnings(warnings);
        }

        public bool ContainsSymbolicEvaluation => _aggregateModel.ContainsSymbolicEvaluation;

        #endregion

        #region ICalculatableInfo

        public virtual SynchronizationStatus SynchronizationStatus => _aggregateModel.SynchronizationStatus;

        public virtual CalculatingStatus CalculatingStatus => _aggregateModel.CalculatingStatus;

        public bool IsCommitted => SynchronizationStatus == SynchronizationStatus.Synchronized;

        /// <summary>The error the engine gave the board as a whole.</summary>
        public virtual EngineError Error => _engineResult.Errors.IsNullOrEmpty() ? null : _engineResult.Errors[0];

        public int ErrorCount => Error == null ? 0 : 1;

        public string ErrorCode => Error?.ErrorCode;

        public string ErrorText => Error?.ResourceString;

        public string ErrorSExpression => Error == null ? null : Rl;

        #endregion

        #region ICalculatableResultOwner

        /// <summary>The board's result as the engine last gave it (saved with the board).</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual EngineResult EngineResult
        {
            get => _engineResult;
            set => _engineResult = value;
        }

        /// <summary>The board keeps the engine's answers as they come.</summary>
        public bool InterceptAndUpdateResult => false;

        /// <summary>A restored result is handed out again through the calculation calls.</summary>
        public bool UseICalculatableToRestoreResult => true;

        public void RestoreResult()
        {
            var result = _engineResult;
            SetSynchronizationStatus(result.SynchronizationStatus);
            SetResult(result.ResultNode);
            result.Errors?.ToList().Each(SetError);
        }

        #endregion

        #region Items for XAML

        /// <summary>
        /// The board's items, for XAML. Set when a saved board is read: each item goes back where it
        /// was saved (its previous location when it has one, else its own location).
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public virtual IWhiteboardItem[] WhiteboardItemsForXamlSerialization
        {
            get => WhiteboardItems.ToArray();
            set
            {
                foreach (var item in value)
                {
                    var location = ViewModel.GetItemLocation(item);
                    if (item is DependencyObject element && AttachedProperties.PreviousLocationHasLocalValue(element))
                    {
                        location = AttachedProperties.GetPreviousLocation(element);
                        AttachedProperties.ClearPreviousLocation(element);
                    }
                    ViewModel.AddItemAtLocation(item, location);
                }
            }
        }

        #endregion

        protected override Size MeasureOverride(Size constraint)
        {
            base.MeasureOverride(constraint);
            return AggregateViewModel.MeasureOverrideHelper(constraint);
        }
    }
}
