/*
 * Exposes a worksheet collection to COM clients: Count is read straight from the wrapped
 * collection, and Item wraps each returned worksheet in a Worksheet proxy.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.EngNotebook.Automation
{
    /// <summary>
    /// Mathcad Prime Engineering Notebook Worksheets Object
    /// </summary>
    [ComVisibleAttribute(true)]
    [GuidAttribute(ComClassesGuides.Worksheets)]
    [ProgIdAttribute(ComClassesProgIds.Worksheets)]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [ComDefaultInterfaceAttribute(typeof(IMathcadPrimeWorksheets))]
    [DescriptionAttribute("Mathcad Prime Engineering Notebook Worksheets Object")]
    public class Worksheets : IMathcadPrimeWorksheets
    {
        private readonly IMathcadPrimeWorksheets _realSubjectInstance;
        private IMathcadPrimeWorksheets RealSubjectInstance
        {
            get { return _realSubjectInstance; }
        }

        private Worksheets()
        {
        }

        /// <summary>
        /// Rejects only null; the collection is stored as given.
        /// </summary>
        internal Worksheets(IMathcadPrimeWorksheets mathcadPrimeWorksheets)
        {
            _realSubjectInstance = mathcadPrimeWorksheets;
            if (_realSubjectInstance == null)
            {
                throw new Exception("The real subject cannot be null.");
            }
        }

        [BrowsableAttribute(false)]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        ~Worksheets()
        {
            try
            {
                if (RealSubjectInstance != null && Marshal.IsComObject(RealSubjectInstance))
                {
                    Marshal.FinalReleaseComObject(RealSubjectInstance);
                }
            }
            catch
            {
            }
        }

        public int Count
        {
            // Read from the wrapped collection on every call and not cached, so it follows changes
            // there.
            get { return RealSubjectInstance.Count; }
        }

        [return: MarshalAs(UnmanagedType.Interface)]
        public IMathcadPrimeWorksheet2 Item([In] int indexArg)
        {
            // The index goes through unchecked, so its range and base are whatever the wrapped
            // collection uses; an exception from it reaches the caller.
            IMathcadPrimeWorksheet2 migAssistantUtilityObj = RealSubjectInstance.Item(indexArg);
            try
            {
                // Worksheet's IMathcadPrimeWorksheet2 constructor throws for a null item or one
                // lacking IMathcadPrimeWorksheet3, and that case makes Item return null.
                return new Worksheet(migAssistantUtilityObj);
            }
            catch
            {
            }
            return null;
        }
    }
}
