/*
 * Wraps the list of worksheet outputs, mirroring Inputs. Count gives the number of outputs and
 * GetAliasByIndex names each one, both forwarded to the real subject. The subject's runtime
 * wrapper is released on finalization.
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
    [GuidAttribute(ComClassesGuides.Outputs)]
    [ProgIdAttribute(ComClassesProgIds.Outputs)]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [ComDefaultInterfaceAttribute(typeof(IMathcadPrimeOutputs))]
    [DescriptionAttribute("Mathcad Prime Engineering Notebook Outputs Object")]
    public class Outputs : IMathcadPrimeOutputs
    {
        private readonly IMathcadPrimeOutputs _realSubjectInstance;
        private IMathcadPrimeOutputs RealSubjectInstance
        {
            get { return _realSubjectInstance; }
        }

        private Outputs()
        {
        }

        /// <summary>
        /// Unlike the result proxies, this constructor is public, so any caller can wrap an outputs
        /// list. Null throws here.
        /// </summary>
        public Outputs(IMathcadPrimeOutputs mathcadPrimeOutputs)
        {
            _realSubjectInstance = mathcadPrimeOutputs;
            if (_realSubjectInstance == null)
            {
                throw new Exception("The real subject cannot be null.");
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        ~Outputs()
        {
            try
            {
                // The finalizer fully releases the runtime wrapper and swallows errors, because a
                // finalizer must not throw.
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
