/*
 * Console implementation of the response, message-box and dialog services for unattended runs.
 * Text goes to the TextWriter given at construction, and info and error lines change the console
 * foreground colour around the write, then restore it. Message-box methods never wait for input:
 * they print the message and return a fixed answer. File dialogs are refused with a failed
 * assertion.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using Valbeza.Services;
using Valbeza.Wpf;

namespace Valbeza.FeLines
{
	public class ResponseHandler : IResponseHandler, IMessageBoxManager, IService, IDialogManager
	{
		/// <summary>
		/// Program passes Console.Out; the colour changes only show when this writer is the
		/// console.
		/// </summary>
		private readonly TextWriter _outputWriter;

		private const ConsoleColor ErrorColor = ConsoleColor.Red;

		private const ConsoleColor InfoColor = ConsoleColor.Cyan;

		public ResponseHandler(TextWriter outputWriter)
		{
			_outputWriter = outputWriter;
		}

		public void Write(string message)
		{
			_outputWriter.Write(message);
		}

		/// <summary>
		/// Restoring the saved colour keeps one message from tinting later output.
		/// </summary>
		public void ShowInfo(string message)
		{
			ConsoleColor foregroundColor = Console.ForegroundColor;
			Console.ForegroundColor = ConsoleColor.Cyan;
			WriteLine(message);
			Console.ForegroundColor = foregroundColor;
		}

		public void ShowError(string error)
		{
			ConsoleColor foregroundColor = Console.ForegroundColor;
			Console.ForegroundColor = ConsoleColor.Red;
			// Writes straight to the writer instead of going through WriteLine; both end the text
			// with a newline.
			_outputWriter.WriteLine(error);
			Console.ForegroundColor = foregroundColor;
		}

		public void WriteLine(string line)
		{
			Write(line + Environment.NewLine);
		}

		public bool IsDisabled { get; set; }

		/// <summary>
		/// The owner window and title are ignored. Each Window overload forwards to the overload
		/// without one.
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

		/// <summary>
		/// Warnings print like info messages and are answered No.
		/// </summary>
		public MessageBoxResult ShowWarning(string msg, string title)
		{
			ShowInfo(msg);
			return MessageBoxResult.No;
		}

		public MessageBoxResult ShowQuestion(string msg, string title, MessageBoxButton button)
		{
			// Questions print in error colour and are always answered No, so code asking for
			// confirmation takes its negative branch.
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

		/// <summary>
		/// Prints the message and returns -1 without looking at the buttons.
		/// </summary>
		public int ShowQuestionWithOptions(Window win, string msg, string title, MessageBoxImage icon,
			CheckBoxData[] checkBoxesData, string[] buttons, string defaultButtonKey, string cancelButtonKey)
		{
			ShowError(msg);
			return -1;
		}

		public MessageBoxResult ShowOkDialog(Window ownerWindow, string message, string caption,
			MessageBoxImage imageName)
		{
			// Returns OK, unlike the other message methods, which return No.
			ShowInfo(message);
			return MessageBoxResult.OK;
		}

		/// <summary>
		/// Stored only; no method here invokes these delegates.
		/// </summary>
		public Action<string> ShowExceptionMessage { get; set; }

		public Func<Window, string, string, MessageBoxResult> ShowCriticalErrorMessage { get; set; }

		public Func<Window, string, string, MessageBoxResult> ShowCriticalWarningMessage { get; set; }

		public Func<Window, string, string, MessageBoxButton, MessageBoxResult> ShowCriticalQuestionMessage
		{
			get;
			set;
		}

		/// <summary>
		/// Prints nothing: the assertion is raised and the dialog is reported as cancelled.
		/// </summary>
		public DialogResult ShowDialog(FileDialog fileDialog)
		{
			DebugTools.FailAssertion("Attempt to show modal dialog in FeLines.");
			return DialogResult.Cancel;
		}

		public bool? ShowDialog(Microsoft.Win32.FileDialog fileDialog)
		{
			DebugTools.FailAssertion("Attempt to show modal dialog in FeLines.");
			return false;
		}

		/// <summary>
		/// Dialogs are never shown here (see ShowDialog).
		/// </summary>
		public bool IsDialogOpen => false;

		public bool IsConnected { get; set; }
	}
}
