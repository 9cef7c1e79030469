using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using Valbeza.Calculation.Core;
using Math = Mpl.Run;

namespace Valbeza.Calculation
{
  public class EngineErrorHandler
  {
    readonly Dictionary<int, ICalculatable> _handleToICalculatableMap;

    public EngineErrorHandler(Dictionary<int, ICalculatable> handleToICalculatableMap)
    {
      _handleToICalculatableMap = handleToICalculatableMap;
    }

    /// <summary>
    /// Lazily yields; culture is switched only when enumeration begins and restored only if
    /// enumeration runs to the end.
    /// </summary>
    public IEnumerable<EngineError> HandleErrors(IList list)
    {
      var currentCulture = Thread.CurrentThread.CurrentCulture;
      var currentUICulture = Thread.CurrentThread.CurrentUICulture;

      //if Application.Current is null, then this handler is being invoked through a test which did not set up an application
      //if application.dispatcher is also null (which has been seen through TCLS tests) - dont want to invoke this method in a parallel thread
      if (Application.Current != null && Application.Current.Dispatcher != null) //if there is an app, syncronize culture
      {
        // Error messages are built in the UI culture so resource strings match the application
        // language.
        Thread.CurrentThread.SyncWithUICulture();
      }

      foreach (Math::AppException appException in list)
      {
        EngineError engineError = HandleError(appException);

        yield return engineError;
      }

      // Restore previous culture settings
      Thread.CurrentThread.CurrentCulture = currentCulture;
      Thread.CurrentThread.CurrentUICulture = currentUICulture;

    }

    private EngineError HandleError(Math::AppException appException)
    {
      var error = new EngineError();
      // Errors whose region has no mapped calculatable keep a null ErrorSource.
      if (_handleToICalculatableMap.TryGetValue((int)appException.Region, out var errorSource))
      {
        error.ErrorSource = errorSource;
      }

      error.Message = appException.Message;
      error.NodeHandle = appException.Tag;
      error.Argument = appException.Argument;
      error.ResourceString = EngineErrorMessages.GetStringByKey(error.ErrorCode);
      if (appException.InnerException == null)
      {
        error.OriginalError = null;
      }
      else
      {
        // Inner exceptions are converted recursively; a non-AppException inner exception throws
        // InvalidCastException.
        error.OriginalError = HandleError((Math::AppException)appException.InnerException);
      }

      return error;
    }
  }
}
