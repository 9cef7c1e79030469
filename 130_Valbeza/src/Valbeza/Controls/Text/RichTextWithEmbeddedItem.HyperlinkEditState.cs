/*
 * Holds the result of a hyperlink edit as read-only values: the operation performed, the text and
 * address entered, and whether the user changed the text.
 */
using System;

namespace Valbeza.Controls.Text
{
	public partial class RichTextWithEmbeddedItem
	{
		public struct HyperlinkEditState
		{
			public HyperlinkEditState(
				LinkEditOperation linkOperation,
				string inputText,
				bool userChangedText,
				Uri inputUri
				)
			{
				PerformedLinkEditOperation = linkOperation;
				UserChangedText = userChangedText;
				UserInputText = inputText;
				UserInputUri = inputUri;
			}

			public LinkEditOperation PerformedLinkEditOperation { get; }
			public string UserInputText { get; }
			public bool UserChangedText { get; }
			public Uri UserInputUri { get; }
		}
	}
}
