/*
 * Abstract whiteboard control that adds calculation behaviour on top of WhiteboardControl, mostly
 * by delegating to an IMathboardViewModel and its model. The constructor takes the model from the
 * view model, binds size limits, subscribes to the model's calculatable add, remove and move
 * notifications, and registers command and key bindings. Number, matrix and text format commands
 * reach the selected regions, the active item or every descendant, each wrapped in a CommandScope
 * named after the command. While the crosshair is visible, number and matrix format commands edit
 * the control's own inherited format values instead, and text format commands do nothing.
 * HasItemInViewPort searches breadth-first through nested mathboards, shifting the viewport by
 * each item's offset as it descends.
 */
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Whiteboard;
using Valbeza.Calculation.Core;
using Valbeza.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Valbeza.Services;
using Valbeza.Undo;
using System.Windows.Documents;
using System.Diagnostics.CodeAnalysis;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.Core.BookmarkTags;
using System.ComponentModel;
using Valbeza.Core;

namespace Valbeza.Controls.Mathboard
{
	[SuppressMessage( "Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Whiteboard" )]
	[SuppressMessage( "Sonar.Complexity", "S1448:ClassesShouldNotBeTooComplex", Justification = "<Pending>" )]
	public abstract class MathboardControl : WhiteboardControl, IMathboardControl
	{
		/// <summary>
		/// Set once in the constructor from viewModel.Model; it is the source of the calculatable
		/// events, children, IsEmpty, and the IO region and bookmark managers.
		/// </summary>
		protected readonly IMathboardModel _model;
		/// <summary>
		/// Uses an "as" cast, so it is null when ViewModel is not an IMathboardViewModel; the
		/// members below dereference it without checking.
		/// </summary>
		protected IMathboardViewModel MathboardViewModel
		{
			get { return ViewModel as IMathboardViewModel; }
		}

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public NumberFormat CurrentNumberFormat
		{
			// Pass-through to the view model; the change comes back through
			// ViewModelPropertyChangedHandler and is re-raised by FirePropertyChanged.
			get { return MathboardViewModel.CurrentNumberFormat; }
			set { MathboardViewModel.CurrentNumberFormat = value; }
		}

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public MatrixFormat CurrentMatrixFormat
		{
			get { return MathboardViewModel.CurrentMatrixFormat; }
			set { MathboardViewModel.CurrentMatrixFormat = value; }
		}

		public TextFormat CurrentTextFormat
		{
			get { return MathboardViewModel.CurrentTextFormat; }
			set { MathboardViewModel.CurrentTextFormat = value; }
		}
		protected abstract ISerializationStrategy SerializationStrategy { get; set; }
		protected abstract IDeserializationStrategy DeserializationStrategy { get; set; }

		public bool HideFromCalculationButtonEnabled { get { return MathboardViewModel.HideFromCalculationButtonEnabled; } }
		public bool HideFromCalculationButtonChecked { get { return MathboardViewModel.HideFromCalculationButtonChecked; } }

		/// <summary>
		/// Each event starts with an empty delegate so it can be invoked without a null check.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = delegate { };

		public event Action<ICalculatableContainer, ICalculatable> CalculatableAdded = delegate { };
		public event Action<ICalculatable> CalculatableRemoved = delegate { };
		public event Action<ICalculatable> CalculatableMoved = delegate { };

		public event Action<IWhiteboardItem> OnGotFocusEvent = delegate { };
		public event Action<IWhiteboardItem, Direction> RequestRemove = delegate { };

		/// <summary>
		/// Overrides the IsInPrinting metadata for this type so that every change reaches
		/// OnIsInPrintingPropertyChanged.
		/// </summary>
		static MathboardControl()
		{
			DocumentAttachedProperties.IsInPrintingProperty.OverrideMetadata(
				typeof( MathboardControl ),
				new FrameworkPropertyMetadata( OnIsInPrintingPropertyChanged ) );
		}

		/// <summary>
		/// Order matters: _model must be assigned before HookupEvents subscribes to it, and the
		/// extra resources are merged before any bindings or the canvas are created.
		/// </summary>
		protected MathboardControl( IMathboardViewModel viewModel, ResourceDictionary dict = null )
			: base( viewModel )
		{
			_model = viewModel.Model;

			if( dict != null )
				Resources.MergedDictionaries.Add( dict );

			BindProperties();
			HookupEvents();
			BindCommands();
			SetupInputGestures();
		}
		
