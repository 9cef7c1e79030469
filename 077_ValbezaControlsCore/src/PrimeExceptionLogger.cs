using System;
using System.Collections.Generic;
using System.Linq;
using Valbeza.Services;
using Valbeza.Undo;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Writes each exception to its own log file, followed by the files open at the time and the
    /// state of the undo buffer.
    /// </summary>
    public class PrimeExceptionLogger : ExceptionLogger, IPrimeExceptionLogger
    {
        private Func<IEnumerable<string>> _openFilesListGetter;

        public Func<IEnumerable<string>> OpenFilesListGetter
        {
            set { _openFilesListGetter = value; }
        }

        public string GetOpenFilesData()
        {
            var files = _openFilesListGetter?.Invoke() ?? Enumerable.Empty<string>();
            return "Open files:" + Environment.NewLine + string.Join(Environment.NewLine, files.Select(file => file ?? "(not saved)"));
        }

        public string GetUndoStackData()
        {
            return $"Undo available: {CommandBuffer.CanUndo}; redo available: {CommandBuffer.CanRedo}";
        }

        string IExceptionLogger.LogException(Exception exception)
        {
            return WriteToLog(SubProduct == null ? "Exception" : SubProduct + "_Exception",
                $"{DateTime.Now:O}{Environment.NewLine}{exception}{Environment.NewLine}{GetOpenFilesData()}{Environment.NewLine}{GetUndoStackData()}");
        }
    }
}
