using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Valbeza.SpiritAutomation
{
    /// <summary>
    /// List of names of <see cref="SpiritApplication"/> events.
    /// </summary>
    /// <remarks>
    /// Naming convention follows WPF traditions:
    /// OnXAAAAYB, where XA is a verb, YB is A direct object, for example OnDocumentSaved.
    /// </remarks>
    public enum SpiritApplicationEventNames
    {
        /// <summary>
        /// Document has been saved to disk.
        /// </summary>
        OnDocumentSaved,
        /// <summary>
        /// Entries have no explicit values, so each one's number is its position: OnDocumentSaved
        /// is 0 and OnDocumentClosed is 1. Inserting or reordering entries renumbers every entry
        /// after it.
        /// </summary>
        OnDocumentClosed,
        OnDocumentModified,
        OnDocumentRenamed,
        OnDocumentInputsOutputsSelected,
        OnExit,
        OnDocumentInputsOutputsStatesGeneratedWhenSave,
        OnDocumentInputsOutputsStatesGeneratingBeforeSave,
        OnDocumentRequestToUpdateInputs
    }
}
