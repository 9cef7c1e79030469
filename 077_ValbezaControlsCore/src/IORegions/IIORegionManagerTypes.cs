using System.Collections.Generic;
using JetBrains.Annotations;
using Valbeza.Calculation.Core;

namespace Valbeza.Controls.Core.IORegions
{
    /// <summary>
    /// Interface that represent an input item.
    /// </summary>
    public interface IInputRegion : IIORegion, IIORegionBase
    {
        /// <summary>
        /// S-expressions of the identifiers this input region defines.
        /// </summary>
        IList<string> GetDefinedIdentifierSExpressions();
        /// <summary>
        /// Replaces an identifier's value; either S-expression may be null.
        /// </summary>
        bool SubstituteAndCommitInputValue(string sExpr, [CanBeNull] string valueSExpr, [CanBeNull] string scalingSExpr);
        Undo.UndoableCommand CreateToggleInputCommand(System.Action<IInputRegion, bool> toggleInputTag, bool setTag);
        /* REST API only */
        bool IsSuitableForInputTaggingPrivate();
        /// <summary>
        /// Activates the region and scopes to the given identifier.
        /// </summary>
        void ActivateAndScopeIdentifierPrivate(string idSExpr);
        /// <summary>
        /// Returns the definition S-expression for the identifier.
        /// </summary>
        string GetDefinitionSExpression(string idSExpr);
    }

    /// <summary>
    /// Interface that represents an output item.
    /// </summary>
    public interface IOutputRegion : IIORegion, IIORegionBase
    {
        /// <summary>
        /// Occured when the result is changed
        /// </summary>
        event System.Action<IResultNode> ResultChanged;

        /// <summary>
        /// Scalar results for the item
        /// </summary>
        double GetRealResult();

        /// <summary>
        /// Gets Real value united to specified units
        /// </summary>
        double GetRealUnitedResult(string unitsOfResult);
        
        /* REST API only */
        void ActivateAndScopeResultPrivate();
        /// <summary>
        /// The flag controls the result for regions that both define and evaluate.
        /// </summary>
        string GetEvaluationSExp(bool getDefineForDefineEval);
        /// <summary>
        /// Tells whether the region can be tagged as an output.
        /// </summary>
        bool IsSuitableForOutputTaggingPrivate();
    }
}
