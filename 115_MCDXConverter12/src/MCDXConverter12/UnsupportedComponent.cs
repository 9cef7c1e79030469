namespace MCDXConverter12

{
    using System;



    using System.Runtime.InteropServices;



    using static MCDXConverter12.McdxConverterHelper;

    using Valbeza;

    using Valbeza.PersistentDataObjects;



    /// <summary>

    /// Unsupported Component.

    /// The region is marked with an unsupported component conversion annotation.

    /// </summary>

    [Guid("B4EEEF93-A6BD-4CA9-93F9-4A6D3BC9DB6E")]

    [ComVisible(false)]

    public class UnsupportedComponent : BaseRegion, IUnsupportedComponent

    {

        #region Constructors



        /// <summary>

        /// Initializes a new instance of the UnsupportedComponent class.

        /// </summary>

        /// <param name="regionData">Region data</param>

        public UnsupportedComponent(string regionData)

            : base(regionData)

        {

            // Every unsupported component region is tagged at construction so the conversion
            // reports it.
            AnnotationsCollection.Add(MC14ConversionAnnotationType.UnsupportedComponent.ToString());

        }



        #endregion

    }

}
