using System;
using Valbeza.IO;
using WorkSheetConverterControl;

namespace Valbeza.SpiritAutomation
{
    /// <summary>
    /// Read-only view of one converter entry; every value reads through to the live data object.
    /// </summary>
    public class WorksheetItemDataObjectApi
    {
        private readonly IWorksheetItemDataObject _worksheetItemDataObject;

        public WorksheetItemDataObjectApi(IWorksheetItemDataObject worksheetItemDataObject)
        {
            _worksheetItemDataObject = worksheetItemDataObject;
        }

        /// <summary>
        /// The source file path for the worksheet within the worksheet converter.
        /// </summary>
        public String SourceFilePath
        {
            get { return _worksheetItemDataObject.SourceFile; }
        }

        /// <summary>
        /// The relative path from the <see cref="System.Environment.CurrentDirectory"/> to the worksheet to be upgraded.
        /// </summary>
        public String RelativeSourceFilePath
        {
            // Depends on the process's current directory, so changing it changes the result.
            get { return FileUtils.EvaluateRelativePath(Environment.CurrentDirectory, this.SourceFilePath, true); }
        }

        /// <summary>
        /// The conversion status - Failed, Converting, Converted, Idle
        /// </summary>
        public ConverterStatus Status
        {
            get { return _worksheetItemDataObject.Status; }
        }

        /// <summary>
        /// The version of the worksheet that is intended to be upgraded to.
        /// </summary>
        public String Version
        {
            get { return _worksheetItemDataObject.Version; }
        }

        /// <summary>
        /// The number of retrials that remain for this worksheet. This will decrement after each failed conversion attempt by the automation.
        /// </summary>
        public Int32 RetrialsLeft
        {
            get { return _worksheetItemDataObject.RetrialsLeft; }
        }
    }
}
