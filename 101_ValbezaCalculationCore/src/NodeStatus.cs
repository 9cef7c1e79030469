namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Represent running status of the node for diagnostic
	/// </summary>
	internal enum NodeStatus
	{
		/// <summary>
		/// The names follow kernel-style constants. NODE_INVALID is the zero default.
		/// </summary>
		NODE_INVALID = 0,
		NODE_COMPUTING,
		NODE_NOT_COMPUTING,
		NODE_READY,
		NODE_TREATED_READY
	}
} // NameSpace
