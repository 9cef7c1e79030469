using System.Collections.Generic;
using System.IO;
using System.Threading;
using Valbeza.Wpf;
using WorkSheetConverterControl;

namespace Valbeza.SpiritAutomation
{
    /// <summary>
    /// Test wrapper that drives the batch worksheet converter control.
    /// </summary>
    public class WorksheetConverterControlApi : InputElementApi
    {
        private const string WorksheetNotFoundExceptionMessage = "Provided Worksheet for conversion is not found at {0}.";

        private readonly IWorksheetConverterControl _control;

        public WorksheetConverterControlApi(WorkSheetConverterControl.View.WorksheetConverterControl control)
            : base(control)
        {
            _control = control;
        }

        /// <summary>
        /// Adds a source worksheet to the converter control provided a filename. If the file does not exist, a FileNotFoundException is thrown.
        /// </summary>
        /// <param name="file">The worksheet to be added to the converter for conversion during the upgrade process.</param>
        public void AddSourceWorksheet(string file)
        {
            // Paths are made absolute so that lookups such as ContainsWorksheet compare the same
            // form.
            var fullFile = Path.GetFullPath(file);
            if (File.Exists(fullFile))
            {
                _control.AddSourceWorksheets(new[] { fullFile });
            }
            else
            {
                throw new FileNotFoundException(string.Format(WorksheetNotFoundExceptionMessage, fullFile));
            }
        }

        /// <summary>
        /// Removes the source worksheet currently selected. If no worksheet is selected or the worksheet selected is already in Converted state, it won't remove the worksheet.
        /// </summary>
        public void RemoveSourceWorksheet()
        {
            _control.RemoveSourceWorksheet();
        }
        
        /// <summary>
        /// Removes all worksheets except for worksheets that are already Converted or are currently being converted.
        /// </summary>
        public void RemoveAllWorksheets()
        {
            _control.RemoveAllWorksheets();
        }

        /// <summary>
        /// Waits for the current conversion to complete.
        /// </summary>
        public void WaitForConversion()
        {
            // A timeout of -1 waits without limit. The dispatcher is then drained so the UI
            // reflects the result.
            _control.WaitForAll(-1);
            WpfUtils.WaitForIdle(Thread.CurrentThread);
        }

        /// <summary>
        /// Gets a list of all worksheets in the worksheet converter.
        /// </summary>
        public IEnumerable<WorksheetItemDataObjectApi> Worksheets
        {
            get
            {
                // Wraps each item lazily per enumeration, so every read of Worksheets creates
                // fresh wrappers.
                return _control.CollectActualItems().Collect(item => new WorksheetItemDataObjectApi(item));
            }
        }

        /// <summary>
        /// Selects the worksheet via its index and then waits for it to become idle.
        /// </summary>
        /// <param name="index">Index of the worksheet to be selected.</param>
        public void SelectWorksheetAndWaitForIdle(int index)
        {
            SelectWorksheet(index);
            WpfUtils.WaitForIdle(Thread.CurrentThread);
        }

        /// <summary>
        /// Selects a worksheet via its index.
        /// </summary>
        /// <param name="index">Index of the worksheet to be selected.</param>
        public void SelectWorksheet(int index)
        {
            _control.SelectWorksheet(index);
        }

        /// <summary>
        /// Upgrades the selected worksheet if there is one selected. If not, the first worksheet that is not converted will be selected and then upgraded.
        /// </summary>
        /// <param name="numOfRetrials">How many times conversions should be tried if conversion fails.</param>
        public void StartConversion(int numOfRetrials = 2)
        {
            // using save when smoke testing
            _control.StartConversion(overwriteFiles: true, numOfRetrials: numOfRetrials, type: ConversionType.McdxConversion);
        }
        /// <summary>
        /// Saves the selected worksheet as HTML if there is one selected. If not, the first worksheet that is not converted will be selected and then saved as HTML.
        /// </summary>
        /// <param name="numOfRetrials">How many times conversions should be tried if conversion fails.</param>
        public void StartSaveAsHtml(int numOfRetrials = 2)
        {
            // using save when smoke testing
            _control.StartConversion(overwriteFiles: true, numOfRetrials: numOfRetrials, type: ConversionType.HtmlConversion);
        }

        /// <summary>
        /// Adds all worksheets that are referenced by the selected worksheet to the worksheet converter control.
        /// </summary>
        public void AddReferencedWorksheets()
        {
            _control.AddReferencedWorksheets();
        }

        /// <summary>
        /// Checks if the control contains the provided path to the worksheet.
        /// </summary>
        /// <param name="pathToTheWorksheet"></param>
        /// <returns></returns>
        public bool ContainsWorksheet(string pathToTheWorksheet)
        {
            // Must be normalized the same way as AddSourceWorksheet or matches are missed.
            var fullFile = Path.GetFullPath(pathToTheWorksheet);
            return _control.ContainsWorksheet(fullFile);
        }
    }
}
