/*
 * Property-change event args for the Error, SynchronizationStatus and CalculatingStatus property
 * names. Each class keeps one shared static instance that GetArgs returns, so raising a change
 * does not allocate; the public constructors still allow fresh instances.
 */
using System.ComponentModel;
using Valbeza;

namespace Valbeza.Calculation.Core
{
	public class ErrorChangedEventArgs : PropertyChangedEventArgs
	{
		private static ErrorChangedEventArgs _singleton = new ErrorChangedEventArgs();
		public static ErrorChangedEventArgs GetArgs()
		{
			return _singleton;
		}

		public ErrorChangedEventArgs()
			: base("Error")
		{ }
	}

	public class SyncStatusChangedEventArgs : PropertyChangedEventArgs
	{
		public static SyncStatusChangedEventArgs GetArgs()
		{
			return _singleton;
		}

		public SyncStatusChangedEventArgs()
			: base("SynchronizationStatus")
		{ }
		/// <summary>
		/// The static initializer runs before GetArgs is first used, so placing this field after
		/// the methods is harmless.
		/// </summary>
		private static SyncStatusChangedEventArgs _singleton = new SyncStatusChangedEventArgs();
	}

	public class CalculatingStatusChangedEventArgs : PropertyChangedEventArgs
	{
		public static CalculatingStatusChangedEventArgs GetArgs()
		{
			return _singleton;
		}

		public CalculatingStatusChangedEventArgs()
			: base("CalculatingStatus")
		{ }
		private static CalculatingStatusChangedEventArgs _singleton = new CalculatingStatusChangedEventArgs();
	}
}
