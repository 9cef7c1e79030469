using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.PersistentData;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using TH = Valbeza.Controls.Core.IdLabelsExtensions;

namespace Valbeza.Controls.ExcelComponent.Model
{
   public static class ChartComponentConstants
   {
      public const string ChartComponentHelpContext = "ChartComponentControl";


      private const string Xidentifier = "X";
      private const string Yidentifier = "Y";
      private const string Zidentifier = "Z";

      private const string XMinIdentifier = "Xmin";
      private const string XMaxIdentifier = "Xmax";
      private const string YMinIdentifier = "Ymin";
      private const string YMaxIdentifier = "Ymax";
      private const string Y2MinIdentifier = "Y2min";
      private const string Y2MaxIdentifier = "Y2max";
      private const string ZMinIdentifier = "Zmin";
      private const string ZMaxIdentifier = "Zmax";

      // ReSharper disable once InconsistentNaming - don't know why ReSharper creates new code duplication issue about
      internal static readonly Dictionary<ChartWrapperType, Pair<string, bool>> TypeToIdentifier =
         new Dictionary<ChartWrapperType, Pair<string, bool>>
         {
            {ChartWrapperType.XTrace, new Pair<string, bool>(Xidentifier, true)},
            {ChartWrapperType.XCommon, new Pair<string, bool>(Xidentifier, false)},
            {ChartWrapperType.YTrace, new Pair<string, bool>(Yidentifier, true)},
            {ChartWrapperType.YCommon, new Pair<string, bool>(Yidentifier, false)},
            {ChartWrapperType.ZTrace, new Pair<string, bool>(Zidentifier, true)},
            {ChartWrapperType.ZCommon, new Pair<string, bool>(Zidentifier, false)},
            {ChartWrapperType.XMin, new Pair<string, bool>(XMinIdentifier, false)},
            {ChartWrapperType.XMax, new Pair<string, bool>(XMaxIdentifier, false)},
            {ChartWrapperType.YMin, new Pair<string, bool>(YMinIdentifier, false)},
            {ChartWrapperType.YMax, new Pair<string, bool>(YMaxIdentifier, false)},
            {ChartWrapperType.Y2Min, new Pair<string, bool>(Y2MinIdentifier, false)},
            {ChartWrapperType.Y2Max, new Pair<string, bool>(Y2MaxIdentifier, false)},
            {ChartWrapperType.ZMin, new Pair<string, bool>(ZMinIdentifier, false)},
            {ChartWrapperType.ZMax, new Pair<string, bool>(ZMaxIdentifier, false)}
         };
   }

   //This class contains the Calculatable for chart expression (not the limits)
   internal class SimpleChartCalculatable : SimpleOleCalculatable, IChartCalculatable
   {
      public SimpleChartCalculatable(bool isFragment) : base(isFragment)
      {
      }
   }

   //This is more complicated because it is also the class to do the evaluations for limits
   //Note that minMaxPre and minMaxPost are enabled/disabled together by the UI - that is whether or not to update the limits
   [ExcludeFromCodeCoverage]//Covered in the end to end scenario in 125106 only
   internal class ChartMinMaxCalculatable : IChartMinMaxCalculatable
   {
      internal const string MinMaxPre = "MinMaxPre";
      internal const string MinMaxPost = "MinMaxPost";

      private const double DefaultXMin = -10.0;
      private const double DefaultXMax = 10.0;
      private const double LimitsTooCloseThreshold = 1e-15;

      internal static string ConstructDefaultLimitRl(ChartWrapperType limitType, string rhsExpression)
      {
         DebugTools.DevAssert(
            limitType == ChartWrapperType.XMin
            && rhsExpression == string.Format(CultureInfo.InvariantCulture, "(op_negate (number {0}))", DefaultXMax)
            || limitType == ChartWrapperType.XMax
            && rhsExpression == string.Format(CultureInfo.InvariantCulture, "(number {0})", DefaultXMax)
         );
         return ChartComponentCalculatableWrapper.ConstructRl(limitType, rhsExpression);
      }

