/*
 * Mutable static grid-line defaults. Dependency property metadata copies them once, at
 * registration, so later assignments don't change already registered defaults.
 */
using System.Windows.Media;
using Valbeza.Wpf;

namespace Valbeza.Controls.Worksheet
{
  public static class PrintGridSettings
  {
    public static double MajorLinesThickness = 1d;

    public static double MinorLinesThickness = 0.8d;

    public static Color MajorLinesColor = "#FFBBDDFE".WpfColorFromName();

    public static Color MinorLinesColor = "#FFDDEEFE".WpfColorFromName();

    public static Color FrameColor = "Black".WpfColorFromName();
  }
}