		private void SetupInputGestures()
		{
			InputBindings.Add( new KeyBinding( EditingCommands.MoveDownByPage, Gestures.PageDown ) );
			InputBindings.Add( new KeyBinding( EditingCommands.MoveUpByPage, Gestures.PageUp ) );
		}

		private void BindProperties()
		{
			// These bindings have no Source, so they resolve against DataContext and push the view
			// model's content size and limits onto the control, one way.
			BindProperty( "ContentHeight", HeightProperty );
			BindProperty( "ContentWidth", WidthProperty );
			BindProperty( "MinimumHeight", MinHeightProperty );
			BindProperty( "MinimumWidth", MinWidthProperty );
			BindProperty( "MaximumHeight", MaxHeightProperty );
			BindProperty( "MaximumWidth", MaxWidthProperty );

			// The canvas is given DataContext as an IWhiteboardViewModel, so it gets null if
			// DataContext is not set to one at this point.
			WhiteboardCanvas canvas = new WhiteboardCanvas( DataContext as IWhiteboardViewModel );
			canvas.Background = Brushes.Transparent;
			Content = canvas;
		}

		/// <summary>
		/// The trigger only affects TwoWay or OneWayToSource bindings; with the default OneWay mode
		/// it has no effect.
		/// </summary>
		protected void BindProperty( string sourceProperty, DependencyProperty targetProperty, BindingMode mode = BindingMode.OneWay )
		{
			Binding binding = new Binding {
				Mode = mode,
				Path = new PropertyPath( sourceProperty ),
				UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
			};
			BindingOperations.SetBinding( this, targetProperty, binding );
		}

		private void HookupEvents()
		{
			_model.CalculatableAdded += HandleCalculatableAdded;
			_model.CalculatableRemoved += HandleCalculatableRemoved;
			_model.CalculatableMoved += HandleCalculatableMoved;
			// Activation in the view model raises the same OnGotFocusEvent as WPF focus does in
			// OnGotFocus, so one focus change may raise it twice.
			MathboardViewModel.Activated += FireOnGotFocus;
		}

		private void BindCommands()
		{
			CommandBindings.Add( new CommandBinding( EquationCommands.Commit, delegate ( object sender, ExecutedRoutedEventArgs args )
			{
				MathboardViewModel.RecalculateCmdHandler();
				//We need to call RecalculateCmdHandler from here so that RecalculateCmdHandler gets called irrespective of whiteboard selection
				//So calling MathboardViewModel.RecalculateCmdHandler() from this Commit handler
			} ) );

			CommandBindings.Add( new CommandBinding( EquationCommands.SetNumberFormatFieldCommand, OnSetNumberFormatField ) );

			CommandBindings.Add( new CommandBinding( EquationCommands.ToggleHideFromCalculationContext, OnToggleHideFromCalculationContext ) );

			CommandBindings.Add( new CommandBinding( EquationCommands.SetMatrixFormatFieldCommand, OnSetMatrixFormatField ) );

			// All the editing commands below share one handler and are enabled only when the
			// selection consists of text regions.
			CommandBindings.Add( new CommandBinding( EditingCommands.ToggleBullets, OnSetTextFormatField, CanChangeTextStyle ) );

			CommandBindings.Add( new CommandBinding( EditingCommands.ToggleNumbering, OnSetTextFormatField, CanChangeTextStyle ) );

			CommandBindings.Add( new CommandBinding( EditingCommands.AlignLeft, OnSetTextFormatField, CanChangeTextStyle ) );

			CommandBindings.Add( new CommandBinding( EditingCommands.AlignRight, OnSetTextFormatField, CanChangeTextStyle ) );

			CommandBindings.Add( new CommandBinding( EditingCommands.AlignCenter, OnSetTextFormatField, CanChangeTextStyle ) );

			CommandBindings.Add( new CommandBinding( EditingCommands.AlignJustify, OnSetTextFormatField, CanChangeTextStyle ) );

			CommandBindings.Add( new CommandBinding( EditingCommands.IncreaseIndentation, OnSetTextFormatField, CanChangeTextStyle ) );

			CommandBindings.Add( new CommandBinding( EditingCommands.DecreaseIndentation, OnSetTextFormatField, CanChangeTextStyle ) );

			CommandBindings.Add( new CommandBinding( WhiteboardCommands.InsertVerticalSpace, InsertVerticalSpace, CanInsertVerticalSpace ) );
			CommandBindings.Add( new CommandBinding( WhiteboardCommands.DeleteVerticalSpaceAbove, DeleteVerticalSpaceAbove, CanDeleteVerticalSpaceAbove ) );
			CommandBindings.Add( new CommandBinding( WhiteboardCommands.DeleteVerticalSpaceBelow, DeleteVerticalSpaceBelow, CanDeleteVerticalSpaceBelow ) );
		}

