/*
 * Looks a type name up first with Type.GetType, then in every assembly loaded into the current
 * domain, in the order GetAssemblies lists them. The first match wins, and null means no assembly
 * knows the name.
 */
using System;
using System.Reflection;

namespace Engine
{
	public struct Reflection
	{
		public static Type FindType(string tname)
		{
			Type type = Type.GetType(tname);
			if ((object)type != null)
			{
				return type;
			}
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			for (int i = 0; i < assemblies.Length; i++)
			{
				Type type2 = assemblies[i].GetType(tname);
				if ((object)type2 != null)
				{
					return type2;
				}
			}
			return null;
		}
	}
}
