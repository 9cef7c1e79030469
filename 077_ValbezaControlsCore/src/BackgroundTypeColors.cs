/*
 * Holds two shared WPF colors as static fields: a near-white with a faint green tint, and a light
 * gray.
 */
using System.Security.Cryptography.X509Certificates;
using System.Windows.Media;

namespace Valbeza.Controls.Core
{
    public static class BackgroundTypeColors
    {
        public static Color Paper = Color.FromRgb(246, 250, 246);
        public static Color Gray = Color.FromRgb(192, 192, 192);
    }
}
