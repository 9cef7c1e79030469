/*
 * Wraps a calculatable whose RL holds an Excel-component equation and classifies it as input,
 * output, unknown or invalid by parsing that RL. The base class's input, output, invalid and
 * unknown checks read from that classification. A change of type raises an event with the old and
 * new types. Each evaluation request reparses the RL first, and an equation that has just been
 * classified as invalid is not passed on to the base evaluation.
 */
using System;
using Valbeza.Calculation.Core;

namespace Valbeza.Controls.ExcelComponent.Model
{
    internal class ExcelComponentCalculatableWrapper : OleBaseComponentCalculatableWrapper, IExcelComponentCalculatableWrapper
    {
        public ExcelComponentCalculatableWrapper(ICalculatable wrappedCalculatable) : base(wrappedCalculatable)
        {
        }

        #region Equation Type handling         
        public ExcelComponentEquationType ExcelComponentEquationType
        {
            get { return _equationType; }
            // Raises ExcelComponentEquationTypeChanged with the wrapped calculatable, the old type
            // and the new type, only when the value actually changes.
            private set
            {
                if (_equationType == value)
                    return;

                var oldType = _equationType;
                _equationType = value;

                if (ExcelComponentEquationTypeChanged != null)
                    ExcelComponentEquationTypeChanged(WrappedCalculatable, oldType, _equationType);
            }
        }

        public event Action<ICalculatable, ExcelComponentEquationType, ExcelComponentEquationType> ExcelComponentEquationTypeChanged;

        public override bool IsOutputEquation
        {
            get { return ExcelComponentEquationType == ExcelComponentEquationType.Output; }
        }

        public override bool IsInputEquation
        {
            get { return ExcelComponentEquationType == ExcelComponentEquationType.Input; }
        }

        public override bool IsInvalidEquation
        {
            get { return IsTypeInvalid(ExcelComponentEquationType); }
        }

        public override bool IsUnknownEquation
        {
            get { return ExcelComponentEquationType == ExcelComponentEquationType.Unknown; }
        }

        public override Pair<bool, bool> IsFragment
        {
            // First follows the base validity check; Second is false only while the type is
            // Unknown.
            get { return new Pair<bool, bool>() { First = IsValidEquation, Second = !IsUnknownEquation }; }
        }
        
        protected override void ClearEquationType()
        {
            ExcelComponentEquationType = ExcelComponentEquationType.Unknown;
        }

        protected override void HandleRequestEvaluation(ICalculatable calc)
        {
            // The reparse always runs first; evaluation stops only when the result counts as new
            // and the type is now Invalid.
            if (UpdateExcelComponentEquationType() && IsInvalidEquation)
                return; // Engine does not require an explicit commit for changes to non-rendering functions.

            base.HandleRequestEvaluation(calc);
        }
        #endregion

        #region Engine
        public override string Rl
        {
            // Wraps the base RL in a fragment, for example X becomes (fragment X).
            get
            {
                // This is a RHS, so it needs to be wrapped in a height ranked list.
                return String.Format("(fragment {0})", base.Rl);
            }
        }
        #endregion

        #region IEquation         
        private static bool IsTypeInvalid(ExcelComponentEquationType type)
        {
            return type == ExcelComponentEquationType.Invalid;
        }

        internal bool UpdateExcelComponentEquationType()
        {
            // Starts as Invalid, so an unsupported calculatable or an RL that fails to parse ends
            // Invalid with both expressions null.
            var resultType = ExcelComponentEquationType.Invalid;
            var oldType = _equationType;
            bool isInput;
            string lhsExpression = null;
            string rhsExpression = null;
            if (IsSupportedWrappedCalculatable
                && ExcelComponentRlParser.ParseExcelComponentEquationRl(WrappedCalculatable.Rl, out isInput, out lhsExpression, out rhsExpression))
            {
                resultType = isInput ? ExcelComponentEquationType.Input : ExcelComponentEquationType.Output;
            }

            
            LhsExpression = lhsExpression;
            RhsExpression = rhsExpression;
            ExcelComponentEquationType = resultType;

            // True when the old type was Invalid or differs from the new one: Invalid to Invalid
            // gives true, while Input to Input gives false.
            return IsTypeInvalid(oldType) || oldType != resultType;
        }        
        #endregion

        private ExcelComponentEquationType _equationType;
    }
}
