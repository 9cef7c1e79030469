using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DevComponents.WpfDock;
using Valbeza;
using Valbeza.Controls.Core;
using Valbeza.Controls.IO;
using Valbeza.Wpf;

namespace Spirit
{
	/// <summary>
	/// Interaction logic for InputOutputDesignationWindow.xaml
	/// </summary>
	///
	public partial class InputOutputDesignationWindow : DockWindow
	{
		//private vars
		private Boolean _handling = false;
		/// <summary>
		/// Region whose input/output designation is shown while this window is active; only one
		/// region is marked at a time.
		/// </summary>
		private DependencyObject _selectedRegion;

		public InputOutputDesignationWindow()
		{
			Name = "InputOutputWindow"; // used for multiple instances
			this.DefineFloatingRectangle();
			this.InitializeComponent();
		}

		/// <summary>
		/// Get the top-level element in Xaml.
		/// </summary>
		/// <returns></returns>
		private FrameworkElement GetRootElement()
		{
			return _rootElement;
		}

		/// <summary>
		/// Define a default floating window size in device-independent pixels. This gets overridden by the customization values.
		/// </summary>
		private void DefineFloatingRectangle()
		{
			// Rect(x, y, width, height) in device-independent pixels.
			FloatingRect = new Rect(1000, 300, 195, 250);
		}

		/// <summary>
		/// Determines whether the referenced DockControl, which may be this window or a group holding this window,
		/// has in fact been selected by the dock control manager.
		/// </summary>
		private bool IsThisDockWindowSelected(object dockControl)
		{
			// Inside a group, only the group's selected tab counts, so a hidden tab in a docked
			// group does not take focus.
			return (dockControl == this ||
					dockControl is DockWindowGroup && ((DockWindowGroup)dockControl).SelectedDockWindow == this);
		}

		/// <summary>
		/// Listen for dock control manager to show this window.
		/// </summary>
		public void HandleAfterDockedEvent(object sender, DockRoutedEventArgs args)
		{
			if (IsThisDockWindowSelected(args.DockControl))
				SetFocus();
		}

		/// <summary>
		/// Set the focus to our top-level element.
		/// </summary>
		public bool SetFocus()
		{
			return GetRootElement().Focus();
		}

		/// <summary>
		/// Open/show the window.
		/// </summary>
		/// <param name="helpCommandBinding">The help command binding to add</param>
		public void OpenWindow(CommandBinding helpCommandBinding)
		{
			FrameworkElement rootElement = GetRootElement();
			var parent = WpfUtils.GetParent<DockWindowGroup>(rootElement);
			// The group can be missing (e.g. not yet docked); the Uid and help binding are then
			// skipped, but the window is still opened.
			if (DebugTools.AssertNotNull(parent).Passed)
			{
				parent.Uid = rootElement.Uid;

				// The Contains check keeps repeated opens from adding the same help binding twice.
				if (!parent.CommandBindings.Contains(helpCommandBinding))
					parent.CommandBindings.Add(helpCommandBinding);
			}
			Open();
		}

		private bool IsDisconnectedItem(FrameworkElement frameworkElement)
		{
			// WPF gives a detached item container the "{DisconnectedItem}" placeholder as its
			// DataContext, so such elements are ignored.
			return frameworkElement.DataContext.ToString() == "{DisconnectedItem}";
		}

		//on mouse down handler for name and comment columen TextBoxes
		private void PreMouseDown(TextBox box)
		{
			IOItem ioItem = box.DataContext as IOItem;
			if (IsDisconnectedItem(box) || DebugTools.AssertNotNull(ioItem).Failed)
				return;

			ListView listView = ioItem.IsInput ? InputsListView : OutputsListView;

			//set the focus to the listview
			if (!box.IsKeyboardFocusWithin)
				listView.Focus();

			// First click selects the row, and selection shows the item in the worksheet. Clicking
			// a row that is already selected raises no Selected event, so it is shown here.
			if (listView.SelectedItem != ioItem)
			{
				listView.SelectedItem = ioItem;
			}
			else
			{
				ShowIOItemInWorksheet(ioItem);
			}
		}

