namespace MathcadConverter
{
	/// <summary>
	/// MCWorksheetOption
	/// </summary>
	public enum __MIDL___MIDL_itf_automation_0001_0066_0005
	{
		
		/// <summary>
		/// mcAutocalc -> 0
		/// </summary>
		mcAutocalc = 0,
	}
}
