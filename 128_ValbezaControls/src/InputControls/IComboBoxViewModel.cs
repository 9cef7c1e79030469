using Valbeza.Calculation.Core;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// DataItems is zero-based, while SelectedRowIndex is one-based and uses zero for no selection.
    /// So selection 3 is DataItems element 2.
    /// </summary>
    public interface IComboBoxViewModel : IComboBoxViewModelBase, IInputControlViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Raw data represented as @c IEnumerable of zipped name/value tuples. Indexed from @c 0. 
        /// </summary>
        IEnumerable<INameValuesRow> DataItems { get; }

        string TableTitle { get; }

        /// <summary>
        /// Row that is selected. Zero when nothing is selected. Indexed from @c 1.
        /// </summary>
        int SelectedRowIndex { get; }

        /// <summary>
        /// Indicates that a refresh is in progress.
        /// </summary>
        bool RefreshInProgress { get; }

        /// <summary>
        /// LoadFrom reads state from an adapter, and CreateDataAdapter writes the current state
        /// into a new one.
        /// </summary>
        void LoadFrom(IComboBoxInputControlDataAdapter data);

        IComboBoxInputControlDataAdapter CreateDataAdapter();
    }
}
