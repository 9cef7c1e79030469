namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Kind of equation a region holds, from plain expression to definition with evaluated result.
    /// </summary>
    public enum EquationTypes
    {
        Expression,
        Definition,
        Evaluation,
        DefinitionToEvaluatedResult,
        // Kinds its callers test for (088, 129, 130): an equation shown for debugging only, one
        // standing for a whiteboard region, an input-control equation, a disabled equation and
        // one shown as inline text.
        debug,
        WhiteboardRegion,
        Input,
        DisabledEquation,
        InLineText
    }
}