		protected override void ViewModelPropertyChangedHandler( object sender, PropertyChangedEventArgs e ) {
			base.ViewModelPropertyChangedHandler( sender, e );
			// Only these property names are re-raised from the control; other view model changes
			// are handled by the base class alone.
			if (e.PropertyName == "CurrentNumberFormat" || e.PropertyName == "CurrentMatrixFormat" || e.PropertyName == "CurrentTextFormat"
				|| e.PropertyName == "ContentWidth" || e.PropertyName == "ContentHeight" || e.PropertyName == "HideFromCalculationButtonEnabled"
				|| e.PropertyName == "HideFromCalculationButtonChecked" || e.PropertyName == "ActiveDescendant" || e.PropertyName == "SelectedDescendants")
				FirePropertyChanged( e );
		}

		protected override void OnGotFocus( RoutedEventArgs e )
		{
			base.OnGotFocus( e );
			FireOnGotFocus();
		}

		private void OnSetNumberFormatField( object sender, ExecutedRoutedEventArgs e )
		{
			// Routed commands bubble up from child elements; only those whose source is this
			// control itself are handled here, and the rest are left alone.
			if( this != e.Source )
				return;

			RoutedCommand cmd = e.Command as RoutedCommand;
			if( cmd == null )
				return;

			using( new CommandScope( cmd.ToString() ) )
			{
				// With the crosshair showing, the change goes to the control's inherited
				// DisplayNumberFormat value, and nothing is dispatched to items.
				if( ViewModel.IsCrosshairVisible ) {
					( (NumberFormat)GetValue( EquationControl.DisplayNumberFormatProperty ) ).SetPropertyValueWithCommand( cmd, e.Parameter as SetPropertyValueCommandParameter );
					return;
				}
				DispatchCommandWithinSolveBlock( cmd, e.Parameter, PropertiesForUpdate.NumberFormat );
			}
		}

		private void OnSetMatrixFormatField( object sender, ExecutedRoutedEventArgs e )
		{
			if( this != e.Source )
				return;

			RoutedCommand cmd = e.Command as RoutedCommand;
			if( cmd == null )
				return;

			using( new CommandScope( cmd.ToString() ) )
			{
				// Same crosshair rule as for number formats, applied to the inherited
				// ResultMatrixFormat value.
				if( ViewModel.IsCrosshairVisible ) {
					( (MatrixFormat)GetValue( EquationControl.ResultMatrixFormatProperty ) ).SetPropertyValueWithCommand( cmd, e.Parameter as SetPropertyValueCommandParameter );
					return;
				}
				DispatchCommandWithinSolveBlock( cmd, e.Parameter, PropertiesForUpdate.MatrixFormat );
			}
		}

		private void OnSetTextFormatField( object sender, ExecutedRoutedEventArgs e )
		{
			if( this != e.Source )
				return;

			RoutedUICommand cmd = e.Command as RoutedUICommand;
			if( cmd == null )
				return;

			using( new CommandScope( cmd.ToString() ) )
			{
				// Text format changes are ignored while the crosshair is visible.
				if( ViewModel.IsCrosshairVisible )
					return;

				DispatchCommandWithinSolveBlock( cmd, e.Parameter, PropertiesForUpdate.TextFormat );
			}
		}

