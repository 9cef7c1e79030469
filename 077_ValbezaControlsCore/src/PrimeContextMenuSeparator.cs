/*
 * Adds to the WPF separator a style property whose non-null values are pushed into the separator's
 * Style property, so setting it restyles the separator.
 */
using System.Windows;

namespace Valbeza.Controls.Core;

public class PrimeContextMenuSeparator : System.Windows.Controls.Separator
{
    public static readonly System.Windows.DependencyProperty PrimeContextMenuSeparatorStyleProperty =
        System.Windows.DependencyProperty.Register("PrimeContextMenuSeparatorStyle", typeof(System.Windows.Style),
            typeof(PrimeContextMenuSeparator),
            new System.Windows.PropertyMetadata(HandlePrimeContextMenuSeparatorStyleChanged));

    static void HandlePrimeContextMenuSeparatorStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Null is not forwarded, so resetting this property keeps the Style that was applied
        // before.
        if (e.NewValue != null)
        {
            d.SetValue(StyleProperty, e.NewValue);
        }
    }

    public System.Windows.Style PrimeContextMenuSeparatorStyle
    {
        // The "as" cast makes the getter return null when the property is unset.
        get => GetValue(PrimeContextMenuSeparatorStyleProperty) as System.Windows.Style;
        set => SetValue(PrimeContextMenuSeparatorStyleProperty, value);
    }
}
