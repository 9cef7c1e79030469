/*
 * Numbers the file formats that SaveAs accepts, with mcMcadCurrentVersion (9) as its default; the
 * numbers do not follow version order, since mcMcad11 is 17.
 */
namespace MathcadConverter
{
    public enum MCFileFormat
    {
        mcDefaultFormat = 0,
        mcPromptUser = 1,
        mcMathML = 2,
        mcHtml = 3,
        mcMcad6 = 4,
        mcMcad7 = 5,
        mcMcad8 = 6,
        mcMcad2000 = 7,
        mcMcad2001 = 8,
        mcMcadCurrentVersion = 9,
        mcTemplate = 10,
        mcMcad2001i = 11,
        mcMcad12 = 12,
        mcXMCD12 = 13,
        mcXMCDZ12 = 14,
        mcXMCT = 15,
        mcRTF = 16,
        mcMcad11 = 17,
        mcXMCD13 = 18,
        mcXMCDZ13 = 19,
        mcXMCD14 = 20,
        mcXMCDZ14 = 21,
        mcPDF = 22,
        /// <summary>
        /// mcXMCD and mcXMCDZ reuse 20 and 21, so they equal mcXMCD14 and mcXMCDZ14, and ToString
        /// on those values may give either name; mcMCDX is 0x17, which is 23.
        /// </summary>
        mcXMCD = 20,
        mcXMCDZ = 21,
        mcMCDX = 0x17
    }
}
