/*
 * Hosts a grid of equation items and keeps their selection, keyboard navigation, focus state and
 * sizing together, while handing the decision to add or remove an item to a view model through
 * events. Adding goes from AddEquationByPosition or AddItem to FireRequestAddEquation, and the
 * subscribed view model is expected to call AddItemToLegend, which does the insertion. Removing
 * goes from an equation's RequestRemove to RequestRemoveItem, which picks a neighbour index and
 * raises EquationRemoved, and RemoveItemAt then does the removal. SelectedItemIndex and
 * MaxListWidth are shared by most members: the first is resolved from grid positions, and the
 * second drives MinWidth, MaxWidth, Width and, through the Width callback, the column count.
 */
using Valbeza.Calculation;
using Valbeza.Controls.Plots.Model;
using Valbeza.Controls.Core;
using Valbeza.Controls.Plots.Presenter;
using Valbeza.Controls.Plots.ViewModel;
using Valbeza.Undo;
using Valbeza.Wpf;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;

using Action = System.Action;

namespace Valbeza.Controls.Plots
{
    public partial class EquationList : PlotItem, IMathFormatForDeserialization, ISupportCustomInitialization
    {
        /// <summary>
        /// Cached so the dependency property registration below can name the owner type.
        /// </summary>
        private static readonly Type _typeOfThis = typeof(EquationList);

        /// <summary>
        /// Default for ItemMargin, in pixels, added once per equation in every width calculation
        /// below.
        /// </summary>
        private const uint ItemMarginDefault = 20;
        /// <summary>
        /// Created once in the constructor and kept in a field so the ViewModel setter can remove
        /// exactly the same delegate instance it added.
        /// </summary>
        private readonly RoutedEventHandler _focusChangeEventHandler;
        /// <summary>
        /// Margin to leave on the right side of each equation control so that we can see the entire equation
        /// </summary>
        public static readonly DependencyProperty ItemMarginProperty = DependencyProperty.Register(nameof(ItemMargin),
            typeof(uint), _typeOfThis, new PropertyMetadata(ItemMarginDefault, HandleItemsMarginChanged));

        private IEquationListViewModel _viewModel;
        /// <summary>
        /// Swapping the view model moves the add and remove event subscriptions and the focus
        /// handlers from the old instance to the new one.
        /// </summary>
        public IEquationListViewModel ViewModel
        {
            get => _viewModel;
            set
            {
                // Returning on the same instance keeps the handlers below from being subscribed
                // twice.
                if (ReferenceEquals(_viewModel, value))
                    return;

                if (_viewModel != null)
                {
                    RequestAddEquation -= _viewModel.HandleRequestAddEquation;
                    EquationRemoved -= _viewModel.HandleEquationRemoved;
                    RemoveHandler(GotFocusEvent, _focusChangeEventHandler);
                    RemoveHandler(LostFocusEvent, _focusChangeEventHandler);
                }

                _viewModel = value;

                if (_viewModel != null)
                {
                    RequestAddEquation += _viewModel.HandleRequestAddEquation;
                    EquationRemoved += _viewModel.HandleEquationRemoved;
                    // handledEventsToo is true, so focus events that child controls mark as
                    // handled still update the view model's focus flag.
                    AddHandler(GotFocusEvent, _focusChangeEventHandler, true);
                    AddHandler(LostFocusEvent, _focusChangeEventHandler, true);
                }
            }
        }

        /// <summary>
        /// A margin change forces a full width recalculation through the parameterless
        /// SetMinMaxWidth.
        /// </summary>
        private static void HandleItemsMarginChanged(DependencyObject dObj, DependencyPropertyChangedEventArgs eArgs)
        {
            ((EquationList)dObj).SetMinMaxWidth();
        }
        
        /// <summary>
        /// The number of pixels on the right/left of each equation control. This prevents the situation where the next equation is right up against the current one 
        /// and you can't easily tell where one ends and the next begins
        /// </summary>
        /// <seealso cref="ItemMarginProperty"/>
        public uint ItemMargin
        {
            // Stored as uint, so a margin can't be negative; it is widened to double when mixed
            // with pixel widths.
            get => (uint)GetValue(ItemMarginProperty);
            set => SetValue(ItemMarginProperty, value);
        }

