namespace MCDXConverter12

{

    using System.Runtime.InteropServices;

    using Valbeza.PersistentDataObjects;



    /// <summary>

    /// Picture operator region.

    /// The region is marked with a picture operator conversion annotation.

    /// </summary>

    [Guid("B4140B71-D162-4A34-83AC-54B1E12ECB14")]

    [ComVisible(false)]

    public class PictureOperator : BaseRegion, IPictureOperator

    {

        #region Constructors



        /// <summary>

        /// Initializes a new instance of the PictureOperator class.

        /// </summary>

        /// <param name="regionData">Region data</param>

        public PictureOperator(string regionData)

            : base(regionData)

        {

            // The region is tagged for the picture operator annotation at construction, before any
            // conversion runs.
            this.AnnotationsCollection.Add(MC14ConversionAnnotationType.PictureOperator.ToString());

        }



        #endregion

    }

}
