// ReSharper disable once CheckNamespace
namespace Valbeza.Controls.InputControls;

public class DataListItem
{
    public string Name { get; set; }

    public string Value { get; set; }

    public string GroupName { get; set; }

    /// <summary>
    /// Text conversion yields only Name, so Value and GroupName never appear in the string.
    /// </summary>
    public override string ToString()
    {
        return Name;
    }
}
