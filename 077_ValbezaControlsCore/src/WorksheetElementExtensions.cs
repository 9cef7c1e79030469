using System.Windows;
using System.Windows.Media;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// The worksheet state of an element, read as extension methods.
    /// </summary>
    public static class WorksheetElementExtensions
    {
        public static bool GetIsOnVisiblePage(this UIElement element)
        {
            return AttachedProperties.GetIsOnVisiblePage(element);
        }

        public static void SetIsOnVisiblePage(this UIElement element, bool value)
        {
            AttachedProperties.SetIsOnVisiblePage(element, value);
        }

        /// <summary>
        /// The element a drag resizes (an inner part for some regions), and whether it keeps its
        /// aspect ratio (see <see cref="FrameworkElementFacade.GetResizableElement"/>).
        /// </summary>
        public static FrameworkElement GetResizableElement(this FrameworkElement element, DragMode dragMode, out bool preserveAspectRatio)
        {
            return FrameworkElementFacade.GetResizableElement(element, dragMode, out preserveAspectRatio);
        }

        public static IWorksheetProperties GetWorksheetProperties<TVisual>(this TVisual visual) where TVisual : Visual
        {
            return WorksheetPropertiesManager.GetWorksheetProperties(visual);
        }
    }
}
