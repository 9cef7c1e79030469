using System.Windows;

namespace Valbeza.Controls.InputControls;

/// <summary>
/// Interaction logic for ListBoxPropertiesEditor.xaml
/// </summary>
public partial class ListBoxPropertiesEditor
{
  private readonly IInputControlEditorViewModel _viewModel;

  /// <summary>
  /// The constructor
  /// </summary>
  /// <param name="model"> The model</param>
  public ListBoxPropertiesEditor(IInputControlEditorModel model)
  {
    // DataContext is set before InitializeComponent so the bindings resolve against the view model
    // at once.
    _viewModel = new ListBoxEditorViewModel(model);
    DataContext = _viewModel;
    InitializeComponent();
  }
}