		//for editing of name and comment columns
		//LostKeyboardFocus is the event used to update data items because it fires
		//when any control in the hosting window loses focus
		private void LostKeyboardFocusHandler(object sender, KeyboardFocusChangedEventArgs e)
		{
			// Regrouping and refreshing below move keyboard focus, which raises this event again;
			// the flag stops that re-entry and is cleared in finally even on early return.
			if (_handling)
				return;

			_handling = true;
			try
			{
				FrameworkElement element = sender as FrameworkElement;
				if (element == null)
					return;

				IOItem ioItem = element.DataContext as IOItem;
				if (IsDisconnectedItem(element) || DebugTools.AssertNotNull(ioItem).Failed)
					return;

				ListCollectionView listCollectionView = ioItem.IsInput ? InputCollection : OutputCollection;

				//if we sort by the Name column...
				//...defer group updates due to changes in the Name property
				//...because there is a chicken and egg problem of group updates and control focus
				if (listCollectionView.SortDescriptions.Count > 0 &&
					listCollectionView.SortDescriptions[0].PropertyName == "Alias")
				{
					CollectionViewGroup matchingCollectionViewGroup =
						listCollectionView.Groups == null ? null : listCollectionView.Groups.OfType<CollectionViewGroup>().FirstOrDefault(gr => gr.Items.Contains(ioItem));
					// An item alone in its group is re-sorted by an edit/commit without rebuilding
					// the groups; otherwise every group is rebuilt.
					if (matchingCollectionViewGroup != null && matchingCollectionViewGroup.ItemCount == 1)
					{
						listCollectionView.EditItem(ioItem);
						listCollectionView.CommitEdit();
					}
					else if (DebugTools.AssertNotNull(listCollectionView.GroupDescriptions).Failed)
					{
						listCollectionView.Refresh();
					}
					else
					{
						// Clearing and re-adding the grouping forces the groups to be regenerated
						// from the edited names.
						listCollectionView.GroupDescriptions.Clear();
						listCollectionView.GroupDescriptions.Add(_groupByRegion);
					}

					ListView listView = ioItem.IsInput ? InputsListView : OutputsListView;
					// Rebuilding the groups regenerates the row containers, so the edited item is
					// selected again.
					listView.SelectedItem = ioItem; //reselect the row
				}
			}
			finally
			{
				_handling = false;
			}
		}

		#region dependency properties

		//EngineeringDocument
		private static readonly PropertyGroupDescription _groupByRegion = new PropertyGroupDescription("Region");

		public static readonly DependencyProperty EngineeringDocumentProperty
			= DependencyProperty.Register("EngineeringDocument", typeof(IEngineeringDocument),
			typeof(InputOutputDesignationWindow), new PropertyMetadata(EngineeringDocumentChanged));

		private static void EngineeringDocumentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			InputOutputDesignationWindow thisControl = (InputOutputDesignationWindow)d;

			// A null document is ignored, and the previous collections stay bound.
			if (DebugTools.AssertNotNull(e.NewValue).Failed)
				return;

			IEngineeringDocument engineeringDocument = (IEngineeringDocument)e.NewValue;
			// A fresh view starts with no grouping, which is why grouping is re-added just below.
			thisControl.InputCollection = new ListCollectionView(engineeringDocument.Inputs);
			thisControl.OutputCollection = new ListCollectionView(engineeringDocument.Outputs);

			//because we assigned a new CollectionView, we have to reapply the grouping by region
			if (thisControl.InputCollection.GroupDescriptions != null)
			{
				thisControl.InputCollection.GroupDescriptions.Add(_groupByRegion);
			}
			if (thisControl.OutputCollection.GroupDescriptions != null)
			{
				thisControl.OutputCollection.GroupDescriptions.Add(_groupByRegion);
			}
		}

		public IEngineeringDocument EngineeringDocument
		{
			get
			{
				return (IEngineeringDocument)GetValue(EngineeringDocumentProperty);
			}
			set
			{
				SetValue(EngineeringDocumentProperty, value);
			}
		}

