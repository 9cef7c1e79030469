/*
 * An exception logger that also reports open-files data, taken from a supplied getter, and undo
 * stack data.
 */
#region Using directives

using System;
using System.Collections.Generic;
using Valbeza.Services;

#endregion

namespace Valbeza.Controls.Core
{
    public interface IPrimeExceptionLogger : IExceptionLogger
    {
        Func<IEnumerable<string>> OpenFilesListGetter { set; }

        string GetOpenFilesData();

        string GetUndoStackData();

    }
}
