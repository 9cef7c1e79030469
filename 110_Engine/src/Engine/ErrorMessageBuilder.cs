/*
 * Starts an error message: each constructor puts the string Module1.pz returns for the type, then
 * a tab, into a builder with capacity 256, and keeps an argument value and a handle.
 */
namespace Engine
{
    internal unsafe struct ErrorMessageBuilder
	    {
			private System.Text.StringBuilder m_out;
		    private uint m_arg;
		    private void* m_hnd;

	       public unsafe ErrorMessageBuilder(Hex.Error* error, r type, void* hnd) {
	         System.Text.StringBuilder sb = new System.Text.StringBuilder(256);
	    m_out = sb;
	    m_arg = 0;
	    m_hnd = hnd;
	    sb.Append(Module1.pz(type));
	    m_out.Append('\t');
    }

	       public unsafe ErrorMessageBuilder(Hex.Error* error, r type, uint arg) {
	    m_out = new System.Text.StringBuilder(256);
	    m_arg = arg;
	    // Unlike the other constructor, the handle here comes from the error itself and the
	    // argument is supplied by the caller.
	    m_hnd = Module1.GetErrorData(error);
	       System.Text.StringBuilder tmp_0 = m_out;
	    string tmp_1 = Module1.pz(type);
	    tmp_0.Append(tmp_1);
	    m_out.Append('\t');
    }
    }
}
