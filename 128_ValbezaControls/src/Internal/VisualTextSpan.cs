/*
 * A WPF panel that lays out a rich-text inline collection. It turns each Run into a VisualTextRun
 * child and each Span into a nested VisualTextSpan, with Subscript spans given a scaled-down font
 * size, and builds one layout item per child for a ScriptedTextLayoutManager. Assigning Inlines
 * rebuilds the children and the layout. MeasureOverride then feeds each child's size and baseline
 * into the layout item at the same index, runs the layout and copies back the baselines.
 * ArrangeOverride places each child at the rect the layout computed. The font is fetched lazily
 * and cached, and character widths are the children's widths joined in child order.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.Tree;
using Valbeza.Services;
using Valbeza.Wpf;

namespace Valbeza.Controls.Internal
{
	internal class VisualTextSpan : Panel, IVisualText, IMathFormatOwner, INotifyPropertyChanged
	{
		public VisualTextSpan()
		{
			MathFormat = new MathFormatDobjController(this);
		}

		//------------------------------------------------------------
		//
		//  Private Data
		//
		//------------------------------------------------------------
		#region Private Data

		private InlineCollection _inlines;

		/// <summary>
		/// Offset of the text baseline from the top, copied from the layout after each measure and
		/// reset to 0 on rebuild.
		/// </summary>
		private double _baseline;

		/// <summary>
		/// Set during measure to the text baseline minus the ink height of the font's n_Run, so it
		/// lies above the baseline.
		/// </summary>
		private double _superscriptBaseline;

		private double _subscriptBaseline;

		/// <summary>
		/// The per-character widths of all children flattened in child order; cleared and refilled
		/// on each rebuild and each measure.
		/// </summary>
		private readonly IList<double> _characterWidths = new List<double>();

		#endregion PrivateData

		//------------------------------------------------------------
		//
		//  Styles and Layouts
		//
		//------------------------------------------------------------
		#region StylesandLayouts

		private ExtendedFont _font;

		/// <summary>
		/// Created by UpdateChildren. ChildItems[i] must correspond to Children[i], because measure
		/// and arrange index both collections with the same counter.
		/// </summary>
		private ScriptedTextLayoutManager _layout;
		#endregion StylesLayouts

		private static IFontManager FontManager
		{
			get
			{
				// The cache is static, so all spans share one manager. It is re-fetched from the
				// service registry when none is cached or the cached one reports it is no longer
				// connected.
				if (_fontManager == null || !_fontManager.IsConnected)
				{
					_fontManager = AppServiceRegistry.GetService<IFontManager>();
				}
				return _fontManager;
			}
		}

		private static IFontManager _fontManager;

		//------------------------------------------------------------
		//
		//  Public methods
		//
		//------------------------------------------------------------
		#region Public Methods

		public InlineCollection Inlines
		{
			get
			{
				return _inlines;
			}

			set
			{
				// Reassigning the same collection instance returns early, so the children are not
				// rebuilt.
				if (_inlines == value)
				{
					return;
				}

				// Register new text value for invalidation affects measure.
				// Re-render framework element.
				_inlines = value;

				UpdateChildren();
			}
		}

		public MathFormatDobjController MathFormat { get; private set; }

		public void HandleMathFormatChanged(DependencyPropertyChangedEventArgs e)
		{
			if (DebugTools.DevAssert(_font == null, null).Passed)
			{
				return;
			}
			// A highlight-color change keeps the cached font. Any other property change drops it,
			// so the next read of Font asks the font manager again.
			if (e.Property != MathFormatAttachedProperties.HighlightColorProperty)
			{
				_font = null;
			}
		}

		public ExtendedFont Font
		{
			get
			{
				// Lazy load: the first read after construction or after a cache clear gets the
				// font for this span's MathFormat, and later reads reuse it.
				return _font ?? (_font = FontManager.GetFont(MathFormat));
			}
		}

		public ExtendedFont GetSubscriptFont()
		{
			// This font is not cached; each call asks the font manager for the format scaled by
			// the subscript size ratio.
			return FontManager.GetScaledFont(MathFormat,FontConstants.SubscriptIDFontSizeRatio);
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

		public double SubscriptBaseline
		{
			get { return _subscriptBaseline; }
		}

		public IList<double> CharacterWidths
		{
			get { return _characterWidths; }
		}
		#endregion PublicMethods

		#region NotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion//NotifyPropertyChangedMembers

		#region Measure

		protected override Size MeasureOverride(Size availableSize)
		{
			// With no children, nothing is measured and the layout is not run, so the baselines
			// keep the values from the last rebuild or measure.
			if (Children.Count == 0)
			{
				return new Size(0, 0);
			}

			for (int childIndex = 0; childIndex < Children.Count; childIndex++)
			{
				UIElement child = Children[childIndex];

				// Measure child;
				child.Measure(availableSize);
				double textBaseline = 0;

				// Get text baseline from child if it is sub-classed from IVisualText
				var itxt = child as IVisualText;

				if (itxt != null)
				{
					// A child that is not an IVisualText contributes a text baseline of 0.
					textBaseline = itxt.Baseline;
				}

				// Store calculated ScriptedSize (size + scripted baseline) and text
				// baseline in matching item in layout collection.
				_layout.ChildItems[childIndex].Size = child.DesiredSize;
				// This index alignment relies on UpdateChildren adding each child and its layout
				// item together, in the same order, and skipping the same inlines.
				_layout.ChildItems[childIndex].TextBaselineOffset = textBaseline;
			}

			// Perform arrangement
			_layout.Arrange();

			// Copy calculated measure data from layout to class members.			
			_baseline = _layout.TextBaselineOffset;
			// Example: with a layout baseline of 12 and an ink bounding-box height of 7, the
			// superscript baseline is 5.
			_superscriptBaseline = _baseline - ExtendedFont.SafeComputeInkBoundingBox(Font.n_Run).Height;
			_subscriptBaseline = _layout.SubscriptBaseline;

			// Store individual character widths from children

			// Since we're calculating entire char width list, just clear out existing entrys to avoid re-adding.
			_characterWidths.Clear();
			// The foreach cast requires every child to implement IVisualText.
			foreach (IVisualText child in Children)
			{
				child.CharacterWidths.Each(cwidth => _characterWidths.Add(cwidth));
			}

			// Return calculated item as desired size
			return _layout.DesiredSize;
		}
		#endregion Measure

		#region Arrange

		// Arrange children.  This block uses final size to update arrangement rect in
		// item layout collection.
		protected override Size ArrangeOverride(Size finalSize)
		{
			for (int childIndex = 0; childIndex < Children.Count; childIndex++)
			{
				UIElement child = Children[childIndex];
				// These rects come from the last measure, so arrange depends on a prior measure
				// with the same children.
				child.Arrange(_layout.ChildItems[childIndex].Rect);
			}

			// Returning DesiredSize instead of finalSize keeps the panel at its measured size
			// whatever space the parent offers.
			return DesiredSize;
		}
		#endregion Arrange

		//---ContentPropertyCallbacks-----------------------------
		#region ContentPropertyCallbacks

		protected virtual void UpdateChildren()
		{
			// Clearing first means a null Font or an empty or null Inlines leaves an empty span
			// with a zeroed main baseline, a zeroed superscript baseline and no widths.
			Children.Clear();
			_baseline = 0;
			_superscriptBaseline = 0;
			_characterWidths.Clear();

			// Reading Font here also triggers the lazy font load.
			if (Font == null || Inlines == null || Inlines.Count == 0)
			{
				return;
			}

			var itemCollection = new List<TextLayoutItem>();
			foreach (Inline inline in Inlines)
			{
				var run = inline as Run;
				if (run != null)
				{
					var childSpan = new VisualTextRun();
					Children.Add(childSpan);
					// Only Run and Span inlines produce children, and any other inline kind is
					// skipped for both the children and the layout items.
					childSpan.Text = run.Text;
					ExtendedFont font = childSpan.Font;
					itemCollection.Add(new TextLayoutItem
					{
						ItemType = TextLayoutItem.ItemTypes.Normal,
						CapsHeight = font.GlyphTypeface.CapsHeight * font.FontSize,
						XHeight = font.GlyphTypeface.XHeight * font.FontSize
					});
				}
				else
				{
					var span = inline as Span;
					if (span != null)
					{
						var isSubscript = span is Subscript;
						var childSpan = new VisualTextSpan();
						// The nested span copies this span's math format (second argument true),
						// and a Subscript span then has its size replaced by the scaled subscript
						// size.
						childSpan.MathFormat.SetPropertiesFrom(MathFormat, true);
						if(isSubscript)
						{
							childSpan.MathFormat.FontSize = FontManager.GetScaledFontSize(MathFormat,
								FontConstants.SubscriptIDFontSizeRatio);
						}
						Children.Add(childSpan);
						// Setting Inlines on the child runs its own UpdateChildren, so nested
						// spans are built recursively here.
						childSpan.Inlines = span.Inlines;
						ExtendedFont font = childSpan.Font;
						itemCollection.Add(new TextLayoutItem
						{
							ItemType = (isSubscript)? TextLayoutItem.ItemTypes.Subscript : TextLayoutItem.ItemTypes.Normal,
							CapsHeight = font.GlyphTypeface.CapsHeight * font.FontSize,
							XHeight = font.GlyphTypeface.XHeight * font.FontSize
						});
					}
				}
			}
			var subscriptFont = GetSubscriptFont();

			// This reference subscript item is built from this span's scaled subscript font and
			// handed to the layout separately from the per-child items.
			var subscriptItem = new TextLayoutItem
			{
				ItemType = TextLayoutItem.ItemTypes.Subscript,
				TextBaselineOffset = subscriptFont.GlyphTypeface.Baseline * subscriptFont.FontSize,
				CapsHeight = subscriptFont.GlyphTypeface.CapsHeight * subscriptFont.FontSize
			};

			// Store item collection with layout engine.
			_layout = new ScriptedTextLayoutManager(itemCollection.ToArray(), subscriptItem);

			// Widths are gathered at rebuild time too, so CharacterWidths is filled before the
			// first measure.
			foreach (IVisualText child in Children)
			{
				child.CharacterWidths.Each(cwidth => _characterWidths.Add(cwidth));
			}
		}
		#endregion ContentPropertyCallbacks
	}
}
