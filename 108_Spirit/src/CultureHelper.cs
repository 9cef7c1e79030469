/*
 * Exposes the invariant culture as a static property for culture-neutral formatting.
 */
using System.Globalization;
using System.Windows;

namespace Spirit
{
  public static class CultureHelper
  {
    public static CultureInfo Invariant { get { return CultureInfo.InvariantCulture; } }
  }
}
