using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.BookmarkTags;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.Whiteboard;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls;
using Valbeza.Calculation.Core.Support;

namespace Valbeza.Controls.Mathboard
{
   /// <summary>
   ///    This is the base class for a whiteboard model that holds Mathcad style items - maths, text regions, and graphs.
   /// </summary>
   public abstract class MathboardModel : WhiteboardModel, IMathboardModel
   {
      #region Constructors

      /// <summary> Constructs a Mathboard model instance. </summary>
      protected MathboardModel(IWhiteboardItemPositionComparer itemPositionComparer)
         : base(itemPositionComparer)
      {
         // The handler is attached before the child manager is created, so a range change raised
         // during InitializeChildManager would reach AddItems while _childManager is still null.
         WhiteboardItems.RangeChanged += HandleItemsListChanged;
         _childManager = InitializeChildManager();
      }

      /// <summary> Initializes the child manager. </summary>
      protected abstract CalculatableChildHider InitializeChildManager();
      #endregion

      void HandleItemsListChanged( object sender, NotifyCollectionChangedEventArgs e )
      {
         switch( e.Action )
         {
            case NotifyCollectionChangedAction.Add:
               var newItems = e.NewItems.Cast<IWhiteboardItem>();
               AddItems( newItems );
               break;

            case NotifyCollectionChangedAction.Remove:
               var oldItems = e.OldItems.Cast<IWhiteboardItem>();
               RemoveItems( oldItems );
               break;

            case NotifyCollectionChangedAction.Move:
               // For a move the items are read from NewItems; only the change to their order
               // matters, so OldItems is not consulted.
               var movedItems = e.NewItems.Cast<IWhiteboardItem>();
               MoveItems( movedItems );
               break;

            // Reset and Replace are not handled; they only raise a debug assertion and leave the
            // child and IO region managers untouched.
            default:
               DebugTools.FailAssertion("Unsupported action: {0}", e.Action);
               break;
         }
      }

      /// <summary>
      /// Handles adding items.
      /// </summary>
      /// <param name="items"></param>
      protected virtual void AddItems( IEnumerable<IWhiteboardItem> items )
      {
         // The child manager sees every item, while the IO region manager sees only items that are
         // IIORegion, and only when a manager has been assigned.
         items.Each(item => _childManager.ChildAdded(item));

         // IoRegionManager stays null unless a derived model assigns it, so IO region handling is
         // optional.
         if (IoRegionManager != null)
         {
            items.OfType<IIORegion>().Each(item => IoRegionManager.HandleElementAddedToParentContainer(item));
         }
      }

      /// <summary>
      /// Handles removing items.
      /// </summary>
      /// <param name="items"></param>
      protected virtual void RemoveItems( IEnumerable<IWhiteboardItem> items )
      {
         items.Each(item => _childManager.ChildRemoved(item));

         if (IoRegionManager != null)
         {
            items.OfType<IIORegion>().Each(item => IoRegionManager.HandleElementRemovedFromParentContainer(item));
         }
      }

      /// <summary>
      /// Handles moving items.
      /// </summary>
      /// <param name="items"></param>
      protected virtual void MoveItems( IEnumerable<IWhiteboardItem> items )
      {
         items.Each(item => _childManager.ChildMoved(item));

         if(IoRegionManager != null)
         {
            items.OfType<IIORegion>()
                 .Each(ioRegion =>
                 {
                    // A move is replayed as a remove followed by an add so the manager
                    // re-registers the region at its new place; reversing the order would drop the
                    // region after adding it.
                    IoRegionManager.HandleElementRemovedFromParentContainer(ioRegion);
                    IoRegionManager.HandleElementAddedToParentContainer(ioRegion);
                 });
         }
      }

      #region IWhiteboardModel Implementation

      /// <summary>   Gets a value indicating whether this instance is empty. </summary>
      public bool IsEmpty
      {
         get { return WhiteboardItems.Count == 0; }
      }

      /// <summary>
      /// Needed for calculation fix.
      /// </summary>
      /// <param name="item"></param>
      /// <seealso cref="Valbeza.Controls.Core.IMathboardModel" />
      public void CommitItem(IWhiteboardItem item)
      {
         if (item is ICalculatable)
            (item as ICalculatable).Commit();

         // Aggregates are skipped because their own Commit is expected to cover their children;
         // other containers get each child committed here as well as themselves.
         if(item is ICalculatableContainer && !(item is ICalculatableAggregate))
         {
            ((ICalculatableContainer)item).CalculatableChildren.Each(child => child.Commit());
         }
      }

