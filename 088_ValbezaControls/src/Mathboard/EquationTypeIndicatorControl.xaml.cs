/*
 * Displays indicator text in a WPF user control and exposes its vertical position; both are
 * dependency properties, so they can be bound and styled, while the colour is an ordinary
 * property.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Valbeza.Controls.Mathboard
{
    /// <summary>
    /// EquationTypeIndicatorControl.xaml の相互作用ロジック
    /// </summary>
    public partial class EquationTypeIndicatorControl : UserControl
    {
        public EquationTypeIndicatorControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered without metadata, so IndicatorText is null until set.
        /// </summary>
        public static readonly DependencyProperty IndicatorTextProperty =
            DependencyProperty.Register(nameof(IndicatorText), typeof(String), typeof(EquationTypeIndicatorControl));

        public String IndicatorText
        {
            get { return (String)GetValue(IndicatorTextProperty); }
            set { SetValue(IndicatorTextProperty, value); }
        }

        /// <summary>
        /// AddOwner shares Canvas.Top, so Top and Canvas.Top are one value, which a parent Canvas
        /// reads to position this control.
        /// </summary>
        public static readonly DependencyProperty TopProperty =
            Canvas.TopProperty.AddOwner(typeof(EquationTypeIndicatorControl));

        public double Top
        {
            get { return (double)GetValue(TopProperty); }
            set { SetValue(TopProperty, value); }
        }

        public System.Drawing.Color IndicatorColor { get; set; }
    }
}
