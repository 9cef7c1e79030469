using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Whiteboard;
using Valbeza.Core;
using Valbeza.Wpf;

namespace Valbeza.Controls.Worksheet
{
    public partial class HeaderFooterControl : WhiteboardControl, IHeaderFooterControl
    {
        /// <summary>
        /// Static readonly fields are assigned in the static constructor, which sets _typeOfThis
        /// before any registration uses it as the owner type.
        /// </summary>
        private static readonly Type _typeOfThis;
        public static readonly DependencyProperty PageNumberProperty;
        public static readonly DependencyProperty TextFormatProperty;

        public int PageNumber
        {
            get => (int)GetValue(PageNumberProperty);
            set => SetValue(PageNumberProperty, value);
        }

        //
        // Summary:
        //     The role of the HeaderFooter (Header1, Header2, Footer1, etc., or None)
        //
        public HeaderFooterRole Role { get; }

        //
        // Summary:
        //     Returns true if this HeaderFooter is a Header, i.e. Role is Header1 or Header2
        //
        public bool IsHeader => Role.IsHeaderRole();

        //
        // Summary:
        //     Returns true if this HeaderFooter is a Footer, i.e. Role is Footer1 or Footer2
        //
        public bool IsFooter => Role.IsFooterRole();

        public TextFormat TextFormat
        {
            get => (TextFormat)GetValue(TextFormatProperty);
            set => SetValue(TextFormatProperty, value);
        }

        /// <summary>
        /// The explicit interface member exposes the WPF Margin, so interface callers read the same
        /// value that HandleMarginChanged copies into the view model.
        /// </summary>
        Thickness IHeaderFooterControl.Margin => base.Margin;

        /// <summary>
        /// Width and Height start as NaN in WPF until they are set, so BodySize can hold NaN
        /// dimensions before layout values are assigned.
        /// </summary>
        public Size BodySize => new Size(Width, Height);

        public event Action<Direction, bool> NavigateOutOfHeaderFooter = delegate{ };

        /// <summary>
        /// These events start with an empty delegate, so raising them with no subscriber does
        /// nothing.
        /// </summary>
        public event Action<IPageNumberControl> PageNumberControlMoved = delegate{ };
        public event Action<bool> PageNumberControlActivated = delegate{ };
        public event PropertyChangedEventHandler PropertyChanged = delegate{ };

        private IHeaderFooterViewModel HFViewModel => ViewModel as IHeaderFooterViewModel;

        public ICommonContentsContainer CommonContents => HeaderFooterContainer.CommonItemsCanvas;

        static HeaderFooterControl()
        {
            _typeOfThis = typeof(HeaderFooterControl);
            PageNumberProperty = DependencyProperty.Register("PageNumber", typeof(int), _typeOfThis);
            // Overriding metadata here makes every Margin change, including those from styles,
            // reach the view model.
            MarginProperty.OverrideMetadata(_typeOfThis, new FrameworkPropertyMetadata(HandleMarginChanged));
            WidthProperty.OverrideMetadata(_typeOfThis, new FrameworkPropertyMetadata(HandleBodySizeChanged));
            HeightProperty.OverrideMetadata(_typeOfThis, new FrameworkPropertyMetadata(HandleBodySizeChanged));
            TextFormatProperty = TextFormat.TextFormatProperty.AddOwner(_typeOfThis);
        }

        private static void HandleMarginChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var headerFooterControl = d as HeaderFooterControl;
            if (headerFooterControl == null)
            {
                return;
            }
            headerFooterControl.HFViewModel.Margin = (Thickness)e.NewValue;
        }

        /// <summary>
        /// Width and Height share this callback, and listeners only ever see the combined BodySize
        /// change.
        /// </summary>
        private static void HandleBodySizeChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
        {
            DebugTools.DevAssert(args.Property.Name == "Width" || args.Property.Name == "Height");

            var headerFooterControl = depObj as HeaderFooterControl;
            if (headerFooterControl != null)
            {
                headerFooterControl.FirePropertyChanged("BodySize");
            }
        }

        /// <summary>
        /// Initializes a new HeaderFooterControl instance
        /// </summary> 
        /// <param name="handleUserInput">Whether this control should handle user input by default</param>
        /// <param name="role">The role of this HeaderFooter</param>
        public HeaderFooterControl(bool handleUserInput = true, HeaderFooterRole role = HeaderFooterRole.None)
            : this(new WhiteboardModel(), handleUserInput, null, role)
        {
            // The default of None exists only so the parameter can be optional; callers are
            // expected to pass a real role, and this is asserted.
            DebugTools.DevAssert(role != HeaderFooterRole.None);
        }