        static EquationList()
        {
            // Overrides only the Width metadata for this type: the default stays NaN, meaning
            // auto, and every Width change now runs WidthListChanged to recompute the column
            // count.
            FrameworkElement.WidthProperty.OverrideMetadata(typeof(EquationList), new FrameworkPropertyMetadata(double.NaN, WidthListChanged));
        }

        /// <summary>
        /// Arguments are the index to insert at and the selected index at the moment of the
        /// request.
        /// </summary>
        public event Action<int, int> RequestAddEquation;

        public EquationList()
        {
            // The lambda reads ViewModel without a null check; the setter attaches it only while a
            // view model is present.
            _focusChangeEventHandler = (sender, routedEventArgs) => ViewModel.EquationListHasFocus = this.IsLogicalFocusWithin();
            RightDraggerVisibility = Visibility.Visible;
            InitializeComponent();
            BindCommands();
        }

        private void BindCommands()
        {
            // InsertRow adds a new equation next to the selection; the four navigation commands
            // each pair an execute handler with a CanExecute check.
            CommandBindings.Add(new CommandBinding(EquationCommands.InsertRow, HandleInsertItemToLegendCommand));
            CommandBindings.Add(new CommandBinding(EquationCommands.NavigateLeft, OnNavigateLeft, CanNavigateLeft));
            CommandBindings.Add(new CommandBinding(EquationCommands.NavigateRight, OnNavigateRight, CanNavigateRight));
            CommandBindings.Add(new CommandBinding(EquationCommands.NavigateUp, OnNavigateUp, CanNavigateUp));
            CommandBindings.Add(new CommandBinding(EquationCommands.NavigateDown, OnNavigateDown, CanNavigateDown));
        }

        /// <summary>
        /// Every CanExecute handler goes through SelectedItem, which indexes the children directly,
        /// so the list must hold at least one item with a valid SelectedItemIndex.
        /// </summary>
        private void CanNavigateDown(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanNavigate(SelectedItem.Equation, Direction.Down);
        }

        private void CanNavigateUp(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanNavigate(SelectedItem.Equation, Direction.Up);
        }

        private void CanNavigateRight(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanNavigate(SelectedItem.Equation, Direction.Right);
        }

        private void CanNavigateLeft(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanNavigate(SelectedItem.Equation, Direction.Left);
        }

        private void OnNavigateDown(object sender, ExecutedRoutedEventArgs e)
        {
            // Passes false for jump navigation, the only value for which
            // EquationControlNavigateOffOfEquation moves anything.
            EquationControlNavigateOffOfEquation(Direction.Down, false);
        }

        private void OnNavigateUp(object sender, ExecutedRoutedEventArgs e)
        {
            EquationControlNavigateOffOfEquation(Direction.Up, false);
        }

        private void OnNavigateRight(object sender, ExecutedRoutedEventArgs e)
        {
            EquationControlNavigateOffOfEquation(Direction.Right, false);
        }

        private void OnNavigateLeft(object sender, ExecutedRoutedEventArgs e)
        {
            EquationControlNavigateOffOfEquation(Direction.Left, false);
        }

        

        /// <summary>
        /// Returns the number of equations
        /// </summary>
        public int EquationCount => EquationListGrid.Children.Count;

        /// <summary>
        /// Returns the EquationListItem at the specified index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public EquationListItem GetItem(int index)
        {
            // Returns null if the child at that index is not an EquationListItem; an index outside
            // the children throws.
            return EquationListGrid.Children[index] as EquationListItem;
        }

        /// <summary>
        /// Returns all of the children equations
        /// </summary>
        public IEnumerable<IPlotEquation> Equations => EquationListGrid.Children.Cast<EquationListItem>().Select(item => item.Equation);

        /// <summary>
        /// The setter acts only on a real change: it relays out the grid and recomputes the width
        /// limits, since an auto Width is derived from Columns.
        /// </summary>
        internal int Columns
        {
            get => EquationListGrid.Columns;
            set
            {
                if (EquationListGrid.Columns != value)
                {
                    EquationListGrid.Columns = value;
                    EquationListGrid.InvalidateMeasure();
                    SetMinMaxWidth();
                }
            }
        }

