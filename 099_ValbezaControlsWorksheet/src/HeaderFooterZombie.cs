using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Valbeza.Controls.Core;
using Valbeza.Core;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// Zombie of a header/footer; allows the item to hop across boundaries.
    /// </summary>
    public partial class HeaderFooterZombie : ItemsControl, IHeaderFooterZombie
    {
        /// <summary>
        /// Owner type used when registering dependency properties.
        /// </summary>
        private static readonly Type _typeOfThis = typeof(HeaderFooterZombie);

        #region Dependency Properties

        /// <summary>
        /// The PageNumber property has no default given, so it takes the int default of 0 until a
        /// page number is set.
        /// </summary>
        public static readonly DependencyProperty PageNumberProperty =
            DependencyProperty.Register("PageNumber", typeof(int), _typeOfThis);

        #endregion

        private readonly IHeaderFooterZombieViewModel _viewModel;
        private SnappableZombieItemHelper _snappableHelper;

        /// <summary>
        /// RenderTarget is null until the template is applied. It is taken from the PART_Content
        /// element in the template, and it is null if that element is absent.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            RenderTarget = (UIElement)base.Template.FindName("PART_Content", this);
        }

        /// <summary>
        /// Gets/sets the page number that goes with this worksheet page.
        /// </summary>
        public int PageNumber
        {
            get => (int)GetValue(PageNumberProperty);
            set => SetValue(PageNumberProperty, value);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="headerFooter">Item to manage zombie for</param>
        public HeaderFooterZombie(IHeaderFooterControl headerFooter)
        {
            // The view model is created after InitializeComponent and assigned as the DataContext
            // before the snapping helper is made, so bindings resolve against it.
            InitializeComponent();
            _viewModel = new HeaderFooterZombieViewModel(headerFooter);
            DataContext = _viewModel;
            // The helper owns the RenderTarget storage, so RenderTarget cannot be used before this
            // line runs.
            _snappableHelper = SnappableZombieItemHelper.Create(this, true);
        }

        /// <summary>
        /// Each thread maintains its own instance of the visual brush because of the way
        /// visual brush's render target gets created and deleted.
        /// If you use the same visual brush with two different render context targets, then
        /// you get some ugly error messages on exit because the render context target is looking for
        /// visuals that have been deleted.
        /// Reset the visual brush on the main thread.
        /// </summary>
        public void ResetVisualBrush()
        {
            _viewModel.ResetVisualBrush();
        }

        /// <summary>
        /// Restore the visual brush used by the render thread after it has been reset by
        /// the main thread.
        /// </summary>
        public void RestoreVisualBrush()
        {
            _viewModel.RestoreVisualBrush();
        }

        /// <summary>
        /// Releases the helper and the view model.
        /// </summary>
        public void Dispose()
        {
            // The helper is disposed before the view model. Neither is checked for null, so
            // Dispose must only be called on a fully constructed instance.
            _snappableHelper.Dispose();
            _viewModel.Dispose();
        }

        /// <summary>
        /// Shows on the screen.
        /// </summary>
        public void Show()
        {
            Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Collapses from being visible on the screen.
        /// </summary>
        public void Collapse()
        {
            Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Subscribe to event that will let us known when the zombie has been initialized so the
        /// worksheet knows that it can put it on the rendering canvas.
        /// </summary>
        /// <param name="handler">Method that handles the event</param>
        public void SubscribeToZombieIsInitialized(Action handler)
        {
            // Subscribing and unsubscribing go straight to the view model's event, so each handler
            // added must be removed with this same instance to release it.
            if (_viewModel != null)
            {
                _viewModel.zombieIsInitialized += handler;
            }
        }

        /// <summary>
        /// Unsubscribe to event that will let us known when the zombie has been initialized.
        /// </summary>
        /// <param name="handler">Method that handles the event</param>
        public void UnsubscribeFromZombieIsInitialized(Action handler)
        {
            if (_viewModel != null)
            {
                _viewModel.zombieIsInitialized -= handler;
            }
        }

        /// <summary>
        /// Checks to see if this zombie is currently associated with the WorksheetPage instance that's passed in.
        /// </summary>
        /// <param name="worksheetPage">The WorksheetPage for comparison.</param>
        /// <returns>True if this zombie is in the WorksheetPage passed in. False otherwise.</returns>
        public bool IsAssociatedWithPage(IWorksheetPage worksheetPage)
        {
            if (worksheetPage == null) { return false; }
            // Matches by reference against all four header and footer slots, so one zombie counts
            // as associated with a page if it sits in any of them.
            return worksheetPage.HeaderZombie == this ||
                   worksheetPage.FooterZombie == this ||
                   worksheetPage.FirstPageHeaderZombie == this ||
                   worksheetPage.FirstPageFooterZombie == this;
        }

        #region IZombie Interface Implementation

        /// <summary>
        /// Gets the portion of the view that gets rendered to the image. Pretty likely that this is
        /// going to be the largest child of the SnappableObject's Derived Control.
        /// Initialized to null, but gets filled in when OnApplyTemplate is called.
        /// </summary>
        public UIElement RenderTarget
        {
            get => _snappableHelper.RenderTarget;
            private set => _snappableHelper.RenderTarget = value;
        }

        public ISnapToPixelHelper SnappingHelper => _snappableHelper;

        /// <summary>
        /// Gets a facade to the Item to Zombie GeneralTransform that allows the real zombie
        /// and the PreferredZombie to have points map to each other. Use
        /// TransformToDescendant to avoid overflow issues. Use the inverted GeneralTransform to
        /// do the mapping properly.
        /// </summary>
        public GeneralTransform ItemToZombieTransform => _viewModel.ItemToZombieTransform;

        public IMaybeHasPointThatSnapsToPixel SnapsToPixelItem => _viewModel.SnapsToPixelItem;

        #endregion
    }
}
