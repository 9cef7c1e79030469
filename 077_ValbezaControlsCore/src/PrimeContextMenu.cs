/*
 * Extends the WPF context menu with a second style property whose non-null values are copied into
 * the menu's own Style property, so assigning this property restyles the control.
 */
using System.Windows;

namespace Valbeza.Controls.Core;

public class PrimeContextMenu : System.Windows.Controls.ContextMenu, IPrimeContextMenu
{
    public static readonly System.Windows.DependencyProperty PrimeContextMenuStyleProperty =
        System.Windows.DependencyProperty.Register("PrimeContextMenuStyle", typeof(System.Windows.Style),
            typeof(PrimeContextMenu), new System.Windows.PropertyMetadata(HandlePrimeContextMenuStyleChanged));

    static void HandlePrimeContextMenuStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // A null new value is skipped, so clearing this property leaves the last copied Style on
        // the menu rather than removing it.
        if (e.NewValue != null)
        {
            d.SetValue(StyleProperty, e.NewValue);
        }
    }

    public System.Windows.Style PrimeContextMenuStyle
    {
        get => GetValue(PrimeContextMenuStyleProperty) as System.Windows.Style;
        set => SetValue(PrimeContextMenuStyleProperty, value);
    }
}
