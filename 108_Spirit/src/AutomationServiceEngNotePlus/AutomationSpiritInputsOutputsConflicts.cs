/*
 * Forwards general and alias-specific warnings and errors to the IInputOutputItemsConflicts
 * collector given at construction. Each call drops any exception from the collector, so the caller
 * gets no sign of whether the message was recorded.
 */
using JetBrains.Annotations;
using Valbeza.MathcadPrime.EngNotebookPlus.Automation;
using Valbeza.Controls.IO;

namespace Spirit.AutomationServiceEngNotePlus
{
    public class AutomationSpiritInputsOutputsConflicts : IMathcadPrimeInputsOutputsConflicts
    {
        private readonly IInputOutputItemsConflicts _conflicts;
        /// <summary>
        /// conflicts is marked NotNull but not checked here; a null one makes every Add call throw
        /// internally, and that exception is ignored.
        /// </summary>
        public AutomationSpiritInputsOutputsConflicts([NotNull] IInputOutputItemsConflicts conflicts)
        {
            _conflicts = conflicts;
        }

        #region IMathcadPrimeInputsOutputsConflicts Members

        public void AddGeneralWarning(string warningArg)
        {
            try
            {
                _conflicts.AddGeneralWarning(warningArg);
            }
            catch
            {
            }
        }

        public void AddGeneralError(string errorArg)
        {
            try
            {
                _conflicts.AddGeneralError(errorArg);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The alias ties the warning to one item, unlike AddGeneralWarning, which takes only the
        /// message.
        /// </summary>
        public void AddItemWarning(string aliasArg, string warningArg)
        {
            try
            {
                _conflicts.AddItemWarning(aliasArg, warningArg);
            }
            catch
            {
            }
        }

        public void AddItemError(string aliasArg, string errorArg)
        {
            try
            {
                _conflicts.AddItemError(aliasArg, errorArg);
            }
            catch
            {
            }
        }
        #endregion
    }
}