		//ListView collection properties - readonly (synthesized from IEngineeringDocument.Inputs, IEngineeringDocument.Outputs)
		private readonly static DependencyPropertyKey _inputCollectionPropertyKey = DependencyProperty.RegisterReadOnly("InputCollection", typeof(ListCollectionView), typeof(InputOutputDesignationWindow), new FrameworkPropertyMetadata());
		public readonly static DependencyProperty InputCollectionProperty = _inputCollectionPropertyKey.DependencyProperty;
		private readonly static DependencyPropertyKey _outputCollectionPropertyKey = DependencyProperty.RegisterReadOnly("OutputCollection", typeof(ListCollectionView), typeof(InputOutputDesignationWindow), new FrameworkPropertyMetadata());
		public readonly static DependencyProperty OutputCollectionProperty = _outputCollectionPropertyKey.DependencyProperty;

		public ListCollectionView InputCollection
		{
			get
			{
				return (ListCollectionView)GetValue(InputCollectionProperty);
			}

			private set
			{
				SetValue(_inputCollectionPropertyKey, value);
			}
		}

		public ListCollectionView OutputCollection
		{
			get
			{
				return (ListCollectionView)GetValue(OutputCollectionProperty);
			}

			private set
			{
				SetValue(_outputCollectionPropertyKey, value);
			}
		}
		#endregion dependency properties

		#region private methods
		private void ShowSelectedRegion()
		{
			// The marker is set only while this window is active and is removed when it
			// deactivates.
			if (_selectedRegion != null)
				_selectedRegion.SetValue(
					Valbeza.Controls.Core.DocumentAttachedProperties.ShowInputOutputDesignationProperty, true);
		}

		private void HideSelectedRegion()
		{
			if (_selectedRegion != null)
				_selectedRegion.ClearValue(Valbeza.Controls.Core.DocumentAttachedProperties.ShowInputOutputDesignationProperty);
		}

		protected override void OnActivated(RoutedEventArgs args)
		{
			base.OnActivated(args);

			ShowSelectedRegion();
		}

		protected override void OnDeactivated(RoutedEventArgs args)
		{
			base.OnDeactivated(args);

			HideSelectedRegion();
		}

		/// <summary>
		/// element is null when visual is not a FrameworkElement; the result is null when its
		/// DataContext is not an IOItem.
		/// </summary>
		private static IOItem RetrieveAssociatedIOItem(object visual, out FrameworkElement element)
		{
			element = visual as FrameworkElement;
			if (DebugTools.AssertNotNull(element).Failed)
				return null;

			return element.DataContext as IOItem;
		}

		private void ShowIOItemInWorksheet(IOItem ioItem)
		{
			ioItem.ShowInWorksheet();
		}

		private void HandleMouseDown(object sender, RoutedEventArgs e)
		{
			FrameworkElement element;
			IOItem ioItem = RetrieveAssociatedIOItem(sender, out element);

			// Only rows in the already-selected region are shown here; other rows are handled by
			// ListViewItemSelected.
			if (DebugTools.AssertNotNull(ioItem).Passed && ioItem.Region == _selectedRegion)
				ShowIOItemInWorksheet(ioItem);
		}

		private void ListViewItemSelected(object sender, RoutedEventArgs e)
		{
			FrameworkElement element;
			IOItem ioItem = RetrieveAssociatedIOItem(sender, out element);
			if (DebugTools.AssertNotNull(ioItem).Failed)
				return;

			element.BringIntoView();

			ioItem.ShowInWorksheet();

			// The old region's marker is removed before _selectedRegion changes, or it would stay
			// visible.
			HideSelectedRegion();
			_selectedRegion = ioItem.Region;
			ShowSelectedRegion();
		}
		#endregion private methods

		private void InputsSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Only additions unselect the other list. Its UnselectAll raises a removal-only
			// change, so the two lists never bounce back and forth and at most one item is
			// selected across both.
			if (e.AddedItems.Count > 0)
				OutputsListView.UnselectAll();
		}

		private void OutputsSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.AddedItems.Count > 0)
				InputsListView.UnselectAll();
		}

		private void ColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
		{
			var sourceElement = sender as GridViewColumnHeader;
			if (DebugTools.AssertNotNull(sourceElement).Failed ||
				DebugTools.AssertNotNull(sourceElement.Column).Failed ||
				DebugTools.AssertNotNull(sourceElement.Column.Header).Failed)
			{
				return;
			}

			// The header content must be a ColumnViewModel, which owns the sort order.
			var viewModel = sourceElement.Column.Header as ColumnViewModel;
			if (DebugTools.AssertNotNull(viewModel).Failed)
				return;

			viewModel.SortByNextOrder();
		}
	}
}