      #endregion

      #region IORegion

      /// <summary>
      /// Gets the IORegion manage to support IORegion.
      /// </summary>
      /// <value>
      /// IORegion manager.
      /// </value>
      /// <seealso cref="Valbeza.Controls.Core.IMathboardModel" />
      public IIORegionManager IoRegionManager
      {
         get { return _ioRegionManager; }
         set
         {
            // The manager's shadow calculations join the child calculatables; a replaced
            // manager stops feeding them.
            if (_ioRegionManager?.ShadowCalculationsChangedNotifier != null)
               _ioRegionManager.ShadowCalculationsChangedNotifier.CollectionChanged -= HandleShadowCalculationsChanged;
            _ioRegionManager = value;
            if (_ioRegionManager?.ShadowCalculationsChangedNotifier != null)
               _ioRegionManager.ShadowCalculationsChangedNotifier.CollectionChanged += HandleShadowCalculationsChanged;
         }
      }

      /// <summary>
      /// To have the io region support for the Mathboard, the mathboard model need to assign
      /// _ioRegionManager in Initialize() function.
      /// Each input/output ui control need to assign the IIORegionManager in its Initialize() function.
      /// </summary>
      private IIORegionManager _ioRegionManager;

      private IBookmarksManager _bookmarksManager;

      /// <summary>
      /// Gets or sets the bookmarks manager.
      /// </summary>
      /// <value>
      /// The bookmarks manager.
      /// </value>
      public IBookmarksManager BookmarksManager
      {
         get { return _bookmarksManager; }
         set
         {
            // Existing items are only given the new manager when it is non-null; setting null
            // clears the field but leaves every item's manager in place.
            if( value != null && WhiteboardItems.IsNotEmpty() )
            {
               foreach( var item in WhiteboardItems )
               {
                  var mathCtrl = item as IMathboardControl;
                  // A control that already has a bookmarks manager keeps it. Such a control then
                  // falls to the else branch, which does nothing more unless it is also
                  // IRichTextWithEmbeddedItem.
                  if (mathCtrl != null && mathCtrl.BookmarksManager == null)
                  {
                     mathCtrl.BookmarksManager = value;
                  }
                  else
                  {
                     var rtWithEmbeddedItem = item as IRichTextWithEmbeddedItem;
                     if (rtWithEmbeddedItem != null)
                     {
                        if (rtWithEmbeddedItem.BookmarksManager == null)
                        {
                           rtWithEmbeddedItem.BookmarksManager = value;
                        }
                     }
                  }
               }
            }
            _bookmarksManager = value;
         }
      }
      #endregion

      #region ICalculatableContainer Implementation

      /// <summary> Gets the child calculatables. </summary>
      public virtual IEnumerable<ICalculatable> CalculatableChildren
      {
         get
         {
            // Each child is followed directly by its IO region overrides, so for child A with
            // overrides A1 and A2 the sequence is A, A1, A2, then the next child. The sequence is
            // lazy and reflects the children at the time it is enumerated.
            foreach( var child in _childManager.CalculatableChildren )
            {
               yield return child;

               foreach( var overrideCalc in GetCalculatableOverrides( child ) )
               {
                  yield return overrideCalc;
               }
            }
         }
      }

      /// <summary> Fired when a calculatable is hidden or shown on the whiteboard. </summary>
      public event Action<ICalculationHideableChild> CalculatableHiddenStatusChanged;

      protected Valbeza.Calculation.Core.Support.CalculatableChildHider _childManager;

      /// <summary> Fires the <see cref="CalculatableAdded"/> event. </summary>
      protected virtual void FireCalculatableAdded( ICalculatable calc )
      {
         // Each Fire method checks for subscribers because invoking a null event would throw; with
         // no subscribers the call is a no-op.
         if(CalculatableAdded != null)
         {
            // CalculatableAdded also passes this model as the container, unlike the removed, moved
            // and hidden-status events, which pass only the item.
            CalculatableAdded( this, calc );
         }
      }

      /// <summary> Gets fired when a child is added to the whiteboard such that it is now a calculatable value. </summary>
      public event Action<ICalculatableContainer, ICalculatable> CalculatableAdded;

      /// <summary> Fires the <see cref="CalculatableRemoved"/> event. </summary>
      protected virtual void FireCalculatableRemoved( ICalculatable calc )
      {
         if(CalculatableRemoved != null)
         {
            CalculatableRemoved( calc );
         }
      }

