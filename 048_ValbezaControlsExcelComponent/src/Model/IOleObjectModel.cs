namespace Valbeza.Controls.ExcelComponent.Model
{
    using Valbeza.Controls.Core.Ole;
    using Valbeza.PersistentData;

    /// <summary>
    /// The public side of the model of a generic OLE object region.
    /// </summary>
    public interface IOleObjectModel : IPublicOleContainerModel<oleObjectRegionType>
    {
    }
}
