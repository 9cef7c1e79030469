/*
 * Console-backed response handler: all text goes to the supplied TextWriter, and errors and info
 * are coloured by switching Console.ForegroundColor around the write and restoring the previous
 * colour afterwards. Message-box calls show no UI; they print the message and return a fixed
 * answer, No for most, OK for the OK dialog and -1 for the options dialog, so no call waits on a
 * user. Modal dialog requests fail an assertion and return a cancelled result.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using MathcadPrime;
using Valbeza.Services;
using Valbeza.Wpf;

namespace Valbeza.FeLines
{
    public class ResponseHandler : IResponseHandler
    {
        private const ConsoleColor ErrorColor = ConsoleColor.Red;

        private const ConsoleColor InfoColor = ConsoleColor.Cyan;

        /// <summary>
        /// All output goes here; the colours only show when this writer targets the console.
        /// </summary>
        private readonly TextWriter _outputWriter;

        public ResponseHandler(TextWriter outputWriter)
        {
            _outputWriter = outputWriter;
        }

        public void Write(string message)
        {
            _outputWriter.Write(message);
        }

        public void ShowInfo(string message)
        {
            // The current colour is saved first so it can be restored after the line is written.
            ConsoleColor currentColor = Console.ForegroundColor;
            Console.ForegroundColor = InfoColor;
            WriteLine(message);
            Console.ForegroundColor = currentColor;
        }

        public void ShowError(string error)
        {
            ConsoleColor currentColor = Console.ForegroundColor;
            Console.ForegroundColor = ErrorColor;
            // Writes straight to the writer, while ShowInfo goes through WriteLine and Write; both
            // end the line.
            _outputWriter.WriteLine(error);
            Console.ForegroundColor = currentColor;
        }

        public void WriteLine(string line)
        {
            // Appends Environment.NewLine and funnels through Write, so plain output passes
            // through one method.
            Write(line + Environment.NewLine);
        }

        #region IMessageBoxManager Members

        public bool IsDisabled { get; set; }

        /// <summary>
        /// The window argument is ignored by each overload taking one; output is text only.
        /// </summary>
        public MessageBoxResult ShowWarning(Window win, string msg, string title)
        {
            return ShowWarning(msg, title);
        }

        public MessageBoxResult ShowQuestion(Window win, string msg, string title, MessageBoxButton button)
        {
            return ShowQuestion(msg, title, button);
        }

        public MessageBoxResult ShowError(Window win, string msg, string title)
        {
            return ShowError(msg, title);
        }

        public MessageBoxResult ShowInfo(Window win, string msg, string title)
        {
            return ShowInfo(msg, title);
        }

        public MessageBoxResult ShowWarning(string msg, string title)
        {
            // Warnings are printed in the info colour and answered No.
            ShowInfo(msg);
            return MessageBoxResult.No;
        }

        public MessageBoxResult ShowQuestion(string msg, string title, MessageBoxButton button)
        {
            // Questions are printed in the error colour and answered No whatever buttons were
            // requested, so callers take their negative branch.
            ShowError(msg);
            return MessageBoxResult.No;
        }

        public MessageBoxResult ShowError(string msg, string title)
        {
            ShowError(msg);
            return MessageBoxResult.No;
        }

        public MessageBoxResult ShowInfo(string msg, string title)
        {
            ShowInfo(msg);
            return MessageBoxResult.No;
        }

        public int ShowQuestionWithOptions(Window win, string msg, string title, MessageBoxImage icon,
                                           CheckBoxData[] checkBoxesData, string[] buttons, string defaultButtonKey,
                                           string cancelButtonKey)
        {
            // -1 is returned instead of a button index, and no check box is changed.
            ShowError(msg);
            return -1;
        }

        public MessageBoxResult ShowOkDialog(Window ownerWindow, string message, string caption, MessageBoxImage imageName)
        {
            ShowInfo(message);
            // OK is returned, matching the dialog's only button.
            return MessageBoxResult.OK;
        } 

        /// <summary>
        /// Stored only; nothing in this class invokes these delegates.
        /// </summary>
        public Func<Window, string, string, MessageBoxResult> ShowCriticalErrorMessage { get; set; }
        public Func<Window, string, string, MessageBoxResult> ShowCriticalWarningMessage { get; set; }

        #endregion

        public DialogResult ShowDialog(CommonDialog commonDialog)
        {
            // No dialog is shown; after the assertion call the caller gets Cancel, as if the user
            // dismissed it.
            DebugTools.FailAssertion("Attempt to show modal dialog in FeLines.");

            return DialogResult.Cancel;
        }

        public bool? ShowDialog(Microsoft.Win32.CommonDialog commonDialog)
        {
            DebugTools.FailAssertion("Attempt to show modal dialog in FeLines.");

            // The WPF dialog variant returns false, the cancelled result for that API.
            return false;
        }

        /// <summary>
        /// Plain stored flag; nothing in this class reads it.
        /// </summary>
        public bool IsConnected { get; set; }
    }
}
