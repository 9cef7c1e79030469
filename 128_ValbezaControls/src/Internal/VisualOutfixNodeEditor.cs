/*
 * Editor overlay for a fenced node that has the caret. It clones the node's two fences, hides the
 * originals and draws the clones around the content, colouring and fading them to show which side
 * the caret is on. The static constructor registers five dependency properties, and their change
 * callbacks all end in UpdateParens, except the edit mode, which goes through UpdateTypeover.
 * UpdateParens rebuilds the rubber-band highlighter, recolours the fences and restarts blinking,
 * while typeover mode highlights the editor itself and hides the clones. Remove shows the
 * originals again and drops the highlighter.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor;
using Valbeza.EquationEditor.View;
using Valbeza.Wpf;
using Color = System.Drawing.Color;

namespace Valbeza.Controls.Internal
{
    internal class VisualOutfixNodeEditor : VisualMathNodeEditor<VisualOutfixNode>, IVisualOutfixNodeEditor
    {
        public static readonly DependencyProperty NodeSideProperty;
        public static readonly DependencyProperty CaretOpacityProperty;
        public static readonly DependencyProperty ScoperModeProperty;
        public static readonly DependencyProperty ScopeColorProperty;
        public static readonly DependencyProperty ScopeOpacityProperty;

        private static void OnScoperModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = d as VisualOutfixNodeEditor;
            editor.UpdateTypeover((EquationEditModeEnum)e.NewValue);
        }

        /// <summary>
        /// The new value is not read; UpdateParens reads CaretOpacity again, so a scope opacity
        /// change only triggers a rebuild.
        /// </summary>
        private static void OnScopeOpacityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = d as VisualOutfixNodeEditor;
            editor.OnCaretOpacityChanged((double)e.NewValue);
        }

        private static void OnCaretOpacityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = d as VisualOutfixNodeEditor;
            editor.OnCaretOpacityChanged((double)e.NewValue);
        }

        private static void OnNodeSidePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = d as VisualOutfixNodeEditor;
            editor.OnNodeSideChanged((Direction)e.NewValue);
        }

        private static void OnScopeColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = d as VisualOutfixNodeEditor;
            editor.OnScopeColorChanged((Color)e.NewValue);
        }

        static VisualOutfixNodeEditor()
        {
            // Defaults to NoneForward, the side that hides the clone fences in UpdateParens; a
            // change also invalidates arrange.
            var meta = new FrameworkPropertyMetadata
            {
                DefaultValue = Direction.NoneForward, 
                AffectsArrange = true
            };

            meta.PropertyChangedCallback += OnNodeSidePropertyChanged;

            NodeSideProperty = DependencyProperty.Register(
                name: "NodeSide",
                propertyType: typeof(Direction),
                ownerType: typeof(VisualOutfixNodeEditor),
                typeMetadata: meta);

            var opacityMeta = new FrameworkPropertyMetadata
            {
                AffectsRender = true
            };

            opacityMeta.PropertyChangedCallback += OnCaretOpacityPropertyChanged;

            CaretOpacityProperty = DependencyProperty.Register(
                name: "CaretOpacity",
                propertyType: typeof(double),
                ownerType: typeof(VisualOutfixNodeEditor),
                typeMetadata: opacityMeta);

            // ScopeColor uses System.Drawing.Color (aliased above) and defaults to Transparent.
            var scopeMeta = new FrameworkPropertyMetadata
            {
                AffectsRender = true,
                DefaultValue = Color.Transparent
            };

            scopeMeta.PropertyChangedCallback += OnScopeColorPropertyChanged;

            ScopeColorProperty = DependencyProperty.Register(
                name: "ScopeColor",
                propertyType: typeof(Color),
                ownerType: typeof(VisualOutfixNodeEditor),
                typeMetadata: scopeMeta);

            var scopeOpacityMeta = new FrameworkPropertyMetadata
            {
                AffectsRender = true,
            };

            scopeOpacityMeta.PropertyChangedCallback += OnScopeOpacityPropertyChanged;

            ScopeOpacityProperty = DependencyProperty.Register(
                name: "ScopeOpacity",
                propertyType: typeof(double),
                ownerType: typeof(VisualOutfixNodeEditor),
                typeMetadata: scopeOpacityMeta);

            // The default is Normal, so UpdateTypeover only runs once the mode is set to a
            // different value.
            var modeMeta = new FrameworkPropertyMetadata()
            {
                DefaultValue = EquationEditModeEnum.Normal,
                AffectsRender = true,
            };

            modeMeta.PropertyChangedCallback = OnScoperModePropertyChanged;

            ScoperModeProperty = DependencyProperty.Register(
                name: "ScoperMode",
                propertyType: typeof(EquationEditModeEnum),
                ownerType: typeof(VisualOutfixNodeEditor),
                typeMetadata: modeMeta);
        }

        protected readonly Fence _leftFence;
        protected readonly Fence _rightFence;
        protected RubberBandHighlighter _highlighter;
        /// <summary>
        /// Position of the first fence inside the edited node: the left fence when horizontal, the
        /// right fence when vertical. Arrange uses it as the cross-axis offset for both clones.
        /// </summary>
        protected Point _firstFenceOffset;

        public VisualOutfixNodeEditor(VisualOutfixNode editNode, VisualMathRegionNode region) : 
            base(editNode, region)
        {
            var leftFence = editNode.LeftFence as Fence;
            // Clones are drawn by this editor, so the node's own fences are left in place and only
            // hidden.
            _leftFence = leftFence.Clone() as Fence;
            AddVisualChild(_leftFence);

            var rightFence = editNode.RightFence as Fence;
            _rightFence = rightFence.Clone() as Fence;
            AddVisualChild(_rightFence);

            GeneralTransform transform;
            if (editNode.Horizontal)
            {
                transform = leftFence.TransformToAncestor(editNode);
            }
            else
            {
                // In the vertical case the right fence is the one ArrangeOverride places first, at
                // the top, so its offset is used.
                transform = rightFence.TransformToAncestor(editNode);
            }

            _firstFenceOffset = transform.Transform(new Point(0, 0));
            // Hides the originals so that only the clones are visible while editing.
            EditNode.SetParensVisibility(Visibility.Hidden);
            BindToSettings();
        }

        public Direction NodeSide 
        {
            get => (Direction)GetValue(NodeSideProperty);
            set => SetValue(NodeSideProperty, value);
        }

        /// <summary>
        /// Write-only; setting it fires OnScoperModePropertyChanged, which switches between normal
        /// and typeover display.
        /// </summary>
        public EquationEditModeEnum EditMode
        {
            set => SetValue(ScoperModeProperty, value);
        }

        protected double CaretOpacity => (double)GetValue(CaretOpacityProperty);

        public override void GetFocus()
        {
            base.GetFocus();
            // Shows the clones and, through SetParensEditorVisibility, hides the node's original
            // fences.
            SetParensEditorVisibility(Visibility.Visible);
        }

        public override void Remove()
        {
            // Restores the original fences before the editor goes away.
            EditNode.SetParensVisibility(Visibility.Visible);

            if (_highlighter is not null)
            {
                _highlighter.Remove();
            }

            _highlighter = null;

            base.Remove();
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // 10×10 is used only when there is no adorned element; an element that is not a
            // VisualOutfixNode uses its full DesiredSize and is treated as horizontal.
            var size = new Size(10, 10);
            var vOutfixNode = AdornedElement as VisualOutfixNode;
            if (AdornedElement != null)
            {
                size = vOutfixNode != null ? vOutfixNode.DesiredSizeWithoutFences : AdornedElement.DesiredSize;
            }

            _leftFence.ContentSize = size;
            _leftFence.Measure(WpfUtils.SizeInfinity);

            _rightFence.ContentSize = size;
            _rightFence.Measure(WpfUtils.SizeInfinity);

            // Vertical: fences stack above and below, so width comes from the left fence and both
            // fence heights are added. Horizontal: content 30×12 with 4-wide, 14-high fences gives
            // 38×14.
            if (vOutfixNode != null && !vOutfixNode.Horizontal)
            {
                size.Width = _leftFence.DesiredSize.Width;
                size.Height += _leftFence.DesiredSize.Height + _rightFence.DesiredSize.Height;
            }
            else
            {
                size.Height = _leftFence.DesiredSize.Height;
                size.Width += (_leftFence.DesiredSize.Width + _rightFence.DesiredSize.Width);
            }

            return size;
        }

        /// <summary>
        /// Vertical: the right fence goes at the top and the left at the bottom (desired height 40,
        /// left height 6 puts it at y = 34). Horizontal: the left fence goes at x = 0 and the right
        /// one flush with the right edge.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            var vOutfixNode = AdornedElement as VisualOutfixNode;
            if (vOutfixNode != null && !vOutfixNode.Horizontal)
            {
                double yOffset = 0;

                _rightFence.Arrange(new Rect(new Point(_firstFenceOffset.X, yOffset), _rightFence.DesiredSize));

                yOffset += DesiredSize.Height;
                yOffset -= _leftFence.DesiredSize.Height;

                _leftFence.Arrange(new Rect(new Point(_firstFenceOffset.X, yOffset), _leftFence.DesiredSize));

                return DesiredSize;
            }
            else
            {
                double xOffset = 0;

                _leftFence.Arrange(new Rect(new Point(xOffset, _firstFenceOffset.Y), _leftFence.DesiredSize));

                xOffset += DesiredSize.Width;
                xOffset -= _rightFence.DesiredSize.Width;

                _rightFence.Arrange(new Rect(new Point(xOffset, _firstFenceOffset.Y), _rightFence.DesiredSize));

                return DesiredSize;
            }
        }

        private void BindToSettings()
        {
            // Binds both opacity properties to settings, so later changes to those settings run
            // the change callbacks and redraw.
            base.BindToSettings();
            WpfUtils.BindToSetting(MathcadSettings.Instance, this, CaretOpacityProperty, nameof(MathcadSettings.CaretHighlightOpacity));
            WpfUtils.BindToSetting(MathcadSettings.Instance, this, ScopeOpacityProperty, nameof(MathcadSettings.NearestNeighborOpacity));
        }

        private void UpdateTypeover(EquationEditModeEnum mode)
        {
            if (mode != EquationEditModeEnum.Typeover)
            {
                var direction = (Direction)GetValue(NodeSideProperty);
                UpdateParens(direction);
            }
            else
            {
                RemoveHighlight();
                // Typeover highlights the editor itself instead of the node's content and hides
                // the clone fences.
                _highlighter = new RubberBandHighlighter(this, new UIElement[] { this });
                _highlighter.CornerStyle = HighlightCornerStyle.Rounded;
                BindHighlighterProperties(_highlighter, EquationEditModeEnum.Typeover);
                SetParensEditorVisibility(Visibility.Hidden);
            }
        }

        /// <summary>
        /// Rebuilds the highlighter around the node's content with a transparent colour and shows
        /// the clones. Both clones take the caret colour; the caret's side is fully opaque and the
        /// other side uses CaretOpacity. Any side other than Left or Right hides the clones and
        /// shows the originals again. Blinking restarts when enabled.
        /// </summary>
        protected virtual void UpdateParens(Direction direction)
        {
            RemoveHighlight();

            // Requires the adorned element to be a VisualOutfixNode; the highlighter works in the
            // region root's coordinate space.
            _highlighter = new RubberBandHighlighter(Region.RootNode as UIElement, (AdornedElement as VisualOutfixNode).NodeChildren);
            _highlighter.CornerStyle = HighlightCornerStyle.Rounded;
            BindHighlighterProperties(_highlighter, EquationEditModeEnum.Normal);
            SetParensEditorVisibility(Visibility.Visible);

            var foreground = WpfUtils.GdiToWpf(GetCaretColor());

            if (direction == Direction.Left)
            {
                _leftFence.MathFormat.FontColor = foreground;
                _leftFence.Opacity = 1;

                _rightFence.MathFormat.FontColor = foreground;
                _rightFence.Opacity = CaretOpacity;
            }
            else if (direction == Direction.Right)
            {
                _leftFence.MathFormat.FontColor = foreground;
                _leftFence.Opacity = CaretOpacity;

                _rightFence.MathFormat.FontColor = foreground;
                _rightFence.Opacity = 1;
            }
            else
            {
                SetParensEditorVisibility(Visibility.Hidden);
            }

            if(IsCaretBlinkEnabled())
            {
                UpdateCaretBlinking();
            }
        }

        /// <summary>
        /// Normal mode clears any colour binding and forces Transparent, so the highlight is
        /// invisible. Typeover binds the colour to the typeover setting and uses the caret opacity.
        /// Other modes leave the highlighter unchanged.
        /// </summary>
        protected void BindHighlighterProperties(RubberBandHighlighter highlighter, EquationEditModeEnum mode)
        {
            if (mode == EquationEditModeEnum.Normal)
            {
                BindingOperations.ClearBinding(highlighter, RubberBandHighlighter.ColorProperty);
                highlighter.SetValue(RubberBandHighlighter.ColorProperty, Color.Transparent);
            }
            else if (mode == EquationEditModeEnum.Typeover)
            {
                WpfUtils.BindToSetting(MathcadSettings.Instance, highlighter, RubberBandHighlighter.ColorProperty, nameof(MathcadSettings.TypeoverColor));
                highlighter.Opacity = CaretOpacity;
            }
        }

        /// <summary>
        /// Leaves _highlighter set; the callers in this class assign a new highlighter right after.
        /// </summary>
        protected void RemoveHighlight()
        {
            if (_highlighter is not null)
            {
                _highlighter.Remove();
            }
        }

        /// <summary>
        /// Returns null unless NodeSide is Left or Right.
        /// </summary>
        protected Fence GetFence()
        {
            Fence f = null;
            if (NodeSide == Direction.Left)
            {
                f = _leftFence;
            }
            else if (NodeSide == Direction.Right)
            {
                f = _rightFence;
            }

            return f;
        }

        /// <summary>
        /// Only the fence on the caret's side blinks; the period is 0 when Blink is off.
        /// </summary>
        protected override void UpdateCaretBlinking()
        {
            var fence = GetFence();
            if(fence != null)
            {
                int blinkPeriod = 0;

                if (Blink)
                {
                    blinkPeriod = GetCaretBlinkPeriod();
                }

                WpfUtils.Blink(fence, blinkPeriod);
            }
        }

        protected void SetParensEditorVisibility(Visibility visibility)
        {
            // Inverse of the clones: the original fences are shown whenever the clones are hidden
            // or collapsed, and hidden when the clones are visible.
            EditNode.SetParensVisibility(visibility == Visibility.Visible ? Visibility.Hidden : Visibility.Visible);

            _leftFence.Visibility = visibility;
            _rightFence.Visibility = visibility;
        }

        public void SetCaretType(bool isReadWrite)
        {
            // Read-only carets take their colour from the read-only setting before the base class
            // applies its own caret handling; read-write carets are left to the base class.
            if (!isReadWrite)
            {
                WpfUtils.BindToSetting(
                    MathcadSettings.Instance,
                    this,
                    CaretColorProperty,
                    nameof(MathcadSettings.ReadOnlyCaretColor));
            }

            base.SetCaretType(isReadWrite);
        }

        private void OnNodeSideChanged(Direction direction)
        {
            UpdateParens(direction);
        }

        /// <summary>
        /// A caret colour change rebuilds the fences, since UpdateParens reads the colour through
        /// GetCaretColor.
        /// </summary>
        protected override void OnCaretColorChanged(Color color)
        {
            UpdateParens((Direction)GetValue(NodeSideProperty));
        }

        private void OnCaretOpacityChanged(double d)
        {
            UpdateParens((Direction)GetValue(NodeSideProperty));
        }

        /// <summary>
        /// The colour argument is not used; a scope colour change only triggers a rebuild.
        /// </summary>
        private void OnScopeColorChanged(Color color)
        {
            UpdateParens((Direction)GetValue(NodeSideProperty));
        }
    }
}
