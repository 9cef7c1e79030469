/*
 * Hosts the worksheets to convert in a DataGrid bound to a WorksheetConverterModel and exposes
 * them through IWorksheetConverterControl. Callers add, remove and select rows. StartConversion
 * then checks the license, sets each selected item's conversion type and destination extension,
 * and asks before overwriting existing files. It then hands each item to the model. The
 * open-folder, open-converted-file and open-HTML actions share one routed command whose parameter
 * picks the action; both of its handlers act on the first selected item.
 */
using ConverterShared;
using ProductInfo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Valbeza;
using Valbeza.IO;
using Valbeza.License;
using LicenseManager = Valbeza.License.LicenseManager;
using Valbeza.Wpf;
using WorkSheetConverterControl.Model;

namespace WorkSheetConverterControl.View
{
    public partial class WorksheetConverterControl : UserControl, IWorksheetConverterControl
    {
        /// <summary>
        /// The single model behind the grid; as the DataContext it gives the XAML bindings and
        /// these methods the same item collection.
        /// </summary>
        private readonly WorksheetConverterModel _model = new WorksheetConverterModel();

        public WorksheetConverterControl()
        {
            InitializeComponent();
            this.DataContext = _model;

            // Binding here routes Execute and CanExecute aimed at this control to the two handlers
            // below, with the control arriving as sender.
            this.CommandBindings.Add(new CommandBinding(OpenFileFromConverterCommand, OpenFileFromConverter, CanExecuteOpenFileFromConverterCommand));

        }

        public static RoutedUICommand OpenFileFromConverterCommand = new RoutedUICommand("OpenFileFromConverterCommand", "Open File From Converter Command", typeof(WorksheetConverterControl));

        /// <summary>
        /// Each Can/Open pair below sends the same command with a different
        /// ConverterContextMenuItem, so the availability rules live only in
        /// CanExecuteOpenFileFromConverterCommand.
        /// </summary>
        public bool CanOpenContainingFolder()
        {
            return OpenFileFromConverterCommand.CanExecute(ConverterContextMenuItem.ContainingFolder, this);
        }
        public void OpenContainingFolder()
        {
            OpenFileFromConverterCommand.Execute(ConverterContextMenuItem.ContainingFolder, this);
        }
        public bool CanOpenMcdxFile()
        {
            return OpenFileFromConverterCommand.CanExecute(ConverterContextMenuItem.ConvertedFile, this);
        }
        public void OpenConvertedFile()
        {
            OpenFileFromConverterCommand.Execute(ConverterContextMenuItem.ConvertedFile, this);
        }
        public bool CanOpenHtmlFile()
        {
            return OpenFileFromConverterCommand.CanExecute(ConverterContextMenuItem.HtmlFile, this);
        }
        public void OpenHtmlFile()
        {
            OpenFileFromConverterCommand.Execute(ConverterContextMenuItem.HtmlFile, this);
        }

        /// <summary>
        /// Makes a right-click select the row under the pointer, clearing any earlier
        /// multi-selection, so the context menu acts on that row; clicks outside a cell change
        /// nothing.
        /// </summary>
        private void DataGrid_OnPreviewMouseRightButtonDown(Object sender, MouseButtonEventArgs e)
        {
            DataGridCell dataGridCell = (e.OriginalSource as DependencyObject).TryFindVisualAncestor<DataGridCell>();
            DataGrid dataGrid = sender as DataGrid;
            if (dataGrid == null || dataGridCell == null)
            {
                return;
            }
            dataGrid.UnselectAll();
            dataGridCell.Focus();
            dataGridCell.TryFindVisualAncestor<DataGridRow>().IsSelected = true;

        }
        /// <summary>
        /// CanExecute stays false (its default) unless there is a control, a selected item, a
        /// ConverterContextMenuItem parameter and a valid license. For the two file entries the
        /// matching status must also be CompleteOK. Each early exit reports a failed assertion.
        /// </summary>
        public void CanExecuteOpenFileFromConverterCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            WorksheetConverterControl converter = sender as WorksheetConverterControl;

