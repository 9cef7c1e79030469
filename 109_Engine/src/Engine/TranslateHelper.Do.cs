using System;

namespace Engine
{
  internal partial class TranslateHelper
  {
    /// <summary>
    /// Translates the RL in s into MPL source, which replaces it in s. A failure is kept in the
    /// module, since the thread running Do has no caller to throw to.
    /// </summary>
    private unsafe void Do()
    {
      try
      {
        s->Text = i->Translate(s->Text, name => e.Lookup(name), engine_id);
      }
      catch (Exception x)
      {
        m->Error = x;
      }
    }

  }
}
