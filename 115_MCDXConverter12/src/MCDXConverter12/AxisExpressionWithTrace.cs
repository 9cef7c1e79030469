/*
 * Pairs an axis expression, held as an XmlElement, with an IMathcad14Plot2DTraces object and
 * exposes both read-only through IMathcad14AxisExpressionWithTrace. Both values are fixed at
 * construction, and as a struct the pair is copied on assignment while the two references inside
 * are shared.
 */
using System.Xml;
using Valbeza.PersistentDataObjects;
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    [ComVisible(false)]
    public struct AxisExpressionWithTrace : IMathcad14AxisExpressionWithTrace
    {
        #region Fields

        private readonly XmlElement _expression;
        private readonly IMathcad14Plot2DTraces _trace;

        #endregion

        #region Constructor

        /// <summary>
        /// Both arguments are stored as given, with no null check on either.
        /// </summary>
        public AxisExpressionWithTrace(XmlElement expression, IMathcad14Plot2DTraces trace)
        {
            this._expression = expression;
            this._trace = trace;
        }

        #endregion

        #region Overrides of IMathcad14AxisExpressionWithTrace

        public XmlElement Expression
        {
            get { return _expression; }
        }

        public IMathcad14Plot2DTraces Trace
        {
            get { return _trace; }
        }

        #endregion
    }
}