            if (converter != null)
            {
                // Only the first entry of SelectedItems is considered, even when several rows are
                // selected.
                IWorksheetItemDataObject item = converter.SelectedItems.FirstOrDefault();
                if (item != null)
                {
                    if (e.Parameter is ConverterContextMenuItem)
                    {
                        ConverterContextMenuItem menuItem = (ConverterContextMenuItem)e.Parameter;

                        if (LicenseManager.Instance.HasValidLicense)
                        {
                            switch (menuItem)
                            {
                                case ConverterContextMenuItem.ContainingFolder:
                                    e.CanExecute = true;
                                    break;
                                case ConverterContextMenuItem.ConvertedFile:
                                    e.CanExecute = (item.ConversionStatus == ConverterStatus.CompleteOK);
                                    break;
                                case ConverterContextMenuItem.HtmlFile:
                                    e.CanExecute = (item.SaveStatus == ConverterStatus.CompleteOK);
                                    break;
                                default:
                                    DebugTools.FailAssertion("Invalid parameter in the context menu converter");
                                    break;
                            }
                            return;
                        }
                    }
                }
            }
            DebugTools.FailAssertion("Cannot open converted file/folder from Mathcad Converter RMB");
        }

        /// <summary>
        /// Repeats the CanExecute checks, then opens the chosen target through UrlUtils.TryOpenUrl.
        /// </summary>
        public void OpenFileFromConverter(object sender, ExecutedRoutedEventArgs e)
        {
            WorksheetConverterControl converter = sender as WorksheetConverterControl;

            if (converter != null)
            {
                IWorksheetItemDataObject item = converter.SelectedItems.FirstOrDefault();
                if (item != null)
                {
                    if (e.Parameter is ConverterContextMenuItem)
                    {
                        ConverterContextMenuItem menuItem = (ConverterContextMenuItem)e.Parameter;

                        if (LicenseManager.Instance.HasValidLicense)
                        {
                            switch (menuItem)
                            {
                                case ConverterContextMenuItem.ContainingFolder:
                                    UrlUtils.TryOpenUrl(Path.GetDirectoryName(item.DestinationFile));
                                    break;
                                case ConverterContextMenuItem.ConvertedFile:
                                    {
                                        // Template sources (.xmct, .mct) open MctxFile and
                                        // worksheet sources (.xmcd, .mcd, .xmcdz) open McdxFile;
                                        // any other extension opens nothing.
                                        string extension = Path.GetExtension(item.SourceFile).ToLower();
                                        switch (extension)
                                        {
                                            case SharedConstants.ExtXMCT:
                                            case SharedConstants.ExtMCT:
                                                UrlUtils.TryOpenUrl(item.MctxFile);
                                                break;
                                            case SharedConstants.ExtXMCD:
                                            case SharedConstants.ExtMCD:
                                            case SharedConstants.ExtXMCDZ:
                                                UrlUtils.TryOpenUrl(item.McdxFile);
                                                break;
                                            default:
                                                DebugTools.FailAssertion("Invalid file extension of the ConvertedFile in the context menu converter");
                                                break;
                                        }
                                    }
                                    break;
                                case ConverterContextMenuItem.HtmlFile:
                                    UrlUtils.TryOpenUrl(item.HtmlFile);
                                    break;
                                default:
                                    DebugTools.FailAssertion("Invalid parameter in the context menu converter");
                                    break;
                            }
                            return;
                        }
                    }
                }
            }
            DebugTools.FailAssertion("Cannot open converted file/folder from Mathcad Converter RMB");
        }

        /// <summary>
        /// Selects the last item the model reports as added; if none is returned the selection is
        /// left as it was.
        /// </summary>
        public void AddSourceWorksheets(string[] worksheets)
        {
            var addedWorksheets = _model.AddWorksheets(worksheets);
            var lastWorksheet = addedWorksheets.LastOrDefault();
            if (lastWorksheet != null)
            {
                DataGrid.SelectedItem = lastWorksheet;
            }
        }