      internal const int NumLimitAxes = 4;
      internal const int NumLimitSides = 2;
      private readonly uint[,] _limitHandles = new uint[NumLimitAxes, NumLimitSides];
      private readonly uint _matrixHandle;
      private readonly uint _definitionHandle;
      private readonly uint _subscriptHandle;
      private readonly uint _idHandle;

      private readonly Dictionary<ChartWrapperType, IChartComponentCalculatableWrapper> _limitWrappers = new Dictionary<ChartWrapperType, IChartComponentCalculatableWrapper>{
         {ChartWrapperType.XMin, null},
         {ChartWrapperType.XMax, null},
         {ChartWrapperType.YMin, null},
         {ChartWrapperType.YMax, null},
         {ChartWrapperType.Y2Min, null},
         {ChartWrapperType.Y2Max, null},
         {ChartWrapperType.ZMin, null},
         {ChartWrapperType.ZMax, null}
      };

      public ChartMinMaxCalculatable()
      {
         uint curHandle = 1;
         _matrixHandle = curHandle++;
         _definitionHandle = curHandle++;
         _subscriptHandle = curHandle++;
         _idHandle = curHandle++;
         for (int iLimitAxis = 0; iLimitAxis < NumLimitAxes; ++iLimitAxis)
         {
            for (int iLimitSide = 0; iLimitSide < NumLimitSides; ++iLimitSide)
            {
               _limitHandles[iLimitAxis, iLimitSide] = curHandle++;
            }
         }
      }

