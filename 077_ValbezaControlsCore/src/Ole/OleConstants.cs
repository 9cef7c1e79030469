using System.Windows.Threading;
using JetBrains.Annotations;

namespace Valbeza.Controls.Core.Ole
{
    /// <summary>
    /// Constants shared by OLE hosting code.
    /// </summary>
    public static class OleConstants
    {
        /// <summary>
        /// Dispatcher priority for all OLE messages.
        /// </summary>
        public const DispatcherPriority OleEventPriority = DispatcherPriority.Send;

        /// <summary>
        /// Ole class name to be used when loads from file / when ole server not found.
        /// </summary>
        public const string DefaultProgram = "Package";

        /// <summary>
        /// Key that identifies the chart container model.
        /// </summary>
        public const string ChartContainerModel = "ChartContainerModel";
    }
}
