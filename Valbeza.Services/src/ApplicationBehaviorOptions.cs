namespace Valbeza.Services
{
    public interface IApplicationBehaviorOptions
    {
        /// <summary>
        /// Milliseconds to wait while input and output states are collected.
        /// </summary>
        int CollectInputOutputStatesTimeout { get; set; }

        /// <summary>
        /// Milliseconds to wait after the spreadsheet server closes before recalculating.
        /// </summary>
        int DelayRecalculationInMsecAfterCloseExcel { get; set; }
    }

    public class ApplicationBehaviorOptions : IApplicationBehaviorOptions
    {
        public int CollectInputOutputStatesTimeout { get; set; }

        public int DelayRecalculationInMsecAfterCloseExcel { get; set; }
    }
}
