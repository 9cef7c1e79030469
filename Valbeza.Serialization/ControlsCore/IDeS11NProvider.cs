// Compiled by the project of 077_ValbezaControlsCore (with 106), not by Valbeza.Serialization:
// these interfaces of the Valbeza.Serialization namespace name 077/106 types
// (ITextStyleChangedHandler, IRegionType), and 077/106 use Valbeza.Serialization.
using System.Collections.Generic;
using System.IO;
using System.Windows.Documents;
using Valbeza.Controls.Core;

namespace Valbeza.Serialization
{
    /// <summary>
    /// Reads (de-serializes) a worksheet part; the Unpack methods read content that was packed
    /// into parts of its own.
    /// </summary>
    public interface IDeS11NProvider : IBaseS11NProvider
    {
        ITextStyleChangedHandler TextStyleChangedHandler { get; }

        string FilePath { get; }

        /// <summary>
        /// True when only the regions that take part in calculation are built.
        /// </summary>
        bool SkipRegionsNotAffectingCalculation { get; }

        /// <summary>
        /// A temporary file holding the packed object; null when there is none.
        /// </summary>
        string UnpackExternalObject(string itemIdRef);

        void UnpackFlowDocument(ref FlowDocument flowDocument, string itemIdRef);

        Stream UnpackProtectedPart(string itemIdRef);
    }

    /// <summary>
    /// A control whose content is saved with the worksheet.
    /// </summary>
    public interface IPersistentDataProvider
    {
        /// <summary>
        /// Fills the control from its saved data; returns the data of the regions nested in it.
        /// </summary>
        IList<IRegionPersistentData> SetRegionPersistentData(IDeS11NProvider deS11NProvider, object data);

        object GetRegionPersistentData(IS11NProvider s11NProvider);
    }
}
