using Valbeza.Controls.Text;

namespace Valbeza.SpiritAutomation
{
	/// <summary>
	/// Adds nothing beyond TextBaseApi; it exists so a Paragraph gets its own wrapper type.
	/// </summary>
	public class ParagraphApi : TextBaseApi
	{
		public ParagraphApi(Paragraph paragraph) : base(paragraph)
		{
		}
	}
}