      internal double[,] ProcessResult(IResultNode result, double[,] dataLimits, StringBuilder errorBuilder)
      {
         //dataLimits may be supplied as it affects whether or not error is reported
         //For example, empty limits (displayed as ...) before data limits, are for "no effect"
         //(the relevant data limit is used instead). But after data limits, the same empties
         //cause a "*chart_limit_not_set*" failure.
         DebugTools.LogData(string.Format("ChartMinMaxCalculatable.SetValueAux: dataLimits passed: {0}: Start", dataLimits != null));
#if DEBUG
         try
#endif
         {
            //This code really logs to debug only.  You need to fire up the app in the VS debug mode if you want to 
            //see real time trace.  After closing the app, you get log file written out in bin\debug folder even in 
            //the calc and release modes.
            IResultNode resultValue = result is IUnitedValueResultNode ? ((IUnitedValueResultNode)result).Value : result;

            var resultMatrix = resultValue as IMatrixResultNode;
            if (DebugTools.AssertNotNull(resultMatrix).Failed || DebugTools.DevAssert(resultMatrix.Rows == NumLimitAxes && resultMatrix.Columns == NumLimitSides).Failed)
            {
               return null;
            }
            bool hasUnits = result != resultValue;
            var minMax = new double[NumLimitAxes, NumLimitSides];
            var minMaxTemp = new double[NumLimitAxes, NumLimitSides];
            for (int iLimitAxis = 0; iLimitAxis < NumLimitAxes; ++iLimitAxis)
            {
               for (int iLimitSide = 0; iLimitSide < NumLimitSides; ++iLimitSide)
               {
                  minMax[iLimitAxis, iLimitSide] = double.NaN;
               }
            }
            var wrappersWithLimitErrors = new List<IChartComponentCalculatableWrapper>();
            for (int iLimitAxis = 0; iLimitAxis < resultMatrix.Rows; ++iLimitAxis)
            {
               for (int iLimitSide = 0; iLimitSide < resultMatrix.Columns; ++iLimitSide)
               {
                  IChartComponentCalculatableWrapper wrapper = GetWrapper(iLimitAxis, iLimitSide);
                  IResultNode number = resultMatrix[iLimitAxis, iLimitSide];
                  var realNumber = number as IRealResultNode;
                  // ReSharper disable once CompareOfFloatsByEqualityOperator - using RealResultNode naming for NaN
                  if (realNumber != null && (realNumber.Value).IsValid() && !hasUnits)
                  {
                     minMax[iLimitAxis, iLimitSide] = realNumber.Value;
                     if (wrapper != null)
                        SetLimitCalculationError(wrapper, null);
                  }
                  else if (wrapper != null)
                  {
                     wrappersWithLimitErrors.Add(wrapper);
                     SetLimitCalculationError(wrapper, number is IUnitedValueResultNode || hasUnits ? "chart_limit_has_units" : "chart_limit_result_not_real_number");
                  }
                  else
                  {
                     DebugTools.DevAssert(realNumber != null && double.IsNaN(realNumber.Value) || hasUnits
                        || number is IUnitedValueResultNode && (((IUnitedValueResultNode)number).Value) is IRealResultNode && double.IsNaN(((IUnitedValueResultNode)number).Value is IRealResultNode realResult1 ? realResult1.Value : double.NaN));
                  }
                  double value = minMax[iLimitAxis, iLimitSide];
                  minMaxTemp[iLimitAxis, iLimitSide] = double.IsNaN(value) && dataLimits != null ? dataLimits[iLimitAxis, iLimitSide] : value;
               }
               double minLimit = minMaxTemp[iLimitAxis, 0];
               double maxLimit = minMaxTemp[iLimitAxis, 1];
               IChartComponentCalculatableWrapper limitMinWrapper = GetWrapper(iLimitAxis, 1); //First / Min is columns 1
               IChartComponentCalculatableWrapper limitMaxWrapper = GetWrapper(iLimitAxis, 0); //Second / Max is columns 0
               IChartComponentCalculatableWrapper limitMinMaxWrapper = limitMinWrapper ?? limitMaxWrapper; //any independent one
               string invalidLimitErrorCode = null;
               if (limitMinMaxWrapper != null && minLimit.IsValid() && maxLimit.IsValid()
                  && minLimit.IsGreaterThanOrEqual(maxLimit, LimitsTooCloseThreshold))
               {
                  bool hasBothLimits = limitMaxWrapper != null && limitMinWrapper != null;
                  //for dependent limits - empty is undef. And because we compute lazily (computing first limits when only
                  //second is modified) - the undef value could be outside of the color range.
                  if (minLimit.IsEqualTo(maxLimit, LimitsTooCloseThreshold) && hasBothLimits)
                  {
                     invalidLimitErrorCode = "chart_limits_too_close";
                     //Above should be true always but there is a defect, at back-end (but that
                     //has been repaired in a different check in Engine DLL, 60338)
                     //that emptying limit does not cause renotification (back-end defect)
                  }
                  else if (dataLimits != null && !hasBothLimits)
                  {
                     invalidLimitErrorCode = (ReferenceEquals(limitMinWrapper, limitMinMaxWrapper)
                                             ? "chart_max_limit_to_be_larger_than_min"
                                             : "chart_min_limit_to_be_smaller_than_max")
                                             + "\t" + ChartComponentCalculatableWrapper.ChartTypeToIdentifier(GetLimitType(iLimitAxis, 0))
                                             + "\t" + ChartComponentCalculatableWrapper.ChartTypeToIdentifier(GetLimitType(iLimitAxis, 1));
                     //Note that there are cases, where back-end just ignores min max inconsistency - error would
                     //be for error to present too many.  But only report where we expect back-end to care
                     //Also - we can't report invalidLimitErrorCode - that is why makeshift type and list is used.
                  }
                  if (invalidLimitErrorCode != null && DebugTools.DevAssert(limitMinMaxWrapper.Error == null).Passed)
                  {
                     wrappersWithLimitErrors.Add(limitMinMaxWrapper);
                     SetLimitCalculationError(limitMinMaxWrapper, invalidLimitErrorCode);
                  }
               }
            }
            if (wrappersWithLimitErrors.IsNotEmpty())
            {
               errorBuilder.Append(OleDataExchangeContainerModel<chartContainerType>.ConvertToEngineError(wrappersWithLimitErrors[0].Error.Message));
               minMax = null; //no point in passing limits for error - otherwise chart would appear that something is done.
            }
            return minMax;
         }
#if DEBUG
         finally
         {}
#endif
      }

