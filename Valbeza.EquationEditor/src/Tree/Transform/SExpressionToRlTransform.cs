namespace Valbeza.EquationEditor.Tree.Transform
{
    /// <summary>
    /// The RL of math given as an s-expression: the s-expression read into a tree, the tree written
    /// as RL.
    /// </summary>
    public class SExpressionToRlTransform
    {
        public static SExpressionToRlTransform Default { get; } = new SExpressionToRlTransform();

        public string Transform(string sexpression)
        {
            return MathNodeToRlTransformer.Default.Transform(SExpressionToMathNodeTransform.Default.Transform(sexpression));
        }

        /// <summary>
        /// The RL of an identifier's s-expression, "(@LABEL VARIABLE x)" or "x", as the engine
        /// names it. Anything but an identifier throws <see cref="InvalidSExpression"/>.
        /// </summary>
        public string TransformIdSubNode(string idSExpression)
        {
            var node = SExpressionToMathNodeTransform.Default.Transform(idSExpression);
            if (node.DescriptorName != DefaultDescriptorTable.Id)
            {
                throw new InvalidSExpression("Not an identifier: " + idSExpression);
            }
            return MathNodeToRlTransformer.Default.Transform(node);
        }
    }
}
