/*
 * Editor model for a slider input control's properties. It covers orientation, tick placement and
 * frequency, border, the Minimum to Maximum range, showing or inverting that range, and small and
 * large step sizes.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Valbeza.Controls.InputControls;

public interface ISliderPropertiesEditorModel : IInputControlEditorScriptableModel
{
    Orientation Orientation { get; set; }

    TickPlacement TickPlacement { get; set; }

    double TickFrequency { get; set; }

    bool Border { get; set; }

    double Minimum { get; set; }

    double Maximum { get; set; }

    bool ShowMinMax { get; set; }

    bool Invert { get; set; }

    double SmallChange { get; set; }

    double LargeChange { get; set; }
}
