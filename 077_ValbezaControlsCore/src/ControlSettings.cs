/*
 * Exposes the application's stored settings through the one shared Instance, which the private
 * constructor keeps the only instance. The two flags can be written, and each write saves the
 * settings at once. The point limits and the print DPI are read only.
 */
using System.Diagnostics.CodeAnalysis;

namespace Valbeza.Controls.Core
{
    public class ControlSettings
    {
        private ControlSettings() { }

        public static readonly ControlSettings Instance = new ControlSettings();

        [SuppressMessage("Design", "CA1044:Properties should not be write only", Justification = "Generated code")]
        public bool HandleFocusForIme
        {
            get => Properties.Settings.Default.HandleFocusForIme;

            // Save runs on every set, so the new value persists without a separate save call.
            set
            {
                Properties.Settings.Default.HandleFocusForIme = value;
                Properties.Settings.Default.Save();
            }
        }

        [SuppressMessage("Design", "CA1044:Properties should not be write only", Justification = "Generated code")]
        public bool EnableFontCaching
        {
            get => Properties.Settings.Default.EnableFontCaching;

            set
            {
                Properties.Settings.Default.EnableFontCaching = value;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Each limit reads the current settings object on every access; no copy is kept here.
        /// </summary>
        public int MaxNumberOf2dPoints => Properties.Settings.Default.MaxNumberOf2dPoints;

        public int MaxNumberOf3dPoints => Properties.Settings.Default.MaxNumberOf3dPoints;

        public int MinPointsForDensity => Properties.Settings.Default.MinPointsForDensity;

        public int MinPointsForForceDensity => Properties.Settings.Default.MinPointsForForceDensity;

        public int DensityPointsPrintDPI => Properties.Settings.Default.DensityPointsPrintDPI;
    }
}
