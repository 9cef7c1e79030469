using System.Collections.Generic;
using Valbeza.Calculation.Core;

namespace Valbeza.Controls.Core.IORegions
{
    /// <summary>
    /// States of the I/O input and output items
    /// </summary>
    public interface IInputOutputItemsStates
    {
        /// <summary>
        /// A set of input items for specified states
        /// </summary>        
        IList<IScalarItemWithOriginalState /*SExpressionIdentifier, Value*/ > InputItems { get; }

        /// <summary>
        /// A set of output items for specified states
        /// </summary>
        IList<IScalarItem> OutputItems { get; }
    }
}
