using System.Windows;

namespace Valbeza.Controls.Core
{
	/// <summary>The data required for computing an element's size when it's inside a VBox, HBox or Grid.</summary>
	/// <remarks>
	/// The FrameworkElement's DataContext must either be an IResizable or be set to the value of targetDimensions
	/// </remarks>
	public class SubElementToResizeData
	{
		/// <summary>The instance that wants to participate in the framework's <see cref="System.Windows.FrameworkElement.DesiredSize"/> behavior.</summary>
		public FrameworkElement Element { get; private set; }

		/// <summary>True if the Width and Height of the element should be persisted during serialization.</summary>
		public bool SerializeDimensions { get; private set; }

		/// <summary>True if the element is a full-sized row or column in a HBox or VBox, and therefore needs its width or height clamped (respectively) to its parent box's size.</summary>
		public bool IsFullSize { get; private set; }


		/// <summary>
		/// Constructs a new SubElementToResizeData instance
		/// </summary>
		/// <param name="element">The UIElement whose property will be adjusted to control its resizing behavior.</param>
		/// <param name="serializeDimensions">True if the element's Width and Height properties should be serialized.  This can be false where the data is stored in another location for serialization (ie Regions and ICellValue).</param>
		/// <param name="isFullSize">True if the element is to be auto-sized.</param>
		public SubElementToResizeData(FrameworkElement element, bool serializeDimensions, bool isFullSize)
		{
			Element = element;
			SerializeDimensions = serializeDimensions;
			IsFullSize = isFullSize;
		}
	}

	public static class ResizableElementAttachedProperties
	{
		private static readonly System.Type _typeOfThis = typeof(ResizableElementAttachedProperties);
		public static readonly DependencyProperty IsResizingProperty =
			 DependencyProperty.RegisterAttached("IsResizing", typeof(bool), _typeOfThis);

		public static bool GetIsResizing(DependencyObject element)
		{
			return (bool) element.GetValue(IsResizingProperty);
		}

		/// <summary>
		/// Sets the flag that indicates the UI element is doing an interactive resize
		/// </summary>
		/// <remarks>
		/// For speed, the flag is cleared when it is set to false, since it's only used during the current iteration.
		/// </remarks>
		public static void SetIsResizing(DependencyObject element, bool value)
		{
			// Setting false clears the local value instead of storing false, so the property falls
			// back to its default.
			if (value)
			{
				element.SetValue(IsResizingProperty, true);
			}
			else
			{
				element.ClearValue(IsResizingProperty);
			}
		}
	}
}
