using System.Windows;

// ReSharper disable once CheckNamespace
namespace Valbeza.Controls.Core
{
  /// <summary>
  /// This interface is to allow specialized resize behavior for elements.  Elements in document
  /// will support this interface.
  /// </summary>
  public interface IResizableElementDispatcher
  {
    /// <summary>
    /// Get the fe that will be resized.  This is needed so that the correct adorners
    /// appear around the element when it is selected.
    /// </summary>
    FrameworkElement SubElementToResize
    {
      // Resize adorners attach to this element, which may differ from the implementing element.
      get;
    }
  }
}
