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
        DefinitionToEvaluatedResult
    }
}
