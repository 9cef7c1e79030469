/*
 * Base model for OLE containers that exchange values with the calculation engine. Subclasses
 * supply value get and set by place name, commit rules and whether locking must check the OLE
 * active state. Locking and locked actions go through the base container using that state check,
 * and a helper builds engine error text with numbered argument placeholders.
 */
using System;
using System.Text;
using System.Windows.Threading;
using Valbeza.Calculation;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core.Ole;
using Valbeza.OLE;
using Valbeza.PersistentData;

namespace Valbeza.Controls.ExcelComponent.Model
{
    public abstract class OleDataExchangeContainerModel<TPersistentData> : OleContainerModel<TPersistentData>, ICalculationComponent, IDataExchangeIValueModel, IDataExchangeModel
        where TPersistentData : IOleObjectPersistentData
    {
        protected static class EngineValueTypes
        {
            public const string Numeric = "Numeric";
            public const string String = "String";
            public const string Matrix = "Matrix";
        }

        protected OleDataExchangeContainerModel(IOleSiteManager oleSiteManager, bool autoResize)
            : base(oleSiteManager, autoResize)
        {
        }

        public abstract void SetValue(string place, Mathcad.IValue value, IValueToIResultNodeTransform resultsTransform);

        public abstract Mathcad.IValue GetValue(string place);

        public abstract void Commit();

        public abstract bool ShouldCommitAtLeastOnce { get; }

        public abstract bool ShouldCommitIfDirty { get; }

        protected abstract bool CheckOleActiveState { get; }

        public bool Lock(bool wait)
        {
            // The subclass's CheckOleActiveState decides whether locking also checks the OLE
            // object's active state.
            return base.Lock(wait, CheckOleActiveState);
        }

        public bool Lock()
        {
            // The parameterless form always passes wait as true.
            return Lock(true);
        }

        /// <summary>
        /// Makes the base container's dispatcher public through this type.
        /// </summary>
        public new Dispatcher Dispatcher => base.Dispatcher;

        public virtual bool ShouldSkipUnchangedValueMultiThreaded(string place)
        {
            return false;
        }

        protected virtual void CheckInstalledAndAvailable(bool forceRun = true)
        {
            SetVisibleSize(forceRun, false);
        }

        public bool DoActionWithLock(Action action)
        {
            return TryDoingActionWithLock(action, CheckOleActiveState, true);
        }

        // Builds the engine error text: underscores become spaces and one tab-separated
        // placeholder is appended per argument.
        protected internal static string ConvertToEngineError(string error, int numArguments = 0)
        {
            // Example: ("bad_value", 2) becomes "bad value\t{0}\t{1}"; with the default of 0
            // arguments, only the underscores change.
            var builder = new StringBuilder(error.Replace('_', ' '));
            for (int argumentIdx = 0; argumentIdx < numArguments; argumentIdx++)
            {
                builder.Append(string.Format("\t{{{0}}}", argumentIdx));
            }
            return builder.ToString();
        }

        /// <summary>
        /// Explicit implementation, so Unlock is reachable only through an IDataExchangeModel
        /// reference.
        /// </summary>
        void IDataExchangeModel.Unlock()
        {
            base.Unlock();
        }
    }
}
