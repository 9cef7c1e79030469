/*
 * Passes general and per-alias warnings and errors from an automation client to the wrapped
 * IInputOutputItemsConflicts, one call each. Any exception is discarded, so none reaches the
 * caller.
 */
using JetBrains.Annotations;
using Valbeza.Controls.IO;
using Valbeza.MathcadPrime.Automation;

namespace Spirit
{
    public class AutomationSpiritInputsOutputsConflicts : IMathcadPrimeInputsOutputsConflicts
    {
        private readonly IInputOutputItemsConflicts _conflicts;

        /// <summary>
        /// The NotNull annotation only guides static analysis, and the argument is stored as given.
        /// If it is null, each later Add call throws inside its try and the exception is discarded.
        /// </summary>
        public AutomationSpiritInputsOutputsConflicts([NotNull] IInputOutputItemsConflicts conflicts)
        {
            _conflicts = conflicts;
        }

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
    }
}
