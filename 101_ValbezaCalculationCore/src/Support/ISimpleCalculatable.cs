using System.Xml.Serialization;

namespace Valbeza.Calculation.Core.Support
{
	/// <summary>
	/// Lets observers find out when an item reaches Synchronized.
	/// </summary>
	public interface ICalcWithSyncStatus
	{
		#region Events

		/// <summary>
		/// It fires when the its status is changed to Synchronized.
		/// </summary>
		event System.Action<ICalcWithSyncStatus> Synchronized;

		#endregion

		#region Properties

		/// <summary>
		/// Synchronized fires when this becomes Synchronized.
		/// </summary>
		SynchronizationStatus SynchronizationStatus { get; }

		#endregion
	}

	/// <summary>
	/// An interface to the builder of simple target calculation object who does not need to access objects except the object itself and the children.
	/// </summary>
	public interface ISimpleCalculatable : ICalculatable, ICalcWithSyncStatus, ICalcWithCache
	{
		#region Public Methods

		/// <summary>
		/// True when the item's units failed to scale.
		/// </summary>
		bool IsErrorOnScalingUnits();

		#endregion

		#region Properties

		/// <summary>
		/// The origin point of the item's own coordinate system.
		/// </summary>
		RealSimpleResultNode SystemOrigin { get; }

		#endregion
	}
}
