/*
 * Lets a caller, possibly in another application domain, set the runtime's assembly path.
 */
using System;

namespace Mpl.Run {

public sealed class  Initializer : MarshalByRefObject
{
	public void InitializeAssemblyPath(string path)
	  { RuntimeSupport.AssemblyPath = path; }
}

} /* end namespace */
