/*
 * Local environment holding a compiler pointer; foreign macro lookups pass the signature straight
 * to Module1.ht.
 */
namespace Generation;

using HostRuntime.Run;

internal unsafe class ModuleEnv : LocalEnv {
	private umgdCompiler* m_cplr;

	public ModuleEnv(umgdCompiler* cplr) {
		m_cplr = cplr;
	}

	public override MplMacro LoadForeignMacro(string sig) {
		return Module1.ht(sig);
	}
}
