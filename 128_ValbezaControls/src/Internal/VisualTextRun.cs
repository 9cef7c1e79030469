/*
 * Displays one run of text with its own math format, so that one text node can show parts
 * formatted differently. Setting Text rebuilds the formatted text, both baselines and the
 * per-character widths. Font is taken lazily from the IFontManager service and cached.
 * HandleMathFormatChanged drops that cache for any property except the highlight color. Measure
 * returns the formatted text size, or zero when nothing is formatted, and render draws the text at
 * the origin.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

using Valbeza.Controls.Core;
using Valbeza.Services;


namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// The role of this class is to support non-uniform math formatting of text in VisualTextNode(ForEditor).
    /// It was way simpler to create a new class than slice and dice the mighty VisualTextNode.
    /// </summary>
    internal class VisualTextRun : FrameworkElement, IVisualText, IMathFormatOwner, INotifyPropertyChanged
    {
        public VisualTextRun()
        {
            // The controller gets this element as its owner, so format changes come back through
            // HandleMathFormatChanged.
            MathFormat = new MathFormatDobjController( this );
        }


        public event PropertyChangedEventHandler PropertyChanged;


        public string Text
        {
            get
            {
                return _text;
            }

            set
            {
                // Assigning the same string does nothing, so no rebuild.
                if( _text == value )
                {
                    return;
                }

                _text = value;
                UpdateText();
            }
        }


        /// <summary>
        /// Math format only getter
        /// </summary>
        public MathFormatDobjController MathFormat
        {
            get;
            private set;
        }


        public double Baseline
        {
            get
            {
                return _baseline;
            }
        }


        public double SuperscriptBaseline
        {
            get
            {
                return _superscriptBaseline;
            }
        }


        public IList<double> CharacterWidths
        {
            get
            {
                return _characterWidths;
            }
        }


        public void HandleMathFormatChanged( DependencyPropertyChangedEventArgs e )
        {
            // Returns early when _font is already null, since no cached font needs clearing.
            if( DebugTools.DevAssert( _font == null ).Passed )
            {
                return;
            }

            // Font is reset when any property affecting the font is changed externally.
            // Highlight color is excluded because it does not influence font, and it 
            // is changed during tweening.
            if( e.Property != MathFormatAttachedProperties.HighlightColorProperty )
            {
                _font = null;
            }
        }


        public ExtendedFont Font
        {
            get
            {
                // Looked up on first access and cached. A null result is not cached, so the lookup
                // runs again on the next access.
                return _font ?? ( _font = AppServiceRegistry.GetService<IFontManager>().GetFont( MathFormat ) );
            }
        }


        protected override Size MeasureOverride( Size availableSize )
        {
            if( _formattedText == null )
            {
                // Without formatted text the run takes no space.
                return new Size( 0, 0 );
            }

            return new Size( _formattedText.WidthIncludingTrailingWhitespace, _formattedText.Height );
        }


        protected override void OnRender( DrawingContext dc )
        {
            if( _formattedText != null )
            {
                dc.DrawText( _formattedText, new Point( 0, 0 ) );
            }

            base.OnRender( dc );
        }


        /// <summary>
        /// In this class only the Text setter calls this; clearing the font cache alone does not
        /// rebuild the text.
        /// </summary>
        protected virtual void UpdateText()
        {
            // Null or empty text, or a missing font, clears the formatted text and the widths. The
            // baselines keep their previous values.
            if( string.IsNullOrEmpty( Text ) || Font == null )
            {
                _formattedText = null;
                _characterWidths.Clear();
                return;
            }

            string text = Text;
            CultureInfo currentUI = CultureInfo.CurrentUICulture;
            const FlowDirection flowDirection = FlowDirection.LeftToRight;

            ExtendedFont displayFont = Font;
            Typeface typeface = displayFont.FontTypeface;
            double fontSize = displayFont.FontSize;
            Brush foreground = displayFont.Foreground;
            TextDecorationCollection textDecorations = displayFont.TextDecorations;
            _formattedText = new FormattedText( text, currentUI, flowDirection, typeface, fontSize, foreground );
            _formattedText.SetTextDecorations( textDecorations );

            if( text == string.Empty )
            {
                return;
            }

            _baseline = _formattedText.Baseline;
            Rect fontBBox = ExtendedFont.SafeComputeInkBoundingBox(Font.n_Run);
            // The superscript baseline is one ink height of the font's n_Run above the baseline: a
            // baseline of 15 and a height of 7 give 8.
            _superscriptBaseline = _baseline - fontBBox.Height;

            // The same list is cleared and refilled, so a reference taken from CharacterWidths
            // stays current.
            _characterWidths.Clear();

            for( int index = 0; index < text.Length; index ++ )
            {
                // One width per UTF-16 code unit, each measured alone with trailing whitespace
                // included.
                _characterWidths.Add( new FormattedText( text.Substring( index, 1 ), currentUI, flowDirection,
                    typeface, fontSize, foreground ).WidthIncludingTrailingWhitespace );
            }
        }


        private string _text;
        private ExtendedFont _font;
        protected FormattedText _formattedText;
        private double _baseline;
        private double _superscriptBaseline;
        /// <summary>
        /// Readonly and created once; CharacterWidths hands out this same live list.
        /// </summary>
        private readonly IList<double> _characterWidths = new List<double>();
    }
}
