/*
 * Declares Map, a plain pair of two untyped fields that prints as "(Map", field one, field two and
 * ")", and DAllow, a stateless marker type reached through one shared instance.
 */
using System;
using System.Collections;
using Mpl;
using Mpl.Run;

using MplPrelude;



namespace Hashtable
{
 using HMap = System.Collections.Hashtable;

  public class Map
  {
   public Object Field1;
   public Object Field2;

   public Map(Object f1, Object f2) { this.Field1 = f1; this.Field2 = f2; }

   public override String ToString() { return Mpl.Run.DynamicType.MplConcat3(Mpl.Run.DynamicType.MplConcat3("(Map ", Field1, " "), Field2, ")"); }
  }


 public class DAllow
 {
  public static DAllow singleton = new DAllow();

  public DAllow() { }

  public override string ToString() { return "DAllow"; }
 }



}
