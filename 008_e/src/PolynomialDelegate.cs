/*
 * Builds callable polynomials from coefficient arrays. Polynomial_N sums terms, each a coefficient
 * times every input variable raised to its own exponent, while PolynomialScalar evaluates a
 * one-variable polynomial by Horner's rule. The static factories wrap an instance's eval method
 * either as a ResultFunc or, through DelegateFunction.make, as an Mpl.Run Function. Overloads
 * without dimensions use Dim.identity for both input and output, and param defaults to 1. param is
 * passed on to the dimension checks and error raises, and each result is a NumVal with 0.0 as its
 * second component and OutputDim as its dimension.
 */
using System;

public class Polynomial_N
{
    public int m_param;
    public int VariableCount;
    public int m_nterms;
    public double[] m_coef;
    public Lorrevex.MatDim InputDim;
    public Lorrevex.Dim OutputDim;

    public Polynomial_N(double[] coef, int param, Lorrevex.MatDim xdim, Lorrevex.Dim ydim)
    {
        this.m_param = param;
        this.m_coef = coef;
        this.InputDim = Lorrevex.MatDim.Transpose(xdim);
        this.OutputDim = ydim;
        // VariableCount comes from the Rows of the transposed xdim.
        int rows = this.InputDim.Rows;
        this.VariableCount = rows;
        // coef holds m_nterms coefficients, followed by one block of m_nterms exponents per
        // variable. Example: 2 variables and 9 values give 3 terms, and term 1 is coef[1] *
        // x0^coef[4] * x1^coef[7]. Integer division drops any leftover values, so 10 values also
        // give 3 terms and coef[9] is never read.
        this.m_nterms = this.m_coef.Length / (rows + 1);
    }

    public object eval_poly_n(object arg)
    {
        int term;
        int variable;
        int coefIndex;
        double product;
        double sum;
        Lorrevex.MatVal point;
        double[] coef;
        int variableCount;
        int termCount;
        int nterms;
        double[] values;
        Lorrevex.MatDim xdim;
        int param;
        string message = "must be real matrix";
        ExternalFunctions.Error.ErrorState state = default;
        point = Module1.fb(arg, uint.MaxValue, message, ref state);
        // The point must have one row per variable; afterwards only its column 0 is read, through
        // real_column.
        if (this.VariableCount != point.Rows)
        {
            Module1.RaiseError("unequal vector dimensions", (ulong) ((long) this.m_param));
        }
        param = this.m_param;
        xdim = this.InputDim;
        // MatDim.Eq compares the point's dimensions with InputDim and receives param for its error
        // report.
        Lorrevex.MatDim.Eq(Lorrevex.MatDim.make(point), xdim, (uint) param);
        values = point.real_column(0);
        sum = 0.0;
        term = 0;
        nterms = this.m_nterms;
        termCount = nterms;
        // With zero terms the loop is skipped and the result is 0.
        if (0 < termCount)
        {
            variableCount = this.VariableCount;
            coef = this.m_coef;
            do
            {
                product = coef[term];
                coefIndex = term;
                for (variable = 0; variable < variableCount; variable++)
                {
                    coefIndex += nterms;
                    // Math.Pow returns 1 for a zero exponent, so a zero exponent leaves that
                    // variable out of the term.
                    product = Math.Pow(values[variable], coef[coefIndex]) * product;
                }
                sum += product;
                term++;
            }
            while (term < termCount);
        }
        return new Lorrevex.NumVal(sum, 0.0, this.OutputDim);
    }

    public static Mpl.Run.Function poly_n(Lorrevex.MatVal coef)
    {
        return poly_n(coef, 1);
    }

    public static Mpl.Run.Function poly_n(Lorrevex.MatVal coef, int param)
    {
        Lorrevex.Dim identity = Lorrevex.Dim.identity;
        Lorrevex.MatDim xdim = Lorrevex.MatDim.make(Lorrevex.Dim.identity);
        return Mpl.Run.DelegateFunction.make(new Mpl.Run.ResultFunc<object, object>(new Polynomial_N(coef.PackReal(), param, xdim, identity).eval_poly_n), 1);
    }

    public static Mpl.Run.Function poly_n(Lorrevex.MatVal coef, int param, Lorrevex.MatDim xdim, Lorrevex.Dim ydim)
    {
        return Mpl.Run.DelegateFunction.make(new Mpl.Run.ResultFunc<object, object>(new Polynomial_N(coef.PackReal(), param, xdim, ydim).eval_poly_n), 1);
    }

    public static Mpl.Run.ResultFunc<object, object> poly_n(double[] coef)
    {
        return poly_n(coef, 1);
    }

