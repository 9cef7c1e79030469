using Valbeza.EquationEditor.Tree.Transform;

namespace Valbeza.EquationEditor.Tree
{
    /// <summary>
    /// Helpers over the s-expressions of math.
    /// </summary>
    public static class SExpressionHelperUtilites
    {
        /// <summary>
        /// The name an s-expression defines or names: "x" for "x" or "(@LABEL VARIABLE x)", "f" for
        /// the function head "(f x y)" and for the definitions "(:= x ...)" and "(:= (f x) ...)".
        /// Null for anything else and for text that is no s-expression.
        /// </summary>
        public static string ExtractIdOrFunctionDefinitionName(string sexpression)
        {
            MathNode node;
            try
            {
                node = SExpressionToMathNodeTransform.Default.Transform(sexpression);
            }
            catch (InvalidSExpression)
            {
                return null;
            }

            if (node.DescriptorName == "DEFINITION" || node.DescriptorName == "GLOBAL_DEFINITION")
            {
                node = node.Children[0];
            }
            if (node.DescriptorName == DefaultDescriptorTable.Apply)
            {
                node = node.Children[0];
            }
            return node.DescriptorName == DefaultDescriptorTable.Id ? node.Text : null;
        }
    }
}
