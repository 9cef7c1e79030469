/*
 * Editor view model that shows the model's item strings as numbered rows and maps its flow
 * direction to a RightToLeft flag. It rebuilds the rows when the model reports new items, forwards
 * row edits to the model's HandleButtonsChanged, and clears the model's pending editor rows when
 * the script is applied.
 */
using System.Linq;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace Valbeza.Controls.InputControls
{
    internal class RadioButtonPropertiesEditorViewModel : InputControlEditorViewModel
    {
        private ObservableCollection<DataListItem> _dataSourceItems;

        public RadioButtonPropertiesEditorViewModel(IInputControlEditorModel model) : base(model)
        {
            // Row values are 1-based positions; for example, items A and B become rows with the
            // values "1" and "2".
            _dataSourceItems = new ObservableCollection<DataListItem>(Model.DataSourceItems.Select((x, item) => new DataListItem { Name = x, Value = (item + 1).ToString() }));
            // Opening the editor clears any pending change state left on the model.
            Model.IsDataSourceChanged = false;
            Model.EditorDataSourceItems = null;
        }

        private IRadioButtonPropertiesEditorModel Model => (IRadioButtonPropertiesEditorModel)_model;

        protected override void HandleModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "DataSourceItems":
                    // A new collection replaces the old one, so bound views see it only through
                    // the notification that follows.
                    _dataSourceItems = new ObservableCollection<DataListItem>(Model.DataSourceItems.Select((x, item) => new DataListItem
                    {
                        Name = x,
                        Value = (item + 1).ToString()
                    }));
                    OnPropertyChanged(e.PropertyName);
                    break;
                case "FlowDirection":
                    // The model's FlowDirection is exposed here as RightToLeft, so the
                    // notification is raised under that name.
                    OnPropertyChanged("RightToLeft");
                    break;
                case "RightToLeft":
                case "Orientation":
                    OnPropertyChanged(e.PropertyName);
                    break;
            }
        }

        public void HandleButtonsChanged()
        {
            Model.HandleButtonsChanged(_dataSourceItems);
        }

        public override void ApplyScript()
        {
            // Clears the edited rows before applying, so a later CommitEditorChanges keeps the
            // items the script sets instead of overwriting them with those rows.
            Model.EditorDataSourceItems = null;
            base.ApplyScript();
        }

        public Orientation Orientation { get => Model.Orientation; set { Model.Orientation = value; OnPropertyChanged("Orientation"); } }

        public ObservableCollection<DataListItem> DataSourceItems => _dataSourceItems;

        public bool RightToLeft { get => Model.FlowDirection == FlowDirection.RightToLeft; set { Model.FlowDirection = value ? FlowDirection.RightToLeft : FlowDirection.LeftToRight; OnPropertyChanged("RightToLeft"); } }

        public Collection<string> Values { get => Model.DataSourceItems; set => Model.DataSourceItems = value; }
    }
}
