/*
 * Marks an unsupported component as removed by adding the RemovedComponent annotation, under its
 * enum name, when the region is constructed.
 */
using System;
using System.Runtime.InteropServices;

using Valbeza.PersistentDataObjects;

namespace MCDXConverter
{
    [
        Guid("A9CDE947-2CAF-4bb3-AFB1-8BF38F6698B4"),
        ComVisible(false)
    ]
    public class UnsupportedComponent : BaseRegion,IUnsupportedComponent
    {
        public UnsupportedComponent(string regionData)
            : base(regionData)
        {
            //add the annotation for the unsupported region
            AnnotationsCollection.Add(MC14ConversionAnnotationType.RemovedComponent.ToString());
        }
    }
}
