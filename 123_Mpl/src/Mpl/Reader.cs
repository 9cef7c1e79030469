/*
 * Finds a module's exports type by name and returns one string attribute of it: the module's scope
 * name, its version or its source link.
 */
using System;

///////////////////////////////////////////////////////////////////////////////
////////                   START NAMESPACE                         ////////////

namespace Mpl
{

/// <summary>
/// Deriving from MarshalByRefObject lets callers in another AppDomain reach this object through a
/// proxy.
/// </summary>
internal class Reader : MarshalByRefObject
{
	public string ReadAttribute(string fvModuleName, module_attribute attr)
	{
		Type exportsClass = 
			ModuleFunctions.GetExportsClass(fvModuleName);
		
		switch (attr)
		{
		case module_attribute.ATTRIBUTE_FILE_NAME:
			return exportsClass.Module.ScopeName;
		case module_attribute.ATTRIBUTE_VERSION:
			return ModuleFunctions.GetVersion(exportsClass);
		// Any value other than file name or version, including source link, returns the source
		// link.
		case module_attribute.ATTRIBUTE_SOURCE_LINK:
		default:
			return ModuleFunctions.GetSourceLink(exportsClass);
		}
	}
}

} // namespace Mpl

////////////                   END NAMESPACE                           ////////////
///////////////////////////////////////////////////////////////////////////////
