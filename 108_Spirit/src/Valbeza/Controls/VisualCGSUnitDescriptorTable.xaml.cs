namespace Valbeza.Controls;

using System.Windows;
using System.Windows.Controls;
using Valbeza.Calculation;

/// <summary>
/// This UnitDescriptorTable provides visual data for CGS units.
/// </summary>
public partial class VisualCGSUnitDescriptorTable : VisualDescriptorTableBase
{
    /// <summary>
    /// Shared instance built when the type initializes; the public constructor still allows
    /// separate instances.
    /// </summary>
    public static readonly VisualCGSUnitDescriptorTable Instance = new VisualCGSUnitDescriptorTable();
        
    public VisualCGSUnitDescriptorTable()
    {
        // Loads the companion markup; it must run before the table is used.
        InitializeComponent();
    }
}
