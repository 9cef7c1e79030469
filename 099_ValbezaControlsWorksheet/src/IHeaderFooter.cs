using System;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// A page header or footer section that is disposable and tracks which page it belongs to.
    /// </summary>
    public interface IHeaderFooter : IWorksheetPageSection, IDisposable
    {
        /// <summary>
        /// Gets or sets the page number.
        /// </summary>
        /// <value>The page number.</value>
        int PageNumber { get; set; }
    }
}
