/*
 * Exposes a values setter to COM clients by forwarding each call to a wrapped instance. The Add
 * methods pass values keyed by alias: scalars with units, matrices, strings or S-expressions.
 * SetValues passes its seconds argument through and hands back the returned results in a
 * SetValueResults proxy. Unlike the results wrapper, the constructor here is public; it rejects
 * null. The finalizer releases a COM-backed wrapped instance once the proxy is collected.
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
    [GuidAttribute(ComClassesGuides.ValuesSetter)]
    [ProgIdAttribute(ComClassesProgIds.ValuesSetter)]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [ComDefaultInterfaceAttribute(typeof(IMathcadPrimeValuesSetter))]
    [DescriptionAttribute("Mathcad Prime Engineering Notebook ValuesSetter Object")]
    public class ValuesSetter : IMathcadPrimeValuesSetter
    {
        private readonly IMathcadPrimeValuesSetter _realSubjectInstance;
        private IMathcadPrimeValuesSetter RealSubjectInstance
        {
            get { return _realSubjectInstance; }
        }

        private ValuesSetter()
        {
        }

        /// <summary>
        /// Public, so code outside the assembly can wrap a setter. A null argument throws after the
        /// field has been assigned.
        /// </summary>
        public ValuesSetter(IMathcadPrimeValuesSetter mathcadPrimeValuesSetter)
        {
            _realSubjectInstance = mathcadPrimeValuesSetter;
            if (_realSubjectInstance == null)
            {
                throw new Exception("The real subject cannot be null.");
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        ~ValuesSetter()
        {
            try
            {
                // Only a COM-backed instance is released. An exception raised during the release
                // is caught, so the finalizer does not throw.
                if (RealSubjectInstance != null && Marshal.IsComObject(RealSubjectInstance))
                {
                    Marshal.FinalReleaseComObject(RealSubjectInstance);
                }
            }
            catch
            {
            }
        }

        public void AddScalarValue([In][MarshalAs(UnmanagedType.BStr)] string aliasArg, [In] double valueArg, [In][MarshalAs(UnmanagedType.BStr)] string unitsArg)
        {
            RealSubjectInstance.AddScalarValue(aliasArg, valueArg, unitsArg);
        }

        /// <summary>
        /// The two-dimensional object array is passed through as it is; element types and units are
        /// handled by the wrapped setter.
        /// </summary>
        public void AddMatrixValue([In][MarshalAs(UnmanagedType.BStr)] string aliasArg, [In] object[,] valueArg, [In][MarshalAs(UnmanagedType.BStr)] string unitsArg)
        {
            RealSubjectInstance.AddMatrixValue(aliasArg, valueArg, unitsArg);
        }

        public void AddStringValue([In][MarshalAs(UnmanagedType.BStr)] string aliasArg, [In][MarshalAs(UnmanagedType.BStr)] string valueArg)
        {
            RealSubjectInstance.AddStringValue(aliasArg, valueArg);
        }

        public void AddSExprValue([In][MarshalAs(UnmanagedType.BStr)] string aliasArg, [In][MarshalAs(UnmanagedType.BStr)] string sexpressionArg)
        {
            RealSubjectInstance.AddSExprValue(aliasArg, sexpressionArg);
        }

        /// <summary>
        /// The return value is marshalled as an interface pointer, so COM callers receive the
        /// SetValueResults proxy through its default interface.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        public IMathcadPrimeSetValueResults SetValues([In] int secondsArg)
        {
            // When the wrapped call returns null, the SetValueResults constructor throws. The
            // catch below drops that exception and null is returned instead of a proxy.
            IMathcadPrimeSetValueResults obj = RealSubjectInstance.SetValues(secondsArg);
            try
            {
                return new SetValueResults(obj);
            }
            catch
            {
            }
            return null;
        }
    }
}
