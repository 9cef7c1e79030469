/*
 * Copies the static MKS system object into a field, and op_Q passes a value with SI mc_coul to
 * times_unit.
 */
using McdRun;
using McdUnitSystemSI;
using McdStaticUnitSystemMKS;

namespace McdUnitSystemMKS
{
	public class values
	{
		public static object system;
		public static void Update()
		{
			system = McdStaticUnitSystemMKS.values.system;
		}
		public static object op_Q(object a)
		{
			return McdRun.values.times_unit(a, McdUnitSystemSI.values.mc_coul);
		}
		static values()
		{
			// Sets system before the class is first used.
			Update();
			return;
		}
	}
}
