namespace Valbeza.Controls.Core.IORegions
{
    /// <summary>
    /// Interface that represent error state of the I/O item
    /// </summary>
    public interface IErrorState
    {
        /// <summary>
        /// If errorCode is likely to a real value the value is contained in the value and Units properties.
        /// If errorCode is likely not Ok, value returns string with error messages or number of them.                    
        /// </summary>
        IOManagerErrorCode ErrorCode { get;}
    }
}