      internal void ProcessComponentError(EngineError error)
      {
         if (DebugTools.DevAssert(error != null && error.ErrorSource is IChartMinMaxCommon).Failed)
         {
            return;
         }
         IChartComponentCalculatableWrapper wrapper = null;
         for (int iLimitAxis = 0; iLimitAxis < NumLimitAxes; ++iLimitAxis)
         {
            for (int iLimitSide = 0; iLimitSide < NumLimitSides; ++iLimitSide)
            {
               if (error.NodeHandle == _limitHandles[iLimitAxis, iLimitSide])
               {
                  wrapper = GetWrapper(iLimitAxis, iLimitSide);
                  break;
               }
            }
         }
         if (wrapper != null)
         {
            if (!wrapper.ChartWrapperType.IsUnknownType())
            {
               if (DebugTools.DevAssert(wrapper.Error != null && wrapper.CustomErrorType == OleWrapperCustomErrorType.None).Passed)
               {
                  _limitWrappers.Values.Where(limit => limit != null && limit.CustomErrorType == OleWrapperCustomErrorType.Calculation).Each(limit =>
                                                                                                            limit.SetCustomError(null, null));
               }
            }
         }
         else
         {
            DebugTools.DevAssert(error.NodeHandle == _definitionHandle);
         }
      }

      public IChartComponentCalculatableWrapper GetLimit(ChartWrapperType type)
      {
         if (!_limitWrappers.ContainsKey(type))
         {
            return null;
         }
         return _limitWrappers[type];
      }

      //Returns true if this actually changed the wrapper pointer
      public bool SetLimit(ChartWrapperType type, IChartComponentCalculatableWrapper wrapper)
      {
         if (DebugTools.DevAssert(_limitWrappers.ContainsKey(type)).Failed)
         {
            return false;
         }
         IChartComponentCalculatableWrapper prevWrapper = _limitWrappers[type];
         _limitWrappers[type] = wrapper;
         return prevWrapper != wrapper;
      }

      public event Action<ICalculatable> RequestEvaluation;
      public event Func<ICalculatable, string, IResultNode> GetValueOfIdentifierBefore;
      public event Action<ICalculatable> TreatAsUpToDate;

      internal string GetRl(string id)
      {
         string[] members = new string[NumLimitAxes * NumLimitSides];
         for (int iLimitAxis = 0; iLimitAxis < NumLimitAxes; ++iLimitAxis)
         {
            for (int iLimitSide = 0; iLimitSide < NumLimitSides; ++iLimitSide)
            {
               members[NumLimitAxes * iLimitSide + iLimitAxis] = GetLimitRl(iLimitAxis, iLimitSide);
            }
         }
         return string.Format("(fragment {0})",
            string.Format("(define:0x{0:x8} {1} {2})",
            _definitionHandle,
            string.Format("(subscript:0x{0:x8}", _subscriptHandle) //Should not be picky about handles used because that might change over time
            + " " + ChartTraceCalculatable.ChartVariableWithLabel
            + " " + string.Format("(string \"{0}\"{1}:0x{2:x8})", id, TH.EmptyLabelRl, _idHandle)
            + ")",
            string.Format("(eval (numeric (op_matrix:0x{0:x8} (unboxed {1}) (unboxed {2}) (list {3}))))",
            _matrixHandle, NumLimitAxes, NumLimitSides, string.Join(" ", members)
            )
            ));//We should get a matrix back but the Matrix Compression rule not applied to formulas
      }

      public string Rl
      {
         get
         {
            return GetRl(MinMaxPost);
         }
      }

      public void Commit()
      {
         // initialize changes for rule id's 
         //   Can no longer used IsTextEquationTooLong logic because
         //   need one that covers both max and min
         //   Would lead to difference in behavior of importing old files so not checking
         if (RequestEvaluation != null)
         {
            RequestEvaluation(this);
         }
      }

