using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Valbeza.Wpf;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Valbeza.Controls.Core.Whiteboard;

namespace Valbeza.Controls.Core
{
	/// <summary>
	///    A standard collection which can be serialized
	/// </summary>
	/// <seealso cref="SerializableCollection{IWhiteboardItem}" />
	[Serializable]
	public class WhiteboardItemsCollection : SerializableCollection<IWhiteboardItem>, IDisposable
	{
		/// <summary>
		///    Specify whether the parent of this collection is on the visible page in the PageViewer.
		///    Use to manage the behavior of, by way of example, the active part of the selection-target border.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ParentIsOnVisiblePage
		{
			// A null field means the value was never set; it reads as false, but it is not pushed
			// to new items.
			get { return _parentIsOnVisiblePage ?? false; }
			set
			{
				_parentIsOnVisiblePage = value;
				// Setting the value passes it on right away to every current item; items added
				// later get it in OnRangeChanged.
				Items.Each(item => WhiteboardItemContainerExtensions.ItemManager.SetItemIsOnVisiblePage(item, value));
			}
		}

		/// <summary>
		///    Specify whether this collection's parent supports Inputs and Outputs.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ParentSupportsInputsOutputs
		{
			get { return _parentSupportsInputsOutputs ?? false; }
			set
			{
				_parentSupportsInputsOutputs = value;
				Items.Each(item => WhiteboardItemContainerExtensions.ItemManager.SetItemSupportsInputsOutputs(item, value));
			}
		}

		/// <summary>
		/// Whether this whiteboard is contained in a collapsed whiteboard.
		/// </summary>
		public bool ContainedInCollapsedWhiteboard
		{
			get { return _containedInCollapsedWhiteboard ?? false; }
			set
			{
				_containedInCollapsedWhiteboard = value;
				Items.Each(item => WhiteboardItemContainerExtensions.ItemManager.SetContainedInCollapsedWhiteboard(item, value));
			}
		}

		/// <summary>
		///    Initializes a new instance of the WhiteboardItemsCollection class.
		/// </summary>
		public WhiteboardItemsCollection()
		{
		}

		/// <summary>
		///    Initializes a new instance of the WhiteboardItemsCollection class that contains
		///    elements copied from the specified collection and has sufficient capacity
		///    to accommodate the number of elements copied.
		/// </summary>
		/// <param name="items">
		///    The collection whose elements are copied to the new list.
		/// </param>
		public WhiteboardItemsCollection(IEnumerable<IWhiteboardItem> items) : base(items)
		{
		}

		/// <summary>
		///    Raises the <see cref="ObservableCollection{IWhiteboardItem}.CollectionChanged"/> event when
		///    the collection changes.
		/// </summary>
		/// <param name="args">Event data for the CollectionChanged event.</param>
		protected override void OnRangeChanged(NotifyCollectionChangedEventArgs args)
		{
			// Replace has both old and new items, so the state is cleared from the outgoing items
			// and applied to the incoming ones.
			switch (args.Action)
			{
				case NotifyCollectionChangedAction.Add:
				case NotifyCollectionChangedAction.Remove:
				case NotifyCollectionChangedAction.Replace:
				{
					// Add events have no OldItems and Remove events have no NewItems, so an empty
					// array stands in for either.
					var oldRegions = (args.OldItems ?? new object[] { }).OfType<IWhiteboardItem>();
					foreach (IWhiteboardItem region in oldRegions)
					{
						// Items are cleared only for a property that was set, so an item keeps
						// state it had from elsewhere.
						if (_parentIsOnVisiblePage != null)
						{
							WhiteboardItemContainerExtensions.ItemManager.ClearItemIsOnVisiblePage(region);
						}

						if (_parentSupportsInputsOutputs != null)
						{
							WhiteboardItemContainerExtensions.ItemManager.ClearItemSupportsInputsOutputs(region);
						}

						if (_containedInCollapsedWhiteboard != null)
						{
							WhiteboardItemContainerExtensions.ItemManager.ClearContainedInCollapsedWhiteboard(region);
						}
					}

					var addedRegions =  (args.NewItems ?? new object[] { }).OfType<IWhiteboardItem>();
					foreach (IWhiteboardItem region in addedRegions)
					{
						if (_parentIsOnVisiblePage != null)
						{
							WhiteboardItemContainerExtensions.ItemManager.SetItemIsOnVisiblePage(region, ParentIsOnVisiblePage);
						}

						if (_parentSupportsInputsOutputs != null)
						{
						   WhiteboardItemContainerExtensions.ItemManager.SetItemSupportsInputsOutputs(region, ParentSupportsInputsOutputs);
						}

					   if (_containedInCollapsedWhiteboard != null)
					   {
							WhiteboardItemContainerExtensions.ItemManager.SetContainedInCollapsedWhiteboard(region, ContainedInCollapsedWhiteboard);
					   }
					}

					break;
				}
				// A move keeps the same items in the collection, so their inherited state does not
				// change.
				case NotifyCollectionChangedAction.Move:
					break;
				// A Reset or any other action is not expected here and raises an assertion.
				default:
					DebugTools.FailAssertion();
					break;
			}

			base.OnRangeChanged(args);
		}

		#region Implementation of ISerializable

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Items are stored under the keys "0", "1", … plus "count", and the serialization
			// constructor reads them back in the same order.
			var count = Count;
			info.AddValue("count", count);
			for (var i = 0; i < count; i++)
			{
				info.AddValue(i.ToString(), this[i]);
			}
		}

		/// <summary>
		/// Items are re-added through Add, so range notifications fire as they are read; the state
		/// fields are still unset at that point, so nothing is pushed to the items.
		/// </summary>
		protected WhiteboardItemsCollection(SerializationInfo info, StreamingContext context)
		{
			var count = (int) info.GetValue("count", typeof (int));
			for (var i = 0; i < count; i++)
			{
				// An entry that is not an IWhiteboardItem is added as null.
				Add(info.GetValue(i.ToString(), typeof(IWhiteboardItem)) as IWhiteboardItem);
			}
		}

		#endregion

		#region Implementation of IDisposable

		public void Dispose()
		{
			// Only items that implement IDisposable are disposed; the collection keeps its items
			// after this call.
			this.OfType<IDisposable>().Each(item => item.Dispose());
		}

		#endregion

		private bool? _parentIsOnVisiblePage;
		private bool? _parentSupportsInputsOutputs;
		private bool? _containedInCollapsedWhiteboard;
	}
}
