namespace MCDXConverter12

{
    using System;


    using System.IO;

    using System.Linq;

    using System.Runtime.InteropServices;



    using System.Xml;

    using static MCDXConverter12.McdxConverterHelper;

    using Valbeza;

    using Valbeza.PersistentDataObjects;



    /// <summary>

    /// Creates an include worksheet region from a given MC6 IncludeRegion. 

    /// </summary>

    [Guid("BB8E08AB-4B74-498A-B90E-7E8C92F049F7")]

    [ComVisible(false)]

    public class IncludeRegion : BaseRegion, IIncludeRegion

    {

        #region Constructors



        /// <summary>

        /// Initializes a new instance of the IncludeRegion class.

        /// </summary>

        /// <param name="regionData">MC6 region data.</param>

        public IncludeRegion(string regionData)

            : base(regionData)

        {

        }



        #endregion



        #region Overrides



        /// <summary>

        /// Gets adapted MC6 IncludeRegion.

        /// </summary>

        /// <param name="settings">Conversion settings.</param>

        /// <returns>Adapted MC6 region.</returns>

        public override object GetAdaptedRegion(object settings)

        {

            string worksheetPath = GetIncludeWorkseetPath();

            // A region without a link element, or whose href is empty, produces no adapted region
            // and null is returned.
            if (!string.IsNullOrEmpty(worksheetPath))

            {

                NewRegion.Item = IncludeWorksheetTypeDataObjectsCreator.CreateMC14IncludeWorksheetDataObject(worksheetPath);

                return NewRegion;

            }



            return null;

        }



        /// <summary>

        /// Gets the path of the included worksheet with the .mcdx extension.

        /// </summary>

        /// <returns>Returns HREF of MC6 IncludeRegion embedded "link".</returns>

        private string GetIncludeWorkseetPath()

        {

            string extension = string.Empty;

            // The foreach casts every child to XmlElement, so a text or comment child node would
            // throw.
            foreach (XmlElement element in this.XmlRegionData.ChildNodes)

            {

                if (element.Name.Equals("link", StringComparison.OrdinalIgnoreCase))

                {

                    // Only the first link element is used; its href keeps its directory and gets
                    // the .mcdx extension, e.g. "calc.xmcd" becomes "calc.mcdx".
                    extension = Path.ChangeExtension(element.GetAttribute("href"), ".mcdx");

                    break;

                }

            }



            return extension;

        }

        #endregion

    }

}
