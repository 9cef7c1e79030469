/// <summary>
/// Wraps a script function as a double-to-double delegate and stores the message of any
/// Mpl.Run.AppException instead of letting it escape. Callers check has_error or lastret_is_error
/// after each Invoke; both read the same field.
/// </summary>
internal class double_to_double_lambda
{
    private string m_msg;
    private Efi.delegate_dbl_to_dbl m_func;
    public double_to_double_lambda(Mpl.Run.Function f)
    {
        this.m_msg = null;
        this.m_func = Efi.Fdelegate.dbl_to_dbl(f);
    }
    public bool has_error()
    {
        return this.m_msg != null;
    }
    public bool lastret_is_error()
    {
        return this.m_msg != null;
    }
    public bool interrupted()
    {
        return false;
    }
    public double Invoke(double r)
    {
        try
        {
            // Cleared before each call so that the error state reflects only the latest Invoke.
            this.m_msg = null;
            return this.m_func(r);
        }
        catch (Mpl.Run.AppException ex)
        {
            this.m_msg = ex.Message;
        }
        // Reached only after a caught AppException, so a 0.0 result is an error value only when
        // has_error is true.
        return 0.0;
    }
}

/// <summary>
/// Uses the same error fields as double_to_double_lambda, but around a double-to-complex delegate.
/// </summary>
internal class double_to_cplx_lambda
{
    private string m_msg;
    private Efi.delegate_dbl_to_cplx m_func;
    public double_to_cplx_lambda(Mpl.Run.Function f)
    {
        this.m_msg = null;
        this.m_func = Efi.Fdelegate.dbl_to_cplx(f);
    }
    public bool has_error()
    {
        return this.m_msg != null;
    }
    public bool lastret_is_error()
    {
        return this.m_msg != null;
    }
    public bool interrupted()
    {
        return false;
    }
}
