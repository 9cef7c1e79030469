/*
 * A resource dictionary that, right after its XAML loads, rewrites each string resource whose key
 * contains "dd", replacing every "#" with the current UI culture's date separator. Calling
 * UpdateElementSeparator again reapplies the separator to any "#" still present.
 */
using System;
using System.Windows;
using JetBrains.Annotations;

namespace Valbeza.Controls.Worksheet
{
  public partial class HeaderAndFooterResources
  {
    [UsedImplicitly] public static readonly Type[] KeysOwnerTypes = {typeof(HeaderAndFooterResourcesKeys)};

    public HeaderAndFooterResources()
    {
      InitializeComponent();
      UpdateElementSeparator();
    }

    public void UpdateElementSeparator()
    {
      var enumerator = GetEnumerator();
      while (enumerator.MoveNext())
      {
        if (enumerator.Key is string key && key.Contains("dd"))
          this[key] = (enumerator.Value as string).Replace("#",
            System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.DateSeparator);
      }
    }
  }
}
