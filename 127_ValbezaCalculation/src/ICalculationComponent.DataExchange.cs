namespace Valbeza.Calculation
{
    /// <summary>
    /// A component region's object (a spreadsheet, a chart) that the engine exchanges values with:
    /// through its data exchange model, on the thread of its dispatcher. This is the version the
    /// component models (048) implement; the older one in ICalculationComponent.cs, with its own
    /// lock and set members, belongs to the left-out ComponentController.
    /// </summary>
    public interface ICalculationComponent : IDataExchangeIValueModel
    {
        System.Windows.Threading.Dispatcher Dispatcher { get; }
    }
}
