namespace MathcadConverter
{
	/// <summary>
	/// MCRegionType
	/// </summary>
	public enum __MIDL___MIDL_itf_automation_0001_0066_0004
	{
		
		/// <summary>
		/// mcTextRegion -> 0
		/// </summary>
		mcTextRegion = 0,
		
		/// <summary>
		/// mcMathRegion -> 1
		/// </summary>
		mcMathRegion = 1,
		
		/// <summary>
		/// mcBitmapRegion -> 2
		/// </summary>
		mcBitmapRegion = 2,
		
		/// <summary>
		/// mcMetafileRegion -> 3
		/// </summary>
		mcMetafileRegion = 3,
		
		/// <summary>
		/// mcOLERegion -> 4
		/// </summary>
		mcOLERegion = 4,
		
		/// <summary>
		/// mcIncludeRegion -> 5
		/// </summary>
		mcIncludeRegion = 5,
	}
}
