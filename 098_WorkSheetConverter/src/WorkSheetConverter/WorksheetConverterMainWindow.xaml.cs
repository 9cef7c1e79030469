using Microsoft.Win32;
using Valbeza;
using Valbeza.License;
using Valbeza.Properties;
using Valbeza.Services;
using PtcLicensePlpf;
using Spirit.License;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using WorkSheetConverterControl;

namespace WorkSheetConverter
{
    public partial class WorksheetConverterMainWindow : Window
    {
        // Define commands.
        public static RoutedUICommand AddWorksheet = new RoutedUICommand();
        public static RoutedUICommand RemoveWorksheet = new RoutedUICommand();
        public static RoutedUICommand AddReferences = new RoutedUICommand();
        public static RoutedUICommand ConvertWorksheet = new RoutedUICommand();
        public static RoutedUICommand PauseOrResumeConversion = new RoutedUICommand();

        /// <summary>
        /// The license manager is created before InitializeComponent, but InitLicense is deferred
        /// to the first Loaded event.
        /// </summary>
        public WorksheetConverterMainWindow()
        {
            // Get and initialize license immediately.
            Valbeza.License.LicenseManager.CreateInstance(new LicenseImpl(), new LicenseMessageDictionary());
            // When no license URI type and path are found, no license source is saved and
            // construction still continues.
            if (SettingsHelper.GetMathcadPrimeLicenseUriTypeAndPath(out var licenseUriType, out var licensePath))
            {
                // Only start a floating node locked license.
                LicenseSource.Save(LicenseType.PC, licenseUriType, licensePath);
            }
            else
            {
                DebugTools.FailAssertion(null);
            }

            // Initialize the UI.
            InitializeComponent();

            // Setup command bindings for this window.
            this.CommandBindings.Add(new CommandBinding(AddWorksheet, OnAddWorksheet, OnCanAddWorksheet));
            // Every command except pause/resume also requires a non-empty selection with no
            // Processing or Queued item.
            this.CommandBindings.Add(new CommandBinding(RemoveWorksheet, OnRemoveWorksheet, OnCanRemoveWorksheet));
            this.CommandBindings.Add(new CommandBinding(AddReferences, OnAddReferences, OnCanAddReferences));
            this.CommandBindings.Add(new CommandBinding(ConvertWorksheet, OnConvertWorksheet, OnCanConvertWorksheet));
            this.CommandBindings.Add(new CommandBinding(PauseOrResumeConversion, OnPauseOrResumeConversion, OnCanPauseOrResumeConversion));

            // The worksheets of the command line are listed as the Add command lists those it is given.
            ConverterControl.AddSourceWorksheets(App.SourcePaths);

            // Move initialization to the Loaded event handler so we can show the license dialog later if we choose
            // instead of right here.
            Loaded += OnLoaded;

            // local function
            void OnLoaded(object sender, RoutedEventArgs e)
            {
                // Now remove since this is load once.
                Loaded -= OnLoaded;

                // InitLicense must be called after InitializeComponent. Otherwise a exception will be thrown in
                // UpdateDefaultStyleKey.
                Valbeza.License.LicenseManager.Instance.InitLicense();
            }
        }

        /// <summary>
        /// Handles adding to the list of worksheets to convert.
        /// </summary>
        private void OnAddWorksheet(object sender, ExecutedRoutedEventArgs e)
        {
            // Extension and filter come from window resources; a missing key or a non-string value
            // gives null.
            var openFileDialog = new OpenFileDialog
            {
                Multiselect = true,
                DefaultExt = Resources["mathcad.worksheet.default.extension"] as string,
                Filter = Resources["mathcad.worksheet.filter"] as string
            };

            // ShowDialog returns bool?; only an explicit true adds files, so a cancelled dialog
            // changes nothing.
            if ( openFileDialog.ShowDialog() == true )
            {
                ConverterControl.AddSourceWorksheets(openFileDialog.FileNames);
            }
        }

        /// <summary>
        /// Determines whether worksheets may be added to the list.
        /// </summary>
        private void OnCanAddWorksheet(object sender, CanExecuteRoutedEventArgs e)
        {
            // Adding needs no selection, so only the queue-state check applies.
            e.CanExecute = CanConversionProceed();
        }

        /// <summary>
        /// Handles removing a worksheet or worksheets from the list of conversion candidates.
        /// </summary>
        private void OnRemoveWorksheet(object sender, ExecutedRoutedEventArgs e)
        {
            ConverterControl.RemoveSourceWorksheet();
        }

