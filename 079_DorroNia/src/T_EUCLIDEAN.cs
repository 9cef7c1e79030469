using Mpl.Run;

namespace DorroNia
{
	/// <summary>
	/// The Euclidean-norm index that the emitter tests for (a norm with this index, or the
	/// literal 2, drops its index). It follows Op, so it takes the next free code, 317.
	/// </summary>
	public class T_EUCLIDEAN:Tag
	{
		public static T_EUCLIDEAN singleton = new T_EUCLIDEAN();

		public T_EUCLIDEAN():base(317)
		{
		}

		public override string ToString()
		{
			return "T_EUCLIDEAN";
		}
	}
}
