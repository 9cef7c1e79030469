/*
 * Names the three EngineDefType kinds: Value, Matrix and Function.
 */
namespace Valbeza.Calculation.Core
{
    public enum EngineDefType
    {
        Value,
        Matrix,
        Function
    }
}
