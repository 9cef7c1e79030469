/*
 * Holds an id, a value and an optional scaling s-expression, and builds an rl of the form "(eval
 * (numeric (idRl)))" that evaluates only the id. The value and scaling expressions are stored, but
 * they are only tested for being non-empty. Results passed to SetResult are discarded.
 */
using System.Globalization;
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;
using Valbeza.EquationEditor.Tree.Transform;

namespace Valbeza.Controls.IO
{
    internal class SexprDefinition : ShadowCalculatable, IShadowIdDefinition
    {
        private string _rl;

        internal SexprDefinition(string idSexpr, string valueSexpr, string scalingSexpr = null)
        {
            IdSExpression = idSexpr;
            ValueSExpression = valueSexpr;
            ScalingSExpression = scalingSexpr;
            _rl = ConstructRl();
        }

        public override string Rl
        {
            get
            { return _rl; }

            set
            { _rl = value; }
        }

        private string ConstructRl()
        {
            var currentRl = "nil";

            // If either expression is empty, the rl stays "nil".
            if (ValueSExpression.IsNotEmpty() && IdSExpression.IsNotEmpty())
            {
                var idRl = SExpressionToRlTransform.Default.TransformIdSubNode(IdSExpression);

                // If the id does not transform to a valid rl, the assert fails and the rl stays
                // "nil".
                if (DebugTools.DevAssert(MathNodeToRlTransformer.IsValidRl(idRl)).Passed)
                {
                    currentRl = string.Format(CultureInfo.InvariantCulture, "(eval (numeric ({0})))", idRl);
                }
            }

            return currentRl;
        }

        public string IdSExpression { get; private set; }

        /// <summary>
        /// Validity is recomputed from Rl on each read, so a value assigned through the Rl setter
        /// is what gets checked.
        /// </summary>
        public bool IsValid
        {
            get { return MathNodeToRlTransformer.IsValidRl(Rl); }
        }

        public string ValueSExpression { get; private set; }

        public string ScalingSExpression { get; private set; }

        public override void SetResult(IResultNode result)
        {
            // No-Op
        }

        public override bool IsErrorOnScalingUnits()
        {
            return false;
        }
    }
}
