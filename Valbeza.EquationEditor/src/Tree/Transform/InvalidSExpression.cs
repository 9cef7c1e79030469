using System;

namespace Valbeza.EquationEditor.Tree.Transform
{
    /// <summary>
    /// Text that is no s-expression of a math tree, or a tree that has no RL.
    /// </summary>
    [Serializable]
    public class InvalidSExpression : Exception
    {
        public InvalidSExpression(string message) : base(message)
        {
        }

        public InvalidSExpression(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
