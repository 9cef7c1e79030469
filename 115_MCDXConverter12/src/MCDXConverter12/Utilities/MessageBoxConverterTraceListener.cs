using System.Diagnostics;
using MCDXConverter12;
using System;
using System.Windows;
using Valbeza.Services;

namespace MCDXConverter12.Utilities
{
    /// <summary>
    /// Trace listener class that shows failed assertion message boxes
    /// </summary>
	internal class MessageBoxConverterTraceListener : TraceListener
	{
		/// <summary>
		/// The maximum number of characters to display in the MessageBox.
		/// </summary>
		private const int CharDisplayLimit = 500;
		/// <summary>
		/// The assertion error message
		/// </summary>
		private const string AssertionErrorMessage = @"An assertion was triggered:
 {0} 

 Please see the log files in the location below for more details: 
 {1}";

        /// <summary>
        /// Fails the specified message.
        /// Causes an assertion to fail and display a message box containing the specified message and appropriate buttons.
        /// </summary>
        /// <param name="message">A message to be written to the message box.</param>
        public override void Fail(string message)
        {
            // A single-argument Fail goes through the same path as two arguments, with no detail
            // message.
            this.Fail(message, null);
        }

        /// <summary>
        /// Fails the specified message.
        /// Implements the default behavior for failed assertions. Causes an assertion to fail and display a message box
        /// containing the specified message, plus the call stack, with appropriate buttons.
        /// </summary>
        /// <param name="message">A message to be written to the message box.</param>
        /// <param name="detailMessage">An additional message to be written to the message box.</param>
        public override void Fail(string message, string detailMessage)
        {
            // The detail message goes on its own line only when it is not empty, so there is never
            // a trailing blank line.
            var errorText = message + (string.IsNullOrEmpty(detailMessage) ? "" : Environment.NewLine + detailMessage);
            
            try
            {
                // Without a running WPF application, which happens in console or headless runs,
                // the text goes to stderr instead of a dialog.
                if (Application.Current?.Dispatcher != null)
                {
                    // Invoke blocks the asserting thread until the box is closed, and it marshals
                    // the call so the box is shown on the UI thread.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // Texts longer than 500 characters are cut and get "..." appended.
                        // Example: a 620-character text shows its first 500 characters followed by
                        // "...".
                        var temporaryText = errorText.Length > CharDisplayLimit
                            ? (errorText.Substring(0, CharDisplayLimit) + "...")
                            : (errorText);
                        MessageBox.Show(
                            string.Format(AssertionErrorMessage, temporaryText, new ApplicationLogger().LogFolder),
                            "Assertion Failed", MessageBoxButton.OK, MessageBoxImage.Error);
                    });
                }
                else
                {
                    Console.Error.WriteLine("ASSERT: " + errorText);
                }
               
            }
            catch (Exception) // theoretically never throws
            {
                // Any failure while showing the box, including one raised by ApplicationLogger, is
                // written to stderr only, so a failed assertion never throws out of Fail.
                Console.Error.WriteLine("Failed to show assertion UI");
            }
        }

        /// <summary>
        /// Plain trace output is dropped; this listener reacts only to failed assertions.
        /// </summary>
        public override void Write(string message)
        {
        }

        /// <summary>
        /// As with Write, plain trace lines are dropped.
        /// </summary>
        public override void WriteLine(string message)
        {
        }
    }
}
