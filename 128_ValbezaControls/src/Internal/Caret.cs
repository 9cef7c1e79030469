using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Valbeza.Wpf;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// The insertion caret an editor draws in its adornment: a vertical line the editor places,
    /// in the caret colour of the settings, blinking with the settings' period when asked.
    /// </summary>
    internal class Caret
    {
        private System.Drawing.Color _color = MathcadSettings.Instance.CaretColor;
        private bool _blink;

        public Caret()
        {
            Line = new Line
            {
                StrokeThickness = 1,
                Stroke = _color.CreateSolidWpfBrush(),
                IsHitTestVisible = false,
                SnapsToDevicePixels = true
            };
        }

        public Line Line { get; }

        public System.Drawing.Color Color
        {
            get => _color;
            set
            {
                _color = value;
                Line.Stroke = value.CreateSolidWpfBrush();
            }
        }

        /// <summary>
        /// Whether the line blinks: its opacity goes off and on again once a blink period.
        /// </summary>
        public bool Blink
        {
            get => _blink;
            set
            {
                _blink = value;
                if (value)
                {
                    var period = TimeSpan.FromMilliseconds(Math.Max(1, MathcadSettings.Instance.CaretBlinkPeriod));
                    var animation = new DoubleAnimationUsingKeyFrames { Duration = new Duration(period + period), RepeatBehavior = RepeatBehavior.Forever };
                    animation.KeyFrames.Add(new DiscreteDoubleKeyFrame(1, KeyTime.FromTimeSpan(TimeSpan.Zero)));
                    animation.KeyFrames.Add(new DiscreteDoubleKeyFrame(0, KeyTime.FromTimeSpan(period)));
                    Line.BeginAnimation(UIElement.OpacityProperty, animation);
                }
                else
                {
                    Line.BeginAnimation(UIElement.OpacityProperty, null);
                    Line.Opacity = 1;
                }
            }
        }
    }
}
