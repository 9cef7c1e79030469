using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;

namespace WorkSheetConverterControl
{
    /// <summary>
    /// Exposes the bindable list of worksheet items.
    /// </summary>
    internal interface IWorksheetConverterModel {
        ObservableCollection<IWorksheetItemDataObject> ItemsCollection { get; }
    }

    /// <summary>
    /// One listed worksheet. In the shown implementation, property changes may be raised from the
    /// queue thread or watcher threads.
    /// </summary>
    public interface IWorksheetItemDataObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Items are treated as duplicates only when this path matches exactly.
        /// </summary>
        string SourceFile { get; }

        /// <summary>
        /// Can be replaced by the HTML path when adding an item, and again before each conversion
        /// attempt.
        /// </summary>
        string DestinationFile { get; set; }

        string Version { get; set; }

        /// <summary>
        /// Gets or sets the conversion status of the MathCAD worksheet.
        /// </summary>
        /// <value>
        /// The conversion status of the MathCAD worksheet.
        /// </value>
        ConverterStatus ConversionStatus { get; set; }

        /// <summary>
        /// Gets or sets the status of the saving of the converted worksheet to another format.
        /// </summary>
        /// <value>
        /// The save status of the converted worksheet.
        /// </value>
        ConverterStatus SaveStatus { get; set; }

        /// <summary>
        /// Gets or sets the status of the selected conversion type.
        /// </summary>
        /// <value>
        /// The status of the selected conversion type.
        /// </value>
        ConverterStatus Status { get; set; }
        
        /// <summary>
        /// Gets or sets the conversion type.
        /// </summary>
        /// <value>
        /// The conversion type.
        /// </value>
        ConversionType Type { get; set; }

        /// <summary>
        /// Gets or sets the progress of the conversion.
        /// </summary>
        /// <value>
        /// The percentage of the conversion process.
        /// </value>
        double Progress { get; set; }
        
        /// <summary>
        /// Gets or sets the retrials left counter value. It will be decreased by 1 until it reaches 0.
        /// </summary>
        /// <value>
        /// The number of retrials left.
        /// </value>
        int RetrialsLeft { get; set; }

        /// <summary>
        /// In the shown implementation these three are the source path with its extension swapped.
        /// </summary>
        string McdxFile { get; }

        string HtmlFile { get; }

        string MctxFile { get; }
        
        /// <summary>
        /// Handed to the converter together with the paths while a conversion runs.
        /// </summary>
        FileSystemWatcher WatcherMcdx { get; }

        FileSystemWatcher WatcherHtml { get; }
    }
}
