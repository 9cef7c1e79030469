/*
 * A page break has a write-only vertical position and a readable, settable next-page number.
 */
namespace Valbeza.Controls.Worksheet
{
    public interface IWorksheetPageBreak
    {
        double VerticalPosition { set; }
        int NextPage { get; set; }
    }
}
