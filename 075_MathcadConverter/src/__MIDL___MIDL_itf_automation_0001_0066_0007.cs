namespace MathcadConverter
{
	/// <summary>
	/// MCCustomMetadataType
	/// </summary>
	public enum __MIDL___MIDL_itf_automation_0001_0066_0007
	{
		
		/// <summary>
		/// mcCMTText -> 0
		/// </summary>
		mcCMTText = 0,
		
		/// <summary>
		/// mcCMTDate -> 1
		/// </summary>
		mcCMTDate = 1,
		
		/// <summary>
		/// mcCMTNumber -> 2
		/// </summary>
		mcCMTNumber = 2,
		
		/// <summary>
		/// mcCMTYesNo -> 3
		/// </summary>
		mcCMTYesNo = 3,
	}
}
