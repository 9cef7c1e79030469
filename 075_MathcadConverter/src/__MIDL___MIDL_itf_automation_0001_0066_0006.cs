namespace MathcadConverter
{
	/// <summary>
	/// MCScriptingOption
	/// </summary>
	public enum __MIDL___MIDL_itf_automation_0001_0066_0006
	{
		
		/// <summary>
		/// mcShowMessageBoxes -> 0
		/// </summary>
		mcShowMessageBoxes = 0,
	}
}
