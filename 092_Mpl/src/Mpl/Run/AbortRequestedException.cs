namespace Mpl.Run
{
    /// <summary>This is a critical exception used to signal the abort of a computation.</summary>
    public class AbortRequestedException : AppException
    {
        /// <summary>
        /// Uses a fixed message, so every abort reads the same.
        /// </summary>
        public AbortRequestedException() : base("abort requested")
        {
        }
    }
}
