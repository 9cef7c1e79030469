/*
 * A modal dialog that lists save-and-sync errors and warnings as tabs, one per
 * ErrorWarningTabData, and returns the user's choice. Show builds the buttons from the tab data
 * and shows the dialog. If any tab is an error, SaveAndSync is left out and the error image is
 * used. Otherwise the warning image is used and SaveAndSync is offered.
 */
using Valbeza.Controls.Core.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using static Valbeza.DebugTools;

namespace Spirit.MessageBoxes
{
    public partial class SaveAndSyncErrorWarningDialog : MessageDialogBase<SaveAndSyncDialogResult>
    {
        private SaveAndSyncErrorWarningDialog(Window ownerWindow, string caption, IEnumerable<ErrorWarningTabData> tabs) : base(ownerWindow, caption)
        {
            InitializeComponent();
            _tabControl.ItemsSource = tabs;
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);

            // After the first render these local values are removed, so the window keeps the size
            // it rendered at without being bound to content size or that height limit.
            ClearValue(SizeToContentProperty);
            ClearValue(MaxHeightProperty);
        }

        public static SaveAndSyncDialogResult Show(Window ownerWindow, string title, IEnumerable<ErrorWarningTabData> tabs)
        {
            var dialog = new SaveAndSyncErrorWarningDialog(ownerWindow, title, tabs);
            var containsError = tabs.Any(item => item.IsError);

            if (!containsError)
            {
                dialog.AddButton("SaveAndSync", SaveAndSyncDialogResult.SaveAndSync);
            }
            dialog.AddButton("SaveWithoutSync", SaveAndSyncDialogResult.SaveWithoutSync);
            dialog.AddButton("Cancel", SaveAndSyncDialogResult.Cancel);
            // SaveWithoutSync is named when errors exist because the SaveAndSync button is never
            // added in that case.
            dialog.SetMessageImageAndButtons(null, containsError ? MessageBoxImage.Error : MessageBoxImage.Warning,
                containsError ? "SaveWithoutSync" : "SaveAndSync", "Cancel");
            dialog.ShowDialog();

            // A missing result trips the assertion, and the enum's default value is returned.
            return (dialog.Result.AssertNotNull().Failed ? default : dialog.Result!.Value);
        }

        protected override TextBlock? Message => null;
        protected override Image Image => _image;
        protected override ItemsControl Buttons => _buttons;
    }
}
