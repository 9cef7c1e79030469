using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Valbeza.Controls.Core.Dialogs;

namespace Spirit.MessageBoxes;

/// <summary>
///   The question dialog with radio buttons for option questions.  For example - is
///   <see cref="MessageDialogWithOptions" /> used for "Close without saving the changes?"
///   while <see cref="DialogWithOptions" /> is used for "Save duplicates without locked cells?"
///   which has options.
/// </summary>
public partial class DialogWithOptions
{
  /// <summary>
  /// Button i reports i as its result, so callers map results by their order in the buttons array.
  /// </summary>
  public DialogWithOptions(Window ownerWindow, string caption, FrameworkElement frameworkElement, string[] buttons)
    : base(ownerWindow, caption)
  {
    InitializeComponent();
    if (frameworkElement != null)
    {
      // If the root is not a Grid, the constructor returns before any buttons are added.
      if (Content is not Grid mainLayout)
        return;
      Grid.SetColumn(frameworkElement, 0);
      Grid.SetRow(frameworkElement, 0);
      mainLayout.Children.Add(frameworkElement);
      // The caller's DataContext is taken over so the Ok button can bind to its OkIsEnabled
      // property.
      DataContext = frameworkElement.DataContext;
    }

    for (var i = 0; i < buttons.Length; i++)
    {
      var button = AddButton(buttons[i], i);
      // Button keys are matched by exact, case-sensitive text, so only "Ok" and "Cancel" get
      // default, cancel and enable behaviour.
      if (buttons[i] == "Ok")
      {
        button.IsDefault = true;
        Binding binding = new("OkIsEnabled");
        binding.Mode = BindingMode.Default;
        // The source is set to the DataContext present at this point. If there is no content
        // element, DataContext is whatever is already set on this dialog.
        binding.Source = DataContext;
        button.SetBinding(IsEnabledProperty, binding);
      }
      else if (buttons[i] == "Cancel")
        button.IsCancel = true;
    }
  }

  protected override TextBlock Message => null;
  protected override Image Image => null;
  protected override ItemsControl Buttons => this._buttons;
}
