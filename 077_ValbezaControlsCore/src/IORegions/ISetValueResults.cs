/*
 * The outcome of a batch set: one IOManagerErrorCode per value, readable by position or by alias.
 */
using System.Collections.Generic;

namespace Valbeza.Controls.Core.IORegions
{
    public interface ISetValueResults
    {
        int Count { get; }
        IOManagerErrorCode GetResult(int index);
        IOManagerErrorCode GetResult(string alias);
        IEnumerable<IOManagerErrorCode> AllResults { get; } 
    }
}
