using System.Windows.Threading;

namespace Valbeza.Calculation.Core
{
	public static class CalcResultsProcessingPriorities
	{
		// lowest processing priority resolves as SystemIdle >= Background > Loaded > Render > DataBind > Normal
		// this priority level allows other items to process before the results processing operation
		public static readonly DispatcherPriority DefaultResultDispatchPriority_Background = DispatcherPriority.Background;

		// this priority level configures the dispatch to process, and prioritize, before any UI level processing priorities
		public static readonly DispatcherPriority ShadowResultsProcessingPriority_Send = DispatcherPriority.Send;
	}
}