      public void SetStatusSynchronized()
      {
         if (TreatAsUpToDate != null)
         {
            TreatAsUpToDate(this);
         }
      }

      public void SetSynchronizationStatus(SynchronizationStatus syncStatus)
      {
      }

      public void SetCalculatingStatus(CalculatingStatus computingStatus)
      {
      }

      public void SetResult(IResultNode result)
      {
         DebugTools.DevAssert(result is IEmptyResultNode);
      }

      public void SetError(EngineError error)
      {
         DebugTools.DevAssert(error == null);
      }

      public void SetIdentifierLabels(IDictionary<ResolvedId, string[]> idLabelMap)
      {
         //Not needed/ Wrappers track
      }

      public void SetAutoSelectAlgorithm(IDictionary<int, string> autoAlgorithmMap)
      {
         //Intentionally ignore not applicable notification
      }

      public void SetRedefinitionWarnings(IList<EngineRedefInfo> warnings)
      {
         if (warnings.IsNotEmpty())
         {
            throw new NotImplementedException();
         }
      }

      public Pair<bool, bool> IsFragment
      {
         get
         {
            return new Pair<bool, bool> { First = true, Second = true };
         }
      }

      public bool IsConnectedToTheEngine
      {
         get
         { return true; }
         set { DebugTools.FailAssertion(value.ToString()); }
      }

      public EngineError Error
      {
         get { return null; }
      }

      //Internal because otherwise would also have to be internal interface
      public static bool IsLimitsCalculationRelatedCustomError(string errorCode)
      {
         return errorCode == "chart_limits_too_close"
            || errorCode == "chart_min_limit_to_be_smaller_than_max"
            || errorCode == "chart_max_limit_to_be_larger_than_min"
            || errorCode == "chart_limit_result_not_real_number" //Note the results must be handled for all axis on all at once. So the responsibility lies with the containing calculatable
            || errorCode == "chart_limit_has_units"
            ;
      }

      private void SetLimitCalculationError(IChartComponentCalculatableWrapper wrapper, string errorMessage)
      {
         if (errorMessage.IsNotEmpty())
         {
            DebugTools.DevAssert(IsLimitsCalculationRelatedCustomError(new EngineError(){ Message = errorMessage }.ErrorCode));
            wrapper.SetCustomError(errorMessage);
         }
         else if (wrapper.CustomErrorType == OleWrapperCustomErrorType.Calculation)
         {
            DebugTools.DevAssert(IsLimitsCalculationRelatedCustomError(wrapper.Error.ErrorCode));
            wrapper.SetCustomError(null);
         }
      }

      private string GetLimitRl(int iLimitAxis, int iLimitSide)
      {
         IChartComponentCalculatableWrapper wrapper = GetWrapper(iLimitAxis, iLimitSide);
         string rlWithDebug = string.Format(":0x{0:x8}", _limitHandles[iLimitAxis, iLimitSide]);
         string rl = null;
         if (wrapper != null)
         {
            rl = wrapper.RlIdWithLabel;
            if (!wrapper.ChartWrapperType.IsUnknownType())
            {
               DebugTools.AssertNotNull(rl);
            }
         }
         if (rl == null)
         {
            return string.Format(CultureInfo.InvariantCulture, "(number {0}{1})", double.NaN, rlWithDebug); //Should actually be numeric but back-end doesn't parse 'nan nan' as full name
         }
         return rl + rlWithDebug;
      }

      private ChartWrapperType GetLimitType(int iLimitAxis, int iLimitSide)
      {
         DebugTools.DevAssert(iLimitAxis >= 0 && iLimitAxis < NumLimitAxes && iLimitSide >= 0 && iLimitSide < NumLimitSides);
         switch (iLimitAxis)
         {
            case 0:
               return (iLimitSide == 0) ? ChartWrapperType.XMin : ChartWrapperType.XMax;
            case 1:
               return (iLimitSide == 0) ? ChartWrapperType.YMin : ChartWrapperType.YMax;
            case 2:
               return (iLimitSide == 0) ? ChartWrapperType.Y2Min : ChartWrapperType.Y2Max;
            case 3:
               return (iLimitSide == 0) ? ChartWrapperType.ZMin : ChartWrapperType.ZMax;
            default:
               return ChartWrapperType.Invalid;
         }
      }

