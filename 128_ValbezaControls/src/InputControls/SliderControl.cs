/*
 * Slider control that creates its SliderViewModel from the given data and keeps right-button
 * presses from reaching its inner parts. It redraws the template's track whenever the view model
 * raises InvertSliderChanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// Interaction logic for SliderControl.xaml
    /// </summary>
    public partial class SliderControl : IInputScriptableControl
    {
        public SliderControl(IInputControlDataCalculatedValue data)
        {
            DataContext = new SliderViewModel(data);
            InitializeComponent();
            ((SliderViewModel)DataContext).InvertSliderChanged += OnInvalidateVisuals;
        }

        public IInputControlViewModel ViewModel => (SliderViewModel)DataContext;

        protected override void OnPreviewMouseRightButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnPreviewMouseRightButtonDown(e);
            // Marking the tunnelling event handled stops the right press from being routed on to
            // the slider's inner elements.
            e.Handled = true;
        }

        /// <summary>
        /// Does nothing when the applied template has no element named PART_Track or that element
        /// is not a Track.
        /// </summary>
        private void OnInvalidateVisuals(object sender, EventArgs e)
        {
            // Invalidate the track so it can update its visual state
            if (Template.FindName("PART_Track", this) is Track slider_track)
            {
                slider_track.InvalidateVisual();
            }
        }
    }
}
