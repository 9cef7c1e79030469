namespace Valbeza.Calculation
{
  /// <summary>
  /// What a data-exchange region's handler is to the engine: the component registered for it.
  /// </summary>
  internal interface IDataExchangeHandler : Engine.IMathcadComponent
  {
  }
}