        /// <summary>
        /// Max width in pixels that an equation can be in the equation list.
        /// Example: The max width of the list contents is 1450 pixels because of equation #5 (at index 4) and you are calling this on equation #6 (at index 5).
        ///          Despite equation #6 only being 400 pixels wide, it will still return 1450 because that's the most space that equation #6 could possibly use on screen.
        ///          Useful if you wanted to do something like right align all the equations for instance.
        /// </summary>
        internal double MaxListWidth { get; set; }

        /// <summary>
        /// Max height in pixels that an equation can be in the equation list.
        /// </summary>
        internal double MaxListHeight { get; set; }
        /// <summary>
        /// Set only through ChangeSelectedItem, which stores -1 when the item can't be found in the
        /// grid.
        /// </summary>
        public int SelectedItemIndex { get; private set; }
        public EquationListItem SelectedItem => EquationListGrid.Children[SelectedItemIndex] as EquationListItem;
        

        /// <summary>
        /// Focuses equation i first, then sends the start or end command targeted at that equation
        /// so its caret lands on the chosen edge.
        /// </summary>
        private void MoveToEquation(int i, bool shouldMoveToEnd)
        {
            (this[i]).DelegateFocus();
            if (shouldMoveToEnd)
                EquationCommands.NavigateToEquationEnd.Execute(null, (IInputElement)this[i]);
            else
                EquationCommands.NavigateToEquationStart.Execute(null, (IInputElement)this[i]);
            ChangeSelectedItem(EquationListGrid.Children[SelectedItemIndex] as EquationListItem);
        }

        public void MoveToEquationStart(int i)
        {
            MoveToEquation(i, false);
        }

        public void MoveToEquationEnd(int i)
        {
            MoveToEquation(i, true);
        }

        /// <summary>
        /// An index counts as active only when it equals the stored selection index.
        /// </summary>
        public bool IsItemActive(int indexToCheck)
        {
            return SelectedItemIndex == indexToCheck;
        }
        
        /// <summary>
        /// Skipped until MaxListWidth is known, because the grid's column count depends on equation
        /// widths; after that, the grid reports how many columns fit the new width and the Columns
        /// setter applies it only if it differs.
        /// </summary>
        private static void WidthListChanged(DependencyObject dObj, DependencyPropertyChangedEventArgs eArgs)
        {
            var equationList = dObj as EquationList;
            var width = (double)eArgs.NewValue;

            if (equationList == null || equationList.MaxListWidth <= 0)
                return;

            equationList.Columns = equationList.EquationListGrid.AdjustNumberOfColumnsToWidth(width);
        }

        /// <summary>
        /// Doesn't insert anything itself; it raises the request and returns whatever SelectedItem
        /// is once the handlers have run, which is the new item only if a handler inserted it
        /// through AddItemToLegend.
        /// </summary>
        private EquationListItem AddItem(int addedItemIndex)
        {
            FireRequestAddEquation(addedItemIndex);
            return SelectedItem;
        }

