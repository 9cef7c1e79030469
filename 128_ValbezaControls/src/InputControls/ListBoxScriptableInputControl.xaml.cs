using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.InputControls
{
  using System.Windows.Data;

  /// <summary>
  /// Interaction logic for ListBoxScriptableInputControl.xaml
  /// </summary>
  public partial class ListBoxScriptableInputControl : IInputScriptableControl
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public ListBoxScriptableInputControl()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="data"> The data.</param>
    public ListBoxScriptableInputControl(IInputControlDataCalculatedValue data)
    {
      DataContext = new ListBoxViewModel(data);
      ViewModel.PropertyChanged += ViewModelPropertyChanged;
      // Initialization is switched off while XAML loads, so the list box's first SelectedIndex
      // write is not treated as a user selection.
      ViewModel.IsInitializeComponent = false;
      InitializeComponent();

      // With no matching item (index -1) the selected item is cleared explicitly, so no stale item
      // stays highlighted.
      if (internalListBox.SelectedIndex == -1)
      {
        internalListBox.SelectedItem = null;
      }

      // Sorting is applied once here, because the IsSort change event does not fire for the value
      // already stored.
      this.HandleToggleSort();
      ViewModel.IsInitializeComponent = true;
    }
    
    /// <summary>
    /// Handle model property changing.
    /// </summary>
    /// <param name="sender"> The property changed sender.</param>
    /// <param name="e"> The property changed event data.</param>
    private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "IsSort")
      {
        this.HandleToggleSort();
      }
    }

    /// <summary>
    /// Change the position by the toggle sort.
    /// </summary>
    private void HandleToggleSort()
    {
      if (((ListBoxViewModel) this.ViewModel).IsSort)
      {
        // Clearing first keeps a single sort description, so repeated toggles never stack
        // duplicates.
        this.internalListBox.Items.SortDescriptions.Clear();
        if (this.internalListBox.Items.SortDescriptions.Count == 0)
        {
          // Sorting uses DataListItem.Name, ascending.
          this.internalListBox.Items.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
          var itemsView = ((CollectionViewSource) this.Resources["Items"]).View as ListCollectionView;
          // After sorting, the stored index is read as a position in the sorted view and the
          // matching item is selected. For example, index 0 selects the alphabetically first name.
          var index = (int) ((ListBoxViewModel) this.ViewModel).SelectedIndex;
          if (itemsView.Count > index)
          {
            itemsView.MoveCurrentToPosition(index);
            this.internalListBox.SelectedItem = itemsView.CurrentItem;
          }
        }
      }
      else
      {
        this.internalListBox.Items.SortDescriptions.Clear();
      }
    }

    /// <summary>
    /// Gets the view model.
    /// </summary>
    public IInputControlViewModel ViewModel => (IInputControlViewModel) DataContext;

    /// <summary>
    /// On mouse right-button down event method.
    /// </summary>
    /// <param name="sender"> The event sender.</param>
    /// <param name="e"> The event data.</param>
    private void OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
    {
      // Right-clicks are swallowed so they neither change the selection nor reach parent handlers.
      e.Handled = true;    
    }

    /// <summary>
    /// On mouse double click event method.
    /// </summary>
    /// <param name="sender"> The event sender.</param>
    /// <param name="e"> The event data.</param>
    private void OnDoubleClick(object sender, MouseButtonEventArgs e)
    {
      ((ListBoxViewModel) ViewModel).OnDoubleClick(e);
    }

    /// <summary>
    /// On list box selection changed event method.
    /// </summary>
    /// <param name="sender"> The event sender.</param>
    /// <param name="e"> The event data.</param>
    private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // The model's index stays the source of truth. The view's current item is moved to it
      // whenever they differ and the index is within the item count.
      var index = (int)((ListBoxViewModel) ViewModel).SelectedIndex;
      var itemsView = ((CollectionViewSource) this.Resources["Items"]).View as ListCollectionView;
      if (index != itemsView.CurrentPosition && itemsView.Count > index)
      {
        itemsView.MoveCurrentToPosition(index);
        this.internalListBox.SelectedItem = itemsView.CurrentItem;
      }

      // Handled stops the event bubbling to enclosing selectors.
      e.Handled = true;
    }
  }

  public partial class ListBoxScriptableInputControl : IInputControlBase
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
}
