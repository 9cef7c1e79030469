namespace Valbeza.Services
{
    public interface IApplicationBehaviorOptions
    {
        /// <summary>
        /// Milliseconds to wait while input and output states are collected.
        /// </summary>
        int CollectInputOutputStatesTimeout { get; set; }
    }

    public class ApplicationBehaviorOptions : IApplicationBehaviorOptions
    {
        public int CollectInputOutputStatesTimeout { get; set; }
    }
}
