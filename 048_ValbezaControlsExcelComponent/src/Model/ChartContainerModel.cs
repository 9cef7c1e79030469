/*
 * Hosts a chart OLE object in a container model and feeds it calculated data. Matrix values arrive
 * through SetValue under a place string, which is either a numeric trace id or one of the two
 * MinMax places; they are turned into flat X/Y arrays or axis ranges and pushed to the chart.
 * Per-trace axis limits are kept in a lock-guarded dictionary, and DataLimits merges them for the
 * OnProcessMinMax handler when MinMaxPost arrives. Each push from SetValue first adds an
 * image-freeze source, which Commit or a failure removes again. The static helper polls
 * IsImageReady on a set of charts until their drawing finishes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using ChartAppLib;
using Mathcad;
using Mathcad.Automation;
using Valbeza.Calculation;
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Trace2DResults;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Ole;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.PersistentData;
using Valbeza.Serialization;
using Valbeza.Wpf;

namespace Valbeza.Controls.ExcelComponent.Model
{
    internal static class ChartContainerModelUtils
    {
        /// <summary>
        /// Polls the charts, pumping the dispatcher between checks so they can render. The time
        /// limit counts only time without progress: any change in the not-ready count resets it.
        /// Returns at once for a null or empty collection.
        /// </summary>
        public static void WaitForChartImagesReady(
            ICollection<IPublicChartContainerModel> charts,
            Stopwatch sw)
        {
            const int millisecondsToSleep = 100;
            const int totalMaxMilliseconds = 30000;

            #region pre conditions

            if (charts.IsNullOrEmpty())
            {
                DebugTools.LogData("ChartComponentUtils.WaitForChartImagesReady: early return - charts is null or empty");
                return;
            }

            #endregion pre conditions

            // Every chart in the collection is pumped through the first chart's dispatcher.
            var dispatcher = charts.First().Dispatcher;

            DebugTools.LogData("ChartComponentUtils.WaitForChartImagesReady: start - charts is not empty");
            DebugTools.DevAssert(true);

            // Wait up to 30 seconds for plot generation.
            var waitTimeMsec = 0;
            ICollection<IPublicChartContainerModel> lastNotReady = null;
            var sleepCnt = 0;
            var trials = 0;
            do
            {
                trials++;
                // The -1 sentinel means the first trial can never match a count, so it never
                // sleeps and only builds the first not-ready list.
                var notReadyCnt = lastNotReady?.Count ?? -1;
                // Each trial filters the previous not-ready list rather than the whole collection,
                // so a chart that reported ready once is not checked again.
                lastNotReady = (lastNotReady ?? charts).Where(x => !x.IsImageReady).ToList();
                // Example: with 3 charts not ready, a trial that still finds 3 sleeps 100 ms and
                // adds 100 to the wait; a trial that finds 2 resets the wait to 0.
                if (lastNotReady.Count == notReadyCnt)
                {
                    sleepCnt++;
                    waitTimeMsec += millisecondsToSleep;
                    Thread.Sleep(millisecondsToSleep);
                }
                else
                {
                    // Because progress resets the budget, the total wait can go well past 30
                    // seconds when charts finish one after another.
                    waitTimeMsec = 0;
                }

                WpfUtils.DoEvents(dispatcher);
            }
            // The wait reaches 30100 on the 301st trial in a row without progress, and that ends
            // the loop even if some charts are still not ready.
            while (lastNotReady.IsNotEmpty()
                   && waitTimeMsec <= totalMaxMilliseconds);

            // The extra sleep and pump run only when every chart reported ready, not after a
            // timeout.
            if (lastNotReady.Count == 0)
            {
                // Zero non-ready is done in the iterations before - OK...
                // But we found that it is sometimes happening when the image is already fully drawn on the screen!!!
                // So we use a few more iterations and a longer wait before return);
                Thread.Sleep(millisecondsToSleep);
                WpfUtils.DoEvents(dispatcher);
            }

            var stateString = $"sleepMsec: {millisecondsToSleep} | trials: {trials} | sleepCnt: {sleepCnt}";
            DebugTools.LogData($"ChartComponentUtils.WaitForChartImagesReady end : {stateString}");

            // Fails only when the loop ended on the time limit, since the wait can exceed 30000
            // only in that case.
            DebugTools.DevAssert(waitTimeMsec <= totalMaxMilliseconds);
        }
    }

    /// <summary>
    /// Model of one chart region: it persists the OLE object, turns calculated values into chart
    /// traces and axis ranges, and tracks which freeze sources currently hold the chart image.
    /// </summary>
    public class ChartContainerModel : OleDataExchangeContainerModel<chartContainerType>, IPublicChartContainerModel, ITrace2DResultOwner
    {
#region static
        /// <summary>
        /// Used as the message of the exception that wraps any COMException raised by
        /// setChartMinMax or setTraceData in SetMatrix and SetTrace.
        /// </summary>
        public static readonly string ComExceptionEngineErrorCode = ConvertToEngineError("chart_com_exception");

        /// <summary>
        /// Returned through ExcludeElementsNames, so the base class gets this one element name.
        /// </summary>
        private static readonly string[] _excludeElementsNames = { "Cache" };
#endregion static

#region member variables
        /// <summary>
        /// The helper passed in points back at this model and supplies the conversion limits:
        /// maximum point count, no discrete values, range units allowed.
        /// </summary>
        private readonly Trace2DResultConverter _converter;

        private string _helpServerPath;

        /// <summary>
        /// Current trace ids in the order they were set; null stands for no traces, never for an
        /// empty array.
        /// </summary>
        private uint[] _traceIds;
        /// <summary>
        /// Maps a trace id to a 4x2 array: rows X, Y, Y2, Z, column 0 min and column 1 max. The
        /// field is replaced as a whole under _dataLimitsLock rather than edited in place when the
        /// id set changes.
        /// </summary>
        private Dictionary<uint, double[,]> _dataLimitsDict;
        private readonly object _dataLimitsLock = new object();
#endregion member variables

#region life time
        public ChartContainerModel()
            : base(new ZaltaVan.OleSite(), false)
        {
            // The converter is created here, once per model, because its helper needs this
            // instance.
            _converter = new Trace2DResultConverter(new ChartResultConverterHelper(this));
        }

        public override string ProgId => "VALBEZA.ChartAppOLE";

        public override Dictionary<Guid, Guid> GuidsConversionDict => OleUtils.ChartAppOleGuidsConversionDict;
#endregion life time

        /// <summary>
        /// Freezing and the help path skip their chart calls while the OLE site is not running, so
        /// both are applied again here once it starts.
        /// </summary>
        protected override void OnStartRunning()
        {
            base.OnStartRunning();
            if (IsImageFrozen)
            {
                ApplyImageFrozenState();
            }
            SetHelpServerPathIfRunning();
        }

        public string HelpServerPath
        {
            get => _helpServerPath;
            // The value is always stored; it reaches the chart now if the site is running,
            // otherwise later from OnStartRunning.
            set
            {
                _helpServerPath = value;
                SetHelpServerPathIfRunning();
            }
        }

        private void SetHelpServerPathIfRunning()
        {
            // Nothing is sent for an empty path or a site that is not running.
            if (IsOleSiteManagerRunning && HelpServerPath.IsNotEmpty())
            {
                var helpPath = HelpServerPath;
                // Everything from the last occurrence of Urls.DefaultUrlParam onward is cut off,
                // so only the text before that parameter reaches the chart.
                if (helpPath.Contains(Urls.DefaultUrlParam))
                {
                    helpPath = helpPath.Substring(0, HelpServerPath.LastIndexOf(Urls.DefaultUrlParam, StringComparison.Ordinal));
                }
                ChartObject.setHelpPath(helpPath);
            }
        }

        protected override string[] ExcludeElementsNames => _excludeElementsNames;

        public override bool AsyncUpdateVisibleSize => true;

        protected override EnumFunctionalityKey ToggleActivateStateFunctionalityKey => EnumFunctionalityKey.plotStandAloneMode;

        /// <summary>
        /// Waits for this chart's image to finish drawing before the base class deactivates it.
        /// </summary>
        protected override void DoDeactivate()
        {
            ChartContainerModelUtils.WaitForChartImagesReady(new[] { this }, null);
            base.DoDeactivate();
        }

        /// <summary>
        /// Restores the OLE object from the packed item that itemidref refers to; this model
        /// returns no extra region data.
        /// </summary>
        public override IList<IRegionPersistentData> SetRegionPersistentData(IDeS11NProvider d11NProvider, chartContainerType chartContainer)
        {
            Unpack(d11NProvider, chartContainer.itemidref);
            return null;
        }

        /// <summary>
        /// Packs the OLE object as a chart external object and stores the reference together with
        /// the current size data.
        /// </summary>
        public override chartContainerType GetRegionPersistentData(IS11NProvider s11NProvider, string uniqueId, Action onServerBusy)
        {
            var chartContainerType = new chartContainerType(SizeData)
            {
                itemidref = Pack(s11NProvider, uniqueId, ExternalObjectType.eoChart, onServerBusy)
            };
            return chartContainerType;
        }

        //--------------------------------------------- Chart Object Part --------------------------//

        public bool IsTypeDefault => true;
        public TraceType Type => TraceType.StandardTrace;
#region member variables

        /// <summary>
        /// Bit flags; the image counts as frozen while any flag is set.
        /// </summary>
        private ImageFreezeSources ImageFreezeSources { get; set; }

#endregion member variables

#region override

        /// <summary>
        /// Removes the AsynchronousCalculation freeze that SetTrace or MinMaxPost added; the chart
        /// is unfrozen only if no other source is still set.
        /// </summary>
        public override void Commit()
        {
            AssertDispatcherAccess();
            RemoveImageFreezeSource(ImageFreezeSources.AsynchronousCalculation);
        }

        public override bool ShouldCommitAtLeastOnce => false;

        public override bool ShouldCommitIfDirty => true;

        #endregion override

        public override void SetValue(string place, IValue value, IValueToIResultNodeTransform resultsTransform)
        {
            // Runs before the type switch, so an unavailable component fails before any value is
            // inspected.
            CheckInstalledAndAvailable();

            switch (value.Type)
            {
                case "String":
                    SetString(place, value);
                    break;
                case "Matrix":
                    SetMatrix(place, value, resultsTransform);
                    break;
                default:
                    throw new Exception($"Unsupported type {value.Type}");
            }
        }

        /// <summary>
        /// Strings are never accepted at any place: each call raises AddressErrorException for that
        /// place.
        /// </summary>
        private void SetString(string place, IValue value)
        {
            throw new AddressErrorException(place);
        }

        /// <summary>
        /// The chart only takes values: no place can be read.
        /// </summary>
        public override IValue GetValue(string place)
        {
            throw new AddressErrorException(place);
        }

        /// <summary>
        /// The two MinMax places go through the OnProcessMinMax handler; any other place has to
        /// parse as an unsigned trace id.
        /// </summary>
        private void SetMatrix(string place, IValue value, IValueToIResultNodeTransform resultsTransform)
        {
            DebugTools.LogData($"ChartContainerModel.SetMatrix: {place}: Start");
            try
            {
                // The cast runs before the place is checked, so a value whose Type is "Matrix" but
                // which is not an IMatrixValue fails here for every place.
                var matrixValue = (IMatrixValue)value;
                if (place == "MinMaxPre"
                    || place == "MinMaxPost")
                {
                    var resultNode = resultsTransform.Transform((IAutomationValue)value);
                    // With no handler attached the value is dropped after the assertion, and
                    // nothing is sent to the chart.
                    if (DebugTools.AssertNotNull(OnProcessMinMax).Failed)
                    {
                        return;
                    }
                    
                    var msgSb = new StringBuilder();
                    // MinMaxPost passes the merged limits of all registered traces and MinMaxPre
                    // passes null; the handler returns a 4x2 array, or null with its reason
                    // written to msgSb.
                    var data =
                        OnProcessMinMax(resultNode, place == "MinMaxPost"
                                                        ? DataLimits
                                                        : null, msgSb);
                    if (data == null)
                    {
                        throw new Exception(msgSb.ToString());
                    }

                    // For MinMaxPre the handler's result is only checked for null and then
                    // dropped.
                    if (place == "MinMaxPost")
                    {
                        // The freeze is removed here only on failure; after a successful call it
                        // stays set until Commit.
                        AddImageFreezeSource(ImageFreezeSources.AsynchronousCalculation);
                        try
                        {
                            var minMax = CreateEmptyChartMinMax();
                            // Rows 0 to 3 of the handler's array map to X, Y, Y2 and Z; column 0
                            // is the minimum and column 1 the maximum.
                            minMax.m_X = new MinMax { m_Min = data[0, 0], m_Max = data[0, 1] };
                            minMax.m_Y = new MinMax { m_Min = data[1, 0], m_Max = data[1, 1] };
                            minMax.m_Y2 = new MinMax { m_Min = data[2, 0], m_Max = data[2, 1] };
                            minMax.m_Z = new MinMax { m_Min = data[3, 0], m_Max = data[3, 1] };

                            ChartObject.setChartMinMax(ref minMax);
                        }
                        catch (Exception exception)
                        {
                            RemoveImageFreezeSource(ImageFreezeSources.AsynchronousCalculation);

                            // COM failures are rethrown under the engine error code with the
                            // original as inner exception; other exceptions keep their type and
                            // stack.
                            if (exception is COMException)
                            {
                                throw new Exception(ComExceptionEngineErrorCode, exception);
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }
                }
                else
                {
                    // A place that is not a number fails the dev assertion and is ignored.
                    if (DebugTools.DevAssert(uint.TryParse(place, out var traceId)).Passed)
                    {
                        SetTrace(traceId, matrixValue, resultsTransform);
                    }
                }
            }
            finally
            {
            }
        }

        /// <summary>
        /// Converts one trace's matrix into vector form, registers its axis limits, flattens range
        /// and result vectors into two equal-length arrays and sends them to the chart.
        /// </summary>
        private void SetTrace(uint traceId, IMatrixValue value,
                              IValueToIResultNodeTransform resultsTransform)
        {
            DebugTools.LogData($"ChartContainerModel.SetTrace: {traceId}: Start");

            // Ids missing from CurrentTraceIds are skipped without error, so a removed trace is
            // never drawn again.
            if (!CurrentTraceIds.Contains(traceId))
            {
                // The trace was already deleted although it was waiting in the queue
                // for its commit - there is nothing else to do...
                return;
            }

            IResultNode resultNode = resultsTransform.Transform((IAutomationValue)value);
            // A non-empty msg means the conversion failed; it is raised as a chart-prefixed engine
            // error.
            ITrace2DResultNode trace2DResultNode = _converter.ConvertToVectorsForm(resultNode as IMatrixResultNode, out string msg);
            if (msg.IsNotEmpty())
            {
                throw new Exception(ConvertToEngineError(ChartComponentErrors.AddChartPrefix(msg)));
            }

            var errorMsg = ConvertToEngineError("chart_only_nans_and_complex");

            // Both range and result points must have DoubleComplexComponents as their common value
            // type, otherwise the NaN/complex error is raised.
            if (trace2DResultNode.DataPoints.RangePoints.CommonValuesType
                    != ResultValueType.DoubleComplexComponents
                || trace2DResultNode.DataPoints.ResultPoints.CommonValuesType
                    != ResultValueType.DoubleComplexComponents)
            {
                throw new Exception(errorMsg);
            }

            // Register the limits.
            lock (_dataLimitsLock)
            {
                _dataLimitsDict = _dataLimitsDict ?? new Dictionary<uint, double[,]>();
                // The Y2 row repeats the result axis and the Z row is NaN. Math.Min and Math.Max
                // return NaN when either argument is NaN, so the merged Z row in DataLimits always
                // stays NaN.
                _dataLimitsDict[traceId] = new[,]
                                           {
                                               {
                                                   trace2DResultNode.RangeAxisInfo.Min,
                                                   trace2DResultNode.RangeAxisInfo.Max
                                               },
                                               {
                                                   trace2DResultNode.ResultAxisInfo.Min,
                                                   trace2DResultNode.ResultAxisInfo.Max
                                               },
                                               {
                                                   trace2DResultNode.ResultAxisInfo.Min,
                                                   trace2DResultNode.ResultAxisInfo.Max
                                               },
                                               {
                                                   double.NaN, double.NaN
                                               }
                                           };
            }

            IList<IList<double>> rangeTwoDimensions = trace2DResultNode.DataPoints.RangePoints.ToDoubleDataList();
            IList<IList<double>> resultTwoDimensions = trace2DResultNode.DataPoints.ResultPoints.ToDoubleDataList();

            // Only the first vectors' lengths are compared; the flattening below assumes that
            // every vector has this length.
            DebugTools.DevAssert(rangeTwoDimensions[0].Count == resultTwoDimensions[0].Count);
            var vectorLength = rangeTwoDimensions[0].Count;
            // Example: 1 range vector and 3 result vectors of 5 points give numberOfScalars 3 and
            // totalDataCount 15, and the single range vector is copied 3 times.
            var numberOfScalars = Math.Max(rangeTwoDimensions.Count, resultTwoDimensions.Count);
            var totalDataCount = vectorLength * numberOfScalars;
            double[] rangeData = new double[totalDataCount];
            double[] resultData = new double[totalDataCount];

            foreach (var input in new[]
                                  {
                                      (twoDimensions: rangeTwoDimensions, arr: rangeData),
                                      (twoDimensions: resultTwoDimensions, arr: resultData)
                                  })
            {
                var twoDimensions = input.twoDimensions;
                var targetMemberVariableDataArray = input.arr;
                
                for (int numberOfScalarsIndex = 0, indexInMemberVariableDataArray = 0;
                     numberOfScalarsIndex < numberOfScalars;
                     numberOfScalarsIndex++)
                {
                    // When one side has fewer vectors, its last vector is reused for the remaining
                    // sections.
                    var dataIndex = numberOfScalarsIndex < twoDimensions.Count
                                        ? numberOfScalarsIndex
                                        : twoDimensions.Count - 1;
                    // RangePoints/ResultPoints are not used directly instead of `rangeTwoDimensions`/`resultTwoDimensions`
                    // because there are plots with non-equal RangePoints sizes. Some assumptions may be relevant only for them, in the Chart.
                    twoDimensions[dataIndex].CopyTo(targetMemberVariableDataArray, indexInMemberVariableDataArray);

                    indexInMemberVariableDataArray += vectorLength;
                }
            }

            // The scan stops at the first index where both the range and the result value are not
            // NaN.
            bool foundValuesToPlot = false;
            // foundValuesToPlot=true if at least one element, in rangeData or resultData, has a real value:
            for (int idx = 0;
                 !foundValuesToPlot && idx < totalDataCount;
                 idx++)
            {
                if (!double.IsNaN(rangeData[idx]) && !double.IsNaN(resultData[idx]))
                {
                    foundValuesToPlot = true;
                }
            }

            if (!foundValuesToPlot)
            {
                // Nothing is plotted, so the limits registered above are dropped again.
                lock (_dataLimitsLock)
                {
                    _dataLimitsDict?.Remove(traceId);
                }
                throw new Exception(errorMsg);
            }

            // Freezes the image before the trace is sent; on success the freeze stays until
            // Commit.
            AddImageFreezeSource(ImageFreezeSources.AsynchronousCalculation);
            try
            {
                var minMax = CreateEmptyChartMinMax();
                minMax.m_X = new MinMax()
                {
                    m_Min = trace2DResultNode.RangeAxisInfo.Min,
                    m_Max = trace2DResultNode.RangeAxisInfo.Max
                };
                minMax.m_Y = new MinMax()
                {
                    m_Min = trace2DResultNode.ResultAxisInfo.Min,
                    m_Max = trace2DResultNode.ResultAxisInfo.Max
                };

                // X and Y both have totalDataCount elements, and m_sectionLength gives the length
                // of each copied vector; the chart's trace id comes from TraceIdForChartApp.
                TraceData traceData = new TraceData
                {
                    m_type = ChartAppType.xy_chart,
                    m_minMax = minMax,
                    m_arrXLength = rangeData.Length,
                    m_arrYLength = resultData.Length,
                    m_arrZLength = 0,
                    m_sectionLength = vectorLength,
                    m_X = rangeData,
                    m_Y = resultData,
                    m_Z = null,
                    m_uniqueId = ChartTraceCalculatable.TraceIdForChartApp(traceId)
                };
                ChartObject.setTraceData(ref traceData);
            }
            catch (Exception exception)
            {
                RemoveImageFreezeSource(ImageFreezeSources.AsynchronousCalculation);

                if (exception is COMException)
                {
                    throw new Exception(ComExceptionEngineErrorCode, exception);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// The getter yields nothing while _traceIds is null and reads the array lazily, each time
        /// it is enumerated.
        /// </summary>
        public IEnumerable<uint> CurrentTraceIds
        {
            get
            {
                if (_traceIds == null)
                {
                    yield break;
                }

                foreach (var traceId in _traceIds)
                {
                    yield return traceId;
                }
            }
            set
            {
                // A null or empty sequence is stored as null.
                IEnumerable<uint> currentIds = value.IsNotEmpty() ? value : null;
                if (_traceIds == null && currentIds == null)
                {
                    // Nothing was and nothing is - OK...
                    return;
                }
                
                // The comparison is order-sensitive, so the same ids in another order count as a
                // change.
                if (_traceIds != null 
                    && currentIds != null
                    && _traceIds.SequenceEqual(value))
                {
                    // nothing has changed - OK..
                    return;
                }
                
                // Something has changed.
                _traceIds = currentIds?.ToArray();
                // Only limits for ids still present are kept. Example: limits for 1 and 3 with new
                // ids {3, 4} leave only 3; when the new ids are null the dictionary itself becomes
                // null.
                Dictionary<uint, double[,]> tmpDataLimitsDict = null;
                if (_traceIds != null
                     && _dataLimitsDict != null)
                {
                    tmpDataLimitsDict = new Dictionary<uint, double[,]>();
                    foreach (var traceId in _traceIds)
                    {
                        if (_dataLimitsDict.TryGetValue(traceId, out var data))
                        {
                            tmpDataLimitsDict.Add(traceId, data);
                        }
                    }
                }

                lock (_dataLimitsLock)
                {
                    _dataLimitsDict = tmpDataLimitsDict;
                }
            }
        }

        /// <summary>
        /// Receives the result node, the merged limits or null, and a builder for the error text;
        /// it returns a 4x2 array, or null on failure.
        /// </summary>
        public event Func<IResultNode, double[,], StringBuilder, double[,]> OnProcessMinMax;

        /// <summary>
        /// Builds a new 4x2 array: the minimum of column 0 and the maximum of column 1 over all
        /// traces, or null when no limits are registered. Example: X ranges [0, 5] and [-2, 3]
        /// merge to [-2, 5].
        /// </summary>
        public double[,] DataLimits
        {
            get
            {
                if (_dataLimitsDict.IsNullOrEmpty())
                {
                    return null;
                }

                var result = new double[4, 2];
                var first = _dataLimitsDict.Values.First();
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        result[i, j] = first[i, j];
                    }
                }

                foreach (var data in _dataLimitsDict.Values.Skip(1))
                {
                    for (int i = 0; i < 4; i++)
                    {
                        result[i, 0] = Math.Min(result[i, 0], data[i, 0]);
                        result[i, 1] = Math.Max(result[i, 1], data[i, 1]);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Drops all limits, sends an empty trace for each current id and NaN axis ranges, all
        /// under a SynchronousUpdate freeze that the finally block removes. Failures are asserted
        /// but not rethrown.
        /// </summary>
        public void ClearTracesAndLimits()
        {
            DebugTools.LogData("ChartContainerModel.ClearTraces: Start");
            lock (_dataLimitsLock)
            {
                _dataLimitsDict = null;
            }

            AddImageFreezeSource(ImageFreezeSources.SynchronousUpdate);
            try
            {
                var i = 0;
                foreach (var traceId in CurrentTraceIds)
                {
                    TraceData traceData = new TraceData
                    {
                        m_type = ChartAppType.xy_chart,
                        m_minMax = CreateEmptyChartMinMax(),
                        m_arrXLength = 0,
                        m_arrYLength = 0,
                        m_arrZLength = 0,
                        m_sectionLength = 0,
                        m_X = null,
                        m_Y = null,
                        m_Z = null,
                        m_uniqueId = ChartTraceCalculatable.TraceIdForChartApp(traceId)
                    };
                    ChartObject.setTraceData(ref traceData);
                    i++;
                }

                var emptyMinMax = CreateEmptyChartMinMax();
                ChartObject.setChartMinMax(ref emptyMinMax);
            }
            catch (Exception ex)
            {
                DebugTools.FailAssertion(ex);
                return;
            }
            finally
            {
                RemoveImageFreezeSource(ImageFreezeSources.SynchronousUpdate);
            }
        }

        /// <summary>
        /// Casts the site's OLE object again on every access rather than caching it.
        /// </summary>
        internal ChartAppOLE ChartObject => (ChartAppOLE)GetOleObject();

        /// <summary>
        /// NaN in both bounds of every axis is the empty range used when clearing and as the base
        /// for new ranges.
        /// </summary>
        private static ChartMinMax CreateEmptyChartMinMax()
        {
            return new ChartMinMax()
            {
                m_X = new MinMax() { m_Min = double.NaN, m_Max = double.NaN },
                m_Y = new MinMax() { m_Min = double.NaN, m_Max = double.NaN },
                m_Y2 = new MinMax() { m_Min = double.NaN, m_Max = double.NaN },
                m_Z = new MinMax() { m_Min = double.NaN, m_Max = double.NaN }
            };
        }

        /// <summary>
        /// Only width and height reach the chart; failures are logged and asserted but not
        /// rethrown.
        /// </summary>
        public void SetRect(Int32Rect rectInPixels)
        {
            try
            {
                DebugTools.LogData("ChartContainer.ApplyRect: Start: " + rectInPixels);
                ChartObject.setRect(rectInPixels.Width, rectInPixels.Height);

                DebugTools.LogData("ChartContainer.ApplyRect: End: " + rectInPixels);
            }
            catch (Exception ex)
            {
                DebugTools.LogData("ChartContainer.ApplyRect: Failed: " + ex.Message);
                DebugTools.FailAssertion(ex);
            }
        }
#region image freezing

        /// <summary>
        /// Sets or clears one flag. The chart is called only when the overall frozen state flips
        /// and the site is running. Example: with AsynchronousCalculation set, adding
        /// SynchronousUpdate keeps the image frozen and makes no call.
        /// </summary>
        private void AddOrRemoveImageFreezeSource(ImageFreezeSources source, bool add)
        {
            var wasFrozen = IsImageFrozen;
            if (add)
            {
                // Adding a non-asynchronous source that is already set raises a non-throwing
                // assertion; AsynchronousCalculation may be added repeatedly.
                if (source != ImageFreezeSources.AsynchronousCalculation && ImageFreezeSources.HasFlag(source & ~ImageFreezeSources.AsynchronousCalculation))
                {
                    DebugTools.FailAssertionDoNotThrow(source + " => " + ImageFreezeSources);
                }
                ImageFreezeSources |= source;
            }
            else
            {
                ImageFreezeSources &= ~source;
            }

            var isFrozen = IsImageFrozen;
            if (isFrozen == wasFrozen)
            {
                DebugTools.LogData($"ChartContainerModel.AddOrRemoveImageFreezeSource: {isFrozen}: Skip because no change");
                return;
            }

            if (!IsOleSiteManagerRunning)
            {
                DebugTools.LogData($"ChartContainerModel.AddOrRemoveImageFreezeSource: {isFrozen}: Skip because not running");
                return;
            }
            ApplyImageFrozenState();
        }

        // Chart component can be freezes in several cases. It's important not to draw it in order to improve performance.
        public bool IsImageFrozen => ImageFreezeSources != ImageFreezeSources.None;

        /// <summary>
        /// forceRun starts the site first, so that the frozen state can reach the chart.
        /// </summary>
        public void AddImageFreezeSource(ImageFreezeSources source, bool forceRun = false)
        {
            if (forceRun)
            {
                Run();
            }
            
            AddOrRemoveImageFreezeSource(source, true);
        }

        public void RemoveImageFreezeSource(ImageFreezeSources source)
        {
            AddOrRemoveImageFreezeSource(source, false);
        }

        /// <summary>
        /// With force true the image is unfrozen whatever sources are set; with false the state
        /// computed from the sources is applied again. The sources themselves are not changed.
        /// </summary>
        public void ForceUnfreezeImage(bool force)
        {
            if (!IsOleSiteManagerRunning)
            {
                // There is nothing further to do - nothing to unfreeze...
                return;
            }

            bool? frozenOverride = !force ? null : false;
            ApplyImageFrozenState(frozenOverride);
        }

        protected override bool CheckOleActiveState => false;

        private void ApplyImageFrozenState(bool? frozenOverride = default)
        {
            // An override takes precedence over the state computed from the freeze sources.
            var isFrozen = frozenOverride ?? IsImageFrozen;
            DebugTools.LogData($"ChartContainerModel.ApplyImageFrozenState: {isFrozen}: Start");
            try
            {
                if (isFrozen)
                {
                    ChartObject.setFreezeImage();
                }
                else
                {
                    ChartObject.setUnFreezeImage();
                }
            }
            catch (Exception ex)
            {
                DebugTools.FailAssertion(ex);
                return;
            }
            finally
            {
            }
        }

#endregion image freezing
#region IPlotControl implementation

        /// <summary>
        /// Reports ready when the site is not running or the chart returns non-zero. Exceptions
        /// also count as ready, so waiters such as WaitForChartImagesReady do not block on a broken
        /// chart.
        /// </summary>
        public bool IsImageReady
        {
            get
            {
                try
                {
                    var isOleSiteMgrRunning = IsOleSiteManagerRunning;
                    // Chart is ready if it is not in a state of running or it is ready and set internally.
                    bool ret = !isOleSiteMgrRunning ||
                        ChartObject.isImageReady() != 0;
                    if (ret)
                        DebugTools.LogData($"ChartContainerModel.IsImageReady: IsOleSiteManagerRunning: {isOleSiteMgrRunning}, returning {ret}");
                    return ret;
                }
                catch (Exception ex)
                {
                    DebugTools.LogData($"ChartContainerModel.IsImageReady: Exception {ex.Message}, returning true");
                    DebugTools.FailAssertion(ex);
                    return true;
                }
            }
        }

#endregion IPlotControl implementation

        /// <summary>
        /// A numeric place is skipped only while limits are registered for that trace; non-numeric
        /// places, such as the MinMax places, are never skipped. The read is locked because the
        /// caller may run on another thread.
        /// </summary>
        public override bool ShouldSkipUnchangedValueMultiThreaded(string place)
        {
            if (uint.TryParse(place, out var traceId))
            {
                lock(_dataLimitsLock)
                {
                    return _dataLimitsDict.IsNotEmpty() && _dataLimitsDict.ContainsKey(traceId);
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Drops the trace's limits and deletes it in the chart; a chart failure is returned
        /// instead of thrown, and null means success.
        /// </summary>
        public Exception RemoveTrace(uint traceId)
        {
            lock (_dataLimitsLock)
            {
                if (_dataLimitsDict.IsNotEmpty())
                {
                    _dataLimitsDict.Remove(traceId);
                }
            }

            try
            {
                ChartObject.deleteTraceByTraceId(ChartTraceCalculatable.TraceIdForChartApp(traceId));
                return null;
            }
            catch (Exception ex)
            {
                return ex;
            }
        }

        /// <summary>
        /// Explicit interface implementation that only forwards to the base Unlock.
        /// </summary>
        void IDataExchangeModel.Unlock()
        {
            base.Unlock();
        }
    }
    
    /// <summary>
    /// Gives the trace converter its limits: the maximum 2D point count from the control settings,
    /// no discrete values, range units allowed.
    /// </summary>
    public class ChartResultConverterHelper : Trace2DResultConverterHelperBase
    {
        public ChartResultConverterHelper(ChartContainerModel resultsOwner)
            : base(resultsOwner)
        {
        }

        public override int MaxNumberOf2DPoints => ControlSettings.Instance.MaxNumberOf2dPoints;
        public override bool DiscreteValuesAllowed => false;
        public override bool RangeUnitsAllowed => true;
    }
}
