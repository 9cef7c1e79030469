/*
 * Marks a picture operator as removed by adding the RemovedPictureOperator annotation, under its
 * enum name, when the region is constructed.
 */
using System;
using System.Runtime.InteropServices;

using Valbeza.PersistentDataObjects;
using McdxConverterHelper;

namespace MCDXConverter
{
    [
        ComVisible(false),
        Guid("A350342A-DC45-4c21-ACAE-CDBF0A04FC29")
    ]
    public class PictureOperator : BaseRegion, IPictureOperator
    {
        public PictureOperator(String regionData)
            : base(regionData)
        {
            AnnotationsCollection.Add(MC14ConversionAnnotationType.RemovedPictureOperator.ToString());
        }
    }
}
