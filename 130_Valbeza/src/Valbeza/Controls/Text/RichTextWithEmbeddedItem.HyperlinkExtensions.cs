using System.Windows.Documents;
using Valbeza.Wpf;

namespace Valbeza.Controls.Text
{
	public static class HyperlinkExtensions
	{
		/// <summary>
		/// True when the link's whole span, from element start to element end, is simple text.
		/// </summary>
		public static bool HasSimpleTextContent(this Hyperlink link, RichTextWithEmbeddedItem ownerDocument)
		{
			return ownerDocument.ContainsSimpleText(new TextRange(link.ElementStart, link.ElementEnd));
		}
	}
}
