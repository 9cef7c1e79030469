using System;
using System.Collections.Generic;

namespace Valbeza.Services
{
    public static class ExceptionLoggerExtensions
    {
        /// <summary>
        /// Writes several exceptions to one log file (as the inner exceptions of one) and returns
        /// its path, or null when it could not be written.
        /// </summary>
        public static string LogExceptions(this IExceptionLogger logger, IEnumerable<Exception> exceptions)
        {
            return logger.LogException(new AggregateException(exceptions));
        }
    }
}
