/*
 * Lets a leaf operator node be edited: while it is selected, a copy of the node's geometry is
 * filled with the caret brush and the real node is hidden. The static constructor registers a bool
 * OperatorSelected dependency property. SelectOperator sets it, and its change callback switches
 * the edited node's visibility. Because the metadata affects measure and render, every change also
 * re-runs layout and OnRender. The editor takes its size from the edited node, and Remove makes
 * the node visible again.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Threading;

using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.Internal
{
    internal class VisualLeafOperatorEditor : VisualMathNodeEditor<VisualLeafOperatorNode>, IVisualLeafOperatorEditor
    {
        private static readonly DependencyProperty OperatorSelectedProperty;

        /// <summary>
        /// The default of false means each editor starts unselected. AffectsMeasure and
        /// AffectsRender make every new value queue a layout pass and a redraw.
        /// </summary>
        static VisualLeafOperatorEditor()
        {
            FrameworkPropertyMetadata fwMetadata = new FrameworkPropertyMetadata();
            fwMetadata.AffectsMeasure = true;
            fwMetadata.AffectsRender = true;

            fwMetadata.PropertyChangedCallback +=
                new PropertyChangedCallback(OnOperatorSelectedChanged);
            fwMetadata.DefaultValue = false;

            // Register a dependency property with the specified property name,
            // property type, owner type, and property metadata.
            OperatorSelectedProperty =
                DependencyProperty.Register("OperatorSelected",
                typeof(bool),
                typeof(VisualLeafOperatorEditor),
                fwMetadata);
        }

        private Brush _caretBrush;

        // Handles property changed event.
        private static void OnOperatorSelectedChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered only on this type, so the cast holds for every instance
            // that owns the property.
            VisualLeafOperatorEditor leafOperatorEditor = (VisualLeafOperatorEditor)d;

            leafOperatorEditor.OnOperatorSelectedChanged((bool)e.NewValue);
        }

        public VisualLeafOperatorEditor(VisualLeafOperatorNode editNode, VisualMathRegionNode region) : base(editNode, region)
        {
            BindToSettings();
        }

        private void OnOperatorSelectedChanged(bool selected)
        {
            // Hidden rather than Collapsed keeps the node's DesiredSize, which MeasureOverride
            // returns. A collapsed node would measure as zero and the editor would draw nothing.
            this.EditNode.Visibility = selected ? Visibility.Hidden : Visibility.Visible;
        }

        public void SelectOperator(bool selected)
        {
            SetValue(OperatorSelectedProperty, selected);
        }

        public override void Remove()
        {
            // If the editor is leaving the tree, restore node visibility back to default state
            base.Remove();
            // The node may have been hidden by a selection, so it is made visible once the editor
            // is gone.
            this.EditNode.Visibility = Visibility.Visible;
        }

        #region WPF Overrides

        protected override Size MeasureOverride(Size constraint)
        {
            // Constrain on the EditNodes
            Size desiredSize = this.EditNode.DesiredSize;
            return desiredSize;
        }

        #endregion

        protected override void OnRender(DrawingContext drawingContext)
        {
            // An unset or non-bool value counts as not selected.
            bool selected = GetValue(OperatorSelectedProperty) as bool? ?? false;
            if (selected == true)
            {
                // With no pen, only the fill is drawn, in the brush built from the last caret
                // colour.
                drawingContext.DrawGeometry(_caretBrush, null, EditNode.Geometry.Clone());
            }
            base.OnRender(drawingContext);
        }


        protected override void OnCaretColorChanged(System.Drawing.Color color)
        {
            _caretBrush = Valbeza.Wpf.WpfUtils.CreateSolidWpfBrush(color);
        }

        protected override void UpdateCaretBlinking()
        {
            // A period of zero is passed whenever blinking is off.
            int timePeriod = 0;
            if (Blink)
            {
                timePeriod = this.GetCaretBlinkPeriod();
            }

            Valbeza.Wpf.WpfUtils.Blink(this, timePeriod);
        }
    }
}
