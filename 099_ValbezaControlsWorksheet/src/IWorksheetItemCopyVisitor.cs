using System.Collections.Generic;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// IWorksheetItemCopyVisitor
    /// </summary>
    public interface IWorksheetItemCopyVisitor : ISpecialCopyVisitor
    {
        /// <summary>
        /// Visits each item in the sequence in turn to build the copied content.
        /// </summary>
        void VisitAll(IEnumerable<IWhiteboardItem> items);

        /// <summary>
        /// Gets the generic image settings of the copied content.
        /// </summary>
        RegionImageSettings GenericImageSettings { get; }
    }
}
