/*
 * Contract for a disposable converter: list a file's included worksheets, convert one file into a
 * destination, adjust the destination path, abort a running conversion.
 */
using System;
using System.IO;

namespace ConverterLoader
{
    public interface IConverterLoader : IDisposable
    {
        string[] GetIncludedWorksheets(string fileName);
        /// <summary>
        /// The implementation shown sets the Filter of the watcher for its output type to the
        /// destination file name.
        /// </summary>
        ConverterResults ConvertWorksheet(string originalFileName, string destinationFileName, string mathcadVersion, FileSystemWatcher watcherMcdx, FileSystemWatcher watcherHtml);
        string GetUpdatedDestinationPath(string destinationFileName);
        void AbortConversionIfRunning();
    }
}
