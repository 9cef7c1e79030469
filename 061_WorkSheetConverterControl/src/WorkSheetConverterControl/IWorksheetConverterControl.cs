using System;

namespace WorkSheetConverterControl {
    /// <summary>
    /// Contract for the list control that hosts worksheet conversion.
    /// </summary>
    public interface IWorksheetConverterControl: IDisposable {
        // Adds source worksheets to the list of worksheets to be converted.
        // Copies with duplicated paths are not allowed.
        void AddSourceWorksheets(string[] worksheets);

        // Removes selected worksheet from the list.
        void RemoveSourceWorksheet();
        
        // Remove all the worksheets from the list.
        void RemoveAllWorksheets();
        
        // Determines referenced worksheets and adds them to the list using AddSourceWorksheets.
        void AddReferencedWorksheets();
        
        // Checks if worksheetPath has been already added to the list.
        bool ContainsWorksheet(string worksheetPath);

        // Copy ItemsCollection, collecting Owned worksheets when Umo
        IWorksheetItemDataObject[] CollectActualItems();

        // Count worksheets to be saved
        int CountActualItems();

        // Selects a worksheet at specified index in the list.
        void SelectWorksheet(int worksheetIndex);
        
        /// <summary>
        /// Whole-list counterpart of SelectWorksheet.
        /// </summary>
        void SelectAllWorksheets();

        // Starts conversion of the specified set of worksheets or all if not specified.
        void StartConversion(bool overwriteFiles, int numOfRetrials, ConversionType type = ConversionType.McdxConversion);

        // Waits for all the conversions to be completed.
        // Meant for client applications which close the control's wrapping window.
        // After the call it is no longer possible to add new or start worksheets' conversion.
        bool WaitForAll(int millisecondTimeout);

        /// <summary>
        /// Each Can method goes with the Open method that follows it.
        /// </summary>
        bool CanOpenContainingFolder();
        void OpenContainingFolder();
        
        bool CanOpenMcdxFile();
        void OpenConvertedFile();

        bool CanOpenHtmlFile();
        void OpenHtmlFile();
    }
}
