using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using Valbeza.Calculation.Core;
using System;
using Math = Mpl.Run;
using System.Text.RegularExpressions;





namespace Valbeza.Calculation
{
  public class EngineWarningHandler
  {
    readonly Dictionary<int, ICalculatable> _handleToICalculatableMap;

    public EngineWarningHandler(Dictionary<int, ICalculatable> handleToICalculatableMap)
    {
      _handleToICalculatableMap = handleToICalculatableMap;
    }

    /// <summary>
    /// Same lazy culture switch as the error handler; culture is restored only when enumeration
    /// completes.
    /// </summary>
    public IEnumerable<EngineRedefInfo> HandleWarnings(IList list)
    {
      var currentCulture = Thread.CurrentThread.CurrentCulture;
      var currentUICulture = Thread.CurrentThread.CurrentUICulture;

      //if Application.Current is null, then this handler is being invoked through a test which did not set up an application
      //if application.dispatcher is also null (which has been seen through TCLS tests) - dont want to invoke this method in a parallel thread
      if (Application.Current != null && Application.Current.Dispatcher != null) //if there is an app, syncronize culture
      {
        Thread.CurrentThread.SyncWithUICulture();
      }

      foreach (Engine.RedefInfo redefInfo in list)
      {
        EngineRedefInfo engineWarning = HandleWarning(redefInfo);

        yield return engineWarning;
      }

      // Restore previous culture settings
      Thread.CurrentThread.CurrentCulture = currentCulture;
      Thread.CurrentThread.CurrentUICulture = currentUICulture;

    }

    private EngineRedefInfo HandleWarning(Engine.RedefInfo redefInfo)
    {
      var warning = new EngineRedefInfo
      {
        Name = redefInfo.Name,
        OldType = ParseTypeString(redefInfo.OldType),
        OldLocation = redefInfo.OldLocation,
      };
      return warning;
    }

    /// <summary>
    /// Maps an engine type string to a definition kind; unknown strings default to variable and
    /// raise a debug assertion.
    /// </summary>
    private static EngineDefType ParseTypeString(string engineTypeStr)
    {
      EngineDefType schemaType = EngineDefType.Value;
      // Function types are checked first because they may also contain "Matrix" or "Value" in
      // their argument or result types.
      if (engineTypeStr.Contains("->")) // Math does use ->, even with unicode arrows
      {
        schemaType = EngineDefType.Function;
      }
      else if (engineTypeStr.Contains("Matrix") || engineTypeStr.Contains("MatVal"))
      {
        schemaType = EngineDefType.Matrix;
      }
      else if (engineTypeStr.Contains("Value"))
      {
        schemaType = EngineDefType.Value;
      }
      else
      {
        if (engineTypeStr == "a") // termos
        {
          schemaType = EngineDefType.Value;
        }
        else if (new Regex("^V\\s*{\\s*([^0-9\\.\\s\\p{C}]|[\\u0086\\u0087])([^\\s\\p{C}]|[\\u0086\\u0087])*" +
          "$|^(\\.([0-9]*([^0-9\\s\\p{C}]|[\\u0086\\u0087])[0-9]*)*)\\s*}\\s*$").IsMatch(engineTypeStr))
                 //"V {identifier_start_char [identifier]}"
                 //variable that looks like vector
        {
          schemaType = EngineDefType.Value;
        }
        else
        {
          DebugTools.FailAssertion("couldn't parse valid type from string: " + engineTypeStr);
        }
      }

      return schemaType;
    }
  }
}
