using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.InputControls;

/// <summary>
/// Interaction logic for RadioButtonControl.xaml
/// </summary>
public partial class RadioButtonControl : IInputScriptableControl
{
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="data">The RadioButton data</param>
    /// <param name="radioButtonEventAggregator">The event aggregator of the radio button</param>
    public RadioButtonControl(IInputControlDataCalculatedValue data, RadioButtonEventAggregator radioButtonEventAggregator = null)
    {
        // The aggregator parameter is passed on to the view model.
        DataContext = new RadioButtonViewModel(data, radioButtonEventAggregator);
        ViewModel.PropertyChanged += this.ViewModelPropertyChanged;
        InitializeComponent();
    }

    /// <summary>
    /// Gets the view model.
    /// </summary>
    public IInputControlViewModel ViewModel => (RadioButtonViewModel)DataContext;
  
    /// <summary>
    /// Handle model property changing.
    /// </summary>
    /// <param name="sender"> The property changed sender.</param>
    /// <param name="e"> The property changed event data.</param>
    private void ViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // When the items are replaced, focus is taken back so the control stays the active input.
      if (e.PropertyName == "IsDataSourceChanged")
      {
      this.Focus();
      }
    }
    
    private void OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
    {
      e.Handled = true;
    }
    
    private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // When duplicate items exist, IndexOf returns the first match, which can differ from
      // SelectedIndex. In that case the item is reselected by position.
      if (this.listView.SelectedIndex != this.listView.Items.IndexOf(this.listView.SelectedItem))
      {
        // Indexing an empty list would throw, so the empty case is skipped.
        if (!this.listView.Items.IsEmpty)
        {
          this.listView.SelectedItem = this.listView.Items[this.listView.SelectedIndex];
        }
      }

      e.Handled = true;
    }
  }

public partial class RadioButtonControl : IInputControlBase
{
  Brush IInputControlBase.Background
  {
    get { return this.Background; }
    set { this.Background = value; }
  }

  bool IInputControlBase.IsVisible
  {
    get { return this.IsVisible; }
  }

  bool IInputControlBase.IsHitTestVisible
  {
    get { return this.IsHitTestVisible; }
    set { this.IsHitTestVisible = value; }
  }

  bool IInputControlBase.IsFocused
  {
    get { return this.IsFocused; }
  }

  bool IInputControlBase.IsEnabled { set
  {
    this.IsEnabled = value;
  } }

  event DependencyPropertyChangedEventHandler IInputControlBase.IsVisibleChanged
  {
    add { this.IsVisibleChanged += value; }
    remove { this.IsVisibleChanged -= value; }
  }

  Size IInputControlBase.RenderSize
  {
    get { return RenderSize; }
  }
}