      /// <summary> Gets fired when a child is removed from the whiteboard such that it was a calculatable value. </summary>
      public event Action<ICalculatable> CalculatableRemoved;

      /// <summary> Fires the <see cref="CalculatableMoved"/> event. </summary>
      protected virtual void FireCalculatableMoved( ICalculatable calc )
      {
         if(CalculatableMoved != null)
         {
            CalculatableMoved( calc );
         }
      }

      /// <summary> Gets fired when a child is moved, prompting a recalculation. </summary>
      public event Action<ICalculatable> CalculatableMoved;
      /// <summary> Fires the calculatable hidden status changed event. <see cref="CalculatableHiddenStatusChanged"/>. </summary>
      protected virtual void FireCalculatableHiddenStatusChanged(ICalculationHideableChild hideable)
      {
         if(CalculatableHiddenStatusChanged != null)
         {
            CalculatableHiddenStatusChanged( hideable );
         }
      }

      /// <summary>
      /// A shadow pair only reaches the child manager when its IO region is currently on this
      /// whiteboard, so pairs belonging to other containers are ignored.
      /// </summary>
      private void HandleShadowCalculationsChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         switch(e.Action)
         {
            case NotifyCollectionChangedAction.Add:
               GetChildShadowCalculatables( e.NewItems.Cast<Pair<IIORegion, ICalculatable>>() )
                  .Each( calc => _childManager.ChildAdded(calc) );
               break;

            case NotifyCollectionChangedAction.Remove:
               GetChildShadowCalculatables( e.OldItems.Cast< Pair<IIORegion, ICalculatable> >() )
                  .Each(calc => _childManager.ChildRemoved(calc));
               break;

            // Any action other than Add or Remove, including Move and Reset, is not forwarded and
            // only raises a debug assertion.
            default:
               DebugTools.FailAssertion("Unsupported action: {0}", e.Action);
               break;
         }


      }

      private IEnumerable<ICalculatable> GetChildShadowCalculatables(IEnumerable<Pair<IIORegion, ICalculatable>> calculationPairs )
      {
         // The filter is applied eagerly into a list, so the result does not change if
         // WhiteboardItems changes while the caller iterates it.
         IList<ICalculatable> blockShadowCalculatables = new List<ICalculatable>();
         calculationPairs.Each( pair =>
         {
            // Pairs whose first element is not an IWhiteboardItem become a null lookup and are
            // therefore dropped.
            if( WhiteboardItems.Contains( pair.First as IWhiteboardItem ) )
               blockShadowCalculatables.Add( pair.Second );
         } );

         return blockShadowCalculatables;
      }

      /// <summary>
      /// Yields nothing when no IO region manager exists, when the unwrapped calculatable is not an
      /// IIORegion, or when the manager returns null overrides.
      /// </summary>
      protected IEnumerable<ICalculatable> GetCalculatableOverrides( ICalculatable calculatable )
      {
         if( IoRegionManager != null )
         {
            // The wrapper is unwrapped first so that an override registered on the underlying
            // region is found even when the child is a wrapper around it.
            var ioRegion = GetWrappedCalculatable( calculatable ) as IIORegion;
            if( ioRegion != null )
            {
               var overrides = IoRegionManager.GetCalculationOverrides( ioRegion );
               if( overrides != null )
               {
                  foreach( var o in overrides )
                  {
                     yield return o;
                  }
               }
            }
         }

      }

      /// <summary>
      /// Gets the real source calculatable, which might be difference to the given calculatable in case of back trace
      /// calculations in the <see cref="MathboardCalculationContext"/>.
      ///
      /// In this case the source is back traced to the calc object holding the last reverse-updated solve.
      /// </summary>
      /// <param name="calculatable"></param>
      /// <returns></returns>
      protected virtual ICalculatable GetWrappedCalculatable( ICalculatable calculatable )
      {
         var wrapper = calculatable as ICalculatableWrapper;
         // Only one level of wrapping is removed; a wrapper around another wrapper returns the
         // inner wrapper.
         return wrapper == null ? calculatable : wrapper.WrappedCalculatable;
      }
      #endregion

      #region Printing
      /// <summary>
      /// Gets or sets a value indicating whether this instance is in printing.
      /// </summary>
      /// <value>
      ///   <c>true</c> if this instance is in printing; otherwise, <c>false</c>.
      /// </value>
      /// <seealso cref="Valbeza.Controls.Core.IMathboardModel" />
      public virtual bool IsInPrinting { get; set; }
      #endregion
   }
}
