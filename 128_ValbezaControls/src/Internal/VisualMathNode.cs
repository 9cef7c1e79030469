using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;

using Valbeza.Wpf;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.View;
using Valbeza.EquationEditor.Tree;
using Valbeza.Services;

using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace Valbeza.Controls.Internal
{
	/// <summary>
	/// Displays and lays out a node of a translated math expression tree.
	/// </summary>
	[Serializable]
	internal abstract class VisualMathNode : VisualNode,
											 IVisualMathNode, 
											 IVisualNode, 
											 IBaselinedVisual, 
											 INotifyMeasureOverride, 
											 IMathFormatOwner,
											 INotifyPropertyChanged
	{
		#region IBaselinedVisual
		/// <summary>The vertical distance down from the top of the node to the desired point to use for 
		/// for aligning adjacent nodes or tokens</summary>
		public abstract double EffectiveBaselineY { get; }

		public abstract double EffectiveScriptBaselineY { get; }
		#endregion

		#region INotifyPropertyChanged implementation
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region IHitTest
		/// <summary>
		/// The descendent-most node at hitPoint or null.
		/// </summary>
		/// <param name="hitPoint">The click point in *this' coordinates</param>
		/// <returns>Returns the descendent-most node at hitPoint or null.</returns>
		internal abstract HitTestResult GetNodeAtPoint(Point hitPoint);
		#endregion

		public double DepthBelowBaseline
		{
			// For example, a height of 20 with the text baseline at 14 gives 6.
			get { return DesiredSize.Height - TextBaselineY; }
		}

		#region Subclass support for computing hit targets
		public event Action MeasureOverideCompleted;

		private static readonly string OperatorFontFamilyName = "Mathcad UniMath Prime";
		#endregion

		#region IsValid DP
		public static readonly DependencyProperty IsValidProperty =
			DependencyProperty.Register("IsValid",
				typeof(bool), typeof(VisualMathNode), new FrameworkPropertyMetadata(true));

		public bool IsValid
		{
			get { return (bool)GetValue(IsValidProperty); }
			set { SetValue(IsValidProperty, value); }
		}
		#endregion
		#region ShowAlignmentPoint DP - mainly used for debugging
		public static readonly DependencyProperty ShowAlignmentPointProperty =
			DependencyProperty.Register("ShowAlignmentPoint",
				typeof(bool), typeof(VisualMathNode),
				new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

		public bool ShowAlignmentPoint
		{
			get { return (bool)GetValue(ShowAlignmentPointProperty); }
			set { SetValue(ShowAlignmentPointProperty, value); }
		}
		#endregion

		#region ShowOperatorOnlyWhenActive DP
		public static readonly DependencyProperty ShowOperatorOnlyWhenActiveProperty =
			DependencyProperty.Register("ShowOperatorOnlyWhenActive",
				typeof(bool), typeof(VisualMathNode),
				new FrameworkPropertyMetadata(false, OnShowOperatorOnlyWhenActiveChanged));

		private static void OnShowOperatorOnlyWhenActiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if(d is VisualMathNode node)
				node.OnShowOperatorOnlyWhenActiveChanged((bool)e.NewValue);
		}

		protected virtual void OnShowOperatorOnlyWhenActiveChanged(bool value)
		{
		}

		public bool ShowOperatorOnlyWhenActive
		{
			get { return (bool)GetValue(ShowOperatorOnlyWhenActiveProperty); }
			set { SetValue(ShowOperatorOnlyWhenActiveProperty, value); }
		}
		#endregion

		static VisualMathNode()
		{
			// We need to indirectly DP.AddOwner here so we can delay use of EquationControl.ActiveElementOpacityProperty
			EquationControl.ActiveElementOpacityProperty.AddOwner(typeof(VisualMathNode));
			EquationControl.ActiveNonNavigatableElementOpacityProperty.AddOwner(typeof(VisualMathNode));
		}

		#region ctor
		protected VisualMathNode()
		{
			Focusable = false;
			// Set up an initial style that caused a node to draw in a pale color when not isValid
			Trigger isValidTrigger = new Trigger();
			Setter isValidSetter = new Setter(UIElement.OpacityProperty, 0.3);
			isValidTrigger.Property = IsValidProperty;
			isValidTrigger.Value = false;
			isValidTrigger.Setters.Add(isValidSetter);
			Style isValidStyle = new Style();
			isValidStyle.Triggers.Add(isValidTrigger);
			// Assigning another Style later replaces this one and drops the pale rendering of
			// invalid nodes.
			Style = isValidStyle;

			MathFormat = new MathFormatDobjController(this);
		}
		#endregion
		#region protected/public fields

		/// <summary>
		/// Starts at the origin; AlignmentPoint exposes it unchanged.
		/// </summary>
		protected Point _alignmentPoint = new Point(0, 0);
		#endregion

		#region IVisualMathNode implementation
		/// <summary>
		/// The base node has no child slots.
		/// </summary>
		public virtual IVisualMathNode this[int index]
		{
			get
			{
				throw new ArgumentOutOfRangeException("index");
			}
			set
			{
				throw new ArgumentOutOfRangeException("index");
			}
		}

		#region MathNode

		// Gets or sets the underlying math node for this visual node
		public virtual INodeInfo NodeInfo
		{
			get;
			set;
		}
		#endregion
		public IMathFormatDobjController MathFormat
		{
			get;
			private set;
		}

		public virtual void ModifyChildMathFormat(int childIndex, MathFormatValues childMathFormat)
		{
			// do nothing
		}

		public virtual bool IsMonoLine
		{
			get { return false; }
			// Setting throws, so nodes cannot be switched to mono-line through this base.
			set	{ throw new NotImplementedException(); }
		}

		#region IVisualMathNode Members

		protected static IFontManager FontManager
		{
			get
			{
				// One manager is shared by all nodes. It is fetched again when missing or no
				// longer connected.
				if (_fontManager == null ||
					(!_fontManager.IsConnected))
					_fontManager = AppServiceRegistry.GetService<IFontManager>();
				return _fontManager;
			}
		}
		private static IFontManager _fontManager;

		// Hide from mouse picks
		public bool HideSubTreeFromClicks
		{
			get { return _hideSubNodesFromClicks; }
			set { _hideSubNodesFromClicks = value; }
		}
		private bool _hideSubNodesFromClicks = false;

		// Hide from mouse picks
		public bool HideFromClicks
		{
			get { return _hideFromClicks; }
			set { _hideFromClicks = value; }
		}
		private bool _hideFromClicks = false;

		// Place children in subtree in appropriately-indexed slots and
		// child node visuals into logical/visual tree. Call before rendering!
		public virtual void BuildChildren(IVisualMathNode[] children)
		{
			// Child i goes to slot i. The base indexer throws for every index, so only an empty
			// array passes here unless a subclass overrides it.
			for (int i = 0; i < children.Length; ++i)
			{
				this[i] = children[i];
			}
		}

		public virtual IVisualMathNode[] NavigatableParts
		{
			// Subclasses that are navigated must override this.
			get { throw new NotImplementedException(); }
		}

		// Quick and dirty insert/exsert adornment support
		public virtual IEnumerable<UIElement> CoreElements
		{
			get
			{
				yield return this;
			}
		}

		public virtual IEnumerable<UIElement> CoreElementsTopLine
		{
			get
			{
				yield break;
			}
		}
		#endregion

		#endregion

		#region MeasureOverride/ArrangeOverride support

		internal void ArrangeMathNode(Rect rect)
		{
			base.Arrange(rect);
		}
		internal void MeasureMathNode(Size size)
		{
			base.Measure(size);
		}

		protected override Size MeasureOverride(Size availableSize)
		{
			// On a layout exception the previous DesiredSize is kept. The finally block still
			// fires MeasureOverideCompleted, so subscribed editors re-measure even after a
			// failure.
			Size measuredSize = this.DesiredSize;
			try
			{
				measuredSize = MeasureStaticLayout(availableSize);
			}
			catch (Exception e)
			{
				DebugTools.FailAssertion(e.Message);
			}
			finally
			{
				FireMeasureOverideCompleted();
			}
			return measuredSize;
		}

		protected void FireMeasureOverideCompleted()
		{
			// Overrides that skip this class's MeasureOverride must call this themselves.
			if (MeasureOverideCompleted != null)
				MeasureOverideCompleted();
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			// A failed arrange falls back to finalSize.
			Size arrangedSize = finalSize;
			try
			{
				arrangedSize = ArrangeStaticLayout(finalSize);
			}
			catch (Exception e)
			{
				DebugTools.FailAssertion(e.Message);
			}
			return arrangedSize;
		}

		#region Static graphics layout

		// The default static layout algorithm for VisualMathNode is just
		// the Panel class' behavior, so we'll put those here.

		// Measure and place children and margins
		protected virtual Size MeasureStaticLayout(Size availableSize)
		{
			return base.MeasureOverride(availableSize);
		}

		// Compute DesiredSize and set child bounds
		protected virtual Size ArrangeStaticLayout(Size finalSize)
		{
			return base.ArrangeOverride(finalSize);
		}
		#endregion
		#endregion

		#region IVisualNode

		/// <summary>
		/// Screen bounds of the nodes ActualWidth by its ActualHeight.
		/// </summary>
		public Rect ScreenBounds
		{
			// PointToScreen throws when the node is not connected to a presentation source, so
			// this only works on a shown node.
			get { return new Rect(PointToScreen(new Point(0, 0)),
								  PointToScreen(new Point(this.ActualWidth, this.ActualHeight))); }
		}

		/// <summary>
		/// Screen bounds of the nodes ink bounds which can be larger than ScreenBounds.
		/// </summary>
		public virtual Rect ScreenInkBounds
		{
			get { return ScreenBounds; }
		}

		public Point ScreenCenterPoint
		{
			get { Point centerPoint = new Point(ActualWidth / 2, ActualHeight / 2); return PointToScreen(centerPoint); }
		}


		public Point AlignmentPoint
		{
			get { return _alignmentPoint; }
		}

		/// <summary>
		/// The height of all inked pixels, including descenders.
		/// </summary>
		public virtual double InkedHeight
		{
			get { return ActualHeight; }
		}

		public virtual double TextBaselineY
		{
			get { return 0; }
		}

		/// <summary>
		/// Returns this nodes parent.
		/// </summary>
		public IVisualMathNode ParentNode
		{
			get { 
					// Walks up the logical tree to the nearest IVisualMathNode ancestor and gives
					// null once the chain leaves FrameworkElements.
					for(FrameworkElement parent = (FrameworkElement)Parent; parent != null; parent = (FrameworkElement)parent.Parent)
					{
						IVisualMathNode node = parent as IVisualMathNode;
						if(node != null)
							return node;
						if(!(parent.Parent is FrameworkElement))
							return null;
					}
					return null;
				}
		}

		event RoutedEventHandler IVisualNode.Loaded
		{
			add { base.Loaded += value; }
			remove { base.Loaded -= value; }
		}

		bool IVisualNode.IsLoaded
		{
			get { return base.IsLoaded; }
		}
		#endregion

		protected override void OnRender(DrawingContext dc)
		{
			if (ShowAlignmentPoint)
			{
				// A dot of radius 1 at the horizontal centre, on the text baseline.
				dc.DrawEllipse(Brushes.Purple, null, new Point(DesiredSize.Width / 2, TextBaselineY), 1, 1);
			}

			base.OnRender(dc);
		}

		#region OperandChanged support
		protected static void OperandChanged(DependencyObject target, DependencyPropertyChangedEventArgs args)
		{
			((VisualMathNode)target).OperandChanged(args);
		}

		protected void OperandChanged(DependencyPropertyChangedEventArgs e)
		{
			// Used as a property-changed callback so the Children collection follows the operand
			// value. A null side is skipped.
			if (e.OldValue != null)
				Children.Remove((UIElement)e.OldValue);
			if (e.NewValue != null)
				Children.Add((UIElement)e.NewValue);
		}
		#endregion

		#region ArrangeOverride support
		/// <summary>
		/// Position the child node to the immediate right of previous node, lining up their baselines.
		/// </summary>
		/// <param name="child">the node to position next</param>
		/// <param name="xPosition">the * coords of xposition of the previous node</param>
		/// <returns>Returns the width of the child node as arranged</returns>
		public double ArrangeChild(VisualMathNode child, double xPosition)
		{
			// The mathematical centerlines, or baselines, of the two nodes
			// would ideally be the same, but these are not generally baselines with 
			// subscripted or superscripted nodes. So take the difference 
			// between the magical ascentlines (baselines) and offset the child node 
			// by that margin. Positive means moving the child DOWN in the y direction
			// as that is the positive direction.
			double ascenefromBottom = TextBaselineY - child.TextBaselineY;

			// Set bounds on this node
			child.ArrangeMathNode(new Rect(new Point(xPosition, ascenefromBottom), child.DesiredSize));

			// Returning the width lets callers chain calls as x += ArrangeChild(child, x). A
			// parent baseline of 12 and a child baseline of 5 put the child's top at y = 7.
			return child.DesiredSize.Width;
		}

		public virtual void HandleMathFormatChanged(DependencyPropertyChangedEventArgs e)
		{
			// If this is a singleton MathFormat, then dobj will already have changed the effective
			// value for this instance, so these may already be invalid.
			if (DebugTools.DevAssert(_font == null).Passed)
				return;
			if (e.Property != MathFormatAttachedProperties.HighlightColorProperty)
				_font = null;
		}
		#endregion

		#region MathFormat Support
		private ExtendedFont _font;

		public ExtendedFont Font
		{
			get
			{
				// Fetched lazily and kept until HandleMathFormatChanged clears it.
				if (_font == null)
					_font = FontManager.GetFont(MathFormat);
				return _font;
			}
		}

		protected static void SetOperatorFontProperties(IMathFormat mathFormat)
		{
			// Forces the operator font with no italic, bold or underline on the given format.
			mathFormat.FontFamilyName = OperatorFontFamilyName;
			mathFormat.IsItalic = false;
			mathFormat.IsBold = false;
			mathFormat.IsUnderline = false;
		}
		#endregion
	}
}
