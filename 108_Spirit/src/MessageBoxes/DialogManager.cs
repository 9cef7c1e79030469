/*
 * Wraps the Windows Forms and WPF file dialogs so each is shown modally with IsDialogOpen true
 * while it is up. Any exception thrown while opening it becomes a warning message box that ends
 * with the dialog's initial directory.
 */
using System;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Wpf;

namespace Spirit.MessageBoxes;

/// <summary>
///   Shows modal file dialogs and reports errors raised while opening them.
///   It can be used independently of the MessageBoxManager.
/// </summary>
public class DialogManager : IDialogManager
{
  public System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.FileDialog fileDialog)
  {
    // Cancel is what comes back when ShowDialog throws.
    var dialogResult = System.Windows.Forms.DialogResult.Cancel;
    try
    {
      IsDialogOpen = true;
      dialogResult = fileDialog.ShowDialog();
    }
    catch (Exception e)
    {
      MessageBox.Show($"{e.Message} : {fileDialog.InitialDirectory}", WpfUtils.ApplicationFullName,
        MessageBoxButton.OK, MessageBoxImage.Warning);
    }

    IsDialogOpen = false;
    return dialogResult;
  }

  public bool? ShowDialog(Microsoft.Win32.FileDialog fileDialog)
  {
    // Stays null when ShowDialog throws.
    bool? result = null;
    try
    {
      IsDialogOpen = true;
      result = fileDialog.ShowDialog();
    }
    catch (Exception e)
    {
      // An access-denied error shows the localized AccessDeniedToBrowsePath text instead of the
      // exception message; other errors show their message followed by " :".
      MessageBox.Show(
        $"{(e is UnauthorizedAccessException
          ? ResourceProvider<DialogManagerResourceDictionary>.Instance["AccessDeniedToBrowsePath"] as string
          : e.Message + " :")} {fileDialog.InitialDirectory}", WpfUtils.ApplicationFullName, MessageBoxButton.OK,
        MessageBoxImage.Warning);
    }

    IsDialogOpen = false;
    return result;
  }

  public bool IsConnected { get; set; }
  public bool IsDialogOpen { get; set; }
}
