using System;
using System.Linq;
using System.Reflection;
using Lorrevex;
using Mpl.Run;
using Valbeza.Controls;
using Xunit;

namespace Equation.Tests
{
    // The function browser and the Functions tab's drop-downs list BuiltInFunctions; choosing one
    // inserts the name with a placeholder for each parameter listed (InsertFunction), which the
    // engine's function table (McdDynamicEfi) must bind and accept.
    public class BuiltInFunctionsTests
    {
        public BuiltInFunctionsTests() { new RuntimeOptions().SyncToThread(); }

        [Fact]
        public void ListedFunctionsAreTheEnginesWithTheArgumentsTheyTake()
        {
            foreach (var function in BuiltInFunctions.All)
            {
                // The name as the modules spell it (J0.sc: mc_J0_2E_sc); a method-form slot takes
                // the worksheet's hidden values and gives the function.
                string slot = "mc_" + string.Concat(function.Name.Select(c => char.IsLetterOrDigit(c) ? c.ToString() : "_" + ((int)c).ToString("X2") + "_"));
                FieldInfo field = typeof(McdDynamicEfi.values).GetField(slot);
                MethodInfo method = typeof(McdDynamicEfi.values).GetMethod(slot);
                var engine = (Function)(field != null ? field.GetValue(null)
                    : method.Invoke(null, method.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : "").ToArray()));
                int count = function.Params.Split(',').Length;
                Assert.True(engine.Varargs ? count >= engine.MinArgs : count == engine.MinArgs, function.Name + " takes " + engine.MinArgs);
            }
            // Each category a drop-down of the Functions tab filters by holds functions.
            foreach (var key in new[] { "Bessel", "CurveFittingAndSmoothing", "DataAnalysis", "DesignOfExperiments", "DifferentialEquations", "FileAccess",
                                        "ImageProcessing", "ProbabilityDistribution", "SignalProcessing", "Solving", "Statistics" })
            {
                Assert.Contains(BuiltInFunctions.All, f => f.CategoryKey == key + "CategoryForFunctions");
            }
            Assert.Contains(BuiltInFunctions.All, f => f.CategoryKey == "VectorAndMatrixCategory");
        }
    }
}
