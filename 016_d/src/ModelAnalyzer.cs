/*
 * Classifies a model's constraints and objective as linear or not, using counts and flags from a
 * ModelEvaluator. The constructor sizes a per-row flag array by m_nconstr and a per-group length
 * array by m_uconstr. It then runs MapConstraints before CheckConstraintsLinearity, which spreads
 * one flag per group across that group's rows. is_model_linear combines those flags with the
 * objective check, and the quadratic queries all report false.
 */
using System;

internal partial class ModelAnalyzer : IDisposable
{
    private ModelEvaluator m_eval;

    private double m_zerothresh;

    private bool[] m_constrLinear;

    private int[] m_constrMap;

    private int[] m_constrResLen;

    public ModelAnalyzer(ModelEvaluator me)
    {
        m_eval = me;
        m_zerothresh = 1E-07;
        m_constrLinear = new bool[me.m_nconstr];
        m_constrMap = new int[me.m_nconstr];
        m_constrResLen = new int[me.m_uconstr];
        // Must run first, because CheckConstraintsLinearity reads m_constrResLen, which is all
        // zeros right after allocation, so no flags would be set.
        MapConstraints();
        CheckConstraintsLinearity();
    }

    public bool is_model_linear()
    {
        bool result = true;
        int num = 0;
        ModelEvaluator modelEvaluator = m_eval;
        int nconstr = modelEvaluator.m_nconstr;
        if (num < nconstr)
        {
            bool[] constrLinear = m_constrLinear;
            do
            {
                if (!constrLinear[num])
                {
                    return false;
                }
                num++;
            }
            while (num < nconstr);
        }
        // With no constraints the loop is skipped. The objective then decides, unless there is
        // none or the special objective is used, in which case the model counts as linear.
        if (modelEvaluator.has_objective() == result && !m_eval.m_useSpecialObjective)
        {
            return is_objective_linear();
        }
        return true;
    }

    public bool is_constraint_linear(int cindx)
    {
        return m_constrLinear[cindx];
    }

    public bool is_model_quadratic()
    {
        return false;
    }

    public bool is_objective_quadratic()
    {
        return false;
    }

    public bool is_constraint_quadratic(int cindx)
    {
        return false;
    }

    private double scramble(double dbi, double dbj, double ig)
    {

        double magnitudeI;
        if (dbi == 0.0)
        {
            magnitudeI = 0.001;
        }
        else
        {
            magnitudeI = Math.Abs(dbi);
        }
        // Digit count of the magnitude: 250 gives (int)2.39 + 1 = 3, while a zero input uses 0.001
        // and gives (int)-3 + 1 = -2.
        int num = (int)Math.Log10(magnitudeI) + 1;
        double magnitudeJ;
        if (dbj == 0.0)
        {
            magnitudeJ = 0.001;
        }
        else
        {
            magnitudeJ = Math.Abs(dbj);
        }
        int num2 = (int)Math.Log10(magnitudeJ) + 1;
        dbi = Module1.runif2() * (double)num + dbi;
        dbj = Module1.runif2() * (double)num2 + dbj;
        GC.KeepAlive(this);
        return dbi + ig + dbj;
    }

    private void CheckConstraintsLinearity()
    {

        int i = 0;
        int num = 0;
        if (0 < m_eval.m_uconstr)
        {
            do
            {
                bool flag = isConstrLinear(i);
                int num2 = 0;
                if (0 < m_constrResLen[i])
                {
                    // Copies the group's single flag over its m_constrResLen[i] consecutive rows,
                    // so lengths {2,1} give rows 0 and 1 group 0's flag and row 2 group 1's.
                    do
                    {
                        m_constrLinear[num] = flag;
                        num++;
                        num2++;
                    }
                    while (num2 < m_constrResLen[i]);
                }
                i++;
            }
            while (i < m_eval.m_uconstr);
        }
    }

    protected virtual void Dispose(bool disposing)
    {
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
    }
}
