namespace MathcadConverter
{
	/// <summary>
	/// MCSaveOption
	/// </summary>
	public enum __MIDL___MIDL_itf_automation_0001_0066_0002
	{
		
		/// <summary>
		/// mcSaveChanges -> 0
		/// </summary>
		mcSaveChanges = 0,
		
		/// <summary>
		/// mcPromptToSaveChanges -> 1
		/// </summary>
		mcPromptToSaveChanges = 1,
		
		/// <summary>
		/// mcDiscardChanges -> 2
		/// </summary>
		mcDiscardChanges = 2,
	}
}
