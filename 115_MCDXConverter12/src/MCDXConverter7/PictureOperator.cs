/*
 * Stands for a picture operator region, which is not converted: its constructor only records a
 * PictureNotConverted annotation in the region's annotations collection.
 */
using System.Runtime.InteropServices;

using Valbeza.PersistentDataObjects;

namespace MCDXConverter7
{
    /// <inheritdoc/> 
    [Guid("AB681B8D-7ADD-4BBB-916B-5341ADA8022C")]
    [ComVisible(false)]
    public class PictureOperator : BaseRegion, IPictureOperator
    {
        /// <inheritdoc/> 
        public PictureOperator(string regionData) : base(regionData)
        {
            AnnotationsCollection.Add(MC14ConversionAnnotationType.PictureNotConverted.ToString());
        }
    }
}
