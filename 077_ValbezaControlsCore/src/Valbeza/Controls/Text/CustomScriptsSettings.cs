/*
 * Shared mutable settings for custom script runs; the two alignments are copied once, when
 * SubscriptRun and SuperscriptRun initialize.
 */
using System.Windows;

namespace Valbeza.Controls.Text
{
    public static class CustomScriptsSettings
    {
        public static double FontRatio = 0.66;
        public static BaselineAlignment SubscriptAlignment = BaselineAlignment.Subscript;
        public static BaselineAlignment SuperscriptAlignment = BaselineAlignment.Superscript;
    }
}
