/*
 * Converts Mathcad automation values into result nodes built by an injected factory. Transform
 * handles null, then asks the value for a proxy, honouring SimplifyUnits, and dispatches on which
 * view of the proxy is non-null: scalar, string, function, matrix or symbolic. Scalars and uniform
 * matrices that carry units are wrapped in a united-value node. Matrices are handed to the factory
 * together with MakeResultNode, so their elements go through the same conversion.
 */
using System;
using System.Text.RegularExpressions;
using Mathcad.Automation;
using Valbeza.Calculation.Core;

namespace Valbeza.Calculation
{
    /// <summary>
    /// Converts Mathcad.Automation values to Mathcad Doc API result nodes
    /// </summary>
    public class ValueToIResultNodeTransform : IValueToIResultNodeTransform
    {
        /// <summary>
        /// Every node this class returns, including empty and unit wrappers, comes from this
        /// factory.
        /// </summary>
        private readonly IResultNodeFactory _resultNodeFactory;

        public ValueToIResultNodeTransform( IResultNodeFactory resultNodeFactory )
        {
            _resultNodeFactory = resultNodeFactory;
        }

        /// <summary>
        /// Read on each conversion when the proxy is requested, so changing it affects only later
        /// Transform calls.
        /// </summary>
        public bool SimplifyUnits { get; set; }

        /// <summary>
        /// Converts Mathcad values to Result values
        /// </summary>
        /// <param name="v">Mathcad.Automation value</param>
        /// <returns></returns>
        public IResultNode Transform( IAutomationValue v )
        {
            // A null value yields an empty node instead of an exception.
            if ( v == null )
            {
                return _resultNodeFactory.CreateEmptyResultNode();
            }

            return MakeResultNode( v );
        }

        /// <summary>
        /// Converts Mathcad values to Result values
        /// </summary>
        /// <param name="v">Mathcad.Automation value</param>
        /// <returns></returns>
        private IResultNode MakeResultNode( IAutomationValue v )
        {
            if ( v == null )
            {
                return _resultNodeFactory.CreateEmptyResultNode();
            }

            // The proxy is requested with the current SimplifyUnits, so unit simplification
            // happens before dispatch.
            return MakeResultNode( v.GetProxy( SimplifyUnits ) );
        }

        /// <summary>
        /// Converts Mathcad values to Result values
        /// </summary>
        /// <returns></returns>
        private IResultNode MakeResultNode( IValueProxyWrapper vproxyWrapper )
        {
            // The interface is cast to the concrete wrapper to reach its underlying proxy.
            return MakeResultNode( ( vproxyWrapper as ValueProxyWrapper ).Proxy );
        }

        /// <summary>
        /// Converts Mathcad values to Result values
        /// </summary>
        /// <returns></returns>
        private IResultNode MakeResultNode( IValueProxy vproxy )
        {
            // Views are tried in a fixed order and the first non-null one decides the node type.
            var scalar = vproxy.AsScalar;
            if ( scalar != null )
            {
                return BuildScalar( scalar );
            }

            var str = vproxy.AsString;
            if ( str != null )
            {
                return _resultNodeFactory.CreateStringResultNode( CleanLineBreake( str.String ) );
            }

            var func = vproxy.AsFunction;
            if ( func != null )
            {
                var funcName = func.ToString();
                // Strips the wrapper text from the proxy's description: the prefix is 16
                // characters and the closing brace 1, so "{ValueProxy for f}" (length 18) becomes
                // Substring(16, 1), which is "f".
                if ( funcName.StartsWith( "{" + "ValueProxy for " ) && funcName.EndsWith( "}" ) )
                {
                    funcName = funcName.Substring( 16, funcName.Length - 17 );
                }

                return _resultNodeFactory.CreateFunctionResultNode( funcName );
            }

            var matrix = vproxy.AsMatrix;
            if ( matrix != null )
            {
                return BuildLazyMatrix( matrix );
            }

            var symbolic = vproxy.AsSymbolic;
            if ( symbolic != null )
            {
                return _resultNodeFactory.CreateSymbolicResultNode( symbolic.Xml );
            }

            // Reached only when none of the five views is available.
            throw new InvalidOperationException( "Logic error: Mathcad.Automation.ValueProxy was not a recognized type of value" );
        }

        /// <summary>
        /// Null or empty input comes back unchanged; otherwise "\r\n" is matched before lone "\r"
        /// or "\n", so a Windows break counts once, e.g. "a\r\nb" becomes "ab" with the default
        /// replacement.
        /// </summary>
        private static string CleanLineBreake(string unclean, string replacement = "")
        {
            if (string.IsNullOrEmpty(unclean))
            {
                return unclean;
            }

            return Regex.Replace(unclean, @"\r\n|\r|\n", replacement);
        }

        private IResultNode BuildScalar( IScalarValueProxy scalar )
        {
            // A part counts as present only when it is non-zero, so 3+4i is complex, 0+2i
            // imaginary, and both 5+0i and 0+0i are real.
            bool isRealNumber = ( scalar.RealPart != 0 );
            bool isImaginaryNumber = ( scalar.ImagPart != 0 );

            IResultNode result;

            if ( isRealNumber && isImaginaryNumber )
            {
                result = _resultNodeFactory.CreateComplexResultNode( scalar.RealPart, scalar.ImagPart );
            }
            else if ( isImaginaryNumber )
            {
                result = _resultNodeFactory.CreateImaginaryResultNode( scalar.ImagPart );
            }
            else
            {
                result = _resultNodeFactory.CreateRealResultNode( scalar.RealPart );
            }

            // Units wrap the already-built number, so the numeric node becomes the inner Value of
            // the united node.
            if ( HasUnits( scalar ) )
            {
                result = MakeUnitedValue( result, scalar.Units );
            }

            return result;
        }

        private IResultNode BuildLazyMatrix( IMatrixValueProxy matrix )
        {
            // Passing MakeResultNode lets the factory convert matrix elements with the same
            // dispatch as top-level values.
            IResultNode result = _resultNodeFactory.CreateLazyMatrixResultNode( new MatrixValueProxyWrapper( matrix ), MakeResultNode );

            // Units are attached to the whole matrix only when it is uniform; otherwise the matrix
            // node is returned without them.
            if ( matrix.IsUniform && HasUnits( matrix ) )
            {
                result = MakeUnitedValue( result, matrix.Units );
            }

            return result;
        }

        private IResultNode MakeUnitedValue( IResultNode result, UnitPower[] units )
        {
            IUnitedValueResultNode unitedValue = _resultNodeFactory.CreateUnitedValueResultNode();
            unitedValue.Value = result;
            // Each unit keeps its power as a fraction, e.g. a power of 1/2 adds numerator 1 and
            // denominator 2.
            foreach ( UnitPower unitPower in units )
            {
                unitedValue.AddUnit( unitPower.Name,
                    unitPower.Power.Numerator, unitPower.Power.Denominator );
            }
            return unitedValue;
        }

        private static bool HasUnits( IValueProxy valueProxy )
        {
            // Any unit entry at all makes the value count as united; an empty array means
            // dimensionless.
            return valueProxy.Units.Length > 0;
        }
    }
}