		private void CanChangeTextStyle( object sender, CanExecuteRoutedEventArgs args )
		{
			// With nothing selected the command is disabled, even if an item is active; otherwise
			// it is enabled only when every selected region is a text region.
			if( SelectedDescendants.Any() )
			{
				IRegionCollectionWithProperty regions = AppServiceRegistry.GetService<IRegionCollectionWithPropertyCreator>().CreateRegionCollection( SelectedDescendants );
				args.CanExecute = regions.AreAllTextRegions;
			}
			else
			{
				args.CanExecute = false;
			}
		}

		/// <summary>
		/// Chooses the target in priority order: the selection, then the active item, then, when
		/// nothing is active and the crosshair is hidden, every descendant. With the crosshair
		/// visible and nothing selected or active, the command is dropped.
		/// </summary>
		private void DispatchCommandWithinSolveBlock( RoutedCommand cmd, object parameter, PropertiesForUpdate propertyForUpdate )
		{
			if( SelectedDescendants.Any() )
			{
				AppServiceRegistry.GetService<IRegionCollectionWithPropertyCreator>().CreateRegionCollection( SelectedDescendants )
													  .DispatchCommand( cmd, parameter, propertyForUpdate );
			}
			else if( ActiveDescendant != null )
			{
				// The test is on ActiveDescendant, but the command targets ActiveItem cast to
				// IInputElement.
				cmd.Execute( parameter, ActiveItem as IInputElement );
			}
			// When the cursor is in EOF, then the format change has to be applied
			// to all the remaining elements but not to the whiteboard itself.
			// RecursivelyEnumerateDescendantItemssBypassWhiteboard does not include the items from the whiteboard.
			else if( !ViewModel.IsCrosshairVisible )
			{
				AppServiceRegistry.GetService<IRegionCollectionWithPropertyCreator>()
				.CreateRegionCollection( RecursivelyEnumerateDescendantItemssBypassWhiteboard() )
				.DispatchCommand( cmd, parameter, propertyForUpdate );
			}
		}
		
		protected virtual void HandleCalculatableAdded( ICalculatableContainer container, ICalculatable calculatable )
		{
			// The model's container argument is dropped, and this control is passed as the
			// container instead.
			CalculatableAdded( this, calculatable );
		}

		protected virtual void HandleCalculatableRemoved( ICalculatable calculatable )
		{
			CalculatableRemoved( calculatable );
		}

		protected virtual void HandleCalculatableMoved( ICalculatable calculatable )
		{
			CalculatableMoved( calculatable );
		}

		/// <summary>
		/// Virtual so that subclasses can refuse hiding; by default it is allowed.
		/// </summary>
		public virtual bool CanHideFromCalculationContext { get { return true; } }

		public abstract bool HideFromCalculationContext { get; set; }

		public abstract string GetBlockEquationTypeAttributeName( IWhiteboardItem item );

		public void OnToggleHideFromCalculationContext( object sender, RoutedEventArgs e ){ MathboardViewModel.ToggleHideFromCalculationContext(); }

		// Since MathContext discards all settings if they are the same as default,
		// this fixes an issue such as: changing the NumberFormat on the MathContext has no effect and
		// HTML/Word export will always generate default NumberFormat.
		protected void FirePropertyChanged( PropertyChangedEventArgs e ) {
			// The backfill runs only while the crosshair is visible and only when the view model's
			// format is null while the matching inherited value is not, so a user-set format is
			// never overwritten.
			if (ViewModel.IsCrosshairVisible) {
				if (e.PropertyName == "CurrentNumberFormat" && CurrentNumberFormat == null && GetValue(EquationControl.DisplayNumberFormatProperty) != null)
					CurrentNumberFormat = (NumberFormat)GetValue( EquationControl.DisplayNumberFormatProperty );
				if (e.PropertyName == "CurrentMatrixFormat" && CurrentMatrixFormat == null && GetValue(EquationControl.ResultMatrixFormatProperty) != null)
					CurrentMatrixFormat = (MatrixFormat)GetValue( EquationControl.ResultMatrixFormatProperty );
				if (e.PropertyName == "CurrentTextFormat" && CurrentTextFormat == null && GetValue(TextFormat.TextFormatProperty) != null)
					CurrentTextFormat = (TextFormat) GetValue(TextFormat.TextFormatProperty);
			}
			// The size is bound to ContentHeight and ContentWidth, so a new measure pass is
			// requested before listeners are told.
			if( e.PropertyName == "ContentHeight" || e.PropertyName == "ContentWidth" )
				InvalidateMeasure();
			PropertyChanged( this, e );
		}

