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

        public static IWorksheetProperties GetWorksheetProperties<TVisual>(this TVisual visual) where TVisual : Visual
        {
            return WorksheetPropertiesManager.GetWorksheetProperties(visual);
        }
    }
}
