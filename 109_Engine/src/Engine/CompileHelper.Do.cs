using System;

namespace Engine
{
  internal partial class CompileHelper
  {
    /// <summary>
    /// Compiles the MPL source in s into module m's region. A failure is kept in the module.
    /// </summary>
    private unsafe void Do()
    {
      try
      {
        res = i->Compile(m, s->Text, e);
      }
      catch (Exception x)
      {
        m->Error = x;
        res = false;
      }
    }
  }
}
