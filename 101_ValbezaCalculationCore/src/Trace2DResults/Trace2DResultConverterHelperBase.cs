/*
 * Provides the shared validation behind ITrace2DConverterHelper. Subclasses decide whether
 * discrete values and range units are allowed and how many points fit. The trace type and the
 * default-type flag are read live from the result owner given at construction. Each check returns
 * an error code or null, and the checks are combined in a fixed order so the first failure wins.
 */
using System;
using System.Collections.Generic;

namespace Valbeza.Calculation.Core.Trace2DResults
{
    public abstract class Trace2DResultConverterHelperBase : ITrace2DConverterHelper
    {
        public abstract bool DiscreteValuesAllowed { get; }
        public abstract bool RangeUnitsAllowed { get; }
        public abstract int MaxNumberOf2DPoints { get; }

        protected ITrace2DResultOwner ResultsOwner { get; private set; }

        protected Trace2DResultConverterHelperBase(ITrace2DResultOwner resultsOwner)
        {
            ResultsOwner = resultsOwner;
        }
        public TraceType CurrentType => ResultsOwner.Type;

        /// <summary>
        /// Order matters here: a disallowed discrete axis is reported before any type rule. Labels
        /// on Y are accepted only for Bars or Auto, and Effects requires discrete X; for example,
        /// numeric X with the Effects preset yields the two-column Effects code.
        /// </summary>
        public string AssertValuesTypeMatchTraceType(bool xIsDiscrete, bool yIsDiscrete, TraceType traceTypePreset)
        {
            string errCode = null;
            if ((xIsDiscrete || yIsDiscrete) && !DiscreteValuesAllowed)
            {
                errCode = TraceErrorCodes.ResultShouldBeRealVector;
            }
            else if (yIsDiscrete && traceTypePreset != TraceType.Bars && traceTypePreset != TraceType.Auto)
            {
                errCode = TraceErrorCodes.NotValidTypeWhenYAxisHasLabels;
            }
            else if (!xIsDiscrete && traceTypePreset == TraceType.Effects)
            {
                // legacy rule: plot can't be made of effect if there's no "point" as first argument
                errCode = TraceErrorCodes.EffectsShouldHaveTwoColumnsOnTheYEquation;
            }

            return errCode;
        }

        public string ValidateColumnsAndUnits(
            int numberOfPointsInResult,
            int yResultColumns,
            IList<Unit> rangeUnits,
            TraceType traceType)
        {
            //the order of validation checks is important since tests assume it, don't change it without changing tests
            string errorCode = null;

            // Any units on the range axis fail here when the subclass disallows them, while an
            // empty list passes.
            if (rangeUnits.IsNotEmpty() && !RangeUnitsAllowed)
            {
                errorCode = TraceErrorCodes.UnitsAreNotSupportedInRange;
            }

            if (errorCode.IsNullOrEmpty())
            {
                errorCode = ValidateNumberOfPointsLimit(numberOfPointsInResult, traceType);
            }

            if (errorCode.IsNullOrEmpty())
            {
                errorCode = ValidateEnoughResultColumnsForTraceType(yResultColumns, traceType);
            }

            return errorCode;
        }

        /// <summary>
        /// Counts up to and including the limit pass. The message carries the first rejected count,
        /// so a limit of 1000 gives 1001. Subclasses may override this check.
        /// </summary>
        public virtual string ValidateNumberOfPointsLimit(int numberOfPointsInResult, TraceType traceType)
        {
            var maxNumberOfPoints = MaxNumberOf2DPoints;
            if (numberOfPointsInResult <= maxNumberOfPoints)
                return null;
            return TraceErrorCodes.CreateTooManyPointsInResultMessage(maxNumberOfPoints + 1);
        }

        public bool IsTypeDefault => ResultsOwner.IsTypeDefault;

        /// <summary>
        /// Column counts at or above the type's minimum pass. Below it, Effects, Boxes and Errors
        /// each get their own code, and any other type fails the debug assertion and gets
        /// UnsupportedType.
        /// </summary>
        private static string ValidateEnoughResultColumnsForTraceType(int numberOfResultColumns, TraceType traceType)
        {
            string errorCode = null;

            if (numberOfResultColumns >= TraceTypeDefinitions.GetMinResultColumns(traceType))
                return errorCode;

            switch (traceType)
            {
                case TraceType.Effects:
                    errorCode = TraceErrorCodes.EffectsShouldHaveTwoColumnsOnTheYEquation;
                    break;
                case TraceType.Boxes:
                    errorCode = TraceErrorCodes.BoxesResultsNotCorrect;
                    break;
                case TraceType.Errors:
                    errorCode = TraceErrorCodes.ErrorsResultShouldHaveTwoColumnsOnY;
                    break;
                default:
                    DebugTools.FailAssertion();
                    errorCode = TraceErrorCodes.UnsupportedType;
                    break;
            }

            return errorCode;
        }
    }
}
