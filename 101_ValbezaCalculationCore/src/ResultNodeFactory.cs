namespace Valbeza.Calculation.Core
{
}
