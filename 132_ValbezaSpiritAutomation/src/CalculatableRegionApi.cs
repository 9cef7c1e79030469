/*
 * Exposes the calculation state and error details of a whiteboard control that implements
 * ICalculatableInfo to automation, and lets callers trigger evaluation or toggle enablement. Each
 * calculation member forwards to one CalculatableApi created in the constructor, while region
 * behaviour is inherited from RegionApi.
 */
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;

namespace Valbeza.SpiritAutomation
{
	public class CalculatableRegionApi : RegionApi, ICalculatableApi
	{
		private readonly ICalculatableApi _calculatableApi;

		public CalculatableRegionApi(System.Windows.FrameworkElement control, IWhiteboardItemContainer parentContainer = null)
			: base(control, parentContainer)
		{
			DebugTools.DevAssert(control is ICalculatableInfo, 
				"CalculatableRegionApi should only be used for controls implementing ICalculatableInfo");

			// The as-cast yields null for a control outside ICalculatableInfo, and that null is
			// what CalculatableApi receives.
			_calculatableApi = new CalculatableApi(control as ICalculatableInfo);
		}
		public SynchronizationStatus SynchronizationStatus => _calculatableApi.SynchronizationStatus;
		public CalculatingStatus CalculatingStatus => _calculatableApi.CalculatingStatus;
		/// <summary>
		/// Only the error members and IsEnabled carry SerializableMember here; the two statuses,
		/// the error text and IsCommitted are not marked.
		/// </summary>
		[SerializableMember]
		public virtual string RegionErrorSExp => _calculatableApi.RegionErrorSExp;
		[SerializableMember]
		public int RegionErrorCount => _calculatableApi.RegionErrorCount;
		[SerializableMember]
		public string RegionErrorCode => _calculatableApi.RegionErrorCode;
		public string RegionErrorText => _calculatableApi.RegionErrorText;
		public bool IsCommitted => _calculatableApi.IsCommitted;
		[SerializableMember]
		public bool IsEnabled => _calculatableApi.IsEnabled;

		public void EvaluateRegion()
		{
			_calculatableApi.EvaluateRegion();
		}

		public void SetIsEnabled(bool enable)
		{
			_calculatableApi.SetIsEnabled(enable);
		}
	}
}
