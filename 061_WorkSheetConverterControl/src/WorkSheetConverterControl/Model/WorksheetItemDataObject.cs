/*
 * Holds the state of one listed worksheet: a fixed source path, a destination path derived from
 * the source extension, and separate statuses for conversion and for HTML save, with Status
 * reading or writing whichever one Type selects. Every setter raises PropertyChanged with the
 * matching PropertyNames constant. Two FileSystemWatchers on the source directory watch for
 * deletes and renames of the output files and turn a CompleteOK status back to None when its file
 * is gone. Dispose releases both watchers.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;

namespace WorkSheetConverterControl.Model
{
    public class WorksheetItemDataObject : IWorksheetItemDataObject, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Constants equal to the property names, used as the PropertyChanged argument.
        /// </summary>
        public static class PropertyNames
        {
            public const string SourceFile = "SourceFile";
            public const string DestinationFile = "DestinationFile";
            public const string Version = "Version";
            public const string Status = "Status";
            public const string ConversionStatus = "ConversionStatus";
            public const string SaveStatus = "SaveStatus";
            public const string Type = "Type";
            public const string Progress = "Progress";
            public const string RetrialsLeft = "RetrialsLeft";
        }

        private readonly string _sourceFile;
        private string _destinationFile;
        private string _version;
        private ConverterStatus _conversionStatus;
        private ConverterStatus _saveStatus;
        private ConversionType _type;
        private double _progress;
        private int _retrialsLeft;

        public event PropertyChangedEventHandler PropertyChanged;

        public WorksheetItemDataObject() : this(string.Empty, string.Empty) { }

        /// <summary>
        /// The one status seeds both ConversionStatus and SaveStatus; Type keeps its default,
        /// McdxConversion.
        /// </summary>
        public WorksheetItemDataObject(string sourceFile, string version, ConverterStatus status)
        {
            _sourceFile = sourceFile;
            _version = version;
            _conversionStatus = status;
            _saveStatus = status;
            _destinationFile = Path.ChangeExtension(_sourceFile, GetDestinationFileExtension(_sourceFile));
            WatcherMcdx = new FileSystemWatcher();
            WatcherHtml = new FileSystemWatcher();
            InitializeWatcher();
        }

        public WorksheetItemDataObject(string sourceFile) : this(sourceFile, string.Empty, ConverterStatus.None) { }

        public WorksheetItemDataObject(string sourceFile, string version) : this(sourceFile, version, ConverterStatus.None) { }

        /// <summary>
        /// A source with no directory part, such as a bare file name, leaves both watchers
        /// unconfigured and not raising events.
        /// </summary>
        private void InitializeWatcher()
        {
            string directory = string.IsNullOrEmpty(SourceFile) ? null : Path.GetDirectoryName(SourceFile);
            if (string.IsNullOrEmpty(directory))
                return;
            WatcherMcdx.Path = directory;
            // Only watch mcdx/mctx 
            WatcherMcdx.Filter = Path.GetFileNameWithoutExtension(SourceFile) + ".mc?x";
            // Only name changes are reported, and only Deleted and Renamed are handled, so
            // creating or rewriting a file never changes a status here.
            WatcherMcdx.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName;
            WatcherMcdx.Deleted += WatcherMcdx_Changed;
            WatcherMcdx.Renamed += WatcherMcdx_Changed;
            WatcherMcdx.EnableRaisingEvents = true;

            WatcherHtml.Path = directory;
            WatcherHtml.Filter = Path.GetFileName(HtmlFile);
            WatcherHtml.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName;
            WatcherHtml.Deleted += WatcherHtml_Changed;
            WatcherHtml.Renamed += WatcherHtml_Changed;
            WatcherHtml.EnableRaisingEvents = true;
        }

        public FileSystemWatcher WatcherMcdx { get; }

        public FileSystemWatcher WatcherHtml { get; }

        /// <summary>
        /// Runs on a thread-pool thread, so PropertyChanged is raised off the UI thread. Only a
        /// CompleteOK status is touched; it drops to None when the event's path (for a rename, the
        /// old path) no longer exists.
        /// </summary>
        private void WatcherMcdx_Changed(object sender, FileSystemEventArgs e)
        {
            // The filter covers both extensions, so deleting either report.mcdx or report.mctx
            // drops the status, whichever one the conversion produced.
            if (ConversionStatus == ConverterStatus.CompleteOK)
                ConversionStatus = File.Exists(e is RenamedEventArgs r ? r.OldFullPath : e.FullPath) ? ConverterStatus.CompleteOK : ConverterStatus.None;
        }

        /// <summary>
        /// Same rule as the mcdx handler, applied to SaveStatus and the HTML file.
        /// </summary>
        private void WatcherHtml_Changed(object sender, FileSystemEventArgs e)
        {
            if (SaveStatus == ConverterStatus.CompleteOK)
                SaveStatus = File.Exists(e is RenamedEventArgs r ? r.OldFullPath : e.FullPath) ? ConverterStatus.CompleteOK : ConverterStatus.None;
        }

        /// <summary>
        /// Compared in lower case: "a.XMCT" and "a.mct" map to ".mctx", any other extension such as
        /// ".xmcd" maps to ".mcdx", and a null path gives null.
        /// </summary>
        private static string GetDestinationFileExtension(string sourceFile) =>
            sourceFile == null
                ? null
                : Path.GetExtension(sourceFile).ToLower() is ".mct" or ".xmct"
                    ? ".mctx"
                    : ".mcdx";

        public string SourceFile => _sourceFile;

        public string DestinationFile
        {
            get => _destinationFile;
            set
            {
                _destinationFile = value;
                OnPropertyChanged(PropertyNames.DestinationFile);
            }
        }

        /// <summary>
        /// Derived from SourceFile on every read, independent of DestinationFile, which
        /// AddWorksheet or the loader may change.
        /// </summary>
        public string HtmlFile => Path.ChangeExtension(SourceFile, ".html");

        public string MctxFile => Path.ChangeExtension(SourceFile, ".mctx");

        public string McdxFile => Path.ChangeExtension(SourceFile, ".mcdx");

        public string Version
        {
            get => _version;
            set
            {
                _version = value;
                OnPropertyChanged(PropertyNames.Version);
            }
        }

        public ConverterStatus ConversionStatus
        {
            get => _conversionStatus;
            set
            {
                _conversionStatus = value;
                OnPropertyChanged(PropertyNames.ConversionStatus);
            }
        }

        public ConverterStatus SaveStatus
        {
            get => _saveStatus;
            set
            {
                _saveStatus = value;
                OnPropertyChanged(PropertyNames.SaveStatus);
            }
        }

        /// <summary>
        /// Locks only to read or write Type and the matching status as a pair. Example: with Type
        /// HtmlConversion, setting Error writes SaveStatus and raises SaveStatus, then raises
        /// Status after the lock is released.
        /// </summary>
        public ConverterStatus Status
        {
            get
            {
                Monitor.Enter(this);
                ConverterStatus status = Type == ConversionType.McdxConversion ? ConversionStatus : SaveStatus;
                Monitor.Exit(this);
                return status;
            }
            set
            {
                Monitor.Enter(this);
                if (Type == ConversionType.McdxConversion)
                {
                    ConversionStatus = value;
                }
                else
                {
                    SaveStatus = value;
                }

                Monitor.Exit(this);
                OnPropertyChanged(PropertyNames.Status);
            }
        }

        public ConversionType Type
        {
            get => _type;
            set
            {
                _type = value;
                OnPropertyChanged(PropertyNames.Type);
            }
        }

        public double Progress
        {
            get => _progress;
            set
            {
                _progress = value;
                OnPropertyChanged(PropertyNames.Progress);
            }
        }

        /// <summary>
        /// Convert decrements this after each failed attempt, so it can end at -1.
        /// </summary>
        public int RetrialsLeft
        {
            get => _retrialsLeft;
            set
            {
                _retrialsLeft = value;
                OnPropertyChanged(PropertyNames.RetrialsLeft);
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Both watchers are created in the constructor; disposing them stops further status
        /// changes from file events.
        /// </summary>
        public void Dispose()
        {
            WatcherMcdx?.Dispose();
            WatcherHtml?.Dispose();
        }
    }
}
