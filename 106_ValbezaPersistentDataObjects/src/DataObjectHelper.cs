/*
 * Holds state shared across the MC14 conversion: page layout, text styles, worksheet settings
 * definitions, variable style and highlight defaults, and calculation settings. Creators fill
 * parts of it, for example ReadDocumentSettings loads the text styles and stores the calculation
 * settings. Later steps read it back, such as the grid sizes used for layout.
 */
using System.Collections.Generic;
using System.Xml;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.MC14Conversion;
using Valbeza.PersistentData;

namespace Valbeza.PersistentDataObjects
{
    public class DataObjectHelper : IDataObjectHelper
    {
        public WorksheetPageLayout WorksheetPageLayout { get; set; }

        /// <summary>
        /// Definitions that ConvertWorksheetSettings turns into a spec table at the top of the
        /// worksheet. An empty list means no settings table is created.
        /// </summary>
        public List<WorksheetSettingsDefinitionInfo> WorksheetSettings = new List<WorksheetSettingsDefinitionInfo>();

        private Dictionary<string, Mathcad14TextStyle> _textStyles = new Dictionary<string, Mathcad14TextStyle>();
        /// <summary>
        /// Filled in place by LoadTextStylesFromXml during ReadDocumentSettings. There is no
        /// setter, so every caller shares this one dictionary.
        /// </summary>
        public Dictionary<string, Mathcad14TextStyle> MC14TextStyles
        {
            get { return _textStyles; }
        }

        public double? MC14VariableStyleFontSize = null;

        public double PrimeGridCellWidth
        {
            get
            {
                // Falls back to A4 when no page layout is set, after a failed null assertion. The
                // value is looked up again on every read.
                PageSize pageSize = PageSize.A4;
                if (DebugTools.AssertNotNull(WorksheetPageLayout).Passed)
                {
                    pageSize = WorksheetPageLayout.PageSize;
                }
                return ConverterUtils.GetPrimeGridSize(pageSize);
            }
        }

        public double PrimeFineGridCellWidth
        {
            get
            {
                PageSize pageSize = PageSize.A4;
                if (DebugTools.AssertNotNull(WorksheetPageLayout).Passed)
                {
                    pageSize = WorksheetPageLayout.PageSize;
                }
                return ConverterUtils.GetPrimeFineGridSize(pageSize);
            }
        }
        /// <summary>
        /// Used by TryGetBackgroundColorFromXmlElement in place of 'inherit' or a missing
        /// background color.
        /// </summary>
        public string MC14DefaultHighlightColor { get; set; }

        /// <summary>
        /// The object for converting information about Mathematical Operators multi-piece
        /// operators presnetaion mode ("Table to the right", etc.) to Mathcad Prime
        /// </summary>
        public IWorksheetMathPresentation Mc14MathOperatorsPresentation { get; set; }

        public string MC14VariableStyleFontFamily { get; set; }

        /// <summary>
        /// This flag indicates whether the worksheet need to be saved with Legacy Input table on the top
        /// </summary>
        public bool ShouldCreateLegacyInputTable { get; set; }

        /// <summary>
        /// Set by ReadDocumentSettings from the MC14 calculation settings.
        /// </summary>
        public calculation CalculationSettings { get; set; }

        public bool IsMathDefault { get; set; }
    }

    public class WorksheetSettingsDefinitionInfo
    {
        public XmlNode WorksheetSettingDefineXml { get; set; }
        public double EquationHeight { get; set; }
    }
}
