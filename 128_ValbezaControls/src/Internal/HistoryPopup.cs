/*
 * Shows earlier math nodes in a popup list and reports the index the user picks. The constructor
 * wraps each node in a ListBoxItem and hooks selection, which raises HistoryItemSelected with the
 * list index. Show and Hide toggle IsOpen, and Hide also detaches the popup from its hosting
 * panel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.Internal {
	class HistoryPopup: Popup, IHistoryPopup {
		ListBox _listBox;
		public HistoryPopup(System.Collections.Generic.IList<IVisualMathNode> historyList) {
			_listBox = new ListBox();
			_listBox.BeginInit();
			_listBox.ItemsSource = CreateListItems(historyList);
			_listBox.SelectionChanged += FireHistoryItemSelected;
			_listBox.EndInit();
			Child = _listBox;
			// With StaysOpen false, WPF closes the popup when the user clicks outside it.
			StaysOpen = false;
		}

		public event Delegate1<int> HistoryItemSelected;

		static System.Collections.Generic.IList<ListBoxItem> CreateListItems(System.Collections.Generic.IList<IVisualMathNode> nodes) {
			System.Collections.Generic.IList<ListBoxItem> res = new System.Collections.Generic.List<ListBoxItem>(nodes.Count);
			foreach(IVisualMathNode node in nodes) {
				ListBoxItem lbitem = new ListBoxItem();
				lbitem.Content = node;
				res.Add(lbitem);
			}
			return res;
		}

		void FireHistoryItemSelected(object sender, SelectionChangedEventArgs e) {
			e.Handled = true;
			if(HistoryItemSelected != null) {
				// SelectedIndex is -1 when the selection is cleared.
				HistoryItemSelected(_listBox.SelectedIndex);
			}
		}

		#region IHistoryPopup Members

		public bool IsPopupOpen {get {return IsOpen;}}
		public void Show() {IsOpen = true;}
		public void Hide() {
			IsOpen = false;
			if(Parent != null) {
				((Panel)Parent).Children.Remove(this);
			}
		}

		#endregion
	}
}