        /// <summary>
        /// Removing an item drops it from the grid's selection, so SelectedItem moves on until none
        /// remain; the loop relies on this to end. The old index is then reselected, stepped back
        /// one if past the end. Removing row 2 of 3 selects row 1; emptying the list selects
        /// nothing.
        /// </summary>
        public void RemoveSourceWorksheet()
        {
            if (SelectedItem != null)
            {
                var selectedIndex = DataGrid.SelectedIndex;
                while (SelectedItem != null)
                    _model.ItemsCollection.Remove(SelectedItem);
                
                if (selectedIndex >= _model.ItemsCollection.Count) selectedIndex--;

                if(selectedIndex >= 0) DataGrid.SelectedIndex = selectedIndex;
            }
        }

        public void RemoveAllWorksheets()
        {
            _model.ItemsCollection.Clear();
        }

        /// <summary>
        /// SelectedItems returns a fresh list, so the model may add rows during the loop without
        /// disturbing the enumeration.
        /// </summary>
        public void AddReferencedWorksheets()
        {
            if (SelectedItem != null)
            {
                var selectedItems = SelectedItems;
                foreach (var item in selectedItems)
                {
                    _model.AddReferencedWorksheets(item);
                }
            }
        }
        public bool ContainsWorksheet(string path)
        {
            return _model.ContainsWorksheet(path);
        }

        [Obsolete("the 'click to add file' item has been removed. This function should be renamed")]
        public IWorksheetItemDataObject[] CollectActualItems()
        {
            int numOfActualItems = CountActualItems();
            if (numOfActualItems == 0)
            {
                return null;
            }

            IWorksheetItemDataObject[] items = new IWorksheetItemDataObject[numOfActualItems];

            for (int i = 0; i < numOfActualItems; i++)
            {
                items[i] = _model.ItemsCollection[i];
            }

            return items;
        }

        /// <summary>
        /// Null before InitializeComponent creates the named DataGrid, or when the selected row is
        /// not an IWorksheetItemDataObject.
        /// </summary>
        public IWorksheetItemDataObject SelectedItem
        {
            get
            {
                if (DataGrid == null)
                {
                    return null;
                }
                return DataGrid.SelectedItem as IWorksheetItemDataObject;
            }
        }

        /// <summary>
        /// Each read builds a new list, so callers can change the collection while holding it; Cast
        /// throws if a row is not an IWorksheetItemDataObject.
        /// </summary>
        public IList<IWorksheetItemDataObject> SelectedItems
        {
            get { return DataGrid.SelectedItems.Cast<IWorksheetItemDataObject>().ToList(); }
        }

        public IList<IWorksheetItemDataObject> Items
        {
            get
            {
                return DataGrid.Items.Cast<IWorksheetItemDataObject>().ToList();
            }
        }

        public bool IsPaused
        {
            get { return _model.IsPaused; }
            set { _model.IsPaused = value; }
        }

        public bool CanConversionProceed
        {
            get { return _model.CanConversionProceed; }
        }

        /// <summary>
        /// The function counts the nuber of items added by the user, it does not count the "click to add file"
        /// </summary>
        /// <returns></returns>
        [Obsolete("the 'click to add file' item has been removed. This function should be renamed")]
        public int CountActualItems()
        {
            // A null collection counts as empty.
            if (_model.ItemsCollection == null) return 0;

                return _model.ItemsCollection.Count;
        }

        /// <summary>
        /// SelectedItem is read after the index is set, so ScrollIntoView targets the newly
        /// selected row.
        /// </summary>
        public void SelectWorksheet(int worksheetIndex)
        {
            DataGrid.SelectedIndex = worksheetIndex;
            DataGrid.ScrollIntoView(SelectedItem);
        }


        /// <summary>
        /// Selects all worksheets in the list.
        /// </summary>
        public void SelectAllWorksheets()
        {
            DataGrid.SelectAll();
        }

        /// <summary>
        /// Returns index of selected worksheet
        /// </summary>
        /// <returns></returns>
        public int GetSelectedWorksheetIndex()
        {
            return DataGrid.SelectedIndex;
        }

