using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using Valbeza.Wpf;

namespace Valbeza.Controls.Text
{
	public static class HyperlinkExtensions
	{
		/// <summary>The text the link shows.</summary>
		public static string GetText(this Hyperlink link)
		{
			return new TextRange(link.ContentStart, link.ContentEnd).Text;
		}

		/// <summary>
		/// True when the link's whole span, from element start to element end, is simple text.
		/// </summary>
		public static bool HasSimpleTextContent(this Hyperlink link, RichTextWithEmbeddedItem ownerDocument)
		{
			return ownerDocument.ContainsSimpleText(new TextRange(link.ElementStart, link.ElementEnd));
		}

		/// <summary>The inline collection the inline belongs to (of its paragraph or span), or null.</summary>
		public static InlineCollection GetParentInlines(Inline inline)
		{
			switch (inline?.Parent)
			{
				case System.Windows.Documents.Paragraph paragraph:
					return paragraph.Inlines;
				case Span span:
					return span.Inlines;
				default:
					return null;
			}
		}

		/// <summary>The block collection the block belongs to, or null.</summary>
		public static BlockCollection GetParentBlocks(Block block)
		{
			switch (block?.Parent)
			{
				case FlowDocument document:
					return document.Blocks;
				case Section section:
					return section.Blocks;
				case ListItem listItem:
					return listItem.Blocks;
				case TableCell cell:
					return cell.Blocks;
				case Figure figure:
					return figure.Blocks;
				case Floater floater:
					return floater.Blocks;
				default:
					return null;
			}
		}

		/// <summary>A link to the address around the inline, inserted at the position (none: not inserted).</summary>
		public static Hyperlink CreateLink(Uri uri, Inline content, TextPointer insertPosition)
		{
			return new Hyperlink(content, insertPosition) { NavigateUri = uri };
		}

		/// <summary>A link to the address around the content between the two positions.</summary>
		public static Hyperlink CreateLink(Uri uri, TextPointer start, TextPointer end)
		{
			return new Hyperlink(start, end) { NavigateUri = uri };
		}

		/// <summary>
		/// Removes the foreground set on the link and on everything inside it, so the link shows in
		/// the link colour (the old colours are kept by the caller).
		/// </summary>
		public static void ClearForegroundInDepth(Hyperlink link)
		{
			link.ClearValue(TextElement.ForegroundProperty);
			foreach (var element in Descendants(link))
				element.ClearValue(TextElement.ForegroundProperty);
		}

		/// <summary>
		/// The link's inlines, each given the font the link set on it, so they keep their look
		/// when they leave the link (the link's own underline and colour stay behind).
		/// </summary>
		public static void SetTextFormatForLinkRemoval(Hyperlink link, out List<Inline> inlines)
		{
			inlines = link.Inlines.ToList();
			var properties = new[] { TextElement.FontFamilyProperty, TextElement.FontSizeProperty, TextElement.FontWeightProperty, TextElement.FontStyleProperty, TextElement.BackgroundProperty };
			foreach (var inline in inlines)
			{
				foreach (var property in properties)
				{
					if (link.ReadLocalValue(property) != DependencyProperty.UnsetValue && inline.ReadLocalValue(property) == DependencyProperty.UnsetValue)
						inline.SetValue(property, link.GetValue(property));
				}
			}
		}

		static IEnumerable<TextElement> Descendants(TextElement element)
		{
			foreach (var child in LogicalTreeHelper.GetChildren(element).OfType<TextElement>())
			{
				yield return child;
				foreach (var descendant in Descendants(child))
					yield return descendant;
			}
		}
	}
}
