/*
 * Exposes a COM-visible interface that loads and saves through an IStream, each call taking an
 * extra flag.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace MathcadConverter.Components
{
  [ComVisible(true)]
  [Guid("92646BCC-0856-44a6-A7ED-3E3468593F08")]
  
  public interface IVSPersistStream
  {
    void Load( IStream pStm, bool old );

    void Save( IStream pStm, bool fClearDirty, bool old );
  }
}
