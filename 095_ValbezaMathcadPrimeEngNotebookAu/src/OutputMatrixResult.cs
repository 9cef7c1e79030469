/*
 * Wraps a matrix output result. The error code and units come straight from the real subject, and
 * the matrix is rewrapped in a fresh Matrix proxy on each read. Null subjects are refused at
 * construction, and the subject's runtime wrapper is released when the proxy is finalized.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Valbeza.MathcadPrime.EngNotebook.Automation
{
    /// <summary>
    /// Forwards every call to the real subject; objects it returns are handed out in their own
    /// proxies.
    /// </summary>
    [ComVisibleAttribute(true)]
    [GuidAttribute(ComClassesGuides.OutputMatrixResult)]
    [ProgIdAttribute(ComClassesProgIds.OutputMatrixResult)]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [ComDefaultInterfaceAttribute(typeof(IMathcadPrimeOutputMatrixResult))]
    [DescriptionAttribute("Mathcad Prime Engineering Notebook OutputMatrixResult Object")]
    public class OutputMatrixResult : IMathcadPrimeOutputMatrixResult
    {
        private readonly IMathcadPrimeOutputMatrixResult _realSubjectInstance;
        private IMathcadPrimeOutputMatrixResult RealSubjectInstance
        {
            get { return _realSubjectInstance; }
        }

        private OutputMatrixResult()
        {
        }

        /// <summary>
        /// The constructor is internal, so only this assembly creates the proxy. The null check
        /// lets every member below dereference the real subject freely.
        /// </summary>
        internal OutputMatrixResult(IMathcadPrimeOutputMatrixResult mathcadPrimeOutputMatrixResult)
        {
            _realSubjectInstance = mathcadPrimeOutputMatrixResult;
            if (_realSubjectInstance == null)
            {
                throw new Exception("The real subject cannot be null.");
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        ~OutputMatrixResult()
        {
            try
            {
                // FinalReleaseComObject drops all references held by the runtime wrapper, and the
                // empty catch keeps the finalizer from throwing.
                if (RealSubjectInstance != null && Marshal.IsComObject(RealSubjectInstance))
                {
                    Marshal.FinalReleaseComObject(RealSubjectInstance);
                }
            }
            catch
            {
            }
        }

        public int ErrorCode
        {
            get { return RealSubjectInstance.ErrorCode; }
        }

        public IMathcadPrimeMatrix MatrixResult
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            get
            {
                IMathcadPrimeMatrix obj = RealSubjectInstance.MatrixResult;
                // If the real subject reports no matrix, the Matrix constructor throws and the
                // caller gets null instead. An error while reading MatrixResult comes before the
                // try and is not caught.
                try
                {
                    return new Matrix(obj);
                }
                catch
                {
                }
                return null;
            }
        }

        public string Units
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            get { return RealSubjectInstance.Units; }
        }
    }
}
