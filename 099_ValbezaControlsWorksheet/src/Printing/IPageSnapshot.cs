using System;
using Valbeza.Wpf;

namespace Valbeza.Controls.Worksheet.Printing
{
    /// <summary>
    /// Contains a copy of visual tree of <see cref="IWorksheetPage"/> necessary for printing.
    /// </summary>
    public interface IPageSnapshot : IAlignedRoot, IDisposable
    {
        /// <summary>
        /// The copied page body that is rendered when the page is printed.
        /// </summary>
        IWorksheetPageBody PageBody { get; }

        /// <summary>
        /// Header and footer are settable, so they can be attached to the snapshot after it is
        /// created.
        /// </summary>
        IHeaderFooterControl Header { get; set; }

        IHeaderFooterControl Footer { get; set; }
    }
}
