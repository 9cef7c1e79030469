namespace MathcadConverter
{
	/// <summary>
	/// MCWindowState
	/// </summary>
	public enum __MIDL___MIDL_itf_automation_0001_0066_0003
	{
		
		/// <summary>
		/// mcMaximized -> 0
		/// </summary>
		mcMaximized = 0,
		
		/// <summary>
		/// mcMinimized -> 1
		/// </summary>
		mcMinimized = 1,
		
		/// <summary>
		/// mcNormal -> 2
		/// </summary>
		mcNormal = 2,
	}
}
