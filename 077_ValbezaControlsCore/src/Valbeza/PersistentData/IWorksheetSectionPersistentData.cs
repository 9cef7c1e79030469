using System.Collections.Generic;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;

namespace Valbeza.PersistentData
{
    /// <summary>
    /// This interface represent a section of a worksheet, such as header, main content, or footer.
    /// </summary>
    public interface IWorksheetSectionPersistentData
    {
        /// <summary>
        /// Contains generic region information that was has been deserialized
        /// from the persistent data.  This includes converted mc14 headers/footers
        /// and klu plot regions
        /// </summary>
        IList<IRegionPersistentData> SerializedRegions { get; }

        /// <summary>
        /// A mapping from IWhiteboardItem derivatives to the point where the region should be serialized.
        /// The intent is that these are regions extracted by converters from headers and footers.
        /// </summary>
        IDictionary<UIElement, Point> RegionsToSerialize { get; } // usually just the header onto the current worksheet

        /// <summary>
        /// Used to force tracking of conversion of header that came from MC so we can upgrade to the TAB stop model
        /// </summary>
        bool ConvertedFromMC14 { set; get; }

        /// <summary>
        /// Gets/sets the message id that setup this section (Header or Footer)
        /// </summary>
        worksheetMessageIdType MsgId { get; set; }
    }
}
