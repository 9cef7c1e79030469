/*
 * Contract for looking up named dictionaries, with or without a scoping mode, running code
 * interruptibly, and reporting a region id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace depman {

	public interface Environment {
		IDictionary Lookup(string name);

		IDictionary LookupEx(string name, ScopingMode m);

		void ExecuteInterruptibly(ThreadStart ts, bool bCoopOnly);
		// this is actually an environment-specific call

		int GetRegionId();
	}
}
