/*
 * Defines a tagged node that wraps one value and prints it in parentheses, plus a Deriv class
 * whose shared instance is built once.
 */
using System;
using Mpl.Run;
using SolteBex;
using VelriNix;

namespace SelveBex{
public class OP_EM_DO_SCOPES : Tag{
	public Object Field1;
	public OP_EM_DO_SCOPES(Object @as) : base(6){
		Field1 = @as;
	}


	public override string ToString(){
		return DynamicType.MplConcat3("(OP_EM_DO_SCOPES ", this.Field1, ")");
	}


}


public class Deriv{
	public static Deriv singleton;
	public Deriv(){
	}


	public override string ToString(){
		return "Deriv";
	}


/// <summary>
/// Runs once before Deriv is first used, so singleton is set by the time any code reads it.
/// </summary>
static Deriv(){
singleton = new Deriv();}


}
}
