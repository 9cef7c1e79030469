using System.IO;
using System.Threading;

namespace Engine
{
	public partial class DocumentLogger
	{
		/// <summary>
		/// Opens the log for appending. Another writer may hold it for a moment, so a failed open
		/// is tried again a few times before the error is let through.
		/// </summary>
		private static StreamWriter TryAppend(string file)
		{
			for (int i = 0; ; i++) {
				try {
					return new StreamWriter(file, true);
				}
				catch (IOException) {
					if (i == 4)
						throw;
					Thread.Sleep(100);
				}
			}
		}
	}
}
