/*
 * Stands in for a whiteboard item on a page other than the item's own. It shows a rectangle filled
 * with a visual brush of the item's element, plus an adorner that paints a brush of the item's
 * adorner layer, so the item's adornments appear on this page too. The constructor makes the
 * rectangle the control's content and the snapping helper's render target. It also hooks Loaded
 * and Visibility changes. Each load waits for the item manager's layout-updated callback, then
 * rebuilds the rectangle and adorner from ItemBounds, which must be set by then. Dispose unhooks
 * the visibility handler and raises a flag that every later update checks first.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Services;
using Valbeza.Core;
using Valbeza.Wpf;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// Rectangle-based placeholder control for one piece of an item; ZombieCreator positions and
    /// clips it through the item manager.
    /// </summary>
    public class WhiteboardItemZombie : ContentControl, IWhiteboardItemZombie
    {
        /// <summary>
        /// Holds the copied picture of the item; it is both the control's content and the surface
        /// the snapping helper renders to.
        /// </summary>
        readonly Rectangle _zombieRect;
        /// <summary>
        /// Replaced on every UpdateZombieRect that finds an adorner layer; stays null until then.
        /// </summary>
        ZombieAdorner _zombieAdorner;

        /// <summary>
        /// One cache shared by all zombies, filled lazily through ItemManager.
        /// </summary>
        static IWhiteboardItemManager _itemManager;

        private readonly IWhiteboardItem _item;
        private readonly FrameworkElement _itemElement;

        public static IWhiteboardItemManager ItemManager
        {
            get
            {
                // Keeps the cached manager while it reports IsConnected; otherwise it fetches a
                // fresh one from the service registry and caches that. A disconnected manager is
                // therefore swapped out on the next access.
                return _itemManager != null && _itemManager.IsConnected ? _itemManager
                    : (_itemManager = AppServiceRegistry.GetService<IWhiteboardItemManager>());
            }
        }

        public IWhiteboardItem Item
        {
            get { return _item; }
        }

        public WhiteboardItemZombie(IWhiteboardItem item)
        {
            _item = item;
            // The as-cast yields null when the item is not a FrameworkElement.
            _itemElement = item as FrameworkElement;
            // Null when the item does not implement IMaybeHasPointThatSnapsToPixel.
            SnapsToPixelItem = _item as IMaybeHasPointThatSnapsToPixel;

            _zombieRect = new Rectangle();

            _snappableHelper = SnappableZombieItemHelper.Create<WhiteboardItemZombie>(this, true);
            
            _snappableHelper.RenderTarget = _zombieRect;
            Content = _zombieRect;

            // WPF raises Loaded each time the control enters a visual tree, so each re-entry
            // schedules a fresh picture.
            Loaded += (sender, args) => HandleZombieLoaded();

            // The adorner lives in the adorner layer rather than under this control, so its
            // visibility is copied over by hand; Dispose removes this handler.
            DependencyPropertyChangeManager.AddPropertyChangedHandler(VisibilityProperty, this,
                                                                      HandleZombieVisibilityChanged);
        }

        void HandleZombieVisibilityChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (_zombieAdorner != null)
                _zombieAdorner.Visibility = Visibility;
        }

        public void ResetVisualBrush()
        {
            // After this, the rectangle and the adorner paint nothing until the next
            // UpdateZombieRect creates new brushes.
            _zombieRect.Fill = null;
            if (_zombieAdorner != null) _zombieAdorner.Visual = null;
        }

        public void Hide()
        {
            Visibility = Visibility.Hidden;
        }
        
        public void Show()
        {
            Visibility = Visibility.Visible;
        }

        // ReSharper disable AutoPropertyCanBeMadeGetOnly.Global
        // ReSharper disable MemberCanBePrivate.Global
        public Size ItemSize { get; set; }
        /// <summary>
        /// The item's descendant bounds in item coordinates, copied in by ZombieCreator; it sets
        /// the rectangle size and the region the brush copies.
        /// </summary>
        public Rect ItemBounds { get; set; }
        /// <summary>
        /// The item's own vertical alignment offset, used when converting page locations between
        /// item and zombie space.
        /// </summary>
        public double ItemVerticalAlignmentOffset { get; set; }
        // ReSharper restore AutoPropertyCanBeMadeGetOnly.Global
        // ReSharper restore MemberCanBePrivate.Global

        private void HandleZombieLoaded()
        {
            if (_isDisposed)
            {
                return;
            }
            // Defers until the item has laid out, so the brush captures its current rendering. The
            // disposed check is repeated inside because disposal can happen before the callback
            // runs.
            ItemManager.ExecuteOnLayoutUpdated(Item, () =>
            {
                if (!_isDisposed)
                {
                    UpdateZombieRect();
                }
            });
        }

        public void UpdateZombieRect()
        {
            if (_isDisposed)
            {
                return;
            }
            _zombieRect.Height = ItemBounds.Height;
            _zombieRect.Width = ItemBounds.Width;

            // The brush copies only the ItemBounds region of the item, so the fill matches the
            // rectangle's size.
            _zombieRect.Fill = ImageUtils.CreateVisualBrush(_itemElement, ItemBounds, false);
            var zombieAdornerLayer = AdornerLayer.GetAdornerLayer(_zombieRect);
            if (zombieAdornerLayer != null)
            {
                var adorners = zombieAdornerLayer.GetAdorners(_zombieRect);
                if (adorners != null)
                {
                    // Old adorners are removed first so repeated updates do not stack copies.
                    adorners.Each(zombieAdornerLayer.Remove);
                }

                // With a clip, the clip's top-left is converted from zombie to item space by
                // adding ItemBounds.Left/Top. For example, clip top 50 with ItemBounds.Top -10
                // becomes 40, so the adorner brush copies only the visible part of the item's
                // adorner layer.
                var zombieAdornerVisibleBounds = Clip != null ?
                    new Rect(ZombieCreator.ConvertPointFromZombieToItem(Clip.Bounds.TopLeft, this), Clip.Bounds.Size)
                    : ItemBounds;

                // The rectangle the adorner draws into, in zombie coordinates: the clip bounds, or
                // the full item size at the origin when there is no clip.
                var offset = Clip == null ? new Rect(ItemBounds.Size) : Clip.Bounds;

                var adornerLayer = AdornerLayer.GetAdornerLayer(_itemElement);
                // The new adorner starts with this control's current Visibility; later changes
                // arrive through HandleZombieVisibilityChanged.
                _zombieAdorner = new ZombieAdorner(_zombieRect,
                    ImageUtils.CreateVisualBrush(adornerLayer, zombieAdornerVisibleBounds, false), offset)
                           {
                               Visibility = Visibility
                           };

                zombieAdornerLayer.Add(_zombieAdorner);
            }
        }

        #region IWhiteboardItem Members

        public event PropertyChangedEventHandler PropertyChanged;
        public event Action<IWhiteboardItem> OnGotFocusEvent;
        public event Action<IWhiteboardItem, Direction> RequestRemove;

        /// <summary>
        /// A zombie reports no alignment offset of its own; the page-location conversions rely on
        /// this being zero.
        /// </summary>
        public double VerticalAlignmentOffset { get { return 0; } }
        public bool IsEmpty { get { throw new NotImplementedException(); } }

        public void Activate(bool isActive)
        {
            throw new NotImplementedException();
        }

        public Vector? NavigateIntoItem(Direction direction)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IHitTestDelegate Members

        /// <summary>
        /// Clicks on a zombie are ignored.
        /// </summary>
        public void SimulateMouseClick(Point location, int numberOfClicks)
        { }

        #endregion

        #region ICanSnapToPixels Members

        private SnappableZombieItemHelper _snappableHelper;


        public ISnapToPixelHelper SnappingHelper { get { return _snappableHelper; } }
        #endregion

        /// <summary>
        /// Converting the origin from zombie to item space gives (ItemBounds.Left, ItemBounds.Top),
        /// and the inverse translation subtracts it. With bounds at (-5, -10), item points shift by
        /// (5, 10).
        /// </summary>
        public GeneralTransform ItemToZombieTransform
        {
            get
            {
                var zombieOffset = ZombieCreator.ConvertPointFromZombieToItem(new Point(), this);
                return new TranslateTransform(zombieOffset.X, zombieOffset.Y).Inverse;
            }
        }

        public IMaybeHasPointThatSnapsToPixel SnapsToPixelItem { get; private set; }


        /// <summary>
        /// After the flag is set, pending layout callbacks and later Loaded events return without
        /// touching the rectangle. SnappingHelper returns null from then on.
        /// </summary>
        public void Dispose()
        {
            DependencyPropertyChangeManager.RemovePropertyChangedHandler(
                VisibilityProperty,
                this,
                HandleZombieVisibilityChanged);

            this._snappableHelper = null;

            _isDisposed = true;
        }

        bool _isDisposed;

        public string GetHelpContext()
        {
            // Asserts in debug tooling and returns null.
            DebugTools.FailAssertion("Zombie items shouldn't expose help context.");
            return null;
        }
    }

    /// <summary>
    /// Draws a fixed brush over the zombie rectangle; hit testing is off so mouse input reaches
    /// what lies underneath.
    /// </summary>
    class ZombieAdorner : Adorner
    {
        /// <summary>
        /// Field reassigned from outside; set to null by ResetVisualBrush.
        /// </summary>
        internal VisualBrush Visual;
        private readonly Rect _bounds;

        public ZombieAdorner(UIElement adornedElement, VisualBrush adornerContents, Rect bounds)
            : base(adornedElement)
        {
            _bounds = bounds;
            Visual = adornerContents;

            IsHitTestVisible = false;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // With a null brush and a null pen, DrawRectangle paints nothing.
            drawingContext.DrawRectangle(Visual, null, _bounds);
        }
    }
}
