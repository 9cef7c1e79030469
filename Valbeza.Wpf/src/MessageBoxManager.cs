using System;
using System.Windows;

namespace Valbeza.Wpf
{
    /// <summary>
    /// A check box offered in a message dialog, and whether it was checked.
    /// </summary>
    public class CheckBoxData
    {
        public CheckBoxData(string text, bool isChecked)
        {
            Text = text;
            IsChecked = isChecked;
        }

        public string Text { get; set; }

        public bool IsChecked { get; set; }
    }

    /// <summary>
    /// Shows the program's message boxes; test drivers put in one that answers by itself.
    /// </summary>
    public interface IMessageBoxManager
    {
        /// <summary>
        /// While set, no message box is shown.
        /// </summary>
        bool IsDisabled { get; set; }

        MessageBoxResult ShowWarning(Window win, string msg, string title);

        MessageBoxResult ShowQuestion(Window win, string msg, string title, MessageBoxButton button);

        MessageBoxResult ShowError(Window win, string msg, string title);

        MessageBoxResult ShowInfo(Window win, string msg, string title);

        MessageBoxResult ShowWarning(string msg, string title);

        MessageBoxResult ShowQuestion(string msg, string title, MessageBoxButton button);

        MessageBoxResult ShowError(string msg, string title);

        MessageBoxResult ShowInfo(string msg, string title);

        /// <summary>
        /// Asks with the given check boxes and buttons; returns the index of the button chosen, or -1.
        /// </summary>
        int ShowQuestionWithOptions(Window win, string msg, string title, MessageBoxImage icon,
            CheckBoxData[] checkBoxesData, string[] buttons, string defaultButtonKey, string cancelButtonKey);

        MessageBoxResult ShowOkDialog(Window ownerWindow, string message, string caption, MessageBoxImage imageName);

        Action<string> ShowExceptionMessage { get; set; }

        Func<Window, string, string, MessageBoxResult> ShowCriticalErrorMessage { get; set; }

        Func<Window, string, string, MessageBoxResult> ShowCriticalWarningMessage { get; set; }

        Func<Window, string, string, MessageBoxButton, MessageBoxResult> ShowCriticalQuestionMessage { get; set; }
    }

    /// <summary>
    /// Shows the program's file dialogs.
    /// </summary>
    public interface IDialogManager
    {
        System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.FileDialog fileDialog);

        bool? ShowDialog(Microsoft.Win32.FileDialog fileDialog);

        /// <summary>
        /// True while one of the dialogs is shown.
        /// </summary>
        bool IsDialogOpen { get; }
    }
}