        internal IEquationListItem AddItemToLegend(int index, IEquationListItem equationListItem, bool focus)
        {
            // A null item means a fresh item holding an equation built by GetNewEquation.
            var newEquationListItem = equationListItem ?? new EquationListItem { Equation = GetNewEquation() };
            // Focus is posted at Loaded priority so it runs after the item has been inserted and
            // laid out.
            if(focus)
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() => newEquationListItem.Equation.DelegateFocus()));
            // Subscribes before inserting, so size and focus changes raised during the first
            // layout are already handled; the cast below requires the item to be a UIElement.
            RegisterToEvents(newEquationListItem);
            EquationListGrid.Children.Insert(index, (UIElement)newEquationListItem);
            SetMinMaxWidth();
            // Selects the inserted item; anything that is not an EquationListItem yields an index
            // of -1.
            ChangeSelectedItem(newEquationListItem as EquationListItem);
            return newEquationListItem;
        }

        private IPlotEquation GetNewEquation()
        {
            // EquationItemWOUnit chooses between the two equation types; custom initialization and
            // the deserialization formats are copied onto the new equation only when they are set
            // here.
            var equation = !EquationItemWOUnit
                ? new PlotEquation { ViewModel = new PlotEquationViewModelBase() }
                as IPlotEquation
                : new PlotEquationWOUnit();
            if (InCustomInitialization)
            {
                equation.InCustomInitialization = InCustomInitialization;
            }
            if (DeserializeMathFormat != null)
            {
                equation.DeserializeMathFormat = DeserializeMathFormat;
            }
            if (DeserializeLabeledIdFormat != null)
            {
                equation.DeserializeLabeledIdFormat = DeserializeLabeledIdFormat;
            }

            return equation;
        }

        public bool InCustomInitialization { get; set; }

        public bool EquationItemWOUnit { get; set; }

        /// <summary>
        /// Must stay the exact mirror of UnregisterFromEvents, which RemoveItemAt calls before
        /// taking an item out of the grid; an item that misses one of them keeps handlers on this
        /// list.
        /// </summary>
        private void RegisterToEvents(IEquationListItem equationListItem)
        {
            var plotEquation = equationListItem.Equation;
            equationListItem.ItemChange += EquationListItemItemChange;
            if (plotEquation != null)
            {
                plotEquation.RequestRemove += EquationControlRequestRemove;
                var scaling = plotEquation as IPlotEquationScaled;
                if (scaling != null)
                {
                    scaling.ScalingChanged += ScalingChanged;
                }
            }
            var element = equationListItem.Equation as FrameworkElement;
            if (element != null)
            {
                element.SizeChanged += EquationControlSizeChanged;
                element.IsKeyboardFocusWithinChanged += OnIsKeyboardFocusWithinChanged;
            }
        }

        private void UnregisterFromEvents(IEquationListItem equationListItem)
        {
            var plotEquation = equationListItem.Equation;
            equationListItem.ItemChange -= EquationListItemItemChange;
            if (plotEquation != null)
            {
                plotEquation.RequestRemove -= EquationControlRequestRemove;
                var scaling = plotEquation as IPlotEquationScaled;
                if (scaling != null)
                {
                    scaling.ScalingChanged -= ScalingChanged;
                }
            }
            var element = equationListItem.Equation as FrameworkElement;
            if (element != null)
            {
                element.SizeChanged -= EquationControlSizeChanged;
                element.IsKeyboardFocusWithinChanged -= OnIsKeyboardFocusWithinChanged;
            }
        }
        /// <summary>
        /// Scaling is shown only while keyboard focus is somewhere inside this list.
        /// </summary>
        private void ScalingChanged(IPlotEquationScaled eq)
        {
            if (eq != null)
            {
                eq.ShowOrHideScaling(IsKeyboardFocusWithin);
            }
        }
        
        /// <summary>
        /// Attached to every equation element, so a focus change in any one of them refreshes
        /// scaling on all PlotEquation items, not just the sender.
        /// </summary>
        private void OnIsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            EquationListItemsEnumerable.Each(item =>
            {
                var eq = item.Equation as PlotEquation;
                if(eq != null) eq.ShowOrHideScaling(IsKeyboardFocusWithin);
            });
            // ActiveEquationChanged is raised only on entering focus, with the equation element
            // that sent the change.
            if (IsKeyboardFocusWithin)
            {
                FireActiveEquationChanged(sender as IPlotEquation);
            }
        }

        public event Action<IPlotEquation> ActiveEquationChanged;
        private void FireActiveEquationChanged(IPlotEquation equationControl)
        {
            if (ActiveEquationChanged != null)
            {
                ActiveEquationChanged(equationControl);
            }
        }

        /// <summary>
        /// Places the equation next to the selection; an empty or null expression leaves the new
        /// equation as created.
        /// </summary>
        private void AddItem(string sExpression)
        {
            var item = AddEquationByPosition();
            if (!string.IsNullOrEmpty(sExpression))
            {
                item.Equation.EquationSExpression = sExpression;
            }
        }

        private IPlotEquation AddItem(XmlNode xmlNode)
        {
            // Always appends, since EquationCount is the index past the last item.
            var item = AddItem(EquationCount);
            
            if (xmlNode != null)
            {
                item.Equation.SetRegionXmlNode(xmlNode);
            }
            return item.Equation;
        }

        private void FireRequestAddEquation(int index)
        {
            if (RequestAddEquation != null)
            {
                // The current selection is passed along so the handler can see where the request
                // came from.
                RequestAddEquation(index, SelectedItemIndex);
            }
        }

        private void EquationListItemItemChange(EquationListItem equationListItem)
        {
            ChangeSelectedItem(equationListItem);
        }

        /// <summary>
        /// The selection is stored as a position, so it has to be resolved again whenever items are
        /// inserted or removed before it.
        /// </summary>
        private void ChangeSelectedItem(EquationListItem equationListItem)
        {
            SelectedItemIndex = EquationListGrid.Children.IndexOf(equationListItem);
        }

        /// <summary>
        /// Returns the index of the specified IPlotEquation
        /// </summary>
        /// <param name="plotEquation"></param>
        /// <returns></returns>
        public int IndexOf(IPlotEquation plotEquation)
        {
            var equationListItems = EquationListGrid.Children;
            var equationCount = equationListItems.Count;
            for (var i = 0; i < equationCount; i++)
            {
                var equationListItem = equationListItems[i] as IEquationListItem;
                if (equationListItem != null && equationListItem.Equation == plotEquation)
                {
                    return i;
                }
            }
            return -1;
        }

        internal void RequestRemoveItem(EquationListItem equationListItem, Direction direction)
        {
            // The last remaining item is never removed; its equation is cleared through the
            // command buffer instead, and only when it is not already empty.
            if (EquationListGrid.Children.Count == 1)
            {
                if (!equationListItem.Equation.IsPlotEquationEmpty)
                {
                    CommandBuffer.Execute(new ClearPlotEquationCommand(equationListItem.Equation));
                }

                return;
            }

            var selectedIndex = EquationListGrid.Children.IndexOf(equationListItem);
            // Left, or removing the last item, moves the focus target to the previous index unless
            // the selection is at 0; otherwise the same index is used, which after removal holds
            // the following item. Example: with three items, removing index 2 gives (2, 1);
            // removing index 1 to the right gives (1, 1), and old item 2 becomes index 1.
            if (direction == Direction.Left || (selectedIndex == EquationListGrid.Children.Count - 1))
            {
                if (SelectedItemIndex != 0)
                {
                    FireEquationRemoved(equationListItem, selectedIndex, selectedIndex - 1, direction);
                    return;
                }
            }
            FireEquationRemoved(equationListItem, selectedIndex, selectedIndex, direction);
        }

        private void EquationControlRequestRemove(object sender, Direction direction)
        {
            if(!(sender is IPlotEquation))
                return;
            // GetEquationListItem uses First, so the sender must belong to this list or the call
            // throws.
            var item = GetEquationListItem((IPlotEquation)sender);
            RequestRemoveItem(item, direction);
        }

        /// <summary>
        /// indexOfPreviousItem is read after removal, matching the indices RequestRemoveItem chose.
        /// Unregistering comes first so the removed equation no longer reaches this list's
        /// handlers.
        /// </summary>
        internal EquationListItem RemoveItemAt(int itemToDeleteIndex, int indexOfPreviousItem, Direction direction)
        {
            var itemToDelete = GetItem(itemToDeleteIndex);
            UnregisterFromEvents(itemToDelete);
            EquationListGrid.Children.RemoveAt(itemToDeleteIndex);
            // The removed equation may have been the widest, so the parameterless overload rescans
            // every width.
            SetMinMaxWidth();           
            ChangeSelectedItem(GetItem(indexOfPreviousItem));
            this[indexOfPreviousItem].DelegateFocus();
            // Coming from the right (Left) puts the caret at the end of the neighbour; Right puts
            // it at the start.
            if (direction == Direction.Left)
            {
                EquationCommands.NavigateToEquationEnd.Execute(Direction.Right, (IInputElement)this[SelectedItemIndex]);
            }
            if (direction == Direction.Right)
            {
                EquationCommands.NavigateToEquationStart.Execute(null, (IInputElement)this[SelectedItemIndex]);
            }
            // The removed item is returned so the caller can keep it.
            return itemToDelete;
        }

        /// <summary>
        /// Arguments: the equation to remove, its index, the index to select after removal, and the
        /// direction.
        /// </summary>
        public event Action<IPlotEquation, int, int, Direction> EquationRemoved;
     
        private void FireEquationRemoved(EquationListItem equation, int deletedItemIndex, int priviousItemIndex, Direction direction)
        {
            if (EquationRemoved != null)
            {
                EquationRemoved(equation.Equation, deletedItemIndex, priviousItemIndex, direction);
            }
        }

        private void EquationControlSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Passing the old and new width lets SetMinMaxWidth choose between a full rescan and
            // simply growing.
            SetMinMaxWidth(e.PreviousSize.Width, e.NewSize.Width);
        }
        
        /// <summary>
        /// Calling with (MaxListWidth, 0) always meets the rescan condition: if MaxListWidth is
        /// positive then previous equals it and 0 is smaller, and if it is 0 the second test holds.
        /// </summary>
        private void SetMinMaxWidth()
        {
            SetMinMaxWidth(MaxListWidth, 0);
        }

        /// <summary>
        /// Sets Width to the sum of all equation widths plus one margin each, so WidthListChanged
        /// can fit every equation on one row. Example: widths 100 and 150 with margin 20 give 100 +
        /// 150 + 40 = 290.
        /// </summary>
        public void ArrangeEquationsHorizontally()
        {
            if (MaxListWidth == 0)
            {
                SetMinMaxWidth();
            }
            double sumEquationWidths = 0;
            // A collapsed control has an ActualWidth of 0, so each equation is measured against
            // infinite space and its desired width is used instead.
            if (Visibility == Visibility.Collapsed)
            {
                var size = new Size(double.PositiveInfinity, double.PositiveInfinity);
                foreach (var item in EquationListGrid.Children.OfType<EquationListItem>())
                {
                    var equation = (FrameworkElement)item.Equation;
                    equation.Measure(size);
                    sumEquationWidths += equation.DesiredSize.Width;
                }
                sumEquationWidths += EquationCount * ItemMargin;
            }
            else
            {
                sumEquationWidths = EquationListGrid.Children.OfType<EquationListItem>().Sum(item => item.Equation.ActualWidth) + EquationCount * ItemMargin;
            }
            Width = sumEquationWidths;
        }

        /// <summary>
        /// An empty list leaves every width value as it was.
        /// </summary>
        private void SetMinMaxWidth(double previousWidth, double newWidth)
        {
            if (EquationListGrid.Children.OfType<EquationListItem>().IsNullOrEmpty())
            {
                return;
            }

            // A full rescan runs when the widest equation shrank or no width is known yet.
            // Example: widest 300, margin 20, four equations, two columns: MaxWidth is 4 × 320 =
            // 1280, MinWidth 320, and an auto Width becomes 2 × 320 = 640.
            if ((previousWidth == MaxListWidth && newWidth < MaxListWidth) || MaxListWidth == 0)
            {
                MaxListWidth = EquationListGrid.Children.OfType<EquationListItem>().Max(item => item.Equation.ActualWidth);
                MaxWidth = EquationCount * (MaxListWidth + ItemMargin);
                EquationListGrid.MaxWidth = MaxWidth;
                // Width is written only while it is NaN (auto); once it holds a value, these
                // branches leave it alone and only the limits change.
                if (double.IsNaN(Width))
                {
                    Width = Columns * (MaxListWidth + ItemMargin);
                }
                MinWidth = MaxListWidth + ItemMargin;
            }

            // Growth beyond the current widest just adopts the new width without a rescan;
            // continuing the example, 350 gives MaxWidth 4 × 370 = 1480 and MinWidth 370.
            if (newWidth > MaxListWidth)
            {
                MaxListWidth = newWidth;
                if (double.IsNaN(Width))
                {
                    Width = Columns * (MaxListWidth + ItemMargin);
                }
                MaxWidth = EquationCount * (MaxListWidth + ItemMargin);
                EquationListGrid.MaxWidth = MaxWidth;
                MinWidth = MaxListWidth + ItemMargin;
            }
        }

        private bool CanNavigate(IPlotEquation equation, Direction direction)
        {
            // The first item blocks Left and Up and the last blocks Right and Down; a single item
            // is both, so every direction is refused.
            if (equation.Equals(this[0]))
            {
                if (direction == Direction.Left || direction == Direction.Up)
                {
                    return false;
                }
            }
            if (equation.Equals(this[EquationCount - 1]))
            {
                if (direction == Direction.Right || direction == Direction.Down)
                {
                    return false;
                }
            }
            return true;
        }

        private void EquationControlNavigateOffOfEquation(Direction direction, bool isJumpNavigation)
        {
            if (!isJumpNavigation)
            {
                // Left and Right step one index at a time in child order; Up and Down jump a whole
                // row of Columns. Example: with 3 columns and selection 4, Up goes to 1, and Down
                // goes to 7 only when there are at least eight items.
                if (direction == Direction.Right && SelectedItemIndex != EquationCount - 1)
                {
                    MoveToEquationStart(SelectedItemIndex + 1);
                    return;
                }
                if (direction == Direction.Left && SelectedItemIndex != 0)
                {
                    MoveToEquationEnd(SelectedItemIndex - 1);
                    return;
                }

                if (direction == Direction.Up && SelectedItemIndex - Columns >= 0)
                {
                    MoveToEquationStart(SelectedItemIndex - Columns);
                    return;
                }

                if (direction == Direction.Down && SelectedItemIndex + Columns <= EquationCount - 1)
                {
                    MoveToEquationStart(SelectedItemIndex + Columns);
                }
            }
        }

        public IPlotEquation this[int itemIndex]
        {
            // A hard cast: a child that isn't an EquationListItem throws here.
            get { return ((EquationListItem) EquationListGrid.Children[itemIndex]).Equation; }
        }

        private EquationListItem GetEquationListItem(IPlotEquation plotEquation)
        {
            // Throws if no item holds the equation.
            return EquationListItemsEnumerable.First(item => item.Equation == plotEquation);
        }

        private IEnumerable<EquationListItem> EquationListItemsEnumerable
        {
            get
            {
                // Cast requires every child to be an EquationListItem.
                return EquationListGrid.Children.Cast<EquationListItem>();
            }
        }

        public void AddTraceToEquation(IPlotTrace trace, IPlotEquation plotEquation)
        {
            // Trace changes go to the item that holds the given equation, which must belong to
            // this list.
            GetEquationListItem(plotEquation).AddTrace(trace);
        }

        public void AddTraceToEquation(IPlotTrace trace, IPlotEquation plotEquation, int index)
        {
            GetEquationListItem(plotEquation).AddTrace(trace, index);
        }

        public void RemoveTraceFromEquation(int traceIndex, IPlotEquation plotEquation)
        {
            GetEquationListItem(plotEquation).RemoveTrace(traceIndex);
        }

        public void AddEquation(string expression)
        {
            AddItem(expression);
        }

        public IPlotEquation AddEquation(XmlNode xmlNode)
        {
            return AddItem(xmlNode);
        }

        /// <summary>
        /// Inserts directly, without raising RequestAddEquation, and doesn't take focus.
        /// </summary>
        public IEquationListItem AddEquation(int index)
        {
            return AddItemToLegend(index, null, false);
        }

        public EquationListItem AddEquationByPosition()
        {
            // An empty list always inserts at 0.
            if (EquationCount == 0)
            {
                return AddItem(0);
            }
            // With the caret at the left edge of a selected equation that isn't the "@PLACEHOLDER"
            // expression, the new item goes before it and pushes it one position right; otherwise
            // it goes after it.
            if (this[SelectedItemIndex].AtLeftEdge && this[SelectedItemIndex].Expression.EquationSExpression != "@PLACEHOLDER")
            {
                return AddItem(SelectedItemIndex);
            }
            return AddItem(SelectedItemIndex + 1);
        }

        private bool ContainsLabels
        {
            get
            {
                var isLabelFound = false;
                // ORs the flag over every EquationListItem child and skips other children.
                foreach (UIElement equationListItem in EquationListGrid.Children)
                {
                    if (equationListItem is EquationListItem)
                    {
                        isLabelFound |= (equationListItem as EquationListItem).ContainsLabels;
                    }
                }
                return isLabelFound;
            }
        }

        private void HandleInsertItemToLegendCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Insertion is refused while any item contains labels; focus on the new item is
            // deferred until it has loaded.
            if (!ContainsLabels)
            {
                var item = AddEquationByPosition();
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() => item.Equation.DelegateFocus()));
            }
        }

        /// <summary>
        /// Hidden from designer serialization; GetNewEquation hands these formats to every equation
        /// it creates while they are set.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IMathFormat DeserializeMathFormat { get; set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDictionary<IdLabels, ExtendedFont> DeserializeLabeledIdFormat { get; set; }
    }
}