        /// <summary>
        /// Determines whether existing worksheet(s) may be removed from the list.
        /// We cannot remove worksheets if any of them are being processed or are queued.
        /// </summary>
        private void OnCanRemoveWorksheet(object sender, CanExecuteRoutedEventArgs e)
        {
            // AreAllSelectedItemsUnlocked is false for an empty selection, so removal is disabled
            // when nothing is selected.
            e.CanExecute = AreAllSelectedItemsUnlocked() && CanConversionProceed();
        }

        /// <summary>
        /// Handles adding references of existing worksheet(s).
        /// </summary>
        private void OnAddReferences(object sender, ExecutedRoutedEventArgs e)
        {
            // The cursor is restored in finally even if AddReferencedWorksheets throws.
            System.Windows.Input.Cursor previousCursor = this.Cursor;
            try
            {
                Cursor = System.Windows.Input.Cursors.Wait;
                ConverterControl.AddReferencedWorksheets();
            }
            finally
            {
                Cursor = previousCursor;
            }
        }

        /// <summary>
        /// Determines whether existing worksheet(s) may proceed with adding references.
        /// A worksheet may not have its references added if any of them are being processed or are queued.
        /// </summary>
        private void OnCanAddReferences(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = AreAllSelectedItemsUnlocked() && CanConversionProceed();
        }

        /// <summary>
        /// Handles starting the conversion of existing worksheet(s).
        /// </summary>
        private void OnConvertWorksheet(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;

            // A null parameter or one that is not a ConversionType does nothing.
            if (parameter is ConversionType)
            {
                ConversionType conversionType = (ConversionType)parameter;

                System.Windows.Input.Cursor previousCursor = this.Cursor;
                try
                {
                    Cursor = System.Windows.Input.Cursors.Wait;
                    ConverterControl.StartConversion(false, 0, conversionType);
                }
                finally
                {
                    Cursor = previousCursor;
                }
            }
        }
        
        /// <summary>
        /// Determines whether existing worksheet(s) may proceed with conversion.
        /// Conversion cannot proceed if existing worksheets are queued or are being processed.
        /// </summary>
        private void OnCanConvertWorksheet(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = AreAllSelectedItemsUnlocked() && CanConversionProceed();
        }

        private void OnPauseOrResumeConversion(object sender, ExecutedRoutedEventArgs e)
        {
            // Toggles the pause state each time the command executes.
            bool paused = ConverterControl.IsPaused;
            ConverterControl.IsPaused = !paused;
        }

        private void OnCanPauseOrResumeConversion(object sender, CanExecuteRoutedEventArgs e)
        {
            // Special case to keep pause state consistent with worksheet conversion state.
            if (e.OriginalSource is ToggleButton button)
            {
                // Runs on every CanExecute requery, so the toggle button always shows
                // ConverterControl.IsPaused rather than its own clicked state.
                button.IsChecked = ConverterControl.IsPaused;
            }

            // Enabled only while at least one item is Queued; items that are only Processing do
            // not enable it.
            e.CanExecute = CanConversionProceed() && AreAnyItemsQueued();
        }

        /// <summary>
        /// Determines whether there are any items that are still queued and waiting to be converted.
        /// </summary>
        private bool AreAnyItemsQueued()
        {
            var worksheetItems = ConverterControl.Items;

            // A null Items collection counts as nothing queued.
            if (worksheetItems != null)
            {
                return worksheetItems.Any(w => w.Status.Equals(ConverterStatus.Queued));
            }

            return false;
        }

        /// <summary>
        /// Determines whether any selected worksheets may be affected in any manner by queue-related commands such as conversion.
        /// Any attempt to interact with selected worksheets that are currently converting
        /// or are queued for conversion is blocked
        /// </summary>
        private bool AreAllSelectedItemsUnlocked()
        {
            var selectedWorksheetItems = ConverterControl.SelectedItems;

            // A null or empty selection returns false, which disables every command that uses this
            // check.
            if (selectedWorksheetItems != null && selectedWorksheetItems.Count > 0)
            {
                // Only Processing and Queued lock an item; every other status leaves it unlocked.
                var result = selectedWorksheetItems.All(w => !(w.Status.Equals(ConverterStatus.InProgress) || w.Status.Equals(ConverterStatus.Queued)));
                return result;
            }

            return false;
        }

        /// <summary>
        /// Determines whether restricted (queue-related) commands are allowed due to the conversion state
        /// of the queue.
        /// </summary>
        private bool CanConversionProceed()
        {
            return ConverterControl.CanConversionProceed;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The wait cursor is not restored because the window is closing; e.Cancel is never
            // set, so closing always proceeds.
            Cursor = Cursors.Wait;
            ConverterControl.Dispose();

            // ConverterControl is disposed before the license is released.
            Valbeza.License.LicenseManager.Instance.ReleaseLicense( true );
        }
    }
}
