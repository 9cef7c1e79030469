/*
 * Works out, from a RichTextWithEmbeddedItem's caret or selection, which hyperlink the user is
 * acting on and the range a link would cover. It also works out the plain text of that range and
 * whether the user may edit that text. Everything is computed once in the constructor; the results
 * are read-only afterwards.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Valbeza.IO;
using Valbeza.Wpf;

namespace Valbeza.Controls.Text
{
	public partial class RichTextWithEmbeddedItem
	{
		#region supporting class HyperlinkContextValues

		public class HyperlinkContextValues
		{
			Hyperlink _contextLink;

			public HyperlinkContextValues(RichTextWithEmbeddedItem parent)
			{
				if (parent.Selection.IsEmpty)
				{
					// With no selection, a link touching the caret (edges included) wins.
					// Otherwise the word at the caret is used.
					ContextLink = parent.GetHyperlinkAtCaretPositionIncludingEdges();
					ConvertToLinkRange = (ContextLink != null) ?
							new TextRange(ContextLink.ElementStart, ContextLink.ElementEnd)
					    :
							parent.GetWordRange()
					    ;
				}
				else
				{
					ConvertToLinkRange = new TextRange(parent.Selection.Start, parent.Selection.End);

					// A selection that intersects one link is grown to cover all of it. For
					// example, a selection starting in the middle of a link moves its start back
					// to the link's start. If more than one link intersects, the dev assert fails
					// and the selection is used as it is.
					var intersectingLinks = parent.GetHyperlinksInRange(ConvertToLinkRange, false);
					if (intersectingLinks.IsNotEmpty() && DebugTools.DevAssert(intersectingLinks.Count == 1).Passed)
					{
						var link = intersectingLinks.First();
						ContextLink = link;

						var start = (ConvertToLinkRange.Start.CompareTo(link.ElementStart) > 0)
							? link.ElementStart
							: ConvertToLinkRange.Start
							;
						var end = (ConvertToLinkRange.End.CompareTo(link.ElementEnd) < 0)
							? link.ElementEnd
							: ConvertToLinkRange.End
							;
						if ((ConvertToLinkRange.Start.CompareTo(start) != 0)
						    || (ConvertToLinkRange.End.CompareTo(end) != 0))
							ConvertToLinkRange = new TextRange(start, end);
					}
				}

				// Text is taken only from ranges holding simple text. If the runs yield no text,
				// the range is dropped to null.
				if (ConvertToLinkRange.IsNotEmpty() && parent.ContainsSimpleText(ConvertToLinkRange))
				{
					string textOnly = GetTextOnlyFromRuns(ConvertToLinkRange);
					if (textOnly.IsNotEmpty())
						ContextText = textOnly;
					else
						ConvertToLinkRange = null;
				}

				// Editing is allowed when there is no range or when text was found. A range with
				// non-simple content therefore leaves it false.
				UserCanModifyText = ConvertToLinkRange.IsNullOrEmpty() || ContextText.IsNotEmpty();
			}

			public TextRange ConvertToLinkRange { get; }

			public string ContextText { get; }

			public string ContextLinkAddress { get; private set; }

			public Hyperlink ContextLink
			{
				get { return _contextLink; }
				// Setting the link also derives ContextLinkAddress, so the two always match; a
				// null link gives a null address.
				private set
				{
					_contextLink = value;
					string addressText = null;
					if (_contextLink != null)
					{
						addressText = UrlUtils.GetStringAddressFromUri(ContextLink.NavigateUri);
						DebugTools.DevAssert(addressText.IsNotEmpty());
					}
					ContextLinkAddress = addressText;
				}
			}

			public bool UserCanModifyText { get; }
		}

		#endregion
	}
}