        /// <summary>
        /// Does nothing if no row is selected. Otherwise it runs, in order: license check,
        /// destination extension update, overwrite prompt, start. Each stage re-reads
        /// SelectedItems.
        /// </summary>
        public void StartConversion(bool overwriteFiles, int numOfRetrials, ConversionType type = ConversionType.McdxConversion)
        {
            if (SelectedItem == null)
            {
                return;
            }

            // If RefreshLicense fails, HasValidLicense is not consulted. In either failing case
            // each selected item still gets the requested type but is marked NoLicense, and
            // nothing starts.
            if (!LicenseManager.Instance.RefreshLicense() || !LicenseManager.Instance.HasValidLicense)
            {
                SelectedItems.Each(item =>
                {
                    item.Type = type;
                    item.Status = ConverterStatus.NoLicense;
                });
                return;
            }

            // Build a list of files that are at risk of being overwritten and notify the user.
            var overwriteFilesList = new StringBuilder(100);
            int overwriteFilesCount = 0;

            // Update Type and DestinationFile per new conversion type
            foreach (var item in SelectedItems)
            {
                item.Type = type;

                // Only the extension of the current DestinationFile is replaced. "C:\out\a.mcdx"
                // becomes "C:\out\a.mctx" for a .mct source under McdxConversion, or
                // "C:\out\a.html" under HtmlConversion. An unrecognised type keeps the old path.
                switch (type)
                {
                    case ConversionType.McdxConversion:
                        {
                            string sourceExtension = Path.GetExtension(item.SourceFile).ToLower();
                            item.DestinationFile = (sourceExtension == SharedConstants.ExtXMCT || sourceExtension == SharedConstants.ExtMCT) ?
                                Path.ChangeExtension(item.DestinationFile, SharedConstants.ExtMCTX) :
                                Path.ChangeExtension(item.DestinationFile, SharedConstants.ExtMCDX);

                        }
                        break;
                    case ConversionType.HtmlConversion:
                        item.DestinationFile = Path.ChangeExtension(item.DestinationFile, SharedConstants.ExtHTML);
                        break;
                    default:
                        DebugTools.FailAssertion("ConversionType not recognized");
                        break;
                }
            }

            foreach (var item in SelectedItems)
            {
                // The length check runs before appending, so the list can pass 100 characters by
                // one name. The next existing file is counted, ", ..." is added and the scan
                // stops. The count is therefore a lower bound, used only to choose plural or
                // singular text.
                if (!overwriteFiles && File.Exists(item.DestinationFile))
                {
                    overwriteFilesCount++;
                    if (overwriteFilesList.Length > 100)
                    {
                        overwriteFilesList.Append(", ...");
                        break;
                    }
                    overwriteFilesList.AppendFormat(
                        "{0}{1}",
                        (overwriteFilesList.Length > 0) ? ", " : "",
                        Path.GetFileName(item.DestinationFile)
                        );
                }
            }

            // The prompt text and caption come from the control's resources. Cancel returns before
            // any item starts, leaving the updated types and destinations in place.
            if (!overwriteFiles && overwriteFilesList.Length > 0)
            {
                var message =
                    string.Format(overwriteFilesCount > 1 ? (string)this.Resources["ConverterMessage.OverwriteFilesTextPlural"] : (string)this.Resources["ConverterMessage.OverwriteFilesTextSingular"],
                        overwriteFilesList.ToString());
                string caption = (string)this.Resources["ConverterMessage.OverwriteFilesCaption"];
                MessageBoxResult dialogResult = MessageBox.Show(
                    Application.Current.MainWindow,
                    message,
                    caption,
                    MessageBoxButton.OKCancel);

                if (dialogResult == MessageBoxResult.Cancel)
                {
                    return; // Do not convert.
                }
            }

            // Build a list of tasks.
            foreach (var item in SelectedItems)
            {
                item.RetrialsLeft = numOfRetrials;
                _model.StartConversion(item);
            }
        }

        /// <summary>
        /// Passes the timeout to the model and returns its result.
        /// </summary>
        public bool WaitForAll(int millisecondTimeout)
        {
            return _model.WaitForWorkers(millisecondTimeout);
        }

        public void Dispose()
        {
            _model.Dispose();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Lets listeners bound to SelectedItem re-read it whenever the grid's selection changes.
        /// </summary>
        private void DataGrid_SelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            NotifyPropertyChanged(nameof(this.SelectedItem));
        }
    }
}
