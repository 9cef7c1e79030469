/*
 * Wraps one value read by alias from the automation API in a proxy for COM clients. Every property
 * forwards to the real result, and the matrix is wrapped in its own Matrix proxy on each read.
 * Unlike the application proxy it is not registered with a connection manager, so its only cleanup
 * is the finalizer releasing the COM object.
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
    [GuidAttribute(ComClassesGuides.GetValueResult)]
    [ProgIdAttribute(ComClassesProgIds.GetValueResult)]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [ComDefaultInterfaceAttribute(typeof(IMathcadPrimeGetValueResult))]
    [DescriptionAttribute("Mathcad Prime Engineering Notebook GetValueResult Object")]
    public class GetValueResult : IMathcadPrimeGetValueResult
    {
        private readonly IMathcadPrimeGetValueResult _realSubjectInstance;
        private IMathcadPrimeGetValueResult RealSubjectInstance
        {
            get { return _realSubjectInstance; }
        }

        private GetValueResult()
        {
        }

        /// <summary>
        /// Internal, so COM clients cannot build one themselves; a null result is rejected with an
        /// exception.
        /// </summary>
        internal GetValueResult(IMathcadPrimeGetValueResult mathcadPrimeGetValueResult)
        {
            _realSubjectInstance = mathcadPrimeGetValueResult;
            if (_realSubjectInstance == null)
            {
                throw new Exception("The real subject cannot be null.");
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        ~GetValueResult()
        {
            try
            {
                // FinalReleaseComObject drops every runtime-callable-wrapper reference at once and
                // is applied only when the real result is a COM object; the empty catch keeps
                // exceptions off the finalizer thread.
                if (RealSubjectInstance != null && Marshal.IsComObject(RealSubjectInstance))
                {
                    Marshal.FinalReleaseComObject(RealSubjectInstance);
                }
            }
            catch
            {
            }
        }

        public ValueResultTypes ResultType
        {
            get { return RealSubjectInstance.ResultType; }
        }

        public int ErrorCode
        {
            get { return RealSubjectInstance.ErrorCode; }
        }

        public string Units
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            get { return RealSubjectInstance.Units; }
        }

        public double RealResult
        {
            get { return RealSubjectInstance.RealResult; }
        }

        public string StringResult
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            get { return RealSubjectInstance.StringResult; }
        }

        public IMathcadPrimeMatrix MatrixResult
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            get
            {
                // Each read builds a new Matrix proxy; if building it throws, null is returned
                // instead.
                IMathcadPrimeMatrix obj = RealSubjectInstance.MatrixResult;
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
    }
}
