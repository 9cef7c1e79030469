using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Color = System.Drawing.Color;
using Point = System.Windows.Point;

namespace Valbeza.Controls.ControlAdorners
{
    /// <summary>
    /// Use this adorner to highlight the next character that will be
    /// replaced when you start typing over a selected range.
    /// </summary>
    internal class OvertypeAdorner : Adorner
    {
        #region Properties

        // The rendering brush was demoted to a non-Dependency property because there
        // is little use for binding the pens color.  The mechanism for changing the
        // brush (calling dispose) is no different with binding than with using an 
        // internal property and exposing only the Color to dependency properties.
        private readonly SolidColorBrush _renderBrush;

        #region Point A and Point B

        public Point PointA
        {
            get { return (Point)GetValue(PointAProperty); }
            set { SetValue(PointAProperty, value); }
        }
        /// <summary>
        /// AffectsRender makes any change to either corner run OnRender again.
        /// </summary>
        public static readonly DependencyProperty PointAProperty =
            DependencyProperty.Register("PointA", typeof(Point), typeof(OvertypeAdorner),
                new FrameworkPropertyMetadata(new Point(), FrameworkPropertyMetadataOptions.AffectsRender));

        public Point PointB
        {
            get { return (Point)GetValue(PointBProperty); }
            set { SetValue(PointBProperty, value); }
        }
        public static readonly DependencyProperty PointBProperty =
            DependencyProperty.Register("PointB", typeof(Point), typeof(OvertypeAdorner),
                new FrameworkPropertyMetadata(new Point(), FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion Point A and Point B

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the OvertypeAdorner class
        /// </summary>
        /// <param name="adornedElement">Element to adorn</param>
        public OvertypeAdorner(UIElement adornedElement) : base(adornedElement)
        {
            // The highlight must not take mouse input away from the adorned element.
            this.IsHitTestVisible = false;

            // Settings are read once here, so a later settings change affects only adorners
            // created afterwards. Both the color's alpha and the brush opacity apply to the
            // highlight.
            Color renderColor = MathcadSettings.Instance.TypeoverColor;
            _renderBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(renderColor.A, renderColor.R, renderColor.G, renderColor.B));
            _renderBrush.Opacity = MathcadSettings.Instance.CaretHighlightOpacity;
        }

        #endregion Constructor

        #region Rendering

        /// <summary>
        /// Render the element
        /// </summary>
        /// <param name="drawingContext"></param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Rect accepts the two corners in any order.
            drawingContext.DrawRectangle(_renderBrush, null, new Rect(PointA, PointB));
        }

        #endregion Rendering

        #region Public Methods

        public void UpdateAdornerLocation(Point pointA, Point pointB)
        {
            PointA = pointA;
            PointB = pointB;
        }

        #endregion Public Methods
    }
}
