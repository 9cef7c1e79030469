/*
 * Builds calculation engines from one shared factory and produces request-language text for
 * imports and custom unit systems. The constructor loads the factory from this assembly's folder,
 * sets the worker stack size, initializes the factory and sets the namespace URIs used by
 * automation values. CreateEngine then configures each new engine, queues the import request first
 * and a placeholder op after it, and returns both handles through out parameters. Dispose releases
 * the factory, so engines must be created before it is called.
 */
using System;
using System.Collections.Generic;
using Valbeza.Calculation.Core;

using Math = Mpl.Run;



namespace Valbeza.Calculation
{
  public class EngineBuilder : IDisposable
  {

    /// <summary>
    /// {0} is appended to the unit-system module name, so the caller picks which unit module is
    /// imported.
    /// </summary>
    public static string ImportRequestFormat = "(import " +
      "( \"McdTranslator\" \"\" \"false\" \"false\")" +
         "         ( \"McdDynamicEfi\" \"MC_mc\" \"false\" \"false\"  )" +
         "         ( \"McdUnitSystem{0}\" \"MC_unit\" \"false\" \"false\" ))";

    public const string IndexOriginVarName = "mc_ORIGIN";

    const int _workerStackSize = 20000000; //bytes = 20 megabytes

    /// <summary>
    /// Template for one unit entry, filled by GenerateDimensionUnitRL: {0} canonical name, {1} RL,
    /// {2} quantity, and {3} and {4} both the RL with mc_ prefixed.
    /// </summary>
    private static string unitRL = "(unit (tuple (unboxed (string \"{0}\"))" +
                                                 "(unboxed (string \"{1}\"))" +
                                                 "(unboxed (string \"{2}\"))" +
                                               " {3} (typeof {4})))";

    /// <summary>
    /// {0} receives the concatenated base-unit entries and {1} the derived-unit list text, which
    /// may be the empty list.
    /// </summary>
    private static string unitSystemRL = "(eval-top-top(numeric (set_unit_system_details (qualified MC_unit system) (list {0}) {1})))";

    private static string unitSystemDerivedRL = "(list {0})";
    private static string unitSystemEmptyDerivedRL = "(list)";
    public static string RL_NIL = "nil";


    readonly Engine.IFactory _factory;
    public EngineBuilder()
    {
      var factory = new Engine.Factory();

      factory.AppendPath(Valbeza.IO.FileUtils.GetAssemblyFolder(factory.GetType().Assembly));
      _factory = factory.NewFactory();
      _factory.WorkerStackSize = _workerStackSize;
      _factory.Initialize(String.Empty);
      // These are static properties, so they apply to all automation values in the process, not
      // only to this builder's engines.
      Mathcad.Automation.Value.MathNamespaceUri = "http://schemas.selnozo.com/math50";
      Mathcad.Automation.Value.UnitNamespaceUri = "http://schemas.selnozo.com/units10";
    }

    public Engine.IEngine CreateEngine(string importRequest, out int importRequestHandle, out int initialHandle)
    {
      var engine = _factory.NewEngine();
      engine.SetSynchronousCallbacks(false);
      // Options are set before any request is added, so they take effect before the import request
      // is processed.
      engine.SetOption("legacy_mode", 16);


      engine.SetOption("16_bit_tags", true);
      engine.SetOption("labels_in_symbolics", true);
      engine.SetOption("auto_eval_range_loops", false);
      engine.SetOption("symbolic_engine", "axiom");

      // Initialize an MCDX recalculation using the translator and engine servers.
      importRequestHandle = engine.AddAfter(0, importRequest, 0, 0);

      // Problems with TCLS math require an initial op, even if it is a NOP.
      initialHandle = engine.AddAfter(importRequestHandle, "-PLACEHOLDER", 0, 0);
      return engine;
    }

    private static string GenerateDimensionUnitRL(List<UnitDescriptor> unitList)
    {
      // Entries are joined with no separator. A null or empty list gives an empty string, and two
      // units give two unit forms back to back.
      string result = string.Empty;

      if (unitList != null)
      {
        foreach (UnitDescriptor unit in unitList)
        {
          result += String.Format(unitRL, unit.CanonicalName, unit.RL, unit.Quantity, "mc_" + unit.RL, "mc_" + unit.RL);
        }
      }

      return result;

    }

    private static string GenerateUnitSystemCustomRL(UnitSystems unitSystem, List<UnitDescriptor> baseList, List<UnitDescriptor> derivedList)
    {
      string baseUnitListRL = GenerateDimensionUnitRL(baseList);
      string derivedUnitListRL = unitSystemEmptyDerivedRL;

      // A null or empty derived list leaves the literal empty list. The unitSystem argument is not
      // used anywhere in this method.
      if (derivedList?.Count > 0)
      {
        derivedUnitListRL = String.Format(unitSystemDerivedRL, GenerateDimensionUnitRL(derivedList));
      }

      string resultRL = String.Format(unitSystemRL, baseUnitListRL, derivedUnitListRL);
      return resultRL;
    }

    public static string GenerateUnitSystemRL(UnitSystems unitSystem, List<UnitDescriptor> baseList, List<UnitDescriptor> derivedList)
    {
      // Only a null base list returns nil. In that case any derived list is ignored.
      if (baseList == null)
      {
        //Do not need to explicitly set any unit system, use default.  An empty list generates a default unit system.
        return EngineBuilder.RL_NIL;
      }

      return GenerateUnitSystemCustomRL(unitSystem, baseList, derivedList);
    }

    public void Dispose()
    {
            _factory.Dispose();
    }
  }
}
