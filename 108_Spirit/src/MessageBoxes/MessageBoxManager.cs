/*
 * Routes warning, question, error and info messages to the WPF MessageBox, with or without an
 * owner window, and option questions to MessageDialogWithOptions. IsDisabled suppresses only the
 * owner-window ShowWarning and ShowQuestion and ShowOkDialog, which then return
 * MessageBoxResult.None. Errors, info, the ownerless overloads and ShowQuestionWithOptions show
 * regardless. The delegate properties and IsConnected are only stored here for callers.
 */
using System;
using System.Windows;
using Valbeza.Wpf;

namespace Spirit.MessageBoxes;

public class MessageBoxManager : IMessageBoxManager
{
  public bool IsDisabled { get; set; }

  /// <summary>
  /// The overloads that take a window parent the box to it, and those without a button argument
  /// always use OK alone.
  /// </summary>
  private MessageBoxResult Show(Window window, string format, string title, MessageBoxButton button,
    MessageBoxImage icon)
  {
    return MessageBox.Show(window, format, title, button, icon);
  }

  private MessageBoxResult Show(Window window, string format, string title, MessageBoxImage icon)
  {
    return MessageBox.Show(window, format, title, MessageBoxButton.OK, icon);
  }

  private MessageBoxResult Show(string format, string title, MessageBoxButton button, MessageBoxImage icon)
  {
    return MessageBox.Show(format, title, button, icon);
  }

  private MessageBoxResult Show(string format, string title, MessageBoxImage icon)
  {
    return MessageBox.Show(format, title, MessageBoxButton.OK, icon);
  }

  public MessageBoxResult ShowWarning(Window parent, string msg, string title)
  {
    return !IsDisabled ? Show(parent, msg, title, MessageBoxImage.Warning) : MessageBoxResult.None;
  }

  public MessageBoxResult ShowQuestion(Window parent, string msg, string title, MessageBoxButton button)
  {
    // Questions carry the Warning icon, not the Question icon.
    return !IsDisabled ? Show(parent, msg, title, button, MessageBoxImage.Warning) : MessageBoxResult.None;
  }

  public MessageBoxResult ShowError(Window parent, string msg, string title)
  {
    return Show(parent, msg, title, MessageBoxImage.Error);
  }

  public MessageBoxResult ShowInfo(Window parent, string msg, string title)
  {
    // MessageBoxImage.None shows the box with no icon.
    return Show(parent, msg, title, MessageBoxImage.None);
  }

  public MessageBoxResult ShowWarning(string msg, string title)
  {
    return Show(msg, title, MessageBoxImage.Warning);
  }

  public MessageBoxResult ShowQuestion(string msg, string title, MessageBoxButton button)
  {
    return Show(msg, title, button, MessageBoxImage.Warning);
  }

  public MessageBoxResult ShowError(string msg, string title)
  {
    return Show(msg, title, MessageBoxImage.Error);
  }

  public MessageBoxResult ShowInfo(string msg, string title)
  {
    return Show(msg, title, MessageBoxImage.None);
  }

  public int ShowQuestionWithOptions(Window parent, string prompt, string title, MessageBoxImage imageName,
    CheckBoxData[] checkBoxesData, string[] buttons, string defaultButtonIdx, string cancelButtonIdx)
  {
    // Returns the zero-based index of the clicked entry in buttons, or -1 when the dialog recorded
    // a failed result. The two Idx arguments are passed on and used as button keys.
    return MessageDialogWithOptions.Show(parent, prompt, title, imageName, checkBoxesData, buttons, defaultButtonIdx,
      cancelButtonIdx);
  }

  public MessageBoxResult ShowOkDialog(Window ownerWindow, string message, string caption, MessageBoxImage imageName)
  {
    // OK means the single Ok button produced a result. None comes back when disabled or when the
    // dialog reported -1.
    return !IsDisabled
      ? MessageDialogWithOptions.ShowOkDialog(ownerWindow, message, caption, imageName)
      : MessageBoxResult.None;
  }

  /// <summary>
  /// Nothing in this class invokes these delegates.
  /// </summary>
  public Action<string> ShowExceptionMessage { get; set; }

  public Func<Window, string, string, MessageBoxResult> ShowCriticalErrorMessage { get; set; }

  public Func<Window, string, string, MessageBoxResult> ShowCriticalWarningMessage { get; set; }

  public Func<Window, string, string, MessageBoxButton, MessageBoxResult> ShowCriticalQuestionMessage { get; set; }
  public bool IsConnected { get; set; }
}
