/*
 * Wraps the list of worksheet inputs. Count and GetAliasByIndex pass straight through, so a caller
 * reads Count and then asks for each alias by index. The finalizer releases the real subject's
 * runtime wrapper.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.EngNotebook.Automation
{
    /// <summary>
    /// Forwards every call to the real subject.
    /// </summary>
    [ComVisibleAttribute(true)]
    [GuidAttribute(ComClassesGuides.Inputs)]
    [ProgIdAttribute(ComClassesProgIds.Inputs)]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [ComDefaultInterfaceAttribute(typeof(IMathcadPrimeInputs))]
    [DescriptionAttribute("Mathcad Prime Engineering Notebook Inputs Object")]
    public class Inputs : IMathcadPrimeInputs
    {
        private readonly IMathcadPrimeInputs _realSubjectInstance;
        private IMathcadPrimeInputs RealSubjectInstance
        {
            get { return _realSubjectInstance; }
        }

        private Inputs()
        {
        }

        /// <summary>
        /// Unlike the result proxies, this constructor is public, so code outside the assembly can
        /// wrap an inputs list. Null is still refused.
        /// </summary>
        public Inputs(IMathcadPrimeInputs mathcadPrimeInputs)
        {
            _realSubjectInstance = mathcadPrimeInputs;
            if (_realSubjectInstance == null)
            {
                throw new Exception("The real subject cannot be null.");
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        ~Inputs()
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
            get { return RealSubjectInstance.Count; }
        }

        [return: MarshalAs(UnmanagedType.BStr)]
        public string GetAliasByIndex([In] int indexArg)
        {
            return RealSubjectInstance.GetAliasByIndex(indexArg);
        }
    }
}
