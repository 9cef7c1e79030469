namespace MathcadConverter
{
	/// <summary>
	/// MCFileFormat
	/// </summary>
	public enum __MIDL___MIDL_itf_automation_0001_0066_0001
	{
		
		/// <summary>
		/// mcDefaultFormat -> 0
		/// </summary>
		mcDefaultFormat = 0,
		
		/// <summary>
		/// mcPromptUser -> 1
		/// </summary>
		mcPromptUser = 1,
		
		/// <summary>
		/// mcMathML -> 2
		/// </summary>
		mcMathML = 2,
		
		/// <summary>
		/// mcHtml -> 3
		/// </summary>
		mcHtml = 3,
		
		/// <summary>
		/// mcMcad6 -> 4
		/// </summary>
		mcMcad6 = 4,
		
		/// <summary>
		/// mcMcad7 -> 5
		/// </summary>
		mcMcad7 = 5,
		
		/// <summary>
		/// mcMcad8 -> 6
		/// </summary>
		mcMcad8 = 6,
		
		/// <summary>
		/// mcMcad2000 -> 7
		/// </summary>
		mcMcad2000 = 7,
		
		/// <summary>
		/// mcMcad2001 -> 8
		/// </summary>
		mcMcad2001 = 8,
		
		/// <summary>
		/// mcMcadCurrentVersion -> 9
		/// </summary>
		mcMcadCurrentVersion = 9,
		
		/// <summary>
		/// mcTemplate -> 10
		/// </summary>
		mcTemplate = 10,
		
		/// <summary>
		/// mcMcad2001i -> 11
		/// </summary>
		mcMcad2001i = 11,
		
		/// <summary>
		/// mcMcad12 -> 12
		/// </summary>
		mcMcad12 = 12,
		
		/// <summary>
		/// mcXMCD12 -> 13
		/// </summary>
		mcXMCD12 = 13,
		
		/// <summary>
		/// mcXMCDZ12 -> 14
		/// </summary>
		mcXMCDZ12 = 14,
		
		/// <summary>
		/// mcXMCT -> 15
		/// </summary>
		mcXMCT = 15,
		
		/// <summary>
		/// mcRTF -> 16
		/// </summary>
		mcRTF = 16,
		
		/// <summary>
		/// mcMcad11 -> 17
		/// </summary>
		mcMcad11 = 17,
		
		/// <summary>
		/// mcXMCD13 -> 18
		/// </summary>
		mcXMCD13 = 18,
		
		/// <summary>
		/// mcXMCDZ13 -> 19
		/// </summary>
		mcXMCDZ13 = 19,
		
		/// <summary>
		/// mcXMCD14 -> 20
		/// </summary>
		mcXMCD14 = 20,
		
		/// <summary>
		/// mcXMCDZ14 -> 21
		/// </summary>
		mcXMCDZ14 = 21,
		
		/// <summary>
		/// mcPDF -> 22
		/// </summary>
		mcPDF = 22,
		
		/// <summary>
		/// mcXMCD -> 20
		/// </summary>
		mcXMCD = 20,
		
		/// <summary>
		/// mcXMCDZ -> 21
		/// </summary>
		mcXMCDZ = 21,
		
		/// <summary>
		/// mcMCDX -> 23
		/// </summary>
		mcMCDX = 23,
	}
}
