using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Valbeza.Controls.InputControls;

using System.Linq;

using Valbeza.EquationEditor.Tree;

/// <summary>
/// The listbox view model.
/// </summary>
internal class ListBoxViewModel : InputScriptableControlViewModelWithInputs, IInputControlViewModelWithEditor
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ListBoxViewModel" /> class.
    /// </summary>
    /// <param name="data">The data.</param>
    public ListBoxViewModel(IInputControlDataCalculatedValue data)
      : base(new ListBoxModel(data))
    {
    }

    /// <summary>
    /// Gets the model.
    /// </summary>
    private ListBoxModel ListBoxModel
    {
      get
      {
        // Debug builds assert that the base model is a ListBoxModel. Otherwise the getter returns
        // null.
        DebugTools.DevAssert(this.Model is ListBoxModel, "Model is not ListBoxModel");
        ListBoxModel model = this.Model as ListBoxModel;
        return model;
      }
    }

    /// <summary>
    /// handle model property changed notifying.
    /// </summary>
    /// <param name="sender"> The sender.</param>
    /// <param name="e"> The event data.</param>
    protected override void HandleModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only these model properties are relayed to the view. Other notifications stop here.
      switch (e.PropertyName)
      {
        case "FlowDirection":
        case "IsSort":
        case "DataSourceItems":
        case "SelectedIndex":
          this.OnPropertyChanged(e.PropertyName);
          break;
      }
    }

    /// <summary>
    /// Gets the Flow Direction.
    /// </summary>
    public FlowDirection FlowDirection
    {
      get { return this.ListBoxModel.FlowDirection; }
      set { this.ListBoxModel.FlowDirection = value; }
    }

    /// <summary>
    /// Gets the selected index.
    /// </summary>
    public double SelectedIndex
    {
      get { return this.ListBoxModel.SelectedIndex; }
      set
      {
        // Writes from the view during initialization, or writes that repeat the current index,
        // never reach the model.
        if (this.IsInitializeComponent && (this.ListBoxModel.SelectedIndex != value))
        {
          this.ListBoxModel.SelectedIndex = value;
        }
      }
    }

    #region IInputControlViewModelWithEditor

    public virtual void CommitEditorChanges()
    {
    }
    #endregion

    /// <summary>
    /// Gets the IsSort value.
    /// </summary>
    public bool IsSort
    {
      get { return this.ListBoxModel.IsSort; }
      set
      {
        this.ListBoxModel.IsSort = value;
        // A second notification is raised here, in addition to the one relayed from the model, so
        // the control re-sorts even when the value has not changed.
        this.OnPropertyChanged(nameof(IsSort));
      }
    }

    /// <summary>
    /// Called when the user doubleClick the Control.
    /// </summary>
    /// <param name="e">The Mouse event arguments.</param>
    public void OnDoubleClick(MouseButtonEventArgs e)
    {
      this.ListBoxModel.OnDoubleClick(e);
    }

    /// <summary>
    /// Gets the DataSource Items.
    /// </summary>
    public List<DataListItem> DataSourceItems
    {
      get
      {
        var dataSourceItems = ((ListBoxModel)this.Model).DataSourceItems;
        // Only Name is filled, from each item string. Value and GroupName stay null.
        var enumerable = dataSourceItems?.Select(x => new DataListItem { Name = x });

        // A new list is built on every read. When there are no items the result is an empty list,
        // never null.
        return new List<DataListItem>(enumerable ?? Enumerable.Empty<DataListItem>());
      }
    }
}
