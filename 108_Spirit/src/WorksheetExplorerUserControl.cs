/*
 * Tracks the sort state of one column over a ListCollectionView that is supplied through a
 * dependency property. SortByNextOrder cycles that column through ascending, descending and
 * unsorted by replacing the view's sort descriptions. CurrentDirection reads the state back and
 * reports a direction only while the first sort description names this column. PropertyChanged
 * fires for CurrentDirection when this column re-sorts, when the collection is assigned, and when
 * the sort descriptions are reset elsewhere. This lets the other columns that share the view clear
 * their own indicators.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Valbeza;
using Valbeza.Controls.Worksheet;
using Valbeza.Core;

using System.ComponentModel;
using System.Windows.Data;

using System.Windows.Threading;


namespace Spirit
{
    /// <summary>
    /// CurrentDirection is the property name sent in PropertyChanged, and CurrentDirectionPath is
    /// its matching binding path.
    /// </summary>
    public static class PropertyNames
    {
        public const string CurrentDirection = "CurrentDirection";
        public static readonly PropertyPath CurrentDirectionPath = new PropertyPath(CurrentDirection);
    }

    public class ColumnViewModel : FrameworkElement, INotifyPropertyChanged
    {
        public ListCollectionView Collection
        {
            get { return (ListCollectionView)GetValue(CollectionProperty); }
            set { SetValue(CollectionProperty, value); }
        }

        public string ColumnDataName { get; set; }


        public void NotifySortOrderChanged()
        {
            FirePropertyChanged(PropertyNames.CurrentDirection);
        }

        /// <summary>
        /// The next direction is read before clearing, because CurrentDirection depends on the
        /// existing first sort description.
        /// </summary>
        public void SortByNextOrder()
        {
            var newDirection = GetNextSortDirection();
            // The handler is detached around Clear so that the Reset raised by clearing does not
            // send a second notification. The single NotifySortOrderChanged at the end covers it.
            var collection = Collection.SortDescriptions as INotifyCollectionChanged;
            if(collection != null)
                collection.CollectionChanged -= HandleCollectionSortOrderCleared;
            // At most one sort description is expected, since sorting is by a single column at a
            // time.
            DebugTools.DevAssert(Collection.SortDescriptions.Count < 2);
            Collection.SortDescriptions.Clear();
            if (collection != null)
                collection.CollectionChanged += HandleCollectionSortOrderCleared;
            // A null direction leaves the view unsorted after the clear.
            if (newDirection.HasValue)
                Collection.SortDescriptions.Add(new SortDescription(this.ColumnDataName, newDirection.Value));
            NotifySortOrderChanged();
        }

        public ListSortDirection? CurrentDirection
        {
            get
            {
                // Before any non-null collection is assigned, the result is null. If another
                // column holds the first sort description, the result is also null.
                if (this._isCollectionInitialized && DebugTools.AssertNotNull(Collection, "Unexpected situation, where collection was set, but still is null.").Passed)
                {
                    if (Collection.SortDescriptions.Count > 0 && Collection.SortDescriptions[0].PropertyName == ColumnDataName)
                        return Collection.SortDescriptions[0].Direction;
                }
                return null;
            }
        }


        /// <summary>
        /// Cycles null to Ascending, Ascending to Descending, and Descending to null. For example,
        /// three calls starting from an unsorted column give Ascending, then Descending, then null.
        /// </summary>
        private ListSortDirection? GetNextSortDirection()
        {
            ListSortDirection? direction = CurrentDirection;

            if (direction.HasValue)
            {
                switch (direction.Value)
                {
                    case ListSortDirection.Ascending:
                        return ListSortDirection.Descending;
                    case ListSortDirection.Descending:
                        return null;
                }
            }
            else
            { return ListSortDirection.Ascending; }

            // Reached only for a direction value that is neither Ascending nor Descending.
            DebugTools.FailAssertion("Unexpected value of 'CurrentDirection' property.");
            return null;
        }

        /// <summary>
        /// A Reset arrives when another column's SortByNextOrder clears the shared sort
        /// descriptions. This column then re-announces its direction, which is now null.
        /// </summary>
        private void HandleCollectionSortOrderCleared(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                NotifySortOrderChanged();
            }
        }
        #region Collection binding stuff

        public static readonly DependencyProperty CollectionProperty =
            DependencyProperty.Register("Collection", typeof(ListCollectionView), typeof(ColumnViewModel)
                                        , new PropertyMetadata(OnCollectionChanged));
        /// <summary>
        /// Set once a non-null collection has been assigned, and never cleared afterwards.
        /// </summary>
        private bool _isCollectionInitialized = false;

        /// <summary>
        /// A null new value returns before any subscription changes. Otherwise the Reset handler
        /// moves from the old view's sort descriptions to the new one's, and listeners are told to
        /// re-read CurrentDirection.
        /// </summary>
        private static void OnCollectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var vm = d as ColumnViewModel;
            if (DebugTools.AssertNotNull(vm).Failed)
                return;
            if (DebugTools.AssertNotNull(e.NewValue).Failed)
                return;
            vm._isCollectionInitialized = true;
            vm.NotifySortOrderChanged();

            if (e.OldValue != null)
            {
                var observed = (e.OldValue as ListCollectionView).SortDescriptions as INotifyCollectionChanged;
                if (observed != null) observed.CollectionChanged -= vm.HandleCollectionSortOrderCleared;

            }
            if (e.NewValue != null)
            {
                var observed = (e.NewValue as ListCollectionView).SortDescriptions as INotifyCollectionChanged;
                if (observed != null) observed.CollectionChanged += vm.HandleCollectionSortOrderCleared;
            }
        }

        #endregion

        #region INotifyPropertyChanged propertyChanged notification implementing

        public event PropertyChangedEventHandler PropertyChanged;
        private void FirePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
