/*
 * Defines routed event identifiers owned by CommonRoutedEvents, so controls raise and handle them
 * through the same shared RoutedEvent objects. Bubbling events travel from the source up its
 * ancestors; direct ones reach only handlers on the raising element. Caret-leaving events carry a
 * direction in their own args type.
 */
using System;
using System.Collections.Generic;
using Valbeza.Wpf;
using System.Windows;
using System.Windows.Input;

namespace Valbeza.Controls.Core;

/// <summary>
/// Common Routed Events
/// </summary>
public class CommonRoutedEvents
{
	/// <summary>
	/// Static initializers run in textual order, so this must stay above the registrations that use
	/// it; moved below, they would receive null.
	/// </summary>
	private static readonly Type _typeOfThis = typeof(CommonRoutedEvents);

	public static readonly RoutedEvent ContentChangedEvent = EventManager.RegisterRoutedEvent("ContentChanged",
		RoutingStrategy.Bubble,
		typeof(RoutedEventHandler),
		_typeOfThis);

	/// <summary>
	/// Direct routing: only handlers attached to the element that raises it run.
	/// </summary>
	public static readonly RoutedEvent TraversedFocusEvent = EventManager.RegisterRoutedEvent("TraversedFocus",
		RoutingStrategy.Direct,
		typeof(CustomRoutedEventHandler<FocusNavigationDirection>),
		_typeOfThis);

	public static readonly RoutedEvent CopyWhiteboardItemsEvent = EventManager.RegisterRoutedEvent("CopyWhiteboardItems",
		RoutingStrategy.Bubble,
		typeof(CustomRoutedEventHandler<IEnumerable<IWhiteboardItem>>),
		_typeOfThis);

	public static readonly RoutedEvent CopySingleItemNoImageEvent = EventManager.RegisterRoutedEvent("CopySingleItemNoImage",
		RoutingStrategy.Bubble,
		typeof(CustomRoutedEventHandler<IWhiteboardItem>),
		_typeOfThis);
	
	public class CaretLeavesTextRegionEventArgs : RoutedEventArgs
	{
		/// <summary>
		/// Because Above and Below share values with Up and Down, ToString on those values may
		/// yield either name.
		/// </summary>
		public enum TextAreaLeavingDirection
		{
			// These negative values help us compare against focus traversal direction, if desired.
			Up = -1,
			Down = 1,
			Left = 2,
			Right = 3,
			// The names the worksheet reads for leaving upwards and downwards.
			Above = Up,
			Below = Down
		}

		/// <summary>
		/// Defaults to 0, which matches none of the named directions unless set.
		/// </summary>
		public TextAreaLeavingDirection LeavingDirection { get; set; }

		/// <summary>
		/// Storing the event here lets the args be passed straight to RaiseEvent.
		/// </summary>
		public CaretLeavesTextRegionEventArgs(RoutedEvent routedEvent)
		{
			RoutedEvent = routedEvent;
		}
	}

	public delegate void CaretLeavesTextRegionEventHandler(object sender, CaretLeavesTextRegionEventArgs args);

	public static readonly RoutedEvent CaretLeavesTextAreaEvent = EventManager.RegisterRoutedEvent("CaretLeavesTextArea",
		RoutingStrategy.Bubble,
		typeof(CaretLeavesTextRegionEventHandler),
		_typeOfThis);
	
	public static readonly RoutedEvent RequestRestoreInsertionPointEvent = EventManager.RegisterRoutedEvent("RequestRestoreInsertionPoint",
		RoutingStrategy.Bubble,
		typeof(RoutedEventHandler),
		_typeOfThis);

	public static readonly RoutedEvent BlockedPreviewMouseDownEvent = EventManager.RegisterRoutedEvent("BlockedPreviewMouseDown",
		RoutingStrategy.Bubble,
		typeof(CustomRoutedEventHandler<MouseButtonEventArgs>),
		_typeOfThis);

	public static readonly RoutedEvent WasMeasuredEvent = EventManager.RegisterRoutedEvent("WasMeasured",
		RoutingStrategy.Direct,
		typeof(RoutedEventArgs),
		_typeOfThis);
}
