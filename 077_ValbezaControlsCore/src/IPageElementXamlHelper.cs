#region Using directives

using System.Windows;

#endregion

namespace Valbeza.Controls.Core
{
    // Provides common utility methods for the retargeting of xaml subtrees 
    // to support pagination. Specific implementations of the retargeting 
    // are provided in different sub-classes. For the definitions of Print
    // and Preview view please see the comments under 
    // InteractivePageElementXamlHelper.
    public interface IPageElementXamlHelper
    {
        // Abstract methods which provide implementations for the retargeting of elements
        UIElement GetPrintView(UIElement element);
    }
}
