/*
 * Parameter objects for the modify-hyperlink command. The inputs (show a dialog, text, address)
 * are fixed at construction, while the result properties stay settable so a handler can report
 * back. The context-menu variant always asks for a dialog with no preset input. It exposes
 * CurrentLabel, chosen between two localizable labels by the result flag.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;

namespace Valbeza.Controls.Text
{
	public partial class RichTextWithEmbeddedItem
	{
		public class ModifyHyperlinkCommandParameter
		{
			public ModifyHyperlinkCommandParameter(bool showDialog, string userInputText, string userInputAddress)
			{
				ShowDialog = showDialog;
				UserInputText = userInputText;
				UserInputAddress = userInputAddress;
			}

			public bool ShowDialog { get; }

			public string UserInputText { get; }

			public string UserInputAddress { get; }

			public Hyperlink ResultHyperlink { get; set; }

			/// <summary>
			/// The property is virtual so the context-menu variant can raise change notifications
			/// when it is set.
			/// </summary>
			public virtual bool ResultIsSingleLinkEditOperation { get; set; } = false;
		}

		public class ContextMenuModifyHyperlinkCommandParameter
			: ModifyHyperlinkCommandParameter, INotifyPropertyChanged
		{
			public ContextMenuModifyHyperlinkCommandParameter()
				: base(showDialog: true, userInputText: null, userInputAddress: null)
			{
			}

			[Localizability(
				LocalizationCategory.Label,
				Readability = Readability.Readable,
				Modifiability = Modifiability.Modifiable
			)]
			public string GenericLabel { get; set; }

			[Localizability(
				LocalizationCategory.Label,
				Readability = Readability.Readable,
				Modifiability = Modifiability.Modifiable
			)]
			public string SingleLinkEditLabel { get; set; }

			public event PropertyChangedEventHandler PropertyChanged;

			public override bool ResultIsSingleLinkEditOperation
			{
				get { return base.ResultIsSingleLinkEditOperation; }
				set
				{
					// A notification is raised only on a real change, and only for CurrentLabel.
					// Setting GenericLabel or SingleLinkEditLabel raises none.
					if (value != base.ResultIsSingleLinkEditOperation)
					{
						base.ResultIsSingleLinkEditOperation = value;
						PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentLabel)));
					}
				}
			}

			public string CurrentLabel => ResultIsSingleLinkEditOperation ? SingleLinkEditLabel : GenericLabel;
		}
	}
}
