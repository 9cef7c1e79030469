/*
 * Contract for disposable actions that are invoked with an environment and state and expose their
 * definitions and two flags.
 */
using System;


using Engine;
using utl;





namespace depman {

	public interface Action : IDisposable {

		ActionResult Invoke(Environment env, object state);

		System.Collections.ICollection GetDefs();

		bool IsUndefine();

		bool IsChildOnly();
	}
}