		public IEnumerable<ICalculatable> CalculatableChildren
		{
			get { return _model.CalculatableChildren; }
		}

		/// <summary>
		/// Looks only at direct calculatable children that implement ICalculationErrorOwner; it
		/// returns false for an empty list or when none report the error.
		/// </summary>
		public bool ContainsError( EngineError error )
		{
			foreach( ICalculatable calculatable in CalculatableChildren )
			{
				ICalculationErrorOwner errorItem = calculatable as ICalculationErrorOwner;
				if( errorItem != null && errorItem.ContainsError( error ) ) return true;
			}
			return false;
		}

		public void ShowError( EngineError error )
		{
			// Only the first child that contains the error is asked to show it; nothing happens if
			// no child contains it.
			foreach (ICalculatable calculatable in CalculatableChildren) {
                ICalculationErrorOwner errorItem = calculatable as ICalculationErrorOwner;
                if (errorItem != null && errorItem.ContainsError(error)) {
                    errorItem.ShowError(error);
                    return;
                }
            }
        }

        public EngineError CurrentError
        {
            get
            {
                // Null when no item is active or when the active item does not own calculation
                // errors.
                ICalculationErrorOwner activeItem = ActiveItem as ICalculationErrorOwner;
				if( activeItem != null ) return activeItem.CurrentError;

                return null;
            }
        }

		public double VerticalAlignmentOffset { get { return 0; } }

		public bool IsEmpty { get { return _model.IsEmpty; } }
				
		public void Activate( bool isActive )
		{
			ActivateWhiteboard( isActive );
		}

		/// <summary>
		/// Ignores the direction, activates the whole whiteboard and returns no offset; subclasses
		/// may override.
		/// </summary>
		public virtual Vector? NavigateIntoItem( Direction direction )
		{
			Activate( true );
			return null;
		}

		public void SimulateMouseClick( Point location, int numberOfClicks )
		{
			// Only moves the insertion point to the given location.
			InsertionPoint = location;
		}

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public IIORegionManager InputOutputRegionManager
		{
			get { return _model.IoRegionManager; }
			set { _model.IoRegionManager = value; }
		}

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public IBookmarksManager BookmarksManager
		{
			get { return _model.BookmarksManager; }
			set { _model.BookmarksManager = value; }
		}
		
		public bool CanToggleInputRegion()
		{
			return MathboardViewModel.CanToggleRegionsAsInput();
		}

		public bool CanToggleOutputRegion()
		{
			return MathboardViewModel.CanToggleRegionsAsOutput();
		}

		public void ToggleInputRegion()
		{
			MathboardViewModel.ToggleInputRegions();
		}

		public void ToggleOutputRegion()
		{
			MathboardViewModel.ToggleOutputRegions();
		}

		/// <summary>
		/// Filters top-level WhiteboardItems only; regions inside nested boards are not included.
		/// </summary>
		public IEnumerable<IIORegionBase> IORegions { get{ return WhiteboardItems.OfType<IIORegionBase>(); } }

		public override void CanInsertVerticalSpace( object sender, CanExecuteRoutedEventArgs e )
		{
			e.CanExecute = ViewModel.CanInsertVerticalSpace;
		}

		public override void CanDeleteVerticalSpaceAbove( object sender, CanExecuteRoutedEventArgs e )
		{
			e.CanExecute = ViewModel.CanDeleteVerticalSpaceAbove;
		}

		public override void CanDeleteVerticalSpaceBelow( object sender, CanExecuteRoutedEventArgs e )
		{
			e.CanExecute = ViewModel.CanDeleteVerticalSpaceBelow;
		}

		public override void InsertVerticalSpace( object sender, ExecutedRoutedEventArgs e )
		{
			// Uses the parameter when it is a boxed int; any other value, such as null or the
			// string "3", gives 1. Marking the event handled stops further routing.
			int numEmptyLines = (e.Parameter as int?).GetValueOrDefault( 1 );
			ViewModel.InsertVerticalSpace( numEmptyLines, false, false );
			e.Handled = true;
		}

