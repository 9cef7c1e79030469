/*
 * Holds an automation value proxy behind the core interface; it is set once, in the constructor.
 */
using Mathcad.Automation;
using Valbeza.Calculation.Core;



namespace Valbeza.Calculation
{
  class ValueProxyWrapper : IValueProxyWrapper
  {
    public IValueProxy Proxy { get; private set; }

    public ValueProxyWrapper(IValueProxy proxy)
    {
      Proxy = proxy;
    }
  }
}
