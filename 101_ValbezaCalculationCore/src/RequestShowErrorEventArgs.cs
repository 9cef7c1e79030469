/*
 * Event data carrying one EngineError, set only at construction.
 */
using System;

namespace Valbeza.Calculation.Core
{
	public class RequestShowErrorEventArgs : EventArgs
	{
		public RequestShowErrorEventArgs(EngineError error)
		{
			Error = error;
		}

		public EngineError Error { get; private set; }
	}
}
