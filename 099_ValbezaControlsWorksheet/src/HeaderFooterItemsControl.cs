/*
 * An ItemsControl that serves as a common-contents container and adds no behavior.
 */
using System.Windows.Controls;

namespace Valbeza.Controls.Worksheet
{
    public class HeaderFooterItemsControl : ItemsControl, ICommonContentsContainer
    {
    }
}
