using System;

namespace Valbeza.IO
{
    /// <summary>
    /// Writing a file failed because another process holds it; the IO error is the inner exception.
    /// </summary>
    public class FileIsUsedByAnotherProcessException : Exception
    {
        public FileIsUsedByAnotherProcessException(Exception innerException)
            : base(innerException?.Message, innerException)
        {
        }
    }

    /// <summary>
    /// The worksheet file is of a format this version cannot read (a newer one).
    /// </summary>
    public class IncompatibleFormatWorksheetException : Exception
    {
        public IncompatibleFormatWorksheetException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The worksheet file was made by an earlier version and has to be converted first.
    /// </summary>
    public class PreviousVersionWorksheetException : Exception
    {
        public PreviousVersionWorksheetException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The file format is one the freemium edition does not write.
    /// </summary>
    public class FileFormatBlockedByFreemiumException : Exception
    {
        public FileFormatBlockedByFreemiumException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Why printing a document into a file failed; the code is also the resource key of its
    /// message.
    /// </summary>
    public enum PrintFileErrorCode
    {
        PaperPrintFailed
    }

    /// <summary>
    /// Printing a document into a file failed: the code, and the values its message is formatted
    /// with.
    /// </summary>
    public class PrintToFileException : Exception
    {
        public PrintToFileException(PrintFileErrorCode errorCode, Exception innerException, params object[] messageArgs)
            : base(errorCode.ToString(), innerException)
        {
            ErrorCode = errorCode;
            MessageArgs = messageArgs;
        }

        public PrintFileErrorCode ErrorCode { get; }

        public object[] MessageArgs { get; }
    }
}
