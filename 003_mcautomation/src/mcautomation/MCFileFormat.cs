/*
 * Format codes for SaveAs, sent as their integer values.
 */
using System.Runtime.InteropServices;

namespace mcautomation;

public enum MCFileFormat
{
	mcDefaultFormat = 0x0,
	mcPromptUser = 0x1,
	mcMathML = 0x2,
	mcHtml = 0x3,
	mcMcad6 = 0x4,
	mcMcad7 = 0x5,
	mcMcad8 = 0x6,
	mcMcad2000 = 0x7,
	mcMcad2001 = 0x8,
	mcMcadCurrentVersion = 0x9,
	mcTemplate = 0xA,
	mcMcad2001i = 0xB,
	mcMcad12 = 0xC,
	mcXMCD12 = 0xD,
	mcXMCDZ12 = 0xE,
	mcXMCT = 0xF,
	mcRTF = 0x10,
	mcMcad11 = 0x11,
	mcXMCD13 = 0x12,
	mcXMCDZ13 = 0x13,
	mcXMCD14 = 0x14,
	mcXMCDZ14 = 0x15,
	mcPDF = 0x16,
	/// <summary>
	/// mcXMCD and mcXMCDZ share 0x14 and 0x15 with the version-14 names, so turning those numbers
	/// back into a name can give either member.
	/// </summary>
	mcXMCD = 0x14,
	mcXMCDZ = 0x15,
	mcMCDX = 0x17
}
