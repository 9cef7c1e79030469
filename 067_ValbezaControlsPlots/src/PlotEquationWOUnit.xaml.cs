/*
 * Hosts a plot equation that edits one expression in _exp and keeps a second, expression-only
 * editor in _scaling. The stored S-expression wraps _exp's text in a TRACE_EXPR node, and the
 * setter unwraps it again. Delete and Backspace on an empty equation raise RequestRemove, and an
 * evaluation request from _exp commits the equation, which raises RequestEvaluation. XML and
 * data-object persistence write the expression plus an optional formatting override read back in
 * the same layout. Setting PlotCalculatableError adds or removes an error frame around the
 * control.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using Valbeza.Calculation;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Internal;
using Valbeza.Controls.Plots.Presenter;
using Valbeza.Media3D;
using Valbeza.PersistentDataObjects;
using Valbeza.Wpf;
using Valbeza.Xml;
using static Valbeza.DebugTools;
using Unit = Valbeza.Calculation.Core.Unit;

namespace Valbeza.Controls.Plots
{
	/// <summary>
	/// The version of <see cref="PlotEquation"/> that supports only a single expression and no units. Used only for polar plots.
	/// </summary>
	[SuppressMessage( "Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling" )]
	[SuppressMessage( "Maintainability", "CA1502:AvoidExcessiveComplexity" )]
	public partial class PlotEquationWOUnit : PlotEquationBase, IPlotEquation, IDelegateFocus
	{
		// ReSharper disable once InconsistentNaming
		private EngineError _plotCalculatableError;
		private static readonly Type _typeOfThis = typeof(PlotEquationWOUnit);
		// ReSharper disable once UnusedType.Global
#pragma warning disable 612,618
		public event Action<IPlotEquation, Direction> RequestRemove;
#pragma warning restore 612,618
		public event Action RequestEvaluation;

		#region Nonpublic Fields

		/// <summary>
		/// Expression-only editor that shares this control's math format. None of the
		/// serialization, focus or containment members here include it.
		/// </summary>
		private readonly EquationControl _scaling = new EquationControl
		{
			AllowExpressionsOnly = true
		};

		/// <summary>
		/// AddOwner shares EquationControl's property and its metadata with this type.
		/// </summary>
		public new static readonly DependencyProperty CalcIsDisabledProperty =
			EquationControl.CalcIsDisabledProperty.AddOwner( _typeOfThis );

		public static readonly DependencyProperty DisplayNumberFormatProperty =
			EquationControl.DisplayNumberFormatProperty.AddOwner( _typeOfThis );

		/// <summary>
		/// Exists only while PlotCalculatableError is non-null; see its setter.
		/// </summary>
		private RubberBandHighlighter _errorFrame;

		#endregion // Nonpublic Fields

		public PlotEquationWOUnit()
		{
			InitializeComponent();

			// Link the two EquationControls to this plot equation's MathFormat.
			var mathFormatDobjController = new MathFormatDobjController( this );
			var mathFormatDobjController1 = new MathFormatDobjController( _exp );
			var mathFormatDobjController2 = new MathFormatDobjController( _scaling );
			mathFormatDobjController1.SetPropertiesFrom( mathFormatDobjController, true );
			mathFormatDobjController2.SetPropertiesFrom( mathFormatDobjController, true );

			// Evaluation requests from _exp commit this equation. Focus tracking keeps
			// ActiveEquation on whichever editor last received keyboard focus.
			_exp.RequestEvaluation += OnRequestEvaluation;
			_exp.PreviewGotKeyboardFocus += OnPreviewGotKeyboardFocus;

			AttachSExpressionValueChanged();

			BindCommands();

			// Gives DelegateFocus a target before any focus event has arrived.
			ActiveEquation = _exp;

			// The true argument also receives events already marked handled. Traversal moving Next
			// lands at the start of the expression, and any other direction lands at the end.
			AddHandler( CommonRoutedEvents.TraversedFocusEvent,
			            new CustomRoutedEventHandler<FocusNavigationDirection>( OnTraversedFocusEvent ), true );
		}

		private void OnTraversedFocusEvent( object sender, CustomRoutedEventArgs<FocusNavigationDirection> args )
		{
			if (args.Parameter == FocusNavigationDirection.Next)
				NavigateRegionStart();
			else
				NavigateRegionEnd();
		}

		#region Command Bining Stuffs
		private void BindCommands()
		{
			// Delete and Backspace only act when the equation is empty. The navigation commands
			// move the caret to either end of _exp.
			this.AddPreemptiveCommandBinding( EquationCommands.Delete, HandleDelete, null, false );
			this.AddPreemptiveCommandBinding( EquationCommands.Backspace, HandleBackspace, null, false );
			this.AddPreemptiveCommandBinding( EquationCommands.NavigateToEquationEnd, HandleNavigateToEquationEnd, null, true );
			this.AddPreemptiveCommandBinding( EquationCommands.NavigateToEquationStart, HandleNavigateToEquationStart, null, true );
		}

		private void OnPreviewGotKeyboardFocus( object sender, KeyboardFocusChangedEventArgs e )
		{
			if (sender is EquationControl)
				ActiveEquation = (EquationControl)sender;
		}

		private void HandleNavigateToEquationStart(object sender, ExecutedRoutedEventArgs e)
		{
			NavigateRegionStart();
		}

		private void HandleNavigateToEquationEnd( object sender, ExecutedRoutedEventArgs e )
		{
			NavigateRegionEnd();
		}

		private void HandleBackspace( object sender, ExecutedRoutedEventArgs e )
		{
			// The event is marked handled only when removal is requested. On a non-empty equation
			// the key falls through to normal editing.
			if (sender is PlotEquationWOUnit && IsPlotEquationEmpty)
			{
				FireRequestRemove( this, Direction.Reverse );
				e.Handled = true;
			}
		}

		private void HandleDelete( object sender, ExecutedRoutedEventArgs e )
		{
			if (sender is PlotEquationWOUnit && IsPlotEquationEmpty)
			{
				FireRequestRemove( this, Direction.Forward );
				e.Handled = true;
			}
		}

		#endregion Command Bining Stuffs

		/// <summary>
		/// Commits once per edit. Commit() passes true, so the owner also receives
		/// RequestEvaluation.
		/// </summary>
		private void OnRequestEvaluation( ICalculatable calculatable )
		{
			if (!IsCommitted)
				Commit();
		}

		public new string EquationSExpression
		{
			// E.g. an expression (+ a b) is exposed as (@TRACE_EXPR (+ a b)).
			get { return string.Format( "(@TRACE_EXPR {0})", _exp.EquationSExpression ); }

			set
			{
				// Only the wrapped form is accepted; any other string throws FormatException. The
				// greedy Exp group takes everything up to the final parenthesis, so (@TRACE_EXPR
				// (+ a b)) yields (+ a b).
				var r = new Regex( "^\\(@TRACE_EXPR (?<Exp>.*)\\)$" );
				var resultMatch = r.Match( value );

				if (resultMatch.Success)
				{
					string expSExpression = resultMatch.Result( "${Exp}" );
					_exp.EquationSExpression = expSExpression;
				}
				else
				{
					throw new FormatException( "The SExp is not in a correct format. the format should be:(@TRACE_EXPR @PLACEHOLDER )" );
				}
			}
		}

		[Obsolete( "Usage of Exp property is deprecated. Use Expression instead." )]
		public new EquationControl Exp
		{
			get { return _exp; }
		}

		public override IEquationControl Expression
		{
			get { return _exp; }
		}

		public IWhiteboardItem ExpressionItem
		{
			get { return _exp; }
		}

		[Obsolete( "Scaling EquationControl should not be exposed directly." )]
		public new EquationControl Scaling
		{
			get { return _scaling; }
		}

		public IWhiteboardItem ScalingItem
		{
			get { return _scaling; }
		}

		public bool IsExpEmpty
		{
			// Empty means _exp holds nothing but the placeholder node.
			get { return Expression.EquationSExpression == SExpressionUtils.PlaceholderNode; }
		}

		public bool IsPlotEquationEmpty
		{
			get { return IsExpEmpty; }
		}

		#region Serialization and Persistence

		public void SetRegionXmlNode( XmlNode value )
		{
            //in the new node format, there are two child nodes expected: an equation node, and an optional formatting node
			if (value.ChildNodes.Count > 1)
			{
				// The formatting is read into MathFormat only when the second child's name
				// matches. Otherwise the debug assertion fails and formatting is skipped.
				XmlNode paletteNode = value.ChildNodes[1];
				if (DevAssert( paletteNode.Name == "formattingOverride" ).Passed)
				{
					using (var reader = new XmlNodeReader( paletteNode ))
					{
						new MathFormatSerializer( "formattingOverride", paletteNode.NamespaceURI, MathFormat, false ).ReadXml( reader );
					}
				}
			}

            // The first child is always treated as the equation. For a node without children the
            // XmlNodeList indexer yields null, and that null is what gets passed on.
            SetExpressionXmlNode(value.ChildNodes[0]);
		}

		private void SetExpressionXmlNode( XmlNode value )
		{
			Expression.SetRegionXmlNode( value );
		}

		private void SetExpressionSExpression( string value )
		{
			Expression.EquationSExpression = value;
		}

		/// <summary>
		/// Produces the layout SetRegionXmlNode reads: a plotEquation element in the worksheet's
		/// default namespace, holding an imported copy of the expression node, then a
		/// formattingOverride child only when some MathFormat property is set.
		/// </summary>
		public XmlNode GetRegionXmlNode()
		{
			var doc = new XmlDocument();
			string nameSpace = Xml.XmlWorksheetData.McdxNameSpaceManager.LookupNamespace( string.Empty );
			var rootElement = doc.CreateElement("plotEquation", nameSpace);

			XmlNode expressionNode = Expression.GetRegionXmlNode();
			rootElement.AppendChild( doc.ImportNode( expressionNode, true ) );

			if (MathFormat.AreAnyPropertiesSet)
			{
				using (var writer = new XmlNodeWriter( rootElement ))
				{
					new MathFormatSerializer( "formattingOverride", rootElement.NamespaceURI, MathFormat, true ).WriteXml( writer );
				}
			}

			return rootElement;
		}

		/// <summary>
		/// When the expression has no region node, or that node has no children, an empty
		/// plotEquation is returned after an assertion. Otherwise the first child is stored
		/// together with _exp's unwrapped S-expression.
		/// </summary>
		public plotEquation GetDataObject()
		{
			XmlNode region = Expression.GetRegionXmlNode();
			string expSExpression = Expression.EquationSExpression;
			if (region == null || region.FirstChild == null)
			{
				DevAssert( false );
				return new plotEquation();
			}

            return new plotEquation() {
				math = new[] { new mathType { InnerXml = new[] { region.FirstChild }, 
					EquationSExpression = new[] {expSExpression} } },
				formattingOverride = MathFormat.AreAnyPropertiesSet ? MathFormat.GetDataObject( false ) : null
			};
		}

		// Intentional violation of Microsoft naming guideline for public classes.
		// ReSharper disable once InconsistentNaming
		public string EmptyPlotEquationSExp { get { return "(@TRACE_EXPR @PLACEHOLDER )"; } }

		public void SetDataObject( plotEquation equationData )
		{
			// An empty math array leaves the control unchanged. The first math entry restores _exp
			// either from its XML or from its S-expression through the two private setters.
			if (DevAssert( equationData.math.Length != 0 ) == AssertionE.Failed)
				return;
			equationData.math[0].SetXmlNodeOrSExpression( SetExpressionXmlNode, SetExpressionSExpression );
			if (equationData.formattingOverride != null)
				MathFormat.SetDataObject( equationData.formattingOverride );
		}

		#endregion

		public bool AtLeftEdge {
			get { return _exp.AtLeftEdge; }
		}


		public void NavigateRegionEnd()
		{
			// Focus is moved into _exp first so the caret move happens in an editor that holds
			// keyboard focus.
			if (!_exp.IsKeyboardFocusWithin)
				_exp.Focus();
			_exp.NavigateRegionEnd( );
		}

		public void NavigateRegionStart()
		{
			if (!_exp.IsKeyboardFocusWithin)
				_exp.Focus();
			_exp.NavigateRegionStart( );
		}

		public string RegionErrorSExp
		{
			// Only _exp is consulted; a non-empty error trips a debug assertion but is still
			// returned.
			get
			{
				if (_exp.ErrorSExpression != string.Empty)
					DevAssert( false );
				if (_exp.ErrorSExpression != string.Empty)
					return _exp.ErrorSExpression;
				return string.Empty;
			}
		}

		public string RegionErrorCode
		{
			get
			{
				if (_exp.ErrorCode != string.Empty)
					DevAssert( false );
				if (_exp.ErrorCode != string.Empty)
					return _exp.ErrorCode;
				return string.Empty;
			}
		}

		public NumberFormat DisplayNumberFormat
		{
			get { return (NumberFormat)GetValue( DisplayNumberFormatProperty ); }

			set
			{
				SetValue( DisplayNumberFormatProperty, value );
				// Forwards the value just stored so _exp displays numbers in the same format.
				_exp.DisplayNumberFormat = DisplayNumberFormat;
			}
		}

		public void Commit()
		{
			Commit( true );
		}

		/// <summary>
		/// The handler is detached around Expression.Commit so that an evaluation request raised
		/// during the commit cannot re-enter Commit. IsCommitted is set only after the commit.
		/// </summary>
		public void Commit( bool fireEvent )
		{
			if( fireEvent )
				FireRequestEvaluation();

			Expression.RequestEvaluation -= OnRequestEvaluation;
			Expression.Commit();
			Expression.RequestEvaluation += OnRequestEvaluation;
			IsCommitted = true;
		}

		public EquationControl ActiveEquation { get; private set; }

		public IEquationControl FocusedEquation
		{
			get
			{
				// Null unless keyboard focus is inside _exp.
				if (!_exp.IsKeyboardFocusWithin)
					return null;
				return _exp;
			}
		}

		public SynchronizationStatus SynchronizationStatus { get { return _exp.SynchronizationStatus; } }
		public CalculatingStatus CalculatingStatus { get { return _exp.CalculatingStatus; } }

		public IList<Unit> Units
		{
			set
			{
				// Write-only; only a non-null, empty list is accepted. Null or any unit throws
				// PlotInvalidResultException.
				if (value == null || value.Count >= 1)
					throw new PlotInvalidResultException("PlotControl.Error.UnitsAreNotSupportedInRange");
			}
		}

		public override IEquationControl ScalingEquation { get { return _scaling; } }

		public int RegionErrorCount
		{
			get
			{
				return _exp.ErrorCount;
			}
		}

		private void FireRequestEvaluation()
		{
			if (RequestEvaluation != null)
				RequestEvaluation();

		}

		private void FireRequestRemove(PlotEquationWOUnit plotEquation, Direction direction)
		{
			if (RequestRemove != null)
				RequestRemove(plotEquation, direction);
		}

		public void DelegateFocus()
		{
			// If Focus returns false, layout is forced and focus is tried once more; the second
			// result is not checked.
			if (!ActiveEquation.Focus())
			{
				ActiveEquation.UpdateLayout();
				ActiveEquation.Focus();
			}
		}

		public string ScalingRl
		{
			// Always the constant expression for the number 1.
			get { return "(number 1)"; }
		}
		public EngineError PlotCalculatableError
		{
			get { return _plotCalculatableError; }
			set
			{
				// Frames change only when the error reference changes. A non-null error creates a
				// frame if none exists, and null removes an existing one.
				if( _plotCalculatableError != value)
				{
					_plotCalculatableError = value;
					if ( value == null )
					{
						if( _errorFrame != null )
						{
							_errorFrame.Remove();
							_errorFrame = null;
						}
					}
					else if (_errorFrame == null)
						_errorFrame = PlotControl.CreateErrorFrame( this );
				}
			}
		}

		public override IEnumerable<IEquationControl> ContainedEquationControls
		{
			// Yields only _exp; _scaling is not part of the contained editors.
			get { yield return _exp; }
		}

		/// <summary>
		/// Explicit implementations return the layout sizes inherited from the base element.
		/// </summary>
		double IPlotEquation.ActualWidth
		{
			get { return base.ActualWidth; }
		}

		double IPlotEquation.ActualHeight
		{
			get { return base.ActualHeight; }
		}
	}
}
