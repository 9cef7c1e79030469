using System;
using System.Linq;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Serialization;
using Valbeza.Xml;

namespace Valbeza.Controls.Whiteboard
{
    public class WhiteboardModel : IWhiteboardModel, ICloneable, IDisposable
    {
        protected static IWhiteboardItemManager WhiteboardItemMgr => WhiteboardViewModel.WhiteboardItemMgr;
        public WhiteboardItemsCollection WhiteboardItems { get; private set; }
        
        public IWhiteboardItemPositionComparer PositionComparer { get; private set; }

        public WhiteboardModel(IWhiteboardItemPositionComparer itemPositionComparer = null)
        {
            // Without a comparer, the default position ordering is used; the item order rests on
            // it.
            PositionComparer = itemPositionComparer ?? new WhiteboardItemPositionComparer();
            WhiteboardItems = new WhiteboardItemsCollection();
        }
        
        public virtual Object Clone()
        {
            // Creates a base WhiteboardModel, so a subclass must override Clone to copy its own
            // type.
            var copy = new WhiteboardModel();
            CopyStateTo(copy);
            return copy;
        }

        protected void CopyStateTo(WhiteboardModel copy)
        {
            if (copy.WhiteboardItems.Count > 0)
            {
                copy.WhiteboardItems.RemoveAll();
            }

            foreach (var item in WhiteboardItems)
            {
                var clonableItem = item as ICloneable;
                var itemLocation = GetItemLocation(item);
                // The location is read before cloning so the copy is placed where the source item
                // is.
                if (ShouldCloneItem(item))
                {
                    IWhiteboardItem clonedItem;
                    if (clonableItem != null)
                        clonedItem = (IWhiteboardItem)clonableItem.Clone();                        
                    else
                        clonedItem = (IWhiteboardItem) XmlHelper.CreateXamlCopy(item);

                    copy.AddItemAtLocation(clonedItem, itemLocation);
                }
            }
        }

        protected virtual bool ShouldCloneItem(IWhiteboardItem item) => true;

        public void InsertItemAtPosition(IWhiteboardItem item, int position)
        {
            WhiteboardItems.Insert(position, item);
        }

        public virtual void RemoveItem(IWhiteboardItem item)
        {
            WhiteboardItems.Remove(item);
        }

        
        /// <summary>
        /// Gets the current absolute location of the element
        /// </summary>
        protected virtual Point GetItemLocation(IWhiteboardItem item) 
            => WhiteboardItemMgr.GetItemLocation(item);
        
        /// <summary>
        /// Adds an item to the whiteboard and sets its position
        /// </summary>
        public virtual void AddItemAtLocation(IWhiteboardItem item, Point location)
        {
            WhiteboardItemMgr.SetItemLocation(item, location);
            InsertItemAtAppropriatePosition(item);
        }
        
        /// <summary>
        /// Inserts the item at the position matching its location
        /// </summary>
        protected void InsertItemAtAppropriatePosition(IWhiteboardItem item)
        {
            if (WhiteboardItems.Count == 0)
            {
                InsertItemAtPosition(item, 0);
            }
            else
            {
                // Copies the items to a list on each insert; BinarySearch needs the list already
                // sorted by PositionComparer.
                int position = WhiteboardItems.ToList().BinarySearch(item, PositionComparer);

                // A match at index 0 is not caught, so an item equal to the first one is inserted
                // again at position -1's complement.
                if (position > 0)
                {
                    throw new InvalidProgramException("The item is already in the list");
                }

                // The complement of a negative result is the insert index that keeps the list
                // sorted.
                InsertItemAtPosition(item, ~position);
            }            
        }

        public virtual void SetItemLocation(IWhiteboardItem item, Point location)
        {
            // An unchanged location skips the reorder.
            if (WhiteboardItemMgr.GetItemLocation(item) == location)
            {
                return;
            }

            WhiteboardItemMgr.SetItemLocation(item, location);

            UpdatePosition(item);
        }
        
        protected void UpdatePosition(IWhiteboardItem item)
        {
            var index = WhiteboardItems.IndexOf(item);
            var nextItem = WhiteboardItems.FirstOrDefault(wbItem => wbItem != item && PositionComparer.Compare(wbItem, item) > 0);
            // With no later item, the item moves to the last index.
            var nextRegionIndex = WhiteboardItems.Count - 1;/*if we have no item after we go to the last one, since it's no item after the last one, 
                                                            move me to right before the last one*/

            if (nextItem != null)/*if we have an item that needs to be after ours*/
            {
                //if the old item location was before the current location we need to set the index to be one less cause the move function will be executed after the current item was removed from the list.
                nextRegionIndex = WhiteboardItems.IndexOf(nextItem) - (index - WhiteboardItems.IndexOf(nextItem) <= 0 ? 1 : 0);
            }

            if (index != nextRegionIndex)
            {
                WhiteboardItems.Move(index, nextRegionIndex);
            }
        }

        public bool HasOpenDescendantOleObjects =>
            WhiteboardItems
                .GetRegionsOfType<IOleBaseObjectControl>(ole => ole.IsOleOpen)
                .IsNotEmpty();

        protected bool IsDisposed
        {
            get;
            private set;
        }

        public virtual void Dispose()
        {
            IsDisposed = true;
            // Clears the items so the collection no longer holds references to them.
            WhiteboardItems.RemoveAll();
        }
    }
}