        //
        // simple constructor that specifies the grid cell size to use in a control
        //
        public HeaderFooterControl(Size? gridCellSize, HeaderFooterRole role) 
            : this(new WhiteboardModel(), true, gridCellSize, role)
        {

        }

        private HeaderFooterControl(IWhiteboardModel model, bool handleUserInput, Size? gridCellSize, HeaderFooterRole role)
            : base(new HeaderFooterViewModel(model, handleUserInput, gridCellSize))
        {
            // Role is get-only, so the constructor is the only place it can be set.
            Role = role;
            InitializeComponent();

            // These handlers relay the view model's events so that subscribers attach to the
            // control, not to its view model.
            HFViewModel.NavigateOutOfHeaderFooter += (direction, navigateByPage) => NavigateOutOfHeaderFooter(direction, navigateByPage);
            HFViewModel.PageNumberControlMoved += item => PageNumberControlMoved(item);
            HFViewModel.PageNumberControlActivated += isActive => PageNumberControlActivated(isActive);

            // PageDown and PageUp are mapped to the page-move editing commands, which let the user
            // navigate page by page from inside a header or footer.
            InputBindings.Add(new KeyBinding(EditingCommands.MoveDownByPage, Gestures.PageDown));
            InputBindings.Add(new KeyBinding(EditingCommands.MoveUpByPage, Gestures.PageUp));

            // These properties can get picked up from a resource template and we don't want that
            // spacing is handled higher up the tree, so turn it off here
            ClearValue(EquationControl.DisplayNumberFormatProperty);
            ClearValue(EquationControl.ResultMatrixFormatProperty);

            // The header or footer is always marked as being on a visible page.
            this.SetIsOnVisiblePage(true);
            RequestBringIntoView += OnRequestBringIntoView;
        }

        // Only fire the event if we're bringing a page into view.
        // Otherwise, when things are rearranged internally, the event can fire up into the top of the control.
        private void OnRequestBringIntoView(object sender, RequestBringIntoViewEventArgs args)
        {
            // Only a section that is not flagged for bringing into view gets swallowed; any other
            // target keeps bubbling.
            if (args.TargetObject is IWorksheetPageSection section && !section.GetIsBringToView())
            {
                args.Handled = true;
            }
        }

        public void HandleDirectionalMove(Direction direction)
        {
            // Directional moves always leave the header or footer by line, never by page.
            NavigateOutOfHeaderFooter(direction, false);
        }

        public void MoveItemsBy(IEnumerable<IWhiteboardItem> items, Vector offset)
        {
            (new WhiteboardViewModel.MoveItemsCommand(base.ViewModel, offset, false, items)).Execute();
        }

        public bool HandleDelete()
        {
            return HFViewModel.WorksheetHandleDelete();
        }

        public void UpdateItemLocationsAfterGridSizeChanged(Size oldGridCellSize)
        {
            HFViewModel.UpdateItemLocationsAfterGridSizeChanged(oldGridCellSize);
        }

        private void FirePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected override void ViewModelPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModelPropertyChangedHandler(sender, e);

            // WhiteboardControl fires itemlocationschanged, which the WBW treats as if the model
            // changed.
            // AnyPropertyChanged - NO
            // ModelPropertyChanged - NO
            // ViewModelPropertyChanged - YES
            // ItemLocationsChanged - YES
            // We don't want that behavior here.

            if (e.PropertyName == "ActiveDescendant" || e.PropertyName == "SelectedDescendants")
            {
                // Only these two names are re-raised, and every other view model change stays
                // inside this control.
                FirePropertyChanged(e.PropertyName);
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            ViewModel.PropertyChanged -= ViewModelPropertyChangedHandler;
        }

        /// <summary>
        /// Is <paramref name="worksheetPage"/> the worksheetPage to which this HeaderFooterControl belongs.
        /// </summary>
        /// <param name="worksheetPage"></param>
        /// <returns></returns>
        public bool IsAssociatedWithPage(IWorksheetPage worksheetPage)
        {
            // Pages are matched by page number alone, and a null page never matches.
            if (worksheetPage == null)
            {
                return false;
            }
            return worksheetPage.PageNumber == this.PageNumber;
        }
    }

}
