/*
 * Passes automation values straight between the engine and an IValue data exchange model, with no
 * conversion in either direction.
 */
using System.Windows.Threading;
using Valbeza.Calculation.Core;
using Math = Mpl.Run;
using System;


namespace Valbeza.Calculation
{
  internal class DataExchangeIValueHandler : DataExchangeHandler
  {
    /// <summary>
    /// Holds the same object given to the base constructor, kept under its narrower type so the
    /// IValue-specific SetValue and GetValue can be called.
    /// </summary>
    IDataExchangeIValueModel _dataExchangeIValueModel;

    public DataExchangeIValueHandler(IDataExchangeIValueModel model, Dispatcher dispatcher, Action handleEngineNeedsUIThreadMessagesProcessed, CalculationController.EngineOptions engineOptions)
      : base(model, dispatcher, handleEngineNeedsUIThreadMessagesProcessed, engineOptions)
    {
      _dataExchangeIValueModel = model;
    }

    protected override void SetValueDispatch(string id, Mathcad.IValue value, bool isAutoCalc)
    {
      // The ResultsTransform from the engine options goes with every set; isAutoCalc is not used
      // here.
      _dataExchangeIValueModel.SetValue(id, value, _engineOptions.ResultsTransform);
    }

    protected override Mathcad.IValue GetValueDispatch(string id, bool isCalculate, bool isAutoCalc)
    {
      // The model is read by id alone; isCalculate and isAutoCalc are ignored.
      return _dataExchangeIValueModel.GetValue(id);
    }
  }
}