    public static Mpl.Run.ResultFunc<object, object> poly_n(double[] coef, int param)
    {
        Lorrevex.Dim identity = Lorrevex.Dim.identity;
        Lorrevex.MatDim xdim = Lorrevex.MatDim.make(Lorrevex.Dim.identity);
        return new Mpl.Run.ResultFunc<object, object>(new Polynomial_N(coef, param, xdim, identity).eval_poly_n);
    }

    public static Mpl.Run.ResultFunc<object, object> poly_n(double[] coef, int param, Lorrevex.MatDim xdim, Lorrevex.Dim ydim)
    {
        return new Mpl.Run.ResultFunc<object, object>(new Polynomial_N(coef, param, xdim, ydim).eval_poly_n);
    }
}

public class PolynomialScalar
{
    public int m_param;
    public int Degree;
    public double[] m_coef;
    public Lorrevex.Dim InputDim;
    public Lorrevex.Dim OutputDim;

    public PolynomialScalar(double[] coef, int param, Lorrevex.Dim xdim, Lorrevex.Dim ydim)
    {
        this.m_param = param;
        // coef[i] multiplies x^i, so Degree is the coefficient count minus one. An empty array
        // gives Degree -1, and eval_poly_1 then throws IndexOutOfRangeException at coef[Degree].
        this.Degree = coef.Length - 1;
        this.m_coef = coef;
        this.InputDim = xdim;
        this.OutputDim = ydim;
    }

    public object eval_poly_1(object arg)
    {
        int index;
        double result;
        Lorrevex.MatVal vector;
        double[] coef;
        int degree;
        Lorrevex.Dim argDim;
        Lorrevex.Dim xdim;
        double real;
        // Real scalars take the fast path; anything else must be a real one-row vector, and only
        // element 0 is used.
        if ((arg != null) && (((Lorrevex.DimVal) arg).IsReal != 0))
        {
            real = ((Lorrevex.DimVal) arg).asReal();
        }
        else
        {
            vector = null;
            if (!Module1.TryGetRealMatrix(arg, ref vector) || (vector.Rows != 1))
            {
                Module1.RaiseError("must be real vector or scalar", (ulong) ((long) this.m_param));
            }
            real = vector.get_real(0);
        }
        argDim = ((Lorrevex.DimVal) arg).m_dim;
        xdim = this.InputDim;
        // Dim.Eq runs only when the two dimension objects are different references.
        if (!ReferenceEquals(xdim, argDim))
        {
            Lorrevex.Dim.Eq(xdim, argDim, (uint) this.m_param);
        }
        degree = this.Degree;
        coef = this.m_coef;
        // Horner's rule example: coef {1, 2, 3} with x = 2 starts at 3, then 2 + 3*2 = 8, then 1 +
        // 8*2 = 17, which equals 1 + 2x + 3x^2.
        result = coef[degree];
        for (index = degree - 1; index >= 0; index--)
        {
            result = coef[index] + (result * real);
        }
        return new Lorrevex.NumVal(result, 0.0, this.OutputDim);
    }

    public static Mpl.Run.Function CreateScalarPolynomial(Lorrevex.MatVal coef)
    {
        return CreateScalarPolynomial(coef, 1);
    }

    public static Mpl.Run.Function CreateScalarPolynomial(Lorrevex.MatVal coef, int param)
    {
        Lorrevex.Dim identity = Lorrevex.Dim.identity;
        Lorrevex.Dim ydim = Lorrevex.Dim.identity;
        // Only column 0 of the MatVal is used as the coefficients.
        return Mpl.Run.DelegateFunction.make(new Mpl.Run.ResultFunc<object, object>(new PolynomialScalar(coef.real_column(0), param, identity, ydim).eval_poly_1), 1);
    }

    public static Mpl.Run.Function CreateScalarPolynomial(Lorrevex.MatVal coef, int param, Lorrevex.Dim xdim, Lorrevex.Dim ydim)
    {
        return Mpl.Run.DelegateFunction.make(new Mpl.Run.ResultFunc<object, object>(new PolynomialScalar(coef.real_column(0), param, xdim, ydim).eval_poly_1), 1);
    }

    public static Mpl.Run.ResultFunc<object, object> CreateScalarPolynomial(double[] coef)
    {
        return CreateScalarPolynomial(coef, 1);
    }

    public static Mpl.Run.ResultFunc<object, object> CreateScalarPolynomial(double[] coef, int param)
    {
        Lorrevex.Dim identity = Lorrevex.Dim.identity;
        Lorrevex.Dim ydim = Lorrevex.Dim.identity;
        return new Mpl.Run.ResultFunc<object, object>(new PolynomialScalar(coef, param, identity, ydim).eval_poly_1);
    }

    public static Mpl.Run.ResultFunc<object, object> CreateScalarPolynomial(double[] coef, int param, Lorrevex.Dim xdim, Lorrevex.Dim ydim)
    {
        return new Mpl.Run.ResultFunc<object, object>(new PolynomialScalar(coef, param, xdim, ydim).eval_poly_1);
    }
}
