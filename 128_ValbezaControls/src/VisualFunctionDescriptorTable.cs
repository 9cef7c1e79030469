using System.Collections.Generic;

namespace Valbeza.Controls
{
    /// <summary>
    /// The built-in functions (<see cref="BuiltInFunctions"/>), keyed by name, each listed under
    /// the names of its categories and inserted by <see cref="EquationCommands.InsertFunction"/>:
    /// the function browser's list, which the Functions tab's drop-downs filter by category.
    /// </summary>
    public class VisualFunctionDescriptorTable : VisualDescriptorTableBase
    {
        public static VisualFunctionDescriptorTable Default { get; } = new VisualFunctionDescriptorTable();

        public VisualFunctionDescriptorTable()
        {
            foreach (var function in BuiltInFunctions.All)
            {
                if (!(this[function.Name] is VisualFunctionDescriptor descriptor))
                {
                    Add(function.Name, descriptor = new VisualFunctionDescriptor
                    {
                        SymbolicRepresentation = function.Name,
                        Params = function.Params,
                        Categories = new List<string>()
                    });
                }
                descriptor.Categories.Add((string)VisualCategoriesDictionary.Instance[function.CategoryKey]);
            }
        }
    }
}
