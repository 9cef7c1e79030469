using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Valbeza;
using Valbeza.Controls.Core.Dialogs;
using Valbeza.Wpf;

namespace Spirit.MessageBoxes;

/// <summary>
///   The question dialog when the application needs to warn the user.  The usual yes/no icon is
///   displayed with a message like "Close without saving the changes?" and Yes,No and Cancel buttons.
///   <see cref="MessageDialogWithOptions" /> is different than <see cref="DialogWithOptions" /> which is
///   just for Save duplicates without locked cells? messages.
/// </summary>
public partial class MessageDialogWithOptions
{
  private MessageDialogWithOptions(Window ownerWindow, string caption, IEnumerable<CheckBoxData> checkBoxesData)
    : base(ownerWindow, caption)
  {
    InitializeComponent();
    if (checkBoxesData != null)
    {
      _checkBoxesPanel.Visibility = Visibility.Visible;
      foreach (var data in checkBoxesData)
      {
        _checkBoxesItems.Items.Add(data);
      }
    }

    // Forces the arrow cursor so that an application-wide busy cursor does not stay over the modal
    // dialog.
    Mouse.OverrideCursor = Cursors.Arrow;
  }

  public static int Show(Window ownerWindow, string message, string caption, MessageBoxImage imageName,
    CheckBoxData[] checkBoxesData, string[] buttonsKey, string defaultButtonKey, string cancelButtonKey)
  {
    MessageDialogWithOptions instance = new(ownerWindow, caption, checkBoxesData);
    var index = 0;
    // Each button's result is its position in buttonsKey.
    foreach (var key in buttonsKey)
    {
      instance.AddButton(key, index);
      ++index;
    }

    // Topmost keeps the dialog above other windows, so a modal prompt is not hidden behind them.
    instance.Topmost = true;
    instance.SetMessageImageAndButtons(message, imageName, defaultButtonKey, cancelButtonKey);
    instance.ShowDialog();
    // A failed result, such as a dialog closed without a button, is reported as -1.
    return !instance.Result.AssertNotNull().Failed ? instance.Result.Value : -1;
  }

  public static MessageBoxResult ShowOkDialog(Window ownerWindow, string message, string caption,
    MessageBoxImage imageName)
  {
    string[] buttonsKey = { "Ok" };
    // Ok acts as both the default and the cancel button, so Enter and Escape both close the dialog
    // with OK.
    return Show(ownerWindow, message, caption, imageName, null, buttonsKey, "Ok", "Ok") != -1
      ? MessageBoxResult.OK
      : MessageBoxResult.None;
  }

  protected override TextBlock Message => this._message;
  protected override Image Image => this._image;
  protected override ItemsControl Buttons => this._buttons;
}
