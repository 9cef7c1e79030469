using System.Windows;
using System.Windows.Media;
using Valbeza.Calculation.Core;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Provides access to the worksheet properties.
    /// </summary>
    public interface IWorksheetProperties
    {
        /// <summary>
        /// Gets the worksheet <see cref="PageLayoutMode"/>.
        /// </summary>
        PageLayoutMode WorksheetPageLayoutMode { get; }

        /// <summary>
        /// Gets the page margin size.
        /// </summary>
        Thickness PageMargin { get; }

        /// <summary>
        /// Gets the background color of the page.
        /// </summary>
        Color PageBackgroundColor { get; }

        /// <summary>
        /// Gets a value indicating whether worksheet has scriptable controls.
        /// </summary>
        /// <value>
        /// <c>true</c> if worksheet has scriptable controls; otherwise, <c>false</c>.
        /// </value>
        bool HasScriptableControls { get; }

        /// <summary>
        /// Gets page size value.
        /// </summary>
        Size PageSizeValue { get; }

        /// <summary>
        /// Size of the grid cell.
        /// </summary>
        Size GridCellSize { get; }

        /// <summary>
        /// Gets the file path of the worksheet.
        /// </summary>
        /// <value>
        /// The path of the file.
        /// </value>
        string FilePath { get; }

        /// <summary>
        /// Gets a value indicating whether the hyperlink for this worksheet should be cached or not.
        /// </summary>
        bool CacheWorksheet { get; }

        /// <summary>
        /// Gets a value indicating some of calculation options.
        /// </summary>
        CalculationOptions DocCalculationOptions { get; }

        /// <summary>
        /// Gets the default units and number of significant digits for that worksheet.
        /// </summary>
        CalculationVariables DocCalculationVariables { get; }

        /// <summary>
        /// Gets the worksheet name.
        /// </summary>
        /// <value>
        /// The worksheet name.
        /// </value>
        string WorksheetName { get; }

        /// <summary>
        /// Gets the display path of the file.
        /// </summary>
        /// <value>
        /// The display path of the file.
        /// </value>
        string DisplayFilePath { get; }
        /// <summary>
        /// Worksheet-level switch for spell checking in its text regions.
        /// </summary>
        bool SpellCheckEnabled { get; }
        /// <summary>
        /// Default unit system used for results in this worksheet.
        /// </summary>
        UnitSystems DefaultUnitSystem { get; set; }
        /// <summary>
        /// Base unit system used when the custom unit system is selected.
        /// </summary>
        UnitSystems CustomBaseUnitSystem { get; set; }
        /// <summary>
        /// Whether displayed units are simplified within the unit system.
        /// </summary>
        bool SimplifyUnitSystem { get; }
        /// <summary>
        /// Location used to resolve help content for this worksheet.
        /// </summary>
        string HelpServerPath { get; }
    }
}
