#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Core;
using Valbeza.IO;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;
using Valbeza.Services;
using FindOptions = Valbeza.Controls.Core.FindOptions;

#endregion

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// View-layer document: file identity, save and load, search, calculation and page state.
    /// </summary>
    public interface IEngineeringDocument : IDisposable, INotifyPropertyChanged
    {
        DateTime? LastSavedDate { get; }

        /// <summary>
        /// Values set through Customized members take effect through the matching Display members.
        /// </summary>
        DateTime? CustomizedSavedDate { get; set; }

        DateTime? DisplaySavedDate { get; }

        IPackageOperationsProvider PackageOpsProvider { get; set; }

        ISerializationHelper DocumentSerializationHelper { get; }

        string FilePath { get; set; }

        string CustomizedFilePath { get; set; }

        string DisplayFilePath { get; }

        string FileName { get; }

        string CustomizedFileName { get; }

        string DisplayFileName { get; }

        string DocumentName { get; set; }

        string CustomizedDocumentName { get; set; }

        string DisplayDocumentName { get; }

        string CWD { get; set; }

        string CustomizedWindowTitle { get; set; }

        string DisplayWindowTitle { get; }

        string DocumentTabIcon { get; set; }

        DocumentReadonlyOptions ReadonlyOptions { get; }

        string CustomizedClosePrompt { get; set; }

        /// <summary>
        /// Clears the values set through the Customized members.
        /// </summary>
        void ResetDocumentCustomization();

        CalculationVariables DocCalculationVariables { get; }

        CalculationOptions DocCalculationOptions { get; }

        NumberFormat MathDisplayNumberFormat { get; set; }

        MatrixFormat MathResultMatrixFormat { get; set; }

        /// <summary>
        /// The IRegionFactory associated with this document.
        /// You typically should not call Convert methods on this directly, as this factory will not map unknown elements
        /// that are stored at the document root level. Instead, use IMathboardPersistentData.UseI18NFactory().
        /// </summary>
        IRegionFactory RegionFactory { get; }

        IDictionary<IdLabels, ExtendedFont> LabeledIdFormat { get; set; }

        MathFormat MathFormat { get; }

        /// <summary>
        /// Returns the page model element with the given XML name.
        /// </summary>
        XElementSerializable GetMcdxPageModel(System.Xml.Linq.XName name);

        bool CacheWorksheet { get; set; }

        IWorksheetPersistentData WorksheetData { get; }
        TextFormat GetContentTextFormat();
        TextFormat GetHeaderTextFormat();
        TextFormat GetFooterTextFormat();
        bool IsHeaderFocused { get; }
        bool IsFooterFocused { get; }
        bool IsMainActive { get; }

        Point InsertionPoint { get; }

        void ActivateHeader();

        void ActivateFooter();

        void ActivateMain();

        /// <summary>
        /// Waits at most the given number of seconds for a save to finish.
        /// </summary>
        void WaitForSave(int seconds);

        /// <summary>
        /// Waits at most the given number of seconds for a load to finish.
        /// </summary>
        void WaitForLoad(int seconds);

        /// <summary>
        /// Saves the file and updates the current working directory if necessary.
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="options"></param>
        /// <param name="wasRenamed">True when the document was saved under a path other than its own (a new name).</param>
        /// <returns>
        /// an exception that may have been caught during save; null if successful.
        /// This method usually doesn't throw exceptions.
        /// </returns>
        Exception SaveFileAndUpdateCWDState(string fileName, IDocumentSaveOptions options, out bool wasRenamed);

        /// <summary>
        /// Returns a result object for the load, and updates the working directory as for save.
        /// </summary>
        FileLoadResult OpenFileAndUpdateCWDState(string fileName);

        int PageCount { get; }

        int SelectedRegionCount { get; }

        /// <summary>
        /// Subscript positions are passed as a list of integer pairs; options combine FindOptions
        /// flags.
        /// </summary>
        bool Find(string text, LogicalDirection direction, bool startFromCaret, Valbeza.Controls.Core.FindOptions options, List<Pair<int, int>> subscriptPositions);

        /// <summary>
        /// Waits indefinitely for calculation to be idle, and then exits.
        /// </summary>
        void FireWaitForCalculationIdle();

        /// <summary>
        /// Waits up to the specified number of seconds to wait for calculation to be idle.
        /// </summary>
        void FireWaitForCalculationIdle(int seconds, System.Windows.Threading.DispatcherPriority priority);

        /// <summary>
        /// Forces a full calculation of the document.
        /// </summary>
        void Recalculate();

        /// <summary>
        /// Pre-save validations.
        /// </summary>
        /// <param name="saveOptions"></param>
        /// <returns>
        /// An exception that was encountered; or null if successful.
        /// </returns>
        Exception PreSave(IDocumentSaveOptions saveOptions);

        string GetEngineVersion();

        UnitSystems DefaultUnitSystem { get; set; }

        /// <summary>
        /// The unit system a custom unit system starts from; the calculation settings save it.
        /// </summary>
        UnitSystems CustomBaseUnitSystem { get; set; }

        List<UnitDescriptor> CustomBaseUnitDescriptors { get; set; }

        List<UnitDescriptor> CustomDerivedUnitDescriptors { get; set; }

        bool SimplifyUnitSystem { get; set; }

        /// <summary>
        /// Turns calculation on or off as a whole; IsAutoCalcOn controls whether it runs
        /// automatically.
        /// </summary>
        bool IsCalculationsEnabled { get; set; }

        bool IsAutoCalcOn { get; set; }

        /// <summary>
        /// Changing this raises IsDirtyChanged.
        /// </summary>
        bool IsDirty { get; set; }

        bool IsDocumentATemplate { get; set; }

        bool IsNetworkDriveDisconnected { get; }

        IFileOperationsProvider FileOpsProvider { get; set; }

        IWorksheetProperties Worksheet { get; }

        bool NeedsDictionaryRefresh { get; set; }

        IMetadataModel MetadataModel { get; set; }

        /// <summary>
        /// View scale factor for the document.
        /// </summary>
        double Zoom { get; set; }

        bool IsPrinting { get; }

        /// <summary>
        /// Creates a new document whose content is taken from the given file.
        /// </summary>
        FileLoadResult NewFromDocument(string fileName);

        /// <summary>
        /// Use this to switch automatic calculation without marking the document as changed.
        /// </summary>
        void SetAutoCalculationEnabledWithoutTriggeringIsDirty(bool value);

        /// <summary>
        /// Raised when the IsDirty property changes.
        /// </summary>
        event Action<IEngineeringDocument> IsDirtyChanged;

        /// <summary>
        /// Raised when the FilePath property changes.
        /// </summary>
        event Action<IEngineeringDocument> FilePathChanged;

        /// <summary>
        /// Receives the new working directory path as its argument.
        /// </summary>
        event Action<string> CwdUpdated;
        bool IsNew { get; }

        /// <summary>
        /// False when saving must ask for a new name.
        /// </summary>
        bool CanBeSavedWithOriginalName { get; }

        IIORegionManager InputOutputRegionManager { get; }

        IIOItemCollection Inputs { get; }

        IIOItemCollection Outputs { get; }

        bool IsDocumentFromVALBEZAPlaces { get; set; }

        /// <summary>
        /// Creates a copy widget compatible with the document
        /// </summary>
        /// <returns></returns>
        CopyWidgetBase CreateCopyWidget();

        /// <summary>
        /// Arranges the given item for imaging. Performs the following actions:
        /// 1. Sets the scale transform (if necessary) to image the item at the specified scaling.
        /// 2. Moves the item off screen to the far left of the document.
        /// 3. Inserts the item in to the document visual tree.
        /// The item must not already be parented.
        ///
        /// Note that images of TextRegions will produce incorrect results if the item is not logically inherited by some FlowDocument's HyperlinkRichText (i.e RichTextConverter.IsFirstMultiTopicRichText() is false).
        ///
        /// </summary>
        /// <param name="item"></param>
        /// <param name="imageSettings"></param>
        /// <param name="popup"></param>
        /// <param name="resourceDictionary">
        /// The resource dictionary to use when preparing the region for imaging. Generally use
        /// null, which is the default, unless you are imaging a region with a custom theme that
        /// may not have been applied on the current element's resource dictionary.
        /// </param>
        /// <param name="boundsConstraint"> An optional boundsConstraint; if unspecified, the boundsConstraint will be the CopyMarginRect.</param>
        /// <returns>An element to hold the picture.</returns>
        FrameworkElement PrepareRegionCloneForImage(IWhiteboardItem item,
            RegionImageSettings imageSettings,
            CopyWidgetBase popup,
            ResourceDictionary resourceDictionary = null,
            Rect? boundsConstraint = null);

        /// <summary>
        /// Base path used to locate help content.
        /// </summary>
        string HelpServerPath { get; set; }

        bool ShowEngineChangesBanner { get; set; }

        /// <summary>
        /// Time limit, in milliseconds, for a single layout update.
        /// </summary>
        long MaxUpdateLayoutTimeMsec { get; set; }

        /// <summary>
        /// Intended only for API callers; returns whether the PDF was written.
        /// </summary>
        bool SaveAsPdf_ForApiOnly(string filename);
    }
}
