namespace Valbeza.Controls.Core.IORegions
{
    /// <summary>
    /// Interface that represents a state of the string value.
    /// </summary>
    public interface IStringState : IErrorState
    {
        /// <summary>
        /// Valid only when ErrorCode is NoError.
        /// </summary>
        string Value { get; }
    }
}