      private IChartComponentCalculatableWrapper GetWrapper(int iLimitAxis, int iLimitSide)
      {
         if (!_limitWrappers.TryGetValue(GetLimitType(iLimitAxis, iLimitSide), out var wrapper))
         {
            return null;
         }
         return wrapper;
      }
   }

   //This is a degenerate case - only added because Calc engine API requires it (and normally UI has the potential to calculate it).
   //It doesn't calculate, pass the result or anything like that - but the old minMax limit may be put on the map.
   [ExcludeFromCodeCoverage]//Covered in the end to end scenario in 125106 only
   internal class ChartMinMaxPreCalculatable : IChartMinMaxCommon
   {
      private ChartMinMaxCalculatable _calc;

      // ReSharper disable UnusedAutoPropertyAccessor.Local
      public event Action<ICalculatable> RequestEvaluation;
      public event Func<ICalculatable, string, IResultNode> GetValueOfIdentifierBefore;
      public event Action<ICalculatable> TreatAsUpToDate;
      // ReSharper restore UnusedAutoPropertyAccessor.Local

      public string Rl
      {
         get
         {
            if (DebugTools.AssertNotNull(_calc).Failed)
            {
               return "-PLACEHOLDER";
            }
            return _calc.GetRl(ChartMinMaxCalculatable.MinMaxPre);
         }
      }

      public void Commit()
      {
         // initialize changes for rule id's 
         //   Can no longer used IsTextEquationTooLong logic because
         //   need one that covers both max and min
         //   Would lead to difference in behavior of importing old files so not checking
         if (RequestEvaluation != null)
         {
            RequestEvaluation(this);
         }

      }

      public void SetStatusSynchronized()
      {
         if (TreatAsUpToDate != null)
         {
            TreatAsUpToDate(this);
         }
      }

      public void SetSynchronizationStatus(SynchronizationStatus syncStatus)
      {
      }

      public void SetCalculatingStatus(CalculatingStatus computingStatus)
      {
      }

      public void SetResult(IResultNode result)
      {
         DebugTools.DevAssert(result is IEmptyResultNode);
      }

      public void SetError(EngineError error)
      {
         DebugTools.DevAssert(error == null);
      }


      public void SetIdentifierLabels(IDictionary<ResolvedId, string[]> idLabelMap)
      {
         //Not needed/ Wrappers track
      }

      public void SetAutoSelectAlgorithm(IDictionary<int, string> autoAlgorithmMap)
      {
         //Intentionally ignore not applicable notification
      }

      public void SetRedefinitionWarnings(IList<EngineRedefInfo> warnings)
      {
         if (warnings.IsNotEmpty())
         {
            throw new NotImplementedException();
         }
      }

      public Pair<bool, bool> IsFragment
      {
         get
         {
            var result = new Pair<bool, bool>() { First = true, Second = true };
            DebugTools.DevAssert(_calc != null && _calc.IsFragment == result);
            return result;
         }
      }

      public bool IsConnectedToTheEngine
      {
         get
         {
            if (DebugTools.AssertNotNull(_calc).Failed)
            {
               return false;
            }
            return _calc.IsConnectedToTheEngine;
         }
         set { DebugTools.FailAssertion(value.ToString()); }
      }

      public EngineError Error
      {
         get
         {
            DebugTools.DevAssert(_calc != null && _calc.Error == null);
            return null;
         }
      }

      public void SetChartMinMaxCalculatable(ChartMinMaxCalculatable calc)
      {
         _calc = calc;
         _calc.RequestEvaluation += (e) => Commit();
      }
   }
}
