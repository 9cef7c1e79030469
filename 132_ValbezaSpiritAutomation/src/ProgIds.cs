using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Valbeza.SpiritAutomation
{
    /// <summary>
    /// List of PROGIDs for container technologies supported by Mathcad.
    /// </summary>
    /// <remarks>
    /// PROGID is string name for OLE object; it is natural identifier of the OLE obejct type.
    /// For more info read MSDN library articles on COM programming or OLE object identification scheme.
    /// </remarks>
    /// <example>
    /// The following sample shows how to embed new child worksheet object of specified type in parent WorksheetObject.
    /// <code>
    ///  WorksheetObject wsObj = new WorksheetObject();
    ///  wsObj.AddHolder(ProgIds.Paint);
    ///  wsObj.Embed();
    /// </code>
    /// </example>
    public static class ProgIds
    {
        /// <summary>
        /// Windows Paint Application Container Control.
        /// </summary>
        public const string Paint = "Paint.Picture";

        /// <summary>
        /// Excel Application.
        /// </summary>
        public const string Excel = "Excel.Sheet";

        /// <summary>
        /// Acrobat Reader Application Container Control.
        /// </summary>
        public const string AcrobatReader = "AcroExch.Document";

        /// <summary>
        /// Equation Editor Application Container Control.
        /// </summary>
        public const string Equation = "Equation";

        /// <summary>
        /// PowerPoint Application Container Control.
        /// </summary>
        public const string PowerPoint = "PowerPoint.Show";

        /// <summary>
        /// Word Application Container Control.
        /// </summary>
         public const string Word = "Word.Document";
        
        /// <summary>
        /// Mathcad Worksheet Control.
        /// </summary>
         public const string Mathcad = "Mathcad";
    }
}
