/*
 * Code-behind for the options dialog. It edits template locations, the default template for new
 * documents and the Python directory by calling setters on the owning main window. Three routed
 * commands are bound in the constructor, before InitializeComponent, and the Rest/Reset handlers
 * put main-window defaults back. The dialog can be opened on a chosen tab, it saves
 * Settings.Default when it closes, and it reports the selected tab's Uid as its help context.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Valbeza.Controls.Core;
using Spirit.License;
using Spirit.Properties;
using Application = System.Windows.Application;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;

namespace Spirit
{
    /// <summary>
    /// Interaction logic for OptionsWindow.xaml
    /// </summary>
    public partial class OptionsWindow:IHelpContext
    {
        /// <summary>
        /// Shared by all instances; each window binds them to its own handlers in the constructor.
        /// </summary>
        public static readonly RoutedUICommand BrowseForTemplatesFolder = new RoutedUICommand();
        public static readonly RoutedUICommand ChooseNewDefaultTemplate = new RoutedUICommand();
        public static readonly RoutedUICommand InsertPythonDirPath = new RoutedUICommand();

        /// <summary>
        /// The values must match tab positions in dialogTabControl, because
        /// ShowDialog(DialogTabIndex) casts them straight to SelectedIndex: LicenseStatusTab is 0
        /// and OptionsTab is 1.
        /// </summary>
        public enum DialogTabIndex
        {
            LicenseStatusTab,
            OptionsTab
        }
        private readonly SpiritMainWindow _spiritMainWindow;

        public OptionsWindow(SpiritMainWindow spiritMainWindow)
        {
            _spiritMainWindow = spiritMainWindow;

            CommandBindings.Add(new CommandBinding(BrowseForTemplatesFolder, HandleBrowseForTemplatesFolder));
            CommandBindings.Add(new CommandBinding(ChooseNewDefaultTemplate, HandleChooseNewDefaultTemplate));
            CommandBindings.Add(new CommandBinding(InsertPythonDirPath, HandleBrowseForPythonDirPath));

            InitializeComponent();
            // In this chained assignment the main window is first stored in the static
            // LicenseOptionsPage.ParentOwner and then set as this dialog's Owner.
            Owner = LicenseOptionsPage.ParentOwner = _spiritMainWindow; // Set dependency object for licensing module
        }

        private void HandleChooseNewDefaultTemplate(object sender, ExecutedRoutedEventArgs e)
        {
            string selectedDefaultTemplate;
            string fileDialogTitle = TryFindResource("Application.DefaultTemplateFileOpenTitle") as string;

            string defaultTemplate = _spiritMainWindow.GetPathToDefaultTemplateForNewDocument();
            string initialDirectory;
            // GetDirectoryName throws on a malformed path. The start folder then falls back to the
            // CWD setting if that folder exists, or else to the process working directory.
            try
            {
                initialDirectory = Path.GetDirectoryName(defaultTemplate);
            }
            catch 
            {
                initialDirectory = Directory.Exists(Settings.Default.CWD)
                    ? Properties.Settings.Default.CWD
                    : Directory.GetCurrentDirectory();
            }

            selectedDefaultTemplate =
                _spiritMainWindow.LaunchOpenFileDialogAndGetFileNameForTemplates(initialDirectory, false, fileDialogTitle);

            // A cancelled or empty selection leaves the current default template as it was.
            if (string.IsNullOrEmpty(selectedDefaultTemplate))
            {
                return;
            }

            // Just set it here.  The binding will make sure the main window is up-to-date
            _spiritMainWindow.SetPathToDefaultTemplateForNewDocument(selectedDefaultTemplate);
        }

        private void HandleBrowseForTemplatesFolder(object sender, ExecutedRoutedEventArgs e)
        {
            // The command parameter names the folder being browsed; the main window decides
            // whether it is the My Templates key, and any other non-empty key is treated as the
            // shared folder.
            var clickedButtonKey = e.Parameter as string;

            if (string.IsNullOrEmpty(clickedButtonKey))
            {
                return;
            }

            using (var fileDialog = new FolderBrowserDialog())
            {
                fileDialog.SelectedPath = _spiritMainWindow.IsGivenKeyMyTemplatesKey(clickedButtonKey)
                    ? _spiritMainWindow.GetMyTemplatesLocation()
                    : _spiritMainWindow.GetSharedTemplatesLocation();
                fileDialog.ShowNewFolderButton = true;

                // Only OK applies the choice; the early return stops a My Templates choice from
                // also being written as the shared location.
                if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Just set it here.  The binding will make sure the main window is up-to-date
                    if (_spiritMainWindow.IsGivenKeyMyTemplatesKey(clickedButtonKey))
                    {
                        _spiritMainWindow.SetMyTemplatesLocation(fileDialog.SelectedPath);
                        return;
                    }
                    _spiritMainWindow.SetSharedTemplatesLocation(fileDialog.SelectedPath);
                }
            }
        }

        private void HandleBrowseForPythonDirPath(object sender, ExecutedRoutedEventArgs e)
        {
            // No SelectedPath is preset here, unlike the template folder browser.
            using (var fileDialog = new FolderBrowserDialog())
            {
                if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Just set it here.  The binding will make sure the main window is up-to-date
                    _spiritMainWindow.SetPythonDirectoryPath(fileDialog.SelectedPath);
                }
            }
        }

        private void RestCustomPythonDirPath(object sender, RoutedEventArgs e)
        {
            _spiritMainWindow.SetPythonDirectoryPath(string.Empty);
            e.Handled = true;
        }
        /// <summary>
        /// The tab is selected before the modal loop starts, so the dialog opens on it.
        /// </summary>
        public bool? ShowDialog(DialogTabIndex tab)
        {
            dialogTabControl.SelectedIndex = (int)tab;
            return ShowDialog();
        }

        protected override void OnClosed(EventArgs e)
        {
            // Saves the settings changed in the dialog whichever way it was closed.
            Settings.Default.Save();

            base.OnClosed(e);
        }

        private void RestPathToDefaultTemplateForNewDocument(object sender, RoutedEventArgs e)
        {
            _spiritMainWindow.SetPathToDefaultTemplateForNewDocument(_spiritMainWindow.DefaultPathToDefaultTemplateForNewDocument);
            e.Handled = true;
        }

        private void ResetCustomSharedTemplatesLocation(object sender, RoutedEventArgs e)
        {
            _spiritMainWindow.SetSharedTemplatesLocation(_spiritMainWindow.DefaultSharedTemplatesLocation);
            e.Handled = true;
        }

        private void RestCustomMyTemplatesLocation(object sender, RoutedEventArgs e)
        {
            _spiritMainWindow.SetMyTemplatesLocation(_spiritMainWindow.DefaultMyTemplatesLocation);
            e.Handled = true;
        }

        #region IHelpContext Members

        public string GetHelpContext()
        {
            // Uses the selected tab item's Uid as the help key, or null if that item is not a
            // UIElement.
            UIElement uie = dialogTabControl.Items[dialogTabControl.SelectedIndex] as UIElement;
            return uie?.Uid;
        }

        #endregion
    }
}
