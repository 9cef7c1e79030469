using System.Collections.Generic;

namespace Valbeza.FunctionalitiesLimitation
{
    /// <summary>
    /// How a control shows its limited functionality: usable, or locked with the freemium about
    /// box shown when it is used.
    /// </summary>
    public enum EnumFunctionalityBehaviorKey
    {
        Enabled,
        DisabledWithPopup
    }

    /// <summary>
    /// The limited functionalities as a tree (each key's parent, up to <see
    /// cref="EnumFunctionalityKey.GlobalCategory"/> and then <see cref="EnumFunctionalityKey.INVALID"/>)
    /// and the ones that the freemium edition keeps without a premium licence.
    /// </summary>
    public static class FunctionalitiesLimitationDictionary
    {
        private static readonly Dictionary<EnumFunctionalityKey, EnumFunctionalityKey> Parents = new Dictionary<EnumFunctionalityKey, EnumFunctionalityKey>
        {
            { EnumFunctionalityKey.INVALID, EnumFunctionalityKey.INVALID },
            { EnumFunctionalityKey.GlobalCategory, EnumFunctionalityKey.INVALID },

            { EnumFunctionalityKey.HyperlinkEditing, EnumFunctionalityKey.Hyperlinks },
            { EnumFunctionalityKey.HyperlinkAutoCreation, EnumFunctionalityKey.Hyperlinks },
            { EnumFunctionalityKey.TextBoxHyperlink, EnumFunctionalityKey.Hyperlinks },
            { EnumFunctionalityKey.TextBoxRemoveHyperlink, EnumFunctionalityKey.Hyperlinks },
            { EnumFunctionalityKey.TextBoxStaticHyperlink, EnumFunctionalityKey.Hyperlinks },
            { EnumFunctionalityKey.TextBoxCopyHyperlink, EnumFunctionalityKey.Hyperlinks },

            { EnumFunctionalityKey.InputControlEditing, EnumFunctionalityKey.InputControl },
            { EnumFunctionalityKey.InputControlSubmitButton, EnumFunctionalityKey.InputControl },
            { EnumFunctionalityKey.EditComboBoxControl, EnumFunctionalityKey.InputControl },
            { EnumFunctionalityKey.EditingComboBoxControl, EnumFunctionalityKey.InputControl },
            { EnumFunctionalityKey.EquilibriumEditSystemOfEqnsComboBoxSelection, EnumFunctionalityKey.InputControl },

            { EnumFunctionalityKey.ProtectionDialog, EnumFunctionalityKey.Protection },
            { EnumFunctionalityKey.PageMargins, EnumFunctionalityKey.SetPageMargins },
            { EnumFunctionalityKey.ChangePageSizeTo__A4__, EnumFunctionalityKey.SetPageSize },
            { EnumFunctionalityKey.PageStandalonePlanePageSizeTabProperty, EnumFunctionalityKey.SetPageSize },
            { EnumFunctionalityKey.EditCurrentGotoPage, EnumFunctionalityKey.GotoPage },
            { EnumFunctionalityKey.EXPORT_WHITEBOARD_AS_RTF, EnumFunctionalityKey.SaveAsRtf },
            { EnumFunctionalityKey.COPY_WHITEBOARD_AS_RTF, EnumFunctionalityKey.SaveAsRtf },
            { EnumFunctionalityKey.OpenApcxFile_ButtonInRibbon_MRU, EnumFunctionalityKey.OpenMctx },
            { EnumFunctionalityKey.OpenApcxTemplateAsNew_ButtonInRibbon_MRU, EnumFunctionalityKey.OpenMctx },
            { EnumFunctionalityKey.ToggleAlgorithmOptionMultistart, EnumFunctionalityKey.ChangeAlgorithm },
            { EnumFunctionalityKey.ToggleAlgorithmOptionOptimize, EnumFunctionalityKey.ChangeAlgorithm },
            { EnumFunctionalityKey.FK_OleContainerToggleActivate, EnumFunctionalityKey.InsertOleObject },
            { EnumFunctionalityKey.ole_object_reset_size, EnumFunctionalityKey.InsertOleObject },
            { EnumFunctionalityKey.ole_object_toggle_autoresize, EnumFunctionalityKey.InsertOleObject },
            { EnumFunctionalityKey.ole_object_update_link, EnumFunctionalityKey.InsertOleObject },
            { EnumFunctionalityKey.plotStandAloneMode, EnumFunctionalityKey.NewChartComponent },
            // Opening an included worksheet: its command, and Ctrl+click, which is limited under
            // WindowContextHelp.
            { EnumFunctionalityKey.DisplayWhiteboard, EnumFunctionalityKey.WindowContextHelp },
        };

        /// <summary>
        /// What the freemium edition keeps: no key (the default category and Undefined), the math
        /// and text regions whose evaluation and editing it limits from inside (premium functions
        /// give "premium%_only", hyperlinks show the about box), calculating them, the unit system
        /// dialog (it limits custom units itself), and opening worksheets again from the recent list.
        /// </summary>
        private static readonly HashSet<EnumFunctionalityKey> Freemium = new HashSet<EnumFunctionalityKey>
        {
            EnumFunctionalityKey.GlobalCategory,
            EnumFunctionalityKey.Undefined,
            EnumFunctionalityKey.NewMathRegion,
            EnumFunctionalityKey.NewTextRegion,
            EnumFunctionalityKey.CalculateAll,
            EnumFunctionalityKey.RecalculateWorksheet,
            EnumFunctionalityKey.LaunchSystemUnitDialog,
            EnumFunctionalityKey.OpenAnyWorksheetFileFormat_ButtonInRibbon_MRU,
        };

        public static EnumFunctionalityKey GetParentFunctionalityKey(EnumFunctionalityKey functionalityKey)
        {
            return Parents.TryGetValue(functionalityKey, out var parent) ? parent : EnumFunctionalityKey.GlobalCategory;
        }

        /// <summary>
        /// True when the freemium edition keeps the functionality; every other one needs a premium
        /// licence.
        /// </summary>
        public static bool IsInFreemium(EnumFunctionalityKey functionalityKey)
        {
            return Freemium.Contains(functionalityKey);
        }
    }
}
