using System;
using System.Collections.Generic;
using System.ComponentModel;
using Valbeza.Calculation.Core;

namespace Valbeza.Controls.Include
{
    /// <summary>
    /// A calculatable placed after an included worksheet's regions that asks the engine for the
    /// value one system variable (mc_TOL, mc_CTOL, mc_ORIGIN, mc_CWD) has there, so settings the
    /// included worksheet changes reach the including one. Each new value is reported through
    /// SystemVariableValueChanged: numbers as double, mc_CWD as string.
    /// </summary>
    internal class SystemVariableValuesHandler : ICalculatable, ICalculationHideableChild
    {
        readonly string _variableName;
        bool _hideFromCalculationContext;

        public SystemVariableValuesHandler(string variableName)
        {
            _variableName = variableName;
        }

        public event Action<string, object> SystemVariableValueChanged;

        public event Action<ICalculatable> RequestEvaluation;
        public event Func<ICalculatable, string, IResultNode> GetValueOfIdentifierBefore;
        public event Action<ICalculatable> TreatAsUpToDate;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The evaluation of the variable ("a=" is "(eval a)").</summary>
        public string Rl => "(eval " + _variableName + ")";

        public void Commit()
        {
            RequestEvaluation?.Invoke(this);
        }

        public void SetResult(IResultNode result)
        {
            object value;
            switch (result)
            {
                case IRealResultNode real:
                    value = real.Value;
                    break;
                case IStringResultNode text:
                    value = text.Value;
                    break;
                default:
                    return;
            }
            SystemVariableValueChanged?.Invoke(_variableName, value);
        }

        public void SetError(EngineError error)
        {
        }

        public void SetStatusSynchronized()
        {
        }

        public void SetSynchronizationStatus(SynchronizationStatus syncStatus)
        {
        }

        public void SetCalculatingStatus(CalculatingStatus computingStatus)
        {
        }

        public void SetIdentifierLabels(IDictionary<ResolvedId, string[]> idLabelMap)
        {
        }

        public void SetAutoSelectAlgorithm(IDictionary<int, string> autoAlgorithmMap)
        {
        }

        public void SetRedefinitionWarnings(IList<EngineRedefInfo> warnings)
        {
        }

        public bool HideFromCalculationContext
        {
            get => _hideFromCalculationContext;
            set
            {
                if (_hideFromCalculationContext == value)
                    return;
                _hideFromCalculationContext = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HideFromCalculationContext)));
            }
        }

        public bool CanHideFromCalculationContext => true;
    }
}
