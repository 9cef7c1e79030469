using System;
using System.Windows.Threading;
using Valbeza.Calculation.Core;
using Math = Mpl.Run;




namespace Valbeza.Calculation
{
  //The implementation of this type becomes unified working on its own handlers for IValue and Scripting API. 
  internal abstract partial class DataExchangeHandler : IDataExchangeHandler, Engine.IMathcadComponent
  {

    protected readonly IDataExchangeModel _dataExchangeModel;
    protected readonly Action _handleEngineNeedsUIThreadMessagesProcessed;
    protected readonly CalculationController.EngineOptions _engineOptions;
    protected bool _isDirty;
    protected bool _isCommitted;

    public DataExchangeHandler(IDataExchangeModel model, Dispatcher dispatcher, Action handleEngineNeedsUIThreadMessagesProcessed, CalculationController.EngineOptions engineOptions)
    {
      _engineOptions = engineOptions;
      _dataExchangeModel = model;
      _handleEngineNeedsUIThreadMessagesProcessed = handleEngineNeedsUIThreadMessagesProcessed;
    }

    /// <summary>
    /// Resets the dirty and committed flags, so each lock starts a new commit cycle for
    /// CommitIfNeeded.
    /// </summary>
    public bool LockComponent(bool wait)
    {
      DebugTools.LogData("ComponentController.LockComponent: Start");
      _isDirty = false;
      _isCommitted = false;
      return _dataExchangeModel.Lock(wait);
    }

    public bool LockComponent()
    {
      return LockComponent(true);
    }

    public void UnlockComponent()
    {
      _isDirty = false;
      _isCommitted = false;

      DebugTools.LogData("ComponentController.UnlockComponent: Start");
      _dataExchangeModel.Unlock();
    }

    /// <summary>
    /// Marks the handler dirty before dispatching, so a later GetValue or Commit commits this
    /// change even if the set throws.
    /// </summary>
    public void SetValue(string id, Mathcad.IValue value)
    {
      _isDirty = true;

      DebugTools.LogData(String.Format("ComponentController.SetValue: {0}: Start", id));
      try
      {
        ExecuteWithDispatcher(() =>
        {
          SetValueDispatch(id, value, (bool)_engineOptions.Statuses[CalculationController.EngineStatuses.IsAutoCalc]);
        });
      }
      finally
      {
      }
    }

    protected abstract void SetValueDispatch(string id, Mathcad.IValue value, bool isAutoCalc);
    protected abstract Mathcad.IValue GetValueDispatch(string id, bool isCalculate, bool isAutoCalc);

    public Mathcad.IValue GetValue(string id)
    {
      // Default result if the dispatched getter never assigns one.
      var resultValue = ConvertToIValue(null);

      DebugTools.LogData(String.Format("ComponentController.GetValue: {0}: Start", id));
      try
      {
        // Pending writes are committed before reading, so the value read reflects earlier SetValue
        // calls.
        CommitIfNeeded();
        ExecuteWithDispatcher(() =>
        {
          // Recalculation on read needs both scripting-on-recalculate and calculate-all to be on.
          resultValue = GetValueDispatch(id, (bool)_engineOptions.Statuses[CalculationController.EngineStatuses.IsRunScriptingOnRecalculate] &&
                                             (bool)_engineOptions.Statuses[CalculationController.EngineStatuses.IsCalculateAll],
                                                 (bool)_engineOptions.Statuses[CalculationController.EngineStatuses.IsAutoCalc]);

        });
      }
      finally
      {
      }

      return resultValue;
    }

    public bool ShouldSkipUnchangedValue(string id)
    {
      return _dataExchangeModel.ShouldSkipUnchangedValueMultiThreaded(id);
    }

    public void Commit()
    {
      CommitIfNeeded();
    }

    protected virtual void CommitIfNeeded()
    {
      DebugTools.LogData("ComponentController.CommitIfNeeded: Start");

      // Flags are cleared before the dispatch, so a failed commit is not retried on the next call.
      if ((_dataExchangeModel.ShouldCommitIfDirty && _isDirty) || (_dataExchangeModel.ShouldCommitAtLeastOnce && !_isCommitted))
      {
        _isDirty = false;
        _isCommitted = true;

        ExecuteWithDispatcher(() =>
        {
          _dataExchangeModel.Commit();
        });
      }
    }

    /// <summary>
    /// Runs the action on the model's dispatcher and blocks until it finishes; any failure comes
    /// back to the caller as an AppException.
    /// </summary>
    protected void ExecuteWithDispatcher(Action action)
    {
      Exception exception = null;

      var queueAction = new Action(() =>
      {
        try
        {
          action();
        }
        // These AddressErrorExceptions will be handled by HandleEngineError() in the UIThreadTaskQueue (in ParametricRecalculation).
        // This is because the errors are thrown when engine needs to be interrupted.
        // To interrupt the engine, these exceptions need to be handled by HandleEngineError() in ParametricRecalculation.
        // The handling here is not complete, and some exceptions will be lost because of this.
        // For example, setting a valid address to a variable, and then changing the address to something that cannot be found by setter.
        // In this case, HandleEngineError() in the UIThreadTaskQueue will not run because the engine is already interrupted. 
        catch (AddressErrorException ex)
        {
          exception = new Math::AppException(ex.Message, 1u);
        }
        catch (Exception ex)
        {
          exception = new Math::AppException(ex.Message);
        }
      });

      var dispatcher = _dataExchangeModel.Dispatcher;

      // A null dispatcher or a caller already on the dispatcher thread runs inline; queueing and
      // waiting from the dispatcher thread itself would deadlock.
      if (dispatcher?.CheckAccess() != false)
      {
        queueAction();
      }
      else
      {
        DispatcherOperation operation = null;

        try
        {
          operation = dispatcher.BeginInvoke(CalculationController.WaitForCalculationInterruptPriority_Send, queueAction);
          // Lets the engine pump UI messages so the queued action can run while this thread waits.
          _handleEngineNeedsUIThreadMessagesProcessed();
          operation.Wait();
        }
        catch (Exception ex)
        {
          if (operation != null &&
              operation.Status == DispatcherOperationStatus.Pending)
            // make sure we don't leave an aborted wait's operation pending in the queue
            operation.Abort();
          exception = new Math::AppException(ex.Message);
        }
      }


      if (exception != null)
      {
        throw exception;
      }

    }




    /// <summary>
    /// Converts engine values to plain objects: strings, doubles (NaN becomes null, the imaginary
    /// part is dropped), 2-D object arrays for matrices, and text for anything else.
    /// </summary>
    protected static object ConvertFromIValue(Mathcad.IValue value)
    {

      string type = value.Type;
      switch (type)
      {
        case "String":
          return ((Mathcad.Automation.StringValue)value).Value;
        case "Numeric":
          var numericValue = (Mathcad.Automation.NumericValue)value;
          double val = numericValue.Real;
          double _ = numericValue.Imag;
          // NaN is reported as null so callers see "no value" instead of a number.
          if (Double.IsNaN(val))
            return null;
          return val;
        case "Matrix":
          var matrixValue = (Mathcad.Automation.MatrixValue)value;
          var results = new object[matrixValue.Rows, matrixValue.Cols];
          for (int i = 0; i < matrixValue.Rows; i++)
          {
            for (int j = 0; j < matrixValue.Cols; j++)
            {
              var element = matrixValue.GetElement(i, j) as Mathcad.IValue;
              results[i, j] = ConvertFromIValue(element);
            }
          }


          return results;
        default:
          return value.AsString;
      }
    }

  }
}
