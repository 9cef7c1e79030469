using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls
{
    /// <summary>
    /// The operators the editor knows (the operator kinds of <see cref="DefaultDescriptorTable"/>),
    /// keyed by canonical name, each listed under the operators' category and inserted by
    /// <see cref="EquationCommands.InsertOperator"/>.
    /// </summary>
    public class VisualOperatorDescriptorTable : VisualDescriptorTableBase
    {
        public static VisualOperatorDescriptorTable Default { get; } = new VisualOperatorDescriptorTable();

        public VisualOperatorDescriptorTable()
        {
            foreach (var descriptor in DefaultDescriptorTable.Default.Values)
            {
                if (descriptor.XmlForm != MathNodeXmlForm.Operator)
                {
                    continue;
                }
                Add(descriptor.Name, new VisualOperatorDescriptor
                {
                    CanonicalName = descriptor.Name,
                    SymbolicRepresentation = descriptor.OperatorSExpName,
                    ScreenRepresentation = descriptor.OperatorSymbol?.ToString(),
                    Categories = new[] { (string)VisualCategoriesDictionary.Instance["OperatorsCategory"] }
                });
            }
        }
    }
}
