using System.Xml;

namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// Properties of a legacy scriptable control (button, text box, list box or slider).
    /// </summary>
    public interface IMathcad14SelnozoControlProperties
    {
    }

    /// <summary>
    /// A legacy result table format; only its presence is converted.
    /// </summary>
    public interface IMathcad14TableFormat
    {
    }

    /// <summary>
    /// A legacy file input region.
    /// </summary>
    public interface IMathcad14FileInput : IMathcad14FileInputOutputBase
    {
    }

    /// <summary>
    /// A legacy web radio button group, converted through its data table like a list box.
    /// </summary>
    public interface IMathcad14WebControlRadioButtonGroup : IMathcad14MultiChoiceWebControl
    {
    }
}
