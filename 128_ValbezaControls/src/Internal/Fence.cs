using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// The space a glyph's cell keeps around its ink on each side; infinite for a glyph with no
    /// ink (a space).
    /// </summary>
    internal struct GlyphGap
    {
        public double Left;
        public double Right;
        public double Top;
        public double Bottom;

        public static GlyphGap Of(FormattedText text, Geometry ink)
        {
            if (ink == null || ink.IsEmpty())
            {
                return new GlyphGap
                {
                    Left = double.PositiveInfinity,
                    Right = double.PositiveInfinity,
                    Top = double.PositiveInfinity,
                    Bottom = double.PositiveInfinity
                };
            }
            Rect bounds = ink.Bounds;
            return new GlyphGap
            {
                Left = bounds.Left,
                Right = text.WidthIncludingTrailingWhitespace - bounds.Right,
                Top = bounds.Top,
                Bottom = text.Height - bounds.Bottom
            };
        }
    }

    /// <summary>
    /// A sign that grows with what it encloses: a bracket, a bar, a root's overbar, an arrow. It is
    /// drawn from up to four glyphs of the operator font: the first, middle and last segments
    /// (repeated to the length needed) and the glyph used alone when one is enough. A fence of
    /// one glyph has only the single one.
    /// </summary>
    internal abstract class Fence : VisualMathNode, IGeometryProvider, ICloneable
    {
        private char[] _componentChars = new char[0];

        /// <summary>
        /// First, middle, last and single glyph; the first three are null for a one-glyph fence.
        /// </summary>
        protected FormattedText[] _components = new FormattedText[4];

        protected GlyphGap _fgap, _mgap, _lgap, _sgap;

        /// <summary>
        /// The ink of the single glyph, from its top-left corner.
        /// </summary>
        protected Geometry _geometry = Geometry.Empty;

        protected bool _isFormatValid;

        /// <summary>
        /// Whether the single glyph is repeated to the length needed rather than composed.
        /// </summary>
        protected bool _stretchable;

        /// <summary>
        /// Whether the glyphs are turned a quarter (a horizontal fence drawn from vertical glyphs).
        /// </summary>
        protected bool _reverseCoordinates;

        /// <summary>
        /// How many segments the last measure composed the fence of.
        /// </summary>
        protected int _nSegmentsToUse;

        private Size _contentSize;

        protected Fence()
        {
            SetOperatorFontProperties(MathFormat);
        }

        protected Fence(char[] componentChars)
            : this()
        {
            _componentChars = componentChars;
            ReformatComponents();
        }

        public FormattedText First => _components[0];

        public FormattedText Middle => _components[1];

        public FormattedText Last => _components[2];

        public FormattedText Single => _components[3];

        /// <summary>
        /// Whether the fence has segments to compose a long sign from.
        /// </summary>
        public bool IsComposable => _components[0] != null;

        /// <summary>
        /// The size of what the fence encloses or spans; the fence grows to it.
        /// </summary>
        public Size ContentSize
        {
            get => _contentSize;
            set
            {
                if (_contentSize != value)
                {
                    _contentSize = value;
                    InvalidateMeasure();
                }
            }
        }

        public virtual Geometry Geometry => _geometry;

        public override double TextBaselineY => Single?.Baseline ?? 0;

        /// <summary>
        /// Builds the glyphs again in the fence's current font.
        /// </summary>
        protected virtual void ReformatComponents()
        {
            ExtendedFont font = Font;
            var chars = _componentChars;
            _components = new FormattedText[4];
            if (chars.Length == 1)
            {
                _components[3] = Format(chars[0], font);
            }
            else if (chars.Length > 1)
            {
                _components[0] = Format(chars[0], font);
                _components[1] = Format(chars[Math.Min(1, chars.Length - 1)], font);
                _components[2] = Format(chars[Math.Min(2, chars.Length - 1)], font);
                _components[3] = Format(chars[Math.Min(3, chars.Length - 1)], font);
            }
            _geometry = Single == null ? Geometry.Empty : Single.BuildGeometry(new Point(0, 0));
            _sgap = GlyphGap.Of(Single, _geometry);
            if (IsComposable)
            {
                _fgap = GlyphGap.Of(First, First.BuildGeometry(new Point(0, 0)));
                _mgap = GlyphGap.Of(Middle, Middle.BuildGeometry(new Point(0, 0)));
                _lgap = GlyphGap.Of(Last, Last.BuildGeometry(new Point(0, 0)));
            }
            _isFormatValid = true;
        }

        private static FormattedText Format(char c, ExtendedFont font)
        {
            return new FormattedText(c.ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                font.FontTypeface, font.FontSize, font.Foreground);
        }

        public override void HandleMathFormatChanged(DependencyPropertyChangedEventArgs e)
        {
            base.HandleMathFormatChanged(e);
            _isFormatValid = false;
            InvalidateMeasure();
            InvalidateVisual();
        }

        /// <summary>
        /// Copies the glyphs and sizes of this fence into a new one.
        /// </summary>
        protected void Clone(Fence target)
        {
            target._componentChars = _componentChars;
            target._components = (FormattedText[])_components.Clone();
            target._fgap = _fgap;
            target._mgap = _mgap;
            target._lgap = _lgap;
            target._sgap = _sgap;
            target._geometry = _geometry;
            target._isFormatValid = _isFormatValid;
            target._contentSize = _contentSize;
            target.MathFormat.SetPropertiesFrom(MathFormat);
        }

        public abstract object Clone();
    }
}
