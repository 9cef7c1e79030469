/*
 * Gives a WPF menu item an extra style property that forwards each non-null assignment into the
 * item's regular Style, letting the item be restyled through this property.
 */
using System.Windows;

namespace Valbeza.Controls.Core;

public class PrimeContextMenuItem : System.Windows.Controls.MenuItem
{
    public static readonly System.Windows.DependencyProperty PrimeContextMenuItemStyleProperty =
        System.Windows.DependencyProperty.Register("PrimeContextMenuItemStyle", typeof(System.Windows.Style),
            typeof(PrimeContextMenuItem), new System.Windows.PropertyMetadata(HandlePrimeContextMenuItemStyleChanged));

    static void HandlePrimeContextMenuItemStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue != null)
        {
            // Writing Style here sets it as a local value, which takes precedence over any
            // implicit style WPF would otherwise look up for the item.
            d.SetValue(StyleProperty, e.NewValue);
        }
    }

    public System.Windows.Style PrimeContextMenuItemStyle
    {
        get => GetValue(PrimeContextMenuItemStyleProperty) as System.Windows.Style;
        set => SetValue(PrimeContextMenuItemStyleProperty, value);
    }
}
