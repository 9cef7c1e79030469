/*
 * Wraps a plot model for its view: it relays the model's change and load events, holds graph size
 * and activation with change notifications, passes background and save/load through to the model,
 * and decides which traces go to the worksheet. The Model setter moves the event subscriptions
 * from the old model to the new one, so only the current model's events reach this view model's
 * listeners. Most members read Model directly, so a derived class must set Model before the view
 * binds or the plot is saved, loaded or committed. HideFromCalculationContext is shared by
 * loading, saving and CalculatableChildren, tying the saved flag to what the worksheet sees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;

namespace Valbeza.Controls.Plots.ViewModel
{
    /// <summary>
    /// What the view model of a plot reads from its model: its traces (the calculatables), its
    /// changes, and how it is saved and loaded.
    /// </summary>
    public interface IPlotModelBase
    {
        IEnumerable<ICalculatable> Calculatables { get; }
        BackgroundTypeE BackgroundType { get; set; }
        event Action ModelChanged;
        event Action DeserializationEnded;
        plotType GetDataObject(IS11NProvider s11NProvider, object context, bool hideFromCalculation);
        void SetDataObject(IDeS11NProvider deS11NProvider, plotType data, object context);
        void Commit();
    }

    public interface IPlotViewModelBase
    {
        EngineError PlotCalculatableError { get; }
    }

    /// <summary>
    /// The view model of a plot region over its model: the calculatables it hands to the
    /// worksheet, the graph size, activation, background and the error of its traces.
    /// </summary>
    public abstract class PlotViewModelBase<TModel> : ViewModelBase, IPlotViewModelBase where TModel : class, IPlotModelBase
    {
        /// <summary>
        /// Names passed to OnPropertyChanged; the protected constructor lets derived view models
        /// subclass this to add their own names.
        /// </summary>
        internal class PropertyNames
        {
            internal const string PlotBackgroundType = nameof(PlotBackgroundType);
            internal const string PlotCalculatableError = nameof(PlotCalculatableError);
            internal const string ShowControlLevelErrorFrameForNestedError = nameof(ShowControlLevelErrorFrameForNestedError);

            protected PropertyNames()
            {
            }
        }

        private TModel _model;
        private double _graphHeight;
        private double _graphWidth;
        private bool _isActiveRegion;
        private EngineError _plotCalculatableError;

        public event Action<ICalculatable> CalculatableAdded;
        public event Action<ICalculatable> CalculatableRemoved;
        public event Action ModelChanged;
        public event Action DeserializationEnded;

        public TModel Model
        {
            get => _model;
            protected set
            {
                // Unhooking first keeps a replaced model from still raising ModelChanged or
                // DeserializationEnded here; either the old or the new value may be null.
                if (_model != null)
                {
                    _model.ModelChanged -= FireModelChanged;
                    _model.DeserializationEnded -= FireDeserializationEnded;
                }
                _model = value;
                if (_model != null)
                {
                    _model.ModelChanged += FireModelChanged;
                    _model.DeserializationEnded += FireDeserializationEnded;
                }
            }
        }

        /// <summary>
        /// Relaying the model's events lets views and the worksheet subscribe to the view model
        /// alone and survive a change of Model.
        /// </summary>
        private void FireModelChanged() => ModelChanged?.Invoke();

        private void FireDeserializationEnded() => DeserializationEnded?.Invoke();

        protected virtual void BindCommandsAndEvents()
        {
        }

        public double GraphHeight
        {
            get => _graphHeight;
            set
            {
                _graphHeight = value;
                OnPropertyChanged(nameof(GraphHeight));
            }
        }

        public double GraphWidth
        {
            get => _graphWidth;
            set
            {
                _graphWidth = value;
                OnPropertyChanged(nameof(GraphWidth));
            }
        }

        public virtual bool IsActiveRegion
        {
            get => _isActiveRegion;
            set
            {
                _isActiveRegion = value;
                OnPropertyChanged(nameof(IsActiveRegion));
            }
        }

        public bool PendingActivation { get; set; }

        public bool HideFromCalculationContext { get; set; }

        public BackgroundTypeE PlotBackgroundType
        {
            get => Model.BackgroundType;
            set
            {
                // Skips the write and the notification when unchanged, so setting the same
                // background twice raises one change, not two.
                if (Model.BackgroundType == value)
                    return;
                Model.BackgroundType = value;
                OnPropertyChanged(PropertyNames.PlotBackgroundType);
            }
        }

        public EngineError PlotCalculatableError
        {
            get => _plotCalculatableError;
            // Private, so the error changes only through ModelPlotCalculatableError.
            private set
            {
                _plotCalculatableError = value;
                OnPropertyChanged(PropertyNames.PlotCalculatableError);
            }
        }

        /// <summary>
        /// The region shows its error frame when one of its traces has an error.
        /// </summary>
        public bool ShowControlLevelErrorFrameForNestedError => _plotCalculatableError != null;

        /// <summary>
        /// Derived view models report the error of their traces here; passing null clears it and
        /// turns the error frame off.
        /// </summary>
        protected void ModelPlotCalculatableError(EngineError error)
        {
            PlotCalculatableError = error;
        }

        protected void OnCalculatableAdded(ICalculatable calculatable)
        {
            CalculatableAdded?.Invoke(calculatable);
        }

        protected void OnCalculatableRemoved(ICalculatable calculatable)
        {
            CalculatableRemoved?.Invoke(calculatable);
        }

        /// <summary>
        /// A plot left out of the calculation hands nothing to the worksheet.
        /// </summary>
        public IEnumerable<ICalculatable> CalculatableChildren =>
            HideFromCalculationContext ? Enumerable.Empty<ICalculatable>() : Model.Calculatables;

        /// <summary>
        /// Unlike CalculatableChildren, this ignores HideFromCalculationContext and always returns
        /// the model's traces.
        /// </summary>
        public IEnumerable<ICalculatable> CollectHiddenAndVisibleCalculatables() => Model.Calculatables;

        public void SetDataObject(IDeS11NProvider deS11NProvider, plotType data)
        {
            // The flag is read before the model loads so CalculatableChildren already matches the
            // saved state; null data leaves the flag as it was but is still handed to the model.
            if (data != null)
                HideFromCalculationContext = data.disablecalc;
            Model.SetDataObject(deS11NProvider, data, null);
        }

        public object GetDataObject(IS11NProvider s11NProvider)
        {
            // The hide flag goes to the model so it is written with the plot and read back as
            // disablecalc on load.
            return Model.GetDataObject(s11NProvider, null, HideFromCalculationContext);
        }

        /// <summary>
        /// Has each trace evaluated again.
        /// </summary>
        public void Commit()
        {
            Model.Commit();
        }
    }
}
