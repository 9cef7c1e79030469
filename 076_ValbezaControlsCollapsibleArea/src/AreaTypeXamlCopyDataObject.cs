namespace Valbeza.Controls.CollapsibleArea
{
    using Valbeza.Controls.Core.Protection;
    using Valbeza.PersistentData;

    /// <summary>
    /// XAML serializer needs settable properties for serialization.
    /// </summary>
    public class AreaTypeXamlCopyDataObject : IAreaType
    {
        /// <summary>
        /// Settable copies that the view model fills through GetPersistentData for XAML copying.
        /// </summary>
        public bool IsCollapsed { get; set; }
        public bool IsBorderVisible { get; set; }
        public ProtectionData ProtectionDataWrapper { get; set; }
    }
}