		public override void DeleteVerticalSpaceAbove( object sender, ExecutedRoutedEventArgs e )
		{
			int numEmptyLines = (e.Parameter as int?).GetValueOrDefault( 1 );
			ViewModel.DeleteVerticalSpaceAbove( numEmptyLines );
			e.Handled = true;
		}

		public override void DeleteVerticalSpaceBelow( object sender, ExecutedRoutedEventArgs e )
		{
			// Same pattern, but the fallback is DeleteEmptySpaceDefaultLinesCount rather than 1.
			int numEmptyLines = ( ( e.Parameter as int? ) ?? DeleteEmptySpaceDefaultLinesCount );
			ViewModel.DeleteVerticalSpaceBelow( numEmptyLines );
			e.Handled = true;
		}

		protected abstract string GetInternalHelpContext();

		private void FireOnGotFocus() {
			OnGotFocusEvent( this );
		}
		
		public IRegionFactory RegionFactory { get; set; }

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public IMathFormat DeserializeMathFormat {
			// Write-only; the value is stored on the current DeserializationStrategy, so that
			// strategy must be set before this is assigned.
			set { DeserializationStrategy.DeserializeMathFormat = value; }
		}

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public IDictionary<IdLabels, ExtendedFont> DeserializeLabeledIdFormat {
			set { DeserializationStrategy.DeserializeLabeledIdFormat = value; }
		}
		
		/// <summary>
		/// Returning false tells WPF's XAML serialization not to write Content, which here is the
		/// canvas built in BindProperties.
		/// </summary>
		public override bool ShouldSerializeContent()
		{
			return false;
		}

		public virtual string GetHelpContext()
		{
			// Falls back to the subclass's own help context when no item is active.
			if( ActiveItem == null )
				return GetInternalHelpContext();

			return ActiveItem.GetHelpContext();
		}

		/// <summary>
		/// Checks if we are in printing mode and if so make sure the viewmodel knows about it, so it won't try to calculate
		/// </summary>
		private static void OnIsInPrintingPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			MathboardControl control = d as MathboardControl;
			// Ignores objects of other types; for this control, the new bool is copied to the view
			// model so that it knows about printing.
			if( control == null )
				return;

			control.MathboardViewModel.IsInPrinting = (bool)e.NewValue;
		}
		/// <summary>
		/// Seeds a queue with every top-level item paired with the initial viewport, then dequeues
		/// until one intersects its viewport. A mathboard item that misses has its items queued
		/// with the shifted viewport, so nested content is still searched. Returns false when there
		/// are no items.
		/// </summary>
		public bool HasItemInViewPort( Rect initialViewPortRect )
		{
			bool isItemInViewPort = false;
			Queue<(IWhiteboardItem item, Rect viewPortRect)> nodesToProcess = new Queue<(IWhiteboardItem, Rect)>();
			WhiteboardItems.Each( item => {
				nodesToProcess.Enqueue( (item, initialViewPortRect) );
			} );
			while( !isItemInViewPort && nodesToProcess.IsNotEmpty() )
			{
				(var item, var viewPortRect) = nodesToProcess.Dequeue();
				// Every item, nested or not, is measured through this control's
				// WhiteboardItemManager.
				isItemInViewPort = IsItemInViewPort( WhiteboardItemManager, item, viewPortRect, out Rect subViewPort );
				if( !isItemInViewPort && item is IMathboardControl mathboard ) {
					mathboard.WhiteboardItems.Each( subItem =>{
						nodesToProcess.Enqueue( (subItem, subViewPort) );
					} );
				}
			}
			return isItemInViewPort;
		}

		/// <summary>
		/// The subViewPort is produced even when the item misses. Example: viewport (10,20) with
		/// size 100x50 and item at X=30, Y=5 give a subViewPort at (-20,15) with the same size.
		/// </summary>
		protected static bool IsItemInViewPort( IWhiteboardItemManager parentItemsManager, IWhiteboardItem item, Rect viewPortRect, out Rect subViewPort )
		{
			var itemRect = parentItemsManager.GetItemRect( item );
			bool isItemInViewPort = viewPortRect.IntersectsWith( itemRect );

			subViewPort = Rect.Offset( viewPortRect, -itemRect.X, -itemRect.Y );

			return isItemInViewPort;
		}
	}
}
