namespace Valbeza.Calculation.Core
{
    /// <summary>
    /// The explicit values make NotComputing the larger of the two.
    /// </summary>
    public enum CalculatingStatus
    {
        NotComputing = 2,
        Computing = 1,
        /// <summary>
        /// The region is being taken out of the engine.
        /// </summary>
        Deleting = 3,
        /// <summary>
        /// The state of a calculatable the engine is not computing.
        /// </summary>
        Default = NotComputing,
        /// <summary>
        /// The chart component's names for Computing and NotComputing.
        /// </summary>
        Calculating = Computing,
        Calculated = NotComputing,
        /// <summary>
        /// The include region's names: Running while computing; NotCalculating, and Waiting for
        /// an item whose status is unknown, while not.
        /// </summary>
        Running = Computing,
        NotCalculating = NotComputing,
        Waiting = NotComputing
    }

    /// <summary>
    /// Property name strings for calculatable status, kept as constants so notifications and
    /// listeners use the same text.
    /// </summary>
    public static class CalculatableInfoProperties
    {
        public const string CalculatingStatus = "CalculatingStatus";
        public const string SynchronizationStatus = "SynchronizationStatus";
        public const string Error = "Error";
    }
}
