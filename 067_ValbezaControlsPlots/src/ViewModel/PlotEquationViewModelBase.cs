using System;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Plots.ViewModel
{
    /// <summary>
    /// The view model behind a plot equation: a committed equation is handed on to its model.
    /// </summary>
    public interface IPlotEquationViewModelBase
    {
        void Commit();
    }

    /// <summary>
    /// A model of an equation that computes when committed (the 3-D equations and their traces).
    /// </summary>
    public interface IPlotEquationModelBase
    {
        void Commit();
    }

    /// <summary>
    /// The view model of an equation of a 2-D axis: the axis presenter reads the equation itself,
    /// so nothing more is handed on.
    /// </summary>
    public class PlotEquationViewModelBase : ViewModelBase, IPlotEquationViewModelBase
    {
        public virtual void Commit()
        {
        }
    }

    public class PlotEquationViewModelBase<TModel> : PlotEquationViewModelBase
    {
        public PlotEquationViewModelBase(TModel model)
        {
            Model = model;
        }

        public TModel Model { get; }

        public override void Commit()
        {
            (Model as IPlotEquationModelBase)?.Commit();
        }
    }

    /// <summary>
    /// The view model of an equation list: adding and removing equations, and whether the list
    /// has focus (which makes its active equation's trace the one style commands apply to).
    /// </summary>
    public interface IEquationListViewModel
    {
        void HandleRequestAddEquation(int index, int previousIndex);
        void HandleEquationRemoved(IPlotEquation equation, int deletedItemIndex, int previousItemIndex, Direction direction);
        bool EquationListHasFocus { get; set; }
    }
}
