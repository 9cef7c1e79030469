/*
 * Editor model for a radio button input control's properties. It holds the button layout
 * (orientation and flow direction), the string items the buttons come from, an editor-side list of
 * items, and a settable flag for whether the data source changed.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Valbeza.Controls.InputControls;

public interface IRadioButtonPropertiesEditorModel : IInputControlEditorScriptableModel
{
    public Orientation Orientation { get; set; }

    public Collection<string> DataSourceItems { get; set; }

    public FlowDirection FlowDirection { get; set; }

    public bool IsDataSourceChanged { get; set; }

    public void HandleButtonsChanged(ObservableCollection<DataListItem> editorDataSourceItems);

    public ObservableCollection<DataListItem> EditorDataSourceItems { get; set; }
}
