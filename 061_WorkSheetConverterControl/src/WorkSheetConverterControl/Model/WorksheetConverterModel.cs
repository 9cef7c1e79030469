/*
 * Keeps the observable list of worksheet items and runs conversions and reference lookups through
 * one RequestQueue, so this work happens one item at a time on the queue's thread. AddWorksheet
 * builds items and infers earlier results from file timestamps. Convert and
 * AddReferencedWorksheets mark an item Queued on the calling thread, and the queued work then
 * updates Status from the service thread. Every converter call goes to the shared loader from
 * ConverterLoaderSingletonWrapper. Dispose aborts any running conversion, closes the queue with
 * loader disposal as its final request, and waits for it.
 */
using ConverterLoader;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace WorkSheetConverterControl.Model
{
    public class WorksheetConverterModel : IWorksheetConverterModel, IDisposable, INotifyPropertyChanged
    {
        private readonly ObservableCollection<IWorksheetItemDataObject> _itemsCollection = new ObservableCollection<IWorksheetItemDataObject>();
        private readonly RequestQueue _requestQueue = new RequestQueue();

        /// <summary>
        /// True once nothing runnable is queued; -1 waits without limit.
        /// </summary>
        public bool WaitForWorkers(int millisecondsTimeout)
        {
            return _requestQueue.WaitForEmpty(millisecondsTimeout);
        }

        public int ActiveWorksheet { get; set; }

        /// <summary>
        /// Runs once plus once per remaining retrial. Example: RetrialsLeft 2 and every attempt
        /// fails gives three attempts (checks 2&gt;0, 1&gt;0, then 0&gt;0 fails), leaving
        /// RetrialsLeft at -1 and Status Error. Any exception counts as a failed attempt.
        /// </summary>
        public void Convert(IWorksheetItemDataObject worksheetObject)
        {
            worksheetObject.Status = ConverterStatus.Queued;
            _requestQueue.QueueRequest(() =>
            {
                worksheetObject.Status = ConverterStatus.InProgress;

                ConverterLoader.ConverterResults result = ConverterResults.S_OK;
                do
                {
                    try
                    {
                        // The destination is re-resolved by the loader before every attempt, and
                        // the result is stored back on the item so the UI sees the path actually
                        // written.
                        worksheetObject.DestinationFile = ConverterLoader().GetUpdatedDestinationPath(worksheetObject.DestinationFile);
                        result = ConverterLoader().ConvertWorksheet(worksheetObject.SourceFile, worksheetObject.DestinationFile,
                            worksheetObject.Version, worksheetObject.WatcherMcdx, worksheetObject.WatcherHtml);
                        worksheetObject.Status = result == ConverterResults.S_OK ? ConverterStatus.CompleteOK : ConverterStatus.Error;
                    }
                    catch (Exception)
                    {
                        worksheetObject.Status = ConverterStatus.Error;
                    }
                } while (worksheetObject.Status == ConverterStatus.Error && worksheetObject.RetrialsLeft-- > 0);
            });
        }

        private static ConverterLoader.IConverterLoader ConverterLoader() => ConverterLoaderSingletonWrapper.Instance;

        public ObservableCollection<IWorksheetItemDataObject> ItemsCollection => _itemsCollection;

        public bool IsPaused
        {
            get => _requestQueue.IsPaused;
            set => _requestQueue.IsPaused = value;
        }

        public bool CanConversionProceed => true;

        /// <summary>
        /// Returns null when the path is already listed. Example, with source last written at t=2:
        /// destination created at t=1 is stale; an HTML file created at t=3 is up to date, so
        /// SaveStatus is CompleteOK and, being newer than t=1, the HTML becomes DestinationFile
        /// with Type HtmlConversion.
        /// </summary>
        public IWorksheetItemDataObject AddWorksheet(string sourcePath)
        {
            if (ShouldAddWorksheetToTheList(sourcePath))
            {
                var itemToAdd = new WorksheetItemDataObject(sourcePath);

                DateTime? destinationCreationTime = null;
                if (File.Exists(itemToAdd.DestinationFile))
                {
                    destinationCreationTime = File.GetCreationTime(itemToAdd.DestinationFile);
                }
                // An existing destination counts as a finished conversion only if it was created
                // no earlier than the source's last write.
                if (destinationCreationTime != null && destinationCreationTime >= File.GetLastWriteTime(sourcePath))
                {
                    itemToAdd.ConversionStatus = ConverterStatus.CompleteOK;
                    itemToAdd.Type = ConversionType.McdxConversion;
                }

                var htmlFile = Path.ChangeExtension(sourcePath, ".html");
                if (File.Exists(htmlFile))
                {
                    var htmlFileCreationTime = File.GetCreationTime(htmlFile);
                    if (htmlFileCreationTime >= File.GetLastWriteTime(sourcePath))
                    {
                        itemToAdd.SaveStatus = ConverterStatus.CompleteOK;
                        // HTML wins when no destination file exists or the HTML was created later,
                        // even if that destination was stale.
                        if (destinationCreationTime == null || htmlFileCreationTime > destinationCreationTime)
                        {
                            itemToAdd.DestinationFile = htmlFile;
                            itemToAdd.Type = ConversionType.HtmlConversion;
                        }
                    }
                }
                // The version is read from the source file itself, after the status checks and
                // before the item is added.
                itemToAdd.Version = MathcadWorksheetInspector.GetSourceFileVersion(sourcePath);
                ItemsCollection.Add(itemToAdd);
                return itemToAdd;
            }
            return null;
        }

        /// <summary>
        /// The result has one entry per input path, with null for each path already listed,
        /// including a repeat within the same batch, since earlier entries are added first.
        /// </summary>
        public IEnumerable<IWorksheetItemDataObject> AddWorksheets(IEnumerable<string> worksheets)
        {
            var addedItems = new List<IWorksheetItemDataObject>();
            if (worksheets == null)
                return addedItems;
            addedItems.AddRange(worksheets.Select(AddWorksheet));
            return addedItems;
        }

        private bool ShouldAddWorksheetToTheList(string worksheet) => !ContainsWorksheet(worksheet);

        /// <summary>
        /// Matches on SourceFile by exact, case-sensitive string equality through
        /// WorksheetItemDataComparer.
        /// </summary>
        public bool ContainsWorksheet(string worksheet) =>
            ItemsCollection.Contains(new WorksheetItemDataObject(worksheet), new WorksheetItemDataComparer());

        /// <summary>
        /// Must be called on the UI thread: its dispatcher is captured so that found worksheets are
        /// added to the observable list there rather than on the queue's thread.
        /// </summary>
        public void AddReferencedWorksheets(IWorksheetItemDataObject worksheetObject)
        {
            if (worksheetObject == null)
                return;

            var currentStatus = worksheetObject.Status;
            worksheetObject.Status = ConverterStatus.Queued;
            var mainThreadDispatcher = Dispatcher.CurrentDispatcher;
            _requestQueue.QueueRequest(() =>
            {
                try
                {
                    worksheetObject.Status = ConverterStatus.InProgress;
                    var requiredWorksheets = ConverterLoader().GetIncludedWorksheets(worksheetObject.SourceFile);
                    // The previous status is restored after the lookup, so this lookup does not
                    // leave a conversion result behind.
                    worksheetObject.Status = currentStatus;
                    // Posted rather than invoked, so the service thread does not block on the UI
                    // thread while holding the queue's head.
                    mainThreadDispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() => AddWorksheets(requiredWorksheets)));
                }
                catch (Exception)
                {
                    worksheetObject.Status = ConverterStatus.Error;
                }
            });
        }

        public void StartConversion(IWorksheetItemDataObject worksheetObject)
        {
            Convert(worksheetObject);
        }

        /// <summary>
        /// Abort comes first so a long conversion returns and the service thread can reach the
        /// closing request; the wait has no limit, so this returns only after the loader has been
        /// disposed.
        /// </summary>
        public void Dispose()
        {
            ConverterLoader().AbortConversionIfRunning();
            _requestQueue.Close(() => ConverterLoader().Dispose());
            WaitForWorkers(millisecondsTimeout: -1);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Two items are equal when their SourceFile strings match exactly; hashing a null item or path
    /// gives 0.
    /// </summary>
    public class WorksheetItemDataComparer : IEqualityComparer<IWorksheetItemDataObject>
    {
        public bool Equals(IWorksheetItemDataObject x, IWorksheetItemDataObject y)
        {
            return x.SourceFile == y.SourceFile;
        }

        public int GetHashCode(IWorksheetItemDataObject obj) => obj?.SourceFile?.GetHashCode() ?? 0;
    }
}
