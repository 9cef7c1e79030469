/*
 * Bridges engine values to a scripting data exchange model. Values being set are turned into plain
 * objects by ConvertFromIValue: strings, doubles (null for a NaN real part) or two-dimensional
 * object arrays for matrices. Values being read are turned back with ConvertToIValue. The base
 * commit step is replaced by a no-op.
 */
using System;
using System.Windows.Threading;
using Valbeza.Calculation.Core;
using Math = Mpl.Run;


namespace Valbeza.Calculation
{
  internal class DataExchangeScriptingHandler : DataExchangeHandler
  {
    ICalculatableWithDataExchange _calculatableWithDataExchange;

    /// <summary>
    /// Re-read from the calculatable on every access rather than cached. The as cast gives null
    /// when the model does not implement the scripting interface.
    /// </summary>
    IDataExchangeScriptingModel DataExchangeeScriptingModel => _calculatableWithDataExchange.DataExchangeModel as IDataExchangeScriptingModel;

    public DataExchangeScriptingHandler(ICalculatableWithDataExchange calculatableWithDataExchange, Dispatcher dispatcher, Action handleEngineNeedsUIThreadMessagesProcessed, CalculationController.EngineOptions engineOptions)
      : base(calculatableWithDataExchange.DataExchangeModel, dispatcher, handleEngineNeedsUIThreadMessagesProcessed, engineOptions)
    {
      _calculatableWithDataExchange = calculatableWithDataExchange;
    }

    protected override void SetValueDispatch(string id, Mathcad.IValue value, bool isAutoCalc)
    {
      // isAutoCalc comes from the engine options IsAutoCalc status read by the base SetValue.
      DataExchangeeScriptingModel.SetValue(id, ConvertFromIValue(value), isAutoCalc);
    }

    protected override Mathcad.IValue GetValueDispatch(string id, bool isCalculate, bool isAutoCalc)
    {
      // isCalculate is true only when both the run-scripting-on-recalculate and calculate-all
      // statuses are set in the engine options.
      return ConvertToIValue(DataExchangeeScriptingModel.GetValue(id, isCalculate, isAutoCalc));
    }

    protected override void CommitIfNeeded()
    {
      // do nothing for functions and variable - scripting notifications use updateRegionView()
    }
  }
}
