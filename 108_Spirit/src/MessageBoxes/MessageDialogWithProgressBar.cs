/*
 * A modal dialog that shows a message with SaveWithoutSync and Cancel buttons while a progress
 * notifier reports work. It closes itself with SaveAndSync once that work stops. The constructor
 * subscribes to the notifier's progress and stop events. Show starts tracking if needed and shows
 * the dialog only while tracking is running. OnClosed detaches the handlers again.
 */
using Valbeza.Controls.Core.Dialogs;
using Valbeza.Wpf;
using Valbeza.Wpf.Text;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using static Valbeza.DebugTools;

namespace Spirit.MessageBoxes
{
    public partial class MessageDialogWithProgressBar : MessageDialogBase<SaveAndSyncDialogResult>
    {
        private readonly INotifyProgress _progressBarProgressNotifier;
        /// <summary>
        /// The progress bar and its text stay in their XAML state unless progressBarData is given;
        /// the text appears only when a message format is supplied.
        /// </summary>
        private MessageDialogWithProgressBar(Window ownerWindow, string title, ProgressBarData progressBarData) : base(ownerWindow, title)
        {
            InitializeComponent();
            if (progressBarData is not null)
            {
                _progressBar.Visibility = Visibility.Visible;

                if (!string.IsNullOrEmpty(progressBarData.MessageFormat))
                {
                    _progressBarMessage.Visibility = Visibility.Visible;
                    ProgressBarMessageFormat = progressBarData.MessageFormat;
                }

                if (DevAssert(progressBarData.ProgressNotifier is not null).Passed)
                {
                    _progressBarProgressNotifier = progressBarData.ProgressNotifier;
                    // ProgressPercentage values are used directly as the bar value, so the scale
                    // is 0 to 100.
                    _progressBar.Maximum = 100;
                    _progressBarProgressNotifier.ProgressChanged += HandleProgressValueChanged;
                    _progressBarProgressNotifier.ProgressStopped += HandleProgressStopped;
                }
            }
        }

        public static SaveAndSyncDialogResult Show(Window ownerWindow, string message, string title, ProgressBarData progressBarData)
        {
            var dialog = new MessageDialogWithProgressBar(ownerWindow, title, progressBarData);
            dialog.AddButton("SaveWithoutSync", SaveAndSyncDialogResult.SaveWithoutSync);
            dialog.AddButton("Cancel", SaveAndSyncDialogResult.Cancel);
            dialog.SetMessageImageAndButtons(message, MessageBoxImage.None, "SaveWithoutSync", "Cancel");

            // Tracking is started here, before ShowDialog, so events can arrive while the dialog
            // is open; tracking already running is left alone.
            if (progressBarData is not null && !progressBarData.ProgressNotifier.IsTrackingInProgress)
            {
                progressBarData.ProgressNotifier.StartProgressTracking();
            }
            // If tracking still is not running, the dialog is never shown, Result stays unset, and
            // the enum's default value is returned.
            if(progressBarData is null || progressBarData.ProgressNotifier.IsTrackingInProgress)
            {
                dialog.ShowDialog();
            }

            return dialog.Result.AssertNotNull().Failed ? default : dialog.Result!.Value;
        }

        /// <summary>
        /// The finished flag is not read; any stop, complete or not, closes the dialog with
        /// SaveAndSync.
        /// </summary>
        private void HandleProgressStopped(bool finished)
        {
            SetDialogResultAndClose(SaveAndSyncDialogResult.SaveAndSync);
        }

        public string ProgressBarMessageFormat { get; set; }
        private void HandleProgressValueChanged(object sender, ProgressChangedEventArgs progressArgs)
        {
            _progressBar.Value = progressArgs.ProgressPercentage;
            if (string.IsNullOrEmpty(ProgressBarMessageFormat) is false)
            {
                // The percentage is the only format argument; for example, "Syncing {0}%" with 40
                // gives "Syncing 40%".
                _progressBarMessage.Text = string.Format(ProgressBarMessageFormat, progressArgs.ProgressPercentage);
            }
        }
        protected override TextBlock Message => _message;
        protected override Image? Image => null;
        protected override ItemsControl Buttons => _buttons;

        /// <summary>
        /// Detaching the handlers stops a notifier that outlives the dialog from updating or
        /// closing a window that is already closed.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            if (_progressBarProgressNotifier is not null)
            {
                _progressBarProgressNotifier.ProgressChanged -= HandleProgressValueChanged;
                _progressBarProgressNotifier.ProgressStopped -= HandleProgressStopped;
            }
        }
    }
}
