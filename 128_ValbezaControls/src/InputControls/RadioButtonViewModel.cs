/*
 * View model for the radio button control, wrapping a RadioButtonModel built from the given data.
 * It keeps its own list of row items, all tagged with one group name derived from this instance's
 * hash code. It rebuilds that list whenever the model reports new items. Selection, orientation
 * and flow direction are forwarded to the model. CommitEditorChanges copies the rows edited in the
 * properties editor into the model's items.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Reflection;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using Valbeza.EquationEditor.Tree;
using Valbeza.Wpf;

// ReSharper disable once CheckNamespace
namespace Valbeza.Controls.InputControls
{
    public class RadioButtonViewModel : InputScriptableControlViewModelWithInputs, IInputControlViewModelWithEditor
    {
        private string _groupID = "1";
        private FlowDirection _flowDirection;
        private bool _isChecked;
        private PropertyInfo _backgroundColor;
        private string _imagePath;
        private double _selectedValue;
        private IList<string> _dataItems;
        private ObservableCollection<DataListItem> _dataSourceItems;
        private Orientation _orientation;
        private readonly RadioButtonEventAggregator _radioButtonEventAggregator;

        public RadioButtonViewModel(IInputControlDataCalculatedValue data, RadioButtonEventAggregator radioButtonEventAggregator = null) : base(new RadioButtonModel(data))
        {
            // Rows get 1-based values and the group name "id" followed by this instance's hash
            // code.
            _dataSourceItems = new ObservableRangeCollection<DataListItem>(Model.DataSourceItems.Select((x, item) => new DataListItem { Name = x, Value = (item + 1).ToString(), GroupName = "id" + GetHashCode() }));
        }

        private RadioButtonModel Model => (RadioButtonModel)_model;

        public virtual void CommitEditorChanges()
        {
            if (Model.IsDataSourceChanged)
            {
                if (Model.EditorDataSourceItems is not null)
                {
                    // Rows with blank names are dropped; for example, rows A, empty and C become
                    // the two items A and C.
                    Model.DataSourceItems = new Collection<string>(Model.EditorDataSourceItems.Where(x => x.Name.IsNotEmpty()).Select(x => x.Name).ToArray());
                }

                // The flag is cleared even when there were no editor rows, as happens after a
                // script replaced the items.
                Model.IsDataSourceChanged = false;
                OnPropertyChanged("IsDataSourceChanged");
            }
        }

        public bool IsDataSourceChanged => Model.IsDataSourceChanged;

        public double SelectedIndex
        {
            get => Model.SelectedIndex;
            set
            {
                // Negative values and repeats of the current index are ignored, so the -1 of a
                // cleared selection never reaches the model.
                if (Model.SelectedIndex != value && value > -1)
                {
                    Model.SelectedIndex = value;
                }
            }
        }

        public ObservableCollection<DataListItem> DataSourceItems => _dataSourceItems;

        public Orientation Orientation
        {
            get => Model.Orientation;
            set
            {
                Model.Orientation = value;
            }
        }

        protected override void HandleModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "DataSourceItems":
                    // Rebuilt the same way as in the constructor, so group names stay the same
                    // across rebuilds.
                    _dataSourceItems = new ObservableRangeCollection<DataListItem>(Model.DataSourceItems.Select((x, item) => new DataListItem { Name = x, Value = (item + 1).ToString(), GroupName = "id" + GetHashCode() }));
                    OnPropertyChanged(e.PropertyName);
                    break;
                case "Text":
                    // Refreshes only the selected row from the model's item at the truncated
                    // index, and replacing the row with a copy makes the collection raise a change
                    // for it; the index must lie within both lists, otherwise indexing throws.
                    var item = _dataSourceItems[(int)SelectedIndex];
                    item.Name = Model.DataSourceItems[(int)SelectedIndex];
                    _dataSourceItems[(int)SelectedIndex] = new DataListItem { GroupName = item.GroupName, Name = item.Name, Value = item.Value };
                    break;
                case "Orientation":
                case "FlowDirection":
                    OnPropertyChanged(e.PropertyName);
                    break;
                case "GroupID":
                    // Assigning true again raises IsChecked, so bindings re-read it after the
                    // group changes.
                    if (IsChecked) { IsChecked = true; }
                    break;
                case "SelectedIndex":
                    OnPropertyChanged(e.PropertyName);
                    break;
            }
        }

        public PropertyInfo BackgroundColor
        {
            get => _backgroundColor;

            set
            {
                _backgroundColor = value;
            }
        }

        public bool IsChecked
        {
            get => _isChecked;

            set
            {
                _isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Group name unique to this instance, built from its hash code.
        /// </summary>
        public string RadioButtons => "RadioButtons" + GetHashCode();

        public string GroupID
        {
            get => _groupID;
            set
            {
                _groupID = value;
                OnPropertyChanged("GroupID");
            }
        }

        public string ImagePath
        {
            get => _imagePath;
            set
            {
                _imagePath = value;
            }
        }

        public FlowDirection FlowDirection
        {
            get => Model.FlowDirection;
            set
            {
                Model.FlowDirection = value;
            }
        }
    }
}
